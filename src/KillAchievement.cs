/// <summary>
/// Counts enemy kills reported by EnemyManager, either of one enemy type or of any type when
/// _enemyType is negative. The handler does not save, so the count is written out when the base's
/// loading-complete hook calls SaveData.
/// </summary>
public class KillAchievement : SmashTime_GameAchievement
{
	private readonly int _enemyType;
	
	public KillAchievement(int id, string storeID, EHERO_TYPE hero, int goal, int enemyType) : base(id, storeID, hero, goal)
	{
		_enemyType = enemyType;
		
		if (!Completed)
		{
			AddPointer();
		}
	}

	protected override sealed void AddPointer()
	{
		base.AddPointer();
		EnemyManager.EventEnemyKilled += EnemyKilled;
	}

	protected override sealed void RemovePointer()
	{
		base.RemovePointer();
		EnemyManager.EventEnemyKilled -= EnemyKilled;
	}

	private void EnemyKilled(EENEMY_TYPE enemyType)
	{
		// A negative _enemyType counts every kill, and otherwise only the matching enum value
		// counts.
		if (_enemyType < 0 || _enemyType == (int)enemyType)
		{
			CurrentValue++;
		}
	}
	
	public override void ShowDescription(tk2dTextMesh mesh)
	{
		// Types -1 and 0 share one text entry. Types 4, 5 and 6 use a text without Goal. Other
		// values set no text.
		switch (_enemyType)
		{
			case -1:
				LanguageManager.Instance.SetText(267, mesh, Goal);
				break;
			case 4:
				LanguageManager.Instance.SetText(264, mesh);
				break;
			case 5:
				LanguageManager.Instance.SetText(264, mesh);
				break;
			case 6:
				LanguageManager.Instance.SetText(264, mesh);
				break;
				case 0:
				LanguageManager.Instance.SetText(267, mesh, Goal);
				break;
				case 1:
				LanguageManager.Instance.SetText(268, mesh, Goal);
				break;
				case 2:
				LanguageManager.Instance.SetText(269, mesh, Goal);
				break;
				case 3:
				LanguageManager.Instance.SetText(270, mesh, Goal);
				break;
		}
	}		
}
