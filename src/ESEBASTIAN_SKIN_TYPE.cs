/// <summary>
/// Sebastian skin choices, numbered as the skin classes' _SKIN_INDEX: LichKing 1, LionKing 2, Joffrey 3.
/// </summary>
public enum ESEBASTIAN_SKIN_TYPE
{
    BASE = 0,
    LICH_KING,
    LION_KING,
    JOFFREY,
}
