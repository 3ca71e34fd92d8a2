/// <summary>
/// Slot of an active mystic on the in-game bar.
/// </summary>
public enum EMYSTIC_POSITION
{
    LEFT,
    CENTER,
    RIGHT
}
