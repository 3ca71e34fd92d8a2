/*
 * Connects game state to the backend service objects created in InitializeServer. Public Request
 * and Save methods start asynchronous calls. Their _Callback handlers rebuild local caches, then
 * raise events so the UI reads the cached copies: leaderboards keyed by "Level N" table name,
 * profiles keyed by ID, and messages, heroes, events, event scores and links. SyncPlayerData runs
 * when the social plugin connects. It uploads local scores and unlocked heroes, and its callback
 * merges server data back into PlayerData and chains requests for heroes, friends' levels, events
 * and banners. Image downloads run as coroutines that crop or map the fetched texture onto a
 * profile or a tk2d sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SmashTime_ServerManager : ServerManager
{
	/// <summary>
	/// Starting each event with an empty delegate means it can be raised without a null check when
	/// nothing has subscribed.
	/// </summary>
	public static event System.Action EventMessagesLoaded = delegate() {};
	public static event System.Action EventErrorTexture = delegate() {};
	
	public static event System.Action EventGameEventsError = delegate() {};
	public static event System.Action EventGameEventScoresError = delegate() {};
	
	/// <summary>
	/// Key read from the raw response JSON in Rank_Callback to get the player's position in an
	/// event.
	/// </summary>
	private const string _RANK_KEY = "rank";
	
	/// <summary>
	/// Keyed by table name in the form "Level N", built the same way in SaveScore, GetLeaderboard
	/// and GetLeaderboardSync. Scores_Callback indexes this by the table id the server returns and
	/// does not add missing keys, so the entry must exist before that response arrives.
	/// </summary>
	private Dictionary<string, Leaderboard> _leaderboards;
	private Dictionary<string, SmashTime_Profile> _profiles;
	private List<Message> _messages;
	private List<HeroServerData> _heroes;
	private List<GameEvent> _gameEvents;
	/// <summary>
	/// Keyed by event ID. GameEventScores_Callback takes the ID from the first score in each
	/// response.
	/// </summary>
	private Dictionary<int, List<GameEventScore>> _gameEventScores;
	private List<GameEvent> _endedEvents;
	private List<KeyValuePair<string, string>> _discountLinks;
	private List<KeyValuePair<string, string>> _bannerLinks;
	/// <summary>
	/// Holds at most one pending WWW per sprite, so a newer download into the same sprite can
	/// dispose the older one.
	/// </summary>
	private Dictionary<tk2dBaseSprite, WWW> _spriteDownloads;
	
	private BLeaderboards _serverLeaderboards;
	private BPlayerProfiles _serverPlayerProfiles;
	private BMessages _serverMessages;
	private PHeroes _serverHeroes;
	private BGameEvents _serverGameEvents;
	private BCodes _serverCodes;
	private BSmashTimeUtils _serverSmashTimeUtils;
	
	private CarrierGet _carrierGet;
	/// <summary>
	/// Stays unset until the CarrierGet callback started in Awake returns.
	/// </summary>
	public string CarrierName {get; private set;}
	
	private BLeaderboards ServerLeaderboards {get {return _serverLeaderboards;}}
	private BPlayerProfiles ServerPlayerProfiles {get {return _serverPlayerProfiles;}}
	private BMessages ServerMessages {get {return _serverMessages;}}
	private PHeroes ServerHeroes {get {return _serverHeroes;}}
	private BGameEvents ServerGameEvents {get {return _serverGameEvents;}}
	private BCodes ServerCodes {get {return _serverCodes;}}
	private BSmashTimeUtils ServerSmashTimeUtils {get {return _serverSmashTimeUtils;}}

	/// <summary>
	/// Returns a copy, so callers cannot change the cached list through it.
	/// </summary>
	public Message[] Messages {get {return _messages.ToArray();}}
	public override HeroServerData[] Heroes {get {return _heroes.ToArray();}}
	public override GameEvent[] GameEvents {get {return _gameEvents.ToArray();}}
	public override GameEvent[] EndedEvents { get { return _endedEvents.ToArray(); } }
	public override KeyValuePair<string, string>[] DiscountLinks { get { return _discountLinks.ToArray(); } }
	/// <summary>
	/// Returns the stored list itself rather than a copy. It is null until the first successful
	/// banner response, because Awake does not create it.
	/// </summary>
	public override List<KeyValuePair<string, string>> BannerLinks { get { return _bannerLinks; } }

	/// <summary>
	/// Creates every cache except the banner list before base.Awake runs. It also starts the
	/// asynchronous carrier lookup, whose result lands in OnCarrierNameReturned.
	/// </summary>
	protected void Awake()
	{
		_leaderboards = new Dictionary<string, Leaderboard>();
		_profiles = new Dictionary<string, SmashTime_Profile>();
		_messages = new List<Message>();
		_heroes = new List<HeroServerData>();
		_gameEvents = new List<GameEvent>();
		_gameEventScores = new Dictionary<int, List<GameEventScore>>();
		_endedEvents = new List<GameEvent>();
		_discountLinks = new List<KeyValuePair<string, string>>();
		_spriteDownloads = new Dictionary<tk2dBaseSprite, WWW>();
		
		_carrierGet = gameObject.AddComponent<CarrierGet>();
		_carrierGet.FetchCarrierName(OnCarrierNameReturned);

		base.Awake();
	}
	
	/// <summary>
	/// A language change refreshes game events, and a social connection triggers a full player
	/// sync. OnDisable removes both handlers, so a disabled manager stops reacting.
	/// </summary>
	private void OnEnable ()
	{
		LanguageManager.LanguageChanged += UpdateGameEvents;
		SocialNetworkPlugin.EventConnected += SyncPlayerData;
	}
	
	private void OnDisable ()
	{
		LanguageManager.LanguageChanged -= UpdateGameEvents;
		SocialNetworkPlugin.EventConnected -= SyncPlayerData;
	}
	
	/// <summary>
	/// Casts the base singleton. This throws InvalidCastException if Instance holds a different
	/// ServerManager subclass.
	/// </summary>
	public static SmashTime_ServerManager GetInstance() {return (SmashTime_ServerManager)Instance;}
	
	private void OnCarrierNameReturned(string carrier)
	{
		CarrierName = carrier;
		Debug.Log("This phone's carrier is: " + carrier);
	}
	
	public void AddMessage(Message message)
	{
		_messages.Add(message);
		
		EventMessagesLoaded();
	}
	
	public override void UpdateMessages(List<Message> messages)
	{
		// Keeps the caller's list as the cache, so later AddMessage calls also add to that same
		// list.
		_messages = messages;
		
		EventMessagesLoaded();
	}
	
	/// <summary>
	/// When self is true, the message goes to the current user from senderID; otherwise it goes
	/// from the current user to senderID. Without a user profile it returns at once and the
	/// callback is never called.
	/// </summary>
	public override void CreateMessage(string senderID,
		string title,
		string text,
		EMESSAGE_TYPE type,
		int messageLoop,
		int quantity,
		System.Action<List<BMessage>, BResponse> callback,
		bool self = false)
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
		message.version = Application.version;
		
		ServerMessages.Create(message, callback);
	}

	public void DeleteMessage(string messageID,
		System.Action<List<BMessage>, BResponse> callback)
	{
		if (PlayerData.UserProfile == null) 
			return;
		
		ServerMessages.Delete(messageID, callback);
	}
	
	public void RequestMessages()
	{
		if (PlayerData.UserProfile == null) 
			return;
		
		ServerMessages.Load(PlayerData.UserProfile.ID, Message_Callback);
	}
	
	public void RequestProfile(string profileID)
	{
		RequestProfiles(new string[]{profileID});
	}
	
	/// <summary>
	/// An empty array returns before any request is made. The results arrive in Profiles_Callback,
	/// which stores each profile through AddProfile.
	/// </summary>
	public void RequestProfiles(string[] profileIDs)
	{
		if (profileIDs.Length == 0)
			return;

		List<string> ids = new List<string>(profileIDs);
		BPlayerProfileOptions options = new BPlayerProfileOptions();
		options.profileids = ids;
		options.playerid = PlayerData.UserProfile.ID;
		
		ServerPlayerProfiles.Load(options, Profiles_Callback);
	}
	
	public override void DownloadImage(string url, tk2dBaseSprite container, bool keepClipping = false)
	{
		StartCoroutine(DownloadTexture(url, container, keepClipping));
	}
	
	public void RequestHeroes(string profileID)
	{
		RequestHeroes(new string[]{profileID});
	}
	
	public void RequestHeroes(string[] profileIDs)
	{
		if (profileIDs.Length == 0)
			return;
		
		List<string> ids = new List<string>(profileIDs);
		
		ServerHeroes.Load(ids, Heroes_Callback);
	}

	public void RequestGameEvents()
	{
		ServerGameEvents.List(GameEvents_Callback);
	}

	public override void RequestEndedEvents()
	{
		ServerGameEvents.ListEnded(EndedEvents_Callback);
	}

	/// <summary>
	/// Rank and score requests share LoadScores and differ only in the two flags and the callback.
	/// Rank_Callback reads a single position, while GameEventScores_Callback caches the whole list.
	/// </summary>
	public override void RequestRank(int eventId)
	{
		ServerGameEvents.LoadScores(eventId, Rank_Callback, true, true);
	}
	
	public override void RequestGameEventScores(int eventId)
	{		
		ServerGameEvents.LoadScores(eventId, GameEventScores_Callback, false, false);
	}
	
	public override void RequestDiscounts()
	{
		ServerSmashTimeUtils.Discounts(Discounts_Callback);
	}

	public void RequestBanners()
	{
		ServerSmashTimeUtils.GetBanners(Banners_Callback);
	}

	/// <summary>
	/// On a cache miss this returns null and starts a fetch. Callers get the profile later through
	/// EventProfileLoaded, raised by AddProfile when Profiles_Callback runs.
	/// </summary>
	public override SmashTime_Profile GetProfile(string profileID)
	{
		if (_profiles.ContainsKey(profileID))
			return _profiles[profileID];
		
		RequestProfile(profileID);
		
		return null;
	}
	
	/// <summary>
	/// Returns the live cached list, or null until GameEventScores_Callback has stored a non-empty
	/// response for this event.
	/// </summary>
	public override List<GameEventScore> GetGameEventScores(int eventId)
	{
		if (_gameEventScores.ContainsKey(eventId))
			return _gameEventScores[eventId];
		
		return null;
	}
	
	/// <summary>
	/// Inserts or replaces the profile by ID. EventUserProfileLoaded fires only when the argument
	/// == PlayerData.UserProfile.
	/// </summary>
	public void AddProfile(SmashTime_Profile profile)
	{
		if (_profiles.ContainsKey(profile.ID))
			_profiles[profile.ID] = profile;
		else
			_profiles.Add(profile.ID, profile);
		
		EventProfileLoaded(profile);
		
		if (profile == PlayerData.UserProfile)
			EventUserProfileLoaded(profile);
	}
	
	/// <summary>
	/// Builds one snapshot of the local player for the server: profile fields, one score per played
	/// level and every unlocked hero with its skins. It sends the snapshot in a single Sync call,
	/// and SyncProfile_Callback writes the server's answer back locally.
	/// </summary>
	public void SyncPlayerData()
	{
		if (PlayerData.UserProfile == null) 
			return;
		
		AddProfile((SmashTime_Profile)PlayerData.UserProfile);
		
		// Score
		
		SmashTime_Profile profileSave = (SmashTime_Profile)PlayerData.UserProfile;
		
		BScores scoresSave = new BScores();
		
		List<BPlayerScore> pointsList = new List<BPlayerScore>();
		List<BHero> heroServerSave = new List<BHero>();
		
		BPlayerProfile player = new BPlayerProfile();
		player.playerID = profileSave.ID;
		player.playerName = profileSave.Name;
		player.playerGender = profileSave.Gender;
		player.playerBirthday = profileSave.Birthday;
		player.playerFaceURL = profileSave.ImageURL;
		// OR-ing the two sources means a true flag from either the profile or PlayerData is sent.
		// A sync from here can set these flags but never clear them.
		player.facebookLike = profileSave.FacebookLike || PlayerData.FacebookLike;
		player.twitterFollow = profileSave.TwitterFollow || PlayerData.TwitterFollow;
		player.email = profileSave.Email;
		player.maxLevel = PlayerData.MaxLevel;
		
		// Covers level slots 0 through 90 inclusive, 91 in all. Levels whose stored score is
		// negative are left out of the upload.
		for (int i = 0; i <= 90; ++i)
		{
			if (PlayerData.GetScore(i) < 0)
				continue;
				
			BPlayerScore point = new BPlayerScore();
			// This table name must keep the "Level N" form, because the callbacks recover N with
			// Split(' ')[1]. For example, "Level 12" gives 12.
			point.table = "Level " + i.ToString();
			point.playerid = PlayerData.UserProfile.ID;
			point.points = PlayerData.GetScore(i);
			point.stars = PlayerData.GetStars(i);
			point.hero = PlayerData.GetScoreHero(i);
			point.version = 2;
			
			pointsList.Add(point);
		}
		
		scoresSave.player = player;
		scoresSave.scores = pointsList;
		scoresSave.scores_version = 2;

		//Hero
		int countHeroes = System.Enum.GetNames(typeof(EHERO_TYPE)).Length;
		for (int i = 0; i < countHeroes; ++i)
		{
			EHERO_TYPE type = (EHERO_TYPE)i;
			if (!PlayerData.HeroUnlocked(type)) continue;
			
			BHero heroSave = new BHero();
			heroSave.playerID = player.playerID;
			heroSave.type = i;
			heroSave.level = PlayerData.GetHeroLevel(type);
			heroSave.skins = new List<int>();

			int countSkins = 0;
			// Hero types not listed keep countSkins at 0, so none of their skins are uploaded.
			switch (type)
			{
			case EHERO_TYPE.AGNES :countSkins = System.Enum.GetNames(typeof(EAGNES_SKIN_TYPE)).Length; break;
			case EHERO_TYPE.ANIKI_BOBO: countSkins = System.Enum.GetNames(typeof(EANIKI_BOBO_SKIN_TYPE)).Length; break;
			case EHERO_TYPE.CATRINA: countSkins = System.Enum.GetNames(typeof(ECATRINA_SKIN_TYPE)).Length; break;
			case EHERO_TYPE.HAKA: countSkins = System.Enum.GetNames(typeof(EHAKA_SKIN_TYPE)).Length; break;
			case EHERO_TYPE.HOGAR: countSkins = System.Enum.GetNames(typeof(EHOGAR_SKIN_TYPE)).Length; break;
			case EHERO_TYPE.SEBASTIAN: countSkins = System.Enum.GetNames(typeof(ESEBASTIAN_SKIN_TYPE)).Length; break;
			case EHERO_TYPE.TUCCA: countSkins = System.Enum.GetNames(typeof(ETUCCA_SKIN_TYPE)).Length; break;
			case EHERO_TYPE.ZOE: countSkins = System.Enum.GetNames(typeof(EZOE_SKIN_TYPE)).Length; break;
			default: break;
			}
			
			// Index 0 is never sent; SyncProfile_Callback unlocks skin 0 itself for each returned
			// hero. A skin enum with four names gives j = 1, 2, 3.
			for(int j = 1; j < countSkins; ++j)
			{
				if (PlayerData.GetUnlockedSkin(type, j))
					heroSave.skins.Add(j);
			}
			
			heroServerSave.Add(heroSave);
		}
		
		//Synch
		
		ServerPlayerProfiles.Sync(scoresSave, heroServerSave, SyncProfile_Callback);
	}
	
	public override void DownloadImage(Profile profile)
	{
		StartCoroutine(DownloadTexture(profile));
	}
	
	/// <summary>
	/// A negative score is clamped to 0 before storing. The score, stars and hero are then read
	/// back from PlayerData, so the cache and the upload use what PlayerData kept rather than the
	/// raw arguments.
	/// </summary>
	public override void SaveScore(int levelID, int score, int stars, EHERO_TYPE hero)
	{
		string levelTable = "Level " + levelID;
		score = score < 0 ? 0 : score;
		
		PlayerData.SetScore(levelID, score, stars, hero);
		score = PlayerData.GetScore(levelID);
		hero = PlayerData.GetScoreHero(levelID);
		stars = PlayerData.GetStars(levelID);
		
		// The leaderboard entry is created even without a user, so later lookups and
		// Scores_Callback find it.
		if (!_leaderboards.ContainsKey(levelTable))
			_leaderboards.Add(levelTable, new Leaderboard(levelTable));
		
		if (PlayerData.UserProfile == null) 
			return;
			
		// Updates only the current user's row in the local board. The server's reply then rebuilds
		// the whole board in Scores_Callback.
		if (_leaderboards[levelTable].Scores.ContainsKey(PlayerData.UserProfile.ID))
		{
			_leaderboards[levelTable].Scores[PlayerData.UserProfile.ID] = score;
			_leaderboards[levelTable].Heroes[PlayerData.UserProfile.ID] = hero;
		}
		else
		{
			_leaderboards[levelTable].Scores.Add(PlayerData.UserProfile.ID, score);
			_leaderboards[levelTable].Heroes.Add(PlayerData.UserProfile.ID, hero);
		}
		
		SmashTime_Profile profile = (SmashTime_Profile)PlayerData.UserProfile;
		BPlayerProfile player = new BPlayerProfile();
		
		player.playerID = profile.ID;
		player.playerName = profile.Name;
		player.playerGender = profile.Gender;
		player.playerBirthday = profile.Birthday;
		player.playerFaceURL = profile.ImageURL;
		player.email = profile.Email;
		player.maxLevel = PlayerData.MaxLevel;
		
		BPlayerScore playerScore = new BPlayerScore();
		
		playerScore.table = levelTable;
		playerScore.playerid = profile.ID;
		playerScore.player = player;
		playerScore.points = score;
		playerScore.stars = stars;
		// The friends list goes with the score, as in GetLeaderboardSync.
		playerScore.friendslist = profile.Friends;
		playerScore.hero = hero;
		playerScore.version = 2;
		
		ServerLeaderboards.Save(playerScore, Scores_Callback);
	}
	
	/// <summary>
	/// Clamps the score the same way as SaveScore and records it with the hero currently selected.
	/// The reply refreshes the cached scores for that event through GameEventScores_Callback.
	/// </summary>
	public override void SaveEventScore(int eventId, int score)
	{
		score = score < 0 ? 0 : score;
		ServerGameEvents.SingleSave(eventId, score, PlayerData.CurrentHero, GameEventScores_Callback);
	}

	public override void CollectPrize(int eventId)
	{
		if (PlayerData.UserProfile == null)
			return;
		ServerGameEvents.Collect(eventId, CollectPrize_Callback);
	}

	/// <summary>
	/// Never returns null; an empty board is created on the first lookup for a level.
	/// </summary>
	public override Leaderboard GetLeaderboard(int levelID)
	{
		string levelTable = "Level " + levelID;
		if (!_leaderboards.ContainsKey(levelTable))
			_leaderboards.Add(levelTable, new Leaderboard(levelTable));
		
		return _leaderboards[levelTable];
	}
	
	/// <summary>
	/// Returns the cached board at once and, when a user exists, asks the server for up to 10
	/// entries for this table. The fresh data arrives later through Scores_Callback and
	/// EventLeaderboardLoaded. The GetLeaderboard call below creates the entry that the callback
	/// indexes without checking.
	/// </summary>
	public override Leaderboard GetLeaderboardSync(int levelID)
	{
		string levelTable = "Level " + levelID;
		
		if (PlayerData.UserProfile != null)
		{
			BLeaderboardOptions options = new BLeaderboardOptions();
			
			options.perpage = 10;
			options.playerid = PlayerData.UserProfile.ID;
			options.table = levelTable;
			options.friendslist = PlayerData.UserProfile.Friends;
			options.version = 2;
			
			ServerLeaderboards.List(options, Scores_Callback);
		}
		
		return GetLeaderboard(levelID);
	}
	
	private void UpdateGameEvents()
	{
		if (PlayerData.UserProfile == null)
			return;
		
		RequestGameEvents();
	}
		
	public override void ValidateCode(string code)
	{
		ServerCodes.Validate(code, ValidateCode_Callback);
	}
	
	/// <summary>
	/// Polls every frame while the device has no network, then downloads the profile image. It
	/// crops the centred square and sets it on the profile. For a 200x100 source, size = 100, x =
	/// 50 and y = 0.
	/// </summary>
	private IEnumerator DownloadTexture(Profile profile)
	{
		while(Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return null;
		}

		WWW www = new WWW(profile.GetImageUrl());
		
		yield return www;
		
		Texture2D source = www.error == null ? www.texture : null;
		if (www.error != null)
		{
			Debug.Log("Download image error: " + www.error + "  " + profile.GetImageUrl());
		}
		else if (source != null)
		{
			int size = Mathf.Min(source.width, source.height);
			int x = source.width / 2 - size / 2;
			int y = source.height / 2 - size / 2;
			
			// The 1x1 texture is resized to size x size before the cropped pixels are copied in.
			// The source is then destroyed, so only the square copy stays in memory.
			Texture2D texTmp = new Texture2D(1, 1);
			Color[] colors = source.GetPixels(x, y, size, size);
			texTmp.Resize(size, size, TextureFormat.RGBA32, false);
			texTmp.SetPixels(colors);
			texTmp.Apply();
			Destroy(source);
			
			profile.Image = texTmp;
			profile.UpdateImages();
			
			SendDownloadedTextureEvent(profile.ID);
		}
		
		www.Dispose();
	}
	
	/// <summary>
	/// Loads an image from url into a tk2d sprite, either stretching the whole texture or keeping
	/// the sprite's clip rectangle. On success it raises the downloaded-texture event with the url
	/// as its name.
	/// </summary>
	private IEnumerator DownloadTexture(string url, tk2dBaseSprite container, bool keepClipping = false)
	{
		// Casting to object skips Unity's overloaded null test. That way a sprite that has been
		// destroyed still has its earlier download disposed and removed, before the Unity null
		// check below stops the coroutine.
		if ((object)container != null && _spriteDownloads.ContainsKey(container))
		{
			if (_spriteDownloads[container] != null)
				_spriteDownloads[container].Dispose();
			
			_spriteDownloads.Remove(container);
		}
			
		if (container == null)
		{
			Debug.LogWarning("No container given");
			yield break;
		}
		
		while(Application.internetReachability == NetworkReachability.NotReachable)
			yield return null;
		
		WWW www = new WWW(url);
		
		// Registered only after waiting for the network, so a later call for the same sprite can
		// find and dispose this request.
		_spriteDownloads.Add(container, www);
		
		yield return www;
		
		try
		{
			Texture2D source = www.error == null ? www.texture : null;
			if (www.error != null)
			{
				Debug.Log("Download image error: " + www.error + "  " + url);
			}
			else if (source != null)
			{
				// Keeps the image's aspect ratio on the x axis. A 400x200 texture gives a scale of
				// (2, 1).
				float sizeRatio = (float)source.width / (float)source.height;
				
				if (!keepClipping)
				{
					container.scale = new Vector3(sizeRatio, 1f);
					
					TextureIntoSprite(source, container);
				}
				else
				{
					container.scale = new Vector3(1f, 1f);
					
					// With keepClipping, the sprite's own ClipRect becomes the UV rectangle, so
					// only that part of the texture shows. Without a clipped sprite component it
					// falls back to the full texture.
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
				
				SendDownloadedTextureEvent(url);
				
				// The sprite's entry is dropped and the request disposed on the success path.
				_spriteDownloads.Remove(container);
				
				www.Dispose();
			}
		}
		catch (System.Exception)
		{
		    SendErrorTextureEvent();
		}
	}
	
	/// <summary>
	/// The unit rectangle maps the whole texture onto the quad.
	/// </summary>
	private void TextureIntoSprite(Texture2D texture, tk2dBaseSprite sprite)
	{
		TextureIntoSprite(texture, sprite, new Rect(0f, 0f, 1f, 1f));
	}
	
	/// <summary>
	/// Rewrites the four UVs of a quad mesh to cover clipRect, in normalised texture space, and
	/// puts the texture on the sprite's material. It does nothing without a MeshFilter, when the
	/// mesh is not exactly four vertices, or when the texture is at most one pixel wide.
	/// </summary>
	private void TextureIntoSprite (Texture2D texture, tk2dBaseSprite sprite, Rect clipRect)
	{
		if (texture == null || sprite == null || sprite.GetComponent<MeshFilter>() == null)
			return;
		
		Mesh mesh = sprite.GetComponent<MeshFilter>().mesh;
		
		if (texture.width <= 1 || mesh.uv.Length != 4)
			return;

		// The order is (x,y), (x+w,y), (x,y+h), (x+w,y+h) and must match the quad's vertex order.
		// A clipRect of (0.25, 0, 0.5, 1) shows the middle half horizontally.
		mesh.uv = new Vector2[4]
			{
				new Vector2(clipRect.x, clipRect.y),
				new Vector2(clipRect.x + clipRect.width, clipRect.y),
				new Vector2(clipRect.x, clipRect.height + clipRect.y),
				new Vector2(clipRect.x + clipRect.width, clipRect.height + clipRect.y),
			};
		
		sprite.GetComponent<Renderer>().material.mainTexture = texture;
		sprite.MakePixelPerfect();
	}
	
	#region Callbacks
	
	/// <summary>
	/// Rebuilds the board named id from the server list, copies the current user's own row back
	/// into PlayerData, and requests profiles not yet cached. It then raises
	/// EventLeaderboardLoaded.
	/// </summary>
	private void Scores_Callback(List<BPlayerScore> scores, string id, BResponse response)
	{
		scores = scores ?? new List<BPlayerScore>();

		if (!response.success || scores == null)
		{
			Debug.Log("Scores error: " + response.errorcode + " -- " + response.errormessage);
			return;
		}
		
		_leaderboards[id].Scores.Clear();
		_leaderboards[id].Heroes.Clear();
		
		List<string> toDownloadProfiles = new List<string>();
		
		for (int i = 0; i < scores.Count; ++i)
		{
			BPlayerScore score = scores[i];
			
			if (!_profiles.ContainsKey(score.playerid))
			{
				toDownloadProfiles.Add(score.playerid);
			}
			
			_leaderboards[id].Scores.Add(score.playerid, (int)score.points);
			_leaderboards[id].Heroes.Add(score.playerid, score.hero);
			
			if (score.playerid.Equals(PlayerData.UserProfile.ID))
			{
				// The level number is parsed from the table name. For example, "Level 7" gives 7.
				string[] data = score.table.Split(' ');
				int level = int.Parse(data[1]);
				PlayerData.SetScore(level, (int)score.points, score.stars, score.hero);
			}
		}
		
		// RequestProfiles returns early when every player's profile is already cached.
		RequestProfiles(toDownloadProfiles.ToArray());
		EventLeaderboardLoaded(_leaderboards[id]);
	}
	
	/// <summary>
	/// Merges the server's copy of the player into local state: per-level scores and leaderboards,
	/// profile flags, max level, unlocked levels, hero levels, skins and the matching achievements.
	/// It then raises EventPlayerSynched and chains the follow-up requests.
	/// </summary>
	private void SyncProfile_Callback(BPlayerProfile profile, List<BMessage> message, List<BPlayerScore> scores, List<BHero> heroes, BResponse response)
	{
		scores = scores ?? new List<BPlayerScore>();
		
		if (!response.success)
		{
			Debug.Log("SyncProfile error: " + response.errorcode + " -- " + response.errormessage);
			return;
		}
		
		for (int i = 0; i < scores.Count; ++i)
		{
			BPlayerScore score = scores[i];
			
			string[] data = score.table.Split(' ');
			int level = int.Parse(data[1]);
			PlayerData.SetScore(level, (int)score.points, score.stars, score.hero);
			
			if (!_leaderboards.ContainsKey(score.table))
				_leaderboards.Add(score.table, new Leaderboard(score.table));
			
			// The indexer inserts or overwrites the user's row, so tables new to the cache need no
			// separate Add.
			_leaderboards[score.table].Scores[PlayerData.UserProfile.ID] = (int)score.points;
			_leaderboards[score.table].Heroes[PlayerData.UserProfile.ID] = score.hero;
			EventLeaderboardLoaded(_leaderboards[score.table]);
		}
		
		PlayerData.UserProfile.SyncData(profile.maxLevel, profile.facebookLike, profile.twitterFollow, profile.creationDate, profile.lastLogin);
		
		// Keeps the higher of the local and server max level, then unlocks every level from 1 up
		// to it.
		PlayerData.MaxLevel = Mathf.Max(PlayerData.MaxLevel, profile.maxLevel);
		for (int i = 1; i <= PlayerData.MaxLevel; ++i)
		{
			PlayerData.UnlockLevel(i);
		}
		
		// Hero
		for (int i = 0; i < heroes.Count; ++i)
		{
			PlayerData.SetUnlockedSkin((EHERO_TYPE)heroes[i].type, 0);
			PlayerData.SetHeroLevel((EHERO_TYPE)heroes[i].type, heroes[i].level);
			
			for (int j = 0; j < heroes[i].skins.Count; ++j)
			{
				PlayerData.SetUnlockedSkin((EHERO_TYPE)heroes[i].type, heroes[i].skins[j]);
				// Each synced skin also completes its unlock achievement, found through the hero
				// and skin lookup table, by setting its value to the goal and saving it.
				int idAchievement = HeroData.HERO_ACHIEVMENT_UNLOCK[(EHERO_TYPE)heroes[i].type][heroes[i].skins[j]];
				GameAchievement achievementUnlocked = AchievementsManager.Instance.GetAchievment(idAchievement);
				achievementUnlocked.CurrentValue = achievementUnlocked.Goal;
				achievementUnlocked.SaveData();
			}
		}
		
		EventPlayerSynched();
		
		// Loads heroes for every friend plus the user in one request.
		List<string> ids = new List<string>(PlayerData.UserProfile.Friends);
		ids.Add(PlayerData.UserProfile.ID);
		RequestHeroes(ids.ToArray());
		RequestLevelFriends();
		
		//Events
		RequestGameEvents();
		RequestBanners();
	}
	
	private void Profiles_Callback(List<BPlayerProfile> profiles, BResponse response)
	{
		if (!response.success)
		{
			Debug.Log("RequestProfile error: " + response.errorcode + " -- " + response.errormessage);
			return;
		}
		
		for (int i = 0; i < profiles.Count; ++i)
		{
			AddProfile(new SmashTime_Profile(profiles[i]));
		}
	}
	
	/// <summary>
	/// For each game variable, compares the value stored for the current store with the local
	/// version, one dot-separated part at a time. If the server version is higher, it shows an
	/// update notification whose button opens that store's page. A variable named "ShutDown" quits
	/// the app.
	/// </summary>
	protected override void GameVars_Callback(List<GameVar> gameVars, BResponse response)
	{
		if (!response.success)
		{
			Debug.Log("GameVars error: " + response.errorcode + " -- " + response.errormessage);
			return;
		}
		
		for (int i = 0; i < gameVars.Count; ++i)
		{
			GameVar gameVar = gameVars[i];
			
			// In the editor, one fixed store's entry is also accepted, so the check runs without a
			// device store.
			if (gameVar.name.Equals(StorePlugin.CurrentStore_Name) || (Application.isEditor && gameVar.name == StorePlugin.STORE_NAMES[ESTORE.GOOGLE_PLAY]))
			{
				string[] gameVersionSplit = PlayerData.GameVersion.Split('.');
				string[] gameVarSplit = gameVar.value.Split('.');
				
				// Only the parts both strings have are compared. "1.4.2" against "1.10.0" updates
				// because 4 < 10, while "1.4" against "1.4.1" does not.
				int length = Mathf.Min(gameVersionSplit.Length, gameVarSplit.Length);
				bool update = false;
				
				for (int j = 0; j < length; ++j)
				{
					if (int.Parse(gameVersionSplit[j]) < int.Parse(gameVarSplit[j]))
					{
						update = true;
						break;
					}
					else if (int.Parse(gameVersionSplit[j]) > int.Parse(gameVarSplit[j]))
					{
						break;
					}
				}
				
				if (!update)
					continue;
				
				MainNotification.Instance.ActivateTextNotification(16, 10, false, true, 20014, 10035, () => {
					// Each store case opens its own page, and one store case opens nothing.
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
						Application.OpenURL("http://games-store.example/app/market/smashtime/10/9151350/Smash+Time");
						break;
						
					case ESTORE.PLAYPHONE:
						Application.OpenURL("http://getgames.info/permissions/?sid=dev&sid2=smashtime&da=304&p=4&jump_to=gamedetails&id=12329");
						break;
					}
				}, false, -1, null, gameVar.value, gameVar.name);
			}
			else if (gameVar.name.Equals("ShutDown"))
			{
				Application.Quit();
			}
		}
	}
	
	/// <summary>
	/// Logs a failure but still replaces the cache with the received list and raises
	/// EventMessagesLoaded.
	/// </summary>
	private void Message_Callback(List<BMessage> messages, BResponse response)
	{
		if (!response.success)
		{
			Debug.Log("RequestMessages error: " + response.errorcode + " -- " + response.errormessage);
		}
		
		_messages.Clear();
		
		for(int i = 0; i < messages.Count; ++i)
		{
			_messages.Add(new Message(messages[i]));
		}
		
		EventMessagesLoaded();
	}
	
	/// <summary>
	/// Replaces the cached heroes with the response and raises EventHeroesLoaded, after logging any
	/// failure.
	/// </summary>
	protected override void Heroes_Callback(List<BHero> heroes, BResponse response)
	{
		if (!response.success)
		{
			Debug.Log("RequestHeroes error: " + response.errorcode + " -- " + response.errormessage);
		}
		
		_heroes.Clear();
		
		for(int i = 0; i < heroes.Count; ++i)
		{
			_heroes.Add(new HeroServerData(heroes[i]));
		}
		
		EventHeroesLoaded();
	}
	
	private void SyncHeroesServer_Callback(BResponse response)
	{
		if (!response.success)
		{
			Debug.Log("SyncHeroes error: " + response.errorcode + " -- " + response.errormessage);
		}
	}
	
	/// <summary>
	/// On failure the old cache is kept and EventGameEventsError is raised. On success the list is
	/// rebuilt and sorted by descending PriorityOrder, so a priority of 5 comes before 2.
	/// </summary>
	private void GameEvents_Callback(List<BGameEvent> gameEvents, BResponse response)
	{
		if (!response.success)
		{
			Debug.Log("Events error: " + response.errorcode + " -- " + response.errormessage);
			EventGameEventsError();
			return;
		}
		
		_gameEvents.Clear();		
		for(int i = 0; i < gameEvents.Count; ++i)
		{
			_gameEvents.Add(new GameEvent(gameEvents[i]));
		}
		_gameEvents.Sort((x, y) => y.PriorityOrder.CompareTo(x.PriorityOrder));

		EventGameEventsLoaded();
	}

	private void GameEventScores_Callback(List<BGameEventScore> gameEventScores, BResponse response)
	{
		if (!response.success || gameEventScores == null)
		{
			Debug.Log("Events error: " + response.errorcode + " -- " + response.errormessage);
			EventGameEventScoresError();
			return;
		}
		
		// An empty reply raises the loaded event without touching the cache, since no event ID can
		// be read from it.
		if (gameEventScores.Count == 0)
		{
			EventGameEventScoresLoaded();
			return;
		}
		
		int id = gameEventScores[0].eventID;
		
		if (!_gameEventScores.ContainsKey(id))
			_gameEventScores.Add(id, new List<GameEventScore>());

		_gameEventScores[id].Clear();
		for(int i = 0; i < gameEventScores.Count; ++i)
		{
			// Positions come from the response order: the first entry is 1, the second 2, and so
			// on.
			_gameEventScores[id].Add(new GameEventScore(gameEventScores[i], i + 1));
		}
		
		EventGameEventScoresLoaded();
	}

	/// <summary>
	/// Replaces the ended-event cache with the response and raises EventEndedEventsLoaded, after
	/// logging any failure.
	/// </summary>
	private void EndedEvents_Callback(List<BGameEvent> endedEvents, BResponse response)
	{
		if (!response.success)
		{
			Debug.Log("Events error: " + response.errorcode + " -- " + response.errormessage);
		}
		
		_endedEvents.Clear();		
		for(int i = 0; i < endedEvents.Count; ++i)
		{
			_endedEvents.Add(new GameEvent(endedEvents[i]));
		}

		EventEndedEventsLoaded();
	}
	
	/// <summary>
	/// With no rows, subscribers receive event ID -1 and a blank score with position -1. Otherwise
	/// the position comes from the response JSON under _RANK_KEY rather than from the row.
	/// </summary>
	private void Rank_Callback(List<BGameEventScore> ranks, BResponse response)
	{
		if (!response.success)
		{
			Debug.Log("Events error: " + response.errorcode + " -- " + response.errormessage);
		}
		
		if (ranks.Count == 0)
		{
			EventRankLoaded(-1, new GameEventScore(new BGameEventScore(), -1));
			return;
		}
				
		EventRankLoaded(ranks[0].eventID, new GameEventScore(ranks[0], int.Parse(response.json[_RANK_KEY].ToString())));
	}

	/// <summary>
	/// The event ID comes from the first returned score, or -1 when there is none, and is passed
	/// along with the success flag.
	/// </summary>
	private void CollectPrize_Callback(List<BGameEventScore> scores, BResponse response)
	{
		if (!response.success)
		{
			Debug.Log("Collect error: " + response.errorcode + " -- " + response.errormessage);
		}

		int id = scores.Count > 0 ? scores[0].eventID : -1;
		EventPrizeCollected(response.success, id);
	}

	/// <summary>
	/// Forwards the code's error code, reward type, quantity and image URL to EventCodeValidated,
	/// after logging any failure.
	/// </summary>
	private void ValidateCode_Callback(BCode code, BResponse response)
	{
		if (!response.success)
		{
			Debug.Log("Code error: " + response.errorcode + " -- " + response.errormessage);
		}

		EventCodeValidated(code.errorCode, code.rewardType, code.rewardQuantity, code.imgUrl);
	}

	/// <summary>
	/// The previous discount links are kept when the request fails; otherwise the cache is replaced
	/// and EventDiscountsLoaded is raised.
	/// </summary>
	private void Discounts_Callback(List<KeyValuePair<string, string>> urlList, bool success)
	{
		if (!success)
		{
			Debug.Log("Error getting discount urls!");
			return;
		}

		_discountLinks = urlList;

		EventDiscountsLoaded();
	}

	/// <summary>
	/// Like Discounts_Callback, but for banners: a failed request leaves _bannerLinks as it was.
	/// </summary>
	private void Banners_Callback(List<KeyValuePair<string, string>> urlList, bool success)
	{
		if (!success)
		{
			Debug.Log("Error getting banner urls!");
			return;
		}
		_bannerLinks = urlList;

		EventBannersLoaded();
	}
	#endregion
	
	/// <summary>
	/// Raises EventDownloadedTexture with the profile ID or the URL as the texture name, depending
	/// on which download finished.
	/// </summary>
	protected void SendDownloadedTextureEvent (string textureName)
	{
		EventDownloadedTexture(textureName);
	}
	protected void SendErrorTextureEvent ()
	{
		EventErrorTexture();
	}
	
	/// <summary>
	/// The private Server properties read these fields, so every request method in this class
	/// depends on this running first. All the service objects are created before the base
	/// initialization is called.
	/// </summary>
	protected override void InitializeServer(string publickey, string privatekey, string apiurl)
	{
		_serverSmashTimeUtils = new BSmashTimeUtils();
		_serverLeaderboards = new BLeaderboards();
		_serverPlayerProfiles = new BPlayerProfiles();
		_serverMessages = new BMessages();
		_serverHeroes = new PHeroes();
		_serverGameEvents = new BGameEvents();
		_serverCodes = new BCodes();
		
		base.InitializeServer(publickey, privatekey, apiurl);
	}
}
