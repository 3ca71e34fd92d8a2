/// <summary>
/// Phases of JumpSkyBehavior.
/// </summary>
public enum EJUMP_SKY_SUB_STATE
{
    JUMPING,
    LANDING
}
