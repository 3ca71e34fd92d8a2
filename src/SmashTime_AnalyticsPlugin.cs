/*
 * The game's analytics: gives AnalyticsPlugin its AWS Mobile Analytics manager (events wait in the
 * base until it is set), and reports the enemy counters at the end of a level or arena.
 */
using System.Collections.Generic;
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.MobileAnalytics.MobileAnalyticsManager;

public class SmashTime_AnalyticsPlugin : AnalyticsPlugin
{
	private const string _APP_ID = "YOUR_MOBILE_ANALYTICS_APP_ID";
	private const string _IDENTITY_POOL_ID = "YOUR_COGNITO_IDENTITY_POOL_ID";
	// Arena starts are kept in PlayerData.LevelStarts under the event id plus this (see Arena).
	private const int _ARENA_ID_OFFSET = 9000;

	public static SmashTime_AnalyticsPlugin GetInstance()
	{
		return (SmashTime_AnalyticsPlugin)Instance;
	}

	protected override void Awake()
	{
		base.Awake();

		_analyticsManager = MobileAnalyticsManager.GetOrCreateInstance(_APP_ID, new CognitoAWSCredentials(_IDENTITY_POOL_ID, RegionEndpoint.USEast1), RegionEndpoint.USEast1);
	}

	/// <summary>
	/// PlayerData.CurrentLevel, or in an arena (the arena scene, or arena set) its key in
	/// PlayerData.LevelStarts: the event id + 9000, -1 without server events. level forces the level.
	/// </summary>
	public int GetLevelOrArena(bool level, bool arena = false)
	{
		if (level || (!arena && Loader.CurrentScene != ESCENE.ARENA))
			return PlayerData.CurrentLevel;

		GameEvent[] events = ServerManager.Instance.GameEvents;
		return events != null && events.Length > 0 && PlayerData.CurrentArena != null ? PlayerData.CurrentArena.EventId + _ARENA_ID_OFFSET : -1;
	}

	/// <summary>
	/// Sends the game's killed, splashed and missed enemies by colour.
	/// </summary>
	public void RegisterEndGameEvent(double savesUsed, int startsCount, string levelResult)
	{
		EnemyManager enemies = EnemyManager.Instance;
		RegisterEnemiesEvent(EREGISTER_EVENT.ENEMIES_KILLED, enemies.KilledCounters, savesUsed, startsCount, levelResult);
		RegisterEnemiesEvent(EREGISTER_EVENT.ENEMIES_SPLASHED, enemies.SplashCounters, savesUsed, startsCount, levelResult);
		RegisterEnemiesEvent(EREGISTER_EVENT.ENEMIES_MISSED, enemies.MissedEnemiesCounters, savesUsed, startsCount, levelResult);
	}

	private void RegisterEnemiesEvent(string eventTag, Dictionary<EENEMY_TYPE, int> counters, double savesUsed, int startsCount, string levelResult)
	{
		Dictionary<string, string> attributes = new Dictionary<string, string>();
		Dictionary<string, double> metrics = new Dictionary<string, double>();

		attributes.Add(EREGISTER_ATTRIBUTE.HERO_SELECTED, PlayerData.CurrentHero.ToString());
		attributes.Add(EREGISTER_ATTRIBUTE.LEVEL_RESULT, levelResult);
		metrics.Add(EREGISTER_METRIC.LEVEL, GetLevelOrArena(false));
		metrics.Add(EREGISTER_METRIC.STARTS_COUNT, startsCount);
		metrics.Add(EREGISTER_METRIC.SAVE_ME, savesUsed);

		int count;
		metrics.Add(EREGISTER_METRIC.PURPLE, counters.TryGetValue(EENEMY_TYPE.PURPLE, out count) ? count : 0);
		metrics.Add(EREGISTER_METRIC.BLUE, counters.TryGetValue(EENEMY_TYPE.BLUE, out count) ? count : 0);
		metrics.Add(EREGISTER_METRIC.GREEN, counters.TryGetValue(EENEMY_TYPE.GREEN, out count) ? count : 0);
		metrics.Add(EREGISTER_METRIC.RED, counters.TryGetValue(EENEMY_TYPE.RED, out count) ? count : 0);

		RegisterEvent(eventTag, attributes, metrics);
	}
}
