/// <summary>
/// Pairs an enemy type with an integer split chance value.
/// </summary>
public struct MissedEnemy
{
    public EENEMY_TYPE enemyType;
    public int splitChance;
}
