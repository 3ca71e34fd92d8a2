/*
 * Drives the world map screen: a KineticSlider moves the main camera sideways, and the map prefabs
 * around the camera are loaded in and destroyed as it moves. It also places the player, friend or
 * NPC faces on level markers, plays a first-visit intro, and picks at most one popup (daily
 * reward, arena tutorial or rate prompt) each time the menu is enabled. Setup is split across
 * Awake, Awake_Coroutine, Start_Coroutine and OnEnable_Coroutine, and the AwakeLoaded, StartLoaded
 * and OnEnableLoaded flags record each stage. OnEnable does nothing until AwakeLoaded is set, and
 * Update does nothing until StartLoaded is set and the Loader has finished. Most methods share
 * _activeMaps (one slot per map prefab, null when not instantiated), _currentMap and the Levels
 * marker array.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Registers itself with the Loader as an ILoadable when a loading pass is running, otherwise it
/// starts its own Awake_Coroutine.
/// </summary>
public class MapMenu : KineticSlider, ILoadable
{
    // VARIABLES
    // ==========================================================================
    // CONSTANT MEMBER VARIABLES
    public const int ARENA_LEVEL_UNLOCK = 5;
    /// <summary>
    /// CheckLevelButtons shows the ad coins button once PlayerData.MaxLevel reaches this value, and
    /// the arena button once it reaches ARENA_LEVEL_UNLOCK.
    /// </summary>
    public const int AD_COINS_LEVEL_UNLOCK = 4;
    /// <summary>
    /// Timings in seconds used by IntroAnimation; with the fixed waits it adds, the intro runs
    /// about ten seconds after loading ends.
    /// </summary>
    private const float _CAM_ANIMATION_DELAY = .5f;
    private const float _CAM_ANIMATION_TIME = 6f;
    private const float _CAM_ANIMATION_X = 4f;
    private const float _LOGO_ANIMATION_DELAY = 1f;
    private const float _LOGO_INITIAL_SCALE = .2f;
    private const float _MENU_ACTIVATION_DELAY = 2f;
    private const float _INTRO_DELAY = 2f;
    /// <summary>
    /// Size of the streamed window around _currentMap: 4 / 2 is integer division, so the window is
    /// [current - 2, current + 2), four maps wide.
    /// </summary>
    private const int _MAX_VISIBLE_MAPS = 4;
    /// <summary>
    /// World units of camera x per map; Update turns the camera position into a map index by
    /// dividing by this.
    /// </summary>
    private const float _MAP_GAP = 15f;
    /// <summary>
    /// Used both as levels per map when Awake computes the starting map, and as the number of maps
    /// (indices 0 to 6) built on the first visit.
    /// </summary>
    private const int _MAP_LEVELS = 7;
    private const int _INTRO_ZONES = 7;
    /// <summary>
    /// Resources paths indexed by map number; the last path segment of each entry is also the
    /// collection name passed to BundleLoader.
    /// </summary>
    private readonly string[] _MAPS_PATHS = {
    "RuntimePrefabs/Maps/0Map_General",
    "RuntimePrefabs/Maps/1Map_GreenField",
    "RuntimePrefabs/Maps/2Map_GreenField",
    "RuntimePrefabs/Maps/3Map_Desert",
    "RuntimePrefabs/Maps/4Map_Desert",
    "RuntimePrefabs/Maps/5Map_Forest",
    "RuntimePrefabs/Maps/6Map_Forest",
    "RuntimePrefabs/Maps/7Map_Castle",
    "RuntimePrefabs/Maps/8Map_Castle",
    "RuntimePrefabs/Maps/9Map_Jungle",
    "RuntimePrefabs/Maps/10Map_Jungle",
    "RuntimePrefabs/Maps/11Map_Villa",
    "RuntimePrefabs/Maps/12Map_Villa"
  };

    /// <summary>
    /// The discounts button only appears when the country reported by AnalyticsPlugin is in this
    /// list.
    /// </summary>
    private readonly List<string> _DISCOUNT_COUNTRIES = new List<string>() { "Portugal" };

    /// <summary>
    /// Inclusive ranges of map indices [Key, Value]; zone i is shown or hidden through
    /// sectionObjects[i] and zoneLevels[i], so both lists need at least five entries.
    /// </summary>
    private readonly List<KeyValuePair<int, int>> _MAP_ZONES = new List<KeyValuePair<int, int>>()
  {
    new KeyValuePair<int, int>( 0,  2),
    new KeyValuePair<int, int>( 3,  5),
    new KeyValuePair<int, int>( 6,  6),
    new KeyValuePair<int, int>( 7,  9),
    new KeyValuePair<int, int>(10, 12)
  };
    // CLASS MEMBER VARIABLES
    public static int InitTimestamp = 0;

    /// <summary>
    /// Time.time in seconds when InitTimestamp arrived from the server; GetCurrentTime adds the
    /// elapsed seconds to InitTimestamp.
    /// </summary>
    public static int InitTime = 0;

    /// <summary>
    /// Filled once with 30 entries by OnEnableNoEvents; an empty list means it has not been loaded
    /// yet.
    /// </summary>
    public List<LevelData> LevelsData { get; set; }

    /// <summary>
    /// 31 slots indexed by LevelNumber - 1 through SetLevel; its Length is also the clamp for face
    /// positions.
    /// </summary>
    public LevelMap[] Levels { get; private set; }

    /// <summary>
    /// Template cloned for every friend or NPC face and parented beside it.
    /// </summary>
    public UserFace friendsRef;

    public PlayerFaceMap playerFace;

    public Transform clouds;

    public GameObject arenaButton, adCoinsButton, dailyPrizeButton;

    /// <summary>
    /// True from the start of the intro camera move until the intro ends; it blocks Update and the
    /// daily reward opened from TimestampLoaded.
    /// </summary>
    public bool OnIntroAnimation { get; private set; }

    /// <summary>
    /// Checked at the end of the intro: when false, the level menu opens one frame later.
    /// </summary>
    public bool PreventLevelOpen { get; set; }

    public BigodesMap bigodes;

    public List<BossMap> bosses;

    /// <summary>
    /// Hidden during the intro and shown again when it ends.
    /// </summary>
    public GameObject[] mapButtons;

    public tk2dSprite whiteScreen;

    /// <summary>
    /// Shows the number of server game events not yet in PlayerData.EventsSeen.
    /// </summary>
    public NotificationIcon arenaIcon;

    public GameObject initialMap, adventureContinue;

    public tk2dTextMesh totalStars;

    public HeroesMenu heroesMenu;

    public GameObject discountsButton;

    public GameObject[] sectionObjects;

    public List<GameObject> zoneLevels;

    public GameObject levelsContainer;

    // CLASS ATTRIBUTES
    private int _currentMap, _leftLimit, _rightLimit;

    /// <summary>
    /// Slot 0 starts as the scene's initialMap and the other slots start null; every streaming path
    /// fills or clears slots by map index.
    /// </summary>
    private GameObject[] _activeMaps;

    /// <summary>
    /// Created on the first visit only and destroyed near the end of IntroAnimation.
    /// </summary>
    private AnimatedUI _smashLogo;

    private int _unseenEventsCount;

    /// <summary>
    /// True from Awake_Coroutine until the first OnEnable_Coroutine completes; while it is true,
    /// setup yields between steps and waits for bundle loads instead of running them in the
    /// background.
    /// </summary>
    private bool _firstEnable;

    /// <summary>
    /// NPC faces created while no user profile exists; they are destroyed once one arrives.
    /// </summary>
    private List<GameObject> _npcFaces;

    /// <summary>
    /// Stops the user-profile branch of ProfileLoaded from running again after a non-null profile
    /// has been handled.
    /// </summary>
    private bool _profileLoaded;

    /// <summary>
    /// _preventDailyReward stops TimestampLoaded from opening the daily reward when another popup
    /// was chosen; _preventRatePopup is set once the daily reward is chosen, and nothing in this
    /// class clears it.
    /// </summary>
    private bool _preventDailyReward = false, _preventRatePopup = false;

    #region getters & setters
    public bool AwakeLoaded { get; private set; }

    public bool OnEnableLoaded { get; private set; }

    public bool StartLoaded { get; private set; }
    #endregion

    // METHODS
    // ==========================================================================
    // INITIALIZATION
    private void Awake()
    {
        LevelsData = new List<LevelData>();
        _npcFaces = new List<GameObject>();
        _activeMaps = new GameObject[_MAPS_PATHS.Length];
        _activeMaps[0] = initialMap;
        // Integer division happens before CeilToInt, so this floors: MaxLevel 15 gives 14 / 7 = 2,
        // map 2.
        _currentMap = Mathf.CeilToInt((PlayerData.MaxLevel - 1) / _MAP_LEVELS);
        _leftLimit = _currentMap;
        _rightLimit = _currentMap;
        // Fixed at 31 marker slots regardless of how many LevelMap objects exist.
        Levels = new LevelMap[31];

        // Runs setup directly when there is no Loader or it is idle; during a loading pass the
        // Loader is handed this object instead.
        if (Loader.Instance == null || !Loader.Instance.IsLoading)
            StartCoroutine(Awake_Coroutine());
        else
            Loader.Instance.AddLoadable(this);
    }

    public IEnumerator Awake_Coroutine()
    {
        yield return null; // To synchronize Map Menu Activation and Pause

        // Level 1 is unlocked on every start so a fresh player always has a playable level.
        PlayerData.UnlockLevel(1);

        base.Awake();

        // The MapProps collection load is queued on the Loader when one exists so loading waits
        // for it; otherwise it runs as a local coroutine.
        if (Loader.Instance != null)
            Loader.Instance.AddCoroutine(BundleLoader.Instance.LoadCollection("MapProps"));
        else
            StartCoroutine(BundleLoader.Instance.LoadCollection("MapProps"));

        InvertX = true;

        AwakeLoaded = true;

        _firstEnable = true;

        yield return null;
    }

    /// <summary>
    /// kineticObject must be the main camera before base Start runs, because Update, ProfileLoaded
    /// and IntroAnimation all move it.
    /// </summary>
    public IEnumerator Start_Coroutine()
    {
        kineticObject = SystemManager.Instance.mainCamera.transform;

        Start();

        yield return null;

        StartLoaded = true;

        yield return null;

        // Places the player face even with a null profile, which makes ProfileLoaded spawn NPC
        // faces instead.
        ProfileLoaded(PlayerData.UserProfile);

        yield return null;

        if (PlayerData.UserProfile == null)
            yield break;

        // Each friend profile goes through the online-face branch of ProfileLoaded, which adds a
        // face for friends with MaxLevel above 0.
        for (int i = 0; i < PlayerData.UserProfile.Friends.Count; i++)
            ProfileLoaded(ServerManager.Instance.GetProfile(PlayerData.UserProfile.Friends[i]));
    }

    private void OnEnable()
    {
        // When the first marker slot is still empty, SetLevel is called on every LevelMap under
        // levelsContainer, including inactive ones.
        if (Levels[0] == null)
        {
            LevelMap[] levels = levelsContainer.GetComponentsInChildren<LevelMap>(true);

            for (int i = 0; i < levels.Length; i++)
                levels[i].SetLevel();
        }

        // An enable before Awake_Coroutine has finished stops here; the event subscriptions and
        // OnEnableNoEvents wait for a later enable.
        if (!AwakeLoaded)
            return;

        StartCoroutine(OnEnable_Coroutine());
    }

    public IEnumerator OnEnable_Coroutine()
    {
        base.OnEnable();

        // These four subscriptions are removed again in OnDisable.
        ServerManager.EventProfileLoaded += ProfileLoaded;
        ServerManager.EventPlayerSynched += PlayerSynched;
        ServerManager.EventTimestampUpdated += TimestampLoaded;
        ServerManager.EventGameEventsLoaded += ProcessEvents;

        yield return StartCoroutine(OnEnableNoEvents());

        // Set only after OnEnableNoEvents has completed, including any bundle and levels-data
        // loads it waited for.
        OnEnableLoaded = true;

        _firstEnable = false;
    }

    /// <summary>
    /// Shared enable logic, also rerun at the end of IntroAnimation after FirstMapVisit is cleared
    /// so the normal branch runs then.
    /// </summary>
    private IEnumerator OnEnableNoEvents()
    {
        CheckLevelButtons();

        if (_firstEnable)
            yield return null;

        clouds.gameObject.SetActive(true);

        // First visit: build the first seven maps, show every zone, hide the map buttons, cover
        // the view with the white screen and start the intro instead of the usual popups.
        if (PlayerData.FirstMapVisit)
        {
            List<string> paths = new List<string>();

            for (int i = 0; i < _MAP_LEVELS; i++)
            {
                _activeMaps[i] = _activeMaps[i] ?? Instantiate(Resources.Load<GameObject>(_MAPS_PATHS[i]));
                // Only the last path segment is kept, e.g. "RuntimePrefabs/Maps/3Map_Desert" gives
                // "3Map_Desert".
                string[] decomposedPath = _MAPS_PATHS[i].Split('/');
                string pathName = decomposedPath[decomposedPath.Length - 1];

                paths.Add(pathName);
            }

            if (_firstEnable)
                yield return StartCoroutine(BundleLoader.Instance.LoadCollections("mapprops", paths.ToArray()));

            foreach (GameObject button in mapButtons)
                button.SetActive(false);

            for (int i = 0; i < _MAP_ZONES.Count; i++)
            {
                sectionObjects[i].SetActive(true);
                zoneLevels[i].SetActive(true);
            }

            whiteScreen.gameObject.SetActive(true);

            _smashLogo = Instantiate(Resources.Load<GameObject>("RuntimePrefabs/Intro/SmashTimeLogo")).GetComponent<AnimatedUI>();

            if (_firstEnable)
                yield return null;

            // Both faces start at zero scale so IntroAnimation can grow them to 1.
            playerFace.transform.localScale = Vector3.zero;

            bigodes.transform.localScale = Vector3.zero;

            if (_firstEnable)
                yield return null;

            StartCoroutine(IntroAnimation());

            // Frees memory left over from the prefab loads above.
            GC.Collect();
            Resources.UnloadUnusedAssets();
        }
        else
        {
            // Sums energy over unlocked heroes only and reports it with gem and coin stock as a
            // "stock_status" analytics event.
            int sumEnergyAvailable = 0;

            foreach (EHERO_TYPE hero in Enum.GetValues(typeof(EHERO_TYPE)))
                if (PlayerData.HeroUnlocked(hero))
                    sumEnergyAvailable += PlayerData.GetHeroEnergy(hero);

            Dictionary<string, string> attrDic = new Dictionary<string, string>();
            Dictionary<string, double> metricsDic = new Dictionary<string, double>();

            attrDic.Add("a_site", "map menu");
            metricsDic.Add("m_energy_stock", sumEnergyAvailable);
            metricsDic.Add("m_gems_stock", PlayerData.Crystals);
            metricsDic.Add("m_coins_stock", PlayerData.Coins);

            if (AnalyticsPlugin.Instance != null)
                AnalyticsPlugin.Instance.RegisterEvent("stock_status", attrDic, metricsDic);

            // _activeMaps always has one slot per path, so in practice this window is built here
            // only while the Loader is loading.
            if (_activeMaps.Length == 0 || Loader.Instance.IsLoading)
            {
                int add = 0;
                // Example: _currentMap 0 gives min -2, so add 2 and min 0, max 4, maps 0 to 3.
                // _currentMap 12 gives min 10, max 14 > 13, so add 1, max 13, min 9, maps 9 to 12.
                int min = _currentMap - Mathf.CeilToInt(_MAX_VISIBLE_MAPS / 2);

                if (min < 0)
                {
                    add = -min;
                    min = 0;
                }

                int max = _currentMap + Mathf.CeilToInt(_MAX_VISIBLE_MAPS / 2) + add;

                if (max > _activeMaps.Length)
                {
                    add = max - _activeMaps.Length;
                    max = _activeMaps.Length;
                    min = min - add < 0 ? 0 : min - add;
                }

                List<string> paths = new List<string>();

                for (int map = min; map < max; ++map)
                {
                    // The limits only widen; they record the furthest maps loaded so far.
                    _leftLimit = map < _leftLimit ? map : _leftLimit;

                    _rightLimit = map > _rightLimit ? map : _rightLimit;

                    string[] decomposedPath = _MAPS_PATHS[map].Split('/');
                    string pathName = decomposedPath[decomposedPath.Length - 1];

                    _activeMaps[map] = _activeMaps[map] ?? Instantiate(Resources.Load<GameObject>(_MAPS_PATHS[map]));

                    paths.Add(pathName);

                    // Shows the one zone whose inclusive range contains this map.
                    for (int i = 0; i < _MAP_ZONES.Count; i++)
                        if (_MAP_ZONES[i].Key <= map && _MAP_ZONES[i].Value >= map)
                        {
                            sectionObjects[i].SetActive(true);
                            zoneLevels[i].SetActive(true);
                            break;
                        }

                    if (_firstEnable)
                        yield return null;
                }

                // On the first enable the bundles must finish before continuing; later enables let
                // them load in the background.
                if (_firstEnable)
                    yield return StartCoroutine(BundleLoader.Instance.LoadCollections("mapprops", paths.ToArray()));
                else
                    StartCoroutine(BundleLoader.Instance.LoadCollections("mapprops", paths.ToArray()));

                // The scene's initial map is dropped when the window does not reach map 0.
                if (min > 0 && _activeMaps[0] != null)
                {
                    Destroy(_activeMaps[0].gameObject);

                    _activeMaps[0] = null;
                }
            }

            if (_firstEnable)
                yield return null;

            if (playerFace.MoveFlag || PlayerData.MoveFace)
            {
                // The face only walks to a new level after the first enable and when no tutorial
                // is showing.
                if (!_firstEnable && !PlayerData.ShowTutorial)
                    playerFace.MoveFace();
            }

            if (_firstEnable)
                yield return null;

            if (ServerManager.Instance == null)
            {
                // With no ServerManager yet, the timestamp request is deferred by one frame.
                SystemManager.Instance.NextFramesExecution(1, () =>
                {
                    ServerManager.Instance.UpdateCurrentTimestamp();
                });
            }
            else
                ServerManager.Instance.UpdateCurrentTimestamp();

            // With a profile the unseen event count is recomputed now; otherwise the icon shows
            // the last computed count.
            if (PlayerData.UserProfile != null)
            {
                ProcessEvents();

                if (_firstEnable)
                    yield return null;
            }
            else
            {
                arenaIcon.gameObject.SetActive(_unseenEventsCount > 0);
                arenaIcon.SetText(_unseenEventsCount.ToString());
            }

            discountsButton.SetActive(Application.internetReachability != NetworkReachability.NotReachable && AnalyticsPlugin.Instance != null && _DISCOUNT_COUNTRIES.Contains(AnalyticsPlugin.Instance.Country));
        }

        if (LevelsData.Count == 0)
        {
            // Levels data is loaded once per component; each of the 30 levels takes the common
            // entry when its levelName is non-empty, else the A or B variant chosen by ABValue
            // (below 1 selects A).
            yield return StartCoroutine(BundleLoader.Instance.LoadLevelsInfo());

            try
            {
                LevelsData levelDataFile = Resources.Load<LevelsData>("RuntimePrefabs/GameData/LevelsData");

                for (int i = 1; i <= 30; i++)
                {
                    if (levelDataFile.commonLevelsData[i - 1].levelName != string.Empty)
                        LevelsData.Add(levelDataFile.commonLevelsData[i - 1]);
                    else
                        LevelsData.Add(PlayerData.ABValue < 1 ? levelDataFile.aLevelsData[i - 1] : levelDataFile.bLevelsData[i - 1]);
                }
            }
            catch (NullReferenceException)
            {
                // A missing asset or a null list only logs this warning; any entries already added
                // stay in LevelsData.
                Debug.LogWarning("RuntimePrefabs/GameData/LevelsData not found or levelsData list is empty");
            }
        }

        if (!_firstEnable)
            yield return null;

        // Only one popup is chosen per enable, in this priority: daily reward, arena tutorial,
        // rate prompt.
        if (!PlayerData.FirstMapVisit)
        {
            int currentTime = GetCurrentTime();

            // GetCurrentTime returns -1 until the server timestamp has arrived, so no reward is
            // offered before then.
            if (currentTime > -1 && currentTime > PlayerData.NextReward_Timestamp && PlayerData.DailyRewards < DailyRewardMenu.NumRewards)
            {
                _preventDailyReward = false;

                // While loading, the reward menu waits for EventLoadingComplete; that handler
                // stays subscribed until OnDisable removes it.
                if (Loader.Instance != null && Loader.Instance.IsLoading)
                    Loader.EventLoadingComplete += DailyRewardLoadingCallback;
                else
                    MenuManager.Instance.ActivateDailyRewardMenu();

                _preventRatePopup = true;
            }
            else if (PlayerData.ShowArenaTutorial)
            {
                // InstantiateArenaTutorialPrefab unsubscribes itself, so the tutorial is created
                // only once per subscription.
                if (Loader.Instance.IsLoading)
                    Loader.EventLoadingComplete += InstantiateArenaTutorialPrefab;
                else
                    InstantiateArenaTutorialPrefab();

                _preventDailyReward = true;
            }
            else if (PlayerData.ShowRatePopup && !_preventRatePopup)
            {
                // BlockRatePopup stays set until the first callback runs; that callback also moves
                // RatePopup_Timestamp to one past Today_Timestamp, and the second callback opens
                // this app's store page.
                PlayerData.BlockRatePopup = true;

                MainNotification.Instance.ActivateTextNotification(811,
                                                                    -1,
                                                                    false,
                                                                    true,
                                                                    812,
                                                                    815,
                                                                    () =>
                                                                    {
                                                                        PlayerData.RatePopup_Timestamp = PlayerData.Today_Timestamp + 1;
                                                                        PlayerData.BlockRatePopup = false;
                                                                    },
                                                                    true,
                                                                    814,
                                                                    () =>
                                                                    {
                                                                        Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
                                                                    });

                _preventDailyReward = true;
            }
            else
                _preventDailyReward = false;
        }
    }

    /// <summary>
    /// Removes every handler added in OnEnable_Coroutine and OnEnableNoEvents, so deferred popups
    /// cannot open after the menu is closed.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        ServerManager.EventProfileLoaded -= ProfileLoaded;
        ServerManager.EventPlayerSynched -= PlayerSynched;
        ServerManager.EventTimestampUpdated -= TimestampLoaded;
        ServerManager.EventGameEventsLoaded -= ProcessEvents;

        Loader.EventLoadingComplete -= DailyRewardLoadingCallback;
        Loader.EventLoadingComplete -= InstantiateArenaTutorialPrefab;

        if (playerFace != null)
            playerFace.CloseMapMenu();
    }

    // MAP UPDATE
    protected override void Update()
    {
        // No streaming during the first visit, the intro, before Start_Coroutine finishes, or
        // while the Loader is loading.
        if (PlayerData.FirstMapVisit || OnIntroAnimation || !StartLoaded || Loader.Instance.IsLoading)
            return;

        base.Update();

        // Example: camera x 30 gives round(2) + 1 = 3; x -10 gives round(-0.67) + 1 = 0. The
        // result is then clamped to 0 through 12.
        int map = Mathf.RoundToInt(kineticObject.position.x / _MAP_GAP) + 1;

        if (map == _currentMap)
            return;

        _currentMap = map < 0 ? 0 : map;
        _currentMap = _currentMap >= _activeMaps.Length ? _activeMaps.Length - 1 : _currentMap;

        // Collects every instantiated map; indices inside the new window are removed below, and
        // whatever is left is destroyed.
        List<int> loadedMaps = new List<int>();

        for (int i = 0; i < _activeMaps.Length; i++)
        {
            GameObject currentMap = _activeMaps[i];

            if (currentMap == null)
                continue;

            loadedMaps.Add(i);
        }

        int add = 0;
        // Same window as OnEnableNoEvents: [current - 2, current + 2), shifted to stay within 0 to
        // 13.
        int min = _currentMap - Mathf.FloorToInt(_MAX_VISIBLE_MAPS / 2);

        if (min < 0)
        {
            add = -min;
            min = 0;
        }

        int max = _currentMap + Mathf.FloorToInt(_MAX_VISIBLE_MAPS / 2) + add;

        if (max > _activeMaps.Length)
        {
            add = max - _activeMaps.Length;
            max = _activeMaps.Length;
            min = min - add < 0 ? 0 : min - add;
        }

        for (int i = min; i < max; i++)
        {
            if (loadedMaps.Contains(i))
                loadedMaps.Remove(i);
            else
            {
                // Missing maps in the window load asynchronously, and their zone is shown right
                // away.
                StartCoroutine(LoadMap(i));

                for (int j = 0; j < _MAP_ZONES.Count; j++)
                    if (_MAP_ZONES[j].Key <= i && _MAP_ZONES[j].Value >= i)
                    {
                        sectionObjects[j].SetActive(true);
                        zoneLevels[j].SetActive(true);
                        break;
                    }
            }
        }

        for (int i = 0; i < loadedMaps.Count; i++)
        {
            Destroy(_activeMaps[loadedMaps[i]].gameObject);
            _activeMaps[loadedMaps[i]] = null;

            for (int j = 0; j < _MAP_ZONES.Count; j++)
                if ((_MAP_ZONES[j].Key == loadedMaps[i] || _MAP_ZONES[j].Value == loadedMaps[i]) &&
                (_MAP_ZONES[j].Value < min || _MAP_ZONES[j].Key >= max))
                {
                    sectionObjects[j].SetActive(false);
                    zoneLevels[j].SetActive(false);
                    break;
                }
        }
    }

    // ANIMATIONS
    private IEnumerator IntroAnimation()
    {
        // The intro waits for the loading screen to finish so it is seen from the start.
        while (Loader.Instance.IsLoading)
            yield return null;

        // When the face still has to walk to a new level, the level menu is not opened at the end.
        PreventLevelOpen = !PlayerData.MoveFace;

        heroesMenu.gameObject.SetActive(false);

        MainHUD.Instance.Hide();

        OnIntroAnimation = true;

        yield return new WaitForSeconds(_CAM_ANIMATION_DELAY);

        whiteScreen.GetComponent<AnimatedUI>().AnimatedUIExit();

        while (kineticObject == null)
            yield return null;

        Vector3 pos = kineticObject.transform.localPosition;

        // The camera jumps to x 75 and then eases back to _CAM_ANIMATION_X over
        // _CAM_ANIMATION_TIME seconds.
        pos.x = 75;

        kineticObject.transform.localPosition = pos;

        iTween.MoveTo(kineticObject.gameObject,
                      iTween.Hash("x", _CAM_ANIMATION_X, "islocal", true,
                          "time", _CAM_ANIMATION_TIME, "easetype",
                          iTween.EaseType.easeOutSine));

        yield return new WaitForSeconds(_LOGO_ANIMATION_DELAY);

        _smashLogo.gameObject.SetActive(true);

        // The logo grows from 0.2 scale over 1.2 seconds, stays 3 seconds after the wait starts,
        // exits, and is destroyed 2 seconds later.
        iTween.ScaleFrom(_smashLogo.gameObject,
                         iTween.Hash("x", _LOGO_INITIAL_SCALE, "y", _LOGO_INITIAL_SCALE,
                             "time", _LOGO_ANIMATION_DELAY + 0.2f, "easetype",
                             iTween.EaseType.easeOutBack));

        yield return new WaitForSeconds(_LOGO_ANIMATION_DELAY + 2f);

        _smashLogo.AnimatedUIExit();

        yield return new WaitForSeconds(_INTRO_DELAY);

        Destroy(_smashLogo.gameObject);

        yield return null;

        iTween.ScaleTo(playerFace.gameObject,
                       iTween.Hash("x", 1f, "y", 1f,
                           "time", 0.5f, "easetype",
                           iTween.EaseType.easeOutBack));

        yield return new WaitForSeconds(.5f);

        // The bigodes character appears at the level 1 marker plus its own offset.
        bigodes.transform.position = Levels[0].transform.position + bigodes.EXTRA_POS;

        iTween.ScaleTo(bigodes.gameObject,
                       iTween.Hash("x", 1f, "y", 1f,
                           "time", 0.5f, "easetype",
                           iTween.EaseType.easeOutBack));

        yield return new WaitForSeconds(.5f);

        bigodes.SetCat();

        SoundManager.Instance.Play(ResourceData.SOUND_PATH[ESOUND.FX_UI_CAT_DORRAVIA], ESOUND_TYPE.FX);

        yield return new WaitForSeconds(.5f);

        playerFace.MoveFace();

        yield return new WaitForSeconds(_MENU_ACTIVATION_DELAY);

        MainHUD.Instance.Show();

        for (int i = 0; i < mapButtons.Length; i++)
            mapButtons[i].SetActive(true);

        // Clearing FirstMapVisit before rerunning OnEnableNoEvents makes that run take the normal
        // branch with streaming and popups.
        PlayerData.FirstMapVisit = false;

        OnIntroAnimation = false;

        StartCoroutine(OnEnableNoEvents());

        yield return null;

        heroesMenu.gameObject.SetActive(true);

        whiteScreen.gameObject.SetActive(false);

        // The level menu opens one frame later so the rerun setup and the restored heroes menu
        // come first.
        if (!PreventLevelOpen)
            SystemManager.Instance.NextFramesExecution(1, () => MenuManager.Instance.ActivateLevelMenu());
    }

    private IEnumerator MoveCamCoroutine()
    {
        // Runs only when both neighbours of the current map are instantiated.
        if (_activeMaps[_currentMap + 1] == null || _activeMaps[_currentMap - 1] == null)
            yield break;

        kineticObject.transform.localPosition = new Vector3(maxLimit.x, 0, kineticObject.transform.localPosition.z);

        float time = 0;
        // Linear phase of 4.5 seconds driven by time / _CAM_ANIMATION_TIME, so it stops at a
        // fraction of 0.75; an ease-out of (6 - 4.5) * 2 = 3 seconds then runs from the camera's
        // current x to _CAM_ANIMATION_X.
        float linearTime = _CAM_ANIMATION_TIME - 1.5f;
        float easeTime = (_CAM_ANIMATION_TIME - linearTime) * 2;
        #region camera animation
        while (time < linearTime)
        {
            yield return null;
            time += Time.deltaTime;
            kineticObject.transform.localPosition = new Vector3(SystemManager.Linear(maxLimit.x, _CAM_ANIMATION_X, time / _CAM_ANIMATION_TIME), 0, kineticObject.transform.localPosition.z);
        }

        float currentX = kineticObject.transform.localPosition.x;
        time = 0;

        while (time < easeTime)
        {
            yield return null;
            time += Time.deltaTime;
            kineticObject.transform.localPosition = new Vector3(SystemManager.EaseOutQuad(currentX, _CAM_ANIMATION_X, time / easeTime), 0, kineticObject.transform.localPosition.z);
        }

        #endregion
    }

    #region getters & setters
    /// <summary>
    /// Destroys every instantiated map and nulls its slot, so Update or LoadMap can rebuild them
    /// later.
    /// </summary>
    public void CleanMaps()
    {
        clouds.gameObject.SetActive(false);

        for (int i = 0; i < _activeMaps.Length; i++)
        {
            if (_activeMaps[i] == null)
                continue;

            Destroy(_activeMaps[i].gameObject);
            _activeMaps[i] = null;
        }

        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    public void SetLevel(LevelMap level)
    {
        // LevelNumber is 1-based and must be 1 through 31 to fit the Levels array.
        Levels[level.LevelNumber - 1] = level;
    }
    #endregion

    // PRIVATE METHODS
    private void ProcessEvents()
    {
        // Counts server game events whose EventId is not in PlayerData.EventsSeen and shows that
        // number on the arena icon.
        _unseenEventsCount = 0;

        List<int> eventsSeen = new List<int>(PlayerData.EventsSeen);

        for (int i = 0; i < ServerManager.Instance.GameEvents.Length; i++)
            if (!eventsSeen.Contains(ServerManager.Instance.GameEvents[i].EventId))
                _unseenEventsCount++;

        arenaIcon.gameObject.SetActive(_unseenEventsCount > 0);
        arenaIcon.SetText(_unseenEventsCount.ToString());
    }

    private void PlayerSynched()
    {
        // Processes markers 0 through MaxLevel (MaxLevel + 1 entries), capped by the array length
        // and skipping empty slots.
        for (int i = 0; i < Levels.Length && i <= PlayerData.UserProfile.MaxLevel; i++)
        {
            if (Levels[i] == null)
                continue;

            Levels[i].ProcessLevel();
        }

        PreventLevelOpen = true;

        playerFace.MoveFace();

        CheckLevelButtons();

        // This call only repositions the face if no non-null user profile has been handled yet.
        ProfileLoaded(PlayerData.UserProfile);
    }

    /// <summary>
    /// Three cases: the user's own profile, handled once; a null profile that is not the user's,
    /// only logged; any other profile with progress, which gets a face.
    /// </summary>
    private void ProfileLoaded(Profile profile)
    {
        // Current Profile
        if (profile == PlayerData.UserProfile && !_profileLoaded)
        {
            // sanitize _profileLoaded
            _profileLoaded = !(profile == null);
            // reposition playerface to the current location

            int level = PlayerData.MoveFace ? PlayerData.MaxLevel - 1 : PlayerData.MaxLevel;
            // Example: MoveFace set and MaxLevel 10 gives level 9, marker Levels[8]; the result is
            // clamped to 1 through 31.
            level = level < 1 ? 1 : level;
            level = level > Levels.Length ? Levels.Length : level;
            playerFace.transform.position = Levels[level - 1].transform.position;

            // Lifts the face above the marker and toward the camera.
            playerFace.transform.Translate(0, 0.7f, -0.5f);

            // Centres the camera on the face horizontally.
            Vector3 newPos = kineticObject.position;
            newPos.x = playerFace.transform.position.x;

            kineticObject.position = newPos;

            // only local rtplayers are interactive
            if (profile != null)
                playerFace.ProfileID = profile.ID;

            if (playerFace.MoveFlag)
                PreventLevelOpen = true;

            playerFace.MoveFace();

            if (profile == null) // if player is offline, faces are npc's
            {
                // Offline, NPC faces from NPCsData are placed at their levels, skipping any level
                // above 31.
                NPCMapData[] npcs = Resources.Load<NPCsData>("RuntimePrefabs/GameData/NPCsData").npcsMapData;

                for (int i = 0; i < npcs.Length; i++)
                {
                    if (npcs[i].level > Levels.Length)
                        continue;

                    GameObject newFace = Instantiate(friendsRef.gameObject);
                    newFace.transform.parent = friendsRef.transform.parent;
                    newFace.transform.position = Levels[npcs[i].level - 1].transform.position;
                    newFace.transform.Translate(1.3f, 0f, -0.3f);
                    newFace.GetComponent<UserFace>().SetFace(npcs[i].spriteName);

                    _npcFaces.Add(newFace);
                }
            }
            else
            {
                // Online, any NPC faces from an earlier offline load are removed.
                for (int i = 0; i < _npcFaces.Count; i++)
                    Destroy(_npcFaces[i]);

                _npcFaces.Clear();
            }
        }
        // null profile (user not logged in)
        else if (profile == null)
            Debug.Log("PlayerLoaded error: profile given is not the UserProfile and it's equal to NULL");
        // online faces
        else if (profile.MaxLevel > 0 && !profile.ID.Equals(PlayerData.UserProfile.ID))
        {
            // A friend's face sits on Levels[MaxLevel], the marker after their highest level,
            // clamped to index 30; these faces are not tracked in a list.
            int pos = profile.MaxLevel >= Levels.Length ? Levels.Length - 1 : profile.MaxLevel;

            GameObject newFace = Instantiate(friendsRef.gameObject);
            newFace.transform.parent = friendsRef.transform.parent;
            newFace.transform.position = Levels[pos].transform.position;
            newFace.transform.Translate(1.3f, 0f, -0.3f);
            newFace.GetComponent<UserFace>().ProfileID = profile.ID;
        }
    }

    private void TimestampLoaded(int timestamp)
    {
        // Pairs the server time with the local clock so GetCurrentTime can advance it without
        // another request.
        InitTimestamp = timestamp;
        InitTime = (int)Time.time;
        int currentTime = GetCurrentTime();

        // Opens the daily reward only if no other popup was chosen, the intro and loading are
        // over, the server time is past NextReward_Timestamp and rewards remain.
        if (!_preventDailyReward && !OnIntroAnimation && currentTime > -1 && currentTime > PlayerData.NextReward_Timestamp && PlayerData.DailyRewards < DailyRewardMenu.NumRewards && !Loader.Instance.IsLoading)
            MenuManager.Instance.ActivateDailyRewardMenu();
    }

    public static int GetCurrentTime()
    {
        // Example: InitTimestamp 1000, InitTime 20 and Time.time 50.7 give 1000 + (int)30.7 =
        // 1030; -1 until a timestamp has arrived.
        return InitTimestamp > 0 ? InitTimestamp + (int)(Time.time - InitTime) : -1;
    }

    private IEnumerator LoadMap(int map)
    {
        string[] decomposedPath = _MAPS_PATHS[map].Split('/');
        string pathName = decomposedPath[decomposedPath.Length - 1];

        // The props bundle loads in the background while the prefab loads asynchronously.
        StartCoroutine(BundleLoader.Instance.LoadCollection("mapprops", pathName));

        ResourceRequest resource = Resources.LoadAsync<GameObject>(_MAPS_PATHS[map]);

        while (!(resource.isDone)) yield return null;

        // If the menu was deactivated during the load, the asset is dropped and unused assets are
        // freed instead of instantiating.
        if (!gameObject.activeSelf)
        {
            resource = null;

            GC.Collect();
            Resources.UnloadUnusedAssets();
        }
        else
        {
            _leftLimit = map < _leftLimit ? map : _leftLimit;

            _rightLimit = map > _rightLimit ? map : _rightLimit;

            // Another path may have filled this slot during the load; it is not replaced then.
            if (_activeMaps[map] == null)
            {
                _activeMaps[map] = Instantiate(resource.asset) as GameObject;
            }
        }
    }

    private void ConnectToFacebook()
    {
        // Opens the studio page in the browser, then starts the social network connect.
        Application.OpenURL("https://www.facebook.com/DorraviaStudios");

        SocialNetworkPlugin.Instance.Connect();
    }

    public void ActivateAdventureContinue()
    {
        adventureContinue.SetActive(true);
        // Shows the player's total stars against a fixed total of 90.
        totalStars.text = PlayerData.TotalStars + " / " + 90;
    }

    private void ExitAdventureContinue()
    {
        adventureContinue.SetActive(false);
    }

    private void CheckLevelButtons()
    {
        // Both buttons follow PlayerData.MaxLevel and are rechecked on enable and after a sync.
        arenaButton.gameObject.SetActive(PlayerData.MaxLevel >= ARENA_LEVEL_UNLOCK);
        adCoinsButton.SetActive(PlayerData.MaxLevel >= AD_COINS_LEVEL_UNLOCK);
    }

    private void DailyRewardLoadingCallback()
    {
        // Stays subscribed after it runs; OnDisable removes it.
        MenuManager.Instance.ActivateDailyRewardMenu();
    }

    private void InstantiateArenaTutorialPrefab()
    {
        // Unsubscribes first so a later loading pass does not create a second tutorial.
        Loader.EventLoadingComplete -= InstantiateArenaTutorialPrefab;

        GameObject tutorialPrefab = Instantiate(Resources.Load<GameObject>("RuntimePrefabs/Tutorial/MapTutorialScreen"));

        // The tutorial is activated one frame after instantiation.
        SystemManager.Instance.NextFramesExecution(1, () => tutorialPrefab.GetComponent<MapTutorialScreen>().ActivateArenaTutorial());
    }
}
