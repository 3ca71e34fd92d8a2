/// <summary>
/// What a prize gives. CRYSTAL and COIN share their numbers with EREWARD_TYPE (0 and 1).
/// COINS and CRYSTALS are other names for COIN and CRYSTAL (FreeSlot uses them), with the same
/// values, so MainHUD's per-type counters find them.
/// </summary>
public enum EPRIZE_TYPE
{
    CRYSTAL,
    COIN,
    ENERGY,

    CRYSTALS = CRYSTAL,
    COINS = COIN
}
