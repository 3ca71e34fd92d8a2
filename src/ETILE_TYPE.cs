/// <summary>
/// Classifies a tile as normal, ability or other, with underlying values 0 to 2.
/// </summary>
public enum ETILE_TYPE
{
  NORMAL,
  ABILITY,
  OTHER,
  // the name the board tiles use for a NORMAL (prize) tile
  DEFAULT = NORMAL
}
