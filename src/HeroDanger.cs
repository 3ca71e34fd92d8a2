/*
 * Drives the "save me" prompt that appears when the hero is in danger. On enable it shows the
 * hero's name and the save price, and starts a ten-second countdown that shrinks a mask. The
 * countdown pauses while a notification or the store is open, and calls NotSaved if it reaches the
 * end. A save is bought through SaveClicked, or through BuySave when the store closes, with the
 * price doubling for each paid save up to a cap. Save tells GameManager the hero was saved, stops
 * the countdown, hides the prompt and logs save_me analytics.
 */
using UnityEngine;
using System;
using System.Collections;

public class HeroDanger : MonoBehaviour
{

    #region Private Constants
    /// <summary>
    /// Price of a save is _SAVE_COST_BASE times 2 raised to min(SavesUsedPrice, _SAVE_COST_CAP).
    /// For example, 0 gives 1000, 2 gives 4000, and 7 or more stays at 32000.
    /// </summary>
    private const int _SAVE_COST_BASE = 1000;
    private const int _SAVE_COST_CAP = 5;
    #endregion

    #region Inspector Variables
    public GameObject mask;
    public tk2dTextMesh saveText;
    public tk2dTextMesh saveCost;
    public tk2dSprite background;
    #endregion

    #region Private Variables
    /// <summary>
    /// Holds the running countdown so that re-enabling or saving can stop it before another is
    /// started.
    /// </summary>
    private IEnumerator _coroutine;
    private Color _backgroundColor;
    private Vector3 _maskSize;
    private int _saveCount;
    #endregion

    #region Unity Events
    public void Awake()
    {
        // Captures the starting colour and mask scale once, so every countdown restarts from the
        // same values.
        _backgroundColor = background.color;
        _maskSize = mask.transform.localScale;
    }
    
    private void OnEnable()
    {
        // Subscribed only while the prompt is active, so a store closing elsewhere does not buy a
        // save.
        StoreMenu.EventClosed += BuySave;
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_DORRAVIA_SCARED, ESOUND_TYPE.FX);

        var gm = GameManager.Instance;

        // Stops any countdown left from an earlier showing so that two never run at once.
        if (_coroutine != null)
            StopCoroutine(_coroutine);

        _coroutine = AnimationCoroutine();
        StartCoroutine(_coroutine);

        LanguageManager.Instance.SetText(20000, saveText, LanguageManager.Instance.GetText(HeroData.HERO_NAMES[gm.Hero.HeroType][0]).Text);

        // Saves are free on levels that cost no energy
        if (gm.GameMode == EGAME_MODE.LEVEL && LevelManager.GetInstance().CurrentLevel.energy == 0)
            saveCost.text = "0";
        else
            saveCost.text = ((1 << Mathf.Min(gm.SavesUsedPrice, _SAVE_COST_CAP)) * _SAVE_COST_BASE).ToString("#,0").Replace(',', ' ');
    }

    private void OnDisable()
    {
        StoreMenu.EventClosed -= BuySave;
        // Stops any iTween animation still running on the mask when the prompt hides.
        iTween.Stop(mask);
    }
    #endregion

    #region Private Methods
    private void NotSaved()
    {
        // Resets the save count before reporting the failure to GameManager.
        _saveCount = 0;
        GameManager.Instance.HeroNotSaved();
        gameObject.SetActive(false);
    }

    private void SaveClicked()
    {
        // Saves are free on levels that cost no energy
        var cost = 0;
        if (GameManager.Instance.GameMode != EGAME_MODE.LEVEL || LevelManager.GetInstance().CurrentLevel.energy > 0)
            cost = (1 << Mathf.Min(GameManager.Instance.SavesUsedPrice, _SAVE_COST_CAP)) * _SAVE_COST_BASE;
        // Saves only when the balance covers the cost; a free save (cost 0) always passes.
        if (PlayerData.Coins - cost >= 0)
            Save(true);

        PlayerData.Coins -= cost;
    }

    /// <summary>
    /// Stops the countdown before hiding the prompt so that NotSaved cannot fire afterwards.
    /// </summary>
    void Save(bool incrementCost)
    {
        _saveCount++;
        GameManager.Instance.HeroSaved(incrementCost);
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }
        gameObject.SetActive(false);

        var dataString = new System.Collections.Generic.Dictionary<string, string>();
        var dataFloat = new System.Collections.Generic.Dictionary<string, double>();

        // Level or arena id from the analytics plugin, used both as the key into LevelStarts and
        // as m_level.
        var level = SmashTime_AnalyticsPlugin.GetInstance().GetLevelOrArena(false);

        // Defaults to 1 when this level has no recorded starts.
        int hasBeenPlayed = 1;
        if (PlayerData.LevelStarts.ContainsKey(level))
            hasBeenPlayed = PlayerData.LevelStarts[level];


        // Recomputed after HeroSaved, so it reflects SavesUsedPrice as GameManager holds it at
        // this point.
        var cost = 0;
        if (GameManager.Instance.GameMode != EGAME_MODE.LEVEL || LevelManager.GetInstance().CurrentLevel.energy > 0)
            cost = (1 << Mathf.Min(GameManager.Instance.SavesUsedPrice, _SAVE_COST_CAP)) * _SAVE_COST_BASE;


        dataString.Add("a_hero_selected", PlayerData.CurrentHero.ToString());

        dataFloat.Add("m_level", level);
        dataFloat.Add("m_lev_dur", GameManager.Instance.GameplayTimer);
        dataFloat.Add("m_skin_selected", PlayerData.GetCurrentSkin(PlayerData.CurrentHero));
        dataFloat.Add("m_starts_count", hasBeenPlayed);
        dataFloat.Add("m_coins_spent", cost);
        dataFloat.Add("m_save_me", GameManager.Instance.SavesUsedCounter);
        dataFloat.Add("m_gems_spent", 0.0f);


        AnalyticsPlugin.Instance.RegisterEvent("save_me", dataString, dataFloat);
    }
    #endregion

    #region Coroutines
    IEnumerator AnimationCoroutine()
    {
        var totalTime = 10.0F;
        var time = 0.0F;

        var size = _maskSize;
        var color = _backgroundColor;
        color.a = 1;
        // Resets the mask to full size and the background to full opacity before counting down.
        mask.transform.localScale = size;
        background.color = color;

        var notification = MainNotification.Instance;
        var store = MainHUD.Instance.storeMenu.gameObject;

        while (time < totalTime)
        {
            // Time advances once per frame, but only while neither the notification nor the store
            // is open, so opening the store pauses the countdown.
            yield return new WaitForEndOfFrame();

            if (notification.Opened || store.activeInHierarchy)
                continue;

            time += Time.deltaTime;

            // Shrinks both x and y from the starting x scale to 0, easing out over 10 s; at 5 s
            // elapsed the eased value is 0.25 of the way from 0, so the mask is at three quarters
            // of its size.
            size.y = size.x = SystemManager.EaseOutQuad(_maskSize.x, 0, time / totalTime);
            mask.transform.localScale = size;
        }

        NotSaved();
    }
    #endregion

    #region Callbacks
    /// <summary>
    /// Called when the store closes; if the player can now afford the save, it goes through
    /// SaveClicked.
    /// </summary>
    void BuySave()
    {
        // Saves are free on levels that cost no energy
        var cost = 0;
        if (GameManager.Instance.GameMode != EGAME_MODE.LEVEL || LevelManager.GetInstance().CurrentLevel.energy > 0)
            cost = (1 << Mathf.Min(GameManager.Instance.SavesUsedPrice, _SAVE_COST_CAP)) * _SAVE_COST_BASE;

        if (PlayerData.Coins - cost >= 0)
            SaveClicked();
    }
    #endregion
}
