// Stand-in for GooglePlayGames.PlayGamesPlatform (Google Play Games plugin for Unity): a plain sign-in
// service with one local player. Activate makes it Social.Active; its local user's Authenticate
// succeeds at once; achievement progress and scores are kept in memory for the session (reads and
// reports fail while signed out, as the plugin does); the achievements and leaderboard UIs are logged.
// EngineHost.Reset() drops the instance and what it kept.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		class LocalUser : ILocalUser
		{
			internal bool authenticated;

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				Debug.Log("[Play Games] signed in the local player");
				if (callback != null)
					callback(true);
			}
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
		}

		class Score : IScore
		{
			internal long value;
		}

		static PlayGamesPlatform _instance;
		static PlayGamesClientConfiguration _configuration;

		readonly LocalUser _localUser = new LocalUser();
		readonly Dictionary<string, Achievement> _achievements = new Dictionary<string, Achievement>();
		readonly Dictionary<string, Score> _bestScores = new Dictionary<string, Score>();

		static PlayGamesPlatform()
		{
			EngineHost.ResetHooks.Add(() => { _instance = null; _configuration = default(PlayGamesClientConfiguration); });
		}

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			// As the plugin does, only the first call counts.
			if (_instance != null)
				return;
			_configuration = configuration;
			_instance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			_instance = _instance ?? new PlayGamesPlatform();
			Social.Active = _instance;
			return _instance;
		}

		public ILocalUser localUser
		{
			get { return _localUser; }
		}

		public void SignOut()
		{
			_localUser.authenticated = false;
			Debug.Log("[Play Games] signed out");
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (_localUser.authenticated)
			{
				Achievement achievement;
				if (!_achievements.TryGetValue(achievementID, out achievement))
					_achievements[achievementID] = achievement = new Achievement { id = achievementID };
				// Progress never goes back.
				achievement.percentCompleted = Math.Max(achievement.percentCompleted, progress);
			}
			if (callback != null)
				callback(_localUser.authenticated);
		}

		public void LoadAchievements(Action<IAchievement[]> callback)
		{
			if (callback != null)
				callback(_localUser.authenticated ? _achievements.Values.ToArray<IAchievement>() : new IAchievement[0]);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (_localUser.authenticated)
			{
				Score best;
				if (!_bestScores.TryGetValue(board, out best) || score > best.value)
					_bestScores[board] = new Score { value = score };
			}
			if (callback != null)
				callback(_localUser.authenticated);
		}

		public void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			Score best;
			if (callback != null)
				callback(_localUser.authenticated && _bestScores.TryGetValue(leaderboardID, out best) ? new IScore[] { best } : new IScore[0]);
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("[Play Games] achievements UI: " + string.Join(", ", _achievements.Values.Select(a => a.id + " " + a.percentCompleted + "%")));
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("[Play Games] leaderboards UI: " + string.Join(", ", _bestScores.Select(s => s.Key + " " + s.Value.value)));
		}
	}
}
