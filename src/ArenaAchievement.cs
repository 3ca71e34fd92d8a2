/// <summary>
/// Counts arena entries toward an achievement's goal: while not completed, it listens to the
/// achievements manager's EnteredArena event, and each entry adds one to CurrentValue and saves it.
/// </summary>
public class ArenaAchievement : SmashTime_GameAchievement
{
	public ArenaAchievement(int id, string storeID, EHERO_TYPE hero, int goal) : base(id, storeID, hero, goal)
	{
		if (!Completed)
		{
			AddPointer();
		}
	}

	protected override sealed void AddPointer()
	{
		base.AddPointer();
		SmashTime_AchievementsManager.EventEnteredArena += EnteredArena;
	}

	protected override sealed void RemovePointer()
	{
		base.RemovePointer();
		// Unsubscribing the same handler that AddPointer added stops further counting.
		SmashTime_AchievementsManager.EventEnteredArena -= EnteredArena;
	}

	private void EnteredArena()
	{
		CurrentValue++;
		SaveData();
	}

	public override void ShowDescription(tk2dTextMesh mesh)
	{
		LanguageManager.Instance.SetText(276, mesh, Goal);
	}
}
