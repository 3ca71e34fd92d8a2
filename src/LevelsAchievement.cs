/// <summary>
/// Counts every level entry raised by the achievements manager and saves after each one, while the
/// achievement is not completed.
/// </summary>
public class LevelsAchievement : SmashTime_GameAchievement
{	
	public LevelsAchievement(int id, string storeID, EHERO_TYPE hero, int goal) : base(id, storeID, hero, goal)
	{
		if (!Completed)
		{
			AddPointer();
		}
	}

	protected override sealed void AddPointer()
	{
		base.AddPointer();
		SmashTime_AchievementsManager.EventEnteredLevel += EnteredLevel;
	}

	protected override sealed void RemovePointer()
	{
		base.RemovePointer();
		SmashTime_AchievementsManager.EventEnteredLevel -= EnteredLevel;
	}

	private void EnteredLevel()
	{
		CurrentValue++;
		SaveData();
	}
	
	public override void ShowDescription(tk2dTextMesh mesh)
	{
		LanguageManager.Instance.SetText(277, mesh, Goal);
	}
}
