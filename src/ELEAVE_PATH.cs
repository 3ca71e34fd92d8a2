/// <summary>
/// Where an enemy or animal runs when it leaves its path at a waypoint (Waypoint.leaveDirection).
/// </summary>
public enum ELEAVE_PATH
{
    DOWN_DIRECTION,
    KEEP_DIRECTION,
    NEW_DIRECTION
}
