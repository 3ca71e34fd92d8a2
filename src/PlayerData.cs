/*
 * Holds the player's saved progress, settings and inventory as static members, each backed by a
 * key in Unity PlayerPrefs or in the EncryptedPlayerPrefs wrapper, so most reads and writes go
 * straight to storage with no in-memory cache. Several getters write as a side effect: first-use
 * values such as FirstTimestamp and ABValue are created on first read, and reading hero energy
 * applies elapsed regeneration. Level results flow through SetScore into UnlockLevel and MaxLevel,
 * and MaxLevel in turn decides which heroes unlock and whether the rate popup shows. The static
 * events let UI code react when coins, crystals, dice, energy, the current hero or the furthest
 * level change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine.Advertisements;

public class PlayerData
{
    /// <summary>
    /// Minutes needed to regenerate one point of hero energy; the energy getters, setters and
    /// GetEnergyTicks all multiply by this value.
    /// </summary>
    public const int ENERGY_REGEN_TIME              = 15;
    /// <summary>
    /// Highest playable level; it caps CurrentLevel, bounds the LevelStarts cache and makes
    /// SetScore ignore any level above it.
    /// </summary>
    public const int LEVEL_COUNT                    = 30;
    public const int VERSIONS_COUNT                 = 2;
    public const int LEADERBOARD_VERSION            = 2;
    public const int OFFLINE_ARENA_EVENT_ID         = -1;
    /// <summary>
    /// Size of the A/B bucket range; ABValue draws a bucket from 0 to AB_VERSIONS - 1.
    /// </summary>
    public const int AB_VERSIONS                    = 8;
    private const int _STORYBOARD_INDEX             = 0;
    private const int _RATE_POPUP_LEVEL             = 6;
    private const int _OFFLINE_ARENA_ENERGY_COST    = 1;
    public const int _ARENA_LEVEL                   = 5;
    /// <summary>
    /// Version suffix used in the daily-reward keys and also in every per-level score, star and
    /// hero key, so changing it makes all of those reads fall back to their defaults.
    /// </summary>
    public const int _DAILY_REWARD_VERSION          = 2;
    /// <summary>
    /// The hero that counts as owned from the start: HeroAvailable returns true for it, and the
    /// level, skin and video getters give it a default bit or level of 1 instead of 0.
    /// </summary>
    public static readonly EHERO_TYPE INITIAL_HERO  = EHERO_TYPE.AGNES; //  Selects the hero type to be intially unlocked.

    /// <summary>
    /// Map level at which each listed hero becomes available; a hero missing from this map is
    /// available only if it is INITIAL_HERO.
    /// </summary>
    private static readonly Dictionary<EHERO_TYPE, int> HERO_UNLOCK_LEVELS  =   //  Selects the hero unlock levels
        new Dictionary<EHERO_TYPE, int>()   
            {
                { EHERO_TYPE.HAKA,  17 }
            };
    private static Dictionary<EHERO_TYPE, int>  _heroLevels;
    private static Profile                  _userProfile;
    /// <summary>
    /// Lazily filled cache behind LevelStarts; it stays null until LevelStarts is first read.
    /// </summary>
    private static Dictionary<int, int>     _levelStarts;
    #region Event handlers

    public static event    Action<int> EventCoinsUpdated;      //  Notifies when the player coins amount changed
    public static event    Action<int> EventCrystalsUpdated;   //  Notifies when the player crystals amount changed
    public static event    Action<EHERO_TYPE, int, int> EventEnergyUpdated;    //  Notifies when the hero energy changes
    public static event    Action<int> EventDiceUpdated;       //  Notifies when the player dice amount changed
    public static event    Action<EHERO_TYPE> EventHeroChanged;    //  Notifies when the hero that is being used changes
    public static event    Action<int> EventMaxLevelChanged;   //  Notifies when the player moves forward on the map
    #endregion


    #region Public properties

    public static GameItem CurrentPack
    {   
        get; 
        set;
    }

    public static GameEvent CurrentArena
    {   
        get; 
        set;
    }

    private static int _currentLevel = 1;
    public static int CurrentLevel
    {
        get { 
            return _currentLevel; 
        }
        set
        {
            // Clamps only from above, so 35 becomes 30, while zero or negative values are stored
            // unchanged.
            _currentLevel = Mathf.Min(value, LEVEL_COUNT);
        }
    }

    public static Profile UserProfile
    {
        get {
            return _userProfile;
        }

        set
        {
            _userProfile = value;
            // Setting a profile also records the login flag in PlayerPrefs, so assigning null
            // clears IsFBLoggedIn.
            IsFBLoggedIn = value != null;

        }
    }

    public static string GameVersion
    {
        get {
            return "4.7.1";
        }
    }

    public static Dictionary<int, int> LevelStarts
    {
        get{
            // Loads levels 1 to LEVEL_COUNT once, each defaulting to 0 starts; later reads return
            // the same dictionary, so any changes to it are seen by all callers.
            if(_levelStarts == null)
            {
                _levelStarts = new Dictionary<int, int>();
                for(int i=0; i<LEVEL_COUNT; i++)
                {
                    _levelStarts.Add( i+1, PlayerPrefs.GetInt( "LevelStarts_" + (i+1), 0 ) );
                }                
            }
            return _levelStarts;
        }
    }

    public static void IncrementLevelStarts(int levelID)
    {
        // Reading LevelStarts here also fills _levelStarts when it is still null, which the next
        // two lines need; an ID outside 1..30, such as 31, gets a new entry starting at 0.
        if(!LevelStarts.ContainsKey(levelID))
	        _levelStarts.Add(levelID, 0);
            
        // The compound assignment increments the cached count and passes the new value to SetInt,
        // so the cache and storage stay equal; for example a stored 2 becomes 3 in both.
        PlayerPrefs.SetInt("LevelStarts_" + levelID, _levelStarts[levelID] += 1);
    }

    #endregion

    public static int FirstTimestamp
    {
        get
        {
            // The first read stores the current Unix time in seconds, and every later read returns
            // that same first value.
            if(EncryptedPlayerPrefs.GetInt("FirstTimestamp", -1) == -1)
            {
                EncryptedPlayerPrefs.SetInt("FirstTimestamp", (int)(DateTime.UtcNow.Subtract(new DateTime(1970,1,1)).TotalSeconds));
            }

            return EncryptedPlayerPrefs.GetInt("FirstTimestamp");
        }
    }

    public static int OfflineArenaEndTimestamp
    {
        get
        {
            int value = EncryptedPlayerPrefs.GetInt("OfflineArenaEndTimestamp", -1);
            // A new end time is generated when none is stored, or when the stored end has passed
            // and no highscore was set; an expired arena with a nonzero highscore keeps its old
            // timestamp here.
            if (value == -1 || (value < DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds && OfflineArenaHighscore == 0))
            {
                GenerateOfflineArenaTimestamp();
            }

            return EncryptedPlayerPrefs.GetInt("OfflineArenaEndTimestamp", -1);
        }
    }

    /// <summary>
    /// Does nothing while the stored end is still in the future; the missing value -1 is always in
    /// the past, so a first call always creates an end time.
    /// </summary>
    public static void GenerateOfflineArenaTimestamp()
    {
        int currentValue = EncryptedPlayerPrefs.GetInt("OfflineArenaEndTimestamp", -1);
        int now = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);

        if (currentValue < now)
        {
            // Starts from tomorrow and walks forward to a Monday, so the end is always one to
            // seven days away: called on a Monday it gives the following Monday, on a Sunday it
            // gives the next day.
            DateTime end = DateTime.Now.AddDays(1);
            while (end.DayOfWeek != DayOfWeek.Monday)
                end = end.AddDays(1);
            // Drops the time of day so the arena ends at midnight at the start of that Monday.
            DateTime endEvent = new DateTime(end.Year, end.Month, end.Day, 0, 0, 0); ;
            // A new arena period begins, so the highscore and its hero from the previous period
            // are deleted.
            EncryptedPlayerPrefs.SetInt("OfflineArenaEndTimestamp", (int)(endEvent.Subtract(new DateTime(1970, 1, 1)).TotalSeconds));
            EncryptedPlayerPrefs.DeleteKey("OfflineArenaHighscore");
            EncryptedPlayerPrefs.DeleteKey("OfflineArenaHighscoreHero");
        }
    }

    /// <summary>
    /// Builds the offline arena event in memory from the stored end timestamp, using
    /// OFFLINE_ARENA_EVENT_ID as its ID; calling it may regenerate the end timestamp through
    /// OfflineArenaEndTimestamp.
    /// </summary>
    public static GameEvent GenerateOfflineArena()
    {
        DateTime st = new DateTime(1970, 1, 1); // offset start dt
        DateTime et = st.AddSeconds(OfflineArenaEndTimestamp);
        // The event window is the seven days before the end, for example Monday 00:00 to the
        // following Monday 00:00.
        DateTime ct = et.AddDays(-7);

        // Four prize tiers, each all of prize type 1: ranks 1–3 get 500, 4–10 get 300, 11 up to
        // ENERGY_REGEN_TIME (15) get 200, and 16–20 get 100.
        BDictionary bdic = new BDictionary()
        {
            {"prizetype1", 1},
            {"prizequantity1", 500},
            {"prizerangemin1", 1},
            {"prizerangemax1", 3},
            {"prizetype2", 1},
            {"prizequantity2", 300},
            {"prizerangemin2", 4},
            {"prizerangemax2", 10},
            {"prizetype3", 1},
            {"prizequantity3", 200},
            {"prizerangemin3", 11},
            {"prizerangemax3", ENERGY_REGEN_TIME},
            {"prizetype4", 1},
            {"prizequantity4", 100},
            {"prizerangemin4", 16},
            {"prizerangemax4", 20}
        };

        return new GameEvent(OFFLINE_ARENA_EVENT_ID, ct, et, DateTime.UtcNow, EVENT_TYPE.ARENA, LanguageManager.Instance.GetText(223).Text, LanguageManager.Instance.GetText(224).Text, bdic, string.Empty, new List<EHERO_TYPE>(), new List<EWORLD_TYPE>());
    }

    /// <summary>
    /// The setter keeps the best value only: storing 80 over 120 leaves 120, and storing 150 over
    /// 120 replaces it.
    /// </summary>
    public static int OfflineArenaHighscore
    {
        get { return EncryptedPlayerPrefs.GetInt("OfflineArenaHighscore", 0); }
        set
        {
            if (value > EncryptedPlayerPrefs.GetInt("OfflineArenaHighscore")) {
                EncryptedPlayerPrefs.SetInt("OfflineArenaHighscore", value);
            }
        }
    }

    public static EHERO_TYPE OfflineArenaHighscoreHero
    {
        get { return (EHERO_TYPE)EncryptedPlayerPrefs.GetInt("OfflineArenaHighscoreHero", 0); }
        set { EncryptedPlayerPrefs.SetInt("OfflineArenaHighscoreHero", (int)CurrentHero); }
    }

    public static bool FirstMapVisit
    {
        get{
            // True only while the flag is still at its default of 1, the furthest level is at most
            // 4 and CatLevel is still 1; all three must hold.
            return EncryptedPlayerPrefs.GetInt("FirstMapEntry", 1) == 1 && MaxLevel <= 4 && CatLevel == 1;
        }
        set{
            EncryptedPlayerPrefs.SetInt("FirstMapEntry", value ? 1 : 0);
        }
    }


    public static bool IsSocialRegistered
    {
        get
        {
            return EncryptedPlayerPrefs.GetInt("Is_Social_Registered", 0) == 1;
        }
        set
        {
            EncryptedPlayerPrefs.SetInt("Is_Social_Registered", value ? 1 : 0);
        }
    }

    public static bool IsFBLoggedIn
    {
        get
        {
            return PlayerPrefs.GetInt("Is_FB_LoggedIn", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("Is_FB_LoggedIn", value ? 1 : 0);
        }
    }

    public static int SessionCount
    {
        get
        {
            return EncryptedPlayerPrefs.GetInt("Session_Count", 0);
        }
        set
        {
            // Never stores a value at or below the current count: with 5 stored, setting 5 stores
            // 6, setting 3 stores 4 and setting 9 stores 9.
            EncryptedPlayerPrefs.SetInt("Session_Count", value <= SessionCount ? (value + 1) : value);
        }
    }


    public static bool Cracked
    {
        get
        {
            return EncryptedPlayerPrefs.GetInt("Cracked", 0) == 1;
        }
        set
        {
            EncryptedPlayerPrefs.SetInt("Cracked", value ? 1 : 0);
        }
    }

    public static int ABValue
    {
        get {
            int value = EncryptedPlayerPrefs.GetInt("AB_Value", -1);
            if (value == -1) {
                // Random.Range with int bounds excludes the upper bound, so the bucket is 0 to 7,
                // and it is saved so the same player keeps it on later runs.
                value = UnityEngine.Random.Range(0, AB_VERSIONS);
                EncryptedPlayerPrefs.SetInt("AB_Value", value);
            }
            return value;
        }
        set { EncryptedPlayerPrefs.SetInt("AB_Value", value); }
    }

    public static int Today_Timestamp
    {
        get {
            // Whole days since the Unix epoch in UTC; ShowRatePopup compares it with the stored
            // RatePopup_Timestamp day count.
            return (int)(DateTime.UtcNow.Subtract(new DateTime(1970,1,1)).TotalDays);
        }
    }

    public static int RatePopup_Timestamp
    {
        get {
            return EncryptedPlayerPrefs.GetInt("RatePopupTimestamp", 0);
        }
        set {
            EncryptedPlayerPrefs.SetInt("RatePopupTimestamp", value);
        }
    }

    public static int DailyRewards
    {
        get{
            // All daily-reward keys carry the "_v" + _DAILY_REWARD_VERSION suffix, so each version
            // keeps its own counters.
            return EncryptedPlayerPrefs.GetInt("DailyRewards_v" + _DAILY_REWARD_VERSION, 0);
        }
        set{
            EncryptedPlayerPrefs.SetInt("DailyRewards_v" + _DAILY_REWARD_VERSION, value);
            // Each write also raises MaxDailyRewards, which only ever grows, so lowering
            // DailyRewards keeps the previous peak there.
            MaxDailyRewards = value;
        }
    }

    public static int DailyRewards_ResetDays
    {
        get{
            return EncryptedPlayerPrefs.GetInt("DailyRewardsResetDays_v" + _DAILY_REWARD_VERSION, 0);
        }
        set{
            // Negative values are stored as 0.
            EncryptedPlayerPrefs.SetInt("DailyRewardsResetDays_v" + _DAILY_REWARD_VERSION, value > 0 ? value : 0);
        }
    }

    public static int MaxDailyRewards
    {
        get{
            return EncryptedPlayerPrefs.GetInt("MaxDailyRewards_v" + _DAILY_REWARD_VERSION, 0);
        }
        set{
            // Only a value above the stored peak is saved; equal or lower values are ignored.
            if(EncryptedPlayerPrefs.GetInt("MaxDailyRewards_v" + _DAILY_REWARD_VERSION, 0) < value)
                EncryptedPlayerPrefs.SetInt("MaxDailyRewards_v" + _DAILY_REWARD_VERSION, value);
        }
    }

    public static int NextReward_Timestamp
    {
        get {
            return EncryptedPlayerPrefs.GetInt("NextRewardTimestamp_v" + _DAILY_REWARD_VERSION, 0);
        }
        set {
            EncryptedPlayerPrefs.SetInt("NextRewardTimestamp_v" + _DAILY_REWARD_VERSION, value);
        }
    }

    public static ELANGUAGE Language
    {
        get{            
            // When no language has been chosen, the device language from LanguageManager is
            // returned but not saved.
            return (ELANGUAGE)PlayerPrefs.GetInt("Language", (int)LanguageManager.DeviceLanguage());
        }
        set{            
            PlayerPrefs.SetInt("Language", (int)value);
        }
    }

    public static bool Tutorial_Arena_Done
    {
        get {
            return PlayerPrefs.GetInt("TutorialArena", 0) == 1;
        }
        set {
            PlayerPrefs.SetInt("TutorialArena", value ? 1 : 0);
        }
    }

    #region Video Ad properties

    //------------------------------------------------------------------
    //--     Map Ad video properties
    //------------------------------------------------------------------

    public static DateTime MapVideoAd
    {
        get {
            return new DateTime(Int64.Parse(
                                EncryptedPlayerPrefs.GetString("HeroEnergyNotificationTime", DateTime.Now.Ticks.ToString())
                                )
                            );
        }

        set {  
            EncryptedPlayerPrefs.SetString("HeroEnergyNotificationTime", value.Ticks.ToString());
        }
    }
    #endregion

    public static bool StoryboardLevelDone(int levelID)
    {
        return false;
    }

    public static void SetStoryboardLevelDone(int levelID)
    {
        PlayerPrefs.SetInt("StoryboardLevelDone_" + levelID + "_" + (_STORYBOARD_INDEX), 1);
    }

    public static bool HeroesInfoShown
    {
        get
        {
            return PlayerPrefs.GetInt("HeroesInfoShown", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("HeroesInfoShown", value ? 1 : 0);
        }
    }

    public static bool UnlockedNewHero
    {
        get
        {
            return PlayerPrefs.GetInt("UnlockedNewHero", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("UnlockedNewHero", value ? 1 : 0);
        }
    }

    public static bool ShowTutorial
    {
        get
        {
            return ShowArenaTutorial;
        }
    }

    public static bool ShowEnergyTutorial
    {
        get
        {
            return PlayerPrefs.GetInt("ShowEnergyTutorial", 1) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("ShowEnergyTutorial", value ? 1 : 0);
        }
    }

    public static bool ShowArenaTutorial
    {
        get
        {
            return PlayerPrefs.GetInt("ShowArenaTutorial", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("ShowArenaTutorial", value ? 1 : 0);
        }
    }

    public static bool ShowArenaMenusTutorial
    {
        get
        {
            return PlayerPrefs.GetInt("ShowArenaMenusTutorial", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("ShowArenaMenusTutorial", value ? 1 : 0);
        }
    }

    public static bool BlockRatePopup
    {
        get
        {
            return PlayerPrefs.GetInt("BlockRatePopup", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("BlockRatePopup", value ? 1 : 0);
        }
    }

    public static bool ShowRatePopup
    {
        get
        {
            // Needs all three: furthest level 6 or more, the popup not blocked, and today's day
            // count past the stored day count.
            return MaxLevel >= _RATE_POPUP_LEVEL && !BlockRatePopup && Today_Timestamp > RatePopup_Timestamp;
        }
    }

    public static bool DailyRewardSeen
    {
        get
        {
            return PlayerPrefs.GetInt("DailyRewardSeen", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("DailyRewardSeen", value ? 1: 0);
        }
    }

    public static int DorraviaTipIndex
    {
        get
        {
            return PlayerPrefs.GetInt("DorraviaTipIndex", 0);
        }
        set
        {
            PlayerPrefs.SetInt("DorraviaTipIndex", value);
        }
    }

    public static int[] EventsSeen
    {
        get
        {
            // Stored as comma-separated IDs; RemoveEmptyEntries makes an empty or missing value
            // give an empty array, and each remaining piece is parsed as an int.
            string[] eventsStr = PlayerPrefs.GetString("EventsSeen", string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            return Array.ConvertAll(eventsStr, s => int.Parse(s));
        }
        set
        {
            // Writes the whole list each time, so callers add a seen event by reading EventsSeen,
            // appending to it and assigning it back.
            PlayerPrefs.SetString("EventsSeen", string.Join(",", Array.ConvertAll(value, x => x.ToString())));
        }
    }


    #region asset bundle versions
    
    public static UnityEngine.Hash128 GetBundleVersion(string bundleName)
    {
        // Reads the hash stored under "Bundle" + name + "Version"; the same key format is written
        // by SetBundleVersion.
        return Hash128.Parse( PlayerPrefs.GetString("Bundle" + bundleName + "Version", string.Empty) );
    }

    public static void SetBundleVersion(string bundleName, UnityEngine.Hash128 version)
    {
        PlayerPrefs.SetString("Bundle" + bundleName + "Version", version.ToString());
    }

    public static string[] GetAllBundles()
    {
        // With nothing stored, Split on the empty string returns one empty entry rather than an
        // empty array.
        return PlayerPrefs.GetString("DownloadedBundles", string.Empty).Split(',');
    }

    public static void SetAllBundles(string[] bundleNames)
    {
        PlayerPrefs.SetString("DownloadedBundles", string.Join(",", bundleNames));
    }

    #endregion

    #region Social Advantages

    public static bool MusicMuted
    {
        get{
            // No default is passed, so an unset key uses GetInt's own default.
            return PlayerPrefs.GetInt("Music_Mute") != 0;
        }
        set{
            PlayerPrefs.SetInt("Music_Mute", value ? 1 : 0);
        }
    }

    public static bool SoundFXMuted
    {
        get{
            return PlayerPrefs.GetInt("SoundFX_Mute") != 0;
        }
        set{
            PlayerPrefs.SetInt("SoundFX_Mute", value ? 1 : 0);
        }
    }

    public static bool FriendBoxAsked(string friendID)
    {
        // Flag kept per friend ID; AskBoxFriend sets it to 1 and nothing shown here clears it.
        return EncryptedPlayerPrefs.GetInt("Ask_Box_" + friendID) != 0;
    }

    public static void AskBoxFriend(string friendID)
    {
        EncryptedPlayerPrefs.SetInt("Ask_Box_" + friendID, 1);
    }

    public static bool FriendLifeAsked(string friendID)
    {
        return EncryptedPlayerPrefs.GetInt("Ask_Life_" + friendID) != 0;
    }

    public static void AskLifeFriend(string friendID)
    {
        EncryptedPlayerPrefs.SetInt("Ask_Life_" + friendID, 1);
    }

    public static void ComeBackFriend(string friendID)
    {
        // Stores the moment seven days from now, in ticks, as a string because the value is a
        // long.
        EncryptedPlayerPrefs.SetString("Comeback_" + friendID, System.DateTime.Now.AddDays(7).Ticks.ToString());
    }

    public static bool ComeBackFriendAsked(string friendID)
    {
        // True once that stored moment has passed; with nothing stored the default "0" makes it
        // true straight away.
        return System.DateTime.Now.Ticks >= long.Parse(EncryptedPlayerPrefs.GetString("Comeback_" + friendID, "0"));
    }

    public static bool FacebookLike
    {
        get
        {
            return EncryptedPlayerPrefs.GetInt("FacebookLike") != 0;
        }
        set
        {
            EncryptedPlayerPrefs.SetInt("FacebookLike", value ? 1 : 0);
        }
    }

    public static bool TwitterFollow
    {
        get
        {
            return EncryptedPlayerPrefs.GetInt("TwitterFollow") != 0;
        }
        set
        {
            EncryptedPlayerPrefs.SetInt("TwitterFollow", value ? 1 : 0);
        }
    }

    #endregion

    #region Hero related

    public static EHERO_TYPE CurrentHero
    {
        get{
            // Defaults to INITIAL_HERO until a hero is chosen.
            return (EHERO_TYPE)EncryptedPlayerPrefs.GetInt("CurrentHero", (int)PlayerData.INITIAL_HERO);
        }
        set{
            EncryptedPlayerPrefs.SetInt("CurrentHero", (int)value);
            // The new hero is saved before the event fires, so handlers that read CurrentHero
            // already see it.
            if(EventHeroChanged != null)
                EventHeroChanged((EHERO_TYPE)value);
        }
    }

    /// <summary>
    /// Returns the hero with the highest unlock level that the furthest level has reached, or AGNES
    /// if none qualify; with the HAKA entry at 17, MaxLevel 16 gives AGNES and MaxLevel 17 gives
    /// HAKA.
    /// </summary>
    public static EHERO_TYPE LatestHeroAvailable()
    {
        KeyValuePair<EHERO_TYPE, int> lastHero = new KeyValuePair<EHERO_TYPE, int>(EHERO_TYPE.AGNES, 0);

        foreach (KeyValuePair<EHERO_TYPE, int> hero in HERO_UNLOCK_LEVELS)
        {
            // The >= lets a later entry with an equal unlock level replace an earlier one.
            if (hero.Value >= lastHero.Value && hero.Value <= MaxLevel)
            {
                lastHero = hero;
            }
        }

        return lastHero.Key;
    }

    public static bool HeroAvailable(EHERO_TYPE heroType)
    {
        // Availability depends only on progress (the unlock level against MaxLevel), not on
        // whether the hero was bought or unlocked; HeroUnlocked answers that.
        if (heroType == INITIAL_HERO || (HERO_UNLOCK_LEVELS.ContainsKey(heroType) && HERO_UNLOCK_LEVELS[heroType] <= MaxLevel))
            return true;
        else
            return false;
    }

    public static bool HeroUnlocked(EHERO_TYPE heroType)
    {
        // A hero counts as unlocked when bit 0 of its unlocked-skin mask is set, so skin 0 is the
        // hero itself.
        return GetUnlockedSkin(heroType, 0);
    }

    public static void UnlockHero(EHERO_TYPE heroType)
    {
        // UnlockedNewHero is raised only on the first unlock; unlocking again still goes through
        // SetUnlockedSkin, which resets skin 0's level to 1.
        if (!HeroUnlocked(heroType))
            UnlockedNewHero = true;
        SetUnlockedSkin(heroType, 0);
    }

    public static void SetHeroLevel( EHERO_TYPE type, int value)
    {
        // Each case only raises the stored level: a value at or below the current level is
        // ignored, and unknown hero types store nothing.
        switch( type )
        {
            case EHERO_TYPE.AGNES:
                if (value > GetHeroLevel(EHERO_TYPE.AGNES))
                    EncryptedPlayerPrefs.SetInt("AgnesLevel", value);
                break;
            case EHERO_TYPE.ANIKI_BOBO:
                if (value > GetHeroLevel(EHERO_TYPE.ANIKI_BOBO))
                    EncryptedPlayerPrefs.SetInt("AnikiBoboLevel", value);
                break;
            case EHERO_TYPE.HAKA:
                if (value > GetHeroLevel(EHERO_TYPE.HAKA))
                    EncryptedPlayerPrefs.SetInt("HakaLevel", value);
                break;
            case EHERO_TYPE.ZOE:
                if (value > GetHeroLevel(EHERO_TYPE.ZOE))
                    EncryptedPlayerPrefs.SetInt("ZoeLevel", value);
                break;
            case EHERO_TYPE.SEBASTIAN:
                if (value > GetHeroLevel(EHERO_TYPE.SEBASTIAN))
                    EncryptedPlayerPrefs.SetInt("SebastianLevel", value);
                break;
            case EHERO_TYPE.HOGAR:
                if (value > GetHeroLevel(EHERO_TYPE.HOGAR))
                    EncryptedPlayerPrefs.SetInt("HogarLevel", value);
                break;
            case EHERO_TYPE.TUCCA:
                if (value > GetHeroLevel(EHERO_TYPE.TUCCA))
                    EncryptedPlayerPrefs.SetInt("TuccaLevel", value);
                break;
            case EHERO_TYPE.CATRINA:
                if (value > GetHeroLevel(EHERO_TYPE.CATRINA))
                    EncryptedPlayerPrefs.SetInt("CatrinaLevel", value);
                break;
        }
    }

    public static int GetHeroLevel( EHERO_TYPE type )
    {
        switch( type )
        {
            case EHERO_TYPE.AGNES:
                // Default is 1 for the starting hero and 0 for others, because Convert.ToInt32
                // turns true into 1 and false into 0.
                return EncryptedPlayerPrefs.GetInt( "AgnesLevel", Convert.ToInt32( INITIAL_HERO == type ) );
            case EHERO_TYPE.ANIKI_BOBO:
                return EncryptedPlayerPrefs.GetInt( "AnikiBoboLevel", Convert.ToInt32( INITIAL_HERO == type ) );
            case EHERO_TYPE.HAKA:
                return EncryptedPlayerPrefs.GetInt( "HakaLevel", Convert.ToInt32( INITIAL_HERO == type ) );
            case EHERO_TYPE.ZOE:
                return EncryptedPlayerPrefs.GetInt( "ZoeLevel", Convert.ToInt32( INITIAL_HERO == type ) );
            case EHERO_TYPE.SEBASTIAN:
                return EncryptedPlayerPrefs.GetInt("SebastianLevel", Convert.ToInt32(INITIAL_HERO == type));
            case EHERO_TYPE.HOGAR:
                return EncryptedPlayerPrefs.GetInt("HogarLevel", Convert.ToInt32(INITIAL_HERO == type));
            case EHERO_TYPE.TUCCA:
                return EncryptedPlayerPrefs.GetInt("TuccaLevel", Convert.ToInt32(INITIAL_HERO == type));
            case EHERO_TYPE.CATRINA:
                return EncryptedPlayerPrefs.GetInt("CatrinaLevel", Convert.ToInt32(INITIAL_HERO == type));
        }

        // Returned only for a hero type with no case above.
        return -1;
    }

    public static void SetCurrentSkin( EHERO_TYPE heroType, int skinIndex )
    {
        switch (heroType)
        {
            case EHERO_TYPE.AGNES:
                // The int is cast straight into the hero's skin enum, with no check that the index
                // names a real skin.
                AgnesCurrentSkin = (EAGNES_SKIN_TYPE)skinIndex;
                break;
            case EHERO_TYPE.ANIKI_BOBO:
                AnikiBoboCurrentSkin = (EANIKI_BOBO_SKIN_TYPE)skinIndex;
                break;
            case EHERO_TYPE.HAKA:
                HakaCurrentSkin = (EHAKA_SKIN_TYPE)skinIndex;
                break;
            case EHERO_TYPE.ZOE:
                ZoeCurrentSkin = (EZOE_SKIN_TYPE)skinIndex;
                break;
            case EHERO_TYPE.SEBASTIAN:
                SebastianCurrentSkin = (ESEBASTIAN_SKIN_TYPE)skinIndex;
                break;
            case EHERO_TYPE.HOGAR:
                HogarCurrentSkin = (EHOGAR_SKIN_TYPE)skinIndex;
                break;
            case EHERO_TYPE.TUCCA:
                TuccaCurrentSkin = (ETUCCA_SKIN_TYPE)skinIndex;
                break;
            case EHERO_TYPE.CATRINA:
                CatrinaCurrentSkin = (ECATRINA_SKIN_TYPE)skinIndex;
                break;
        }

        // Selecting a skin also makes that hero the current one, which saves it and fires
        // EventHeroChanged.
        CurrentHero = heroType;
    }
    
    /// <summary>
    /// Returns -1 for a hero type with no case.
    /// </summary>
    public static int GetCurrentSkin( EHERO_TYPE heroType )
    {
        int skin = -1;

        switch (heroType)
        {
            case EHERO_TYPE.AGNES:
                skin = (int)AgnesCurrentSkin;
                break;
            case EHERO_TYPE.ANIKI_BOBO:
                skin = (int)AnikiBoboCurrentSkin;
                break;
            case EHERO_TYPE.HAKA:
                skin = (int)HakaCurrentSkin;
                break;
            case EHERO_TYPE.ZOE:
                skin = (int)ZoeCurrentSkin;
                break;
            case EHERO_TYPE.SEBASTIAN:
                skin = (int)SebastianCurrentSkin;
                break;
            case EHERO_TYPE.HOGAR:
                skin = (int)HogarCurrentSkin;
                break;
            case EHERO_TYPE.TUCCA:
                skin = (int)TuccaCurrentSkin;
                break;
            case EHERO_TYPE.CATRINA:
                skin = (int)CatrinaCurrentSkin;
                break;
        }

        return skin;
    }

    public static bool GetUnlockedSkin(EHERO_TYPE heroType, int skinId)
    {
        // Each skin is one bit in the hero's mask: skin 0 is 1, skin 3 is 8, so a mask of 9 means
        // skins 0 and 3 are unlocked.
        int skin = 1 << skinId;

        switch( heroType )
        {
            case EHERO_TYPE.AGNES:
                // With nothing stored, the starting hero's mask defaults to 1, so its skin 0 reads
                // as unlocked from the first run; other heroes default to 0.
                return (EncryptedPlayerPrefs.GetInt("AgnesUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & skin) == skin;
            case EHERO_TYPE.ANIKI_BOBO:
                return (EncryptedPlayerPrefs.GetInt("AnikiBoboUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & skin) == skin;
            case EHERO_TYPE.HAKA:
                return (EncryptedPlayerPrefs.GetInt("HakaUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & skin) == skin;
            case EHERO_TYPE.HOGAR:
                return (EncryptedPlayerPrefs.GetInt("HogarUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & skin) == skin;
            case EHERO_TYPE.SEBASTIAN:
                return (EncryptedPlayerPrefs.GetInt("SebastianUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & skin) == skin;
            case EHERO_TYPE.TUCCA:
                return (EncryptedPlayerPrefs.GetInt("TuccaUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & skin) == skin;
            case EHERO_TYPE.ZOE:
                return (EncryptedPlayerPrefs.GetInt("ZoeUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & skin) == skin;
            case EHERO_TYPE.CATRINA:
                return (EncryptedPlayerPrefs.GetInt("CatrinaUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & skin) == skin;
            default:
                return false;
        }
    }

    public static void SetUnlockedSkin(EHERO_TYPE heroType, int skinId)
    {
        // The new bit is ORed into the stored mask, so unlocking keeps all earlier bits and
        // setting the same skin twice changes nothing.
        int skin = 1 << skinId;
        switch( heroType )
        {
            case EHERO_TYPE.AGNES:
                EncryptedPlayerPrefs.SetInt(
                    "AgnesUnlockedSkins", 
                    (skin | EncryptedPlayerPrefs.GetInt("AgnesUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)))
                );
                break;
            case EHERO_TYPE.ANIKI_BOBO:
                EncryptedPlayerPrefs.SetInt(
                    "AnikiBoboUnlockedSkins", 
                    (skin | EncryptedPlayerPrefs.GetInt("AnikiBoboUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)))
                );
                break;
            case EHERO_TYPE.HAKA:
                EncryptedPlayerPrefs.SetInt(
                    "HakaUnlockedSkins", 
                    (skin | EncryptedPlayerPrefs.GetInt("HakaUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)))
                );
                break;
            case EHERO_TYPE.HOGAR:
                EncryptedPlayerPrefs.SetInt(
                    "HogarUnlockedSkins", 
                    (skin | EncryptedPlayerPrefs.GetInt("HogarUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)))
                );
                break;
            case EHERO_TYPE.SEBASTIAN:
                EncryptedPlayerPrefs.SetInt(
                    "SebastianUnlockedSkins", 
                    (skin | EncryptedPlayerPrefs.GetInt("SebastianUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)))
                );
                break;
            case EHERO_TYPE.TUCCA:
                EncryptedPlayerPrefs.SetInt(
                    "TuccaUnlockedSkins", 
                    (skin | EncryptedPlayerPrefs.GetInt("TuccaUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)))
                );
                break;
            case EHERO_TYPE.ZOE:
                EncryptedPlayerPrefs.SetInt(
                    "ZoeUnlockedSkins", 
                    (skin | EncryptedPlayerPrefs.GetInt("ZoeUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)))
                );
                break;
            case EHERO_TYPE.CATRINA:
                EncryptedPlayerPrefs.SetInt(
                    "CatrinaUnlockedSkins",
                    (skin | EncryptedPlayerPrefs.GetInt("CatrinaUnlockedSkins", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)))
                );
                break;
        }

        // Every unlock writes level 1 for that skin, replacing any higher level saved for it
        // before.
        SetSkinlevel(heroType, skinId, 1);
    }


    public static void SetSkinlevel( EHERO_TYPE heroType, int skinId, int skinLevel)
    {
        switch( heroType )
        {
            case EHERO_TYPE.AGNES:
                // Levels below 1 are stored as 1, so a skin's saved level is never 0 or negative.
                EncryptedPlayerPrefs.SetInt("AgnesSkinLevel" + skinId, Mathf.Max(skinLevel, 1));
                break;
            case EHERO_TYPE.ANIKI_BOBO:
                EncryptedPlayerPrefs.SetInt("AnikiBoboSkinLevel" + skinId, Mathf.Max(skinLevel, 1));
                break;
            case EHERO_TYPE.HAKA:
                EncryptedPlayerPrefs.SetInt("HakaSkinLevel" + skinId, Mathf.Max(skinLevel, 1));
                break;
            case EHERO_TYPE.HOGAR:
                EncryptedPlayerPrefs.SetInt("HogarSkinLevel" + skinId, Mathf.Max(skinLevel, 1));
                break;
            case EHERO_TYPE.SEBASTIAN:
                EncryptedPlayerPrefs.SetInt("SebastianSkinLevel" + skinId, Mathf.Max(skinLevel, 1));
                break;
            case EHERO_TYPE.TUCCA:
                EncryptedPlayerPrefs.SetInt("TuccaSkinLevel" + skinId, Mathf.Max(skinLevel, 1));
                break;
            case EHERO_TYPE.ZOE:
                EncryptedPlayerPrefs.SetInt("ZoeSkinLevel" + skinId, Mathf.Max(skinLevel, 1));
                break;
            case EHERO_TYPE.CATRINA:
                EncryptedPlayerPrefs.SetInt("CatrinaSkinLevel" + skinId, Mathf.Max(skinLevel, 1));
                break;
        }
    }
    
    public static int GetSkinLevel(EHERO_TYPE heroType, int skinId )
    {
        switch( heroType )
        {
            case EHERO_TYPE.AGNES:
                // An unset skin level reads as 1, matching the floor applied by SetSkinlevel; an
                // unknown hero type gives -1.
                return EncryptedPlayerPrefs.GetInt("AgnesSkinLevel" + skinId, 1);
            case EHERO_TYPE.ANIKI_BOBO:
                return EncryptedPlayerPrefs.GetInt("AnikiBoboSkinLevel" + skinId, 1);
            case EHERO_TYPE.HAKA:
                return EncryptedPlayerPrefs.GetInt("HakaSkinLevel" + skinId, 1);
            case EHERO_TYPE.HOGAR:
                return EncryptedPlayerPrefs.GetInt("HogarSkinLevel" + skinId, 1);
            case EHERO_TYPE.SEBASTIAN:
                return EncryptedPlayerPrefs.GetInt("SebastianSkinLevel" + skinId, 1);
            case EHERO_TYPE.TUCCA:
                return EncryptedPlayerPrefs.GetInt("TuccaSkinLevel" + skinId, 1);
            case EHERO_TYPE.ZOE:
                return EncryptedPlayerPrefs.GetInt("ZoeSkinLevel" + skinId, 1);
            case EHERO_TYPE.CATRINA:
                return EncryptedPlayerPrefs.GetInt("CatrinaSkinLevel" + skinId, 1);
        }

        return -1;
    }

    public static bool GetUnlockedVideo(EHERO_TYPE heroType, int videoId)
    {
        // Videos use the same one-bit-per-ID masks as skins: video 2 is bit value 4.
        int video = 1 << videoId;

        switch (heroType)
        {
            case EHERO_TYPE.AGNES:
                // As with skins, the starting hero reads video 0 as unlocked when nothing is
                // stored.
                return (EncryptedPlayerPrefs.GetInt("AgnesUnlockedVideos", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & video) == video;
            case EHERO_TYPE.ANIKI_BOBO:
                return (EncryptedPlayerPrefs.GetInt("AnikiBoboUnlockedVideos", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & video) == video;
            case EHERO_TYPE.HAKA:
                return (EncryptedPlayerPrefs.GetInt("HakaUnlockedVideos", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & video) == video;
            case EHERO_TYPE.HOGAR:
                return (EncryptedPlayerPrefs.GetInt("HogarUnlockedVideos", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & video) == video;
            case EHERO_TYPE.SEBASTIAN:
                return (EncryptedPlayerPrefs.GetInt("SebastianUnlockedVideos", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & video) == video;
            case EHERO_TYPE.TUCCA:
                return (EncryptedPlayerPrefs.GetInt("TuccaUnlockedVideos", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & video) == video;
            case EHERO_TYPE.ZOE:
                return (EncryptedPlayerPrefs.GetInt("ZoeUnlockedVideos", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & video) == video;
            case EHERO_TYPE.CATRINA:
                return (EncryptedPlayerPrefs.GetInt("CatrinaUnlockedVideos", (PlayerData.INITIAL_HERO == heroType ? 1 : 0)) & video) == video;
            default:
                return false;
        }
    }

    public static void SetUnlockedVideo(EHERO_TYPE heroType, int videoId)
    {
        // ORs the video's bit into the stored mask, starting from 0 when nothing is stored.
        int video = 1 << videoId;
        switch (heroType)
        {
            case EHERO_TYPE.AGNES:
                EncryptedPlayerPrefs.SetInt(
                    "AgnesUnlockedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("AgnesUnlockedVideos", 0))
                );
                break;
            case EHERO_TYPE.ANIKI_BOBO:
                EncryptedPlayerPrefs.SetInt(
                    "AnikiBoboUnlockedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("AnikiBoboUnlockedVideos", 0))
                );
                break;
            case EHERO_TYPE.HAKA:
                EncryptedPlayerPrefs.SetInt(
                    "HakaUnlockedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("HakaUnlockedVideos", 0))
                );
                break;
            case EHERO_TYPE.HOGAR:
                EncryptedPlayerPrefs.SetInt(
                    "HogarUnlockedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("HogarUnlockedVideos", 0))
                );
                break;
            case EHERO_TYPE.SEBASTIAN:
                EncryptedPlayerPrefs.SetInt(
                    "SebastianUnlockedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("SebastianUnlockedVideos", 0))
                );
                break;
            case EHERO_TYPE.TUCCA:
                EncryptedPlayerPrefs.SetInt(
                    "TuccaUnlockedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("TuccaUnlockedVideos", 0))
                );
                break;
            case EHERO_TYPE.ZOE:
                EncryptedPlayerPrefs.SetInt(
                    "ZoeUnlockedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("ZoeUnlockedVideos", 0))
                );
                break;
            case EHERO_TYPE.CATRINA:
                EncryptedPlayerPrefs.SetInt(
                    "CatrinaUnlockedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("CatrinaUnlockedVideos", 0))
                );
                break;
        }
    }
    
    public static bool GetWatchedVideo(EHERO_TYPE heroType, int videoId )
    {
        int video = 1 << videoId;

        switch (heroType)
        {
            case EHERO_TYPE.AGNES:
                // Watched videos are tracked in a separate mask from unlocked ones and default to
                // none watched for every hero.
                return (EncryptedPlayerPrefs.GetInt("AgnesWatchedVideos", 0) & video) == video;
            case EHERO_TYPE.ANIKI_BOBO:
                return (EncryptedPlayerPrefs.GetInt("AnikiBoboWatchedVideos", 0) & video) == video;
            case EHERO_TYPE.HAKA:
                return (EncryptedPlayerPrefs.GetInt("HakaWatchedVideos", 0) & video) == video;
            case EHERO_TYPE.HOGAR:
                return (EncryptedPlayerPrefs.GetInt("HogarWatchedVideos", 0) & video) == video;
            case EHERO_TYPE.SEBASTIAN:
                return (EncryptedPlayerPrefs.GetInt("SebastianWatchedVideos", 0) & video) == video;
            case EHERO_TYPE.TUCCA:
                return (EncryptedPlayerPrefs.GetInt("TuccaWatchedVideos", 0) & video) == video;
            case EHERO_TYPE.ZOE:
                return (EncryptedPlayerPrefs.GetInt("ZoeWatchedVideos", 0) & video) == video;
            case EHERO_TYPE.CATRINA:
                return (EncryptedPlayerPrefs.GetInt("CatrinaWatchedVideos", 0) & video) == video;
            default:
                return false;
        }
    }

    public static void SetWatchedVideo(EHERO_TYPE heroType, int videoId)
    {
        int video = 1 << videoId;

        switch (heroType)
        {
            case EHERO_TYPE.AGNES:
                EncryptedPlayerPrefs.SetInt(
                    "AgnesWatchedVideos", 
                    (video | EncryptedPlayerPrefs.GetInt("AgnesWatchedVideos", 0))
                );
                break;
            case EHERO_TYPE.ANIKI_BOBO:
                EncryptedPlayerPrefs.SetInt(
                    "AnikiBoboWatchedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("AnikiBoboWatchedVideos", 0))
                );
                break;
            case EHERO_TYPE.HAKA:
                EncryptedPlayerPrefs.SetInt(
                    "HakaWatchedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("HakaWatchedVideos", 0))
                );
                break;
            case EHERO_TYPE.HOGAR:
                EncryptedPlayerPrefs.SetInt(
                    "HogarWatchedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("HogarWatchedVideos", 0))
                );
                break;
            case EHERO_TYPE.SEBASTIAN:
                EncryptedPlayerPrefs.SetInt(
                    "SebastianWatchedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("SebastianWatchedVideos", 0))
                );
                break;
            case EHERO_TYPE.TUCCA:
                EncryptedPlayerPrefs.SetInt(
                    "TuccaWatchedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("TuccaWatchedVideos", 0))
                );
                break;
            case EHERO_TYPE.ZOE:
                EncryptedPlayerPrefs.SetInt(
                    "ZoeWatchedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("ZoeWatchedVideos", 0))
                );
                break;
            case EHERO_TYPE.CATRINA:
                EncryptedPlayerPrefs.SetInt(
                    "CatrinaWatchedVideos",
                    (video | EncryptedPlayerPrefs.GetInt("CatrinaWatchedVideos", 0))
                );
                break;
        }
    }

    /// <summary>
    /// Reading energy can write: elapsed regeneration is applied and saved, and the moved regen
    /// timestamp is stored back to the hero's tick property.
    /// </summary>
    public static int GetHeroEnergy( EHERO_TYPE heroType )
    {
        int energy = 0;
        long tick = 0;

        switch (heroType)
        {
            case EHERO_TYPE.AGNES:
                tick = AgnesEnergyRegenTicks;
                // The tick is passed by ref so the helper can move it forward, and the next line
                // persists whatever it ends up as.
                energy = GetHeroEnergy(EHERO_TYPE.AGNES, "AgnesEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.AGNES], AgnesMaxEnergy, ref tick);
                AgnesEnergyRegenTicks = tick;
                break;
            case EHERO_TYPE.ANIKI_BOBO:
                tick = AnikiBoboEnergyRegenTicks;
                energy = GetHeroEnergy(EHERO_TYPE.ANIKI_BOBO, "AnikiBoboEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.ANIKI_BOBO], AnikiBoboMaxEnergy, ref tick);
                AnikiBoboEnergyRegenTicks = tick;
                break;
            case EHERO_TYPE.HAKA:
                tick = HakaEnergyRegenTicks;
                energy = GetHeroEnergy(EHERO_TYPE.HAKA, "HakaEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.HAKA], HakaMaxEnergy, ref tick);
                HakaEnergyRegenTicks = tick;
                break;
            case EHERO_TYPE.HOGAR:
                tick = HogarEnergyRegenTicks;
                energy = GetHeroEnergy(EHERO_TYPE.HOGAR, "HogarEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.HOGAR], HogarMaxEnergy, ref tick);
                HogarEnergyRegenTicks = tick;
                break;
            case EHERO_TYPE.SEBASTIAN:
                tick = SebastianEnergyRegenTicks;
                energy = GetHeroEnergy(EHERO_TYPE.SEBASTIAN, "SebastianEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.SEBASTIAN], SebastianMaxEnergy, ref tick);
                SebastianEnergyRegenTicks = tick;
                break;
            case EHERO_TYPE.TUCCA:
                tick = TuccaEnergyRegenTicks;
                energy = GetHeroEnergy(EHERO_TYPE.TUCCA, "TuccaEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.TUCCA], TuccaMaxEnergy, ref tick);
                TuccaEnergyRegenTicks = tick;
                break;
            case EHERO_TYPE.ZOE:
                tick = ZoeEnergyRegenTicks;
                energy = GetHeroEnergy(EHERO_TYPE.ZOE, "ZoeEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.ZOE], ZoeMaxEnergy, ref tick);
                ZoeEnergyRegenTicks = tick;
                break;
            case EHERO_TYPE.CATRINA:
                tick = CatrinaEnergyRegenTicks;
                energy = GetHeroEnergy(EHERO_TYPE.CATRINA, "CatrinaEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.CATRINA], CatrinaMaxEnergy, ref tick);
                CatrinaEnergyRegenTicks = tick;
                break;
        }

        return energy;
    }

    /// <summary>
    /// Works out current energy from the stored energy plus whole regen intervals elapsed since
    /// heroEnergyTick, updating the tick in place.
    /// </summary>
    private static int GetHeroEnergy(EHERO_TYPE heroType, string heroKey, int heroBaseEnergy, int heroMaxEnergy, ref long heroEnergyTick)
    {
        int charEnergy = EncryptedPlayerPrefs.GetInt(heroKey, heroBaseEnergy);
        // At full energy the regen clock is pinned to now, so time spent full never counts toward
        // later regeneration.
        if (charEnergy == heroMaxEnergy)
        {
            heroEnergyTick = DateTime.Now.Ticks;
            return charEnergy;
        }

        long energyTicks = heroEnergyTick;

        TimeSpan timePassed = new TimeSpan(DateTime.Now.Ticks - energyTicks);

        // Whole points earned so far: 40 minutes elapsed gives floor(40 / 15) = 2 points.
        int energyGain = Mathf.FloorToInt((float)timePassed.TotalMinutes / PlayerData.ENERGY_REGEN_TIME);

        if (energyGain != 0)
        {
            // The gain is capped so energy never passes the hero's maximum.
            charEnergy = ((charEnergy + energyGain) > heroMaxEnergy) ? heroMaxEnergy : charEnergy + energyGain;

            // Only the minutes for whole points are consumed, which keeps partial progress: with
            // 40 minutes elapsed, 2 × 15 = 30 minutes are used and 10 carry over toward the next
            // point.
            timePassed = new TimeSpan(0, 0, (energyGain * PlayerData.ENERGY_REGEN_TIME), 0);

            // The tick moves forward by exactly the consumed time, not to now, so GetEnergyTicks
            // can still measure the remaining 5 minutes.
            heroEnergyTick = energyTicks + timePassed.Ticks;

            // Saves the regenerated energy, reschedules the refill notification and may fire
            // EventEnergyUpdated; refil is false, so charEnergy is stored as given.
            SetHeroEnergy(heroType, charEnergy, false);
        }

        return charEnergy;
    }
    
    public static int GetHeroMaxEnergy(EHERO_TYPE heroType)
    {
        int energy = 0;

        switch (heroType)
        {
            case EHERO_TYPE.AGNES:
                energy = AgnesMaxEnergy;
                break;
            case EHERO_TYPE.ANIKI_BOBO:
                energy = AnikiBoboMaxEnergy;
                break;
            case EHERO_TYPE.HAKA:
                energy = HakaMaxEnergy;
                break;
            case EHERO_TYPE.HOGAR:
                energy = HogarMaxEnergy;
                break;
            case EHERO_TYPE.SEBASTIAN:
                energy = SebastianMaxEnergy;
                break;
            case EHERO_TYPE.TUCCA:
                energy = TuccaMaxEnergy;
                break;
            case EHERO_TYPE.ZOE:
                energy = ZoeMaxEnergy;
                break;
            case EHERO_TYPE.CATRINA:
                energy = CatrinaMaxEnergy;
                break;
        }

        return energy;
    }

    /// <summary>
    /// Ticks left until the hero's next energy point: tick + 15 minutes - now, so a tick 10 minutes
    /// old gives 5 minutes' worth, and a negative result means the interval has already passed but
    /// has not been applied yet.
    /// </summary>
    public static long GetEnergyTicks(EHERO_TYPE hero)
    {
        switch (hero)
        {
            case EHERO_TYPE.AGNES:
                return AgnesEnergyRegenTicks + TimeSpan.FromMinutes(PlayerData.ENERGY_REGEN_TIME).Ticks - DateTime.Now.Ticks;
            case EHERO_TYPE.ANIKI_BOBO:
                return AnikiBoboEnergyRegenTicks + TimeSpan.FromMinutes(PlayerData.ENERGY_REGEN_TIME).Ticks - DateTime.Now.Ticks;
            case EHERO_TYPE.HAKA:
                return HakaEnergyRegenTicks + TimeSpan.FromMinutes(PlayerData.ENERGY_REGEN_TIME).Ticks - DateTime.Now.Ticks;
            case EHERO_TYPE.HOGAR:
                return HogarEnergyRegenTicks + TimeSpan.FromMinutes(PlayerData.ENERGY_REGEN_TIME).Ticks - DateTime.Now.Ticks;
            case EHERO_TYPE.SEBASTIAN:
                return SebastianEnergyRegenTicks + TimeSpan.FromMinutes(PlayerData.ENERGY_REGEN_TIME).Ticks - DateTime.Now.Ticks;
            case EHERO_TYPE.TUCCA:
                return TuccaEnergyRegenTicks + TimeSpan.FromMinutes(PlayerData.ENERGY_REGEN_TIME).Ticks - DateTime.Now.Ticks;
            case EHERO_TYPE.ZOE:
                return ZoeEnergyRegenTicks + TimeSpan.FromMinutes(PlayerData.ENERGY_REGEN_TIME).Ticks - DateTime.Now.Ticks;
            case EHERO_TYPE.CATRINA:
                return CatrinaEnergyRegenTicks + TimeSpan.FromMinutes(PlayerData.ENERGY_REGEN_TIME).Ticks - DateTime.Now.Ticks;
            // An unknown hero logs a warning and reports zero time left.
            default:
                Debug.LogWarning("Hero type " + hero.ToString() + " not found.");
                return 0;
        }
    }

    /// <summary>
    /// Public entry for changing energy; passing refil true fills the hero to its maximum and
    /// ignores heroEnergy.
    /// </summary>
    public static void SetHeroEnergy(EHERO_TYPE heroType, int heroEnergy, bool refil = false )
    {
        // A negative request means the player cannot afford the cost, so the energy notification
        // is shown and nothing is stored.
        if (heroEnergy < 0)
        {
            MainNotification.Instance.ActivateEnergyNotification();
            return;
        }

        long heroTick = 0;

        switch (heroType)
        {
            case EHERO_TYPE.AGNES:
                heroTick = AgnesEnergyRegenTicks;
                // As in GetHeroEnergy, the tick is read, possibly changed by the helper, then
                // written back.
                SetHeroEnergy(EHERO_TYPE.AGNES, "AgnesEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.AGNES], AgnesMaxEnergy, refil ? AgnesMaxEnergy : heroEnergy, ref heroTick);
                AgnesEnergyRegenTicks = heroTick;
                break;
            case EHERO_TYPE.ANIKI_BOBO:
                heroTick = AnikiBoboEnergyRegenTicks;
                SetHeroEnergy(EHERO_TYPE.ANIKI_BOBO, "AnikiBoboEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.ANIKI_BOBO], AnikiBoboMaxEnergy, refil ? AnikiBoboMaxEnergy : heroEnergy, ref heroTick);
                AnikiBoboEnergyRegenTicks = heroTick;
                break;
            case EHERO_TYPE.HAKA:
                heroTick = HakaEnergyRegenTicks;
                SetHeroEnergy(EHERO_TYPE.HAKA, "HakaEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.HAKA], HakaMaxEnergy, refil ? HakaMaxEnergy : heroEnergy, ref heroTick);
                HakaEnergyRegenTicks = heroTick;
                break;
            case EHERO_TYPE.HOGAR:
                heroTick = HogarEnergyRegenTicks;
                SetHeroEnergy(EHERO_TYPE.HOGAR, "HogarEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.HOGAR], HogarMaxEnergy, refil ? HogarMaxEnergy : heroEnergy, ref heroTick);
                HogarEnergyRegenTicks = heroTick;
                break;
            case EHERO_TYPE.SEBASTIAN:
                heroTick = SebastianEnergyRegenTicks;
                SetHeroEnergy(EHERO_TYPE.SEBASTIAN, "SebastianEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.SEBASTIAN], SebastianMaxEnergy, refil ? SebastianMaxEnergy : heroEnergy, ref heroTick);
                SebastianEnergyRegenTicks = heroTick;
                break;
            case EHERO_TYPE.TUCCA:
                heroTick = TuccaEnergyRegenTicks;
                SetHeroEnergy(EHERO_TYPE.TUCCA, "TuccaEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.TUCCA], TuccaMaxEnergy, refil ? TuccaMaxEnergy : heroEnergy, ref heroTick);
                TuccaEnergyRegenTicks = heroTick;
                break;
            case EHERO_TYPE.ZOE:
                heroTick = ZoeEnergyRegenTicks;
                SetHeroEnergy(EHERO_TYPE.ZOE, "ZoeEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.ZOE], ZoeMaxEnergy, refil ? ZoeMaxEnergy : heroEnergy, ref heroTick);
                ZoeEnergyRegenTicks = heroTick;
                break;
            case EHERO_TYPE.CATRINA:
                heroTick = CatrinaEnergyRegenTicks;
                SetHeroEnergy(EHERO_TYPE.CATRINA, "CatrinaEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.CATRINA], CatrinaMaxEnergy, refil ? CatrinaMaxEnergy : heroEnergy, ref heroTick);
                CatrinaEnergyRegenTicks = heroTick;
                break;
        }
    }

    /// <summary>
    /// Clamps and stores the new energy, restarts the regen clock when leaving full energy,
    /// reschedules the refill notification, and reports old and new energy to listeners.
    /// </summary>
    private static void SetHeroEnergy(EHERO_TYPE heroType, string heroKey, int heroBaseEnergy, int heroMaxEnergy, int heroEnergy, ref long heroEnergyTick)
    {
        int charEnergy = EncryptedPlayerPrefs.GetInt(heroKey, heroBaseEnergy);
        int maxEnergy = heroMaxEnergy, value = heroEnergy;
        long energyTicks = heroEnergyTick;

        // Clamps to 0..max: with max 5, a request of 7 stores 5.
        value = value < 0 ? 0 : value;
        value = value > maxEnergy ? maxEnergy : value;

        // No change to store, but the event still fires for the current hero so the UI can
        // refresh.
        if (value == charEnergy)
        {
            if (EventEnergyUpdated != null && heroType == CurrentHero)
                EventEnergyUpdated(heroType, charEnergy, value);
            return;
        }

        //  if the hero was at max energy, update the energy ticks to the being of the process.
        if (charEnergy == maxEnergy && value != maxEnergy)
        {
            // Regeneration must count from the moment energy first drops below full; the old tick
            // may be far in the past and would grant instant points.
            energyTicks = DateTime.Now.Ticks;
        }

        // The value is saved before the notification time is worked out, so a failure in the steps
        // below still leaves it stored.
        EncryptedPlayerPrefs.SetInt(heroKey, value);

        // Time at which this hero would be full again: tick plus (max - value) × 15 minutes, for
        // example 3 missing points add 45 minutes.
        TimeSpan timePassed = new TimeSpan(energyTicks).Add(new TimeSpan(0, (maxEnergy - value) * PlayerData.ENERGY_REGEN_TIME, 0));
        TimeSpan maxHero = timePassed;

        // Works out a candidate full time for every other hero in HeroData.HERO_NAMES and keeps
        // the latest in maxHero, which decides when the refill notification fires.
        foreach (EHERO_TYPE type in HeroData.HERO_NAMES.Keys)
        {
            if (type == heroType)
                continue;

            switch (type)
            {
                case EHERO_TYPE.AGNES:
                    maxEnergy = AgnesMaxEnergy;
                    energyTicks = AgnesEnergyRegenTicks;
                    break;
                case EHERO_TYPE.ANIKI_BOBO:
                    maxEnergy = AnikiBoboMaxEnergy;
                    energyTicks = AnikiBoboEnergyRegenTicks;
                    break;
                case EHERO_TYPE.HAKA:
                    maxEnergy = HakaMaxEnergy;
                    energyTicks = HakaEnergyRegenTicks;
                    break;
                case EHERO_TYPE.HOGAR:
                    maxEnergy = HogarMaxEnergy;
                    energyTicks = HogarEnergyRegenTicks;
                    break;
                case EHERO_TYPE.SEBASTIAN:
                    maxEnergy = SebastianMaxEnergy;
                    energyTicks = SebastianEnergyRegenTicks;
                    break;
                case EHERO_TYPE.TUCCA:
                    maxEnergy = TuccaMaxEnergy;
                    energyTicks = TuccaEnergyRegenTicks;
                    break;
                case EHERO_TYPE.ZOE:
                    maxEnergy = ZoeMaxEnergy;
                    energyTicks = ZoeEnergyRegenTicks;
                    break;
                case EHERO_TYPE.CATRINA:
                    maxEnergy = CatrinaMaxEnergy;
                    energyTicks = CatrinaEnergyRegenTicks;
                    break;
            }

            // Candidate full time for this other hero, built the same way as the first one: its
            // regen tick plus the missing points times 15 minutes.
            timePassed = new TimeSpan( energyTicks ).Add( new TimeSpan( 0, ( maxEnergy - value ) * PlayerData.ENERGY_REGEN_TIME, 0 ) );

            if( timePassed.Ticks > maxHero.Ticks )
            {
                maxHero = timePassed;
            }
        }

        // Compares against maxEnergy as it stands after the loop above.
        if( value == maxEnergy )
        {
            PushNotificationsPlugin.CancelNotification(2);
        }
        else if( maxHero.Ticks > HeroEnergyNotificationTime )
        {
            // The old scheduled notification is cancelled before a new one is sent, so at most one
            // notification with ID 2 is pending; it is only re-sent when the Notifications setting
            // is on.
            PushNotificationsPlugin.CancelNotification(2);
            if (Notifications) {
                PushNotificationsPlugin.SendLocalNotification(2, LanguageManager.Instance.GetText(800).Text, new DateTime(maxHero.Ticks), "notification_energyrefill");
            }
        }

        // The event receives the hero, the energy before the change and the clamped new energy,
        // and fires only when the changed hero is the current one.
        if (EventEnergyUpdated != null && heroType == CurrentHero) {
            EventEnergyUpdated(heroType, charEnergy, value);
        }
    }


    /// <summary>
    /// Notification time in ticks, kept as a string; when nothing is stored it reads as the current
    /// time.
    /// </summary>
    public static long HeroEnergyNotificationTime
    {
        get {
            return Int64.Parse(
                                EncryptedPlayerPrefs.GetString("HeroEnergyNotificationTime", DateTime.Now.Ticks.ToString())
                            );
        }

        set {  
            EncryptedPlayerPrefs.SetString("HeroEnergyNotificationTime", value.ToString());
        }
    }

    #endregion

    #region Agnes Skins

    public static EAGNES_SKIN_TYPE      AgnesCurrentSkin
    {
        get{
            return (EAGNES_SKIN_TYPE)EncryptedPlayerPrefs.GetInt("AgnesCurrentSkin", 0);
        }
        set{
            //  set character skin.
            EncryptedPlayerPrefs.SetInt("AgnesCurrentSkin", (int)value);
        }
    }

    /// <summary>
    /// Each hero's maximum defaults to its base energy from HeroData until something larger is
    /// saved.
    /// </summary>
    public static int                   AgnesMaxEnergy
    {
	    get
	    {
		    return EncryptedPlayerPrefs.GetInt("AgnesMaxEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.AGNES]);
	    }
	    set
	    {
		    EncryptedPlayerPrefs.SetInt("AgnesMaxEnergy", value);
	    }
    }

    /// <summary>
    /// The regen start time in DateTime ticks, stored as a string because the value is a long; when
    /// nothing is stored it reads as now, so a new hero starts its first interval at that read.
    /// </summary>
    public static long	                AgnesEnergyRegenTicks
    {
        get {
            return long.Parse( 
                EncryptedPlayerPrefs.GetString("Agnes_Energy_Regen_Ticks", DateTime.Now.Ticks.ToString())
                );
        }
        set {  
            EncryptedPlayerPrefs.SetString("Agnes_Energy_Regen_Ticks", value.ToString());
        }
    }

    #endregion

    #region Sebastian Skins

    public static ESEBASTIAN_SKIN_TYPE   SebastianCurrentSkin
    {
        get{
            return (ESEBASTIAN_SKIN_TYPE)EncryptedPlayerPrefs.GetInt("SebastianCurrentSkin", 0);
        }
        set{
            //  set character skin.
            EncryptedPlayerPrefs.SetInt("SebastianCurrentSkin", (int)value);
        }
    }

    public static int SebastianMaxEnergy
    {
	    get
	    {
		    return EncryptedPlayerPrefs.GetInt("SebastianMaxEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.SEBASTIAN]);
	    }
	    set
	    {
		    EncryptedPlayerPrefs.SetInt("SebastianMaxEnergy", value);
	    }
    }

    public static long SebastianEnergyRegenTicks
    {
        get {
            return long.Parse( 
                EncryptedPlayerPrefs.GetString("Sebastian_Energy_Regen_Ticks", DateTime.Now.Ticks.ToString())
                );
        }
        set {  
            EncryptedPlayerPrefs.SetString("Sebastian_Energy_Regen_Ticks", value.ToString());
        }
    }

    #endregion

    #region AnikiBobo Skins

    public static EANIKI_BOBO_SKIN_TYPE  AnikiBoboCurrentSkin
    {
        get{
            return (EANIKI_BOBO_SKIN_TYPE)EncryptedPlayerPrefs.GetInt("AnikiBoboCurrentSkin", 0);
        }
        set{
            //  set character skin.
            EncryptedPlayerPrefs.SetInt("AnikiBoboCurrentSkin", (int)value);
        }
    }

    public static int AnikiBoboMaxEnergy
    {
	    get
	    {
		    return EncryptedPlayerPrefs.GetInt("AnikiBoboMaxEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.ANIKI_BOBO]);
	    }
	    set
	    {
		    EncryptedPlayerPrefs.SetInt("AnikiBoboMaxEnergy", value);
	    }
    }
        
    public static long AnikiBoboEnergyRegenTicks
    {
        get {
            return long.Parse( 
                EncryptedPlayerPrefs.GetString("AnikiBobo_Energy_Regen_Ticks", DateTime.Now.Ticks.ToString())
                );
        }
        set {  
            EncryptedPlayerPrefs.SetString("AnikiBobo_Energy_Regen_Ticks", value.ToString());
        }
    }

    #endregion

    #region Hogar Skins

    public static EHOGAR_SKIN_TYPE       HogarCurrentSkin
    {
        get{
            return (EHOGAR_SKIN_TYPE)EncryptedPlayerPrefs.GetInt("HogarCurrentSkin", 0);
        }
        set{
            //  set character skin.
            EncryptedPlayerPrefs.SetInt("HogarCurrentSkin", (int)value);
        }
    }

    public static int HogarMaxEnergy
    {
	    get
	    {
		    return EncryptedPlayerPrefs.GetInt("HogarMaxEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.HOGAR]);
	    }
	    set
	    {
		    EncryptedPlayerPrefs.SetInt("HogarMaxEnergy", value);
	    }
    }

    public static long HogarEnergyRegenTicks
    {
        get {
            return long.Parse( 
                EncryptedPlayerPrefs.GetString("Hogar_Energy_Regen_Ticks", DateTime.Now.Ticks.ToString())
                );
        }
        set {  
            EncryptedPlayerPrefs.SetString("Hogar_Energy_Regen_Ticks", value.ToString());
        }
    }

    #endregion

    #region Haka Skins

    public static EHAKA_SKIN_TYPE        HakaCurrentSkin
    {
        get{
            return (EHAKA_SKIN_TYPE)EncryptedPlayerPrefs.GetInt("HakaCurrentSkin", 0);
        }
        set{
            //  set character skin.
            EncryptedPlayerPrefs.SetInt("HakaCurrentSkin", (int)value);
        }
    }

    public static int HakaMaxEnergy
    {
	    get
	    {
		    return EncryptedPlayerPrefs.GetInt("HakaMaxEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.HAKA]);
	    }
	    set
	    {
		    EncryptedPlayerPrefs.SetInt("HakaMaxEnergy", value);
	    }
    }

    public static long                  HakaEnergyRegenTicks
    {
        get {
            return long.Parse( 
                EncryptedPlayerPrefs.GetString("Haka_Energy_Regen_Ticks", DateTime.Now.Ticks.ToString())
                );
        }
        set {  
            EncryptedPlayerPrefs.SetString("Haka_Energy_Regen_Ticks", value.ToString());
        }
    }

    #endregion

    #region Zoe Skins

    public static EZOE_SKIN_TYPE         ZoeCurrentSkin
    {
        get{
            return (EZOE_SKIN_TYPE)EncryptedPlayerPrefs.GetInt("ZoeCurrentSkin", 0);
        }
        set{
            //  set character skin.
            EncryptedPlayerPrefs.SetInt("ZoeCurrentSkin", (int)value);
        }
    }

    public static int                   ZoeMaxEnergy
    {
	    get
	    {
		    return EncryptedPlayerPrefs.GetInt("ZoeMaxEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.ZOE]);
	    }
	    set
	    {
		    EncryptedPlayerPrefs.SetInt("ZoeMaxEnergy", value);
	    }
    }

    public static long		            ZoeEnergyRegenTicks
    {
        get {
            return long.Parse( 
                EncryptedPlayerPrefs.GetString("Zoe_Energy_Regen_Ticks", DateTime.Now.Ticks.ToString())
                );
        }
        set {  
            EncryptedPlayerPrefs.SetString("Zoe_Energy_Regen_Ticks", value.ToString());
        }
    }

    #endregion

    #region Tucca Skins

    public static ETUCCA_SKIN_TYPE        TuccaCurrentSkin
    {
        get{
            return (ETUCCA_SKIN_TYPE)EncryptedPlayerPrefs.GetInt("TuccaCurrentSkin", 0);
        }
        set{
            //  set character skin.
            EncryptedPlayerPrefs.SetInt("TuccaCurrentSkin", (int)value);
        }
    }

    public static int TuccaMaxEnergy
    {
	    get
	    {
		    return EncryptedPlayerPrefs.GetInt("TuccaMaxEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.TUCCA]);
	    }
	    set
	    {
		    EncryptedPlayerPrefs.SetInt("TuccaMaxEnergy", value);
	    }
    }

    public static long TuccaEnergyRegenTicks
    {
        get {
            return long.Parse(
                EncryptedPlayerPrefs.GetString("Tucca_Energy_Regen_Ticks", DateTime.Now.Ticks.ToString())
                );
        }
        set {  
            EncryptedPlayerPrefs.SetString("Tucca_Energy_Regen_Ticks", value.ToString());
        }
    }

    #endregion

    #region Catrina Skins

    public static ECATRINA_SKIN_TYPE     CatrinaCurrentSkin
    {
        get
        {
            return (ECATRINA_SKIN_TYPE)EncryptedPlayerPrefs.GetInt("CatrinaCurrentSkin", 0);
        }
        set
        {
            //  set character skin.
            EncryptedPlayerPrefs.SetInt("CatrinaCurrentSkin", (int)value);
        }
    }

    public static int CatrinaMaxEnergy
    {
        get
        {
            return EncryptedPlayerPrefs.GetInt("CatrinaMaxEnergy", HeroData.HERO_BASE_ENERGY[EHERO_TYPE.CATRINA]);
        }
        set
        {
            EncryptedPlayerPrefs.SetInt("CatrinaMaxEnergy", value);
        }
    }

    public static long CatrinaEnergyRegenTicks
    {
        get
        {
            return long.Parse(
                EncryptedPlayerPrefs.GetString("Catrina_Energy_Regen_Ticks", DateTime.Now.Ticks.ToString())
                );
        }
        set
        {
            EncryptedPlayerPrefs.SetString("Catrina_Energy_Regen_Ticks", value.ToString());
        }
    }

    #endregion
    
    #region Mystic Cards

    /// <summary>
    /// Each of the three equipped slots stores only a mystic ID; the getter resolves the full card
    /// through GetMystic, and an empty slot returns null. Assigning null stores an empty string.
    /// </summary>
    public static Mystic
        CurrentMystic1
    {
        get
        {
            string mID = PlayerPrefs.GetString("Mystic1");
            // An ID whose card data is missing also yields null, through GetMystic.
            return string.IsNullOrEmpty(mID) ? null : GetMystic( mID );
        }
        set { PlayerPrefs.SetString( "Mystic1", value == null ? String.Empty : value.ID ); }
    }

    public static Mystic
        CurrentMystic2
    {
        get
        {
            string mID = PlayerPrefs.GetString("Mystic2");
            return string.IsNullOrEmpty(mID) ? null : GetMystic( mID );
        }
        set { PlayerPrefs.SetString( "Mystic2", value == null ? String.Empty : value.ID ); }
    }

    public static Mystic
        CurrentMystic3
    {
        get
        {
            string mID = PlayerPrefs.GetString("Mystic3");
            return string.IsNullOrEmpty(mID) ? null : GetMystic( mID );
        }
        set { PlayerPrefs.SetString( "Mystic3", value == null ? String.Empty : value.ID ); }
    }

    /// <summary>
    /// Saves the mystic to persistent data storage using its Key as identifier.
    /// Overrides the previous value
    /// </summary>
    public static void SaveMystic(Mystic mystic)
    {
        // The card's own ID is the storage key, so saving the same ID again replaces the earlier
        // data.
        PlayerPrefs.SetString( mystic.ID, mystic.ToString() );
    }

    /// <summary>
    /// Looks up the serialized card saved under its ID and rebuilds it with Mystic.GetMystic;
    /// returns null when nothing is stored.
    /// </summary>
    public static Mystic GetMystic(string ID)
    {
        string mysticStr = PlayerPrefs.GetString(ID);

        if (string.IsNullOrEmpty(mysticStr))
            return null;

        return Mystic.GetMystic(mysticStr);
    }

    /// <summary>
    /// The owned card IDs are kept as one pipe-separated string; with nothing stored the result is
    /// an empty array.
    /// </summary>
    public static string[] MysticCards
    {
        get
        {
            string cards = PlayerPrefs.GetString("MysticCards");

            if (string.IsNullOrEmpty(cards))
                return new string[0];

            return cards.Split(new char[] { '|' });
        }
    }

    /// <summary>
    /// Adds card IDs not already owned and saves each new card's data; IDs already in the list are
    /// skipped, including a repeat within the same call.
    /// </summary>
    public static void AddMysticCards(params Mystic[] mystics)
    {
        List<string> cards = new List<string>(MysticCards);
        for (int i=0; i<mystics.Length; ++i)
        {
            // A duplicate is skipped without calling SaveMystic, so its saved data stays as it
            // was.
            if (cards.Contains(mystics[i].ID))
            {
                continue;
            }
            cards.Add(mystics[i].ID);
            SaveMystic(mystics[i]);
        }

        // Rebuilds the list as "a|b|" then trims the trailing pipe to give "a|b"; an empty list
        // stores an empty string.
        string mysticsStr = string.Empty;
        for (int i = 0; i < cards.Count; ++i)
            mysticsStr += cards[i] + "|";

        if (mysticsStr.Length > 0)
            mysticsStr = mysticsStr.Remove(mysticsStr.Length - 1);

        PlayerPrefs.SetString("MysticCards", mysticsStr);
    }

    /// <summary>
    /// Removes the listed IDs from the owned list; each ID drops only its first match, and IDs not
    /// present are ignored.
    /// </summary>
    public static void RemoveMysticCards(params string[] cardsID)
    {
        List<string> cards = new List<string>(MysticCards);
        for (int i = 0; i < cardsID.Length; ++i)
        {
            // Only the ID leaves the list; the card's saved data under that ID stays in storage.
            cards.Remove(cardsID[i]);
        }

        string mysticsStr = string.Empty;
        for (int i = 0; i < cards.Count; ++i)
            mysticsStr += cards[i] + "|";

        if (mysticsStr.Length > 0)
            mysticsStr = mysticsStr.Remove(mysticsStr.Length - 1);

        PlayerPrefs.SetString("MysticCards", mysticsStr);
    }

    #endregion

    #region Animal Cards
    /// <summary>
    /// Each pipe-separated piece is passed to the AnimalCardData string constructor, in stored
    /// order.
    /// </summary>
    public static AnimalCardData[] AnimalCards
    {
        get
        {
            string cards = PlayerPrefs.GetString("AnimalCards");

            if (string.IsNullOrEmpty(cards))
                return new AnimalCardData[0];

            List<AnimalCardData> dat = new List<AnimalCardData>();
            string[] cs = cards.Split(new char[] { '|' });
            for (int i = 0; i < cs.Length; ++i)
            {
                dat.Add(new AnimalCardData(cs[i]));
            }

            return dat.ToArray();
        }
    }

    /// <summary>
    /// Appends the string form of each card, with no duplicate check, so the same card can be owned
    /// more than once.
    /// </summary>
    public static void AddAnimalCards(params AnimalCardData[] cards)
    {
        string animalsStr = PlayerPrefs.GetString("AnimalCards");
        // A separator is added only when cards already exist, so the stored string never starts
        // with a pipe.
        animalsStr += string.IsNullOrEmpty(animalsStr) ? string.Empty : "|";

        for (int i = 0; i < cards.Length; ++i)
        {
            // String concatenation uses each card's ToString form, which is what the AnimalCards
            // getter later passes back to the constructor.
            animalsStr += cards[i] + "|";
        }

        // Trims the one trailing pipe: stored "x" plus card y goes "x|" then "x|y|" then "x|y";
        // with no cards passed, "x|" trims back to "x".
        if (animalsStr.Length > 0)
            animalsStr = animalsStr.Remove(animalsStr.Length - 1);

        PlayerPrefs.SetString("AnimalCards", animalsStr);
    }

    /// <summary>
    /// Each requested card removes at most one equal card, found through Equals, so asking to
    /// remove one copy of a card owned twice leaves the other copy.
    /// </summary>
    public static void RemoveAnimalCards(params AnimalCardData[] cards)
    {
        List<AnimalCardData> cardsL = new List<AnimalCardData>(AnimalCards);
        for (int i = 0; i < cards.Length; ++i)
        {
            for(int j=0; j<cardsL.Count; j++)
            {
                if(cardsL[j].Equals(cards[i]))
                {
                    cardsL.Remove(cardsL[j]);
                    break;
                }
            }
        }

        string cardsStr = string.Empty;
        for (int i = 0; i < cardsL.Count; ++i)
            cardsStr += cardsL[i] + "|";

        if (cardsStr.Length > 0)
            cardsStr = cardsStr.Remove(cardsStr.Length - 1);

        PlayerPrefs.SetString("AnimalCards", cardsStr);
    }

    #endregion

    #region Coins & Crystals
    /// <summary>
    /// Discount percentage, stored with a cap of 70.
    /// </summary>
    public static int Discount
    {
        get
        {
            return EncryptedPlayerPrefs.GetInt("Discount", 0);
        }
        set
        {
            // Values above 70 are stored as 70; there is no lower bound.
            EncryptedPlayerPrefs.SetInt("Discount", value > 70 ? 70 : value);
        }
    }

    /// <summary>
    /// Stamp counter that turns into discount: setting it above 7 adds 10 to Discount and resets
    /// the count to 0.
    /// </summary>
    public static int Stamps
    {
        get
        {
            return EncryptedPlayerPrefs.GetInt("Stamps", 0);
        }
        set
        {
            // For example setting 8 adds 10 to Discount and stores 0, and Discount stays capped at
            // 70.
            if (value > 7)
            {
                Discount += 10;
                value = 0;
            }

            EncryptedPlayerPrefs.SetInt("Stamps", value);
        }
    }

    public static int Crystals
    {
        get {
            return EncryptedPlayerPrefs.GetInt("crystals", 0);
        }
        set {
            // A negative balance means the player lacks crystals, so the shortfall is passed to
            // the store purchase flow and the balance is not changed.
            if (value < 0)
            {
                SmashTime_StorePlugin.GetInstance().BuyCrystals(-value);
            }
            else
            {
                // Listeners are told before the new value is saved, so a handler that reads
                // Crystals still sees the old amount; the new amount is in the argument.
                if (EventCrystalsUpdated != null)
                    EventCrystalsUpdated(value);
                EncryptedPlayerPrefs.SetInt("crystals", value);
            }
        }
    }

    public static int Coins
    {
        get {
            return EncryptedPlayerPrefs.GetInt("coins", 0);
        }
        set {
            // As with crystals, a negative result sends the shortfall to the coin purchase flow
            // instead of storing it.
            if (value < 0)
            {
                SmashTime_StorePlugin.GetInstance().BuyCoins(-value);
            }
            else
            {

                // The event fires before the save, so handlers should use the passed value rather
                // than reading Coins.
                if (EventCoinsUpdated != null)
                    EventCoinsUpdated(value);

                EncryptedPlayerPrefs.SetInt("coins", value);
            }
        }
    }

    public static int Dice
    {
        get
        {
            return EncryptedPlayerPrefs.GetInt("dice", 0);
        }
        set
        {
            if (value < 0)
            {
            }
            else
            {

                if (EventDiceUpdated != null)
                    EventDiceUpdated(value);

                EncryptedPlayerPrefs.SetInt("dice", value);
            }
        }
    }

    #endregion

    #region Settings

    /// <summary>
    /// Stored inverted: 0 means on and 1 means off, so vibration is on when nothing is saved.
    /// </summary>
    public static bool Vibrate
    {
        get{
            return PlayerPrefs.GetInt("Vibrate", 0) == 0;
        }
        set{
            PlayerPrefs.SetInt("Vibrate", value ? 0: 1);
        }
    }

    /// <summary>
    /// Same inverted storage as Vibrate: notifications are on by default, and SetHeroEnergy only
    /// sends the energy notification when this is true.
    /// </summary>
    public static bool Notifications
    {
        get
        {
            return PlayerPrefs.GetInt("Notifications", 0) == 0;
        }
        set
        {
            PlayerPrefs.SetInt("Notifications", value ? 0 : 1);
        }
    }

    #endregion

    #region Levels
    /// <summary>
    /// A level counts as locked while its score or stars read -1, the value returned when nothing
    /// is stored; unlocking stores 0 for both and raises MaxLevel.
    /// </summary>
    public static void UnlockLevel(int levelID)
    {
       // Already unlocked levels are left alone, so calling this again never resets a saved score.
       if( GetScore( levelID ) < 0 || GetStars( levelID ) < 0 )
       {
           // Keys look like "score_Level_v2 7": the version suffix, a space, then the level ID.
           EncryptedPlayerPrefs.SetInt("score_Level_v" + PlayerData._DAILY_REWARD_VERSION + " " + levelID, 0);
           EncryptedPlayerPrefs.SetInt("stars_Level_v" + PlayerData._DAILY_REWARD_VERSION + " " + levelID, 0);
           MaxLevel = levelID;
           // Reaching the arena level for the first time turns on the arena tutorial.
           if (levelID == _ARENA_LEVEL)
           {
               ShowArenaTutorial = true;
           }
       }
    }

    /// <summary>
    /// Furthest level reached; it defaults to 1 and only ever increases.
    /// </summary>
    public static int       MaxLevel
    {
        get{
            return EncryptedPlayerPrefs.GetInt("MaxLevel", 1);
        }
        set{
            // Lower or equal values are ignored, so replaying an earlier level never moves
            // progress back.
            if (value > MaxLevel)
            {
                MoveFace = true;
                // Stored up to LEVEL_COUNT + 1 (31), so clearing the last level can record one
                // step past it.
                EncryptedPlayerPrefs.SetInt("MaxLevel", Mathf.Min(value, (LEVEL_COUNT + 1)));
                // The event receives the requested value, which can be above the stored cap of 31.
                if (EventMaxLevelChanged != null)
                    EventMaxLevelChanged(value);
            }
        }
    }

    public static int CatLevel
    {
        get
        {
            return EncryptedPlayerPrefs.GetInt("CatLevel", 1);
        }
        set
        {
            EncryptedPlayerPrefs.SetInt("CatLevel", value);
        }
    }

    public static bool MoveFace
    {
        get
        {
            return PlayerPrefs.GetInt("MoveFace", 0) != 0;
        }
        set
        {
            PlayerPrefs.SetInt("MoveFace", value ? 1 : 0);
        }
    }

    /// <summary>
    /// -1 means the level has never been unlocked; UnlockLevel and SetScore use that to tell locked
    /// from played.
    /// </summary>
    public static int GetStars(int levelID)
    {
        return EncryptedPlayerPrefs.GetInt("stars_Level_v" + PlayerData._DAILY_REWARD_VERSION + " " + levelID, -1);
    }

    /// <summary>
    /// Running total of all stars, kept under the star key prefix with no level ID; SetScore adds
    /// to it only the stars gained.
    /// </summary>
    public static int TotalStars
    {
        get { return EncryptedPlayerPrefs.GetInt("stars_Level_v" + PlayerData._DAILY_REWARD_VERSION + " "); }
        set { EncryptedPlayerPrefs.SetInt("stars_Level_v" + PlayerData._DAILY_REWARD_VERSION + " ",value); }
    }

    /// <summary>
    /// -1 means nothing is stored for the level; once unlocked it reads 0 until a score is saved.
    /// </summary>
    public static int GetScore(int levelID)
    {
        return EncryptedPlayerPrefs.GetInt("score_Level_v" + PlayerData._DAILY_REWARD_VERSION + " " + levelID, -1);
    }

    public static EHERO_TYPE GetScoreHero(int levelID)
    {
        // The hero recorded with the best score, defaulting to AGNES.
        return (EHERO_TYPE)EncryptedPlayerPrefs.GetInt("hero_Level_v" + PlayerData._DAILY_REWARD_VERSION + " " + levelID, (int)EHERO_TYPE.AGNES);
    }

    /// <summary>
    /// Records a level result: clamps negatives to 0, unlocks the next level on any positive score,
    /// and keeps only the best score and best star count.
    /// </summary>
    public static void SetScore( int levelID, int score, int stars, EHERO_TYPE hero )
    {
        // Levels above LEVEL_COUNT are ignored entirely, so nothing is unlocked from them.
        if (levelID > LEVEL_COUNT)
            return;

        int currentScore = GetScore(levelID);
        int currentStars = GetStars(levelID);

        score = score < 0 ? 0 : score;
        stars = stars < 0 ? 0 : stars;

        // A positive score unlocks the next level even when it is not a new best; finishing level
        // 30 unlocks 31.
        if (score > 0)
        {
            UnlockLevel(levelID + 1);
        }
        
        // Only a new best score is saved, together with the hero that got it, and only then is the
        // achievement manager told.
        if (currentScore < score)
        {
            EncryptedPlayerPrefs.SetInt("score_Level_v" + PlayerData._DAILY_REWARD_VERSION + " " + levelID, score);

            // The hero is saved only alongside a new best score, so it always matches the stored
            // score.
            EncryptedPlayerPrefs.SetInt("hero_Level_v" + PlayerData._DAILY_REWARD_VERSION + " " + levelID, (int)hero);

            //Check achievements with score
            SmashTime_AchievementsManager.GetInstance().FinalScore(score);
        }
        
        // Only improvements count: from 1 star to 3 adds 2 to TotalStars, and from a locked level
        // (-1) to 3 adds 3 rather than 4.
        if (currentStars < stars)
        {
            // Adding the difference stops replays from counting the same stars twice in the total.
            TotalStars += currentStars < 0 ? stars : stars - currentStars;

            EncryptedPlayerPrefs.SetInt("stars_Level_v" + PlayerData._DAILY_REWARD_VERSION + " " + levelID, stars);
            //Check achievements with stars

            SmashTime_AchievementsManager.GetInstance().UpdatedStars(currentStars < 0 ? stars : stars - currentStars);
        }
    }
    #endregion

    #region Social

    public static int FriendsUsed
    {
        get{
            return PlayerPrefs.GetInt("FriendsUsed", 0);
        }

        set{
            PlayerPrefs.SetInt("FriendsUsed", value);
        }
    }

    /// <summary>
    /// Keeps the higher of the stored and new value, so progress for an achievement never goes
    /// down.
    /// </summary>
    public static void SetAchievementValue(int achievementID, int newValue)
    {
        int currentValue = GetAchievementValue(achievementID);
        EncryptedPlayerPrefs.SetInt("Achievement_" + achievementID, currentValue > newValue ? currentValue : newValue);
    }

    public static int GetAchievementValue(int achievementID)
    {
        return EncryptedPlayerPrefs.GetInt("Achievement_" + achievementID, 0);
    }
    #endregion
}
