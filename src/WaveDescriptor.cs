/// <summary>
/// Enumerations describing a wave: its kind, its element type, its formation shape and the side it
/// enters from.
/// </summary>
public enum EWAVE_TYPE
{
    RANDOM
    ,PATTERN_DEFINED
    ,PATTERN_RANDOM
}

public enum EWAVE_ELEMENT_TYPE
{
    ANIMAL
    ,ENEMY
}

public enum EWAVE_FORMATION_TYPE
{
    DELTA
    ,V
    ,VERTICAL
    ,CIRCLE
    ,W
    ,HORIZONTAL
    ,DIAGONAL
    ,STAR
    ,TWO
    ,RANDOM
}

public enum EWAVE_ORIENTATION
{
    TOP
    ,LEFT
    ,RIGHT
    ,RANDOM
}
