/// <summary>
/// Tracks the final score of a run. Each report overwrites progress with that score instead of
/// adding to it, then saves.
/// </summary>
public class ScoreAchievement : SmashTime_GameAchievement
{	
	public ScoreAchievement(int id, string storeID, EHERO_TYPE hero, int goal) : base(id, storeID, hero, goal)
	{
		if (!Completed)
		{
			AddPointer();
		}
	}

	protected override sealed void AddPointer()
	{
		base.AddPointer();
		SmashTime_AchievementsManager.EventFinalScore += AddScore;
	}

	protected override sealed void RemovePointer()
	{
		base.RemovePointer();
		SmashTime_AchievementsManager.EventFinalScore -= AddScore;
	}

	private void AddScore(int currentScore)
	{
		CurrentValue = currentScore;
		SaveData();
	}
	
	public override void ShowDescription(tk2dTextMesh mesh)
	{
		LanguageManager.Instance.SetText(275, mesh, Goal);
	}
}
