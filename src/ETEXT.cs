/// <summary>
/// Named text ids of the loading scene; each value is the id of its entry in the language files,
/// so LanguageManager.SetText(ETEXT) serves the same entry as SetText((int)value).
/// TIP_0 to TIP_3 are consecutive because LoadingScreen picks a random id in that range.
/// The numbers are not given by the code; they sit in a block no literal id uses.
/// </summary>
public enum ETEXT
{
    TIP_0 = 90000,
    TIP_1 = 90001,
    TIP_2 = 90002,
    TIP_3 = 90003,
    MENU_LOADING = 90010,
    MENU_BUNDLE_DOWNLOADING = 90011,
    POPUP_NO_CONNECTION_TITLE = 90020,
    POPUP_NO_CONNECTION_BODY = 90021,
    POPUP_NO_MEMORY_TITLE = 90022,
    POPUP_NO_MEMORY_BODY = 90023
}
