using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class ServerManager : MonoBehaviour
{
    //============================================================ [ EVENTS ] ===========================================================//
    public static System.Action<Leaderboard> EventLeaderboardLoaded = delegate {};
    public static System.Action<Profile> EventProfileLoaded = delegate {};
    public static System.Action<Profile> EventUserProfileLoaded = delegate {};
    public static System.Action EventHeroesLoaded = delegate() {};
    public static System.Action EventPlayerSynched = delegate() {};
    public static event System.Action EventLevelFriendsLoaded;
    public static System.Action EventGameEventsLoaded = delegate() {};
    public static System.Action EventGameEventScoresLoaded = delegate() {};
    public static System.Action EventEndedEventsLoaded = delegate() {};
    public static System.Action<int, GameEventScore> EventRankLoaded = delegate {};
    public static System.Action<bool, int> EventPrizeCollected = delegate {};
    public static System.Action<string> EventDownloadedTexture = delegate {};
    public static event System.Action<int> EventTimestampUpdated;
    public static System.Action<int, EREWARD_TYPE, int, string> EventCodeValidated = delegate {};
    public static System.Action EventDiscountsLoaded = delegate() {};
    public static System.Action EventBannersLoaded = delegate() {};


    //============================================================ [ PROPERTIES ] =======================================================//
    private List<LevelFriend> _levelfriends = null;

    public int GlobalTimestamp { get; set; }

    public abstract HeroServerData[] Heroes { get; }
    public abstract GameEvent[] GameEvents { get; }
    public abstract GameEvent[] EndedEvents { get; }
    public abstract KeyValuePair<string, string>[] DiscountLinks { get; }
    public abstract List<KeyValuePair<string, string>> BannerLinks { get; }

    private static ServerManager _instance;
    public static ServerManager Instance
    {
        get
        {
            _instance = _instance ?? FindObjectOfType(typeof(ServerManager)) as ServerManager;
            return _instance;
        }
    }

    protected void Awake()
    {
        _levelfriends = new List<LevelFriend>();

        InitializeServer("smash_time", "YOUR_APP_ID", "http://game-server.example");
    }

    void Start()
    {
        DorraviaServer.Instance.GameVars.List(GameVars_Callback);
    }

    protected virtual void InitializeServer(string publickey, string privatekey, string apiurl)
    {
        DorraviaServer.Instance.Initialize(publickey, privatekey, apiurl);
    }

    //============================================================ [ FUNCTIONS ] ========================================================//
    //============================================================ [ PUBLIC ] ===========================================================//
    public abstract void UpdateMessages(List<Message> messages);

    public abstract void CreateMessage(string senderID, string title, string text, EMESSAGE_TYPE type, int messageLoop, int quantity, System.Action<List<BMessage>, BResponse> callback, bool self = false);

    public void RequestLevelFriends()
    {
        SmashTime_DorraviaServer.GetInstance().LevelFriends.Load(LevelFriends_Callback);
    }

    public abstract void RequestEndedEvents();

    public abstract void RequestRank(int eventId);

    public abstract void RequestGameEventScores(int eventId);

    public abstract void RequestDiscounts();

    public abstract Profile GetProfile(string profileID);

    public abstract List<GameEventScore> GetGameEventScores(int eventId);

    public abstract void DownloadImage(Profile profile);

    public abstract void DownloadImage(string url, tk2dBaseSprite container, bool keepClipping = false);

    public abstract void SaveScore(int levelID, int score, int stars, EHERO_TYPE hero);

    public abstract void SaveEventScore(int eventId, int score);

    public void SaveHero(EHERO_TYPE type, int level)
    {
        PlayerData.SetHeroLevel(type, level);

        if (PlayerData.UserProfile == null)
            return;
        
        BHero hero = new BHero();
        hero.playerID = PlayerData.UserProfile.ID;
        hero.type = (int)type;
        hero.level = level;

        SmashTime_DorraviaServer.GetInstance().Heroes.Save(hero, Heroes_Callback);
    }

    public void SaveLevelFriends(List<string> friendids)
    {
        if (PlayerData.UserProfile == null)
            return;

        SmashTime_DorraviaServer.GetInstance().LevelFriends.Save(friendids, LevelFriends_Callback);
    }

    public abstract void CollectPrize(int eventId);

    public abstract Leaderboard GetLeaderboard(int levelID);

    public abstract Leaderboard GetLeaderboardSync(int levelID);

    public LevelFriend GetLevelFriend(string friendId)
    {
        if (PlayerData.UserProfile != null)
        {
            return _levelfriends.Find(a => a.FriendID == friendId);
        }

        return null;
    }

    public void UpdateCurrentTimestamp()
    {
        DorraviaServer.Instance.GameUtils.Time(UpdateTimestamp_Callback);
    }

    public abstract void ValidateCode(string code);
    
    //============================================================ [ CALLBACKS ] ========================================================//
    protected abstract void GameVars_Callback(List<GameVar> gameVars, BResponse response);
    
    protected abstract void Heroes_Callback(List<BHero> heroes, BResponse response);
    
    void LevelFriends_Callback(List<BLevelFriend> levelFriends, BResponse response)
    {
        if (!response.success)
            Debug.Log("LevelFriends error: " + response.errorcode + " -- " + response.errormessage);
        
        _levelfriends.Clear();
        for (int i = 0; i < levelFriends.Count; i++)
        {
            _levelfriends.Add(new LevelFriend(levelFriends[i]));
        }
        
        if (EventLevelFriendsLoaded != null)
            EventLevelFriendsLoaded();
    }
    
    void UpdateTimestamp_Callback(int timestamp, bool success)
    {
        if (!success)
        {
            Debug.Log("Error getting timestamp!");
            return;
        }
        
        GlobalTimestamp = timestamp;
        
        if (EventTimestampUpdated != null)
            EventTimestampUpdated(GlobalTimestamp);
    }
}
