using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementsManager : MonoBehaviour
{
    /// <summary>
    /// Manages the achievements of the game.
    /// Triggers events for them.
    /// 
    /// Seperation of concerns:
    /// AchievementManager manages the achievements and triggers their events
    /// PlayerAchievements manages the achievements of a player and saves their achievements persistent.
    /// </summary>

    #region Singleton: STATIC INSTANCE
    static AchievementsManager _instance;
    #endregion

    #region Delegates
    public static event System.Action<GameAchievement> EventAchievementCompleted;
    #endregion

    #region BUILT_IN
    public AchievementsManager() { }
    #endregion

    #region Data
    public List<GameAchievement> Achievements { get; private set; }
    #endregion

    #region Singleton
    public static AchievementsManager Instance
    {
        get
        {
            _instance = (_instance == null) ? FindObjectOfType(typeof(AchievementsManager)) as AchievementsManager : _instance;
            return _instance;
        }
    }

    void Awake()
    {
        Achievements = new List<GameAchievement>();
    }
    #endregion

    #region Get Achievment
    public GameAchievement GetAchievment(int id)
    {
        for (int i = 0; i < Achievements.Count; i++)
        {
            if (Achievements[i].ID == id)
            {
                return Achievements[i];
            }
        }

        return null;
    }

    public string CurrentStore(string appStoreID, string googlePlayID, string amazonStoreID)
    {
#if UNITY_AMAZON
		return amazonStoreID;
#elif UNITY_IOS
		return appStoreID;
#else
        return googlePlayID;
#endif
    }

    #endregion

    public void AchievementCompleted(GameAchievement achievment)
    {
        if (EventAchievementCompleted != null)
        {
            EventAchievementCompleted(achievment);
        }
    }
}
