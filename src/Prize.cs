/// <summary>
/// Holds a fixed prize kind and amount, defaulting to one COIN when built without arguments.
/// </summary>
public class Prize
{
    public Prize()
    {
        this.Type = EPRIZE_TYPE.COIN;
        this.Count = 1;
    }

    public Prize(EPRIZE_TYPE type, int count)
    {
        this.Type = type;
        this.Count = count;
    }

    public EPRIZE_TYPE Type { get; private set; }
    public int Count { get; private set; }
}
