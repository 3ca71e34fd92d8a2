/// <summary>
/// Kinds of pooled objects that PoolManager.PushObject/PullObject keep apart.
/// </summary>
public enum EPOOL_TYPE
{
    ENEMY,
    ENEMY_SPLAT,
    ENEMY_EYE,
    ENEMY_DROP,
    ANIMAL,
    SCORE_MULTIPLIER,
    BALL,
    SHADOW
}
