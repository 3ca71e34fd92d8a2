using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;

/// <summary>
/// Base of the game's asset bundle loader (SmashTime_BundleLoader says which bundles and assets the
/// game loads). It downloads every bundle that the manifest lists into the cache, so the game can
/// later load them offline, and remembers each bundle's version (PlayerData) and the address it came
/// from (PlayerPrefs key BundlePath + bundle name; the subclass adds the game version to BundlePath,
/// so a new game version downloads again). It also keeps the collections instantiated from bundles
/// (_collectionObjs) and the bundles opened offline, and clears them when a scene is loaded.
/// Builds made with the USING_LOCAL_BUNDLES symbol (SetupObject) carry every asset in Resources and
/// skip the bundles (ForceLocalLoad).
/// </summary>
public abstract class BundleLoader : MonoBehaviour
{
    public static event Action EventDownloadStarted;
    public static event Action EventDownloadEnded;
    public static event Action EventDownloadError;

    private static BundleLoader _instance;
    public static BundleLoader Instance
    {
        get
        {
            _instance = _instance == null ? FindObjectOfType(typeof(BundleLoader)) as BundleLoader : _instance;
            return _instance;
        }
    }

    public bool ForceLocalLoad
    {
        get
        {
#if USING_LOCAL_BUNDLES
            return true;
#else
            return false;
#endif
        }
    }

    public bool ManagerInitialized { get; set; }
    public bool IsDownloading { get; private set; }
    public float DownloadProgress { get; private set; }

    protected string BundlePath = "BundleUrl_";

    // Ready where declared: the Main HUD loads the hero's skins before this object's Awake runs.
    protected List<BundleData> _collectionObjs = new List<BundleData>();
    protected List<string> _offlineLoadedBundles = new List<string>();
    protected Dictionary<string, AssetBundle> _offlineActiveBundles = new Dictionary<string, AssetBundle>();

    protected void Awake()
    {
    }

    public IEnumerator DownloadBundles()
    {
        IsDownloading = true;
        DownloadProgress = 0f;

        if (EventDownloadStarted != null)
        {
            EventDownloadStarted();
        }

        var manifestRequest = AssetBundleManager.Initialize();
        if (manifestRequest != null)
        {
            // Waited for here, not in a coroutine of this loader's: a scene load stops those (MainHUD).
            yield return manifestRequest;
        }

        AssetBundleManifest manifest = manifestRequest == null ? null : manifestRequest.GetAsset<AssetBundleManifest>();
        if (manifest == null)
        {
            DownloadFailed("manifest not found");
            yield break;
        }

        ManagerInitialized = true;

        string[] bundles = manifest.GetAllAssetBundles();
        for (int i = 0; i < bundles.Length; i++)
        {
            string url = AssetBundleManager.BaseDownloadingURL + bundles[i];
            Hash128 version = manifest.GetAssetBundleHash(bundles[i]);
            WWW request = WWW.LoadFromCacheOrDownload(url, version);

            while (!request.isDone)
            {
                DownloadProgress = (i + request.progress) / bundles.Length;
                yield return null;
            }

            string error = request.error;
            request.Dispose();

            if (error != null)
            {
                DownloadFailed(bundles[i] + ": " + error);
                yield break;
            }

            PlayerData.SetBundleVersion(bundles[i], version);
            PlayerPrefs.SetString(BundlePath + bundles[i], url);
        }

        PlayerData.SetAllBundles(bundles);

        DownloadProgress = 1f;
        IsDownloading = false;

        if (EventDownloadEnded != null)
        {
            EventDownloadEnded();
        }
    }

    public bool AreBundlesDownloaded()
    {
        string[] bundles = PlayerData.GetAllBundles();
        for (int i = 0; i < bundles.Length; i++)
        {
            if (GetLastBundleUrl(bundles[i]) == string.Empty)
            {
                return false;
            }
        }

        return true;
    }

    public string GetLastBundleUrl(string bundleName)
    {
        return PlayerPrefs.GetString(BundlePath + bundleName, string.Empty);
    }

    // The version of a bundle as it was last downloaded.
    public Hash128 GetAllBundles(string bundleName)
    {
        return PlayerData.GetBundleVersion(bundleName);
    }

    public IEnumerator ClearLoadedBundles()
    {
        for (int i = 0; i < _collectionObjs.Count; i++)
        {
            Destroy(_collectionObjs[i].GameObject);
            _collectionObjs[i].UnloadAtlases();
        }
        _collectionObjs.Clear();

        foreach (AssetBundle bundle in _offlineActiveBundles.Values)
        {
            if (bundle != null)
            {
                bundle.Unload(false);
            }
        }
        _offlineActiveBundles.Clear();
        _offlineLoadedBundles.Clear();

        yield return null;
    }

    public void UnloadSkins(EHERO_TYPE heroType, bool forceUnload)
    {
        StartCoroutine(UnloadHeroSkins(heroType, forceUnload));
    }

    public abstract IEnumerator LoadCollection(string bundleName, string assetName = "");
    public abstract IEnumerator LoadCollections(string bundleName, string[] assetNames);
    public abstract IEnumerator LoadLevel(string prefabName);
    public abstract IEnumerator LoadLevelsInfo();
    public abstract IEnumerator LoadBackground(EWORLD_TYPE worldType);
    public abstract IEnumerator LoadEnemy(EENEMY_TYPE enemyType);
    public abstract IEnumerator LoadHero(EHERO_TYPE heroType, int skin = 0);
    public abstract IEnumerator LoadHeroSkins(EHERO_TYPE heroType);
    public abstract IEnumerator LoadBanners();
    public abstract IEnumerator UnloadEnemy(EENEMY_TYPE enemyType, bool forceUnload = false);
    public abstract IEnumerator UnloadHero(EHERO_TYPE heroType, int skin = 0, bool forceUnload = false);
    public abstract IEnumerator UnloadHeroSkins(EHERO_TYPE heroType, bool forceUnload = false);
    public abstract IEnumerator UnloadBanners(bool forceUnload = false);

    private void DownloadFailed(string error)
    {
        Debug.LogWarning("Bundle download failed: " + error);

        IsDownloading = false;

        if (EventDownloadError != null)
        {
            EventDownloadError();
        }
    }
}
