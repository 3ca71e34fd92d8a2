/// <summary>
/// ETUCCA_SKIN_TYPE choices, numbered upward from BASE = 0 in declared order.
/// </summary>
public enum ETUCCA_SKIN_TYPE
{
    BASE = 0,
    SONIC,
    PACMAN,
    WAKA,
}
