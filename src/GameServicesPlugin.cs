/*
 * Signs the player into the games service on Start and gates achievement, leaderboard and UI calls
 * on the resulting Authenticated flag. Awake configures and activates the Play Games platform, so
 * Social.Active points at it before any call. After sign-in, a connected event fires on success,
 * and achievements are loaded and handed to EventAchievementsSynced subscribers. While signed out,
 * every query returns an empty array and every report does nothing.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;

public class GameServicesPlugin : BasePlugin
{
	#region Statics
	public int amazon_signature;
	public int google_signature;
	private static GameServicesPlugin _instance;

	public static GameServicesPlugin Instance
	{
		get
		{
			// Caches whatever the controller returns; if the `as` cast yields null the cache stays
			// empty, and the next access asks the controller again.
			_instance = _instance ?? (PluginsController.Instance.LoadPlugin(typeof(GameServicesPlugin)) as GameServicesPlugin);
			return _instance;
		}
	}

	public static event Action EventConnected;
	public static event Action<IAchievement[]> EventAchievementsSynced;

	public bool Authenticated { get; private set; }

	#endregion

	protected virtual void Awake()
	{
		Authenticated = false;

		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
			.EnableSavedGames()
			.Build();

		// Must run before Start's Connect, because Activate installs Play Games as Social.Active,
		// and Disconnect's cast relies on that.
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();
	}

	protected virtual void Start()
	{
        Connect();
	}

	private void OnApplicationQuit()
	{
	}

	private void OnEnable()
	{
		
	}

	private void OnDisable()
	{
		
	}

	#region Base Plugin

	public override bool IsInitialized()
	{
		return true;
	}

	#endregion

	#region Connection

	public void Connect()
	{
        Social.Active.localUser.Authenticate((bool success) =>
        {

            Authenticated = success;

            if (success && EventConnected != null)
                EventConnected();

            // Runs on failure too; Authenticated is then false, so subscribers get an empty array.
            if (EventAchievementsSynced != null)
                GetAllAchievements(EventAchievementsSynced);
        });
	}

	public void Disconnect()
	{
        ((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();

		Authenticated = false;
	}

	#endregion

	#region Achievements

	public void GetAllAchievements(Action<IAchievement[]> callback)
	{
		if(!Authenticated)
		{
			callback(new IAchievement[0]);
			return;
		}

        Social.LoadAchievements((IAchievement[] achievements) =>
        {
            Debug.Log("Achievements Loaded: " + achievements.Length);
            callback(achievements);
        });
	}

	public void UpdateAchievement(GameAchievement achievement)
	{
		if(!Authenticated)
			return;

		// The float cast avoids integer division. CurrentValue 3 with Goal 4 gives 0.75 times 100,
		// reported as 75. A zero Goal with a positive value gives infinity, which the clamp below
		// turns into 100.
		float progress = (achievement.CurrentValue / (float)achievement.Goal) * 100;

		//Bind between 0 and 100.
		progress = (progress < 0 || float.IsNaN(progress)) ? 0 : progress;
		progress = progress > 100 ? 100 : progress;

        Social.ReportProgress(achievement.StoreID, progress, (bool success) =>
        {
            Debug.Log("Achievement Update: " + achievement.StoreID + "  " + progress + "   " + success);
        });
	}

	#endregion

	#region Leaderboards

	public void GetAllScores(int levelID, Action<IScore[]> callback)
	{
		if(!Authenticated)
		{
			callback(new IScore[0]);
			return;
		}

        // The numeric level ID is passed as the leaderboard ID string.
        Social.LoadScores(levelID.ToString(), (IScore[] scores) =>
        {
            Debug.Log("Scores Loaded: " + scores.Length);
            callback(scores);
        });
	}

	public void UpdateScore(string levelID, int score)
	{
		if(!Authenticated)
			return;

        Social.ReportScore(score, levelID, (bool success) =>
        {
            Debug.Log("Score Update: " + levelID + "  " + score + "   " + success);
        });
	}

	#endregion

	#region Show UI

	public void ShowAchievemets()
	{
		if(!Authenticated)
		{
			// While signed out this starts sign-in instead of opening the UI, so the caller must
			// ask again after connecting.
			Connect();
			return;
		}

        Social.ShowAchievementsUI();
	}

	public void ShowLeaderboards()
	{
		if(!Authenticated)
			return;

        Social.ShowLeaderboardUI();
	}

	#endregion
}
