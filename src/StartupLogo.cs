/*
 * Starts the game from the logo scene. It creates the manager prefab if it is missing and plays
 * the logo's exit animation. StartLoading then sends a returning player to the menu, or on a first
 * run goes straight into level 1 and logs an analytics start event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StartupLogo : MonoBehaviour
{
    void Awake()
    {
        // When no Loader exists yet, the SystemManager prefab is instantiated.
        if (Loader.Instance == null)
            Instantiate(Resources.Load<GameObject>("RuntimePrefabs/GameAssets/SystemManager"));
    }

    void Start()
    {
        GetComponent<AnimatedUI>().AnimatedUIExit(true);
    }

    public void StartLoading()
    {
        // Start new game.
        if (PlayerData.GetScore(1) > 0 || PlayerData.MaxLevel > 1)
        {
            Loader.Instance.StartCoroutine(SendAnalytics(true));
            Loader.Instance.LoadMenu();
        }
        else
        {
            // A first run seeds level 1 with a zero score for the initial hero and tells the
            // loader to skip bundle downloads; downloads start in the background only when the
            // network is reachable.
            PlayerData.SetScore(1, 0, 0, PlayerData.INITIAL_HERO);
            PlayerData.CurrentLevel = 1;
            Loader.Instance.SkipBundleDownloads = true;

            if (Application.internetReachability != NetworkReachability.NotReachable)
                 Loader.Instance.StartCoroutine(BundleLoader.Instance.DownloadBundles());

            Loader.Instance.StartCoroutine(SendAnalytics());
            Loader.Instance.LoadLevel();
        }
    }

    private IEnumerator SendAnalytics(bool forceUsage = false)
    {
        while (AnalyticsPlugin.Instance == null)
            yield return null;

        // For returning players it only waits for the analytics plugin, then stops without sending
        // anything.
        if (forceUsage)
            yield break;

        #region Analytics
        // A first run registers a level_start event with the initial hero, its skin, level 1, zero
        // energy spent and a start count of 1.
        Dictionary<string, string> attrDic = new Dictionary<string, string>();
        Dictionary<string, double> metricsDic = new Dictionary<string, double>();
        attrDic.Add("a_hero_selected", PlayerData.INITIAL_HERO.ToString());
        metricsDic.Add("m_level", (double)PlayerData.CurrentLevel);
        metricsDic.Add("m_energy_spent", 0);
        metricsDic.Add("m_skin_selected", (double)PlayerData.GetCurrentSkin(PlayerData.INITIAL_HERO));
        metricsDic.Add("m_starts_count", 1);
        AnalyticsPlugin.Instance.RegisterEvent("level_start", attrDic, metricsDic);
        #endregion
    }
}
