/// <summary>
/// Kind of a level on the map (LevelMap.levelType), which picks its icon.
/// </summary>
public enum ELEVEL_TYPE
{
    ACTION,
    TIME,
    IMPOSITION,
    MIXED,
    GUARDIAN,
    BOSS
}
