/// <summary>
/// Phases of PlayDeadBehavior.
/// </summary>
public enum EPLAY_DEAD_SUB_STATE
{
    DYE,
    REVIVE
}
