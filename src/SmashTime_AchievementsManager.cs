/*
 * Registers the game's achievements and keeps their progress in step with what the platform
 * reports. Start fills the inherited Achievements list, giving each entry a store ID chosen by
 * CurrentStore. While the component is enabled, it listens for GameServicesManager's sync event
 * and overwrites local progress from each matching remote achievement, then saves it. Gameplay
 * code reports score, stars and arena or level entry through four public methods, which
 * rebroadcast them as static events.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmashTime_AchievementsManager : AchievementsManager {
    #region Variables
    #endregion

    #region Events
    /// <summary>
    /// Static, so listeners can subscribe without a manager reference; in this class they are
    /// raised by the matching public methods below.
    /// </summary>
    public static event System.Action<int> EventUpdatedStars;
    public static event System.Action<int> EventFinalScore;
    public static event System.Action EventEnteredArena;
    public static event System.Action EventEnteredLevel;
    #region PublicM
    #endregion

    #region Unity	
    /// <summary>
    /// Paired with OnDisable so the sync handler stays attached only while the component is
    /// enabled, and a disabled or destroyed manager is not called back by the static event.
    /// </summary>
    private void OnEnable() {
        // Subscribe to Events.
        GameServicesManager.EventAchievementsSynced += AchievementsSync;
    }

    private void OnDisable() {
        // Unsubscribe to Events.
        GameServicesManager.EventAchievementsSynced -= AchievementsSync;
    }
    #endregion
    #endregion

    /// <summary>
    /// Each entry gets a local number from 1 upward and the ID that CurrentStore returns from three
    /// candidate strings. Store IDs must differ between entries, since AchievementsSync uses them
    /// as dictionary keys.
    /// </summary>
    void Start()
	{
		string id = string.Empty;
		id = CurrentStore("smashtime.flama", "CgkI28vDja0DEAIQWg", "smashtime_flama");
		Achievements.Add(new KillAchievement(1, id, EHERO_TYPE.AGNES, 500, 0));
		id = CurrentStore("smashtime.trevo", "CgkI28vDja0DEAIQWw", "smashtime_trevo");
		Achievements.Add(new CurrencyAchievement(2, id, EHERO_TYPE.AGNES, 5000, ECURRENCY_TYPE.COINS));
		id = CurrentStore("smashtime.rosa", "CgkI28vDja0DEAIQXA", "smashtime_rosa");
		Achievements.Add(new CurrencyAchievement(3, id, EHERO_TYPE.AGNES, 10, ECURRENCY_TYPE.CRYSTALS));
		id = CurrentStore("smashtime.psico", "CgkI28vDja0DEAIQXQ", "smashtime_psico");
		Achievements.Add(new KillAchievement(4, id, EHERO_TYPE.AGNES, 1, 4));
		id = CurrentStore("smashtime.quercu", "CgkI28vDja0DEAIQXg", "smashtime_quercu");
		Achievements.Add(new TimeAchievement(5, id, EHERO_TYPE.AGNES, 7));
		id = CurrentStore("xxx", "105", "xxx");
		Achievements.Add(new KillAchievement(6, id, EHERO_TYPE.AGNES, 10, -1));
		id = CurrentStore("smashtime.fortem", "CgkI28vDja0DEAIQXw", "smashtime_fortem");
		Achievements.Add(new KillAchievement(7, id, EHERO_TYPE.HAKA, 1000, 1));
		id = CurrentStore("smashtime.potens", "CgkI28vDja0DEAIQYA", "smashtime_potens");
		Achievements.Add(new KillAchievement(8, id, EHERO_TYPE.HAKA, 1000, 2));
		id = CurrentStore("smashtime.proelium", "CgkI28vDja0DEAIQYQ", "smashtime_proelium");
		Achievements.Add(new LevelsAchievement(9, id, EHERO_TYPE.HAKA, 10));
		id = CurrentStore("smashtime.marilui", "CgkI28vDja0DEAIQYg", "smashtime_marilui");
		Achievements.Add(new StarsAchievement(10, id, EHERO_TYPE.ANIKI_BOBO, 40));
		id = CurrentStore("smashtime.dragon", "CgkI28vDja0DEAIQVg", "smashtime_dragon");
		Achievements.Add(new ScoreAchievement(11, id, EHERO_TYPE.ANIKI_BOBO, 9001));
		id = CurrentStore("smashtime.mimo", "CgkI28vDja0DEAIQYw", "smashtime_mimo");
		Achievements.Add(new TimeAchievement(12, id, EHERO_TYPE.ANIKI_BOBO, 15));
		id = CurrentStore("yyy", "112", "yyy");
		Achievements.Add(new ArenaAchievement(13, id, EHERO_TYPE.ANIKI_BOBO, 3));
		id = CurrentStore("smashtime.umbra", "CgkI28vDja0DEAIQaA", "smashtime_umbra");
		Achievements.Add(new CurrencyAchievement(14, id, EHERO_TYPE.ZOE, 5000, ECURRENCY_TYPE.COINS));
		id = CurrentStore("smashtime.templari", "CgkI28vDja0DEAIQaQ", "smashtime_templari");
		Achievements.Add(new CurrencyAchievement(15, id, EHERO_TYPE.ZOE, 10, ECURRENCY_TYPE.CRYSTALS));
		id = CurrentStore("smashtime.ferox", "CgkI28vDja0DEAIQZA", "smashtime_ferox");
		Achievements.Add(new ArenaAchievement(16, id, EHERO_TYPE.ZOE, 5));
		id = CurrentStore("smashtime.glaciem", "CgkI28vDja0DEAIQZQ", "smashtime_glaciem");
		Achievements.Add(new ArenaAchievement(17, id, EHERO_TYPE.SEBASTIAN, 10));
		id = CurrentStore("smashtime.aurum", "CgkI28vDja0DEAIQag", "smashtime_aurum");
		Achievements.Add(new CurrencyAchievement(18, id, EHERO_TYPE.SEBASTIAN, 5000, ECURRENCY_TYPE.COINS));
		id = CurrentStore("smashtime.vietor", "CgkI28vDja0DEAIQZg", "smashtime_vietor");
		Achievements.Add(new StarsAchievement(19, id, EHERO_TYPE.SEBASTIAN, 15));
		id = CurrentStore("smashtime.ericius", "CgkI28vDja0DEAIQaw", "smashtime_ericius");
		Achievements.Add(new KillAchievement(20, id, EHERO_TYPE.TUCCA, 1000, 1));
		id = CurrentStore("smashtime.midas", "CgkI28vDja0DEAIQbA", "smashtime_midas");
		Achievements.Add(new CurrencyAchievement(21, id, EHERO_TYPE.TUCCA, 5000, ECURRENCY_TYPE.COINS));
		id = CurrentStore("smashtime.carota", "CgkI28vDja0DEAIQBA", "smashtime_carota");
		Achievements.Add(new KillAchievement(22, id, EHERO_TYPE.TUCCA, 1000, 3));
		id = CurrentStore("smashtime.lilac", "CgkI28vDja0DEAIQbQ", "smashtime_lilac");
		Achievements.Add(new CurrencyAchievement(23, id, EHERO_TYPE.CATRINA, 10, ECURRENCY_TYPE.CRYSTALS));
		id = CurrentStore("smashtime.hominum", "CgkI28vDja0DEAIQZw", "smashtime_hominum");
		Achievements.Add(new ArenaAchievement(24, id, EHERO_TYPE.CATRINA, 1));
		id = CurrentStore("smashtime.vaccinium", "CgkI28vDja0DEAIQbg", "smashtime_vaccinium");
		Achievements.Add(new KillAchievement(25, id, EHERO_TYPE.CATRINA, 1000, 1));
		id = CurrentStore("smashtime.beatum", "CgkI28vDja0DEAIQbw", "smashtime_beatum");
		Achievements.Add(new CurrencyAchievement(26, id, EHERO_TYPE.HOGAR, 10, ECURRENCY_TYPE.CRYSTALS));
		id = CurrentStore("smashtime.rufus", "CgkI28vDja0DEAIQcA", "smashtime_rufus");
		Achievements.Add(new ArenaAchievement(27, id, EHERO_TYPE.HOGAR, 5));
		id = CurrentStore("smashtime.aurea", "CgkI28vDja0DEAIQcQ", "smashtime_aurea");
		Achievements.Add(new CurrencyAchievement(28, id, EHERO_TYPE.HOGAR, 5000, ECURRENCY_TYPE.COINS));
		id = CurrentStore("zzzzz", "128", "zzz");
		Achievements.Add(new LevelsAchievement(29, id, EHERO_TYPE.HOGAR, 15));
	}

	#region Public Methods
	/// <summary>
	/// Casts the shared base Instance: the result is null when Instance is null, and the cast
	/// throws if Instance is some other AchievementsManager subclass.
	/// </summary>
	public static SmashTime_AchievementsManager GetInstance() {
        return (SmashTime_AchievementsManager)Instance;
    }

    /// <summary>
    /// For each remote achievement whose id matches a local StoreID, the local CurrentValue is
    /// replaced whenever the two percentages differ, whether the remote value is higher or lower.
    /// </summary>
    private void AchievementsSync(UnityEngine.SocialPlatforms.IAchievement[] achievements) {
        // Dictionary.Add throws ArgumentException on a repeated StoreID, which would abort the
        // whole sync.
        var storeID2Achievements = new Dictionary<string, GameAchievement>();
        for (int i = 0; i < Achievements.Count; i++) {
            storeID2Achievements.Add(Achievements[i].StoreID, Achievements[i]);
        }

        for (int i = 0; i < achievements.Length; i++) {
            // Remote achievements with no local counterpart are ignored.
            if (storeID2Achievements.ContainsKey(achievements[i].id) == false) continue;

            GameAchievement gameAchievement = storeID2Achievements[achievements[i].id];
            // Local progress as a percentage: CurrentValue 250 of Goal 500 gives 50.
            float achievementPercentage = gameAchievement.CurrentValue / (float)gameAchievement.Goal * 100.0f;
            // The local float is compared exactly with the remote double; when they are equal
            // there is nothing to write or save.
            if (achievementPercentage == achievements[i].percentCompleted) continue;

            // Converts the remote percentage back to a count, rounding down: 80 percent of Goal
            // 500 gives 400, and 33.3 percent of Goal 10 gives 3.
            int remoteValue = Mathf.FloorToInt((float)achievements[i].percentCompleted / 100.0f * gameAchievement.Goal);
            gameAchievement.CurrentValue = remoteValue;
            // Each changed achievement is persisted as soon as it is updated.
            gameAchievement.SaveData();
        }
    }

    /// <summary>
    /// The null check skips the call when nobody has subscribed; invoking a null event would throw
    /// NullReferenceException.
    /// </summary>
    public void FinalScore(int score) {
        if (EventFinalScore != null) {
            EventFinalScore(score);
        }
    }

    /// <summary>
    /// Forwards the star count to EventUpdatedStars subscribers, if any.
    /// </summary>
    public void UpdatedStars(int stars) {
        if (EventUpdatedStars != null) {
            EventUpdatedStars(stars);
        }
    }

    /// <summary>
    /// Signals arena entry to any subscribers.
    /// </summary>
    public void EnteredArena() {
        if (EventEnteredArena != null) {
            EventEnteredArena();
        }
    }

    /// <summary>
    /// Signals level entry to any subscribers.
    /// </summary>
    public void EnteredLevel() {
        if (EventEnteredLevel != null) {
            EventEnteredLevel();
        }
    }
    #endregion
}
