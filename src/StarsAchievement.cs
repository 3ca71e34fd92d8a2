/// <summary>
/// Adds the stars from each update event to the running total and saves, while the achievement is
/// not completed.
/// </summary>
public class StarsAchievement : SmashTime_GameAchievement
{	
	public StarsAchievement(int id, string storeID, EHERO_TYPE hero, int goal) : base(id, storeID, hero, goal)
	{
		if (!Completed)
		{
			AddPointer();
		}
	}

	protected override sealed void AddPointer()
	{
		base.AddPointer();
		SmashTime_AchievementsManager.EventUpdatedStars += UpdateStars;
	}

	protected override sealed void RemovePointer()
	{
		base.RemovePointer();
		SmashTime_AchievementsManager.EventUpdatedStars -= UpdateStars;
	}

	private void UpdateStars(int stars)
	{
		CurrentValue += stars;
		SaveData();
	}
	
	public override void ShowDescription(tk2dTextMesh mesh)
	{
		LanguageManager.Instance.SetText(279, mesh, Goal);
	}
}
