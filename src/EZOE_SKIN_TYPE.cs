/// <summary>
/// Zoe skin choices; BASE is explicitly 0, and later members count upward.
/// </summary>
public enum EZOE_SKIN_TYPE
{
    BASE = 0,
    GARRET,
    EDUARD,
    WAR,
}
