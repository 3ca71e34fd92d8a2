// Store
public enum ESTORE
{
    /// <summary>
    /// Implicit values run from APPLE = 0 to WEB = 6 in listed order.
    /// </summary>
    APPLE,
    WINDOWS_PHONE,
    GOOGLE_PLAY,
    AMAZON,
    APTOIDE,
    PLAYPHONE,
    WEB,
};
