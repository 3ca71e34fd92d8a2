/// <summary>
/// Interface sound choices; NONE comes first, so the default value zero is NONE.
/// </summary>
public enum EUI_SOUND
{
    NONE,
    CLICK,
    BACK,
    SWIPE,
    PLAY,
    CAT,
    STORE,
    HEROES,
    ARENA,
    BLARGH,
    BLERGH,
    BLIRGH,
    AGNES,
    ANIKI_BOBO,
    HAKA,
    HOGAR,
    ZOE,
    SEBASTIAN,
    TUCCA,
    CATRINA,
    SKINS,
}
