/// <summary>
/// Second ability of a mystic; Mystic picks Random.Range(0, count), so values run from 0.
/// </summary>
public enum EMYSTIC_ABILITY_TYPE
{
    EXTRA_COINS,
    EXTRA_ENERGY,
    EXTRA_SCORE,
    EXTRA_TIME
}
