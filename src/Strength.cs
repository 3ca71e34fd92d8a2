/// <summary>
/// Attack power-up: while it is active, attack power is one plus the numeric value of the
/// evolution, and deactivating it restores the base power of 1.
/// </summary>
public class Strength : Mystic
{
    public Strength() : base(EMYSTIC_TYPE.STRENGTH)
    { }

    public Strength(string data) : base(data)
    { }

	public override void SetData()
	{
		GameManager.Instance.AttackPower = 1 + (int)CurrentEvolution;
	}

	public override void Deactivate()
	{
		GameManager.Instance.AttackPower = 1;
	}
}
