/*
 * Keeps a local cache of server-backed game data (leaderboards, profiles, messages, heroes, game
 * events and their scores, level friends, discount and banner links) in one scene component, and
 * raises a static event each time a batch arrives. Public Request and Save methods pass work to
 * the server client objects along with private callbacks. Each callback rebuilds its cache from
 * the response and then raises the matching event, so UI code subscribes to the event and reads
 * the cache through the getters or array properties. Awake must run before any request because it
 * creates the collections. Start fetches game variables, and SocialNetworkPlugin.EventConnected
 * triggers SyncPlayerData, whose callback chains further requests. Image downloads run as
 * coroutines that either crop a profile picture to a square or map a texture onto a sprite mesh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ServerManager : MonoBehaviour
{
    //============================================================ [ STATIC ] ===========================================================//
    private const string _RANK_KEY = "rank";


    //============================================================ [ EVENTS ] ===========================================================//
    public static System.Action<Leaderboard> EventLeaderboardLoaded = delegate {};
    public static System.Action<Profile> EventProfileLoaded = delegate {};
    public static System.Action<Profile> EventUserProfileLoaded = delegate {};
    public static event System.Action EventMessagesLoaded;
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
    private Dictionary<string, Leaderboard> _leaderboards = null;
    private Dictionary<string, Profile> _profiles = null;
    private List<Message> _messages = null;
    private List<HeroServerData> _heroes = null;
    private List<GameEvent> _gameEvents = null;
    private List<LevelFriend> _levelfriends = null;
    private Dictionary<int, List<GameEventScore>> _gameEventScores = null;
    private List<GameEvent> _endedEvents = null;
    private List<KeyValuePair<string, string>> _discountLinks = null;
    private List<KeyValuePair<string, string>> _bannerLinks = null;

    /// <summary>
    /// Server time, set only by UpdateTimestamp_Callback after UpdateCurrentTimestamp succeeds.
    /// </summary>
    public int GlobalTimestamp { get; set; }

    /// <summary>
    /// Returns a new array on each call, so callers cannot add to or remove from the cached list.
    /// </summary>
    public Message[] Messages
    {
        get
        {
            return _messages.ToArray();
        }
    }

    public virtual HeroServerData[] Heroes
    {
        get
        {
            return _heroes.ToArray();
        }
    }

    public virtual GameEvent[] GameEvents
    {
        get
        {
            return _gameEvents.ToArray();
        }
    }

    public virtual GameEvent[] EndedEvents
    {
        get
        {
            return _endedEvents.ToArray();
        }
    }

    public virtual KeyValuePair<string, string>[] DiscountLinks
    {
        get
        {
            return _discountLinks.ToArray();
        }
    }

    /// <summary>
    /// Unlike the other properties, this returns the stored list itself rather than a copy. It is
    /// null until the first successful banner load.
    /// </summary>
    public virtual List<KeyValuePair<string, string>> BannerLinks
    {
        get
        {
            return _bannerLinks;
        }
    }

    private static ServerManager _instance;
    public static ServerManager Instance
    {
        get
        {
            // Searches the scene on the first access and caches the result. If no ServerManager
            // exists, this returns null and the scene is searched again on the next access.
            _instance = _instance ?? FindObjectOfType(typeof(ServerManager)) as ServerManager;
            return _instance;
        }
    }

    /// <summary>
    /// Every cache is created here, before Start and before any callback can write to it. The
    /// callbacks and getters index these collections without null checks.
    /// </summary>
    protected void Awake()
    {
        _leaderboards = new Dictionary<string, Leaderboard>();
        _profiles = new Dictionary<string, Profile>();
        _messages = new List<Message>();
        _heroes = new List<HeroServerData>();
        _levelfriends = new List<LevelFriend>();
        _gameEvents = new List<GameEvent>();
        _gameEventScores = new Dictionary<int, List<GameEventScore>>();
        _endedEvents = new List<GameEvent>();
        _discountLinks = new List<KeyValuePair<string, string>>();

        InitializeServer("smash_time", "YOUR_APP_ID", "http://game-server.example");
    }

    /// <summary>
    /// Virtual, so a subclass can configure the shared DorraviaServer client differently. It runs
    /// at the end of Awake, before Start issues the first request.
    /// </summary>
    protected virtual void InitializeServer(string publickey, string privatekey, string apiurl)
    {
        DorraviaServer.Instance.Initialize(publickey, privatekey, apiurl);
    }

    void OnEnable()
    {
        // A language change reloads game events, and a social connection starts a full sync.
        // OnDisable removes both handlers, so a disabled manager stops reacting.
        LanguageManager.LanguageChanged += UpdateGameEvents;
        SocialNetworkPlugin.EventConnected += SyncPlayerData;
    }

    void OnDisable()
    {
        LanguageManager.LanguageChanged -= UpdateGameEvents;
        SocialNetworkPlugin.EventConnected -= SyncPlayerData;
    }

    void Start()
    {
        // The first server request. GameVars_Callback may show an update prompt or quit the
        // application, depending on the returned variables.
        DorraviaServer.Instance.GameVars.List(GameVars_Callback);
    }

    //============================================================ [ FUNCTIONS ] ========================================================//
    //============================================================ [ PUBLIC ] ===========================================================//
    public void AddMessage(Message message)
    {
        // Changes only the local cache; nothing is sent to the server.
        _messages.Add(message);
        if (EventMessagesLoaded != null)
            EventMessagesLoaded();
    }

    public virtual void UpdateMessages(List<Message> messages)
    {
        // Stores the caller's list reference as the cache, so later changes the caller makes to
        // that list also show up in Messages.
        _messages = messages;
        if (EventMessagesLoaded != null)
            EventMessagesLoaded();
    }

    /// <summary>
    /// The self flag swaps roles. When self is true, the message is addressed to the current user
    /// and senderID is the sender. Otherwise the current user sends to the ID passed as senderID.
    /// With no user profile it returns without invoking callback.
    /// </summary>
    public virtual void CreateMessage(string senderID, string title, string text, EMESSAGE_TYPE type, int messageLoop, int quantity, System.Action<List<BMessage>, BResponse> callback, bool self = false)
    {
        if (PlayerData.UserProfile == null)
            return;

        BMessage message = new BMessage();
        message.receiverID = self ? PlayerData.UserProfile.ID : senderID;
        message.senderID = self ? senderID : PlayerData.UserProfile.ID;
        message.title = title;
        message.message = text;
        message.messageType = type;
        message.messageLoop = messageLoop;
        message.quantity = quantity;
        message.self = self;
        message.version = UnityEngine.Application.version;
        SmashTime_DorraviaServer.GetInstance().Messages.Create(message, callback);
    }

    /// <summary>
    /// The result goes only to the caller's callback; _messages is not updated here.
    /// </summary>
    public void DeleteMessage(string messageID, System.Action<List<BMessage>, BResponse> callback)
    {
        if (PlayerData.UserProfile == null)
            return;

        SmashTime_DorraviaServer.GetInstance().Messages.Delete(messageID, callback);
    }

    public void RequestMessages()
    {
        if (PlayerData.UserProfile == null)
            return;

        // The reply replaces the whole message cache through Message_Callback.
        SmashTime_DorraviaServer.GetInstance().Messages.Load(PlayerData.UserProfile.ID, Message_Callback);
    }

    public void RequestProfile(string profileID)
    {
        RequestProfiles(new string[] { profileID });
    }

    /// <summary>
    /// An empty array returns early, so Scores_Callback can pass its possibly empty missing-player
    /// list directly. PlayerData.UserProfile must be set, because its ID is read without a null
    /// check.
    /// </summary>
    public void RequestProfiles(string[] profileIDs)
    {
        if (profileIDs.Length == 0)
            return;

        List<string> ids = new List<string>(profileIDs);
        BPlayerProfileOptions options = new BPlayerProfileOptions();
        options.profileids = ids;
        options.playerid = PlayerData.UserProfile.ID;
        SmashTime_DorraviaServer.GetInstance().PlayerProfiles.Load(options, Profiles_Callback);
    }

    public void RequestHeroes(string profileID)
    {
        RequestHeroes(new string[] { profileID });
    }

    /// <summary>
    /// An empty array returns early. The reply replaces the whole _heroes cache through
    /// Heroes_Callback.
    /// </summary>
    public void RequestHeroes(string[] profileIDs)
    {
        if (profileIDs.Length == 0)
            return;

        List<string> ids = new List<string>(profileIDs);
        SmashTime_DorraviaServer.GetInstance().Heroes.Load(ids, Heroes_Callback);
    }

    public void RequestLevelFriends()
    {
        SmashTime_DorraviaServer.GetInstance().LevelFriends.Load(LevelFriends_Callback);
    }

    public void RequestGameEvents()
    {
        SmashTime_DorraviaServer.GetInstance().GameEvents.List(GameEvents_Callback);
    }

    public virtual void RequestEndedEvents()
    {
        SmashTime_DorraviaServer.GetInstance().GameEvents.ListEnded(EndedEvents_Callback);
    }

    /// <summary>
    /// Uses the same LoadScores call as RequestGameEventScores but with both flags true. The reply
    /// goes to Rank_Callback, which reports a single position instead of filling the score cache.
    /// </summary>
    public virtual void RequestRank(int eventId)
    {
        SmashTime_DorraviaServer.GetInstance().GameEvents.LoadScores(eventId, Rank_Callback, true, true);
    }

    public virtual void RequestGameEventScores(int eventId)
    {
        SmashTime_DorraviaServer.GetInstance().GameEvents.LoadScores(eventId, GameEventScores_Callback, false, false);
    }

    public virtual void RequestDiscounts()
    {
        SmashTime_DorraviaServer.GetInstance().SmashTimeUtils.Discounts(Discounts_Callback);
    }

    public void RequestBanners()
    {
        SmashTime_DorraviaServer.GetInstance().SmashTimeUtils.GetBanners(Banners_Callback);
    }

    /// <summary>
    /// A cache hit returns the profile. A miss starts a server request and returns null, so callers
    /// should wait for EventProfileLoaded and call again. Each miss issues another request.
    /// </summary>
    public virtual Profile GetProfile(string profileID)
    {
        if (_profiles.ContainsKey(profileID))
        {
            return _profiles[profileID];
        }

        RequestProfile(profileID);
        return null;
    }

    /// <summary>
    /// Returns the live cached list, or null until GameEventScores_Callback has stored scores for
    /// this event id.
    /// </summary>
    public virtual List<GameEventScore> GetGameEventScores(int eventId)
    {
        if (_gameEventScores.ContainsKey(eventId))
        {
            return _gameEventScores[eventId];
        }

        return null;
    }

    /// <summary>
    /// Inserts or replaces the profile by ID, then raises EventProfileLoaded.
    /// EventUserProfileLoaded is raised as well only when the argument == PlayerData.UserProfile.
    /// </summary>
    public void AddProfile(Profile profile)
    {
        if (_profiles.ContainsKey(profile.ID))
            _profiles[profile.ID] = profile;
        else
            _profiles.Add(profile.ID, profile);

        if (EventProfileLoaded != null)
            EventProfileLoaded(profile);

        if (EventUserProfileLoaded != null && profile == PlayerData.UserProfile)
            EventUserProfileLoaded(profile);
    }

    /// <summary>
    /// Sends a snapshot of local progress (profile, per-level scores, unlocked heroes) in one Sync
    /// call. AddProfile runs first so the user's own profile is in the cache before any reply
    /// arrives.
    /// </summary>
    public void SyncPlayerData()
    {
        if (PlayerData.UserProfile == null)
            return;

        AddProfile(PlayerData.UserProfile);

        Profile profile = PlayerData.UserProfile;
        BScores bScores = new BScores();
        List<BPlayerScore> bPlayerScores = new List<BPlayerScore>();
        List<BHero> bHeroes = new List<BHero>();
        BPlayerProfile currentProfile = new BPlayerProfile()
        {
            playerID = profile.ID,
            playerName = profile.Name,
            playerGender = profile.Gender,
            playerBirthday = profile.Birthday,
            playerFaceURL = profile.ImageURL,
            facebookLike = profile.FacebookLike || PlayerData.FacebookLike,
            twitterFollow = profile.TwitterFollow || PlayerData.TwitterFollow,
            email = profile.Email,
            maxLevel = PlayerData.MaxLevel
        };

        // Covers level slots 0 through 30 inclusive. A negative score means the level has no score
        // and gets no entry; for example, if GetScore(5) returns -1, no "Level 5" row is sent. The
        // "Level i" format must match what SaveScore writes and what the callbacks parse.
        for (int i = 0; i <= 30; i++)
        {
            int score = PlayerData.GetScore(i);
            if (score < 0)
                continue;

            BPlayerScore bPlayerScore = new BPlayerScore()
            {
                table = "Level " + i,
                playerid = PlayerData.UserProfile.ID,
                points = score,
                stars = PlayerData.GetStars(i),
                hero = PlayerData.GetScoreHero(i)
            };
            bPlayerScores.Add(bPlayerScore);
        }

        bScores.player = currentProfile;
        bScores.scores = bPlayerScores;
        // Version 2 matches the version sent by SaveScore and GetLeaderboardSync.
        bScores.scores_version = 2;

        // Casting the index to EHERO_TYPE relies on the enum's values running from 0 to count-1.
        // Only unlocked heroes are sent.
        int heroesCount = System.Enum.GetNames(typeof(EHERO_TYPE)).Length;
        for (int i = 0; i < heroesCount; i++)
        {
            EHERO_TYPE type = (EHERO_TYPE)i;
            int level = PlayerData.GetHeroLevel(type);
            if (PlayerData.HeroUnlocked(type))
            {
                BHero bHero = new BHero
                {
                    playerID = currentProfile.playerID,
                    type = i,
                    level = level,
                };
                bHeroes.Add(bHero);
            }
        }

        SmashTime_DorraviaServer.GetInstance().PlayerProfiles.Sync(bScores, bHeroes, SyncProfile_Callback);
    }

    public virtual void DownloadImage(Profile profile)
    {
        StartCoroutine(DownloadTexture(profile));
    }

    public virtual void DownloadImage(string url, tk2dBaseSprite container, bool keepClipping = false)
    {
        StartCoroutine(DownloadTexture(url, container, keepClipping));
    }

    /// <summary>
    /// A negative score is clamped to 0. After PlayerData.SetScore, the score, hero and stars are
    /// read back, so the values cached and sent are whatever PlayerData holds, not the raw
    /// arguments. The local save and the empty leaderboard entry happen even with no user profile.
    /// </summary>
    public virtual void SaveScore(int levelID, int score, int stars, EHERO_TYPE hero)
    {
        string tableName = "Level " + levelID;
        score = score < 0 ? 0 : score;

        PlayerData.SetScore(levelID, score, stars, hero);
        score = PlayerData.GetScore(levelID);
        hero = PlayerData.GetScoreHero(levelID);
        stars = PlayerData.GetStars(levelID);

        if (!_leaderboards.ContainsKey(tableName))
            _leaderboards.Add(tableName, new Leaderboard(tableName));

        if (PlayerData.UserProfile == null)
            return;

        // Updates the user's own row in the cached leaderboard at once, before the server replies.
        if (_leaderboards[tableName].Scores.ContainsKey(PlayerData.UserProfile.ID))
        {
            _leaderboards[tableName].Scores[PlayerData.UserProfile.ID] = score;
            _leaderboards[tableName].Heroes[PlayerData.UserProfile.ID] = hero;
        }
        else
        {
            _leaderboards[tableName].Scores.Add(PlayerData.UserProfile.ID, score);
            _leaderboards[tableName].Heroes.Add(PlayerData.UserProfile.ID, hero);
        }

        Profile profile = PlayerData.UserProfile;
        BPlayerProfile bPlayerProfile = new BPlayerProfile();
        bPlayerProfile.playerID = profile.ID;
        bPlayerProfile.playerName = profile.Name;
        bPlayerProfile.playerGender = profile.Gender;
        bPlayerProfile.playerBirthday = profile.Birthday;
        bPlayerProfile.playerFaceURL = profile.ImageURL;
        bPlayerProfile.email = profile.Email;
        bPlayerProfile.maxLevel = PlayerData.MaxLevel;

        BPlayerScore bPlayerScore = new BPlayerScore()
        {
            table = tableName,
            playerid = profile.ID,
            player = bPlayerProfile,
            points = score,
            stars = stars,
            friendslist = profile.Friends,
            hero = hero,
            version = 2
        };

        // Scores_Callback indexes _leaderboards by the returned id. The entry for tableName is
        // created above, so it exists when the reply arrives.
        SmashTime_DorraviaServer.GetInstance().Leaderboards.Save(bPlayerScore, Scores_Callback);
    }

    /// <summary>
    /// Negative scores become 0. The hero sent is PlayerData.CurrentHero. The reply goes to
    /// GameEventScores_Callback, which files scores under the event id found in the response.
    /// </summary>
    public virtual void SaveEventScore(int eventId, int score)
    {
        score = score < 0 ? 0 : score;

        SmashTime_DorraviaServer.GetInstance().GameEvents.SingleSave(eventId, score, PlayerData.CurrentHero, GameEventScores_Callback);
    }

    /// <summary>
    /// The local hero level is always set. The server save happens only with a user profile, and
    /// its reply replaces the whole _heroes cache through Heroes_Callback.
    /// </summary>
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

    /// <summary>
    /// With no user profile it returns without raising EventPrizeCollected.
    /// </summary>
    public virtual void CollectPrize(int eventId)
    {
        if (PlayerData.UserProfile == null)
            return;
        
        SmashTime_DorraviaServer.GetInstance().GameEvents.Collect(eventId, CollectPrize_Callback);
    }

    /// <summary>
    /// Never returns null: an empty leaderboard is created on demand. Callbacks later fill this
    /// same object, so a caller holding it sees the updates.
    /// </summary>
    public virtual Leaderboard GetLeaderboard(int levelID)
    {
        string tableName = "Level " + levelID;
        if (!_leaderboards.ContainsKey(tableName))
            _leaderboards.Add(tableName, new Leaderboard(tableName));

        return _leaderboards[tableName];
    }

    /// <summary>
    /// Requests a page of 10 rows for this level's table, filtered with the user's friends list,
    /// then returns the cached leaderboard at once. The returned object is filled when
    /// Scores_Callback runs. With no user profile, only the cached or empty leaderboard is
    /// returned.
    /// </summary>
    public virtual Leaderboard GetLeaderboardSync(int levelID)
    {
        string tableName = "Level " + levelID;
        if (PlayerData.UserProfile != null)
        {
            BLeaderboardOptions options = new BLeaderboardOptions();
            options.perpage = 10;
            options.playerid = PlayerData.UserProfile.ID;
            options.table = tableName;
            options.friendslist = PlayerData.UserProfile.Friends;
            options.version = 2;
            SmashTime_DorraviaServer.GetInstance().Leaderboards.List(options, Scores_Callback);
        }

        return GetLeaderboard(levelID);
    }

    /// <summary>
    /// Returns null with no user profile, and also when no cached entry matches friendId, because
    /// List.Find returns the default value.
    /// </summary>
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

    /// <summary>
    /// Called on language change. It refreshes events only when a user profile exists.
    /// </summary>
    void UpdateGameEvents()
    {
        if (PlayerData.UserProfile != null)
            RequestGameEvents();
    }

    public virtual void ValidateCode(string code)
    {
        SmashTime_DorraviaServer.GetInstance().Codes.Validate(code, ValidateCode_Callback);
    }
    //============================================================ [ COROUTINES ] =======================================================//
    IEnumerator DownloadTexture(Profile profile)
    {
        // Waits frame by frame until the profile has a URL and the network is reachable. If
        // neither happens, the coroutine keeps waiting indefinitely.
        while (string.IsNullOrEmpty(profile.ImageURL) ||
            Application.internetReachability == NetworkReachability.NotReachable)
            yield return null;
        
        WWW www = new WWW(profile.ImageURL);
        yield return www;
        
        // On a download error, source stays null and only the error is logged.
        Texture2D source = www.error == null ? www.texture : null;
        if (www.error != null)
        {
            Debug.Log("Download image error: " + www.error + "  " + profile.ImageURL);
        }
        else if (source != null)
        {
            // Crops the centre square. For a 640x480 image: size = 480, x = 320 - 240 = 80, y =
            // 240 - 240 = 0, so columns 80 to 559 are kept. The 1x1 texture is resized to hold the
            // crop, and the downloaded texture is destroyed once its pixels are copied.
            int size = Mathf.Min(source.width, source.height);
            int x = source.width / 2 - size / 2;
            int y = source.height / 2 - size / 2;
            Texture2D texTmp = new Texture2D(1, 1);
            Color[] colors = source.GetPixels(x, y, size, size);
            texTmp.Resize(size, size, TextureFormat.ARGB32, false);
            texTmp.SetPixels(colors);
            texTmp.Apply();
            Destroy(source);
            profile.Image = texTmp;
            profile.UpdateImages();
            if (EventDownloadedTexture != null)
                EventDownloadedTexture(profile.ID);
        }
        
        // Runs on both success and failure, so the request is always released.
        www.Dispose();
    }
    
    IEnumerator DownloadTexture(string url, tk2dBaseSprite container, bool keepClipping = false)
    {
        // Stops before any network wait or download when there is nowhere to put the image.
        if (container == null)
        {
            Debug.LogWarning("No container given");
            yield break;
        }

        while (Application.internetReachability == NetworkReachability.NotReachable)
            yield return null;
        
        WWW www = new WWW(url);
        yield return www;
        
        Texture2D source = www.error == null ? www.texture : null;
        if (www.error != null)
        {
            Debug.Log("Download image error: " + www.error + "  " + url);
        }
        else if (source != null)
        {
            // The aspect ratio becomes the sprite's x scale when clipping is not kept. For
            // example, 800x400 gives a ratio of 2 and a scale of (2, 1), so the image is not
            // squashed. With keepClipping, the scale is reset to 1 and the UVs are limited to the
            // clipped sprite's ClipRect, if that component exists.
            float sizeRatio = (float)source.width / (float)source.height;
            if (!keepClipping)
            {
                container.scale = new Vector3(sizeRatio, 1.0f);
                TextureIntoSprite(source, container);
            }
            else
            {
                container.scale = new Vector3(1.0f, 1.0f);
                
                tk2dClippedSprite clipped = container.GetComponent<tk2dClippedSprite>();
                if (clipped != null)
                {
                    Rect rect = clipped.ClipRect;
                    TextureIntoSprite(source, container, rect);
                }
                else
                {
                    TextureIntoSprite(source, container);
                }
            }
            
            if (EventDownloadedTexture != null)
                EventDownloadedTexture(url);
        }
        
        www.Dispose();
    }
    
    void TextureIntoSprite(Texture2D texture, tk2dBaseSprite sprite)
    {
        // The rect from 0 to 1 maps the whole texture onto the quad.
        TextureIntoSprite(texture, sprite, new Rect(0.0f, 0.0f, 1.0f, 1.0f));
    }
    
    void TextureIntoSprite(Texture2D texture, tk2dBaseSprite sprite, Rect clipRect)
    {
        // Returns silently on a null texture or sprite, or a sprite with no MeshFilter.
        if (texture == null || sprite == null || sprite.GetComponent<MeshFilter>() == null)
            return;
        
        Mesh mesh = sprite.GetComponent<MeshFilter>().mesh;
        // Only four-vertex quads are remapped, and textures one pixel wide or less are ignored.
        if (texture.width <= 1 || mesh.uv.Length != 4)
            return;
        
        // The UV order must match the quad's vertex order. For a clipRect of (0.25, 0, 0.5, 1), u
        // runs from 0.25 to 0.75, so only the middle half of the texture is shown.
        mesh.uv = new Vector2[]
        {
            new Vector2(clipRect.x, clipRect.y), // bottom left
            new Vector2(clipRect.width + clipRect.x, clipRect.y), // bottom right
            new Vector2(clipRect.x, clipRect.height + clipRect.y), // top left
            new Vector2(clipRect.width + clipRect.x, clipRect.height + clipRect.y)  // top right
        };
        // Assigning through renderer.material gives this sprite its own material instance. Other
        // sprites that shared the material keep their original texture.
        sprite.GetComponent<Renderer>().material.mainTexture = texture;
        sprite.MakePixelPerfect();
    }
    
    //============================================================ [ CALLBACKS ] ========================================================//
    void Scores_Callback(List<BPlayerScore> scores, string id, BResponse response)
    {
        // The id is a leaderboard table name and must already be a key in _leaderboards. SaveScore
        // creates it before saving, and GetLeaderboardSync creates it right after sending its
        // request.
        scores = scores ?? new List<BPlayerScore>();
        if (!response.success || scores == null)
        {
            Debug.Log("Scores error: " + response.errorcode + " -- " + response.errormessage);
            return;
        }
        
        // The table is cleared before it is refilled, so players missing from the new response
        // drop out of the cached leaderboard.
        _leaderboards[id].Scores.Clear();
        _leaderboards[id].Heroes.Clear();
        List<string> playersNotLoaded = new List<string>();
        for (int i = 0; i < scores.Count; i++)
        {
            BPlayerScore item = scores[i];
            if (!_profiles.ContainsKey(item.playerid))
                playersNotLoaded.Add(item.playerid);
            
            _leaderboards[id].Scores.Add(item.playerid, (int)item.points);
            _leaderboards[id].Heroes.Add(item.playerid, item.hero);
            
            // The user's own row is also written back to PlayerData. The level comes from the
            // table name: "Level 12" splits on the space to "12", which parses as 12. Any other
            // name format would break the parse.
            if (item.playerid.Equals(PlayerData.UserProfile.ID))
            {
                int levelId = int.Parse(item.table.Split(' ')[1]);
                PlayerData.SetScore(levelId, (int)item.points, item.stars, item.hero);
            }
        }
        
        // Missing profiles are requested in one batch. RequestProfiles returns early when none are
        // missing.
        RequestProfiles(playersNotLoaded.ToArray());
        
        if (EventLeaderboardLoaded != null)
            EventLeaderboardLoaded(_leaderboards[id]);
    }
    
    /// <summary>
    /// Applies the server's scores to PlayerData and to each table's cached leaderboard, raising
    /// EventLeaderboardLoaded once per table. It then merges profile data and hero levels, and
    /// finally starts the follow-up requests.
    /// </summary>
    void SyncProfile_Callback(BPlayerProfile profile, List<BMessage> message, List<BPlayerScore> scores, List<BHero> heroes, BResponse response)
    {
        scores = scores ?? new List<BPlayerScore>();
        if (!response.success)
        {
            Debug.Log("SyncProfile error: " + response.errorcode + " -- " + response.errormessage);
            return;
        }

        for (int i = 0; i < scores.Count; i++)
        {
            BPlayerScore item = scores[i];
            int levelId = int.Parse(item.table.Split(' ')[1]);
            PlayerData.SetScore(levelId, (int)item.points, item.stars, item.hero);
            
            if (!_leaderboards.ContainsKey(item.table))
                _leaderboards.Add(item.table, new Leaderboard(item.table));
            
            _leaderboards[item.table].Scores[PlayerData.UserProfile.ID] = (int)item.points;
            _leaderboards[item.table].Heroes[PlayerData.UserProfile.ID] = item.hero;
            
            if (EventLeaderboardLoaded != null)
                EventLeaderboardLoaded(_leaderboards[item.table]);
        }
        
        PlayerData.UserProfile.SyncData(profile.maxLevel, profile.facebookLike, profile.twitterFollow, profile.creationDate, profile.lastLogin);
        // The higher of the local and server max levels wins, and levels 1 through that value are
        // unlocked. For example, local 7 and server 12 unlock levels 1 to 12.
        PlayerData.MaxLevel = Mathf.Max(PlayerData.MaxLevel, profile.maxLevel);
        for (int level = 1; level <= PlayerData.MaxLevel; level++)
        {
            PlayerData.UnlockLevel(level);
        }
        
        // Raised before the server hero levels below are applied, so subscribers see levels and
        // unlocks but not yet the synced hero levels.
        if (EventPlayerSynched != null)
            EventPlayerSynched();
        
        for (int i = 0; i < heroes.Count; i++)
        {
            PlayerData.SetHeroLevel((EHERO_TYPE)heroes[i].type, heroes[i].level);
        }
        
        // Heroes are requested for every friend plus the user in one call. The list is copied
        // first so the profile's own friends list is left unchanged.
        List<string> ids = new List<string>(PlayerData.UserProfile.Friends);
        ids.Add(PlayerData.UserProfile.ID);
        RequestHeroes(ids.ToArray());
        RequestLevelFriends();
        RequestGameEvents();
        RequestBanners();
    }
    
    /// <summary>
    /// Each server profile is wrapped in a new Profile. AddProfile raises EventProfileLoaded once
    /// per profile.
    /// </summary>
    void Profiles_Callback(List<BPlayerProfile> profiles, BResponse response)
    {
        if (!response.success)
        {
            Debug.Log("RequestProfile error: " + response.errorcode + " -- " + response.errormessage);
            return;
        }
        
        for (int i = 0; i < profiles.Count; i++)
        {
            AddProfile(new Profile(profiles[i]));
        }
    }
    
    /// <summary>
    /// A variable named after the current store holds a version string. If the local GameVersion is
    /// older, a notification is shown whose action opens a store page for that store. A variable
    /// named "ShutDown" quits the application whatever its value.
    /// </summary>
    protected virtual void GameVars_Callback(List<GameVar> gameVars, BResponse response)
    {
        if (!response.success)
        {
            Debug.Log("GameVars error: " + response.errorcode + " -- " + response.errormessage);
            return;
        }
        
        for (int i = 0; i < gameVars.Count; i++)
        {
            GameVar item = gameVars[i];
            if (item.name.Equals(StorePlugin.CurrentStore_Name))
            {
                // Zero or positive means the installed version is the same or newer, so no prompt
                // is shown.
                if (CompareVersions(PlayerData.GameVersion, item.value) >= 0)
                    continue;
                
                MainNotification.Instance.ActivateTextNotification
                (16, 10, false, true, 20014, 10035,
                    () =>
                    {
                        switch (StorePlugin.CurrentStore)
                        {
                        case ESTORE.APPLE:
                            Application.OpenURL("https://itunes.apple.com/app/smash-time/id948782612");
                            break;
                        case ESTORE.WINDOWS_PHONE:
                            Application.OpenURL("https://www.microsoft.com/en-us/store/games/smash-time/9nblggh0fztg");
                            break;
                        case ESTORE.GOOGLE_PLAY:
                            Application.OpenURL("https://play.google.com/store/apps/details?id=com.bicastudios.smashtime");
                            break;
                        case ESTORE.AMAZON:
                            break;
                        case ESTORE.APTOIDE:
                            Application.OpenURL("http://app-store.example/app/market/com.bicastudios.smashtime/10/9151350/Smash+Time");
                            break;
                        case ESTORE.PLAYPHONE:
                            Application.OpenURL("http://getgames.info/permissions/?sid=dev&sid2=smashtime&da=304&p=4&jump_to=gamedetails&id=12329");
                            break;
                        }
                    }, false, -1, null, item.value, item.name);
            }
            else if (item.name.Equals("ShutDown"))
            {
                Application.Quit();
            }
        }
    }
    
    /// <summary>
    /// Compares dot-separated version strings numerically, segment by segment, and pads the shorter
    /// one with zeros. "1.2" against "1.10" compares 2 with 10 and returns -1, and "1.2" against
    /// "1.2.0" returns 0. A non-numeric segment makes int.Parse throw.
    /// </summary>
    private static int CompareVersions(string a, string b)
    {
        string[] pa = a.Split('.');
        string[] pb = b.Split('.');
        for (int i = 0; i < Mathf.Max(pa.Length, pb.Length); i++)
        {
            int va = i < pa.Length ? int.Parse(pa[i]) : 0;
            int vb = i < pb.Length ? int.Parse(pb[i]) : 0;
            if (va != vb)
                return va.CompareTo(vb);
        }
        return 0;
    }

    /// <summary>
    /// A failed response is only logged. The cache is still cleared and rebuilt from the messages
    /// list that was passed in.
    /// </summary>
    void Message_Callback(List<BMessage> messages, BResponse response)
    {
        if (!response.success)
            Debug.Log("RequestMessages error: " + response.errorcode + " -- " + response.errormessage);
        
        _messages.Clear();
        for (int i = 0; i < messages.Count; i++)
        {
            _messages.Add(new Message(messages[i]));
        }
        
        if (EventMessagesLoaded != null)
            EventMessagesLoaded();
    }
    
    /// <summary>
    /// Both RequestHeroes and SaveHero end here, so after a save the cache holds whatever hero list
    /// the save reply returns.
    /// </summary>
    protected virtual void Heroes_Callback(List<BHero> heroes, BResponse response)
    {
        if (!response.success)
            Debug.Log("RequestHeroes error: " + response.errorcode + " -- " + response.errormessage);
        
        _heroes.Clear();
        for (int i = 0; i < heroes.Count; i++)
        {
            _heroes.Add(new HeroServerData(heroes[i]));
        }
        
        if (EventHeroesLoaded != null)
            EventHeroesLoaded();
    }
    
    void SyncHeroesServer_Callback(BResponse response)
    {
        if (!response.success)
            Debug.Log("SyncHeroes error: " + response.errorcode + " -- " + response.errormessage);
    }
    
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
    
    /// <summary>
    /// The list is replaced in full on each reply. Language changes and the sync chain both call
    /// this through RequestGameEvents.
    /// </summary>
    void GameEvents_Callback(List<BGameEvent> gameEvents, BResponse response)
    {
        if (!response.success)
            Debug.Log("Events error: " + response.errorcode + " -- " + response.errormessage);
        
        _gameEvents.Clear();
        for (int i = 0; i < gameEvents.Count; i++)
        {
            _gameEvents.Add(new GameEvent(gameEvents[i]));
        }
        
        if (EventGameEventsLoaded != null)
            EventGameEventsLoaded();
    }
    
    /// <summary>
    /// The event id comes from the first entry, so all entries are filed under that event. Ranks
    /// are assigned by position: the first entry gets 1, the second 2, and so on. An empty list
    /// raises the event but leaves any previously cached scores for the event untouched.
    /// </summary>
    void GameEventScores_Callback(List<BGameEventScore> gameEventScores, BResponse response)
    {
        if (!response.success || gameEventScores == null)
        {
            Debug.Log("Events error: " + response.errorcode + " -- " + response.errormessage);
            return;
        }
        
        if (gameEventScores.Count == 0)
        {
            if (EventGameEventScoresLoaded != null)
                EventGameEventScoresLoaded();
            return;
        }
        
        int eventId = gameEventScores[0].eventID;
        
        if (!_gameEventScores.ContainsKey(eventId))
            _gameEventScores.Add(eventId, new List<GameEventScore>());
        
        _gameEventScores[eventId].Clear();
        for (int i = 0; i < gameEventScores.Count; i++)
        {
            _gameEventScores[eventId].Add(new GameEventScore(gameEventScores[i], i + 1));
        }
        
        if (EventGameEventScoresLoaded != null)
            EventGameEventScoresLoaded();
    }
    
    /// <summary>
    /// The list is rebuilt in full from each reply, as in GameEvents_Callback.
    /// </summary>
    void EndedEvents_Callback(List<BGameEvent> endedEvents, BResponse response)
    {
        if (!response.success)
            Debug.Log("Events error: " + response.errorcode + " -- " + response.errormessage);
        
        _endedEvents.Clear();
        for (int i = 0; i < endedEvents.Count; i++)
        {
            _endedEvents.Add(new GameEvent(endedEvents[i]));
        }
        
        if (EventEndedEventsLoaded != null)
            EventEndedEventsLoaded();
    }
    
    /// <summary>
    /// An empty result reports event id -1 with a blank score and rank -1. Otherwise the first
    /// entry is paired with the rank parsed from the response json's "rank" field.
    /// </summary>
    void Rank_Callback(List<BGameEventScore> ranks, BResponse response)
    {
        if (!response.success)
            Debug.Log("Events error: " + response.errorcode + " -- " + response.errormessage);
        
        if (ranks.Count == 0)
        {
            if (EventRankLoaded != null)
                EventRankLoaded(-1, new GameEventScore(new BGameEventScore(), -1));
            return;
        }
        
        if (EventRankLoaded != null)
            EventRankLoaded(ranks[0].eventID, new GameEventScore(ranks[0], int.Parse(response.json[_RANK_KEY].ToString())));
    }
    
    /// <summary>
    /// The event id comes from the first returned score, or is -1 if none is returned. The success
    /// flag is passed on so subscribers can tell a failed collect from a successful one.
    /// </summary>
    void CollectPrize_Callback(List<BGameEventScore> scores, BResponse response)
    {
        if (!response.success)
            Debug.Log("Collect error: " + response.errorcode + " -- " + response.errormessage);
        
        int eventId = scores.Count > 0 ? scores[0].eventID : -1;
        if (EventPrizeCollected != null)
            EventPrizeCollected(response.success, eventId);
    }
    
    /// <summary>
    /// On failure, GlobalTimestamp keeps its previous value and no event is raised.
    /// </summary>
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

    /// <summary>
    /// The code's fields are forwarded even after a failed response, so subscribers must check the
    /// error code they receive.
    /// </summary>
    void ValidateCode_Callback(BCode code, BResponse response)
    {
        if (!response.success)
            Debug.Log("Code error: " + response.errorcode + " -- " + response.errormessage);

        if (EventCodeValidated != null)
            EventCodeValidated(code.errorCode, code.rewardType, code.rewardQuantity, code.imgUrl);
    }

    /// <summary>
    /// On failure, the previous list is kept. On success, the list reference is replaced, and
    /// DiscountLinks returns copies of it.
    /// </summary>
    void Discounts_Callback(List<KeyValuePair<string, string>> urlList, bool success)
    {
        if (!success)
        {
            Debug.Log("Error getting discount urls!");
            return;
        }

        _discountLinks = urlList;

        if (EventDiscountsLoaded != null)
            EventDiscountsLoaded();
    }

    /// <summary>
    /// On failure, BannerLinks stays as it was, which is null before the first success. On success,
    /// the received list itself becomes the cache.
    /// </summary>
    void Banners_Callback(List<KeyValuePair<string, string>> urlList, bool success)
    {
        if (!success)
        {
            Debug.Log("Error getting banner urls!");
            return;
        }

        _bannerLinks = urlList;

        if (EventBannersLoaded != null)
            EventBannersLoaded();
    }
}
