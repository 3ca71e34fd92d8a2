/// <summary>
/// Measures elapsed time from PlayerData.Today_Timestamp. Its constructor adds the time since the
/// last recorded stamp, then records today's stamp.
/// </summary>
public class TimeAchievement : SmashTime_GameAchievement
{	
	public TimeAchievement(int id, string storeID, EHERO_TYPE hero, int goal) : base(id, storeID, hero, goal)
	{
		if (!Completed)
		{
			int today = PlayerData.Today_Timestamp;
			// The negated id is a second slot that holds the last stamp. A stored 0 counts as no
			// record and adds nothing. A stored 100 with today at 103 adds 3.
			int value = PlayerData.GetAchievementValue(-id);
			CurrentValue += value == 0 ? 0 : today - value;
			
			PlayerData.SetAchievementValue(-id, PlayerData.Today_Timestamp);
			SaveData();
		}
	}
	
	public override void ShowDescription(tk2dTextMesh mesh)
	{
		LanguageManager.Instance.SetText(278, mesh, Goal);
	}
}
