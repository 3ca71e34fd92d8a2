// Stand-in for UnityEngine.Social (Unity engine): calls go to Social.Active, by default a plain
// local platform that signs its user in, keeps reported achievement progress and scores in memory
// and answers every callback at once. A sign-in service (e.g. Play Games) replaces Active.
// EngineHost.Reset() puts a fresh local platform back.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	/// <summary>
	/// Each static call forwards to Active, which is built lazily on first access. The reset hook
	/// nulls it, so the next access makes a new LocalPlatform with no achievements or scores. Its
	/// ReportProgress keeps the highest progress reported, so 50 then 20 leaves 50.
	/// </summary>
	public static class Social
	{
		static ISocialPlatform _active;

		static Social()
		{
			EngineHost.ResetHooks.Add(() => _active = null);
		}

		public static ISocialPlatform Active
		{
			get => _active ??= new LocalPlatform();
			set => _active = value;
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
		public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
		public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback) => Active.LoadScores(leaderboardID, callback);
		public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
		public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();

		class LocalPlatform : ISocialPlatform, ILocalUser
		{
			readonly Dictionary<string, Achievement> _achievements = new Dictionary<string, Achievement>();
			readonly List<Score> _scores = new List<Score>();

			public ILocalUser localUser => this;

			public void Authenticate(Action<bool> callback) => callback?.Invoke(true);

			public void ReportProgress(string achievementID, double progress, Action<bool> callback)
			{
				if (!_achievements.TryGetValue(achievementID, out Achievement a))
					_achievements[achievementID] = a = new Achievement { id = achievementID };
				a.percentCompleted = Math.Max(a.percentCompleted, progress);
				callback?.Invoke(true);
			}

			public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(_achievements.Values.ToArray<IAchievement>());

			public void ReportScore(long score, string board, Action<bool> callback)
			{
				_scores.Add(new Score { leaderboardID = board, value = score });
				callback?.Invoke(true);
			}

			public void LoadScores(string leaderboardID, Action<IScore[]> callback) =>
				callback?.Invoke(_scores.Where(s => s.leaderboardID == leaderboardID).OrderByDescending(s => s.value).ToArray<IScore>());

			public void ShowAchievementsUI() => Debug.Log("Social: achievements UI (" + _achievements.Count + " reported)");

			public void ShowLeaderboardUI() => Debug.Log("Social: leaderboard UI (" + _scores.Count + " scores)");
		}

		class Achievement : IAchievement
		{
			public string id { get; set; }
			public double percentCompleted { get; set; }
		}

		class Score : IScore
		{
			public string leaderboardID;
			public long value;
		}
	}
}
