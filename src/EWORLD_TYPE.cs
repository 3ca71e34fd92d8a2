/// <summary>
/// Lists the themed worlds; underlying values follow declaration order, GREEN_FIELD being 0.
/// </summary>
public enum EWORLD_TYPE
{
  GREEN_FIELD,
  DESERT,
  FOREST,
  HALLOWEEN,
  CASTLE,
  CHRISTMAS,
  RAIN_FOREST,
  VILLAGE
}
