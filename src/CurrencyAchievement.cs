/// <summary>
/// Counts currency gained, in coins when the type is COINS and in crystals for any other type. It
/// listens to PlayerData's matching update event only while the achievement is not completed. Each
/// gain is added to progress and saved.
/// </summary>
public class CurrencyAchievement : SmashTime_GameAchievement
{
	private ECURRENCY_TYPE _currencyType;
		
	public CurrencyAchievement(int id, string storeID, EHERO_TYPE hero, int goal, ECURRENCY_TYPE currency) : base(id, storeID, hero, goal)
	{
		_currencyType = currency;
		if (!Completed)
		{
			AddPointer();
		}
	}

	protected override sealed void AddPointer()
	{
		base.AddPointer();
		if (_currencyType == ECURRENCY_TYPE.COINS)
		{
			PlayerData.EventCoinsUpdated += UpdatedCurrrency;
		}
		else
		{
			PlayerData.EventCrystalsUpdated += UpdatedCurrrency;
		}
	}

	protected override sealed void RemovePointer()
	{
		base.RemovePointer();
		if (_currencyType == ECURRENCY_TYPE.COINS)
		{
			PlayerData.EventCoinsUpdated -= UpdatedCurrrency;
		}
		else
		{
			PlayerData.EventCrystalsUpdated -= UpdatedCurrrency;
		}
	}

	private void UpdatedCurrrency(int val)
	{
		// Only increases count. With a balance of 100, a value of 150 adds 50, while a value of 80
		// (spending) adds nothing.
		int diff = val - (_currencyType == ECURRENCY_TYPE.COINS ? PlayerData.Coins : PlayerData.Crystals);
		if (diff > 0)
		{
			CurrentValue += diff;
			SaveData();
		}
	}

	public override void ShowDescription(tk2dTextMesh mesh)
	{
		// The text entry depends on the currency type, with Goal filled in.
		LanguageManager.Instance.SetText(_currencyType == ECURRENCY_TYPE.COINS ? 281 : 280, mesh, Goal);
		
	}
}
