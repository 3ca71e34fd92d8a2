/// <summary>
/// Languages of the texts. PlayerData stores the chosen one as an int under "Language", so ENGLISH,
/// the first and the fallback, is 0 and the order must not change.
/// </summary>
public enum ELANGUAGE
{
    ENGLISH,
    PORTUGUESE,
    PORTUGUESE_BR,
    FRENCH,
    SPANISH,
    DUTCH,
    CHINESE
}
