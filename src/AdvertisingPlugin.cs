/*
 * Single front for rewarded video from three ad networks. Vungle and AdColony are set up in Start,
 * and Unity Ads must also report itself initialised. Availability is true when any network has a
 * video, and playback tries Unity Ads, then Vungle, then AdColony. Sound is muted before a video
 * starts. Each network's callback restores portrait orientation and sound and turns its result
 * into the shared static VideoCompleted or VideoClosed event. Availability changes are raised
 * through AdStatusChanged.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.Advertisements;

public class AdvertisingPlugin : BasePlugin
{
    public static event Action VideoCompleted;
    public static event Action VideoClosed;
    public static event Action<bool> AdStatusChanged;

    private bool _pluginsInitialized = false;
    private string _zoneID;
    protected string _gameVersion;
    private static AdvertisingPlugin _instance;

    /// <summary>
    /// Returns null when no controller exists. Otherwise the plugin is fetched from the controller
    /// once and then reused from the cache.
    /// </summary>
    public static AdvertisingPlugin Instance
    {
        get
        {
            if (PluginsController.Instance == null)
                return null;

            _instance = _instance ?? PluginsController.Instance.LoadPlugin(typeof(AdvertisingPlugin)) as AdvertisingPlugin;

            return _instance;
        }
    }

    protected virtual void Awake()
    {
    }

    private void Start()
    {
        Vungle.init("VUNGLE_ANDROID_APP_ID", "VUNGLE_IOS_APP_ID", "VUNGLE_WINDOWS_APP_ID");

        _zoneID = "ADCOLONY_ZONE_ID";
        AdColony.Configure(PlayerData.GameVersion, "ADCOLONY_APP_ID", new string[] { _zoneID });

        // Set only after both SDK setup calls. IsInitialized also requires Unity Ads to report
        // that it is initialised.
        _pluginsInitialized = true;
    }

    /// <summary>
    /// Handlers are added on enable and removed on disable in matching pairs, so a disabled plugin
    /// gets no network callbacks and no handler is attached twice.
    /// </summary>
    private void OnEnable()
    {
        AdColony.OnVideoStarted += AdColonyVideoStarted;
        AdColony.OnVideoFinishedWithInfo += AdColonyVideoFinished;
        AdColony.OnAdAvailabilityChange += AdColonyAdAvailable;
        AdColony.OnV4VCResult += AdColonyV4CResult;

        Vungle.onAdStartedEvent += VungleVideoStarted;
        Vungle.onAdFinishedEvent += VungleVideoEnded;
        Vungle.adPlayableEvent += VungleVideoAvailable;
    }

    private void OnDisable()
    {
        AdColony.OnVideoStarted -= AdColonyVideoStarted;
        AdColony.OnVideoFinishedWithInfo -= AdColonyVideoFinished;
        AdColony.OnAdAvailabilityChange -= AdColonyAdAvailable;
        AdColony.OnV4VCResult -= AdColonyV4CResult;

        Vungle.onAdStartedEvent -= VungleVideoStarted;
        Vungle.onAdFinishedEvent -= VungleVideoEnded;
        Vungle.adPlayableEvent -= VungleVideoAvailable;
    }

    public override bool IsInitialized()
    {
        return Advertisement.isInitialized && _pluginsInitialized;
    }

    public void DisplayBanner(bool top)
    {
    }

    public void UndisplayBanner()
    {
    }

    public bool VideoAvailable()
    {
        bool result = false;

        // Short-circuit OR: a later network is queried only when the earlier ones have nothing
        // ready.
        result = result || Advertisement.IsReady();
        result = result || Vungle.isAdvertAvailable();
        result = result || AdColony.IsVideoAvailable(_zoneID);

        return result;
    }

    public void DisplayVideo()
    {
        // Fixed priority of Unity Ads, then Vungle, then AdColony. If none is ready, nothing is
        // shown and the sound is left as it was.
        if (Advertisement.IsReady())
        {
            SoundManager.Instance.Mute();
            ShowOptions options = new ShowOptions();
            options.resultCallback = UnityAdsVideoEnded;
            Advertisement.Show(null, options);
        }
        else if (Vungle.isAdvertAvailable())
        {
            SoundManager.Instance.Mute();
            Vungle.playAdWithOptions(new Dictionary<string, object>());
        }
        else if (AdColony.IsVideoAvailable(_zoneID))
        {
            SoundManager.Instance.Mute();
            AdColony.ShowVideoAd(_zoneID);
        }
    }

    /// <summary>
    /// Failed and skipped both raise VideoClosed, so VideoCompleted fires only for a finished
    /// video.
    /// </summary>
    private void UnityAdsVideoEnded(ShowResult result)
    {
        Screen.orientation = ScreenOrientation.Portrait;
        SoundManager.Instance.Unmute();

        switch (result)
        {
            case ShowResult.Failed:
                Debug.Log("Unity Ads Video Failed (Video Closed Event)");
                if (VideoClosed != null)
                    VideoClosed();
            break;
            case ShowResult.Finished:
                Debug.Log("Unity Ads Video Finished");
                if (VideoCompleted != null)
                    VideoCompleted();
            break;
            case ShowResult.Skipped:
                Debug.Log("Unity Ads Video Skipped");
                if (VideoClosed != null)
                    VideoClosed();
            break;
        }
    }

    private void AdColonyVideoStarted()
    {
        Debug.Log("AdColony Video Started");
    }

    private void AdColonyVideoFinished(AdColonyAd adinfo)
    {
        Debug.Log("AdColony Video Finished: " + adinfo.shown);

        Screen.orientation = ScreenOrientation.Portrait;
        SoundManager.Instance.Unmute();

        // AdColony's shown flag alone decides between the completed event and the closed event.
        if (VideoCompleted != null && adinfo.shown)
            VideoCompleted();
        else if (VideoClosed != null && !adinfo.shown)
            VideoClosed();
    }

    private void AdColonyAdAvailable(bool available, string zone_id)
    {
        Debug.Log("AdColony AdAvailable: " + available + " " + zone_id);

        if (AdStatusChanged != null)
            AdStatusChanged(available);
    }

    private void AdColonyV4CResult(bool success, string name, int amount)
    {
        Debug.Log("AdColony V4CResult: " + success + " " + name + " " + amount);
    }

    private void VungleVideoStarted()
    {
       Debug.Log("Vungle Video Started");
    }

    private void VungleVideoEnded(AdFinishedEventArgs args)
    {
        Debug.Log("Vungle Video Viewed: " + args.TimeWatched + " " + args.TotalDuration);

        // A completed view raises VideoCompleted. Anything short of a full view raises
        // VideoClosed.
        if (args.IsCompletedView) {
            Debug.Log("Vungle Video Finished");

            Screen.orientation = ScreenOrientation.Portrait;
            SoundManager.Instance.Unmute();

            if (VideoCompleted != null)
                VideoCompleted();
        } else {
            Screen.orientation = ScreenOrientation.Portrait;
            SoundManager.Instance.Unmute();

            if (VideoClosed != null)
                VideoClosed();

            Debug.Log("Vungle Video Not Viewed!");
        }
    }

    private void VungleVideoAvailable(bool available)
    {
        Debug.Log("Vungle Video Available");

        // Only positive availability is forwarded here, while AdColony forwards both states.
        if (available && AdStatusChanged != null)
            AdStatusChanged(available);
    }

}
