/*
 * Wraps the Unity Social API, backed by Google Play Games, for sign-in, achievements and
 * leaderboards, and also records an Android integrity result. Awake runs the integrity check and
 * activates Play Games, then Start calls Connect, whose callback sets Authenticated and raises the
 * static events. Each reporting, loading and UI method checks Authenticated first, so signed-out
 * calls return early, answer with empty arrays or start sign-in. Callers reach the component
 * through Instance.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

public class GameServicesManager : MonoBehaviour {
    /// <summary>
    /// Expected value passed to both signature checks in GenuineCheck.
    /// </summary>
    protected static int _GOOGLE_SIGNATRE;
    protected static int _AMAZON_SIGNATURE = 0;

    public bool Authenticated { get; private set; }
    /// <summary>
    /// Returns 0 off Android. On Android it takes the text after the first hyphen in
    /// SystemInfo.operatingSystem, up to the next space or hyphen, so text ending in "API-29
    /// (build)" yields 29. int.Parse throws if that text is not a number.
    /// </summary>
    public int AndroidAPI
    {
        get
        {
            if (Application.platform != RuntimePlatform.Android)
                return 0;
            string[] versions = SystemInfo.operatingSystem.Split('-');
            return int.Parse(versions[1].Split(' ')[0]);
        }
    }

    public static event Action EventConnected;
    public static event Action<IAchievement[]> EventAchievementsSynced;

    private static GameServicesManager _instance = null;
    /// <summary>
    /// Caches the first GameServicesManager found in the scene. The search repeats whenever the
    /// cached reference is null, including after the object is destroyed, and gives null if none
    /// exists.
    /// </summary>
    public static GameServicesManager Instance
    {
        get
        {
            _instance = _instance == null ? FindObjectOfType(typeof(GameServicesManager)) as GameServicesManager : _instance;
            return _instance;
        }
    }

    /// <summary>
    /// Clears Authenticated and stores the integrity result in PlayerData.Cracked before
    /// configuring Play Games with saved games enabled.
    /// </summary>
    protected virtual void Awake()
    {
        Authenticated = false;
        GenuineCheck();
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
            .EnableSavedGames()
            .Build();
        // The configuration must be initialized before Activate makes Play Games the platform
        // behind Social.Active.
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    private void Start()
    {
        Connect();
    }

    void OnApplicationQuit()
    {

    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public void Connect()
    {
        // Sign-in is asynchronous, so Authenticated only changes inside this callback.
        Social.Active.localUser.Authenticate((bool success) => {
            Authenticated = success;
            if (success && EventConnected != null)
                EventConnected();
            // Runs on failure too: GetAllAchievements then gives the subscribers an empty array
            // because Authenticated is false.
            if (EventAchievementsSynced != null)
                GetAllAchievements(EventAchievementsSynced);
        });
    }

    public void Disconnect()
    {
        ((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
        Authenticated = false;
    }

    public void GetAllAchievements(Action<IAchievement[]> callback)
    {
        // When signed out, the callback runs at once with an empty array. When signed in, it runs
        // later from the service's load callback.
        if (!Authenticated)
        {
            callback(new IAchievement[0]);
            return;
        }

        Social.LoadAchievements((achievements) => {
            Debug.Log("Achievements Loaded: " + achievements.Length);
            callback(achievements);
        });
    }

    public void UpdateAchievement(GameAchievement achievement)
    {
        if (!Authenticated)
            return;

        // Converts the counters to a percentage, so CurrentValue 3 of Goal 4 gives 75. With a zero
        // goal, 0/0 gives NaN, which becomes 0, and a positive value gives infinity, which is
        // capped at 100. Negative results become 0.
        float progress = (float)achievement.CurrentValue / (float)achievement.Goal * 100f;
        progress = (progress < 0f || float.IsNaN(progress)) ? 0f : progress;
        progress = progress > 100f ? 100f : progress;
        Social.ReportProgress(achievement.StoreID, progress, (success) => {
            Debug.Log("Achievement Update: " + achievement.StoreID + "  " + progress + "   " + success);
        });
    }

    public void GetAllScores(int levelID, Action<IScore[]> callback)
    {
        if (!Authenticated)
        {
            callback(new IScore[0]);
            return;
        }

        // The leaderboard ID is the level number as text, so UpdateScore needs the same string for
        // the same level.
        Social.LoadScores(levelID.ToString(), (scores) => {
            Debug.Log("Scores Loaded: " + scores.Length);
            callback(scores);
        });
    }

    public void UpdateScore(string levelID, int score)
    {
        if (!Authenticated)
            return;

        Social.ReportScore((long)score, levelID, (success) => {
            Debug.Log("Score Update: " + levelID + "  " + score + "   " + success);
        });
    }

    public void ShowAchievemets()
    {
        // When signed out, this starts sign-in instead of opening the UI, so the caller must
        // invoke it again once connected.
        if (!Authenticated)
        {
            Connect();
            return;
        }
        Social.ShowAchievementsUI();
    }

    public void ShowLeaderboards()
    {
        if (!Authenticated)
            return;

        Social.ShowLeaderboardUI();
    }

    private void GenuineCheck()
    {
        // Starts from Application.genuine and ORs in the plugin's checks. Because of
        // short-circuiting, no further plugin calls are made once the flag is true.
        // PlayerData.Cracked receives the negated result.
        bool isGenuine = Application.genuine;
        using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                var checkpl = new AndroidJavaObject("com.briravan.CheckPlugin", activity);

                isGenuine = isGenuine || checkpl.Call<bool>("checkDebuggerConnected");
                isGenuine = isGenuine || checkpl.Call<bool>("checkDebuggerConnectedReflection");
                isGenuine = isGenuine || checkpl.Call<bool>("checkDebuggable");
                isGenuine = isGenuine || checkpl.Call<bool>("checkDebuggableReflection");
                isGenuine = isGenuine || checkpl.Call<bool>("checkPMInfoSignature", _GOOGLE_SIGNATRE);
                isGenuine = isGenuine || checkpl.Call<bool>("checkPMInfoSignatureReflection", _GOOGLE_SIGNATRE);
                isGenuine = isGenuine || checkpl.Call<bool>("checkInstallerPackageName", "com.android.vending");
                isGenuine = isGenuine || checkpl.Call<bool>("checkInstallerPackageNameReflection", "com.android.vending");
            }
        }
        PlayerData.Cracked = !isGenuine;
    }

    /// <summary>
    /// Diagnostic only. It queries every plugin check and getter with fixed sample arguments and
    /// logs the results as one multi-line message. PlayerData.Cracked is left unchanged.
    /// </summary>
    public void CrackCheck()
    {
        using (var player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (var activity = player.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                var checkpl = new AndroidJavaObject("com.briravan.CheckPlugin", activity);

                string sLog = "genuine: " + Application.genuine + "\n"
            + "genuineCheckAvailable: " + Application.genuine + "\n"
            + "checkDebuggerConnected: " + checkpl.Call<bool>("checkDebuggerConnected") + "\n"
            + "checkDebuggerConnectedReflection: " + checkpl.Call<bool>("checkDebuggerConnectedReflection") + "\n"
            + "checkDebuggable: " + checkpl.Call<bool>("checkDebuggable") + "\n"
            + "checkDebuggableReflection: " + checkpl.Call<bool>("checkDebuggableReflection") + "\n"
            + "getFileLength: " + checkpl.Call<long>("getFileLength") + "\n"
            + "checkFileLength: " + checkpl.Call<bool>("checkFileLength", 100000000L) + "\n"
            + "checkFileLengthReflection: " + checkpl.Call<bool>("checkFileLengthReflection", 100000000L) + "\n"
            + "getLastModified: " + checkpl.Call<long>("getLastModified") + "\n"
            + "checkLastModified: " + checkpl.Call<bool>("checkLastModified", 100000000L) + "\n"
            + "checkLastModifiedReflection: " + checkpl.Call<bool>("checkLastModifiedReflection", 100000000L) + "\n"
            + "getInstallerPackageName: " + checkpl.Call<string>("getInstallerPackageName") + "\n"
            + "checkInstallerPackageName: " + checkpl.Call<bool>("checkInstallerPackageName", "") + "\n"
            + "checkInstallerPackageNameReflection: " + checkpl.Call<bool>("checkInstallerPackageNameReflection", "") + "\n"
            + "getPMInfoSignature: " + checkpl.Call<int>("getPMInfoSignature") + "\n"
            + "checkPMInfoSignature: " + checkpl.Call<bool>("checkPMInfoSignature", 100000000) + "\n"
            + "checkPMInfoSignatureReflection: " + checkpl.Call<bool>("checkPMInfoSignatureReflection", 100000000) + "\n"
            + "getPMCheckSignature: " + checkpl.Call<string>("getPMCheckSignature") + "\n"
            + "checkPMCheckSignature: " + checkpl.Call<bool>("checkPMCheckSignature", "") + "\n"
            + "checkPMCheckSignatureReflection: " + checkpl.Call<bool>("checkPMCheckSignatureReflection", "");
                Debug.Log(sLog);
            }
        }
    }
}
