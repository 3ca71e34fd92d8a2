/// <summary>
/// Declares three logic-free enums whose members number from zero in declaration order, so
/// reordering changes their integer values.
/// </summary>
public enum EHERO_POWER
{
	DOUBLE_STRENGTH,
	TRIPLE_STRENGTH,
	QUADRUPLE_STRENGTH,
	MULTIPLIER_KEEPER,
	PURPLE_BLOBS_PROTECTION,
	DOUBLE_SCORE,
	DOUBLE_COINS,
	DOUBLE_CRYSTALS,
	RED_BLOBS_PROTECTION
}
public enum EPATTERN_ARENA_WAVE_DIFFICULTY
{
	EASY,
	MEDIUM,
	HARD
}
public enum EPRODUCT_TYPE
{
	CONSUMABLE,
	NON_CONSUMABLE,
	SUBSCRIPTION
}
