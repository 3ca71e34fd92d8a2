/*
 * Drives scene transitions. A LoadLevel, LoadArena or LoadMenu call goes through ChangeScene,
 * which saves prefs, disables input, unloads effects and additively loads build index 2. A later
 * call to Load runs the LoadScene coroutine, which clears bundles, may initialise the bundle
 * manager and download bundles, loads each scene's static collections and then loads the target
 * scene asynchronously. It then drives every registered ILoadable through Awake, OnEnable and
 * Start coroutine phases before running queued extra coroutines, building LoadingProgress from
 * roughly quarter-sized stages capped at 0.99. LoadingComplete must be called separately to
 * re-enable input and clear IsLoading.
 */
using AssetBundles;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using SimpleDiskUtils;

public class Loader : MonoBehaviour
{
    public static event System.Action EventStartLoading;
    public static event System.Action EventLoadingComplete;
    public static event System.Action EventLoadingIsOffline;
    public static event System.Action EventLoadingDiskFull;

    private const string                            _BUNDLE_BASE_PATH = "AssetBundles";
    /// <summary>
    /// LoadingProgress value at which MuteMusic starts fading out the music.
    /// </summary>
    private const float                             _MUSIC_STOP_PROGRESS = 0.5f;
    /// <summary>
    /// Threshold compared against DiskUtils.CheckFreeSpace(true) before downloading bundles; below
    /// it, EventLoadingDiskFull fires and loading stops.
    /// </summary>
    private const int                               _DISKSPACE_NEEDED = 35;

    public float                                    LoadingProgress { get; private set; }

    public bool                                     IsFirstLoading { get; private set; }
    public bool                                     IsLoading { get; private set; }
    public bool                                     SkipBundleDownloads { get; set; }

    private float                                   _loadTime = 0.0f;

    /// <summary>
    /// Bundle collection names to load for each target scene. MENU has one entry, so its loop adds
    /// 1/1/4 = 0.25 progress; LEVEL and ARENA have empty arrays, so their loop adds nothing, while
    /// a scene missing from the dictionary takes the flat 0.25 branch instead.
    /// </summary>
    private readonly Dictionary< ESCENE, string[] > _STATIC_SCENE_RESOURCES = new Dictionary<ESCENE, string[]>() {
        { ESCENE.MENU,   new string[] { "UI Menu" } },
        { ESCENE.LEVEL,  new string[] { } },
        { ESCENE.ARENA,  new string[] { } },
    };

    /// <summary>
    /// Shared queues filled by AddLoadable and AddCoroutine while IsLoading is true and drained by
    /// LoadScene; every Awake creates new ones.
    /// </summary>
    private static List<ILoadable>                  _loadableObjects;
    private static List<IEnumerator>                _extraCoroutines;
    private static string                           _platformName;
    private static string                           _fullPlatformPath;

    /// <summary>
    /// LOADING serves as the unknown marker: while it is set, the getter re-reads the active
    /// scene's build index and casts it straight to ESCENE.
    /// </summary>
    private static ESCENE                           _scene = ESCENE.LOADING;
    public static ESCENE                            CurrentScene {
        get {
            if (_scene == ESCENE.LOADING) {
                _scene = (ESCENE)SceneManager.GetActiveScene().buildIndex;
            }

            return  _scene;
        }

        private set {
            _scene = value;
        }
    }

    private static ESCENE                           _previousScene = ESCENE.STARTUP;
    public static ESCENE                            PreviousScene {
        get         { return _previousScene; }
        private set {
            // The loading scene is never recorded as the previous scene, so the analytics a_from
            // value never reports LOADING.
            if (value != ESCENE.LOADING) {
                _previousScene = value;
            }
        }
    }

    private static Loader                           _instance;
    public static Loader                            Instance { 
        get {
            // Cached after the first successful FindObjectOfType; while no Loader exists, each
            // access searches again and returns null.
            _instance = _instance ?? FindObjectOfType(typeof(Loader)) as Loader;
            return _instance;
        }
    }

    void Awake()
    {
        IsLoading = false;
        IsFirstLoading = true;
        LoadingProgress = 0f;

        _loadableObjects    = new List<ILoadable>();
        _extraCoroutines    = new List<IEnumerator>();

        // Platforms other than the three listed fall back to the Android bundle folder.
        switch (Application.platform) {
            case RuntimePlatform.Android:
                _platformName = "Android";
                break;
            case RuntimePlatform.WP8Player:
                _platformName = "WP8";
                break;
            case RuntimePlatform.IPhonePlayer:
                _platformName = "iOS";
                break;
            default:
                _platformName = "Android";
                break;
        }

        // The platform name becomes the folder segment of the base URL handed to
        // AssetBundleManager, so bundles are fetched per platform.
        _fullPlatformPath               = "https://bundles.example/assetbundles/" + _platformName + "/";
        AssetBundleManager.BaseDownloadingURL = _fullPlatformPath;
    }

    public void Load() {
        LoadingProgress = 0f;
        // Running tweens are dropped and memory is reclaimed before the next scene loads; the
        // whole pipeline then runs as a coroutine on this object.
        iTween.tweens.Clear();

        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        StartCoroutine(LoadScene());
    }

    public void LoadingComplete() {
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        InputManager.Instance.InputEnabled = true;
        IsLoading = false;

        if (EventLoadingComplete != null) {
            EventLoadingComplete.Invoke();
        }

        // IsFirstLoading is cleared only after the event fires, so completion handlers still see
        // true on the first load.
        IsFirstLoading = false;
    }

    public void LoadLevel() {
        ChangeScene(ESCENE.LEVEL);
    }

    public void LoadArena() {
        ChangeScene(ESCENE.ARENA);
    }

    public void LoadMenu() {
        ChangeScene(ESCENE.MENU);
    }

    public void AddLoadable( ILoadable obj ) {
        // While loading, objects are queued once, with duplicates ignored, for LoadScene's phased
        // init; otherwise they are initialised at once through ActivateObject.
        if( IsLoading ) {
            if( !_loadableObjects.Contains( obj ) ) {
                _loadableObjects.Add( obj );
            }
        } else {
            StartCoroutine( ActivateObject( obj ) );
        }
    }

    /// <summary>
    /// Unlike AddLoadable there is no duplicate check, so adding the same enumerator twice queues
    /// it twice.
    /// </summary>
    public void AddCoroutine( IEnumerator coroutine ) {
        if( IsLoading ) {
            _extraCoroutines.Add( coroutine );
        } else {
            StartCoroutine( coroutine );
        }
    }

    /// <summary>
    /// Runs the three init coroutines strictly one after another, whereas LoadScene starts each
    /// phase's coroutines side by side.
    /// </summary>
    private IEnumerator ActivateObject( ILoadable obj ) {
        yield return StartCoroutine( obj.Awake_Coroutine() );
        yield return StartCoroutine( obj.OnEnable_Coroutine() );
        yield return StartCoroutine( obj.Start_Coroutine() );
    }

    private void ChangeScene( ESCENE scene ) {
        _loadTime = Time.time;

        // The previous scene must be captured before CurrentScene is changed below.
        PreviousScene = CurrentScene;
        IsLoading = true;

        if (EventStartLoading != null) {
            EventStartLoading.Invoke();
        }

        // CurrentScene passes through LOADING and ends as the target scene; LoadScene later reads
        // it to choose what to load, so it must hold the target by the time Load runs.
        CurrentScene = ESCENE.LOADING;
        PlayerPrefs.Save();

        SystemManager.Instance.StopAllCoroutines();
        SystemManager.Instance.mainCamera.ZoomFactor = 1f;

        InputManager.Instance.InputEnabled = false;
        SoundManager.Instance.UnloadSound( ESOUND_TYPE.FX );
        
        // The scene at build index 2 is added on top of the current one rather than replacing it.
        SceneManager.LoadScene( 2, LoadSceneMode.Additive );
        CurrentScene = scene;
    }

    private IEnumerator LoadScene() {
        StartCoroutine( MuteMusic() );
        // The queues are cleared only after bundles are released, so loadables registered before
        // this point in the load are discarded.
        yield return StartCoroutine( BundleLoader.Instance.ClearLoadedBundles() );

        _loadableObjects.Clear();
        _extraCoroutines.Clear();

        // The bundle manager is initialised only when online and not forced to local loading;
        // ManagerInitialized is set even when Initialize returned null.
        if( Application.internetReachability != NetworkReachability.NotReachable && !BundleLoader.Instance.ForceLocalLoad ) {
            //Initialize Asset Bundle Manager

            var initializeOperation = AssetBundleManager.Initialize();
            if( initializeOperation != null ) {
                yield return StartCoroutine( initializeOperation );                
            }

            BundleLoader.Instance.ManagerInitialized = true;
        }

        //Download required asset bundles

        if (!SkipBundleDownloads) {
            if( !BundleLoader.Instance.AreBundlesDownloaded() ) {
                // Each early exit below leaves IsLoading true and LoadingProgress under 1, and
                // nothing here calls LoadingComplete.
                if( DiskUtils.CheckFreeSpace( true ) < _DISKSPACE_NEEDED ) {
                    if( EventLoadingDiskFull != null ) {
                        EventLoadingDiskFull.Invoke();
                    }

                    yield break;
                }

                if( Application.internetReachability == NetworkReachability.NotReachable ) {
                    if( EventLoadingIsOffline != null ) {
                        EventLoadingIsOffline.Invoke();
                    }

                    yield break;
                }

                StartCoroutine( BundleLoader.Instance.DownloadBundles() );

                while( BundleLoader.Instance.IsDownloading ) {
                    // Download progress is divided by four, so DownloadProgress 0.6 gives 0.15,
                    // and the result is capped at 0.99.
                    LoadingProgress = Mathf.Min( BundleLoader.Instance.DownloadProgress / 4f, 0.99f );
                    yield return null;
                }

                if( !BundleLoader.Instance.AreBundlesDownloaded() ) {
                    yield break;
                }
            }
        } else {
            // SkipBundleDownloads is one-shot: it skips this download step once and is reset for
            // the next load.
            SkipBundleDownloads = false;
        }


        //Load static resources
        if (_STATIC_SCENE_RESOURCES.ContainsKey(CurrentScene)) {
            for (int i = 0; i < _STATIC_SCENE_RESOURCES[CurrentScene].Length; i++) {
                yield return StartCoroutine(BundleLoader.Instance.LoadCollection(_STATIC_SCENE_RESOURCES[CurrentScene][i], string.Empty));
                LoadingProgress = Mathf.Min(LoadingProgress + (((1f / _STATIC_SCENE_RESOURCES[CurrentScene].Length) / 4f)), 0.99f);
            }
        } else {
            LoadingProgress = Mathf.Min(LoadingProgress + (4f / 16f), 0.99f);
            yield return null;
        }

        //Load new scene
        float sceneProgress = LoadingProgress;
        // Scene loading adds newScene.progress/4 on top of the progress reached so far, for
        // example 0.5 + 0.9/4 = 0.725.
        var newScene = SceneManager.LoadSceneAsync( (int)CurrentScene );
        while (!newScene.isDone) {
            LoadingProgress = Mathf.Min(sceneProgress + (newScene.progress / 4f), 0.99f);
            yield return null;
        }

        //Awake init and load for new scene

        var loadedLoadables = new List<ILoadable>();

        // Each phase starts every pending loadable's coroutine once, tracked in loadedLoadables,
        // without waiting on it, then yields a frame and rescans until all report the phase
        // loaded. Loadables added meanwhile are picked up on later passes. Each start adds
        // 0.1/Count, so four loadables add 0.025 each, 0.1 per phase.
        do {
            for (int i = 0; i < _loadableObjects.Count; i++) {
                if (!_loadableObjects[i].AwakeLoaded && !loadedLoadables.Contains(_loadableObjects[i])) {
                    StartCoroutine(_loadableObjects[i].Awake_Coroutine());
                    loadedLoadables.Add(_loadableObjects[i]);

                    LoadingProgress = Mathf.Min(LoadingProgress + ((0.1f / _loadableObjects.Count)), 0.99f);
                }
            }

            yield return null;
        } while (_loadableObjects.Find(a => { return !a.AwakeLoaded; }) != null);

        // Reset so that every loadable can be started again in the next phase.
        loadedLoadables.Clear();

        //OnEnable init and load for new scene

        do {
            for (int i = 0; i < _loadableObjects.Count; i++) {
                if (!_loadableObjects[i].OnEnableLoaded && !loadedLoadables.Contains(_loadableObjects[i])) {
                    StartCoroutine(_loadableObjects[i].OnEnable_Coroutine());
                    loadedLoadables.Add(_loadableObjects[i]);

                    LoadingProgress = Mathf.Min(LoadingProgress + ((0.1f / _loadableObjects.Count)), 0.99f);
                }
            }

            yield return null;
        } while (_loadableObjects.Find(a => { return !a.OnEnableLoaded; }) != null);

        loadedLoadables.Clear();

        //Start init and load for new scene

        do {
            for (int i = 0; i < _loadableObjects.Count; i++) {
                if (!_loadableObjects[i].StartLoaded && !loadedLoadables.Contains(_loadableObjects[i])) {
                    StartCoroutine(_loadableObjects[i].Start_Coroutine());
                    loadedLoadables.Add(_loadableObjects[i]);

                    LoadingProgress = Mathf.Min(LoadingProgress + ((0.1f / _loadableObjects.Count)), 0.99f);                    
                }

                LoadingProgress = Mathf.Min(LoadingProgress, 0.99f);
            }

            yield return null;
        } while (_loadableObjects.Find(a => { return !a.StartLoaded; }) != null);

        // Extra coroutines run one at a time, each awaited before the next starts.
        do {
            for (var i = 0; i < _extraCoroutines.Count; i++) {
                yield return StartCoroutine( _extraCoroutines[i] );
            }

            yield return null;
        } while (_loadableObjects.Find(a => { return !a.StartLoaded; } ) != null);

        // Progress reaches 1 only here; every earlier step caps it at 0.99.
        LoadingProgress = 1f;

        var parameters = new Dictionary<string, string>();
        var numbers    = new Dictionary<string, double>();

        parameters.Add("a_from", PreviousScene.ToString());
        // Level loads are reported with the current level appended to the scene name, and the
        // duration is measured from the ChangeScene call.
        parameters.Add("a_to", CurrentScene == ESCENE.LEVEL ? CurrentScene.ToString() + PlayerData.CurrentLevel : CurrentScene.ToString());
        numbers.Add("m_load_duration", Time.time - _loadTime);
        AnalyticsPlugin.Instance.RegisterEvent ("loading_info", parameters, numbers);
    }

    private IEnumerator MuteMusic() {
        // Polls once per frame, so if loading stops before progress reaches 0.5, the music is
        // never faded.
        while(LoadingProgress < _MUSIC_STOP_PROGRESS) {
            yield return null;
        }

        // After the fade completes, the music is unloaded and SmashTime_SoundManager is
        // force-unpaused.
        SoundManager.Instance.FadeSound( true, 1f, ESOUND_TYPE.MUSIC, () => { 
                                                                            SoundManager.Instance.UnloadSound(ESOUND_TYPE.MUSIC);
                                                                            SmashTime_SoundManager.GetInstance().ForceUnpause();
                                                                       });
    } 
}
