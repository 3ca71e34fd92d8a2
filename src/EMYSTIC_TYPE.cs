/// <summary>
/// Mystic kinds; Mystic.ToString stores (int)MysticType in PlayerPrefs. GOD_MODE is the internal
/// one that is never bought, so it comes last.
/// </summary>
public enum EMYSTIC_TYPE
{
    STRENGTH,
    DEFENSE,
    PROTECTION,
    SLOWNESS,
    SMASH,
    GOD_MODE
}
