/// <summary>
/// Event type ids as plain ints: PlayerData passes EVENT_TYPE.ARENA where GameEvent takes an int
/// (its cost slot), so this is a class of int constants rather than an enum. ARENA = 1 is not
/// given by the code; as the offline arena's cost it asks 1 energy.
/// </summary>
public static class EVENT_TYPE
{
    public const int ARENA = 1;
}
