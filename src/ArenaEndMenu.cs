/*
 * Runs the arena results screen: it lays out one icon and kill counter per enemy type, then plays
 * a timed intro in which the coin score counts up while the kill counters count down and a coin
 * stack rises in a pot. The player can watch a rewarded video to double the coins, or collect
 * them. Collecting credits the coins, logs analytics, and then restarts the arena. It then either
 * slides to the leaderboard menu or waits for a highscore popup to close first. OnEnable resets
 * every widget and starts the StartAnimation coroutine, so each showing replays from a clean
 * state. _coins and _coinsPosIndex are shared between the animation, the video callback and the
 * collect step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaEndMenu : AnimatedMenu {
    #region CONSTANTS
    private readonly Vector3 _KILLED_POINT_OF_ORIGIN = new Vector3(0, 1.46f, 0);
    private const float _KILLED_SPACING = 2.25f;
    /// <summary>
    /// Ordered coin thresholds paired with local Y targets for the pot coin stack. StartAnimation
    /// picks the first entry whose key exceeds _coins. For example, 120 coins stops at the 500
    /// entry, so index 1 and y = -1. The last entry is kept spare so that VideoCallback can always
    /// step one index higher.
    /// </summary>
    private readonly List<KeyValuePair<int, float>> _COINS_SCORE_Y = new List<KeyValuePair<int, float>>() { new KeyValuePair<int, float>(50, -1.6f), new KeyValuePair<int, float>(500, -1), new KeyValuePair<int, float>(1000, -0.55f), new KeyValuePair<int, float>(9999999, 0) };
    private readonly string[] _BLARGH_SPRITES = new string[] { "blob1", "blob2", "blob3", "blob4" };
    /// <summary>
    /// Indexed by (int)EENEMY_TYPE, like _BLARGH_SPRITES, enemiesHit, _icons and _counters, so
    /// these lists must stay in the same enemy-type order.
    /// </summary>
    private readonly Color[] _BLARGH_COUNTER_COLORS = new Color[] { new Color(200f / 255f, 160f / 255f, 210f / 255f), new Color(115f / 255f, 210f / 255f, 245f / 255f), new Color(160f / 255f, 225f / 255f, 150f / 255f), new Color(245f / 255f, 165f / 255f, 165f / 255f) };
    /// <summary>
    /// Enemy types listed here get no icon or counter, both when the menu is laid out and while
    /// counters tick down.
    /// </summary>
    private readonly List<EENEMY_TYPE> _EXCLUDED_ENEMIES = new List<EENEMY_TYPE>() { EENEMY_TYPE.GOLDEN_BOUNCINI };
    private const float _SMASHTEXT_Y_OFFSET = -1;
    private const float _SMASHTEXT_MOVE_TIME = 1.5f;
    private const float _BLARGHICON_SCALE_TIME = 0.5f;
    private const float _BLARGHICON_SCALE_DELAY = 0.2f;
    private const float _BLARGHICON_SCALE_TIME2 = 0.3f;
    private const float _BLARGHICON_SCALE_VALUE = 1.2f;
    private const float _COUNTERS_Y_OFFSET = 0.5f;
    private const float _COUNTERS_MOVE_TIME = 0.4f;
    private const float _COUNTERS_SCALE_TIME = 0.2f;
    private const float _COUNTERS_SCALE_VALUE = 1.4f;
    private const float _POT_MOVE_VALUE = 0.2f;
    private const float _POT_MOVE_TIME = 0.7f;
    private const float _SHADOW_SCALE_VALUE = 0.9f;
    private const float _COUNTER_DECREASE_TIME = 0.5f;
    private const float _COLLECT_Y_OFFSET = -3f;
    private const float _COLLECTICON_Y_OFFSET = -3.5f;
    private const float _COLLECT_MOVE_TIME = 0.5f;
    private const float _FALLING_COIN_Z = -0.001f;
    private const float _FALLING_SPAWN_Y = 4f;
    private const float _FALLING_LIMIT_Y = 0.5f;
    private const float _FALLING_SPAWN_TIME = 0.05f;
    private const float _FALLING_X_OFFSET = 2.7f;
    private const float _FALLING_COIN_TIME = 0.2f;
    private const float _MENUS_X_OFFSET = 25;
    private const float _MENUS_Y_HIDE = 700;
    private const float _MENUS_MOVE_TIME = 1;
    #endregion
    #region SERIALIZED_VARIABLES
    public GameObject infoArea;
    public GameObject prizeArea;
    public GameObject videoButton;
    public GameObject videoText;
    public GameObject potCoins;
    public GameObject pot;
    public GameObject collectButton;
    public tk2dTextMesh coinsText;
    public tk2dTextMesh smashText;
    public List<GameObject> enemiesHit;
    public AnimatedUI lights;
    public tk2dTextMesh scoreText;
    public GameObject potShadow;
    public GameObject bottomCoins;
    public GameObject marks;
    public tk2dTextMesh doubleText;
    #endregion
    #region PRIVATE_VARIABLES
    private Dictionary<Enemy, Transform> _enemyOriginalParent;
    private Dictionary<Enemy, List<UnityEngine.Vector3>> _enemyOriginalTransform;
    private Dictionary<Enemy, int> _enemyLayer;
    private List<GameObject> _spawnedCoins;
    private int _coins;
    private List<GameObject> _activeEnemies;
    private List<tk2dSprite> _icons;
    private List<tk2dTextMesh> _counters;
    private float _initCoinsY;
    private float _initSmashTextY;
    private float _initCountersY;
    private float _initPotY;
    private List<tk2dSlicedSprite> _marksSprites;
    private int _coinsPosIndex;
    private Vector3 _originalPos;
    Dictionary<EENEMY_TYPE, int> _killedCounters;
    private bool _videoWatched;
    private float _origVideoBtnZ;
    private float _origBotCoinsZ;
    private float _origPotZ;
    private const float _POT_FALL_TIME = 1.8f;
    private const float _COIN_ANIMATION_TIME = 1f;
    private const float _COIN_Z_OFFSET = 0.03f;
    private const ESOUND _COIN_MOVE_SOUND = ESOUND.FX_UI_CHAMP_COINS;
    private const float _COIN_SOUND_DELAY = 0.3f;
    private const float _INITIAL_DELAY = 1f;
    private const float _END_POT_Z_ADD = 3.5f;
    private const float _END_BOTCOINS_Z_ADD = 4f;
    private const float _END_VIDEOBTN_Z_ADD = 5.01f;
    #endregion
    #region PUBLIC METHODS
    private void Awake() {
        this._icons = new List<tk2dSprite>();
        this._counters = new List<tk2dTextMesh>();
        this._marksSprites = new List<tk2dSlicedSprite>();
        this._spawnedCoins = new List<GameObject>();
        this._initCoinsY = potCoins.transform.localPosition.y;
        this._initPotY = pot.transform.localPosition.y;
        // The smash text is parked one unit below its resting place, and StartAnimation moves it
        // back up by the same offset while fading it in.
        this._initSmashTextY = smashText.transform.localPosition.y + _SMASHTEXT_Y_OFFSET;
        this._originalPos = this.transform.localPosition;
        foreach (tk2dSlicedSprite t in marks.GetComponentsInChildren<tk2dSlicedSprite>(true)) {
            this._marksSprites.Add(t);
        }
        // Slot i of enemiesHit is treated as enemy type i. Only the first sprite and the first
        // text mesh under each slot are used as its icon and counter.
        for (int i = 0; i < this.enemiesHit.Count; i++) {
            this._icons.Add(this.enemiesHit[i].GetComponentsInChildren<tk2dSprite>(true)[0]);
            this._counters.Add(this.enemiesHit[i].GetComponentsInChildren<tk2dTextMesh>(true)[0]);
        }
        // Every counter is reset to the first counter's Y plus 0.5, and StartAnimation then drops
        // them 0.5, so all of them fall into line together. This requires enemiesHit to be
        // non-empty.
        this._initCountersY = this._counters[0].transform.localPosition.y + _COUNTERS_Y_OFFSET;
        // Rest Z values are recorded so OnEnable can undo the Z pushes that SlideMenus applies on
        // exit.
        this._origPotZ = pot.transform.localPosition.z;
        this._origBotCoinsZ = bottomCoins.transform.localPosition.z;
        this._origVideoBtnZ = videoButton.transform.localPosition.z;
        base.Awake();
    }
    private void OnEnable() {

        // The dictionaries are created once and cleared on later enables, so every showing starts
        // with no active enemies.
        if (this._activeEnemies == null) {
            this._activeEnemies = new List<GameObject>();
            this._enemyOriginalParent = new Dictionary<Enemy, Transform>();
            this._enemyOriginalTransform = new Dictionary<Enemy, List<Vector3>>();
            this._enemyLayer = new Dictionary<Enemy, int>();
        } else {
            this._activeEnemies.Clear();
            this._enemyOriginalParent.Clear();
            this._enemyOriginalTransform.Clear();
            this._enemyLayer.Clear();
        }

        // Both handlers are subscribed before the early return below, so OnDisable can always
        // unsubscribe them in pairs.
        AdvertisingPlugin.VideoCompleted += VideoCallback;
        HighScorePopup.EventClosed += this.RestartArena;
        if (!this._firstEnable) {
            // With a zero score there is nothing to show, so the menu jumps straight to the
            // leaderboard. It returns before StartAnimation and base.OnEnable run.
            if (ArenaManager.GetInstance().CurrentScore == 0) {
                this.RestartArena(true);
                return;
            } else {
                // A copy of the kill counts is taken, so the display and the later countdown in
                // UpdateCounters are unaffected by further changes in EnemyManager.
                this._killedCounters = new Dictionary<EENEMY_TYPE, int>(EnemyManager.Instance.KilledCounters);
                for (int i = 0; i < this.enemiesHit.Count; i++) {
                    this.enemiesHit[i].SetActive(false);
                }
                foreach (KeyValuePair<EENEMY_TYPE, int> p in this._killedCounters) {
                    if (this._EXCLUDED_ENEMIES.Contains(p.Key)) continue;
                    enemiesHit[(int)p.Key].SetActive(true);
                    this._counters[(int)p.Key].text = p.Value.ToString();
                    this._counters[(int)p.Key].color = this._BLARGH_COUNTER_COLORS[(int)p.Key];
                    this._counters[(int)p.Key].Commit();

                    // Types with zero kills stay visible with a 0 counter, but keep whatever
                    // default sprite their icon already had.
                    if (p.Value > 0) {
                        this._icons[(int)p.Key].SetSprite(this._BLARGH_SPRITES[(int)p.Key]);
                    }
                    this._activeEnemies.Add(enemiesHit[(int)p.Key]);
                }
            }
        }
        // The active icons are centred on _KILLED_POINT_OF_ORIGIN. With 3 icons the first goes to
        // -2.25 and the rest follow at 0 and 2.25. With 4 icons it goes to -4.5 + 1.125 = -3.375,
        // then -1.125, 1.125 and 3.375.
        if (this._activeEnemies.Count > 0) {
            this._activeEnemies[0].transform.localPosition = this._KILLED_POINT_OF_ORIGIN;
            this._activeEnemies[0].transform.Translate(-1f * _KILLED_SPACING * Mathf.Floor(this._activeEnemies.Count / 2f), 0, 0);
            // A scale of (0,0,1) collapses the icon in X and Y, so it stays invisible until
            // StartAnimation scales it up.
            this._activeEnemies[0].transform.localScale = Vector3.forward;
            if (this._activeEnemies.Count % 2 == 0) {
                this._activeEnemies[0].transform.Translate(_KILLED_SPACING / 2f, 0, 0);
            }
            for (int i = 1; i < this._activeEnemies.Count; i++) {
                this._activeEnemies[i].transform.position = this._activeEnemies[0].transform.position;
                this._activeEnemies[i].transform.Translate(_KILLED_SPACING * i, 0, 0);
                this._activeEnemies[i].transform.localScale = Vector3.forward;
            }
        }
        // The coin total is read in a deferred callback, not immediately. StartAnimation does not
        // use _coins until after its one-second initial delay.
        SystemManager.Instance.EndFrameExecution(() => {
            this._coins = Mathf.RoundToInt(ArenaManager.GetInstance().CoinsCounter);
        });
        
        // The following lines restore every position, alpha and visibility that the intro, the
        // video and the exit animation change, so a re-shown menu replays from scratch.
        this.transform.localPosition = this._originalPos;
        this._coinsPosIndex = 0;
        this.potCoins.transform.localPosition = new Vector3(this.potCoins.transform.localPosition.x, this._initCoinsY, this.potCoins.transform.localPosition.z);
        this.smashText.transform.localPosition = new Vector3(this.smashText.transform.localPosition.x, this._initSmashTextY, this.smashText.transform.localPosition.z);
        for (int i = 0; i < this._counters.Count; i++) {
            this._counters[i].transform.localPosition = new Vector3(this._counters[i].transform.localPosition.x, this._initCountersY, this._counters[i].transform.localPosition.z);
            this._counters[i].color = new Color(this._counters[i].color.r, this._counters[i].color.g, this._counters[i].color.b, 0);
        }
        this.smashText.color = Color.clear;
        this.pot.transform.localScale = Vector3.forward;
        this.pot.transform.localPosition = new Vector3(this.pot.transform.localPosition.x, this._initPotY, this._origPotZ);
        this.scoreText.color = new Color(this.scoreText.color.r, this.scoreText.color.g, this.scoreText.color.b, 0);
        this.scoreText.text = "0";
        this.marks.SetActive(false);
        this.videoButton.SetActive(false);
        this.bottomCoins.SetActive(false);
        this.collectButton.SetActive(false);
        for (int i = 0; i < this._marksSprites.Count; i++) {
            this._marksSprites[i].color = Color.clear;
        }
        this.doubleText.color = new Color(this.doubleText.color.r, this.doubleText.color.g, this.doubleText.color.b, 0);
        this.lights.gameObject.SetActive(false);
        this._videoWatched = false;
        this.videoButton.transform.localPosition = new Vector3(this.videoButton.transform.localPosition.x, this.videoButton.transform.localPosition.y, this._origVideoBtnZ);
        this.bottomCoins.transform.localPosition = new Vector3(this.bottomCoins.transform.localPosition.x, this.bottomCoins.transform.localPosition.y, this._origBotCoinsZ);

        base.StartCoroutine(StartAnimation());

        base.OnEnable();
    }
    private void OnDisable() {
        AdvertisingPlugin.VideoCompleted -= VideoCallback;
        HighScorePopup.EventClosed -= this.RestartArena;
        // Each recorded enemy is put back under its original parent before its local position and
        // scale are restored, so those values are applied relative to that parent. Index 0 of the
        // stored list is the position and index 1 is the scale.
        foreach (KeyValuePair<Enemy, List<UnityEngine.Vector3>> p in this._enemyOriginalTransform) {
            p.Key.gameObject.transform.parent = this._enemyOriginalParent[p.Key];
            p.Key.gameObject.transform.localPosition = p.Value[0];
            p.Key.gameObject.transform.localScale = p.Value[1];
            p.Key.gameObject.layer = this._enemyLayer[p.Key];
            p.Key.PlayAnimation(EENEMY_ANIMATIONS.SMASH);
        }
    }
    #endregion
    #region PRIVATE_METHODS
    private void WatchVideoDouble() {
        AdvertisingPlugin.Instance.DisplayVideo();
    }
    /// <summary>
    /// Runs when a rewarded video completes. It raises the coin stack one threshold step and
    /// doubles _coins. The analytics value _coins / 2 reports the pre-doubling amount: for example,
    /// 120 becomes 240 and 120 is logged.
    /// </summary>
    private void VideoCallback() {
        iTween.MoveTo(potCoins, iTween.Hash("y", _COINS_SCORE_Y[++_coinsPosIndex].Value, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.linear));
        _coins *= 2;
        coinsText.text = _coins.ToString();
        videoButton.SetActive(false);
        marks.SetActive(false);
        bottomCoins.SetActive(false);
        doubleText.gameObject.SetActive(false);
        _videoWatched = true;

        Dictionary<string, string> strings = new Dictionary<string, string>();
        Dictionary<string, double> values = new Dictionary<string, double>();
        strings.Add("a_site", "arena end menu");
        values.Add("m_coins_won", _coins / 2);
        values.Add("m_gems_won", 0);
        AnalyticsPlugin.Instance.RegisterEvent("ad_watched", strings, values);
    }
    /// <summary>
    /// Credits the coins first, then sends the end-of-arena analytics. The CollectAnimation
    /// coroutine started here later restarts the arena.
    /// </summary>
    private void CollectCoins() {
        base.StartCoroutine(CollectAnimation());
        PlayerData.Coins += _coins;

        ArenaManager arenaManager = ArenaManager.GetInstance();

        Dictionary<string, string> strings = new Dictionary<string, string>();
        Dictionary<string, double> values = new Dictionary<string, double>();
        int levelSelected = SmashTime_AnalyticsPlugin.GetInstance().GetLevelOrArena(false, true);
        int starts = 1;
        if (PlayerData.LevelStarts.ContainsKey(levelSelected)) {
            starts = PlayerData.LevelStarts[levelSelected];
        }
        // The outcome is checked in priority order. A hero whose previous state was CAUGHT counts
        // as eaten even if the timer also ran out. Otherwise a timer at or below zero means a
        // timeout, and anything else means the animal was smashed.
        string levelResult = string.Empty;
        if (arenaManager.Hero.PreviousState.StateType == EHERO_STATE.CAUGHT) {
            levelResult = "hero eaten";
        } else if (arenaManager.TimeOutTimer <= 0) {
            levelResult = "out of time";
        } else {
            levelResult = "animal smashed";
        }
        strings.Add("a_hero_selected", PlayerData.CurrentHero.ToString());
        strings.Add("a_level_result", levelResult);
        values.Add("m_level", levelSelected);
        values.Add("m_skin_selected", PlayerData.GetCurrentSkin(PlayerData.CurrentHero));
        values.Add("m_starts_count", starts);
        // The logged score excludes the extra skin bonus.
        values.Add("m_score", arenaManager.CurrentScore - arenaManager.ExtraSkinScore);
        values.Add("m_save_me", arenaManager.SavesUsedCounter);
        values.Add("m_mult", arenaManager.MaxScoreMultiplier);
        values.Add("m_lev_dur", GameManager.Instance.GameplayTimer);
        // Halving undoes the video doubling, so both events report the base coin win.
        values.Add("m_coins_won", _videoWatched ? _coins / 2 : _coins);
        values.Add("m_gems_won", 0);

        AnalyticsPlugin.Instance.RegisterEvent("arena_end", strings, values);
        SmashTime_AnalyticsPlugin.GetInstance().RegisterEndGameEvent(GameManager.Instance.SavesUsedCounter, starts, levelResult);

        if (!_videoWatched && this.videoButton.activeSelf) {
            this.videoButton.GetComponent<AnimatedUI>().AnimatedUIExit(true);
        }
    }

    /// <summary>
    /// When there are coins, the stack falls back to its start height while the HUD flies copies of
    /// the coins from just behind the coin text. The coroutine then waits 0.3 s for the sound plus
    /// a further 3.3 s. With a new highscore, the popup is spawned and its EventClosed event,
    /// subscribed in OnEnable, triggers RestartArena later. Otherwise the arena restarts at once.
    /// </summary>
    private IEnumerator CollectAnimation() {
        if (_coins > 0) {
            iTween.MoveTo(potCoins.gameObject, iTween.Hash("y", _initCoinsY, "time", _POT_FALL_TIME, "islocal", true, "easetype", iTween.EaseType.linear));
            lights.AnimatedUIExit(false);
            MainHUD.Instance.CopiesAnimation(EPRIZE_TYPE.COIN, new Vector3(coinsText.transform.position.x, coinsText.transform.position.y, coinsText.transform.position.z + _COIN_Z_OFFSET), _coins, _POT_FALL_TIME, _COIN_ANIMATION_TIME, true);

            yield return new WaitForSeconds(_COIN_SOUND_DELAY);
            SmashTime_SoundManager.GetInstance().Play(_COIN_MOVE_SOUND, ESOUND_TYPE.FX);
            yield return new WaitForSeconds(3.3f);
        }
        if (ArenaManager.GetInstance().CurrentArena.NewHighscore) {
            Instantiate(Resources.Load("RuntimePrefabs/UI/Highscore Popup"));
        } else {
            this.RestartArena();
        }
    }

    private void RestartArena() {
        this.RestartArena(false);
    }

    /// <summary>
    /// The arena restart is deferred by one frame in both branches. With forceLeaderboard, the
    /// arena menu is shown straight away and this menu is switched off without its exit animation.
    /// Otherwise SlideMenus plays that animation first.
    /// </summary>
    private void RestartArena(bool forceLeaderboard) {
        SystemManager.Instance.NextFramesExecution(1, () => {
            ArenaManager.GetInstance().Restart();
        });
        if (forceLeaderboard) {
            GameObject menu = ArenaUIManager.GetInstance().arenaMenu.gameObject;
            menu.transform.localPosition = new Vector3(menu.transform.localPosition.x, _MENUS_Y_HIDE, menu.transform.localPosition.z);
            menu.SetActive(true);
            menu.GetComponent<ArenaMenu>().ShowLeaderboards();
            this.gameObject.SetActive(false);
        } else {
            base.StartCoroutine(this.SlideMenus());
        }
    }

    /// <summary>
    /// Before the exit animation, the arena menu is parked off-screen at Y 700, and the pot, bottom
    /// coins and video button are pushed back in Z. OnEnable later restores those Z values. Once
    /// the exit clip's length has elapsed, the arena menu is shown with leaderboards and this menu
    /// is disabled.
    /// </summary>
    private IEnumerator SlideMenus() {

        GameObject arenaMenu = ArenaUIManager.GetInstance().arenaMenu.gameObject;
        arenaMenu.transform.localPosition = new Vector3(arenaMenu.transform.localPosition.x, _MENUS_Y_HIDE, arenaMenu.transform.localPosition.z);

        this.bottomCoins.transform.localPosition += Vector3.forward * _END_BOTCOINS_Z_ADD;
        this.videoButton.transform.localPosition += Vector3.forward * _END_VIDEOBTN_Z_ADD;
        this.pot.transform.localPosition += Vector3.forward * _END_POT_Z_ADD;

        Animation animation = base.GetComponent<Animation>();
        animation.Play("ArenaEndMenu Exit");
        SystemManager.Instance.TimeExecution(animation["ArenaEndMenu Exit"].length, () => {
            arenaMenu.SetActive(true);
            arenaMenu.GetComponent<ArenaMenu>().ShowLeaderboards();
            this.gameObject.SetActive(false);
        });
        yield return null;
    }

    /// <summary>
    /// Plays the intro as a fixed timeline. After a 1 s delay the info area slides in, then the
    /// smash text rises and fades in. Next the icons and pot pop to 1.2 scale and settle at 1 while
    /// the pot starts bobbing. The counters then drop in, fade in and pulse, and last comes the
    /// coin tally.
    /// </summary>
    private IEnumerator StartAnimation() {
        yield return new WaitForSeconds(_INITIAL_DELAY);
        iTween.MoveTo(this.infoArea, iTween.Hash("x", 0, "time", 0.6666667f, "islocal", true, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.5f);
        iTween.MoveBy(this.smashText.gameObject, iTween.Hash("y", -1 * _SMASHTEXT_Y_OFFSET, "islocal", true, "time", _SMASHTEXT_MOVE_TIME, "easetype", iTween.EaseType.easeOutCubic));

        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", _SMASHTEXT_MOVE_TIME, "onupdate", "UpdateSmashAlpha", "easetype", iTween.EaseType.easeOutCubic));

        yield return new WaitForSeconds(0.75f / 2f);
        for (int i = 0; i < this._activeEnemies.Count; i++) {
            iTween.ScaleTo(this._activeEnemies[i], iTween.Hash("x", _BLARGHICON_SCALE_VALUE, "y", _BLARGHICON_SCALE_VALUE, "time", _BLARGHICON_SCALE_TIME, "delay", _BLARGHICON_SCALE_DELAY, "easetype", iTween.EaseType.easeInQuad));
        }
        iTween.ScaleTo(this.pot, iTween.Hash("x", _BLARGHICON_SCALE_VALUE, "y", _BLARGHICON_SCALE_VALUE, "time", _BLARGHICON_SCALE_TIME, "delay", _BLARGHICON_SCALE_DELAY, "easetype", iTween.EaseType.easeInQuad));
        yield return new WaitForSeconds(_BLARGHICON_SCALE_TIME);
        for (int i = 0; i < this._activeEnemies.Count; i++) {
            iTween.ScaleTo(this._activeEnemies[i], iTween.Hash("x", 1f, "y", 1f, "time", _BLARGHICON_SCALE_TIME2, "delay", _BLARGHICON_SCALE_DELAY, "easetype", iTween.EaseType.easeOutCirc));
        }
        // The pot settles without the 0.2 s delay that the icons use.
        iTween.ScaleTo(this.pot, iTween.Hash("x", 1f, "y", 1f, "time", _BLARGHICON_SCALE_TIME2, "easetype", iTween.EaseType.easeOutCirc));
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", _BLARGHICON_SCALE_TIME2, "easetype", iTween.EaseType.easeOutCirc, "onupdate", "UpdateScoreAlpha"));
        // The pot bobs up and down by ping-pong while its shadow shrinks and moves opposite to it.
        // These loops run until they are stopped near the end of this coroutine.
        iTween.MoveBy(this.pot, iTween.Hash("y", _POT_MOVE_VALUE, "time", _POT_MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong));
        iTween.ScaleTo(this.potShadow, iTween.Hash("x", _SHADOW_SCALE_VALUE, "time", _POT_MOVE_TIME, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong));
        iTween.MoveBy(this.potShadow, iTween.Hash("y", -1 * _POT_MOVE_VALUE, "time", _POT_MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeInOutQuad, "looptype", iTween.LoopType.pingPong));
        for (int i = 0; i < this._counters.Count; i++) {
            iTween.MoveBy(this._counters[i].gameObject, iTween.Hash("y", -1 * _COUNTERS_Y_OFFSET, "time", _COUNTERS_MOVE_TIME, "delay", _BLARGHICON_SCALE_DELAY, "islocal", true, "easetype", iTween.EaseType.linear));
        }
        iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", _COUNTERS_MOVE_TIME, "delay", _BLARGHICON_SCALE_DELAY, "onupdate", "UpdateCountersAlpha", "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(_BLARGHICON_SCALE_DELAY + _COUNTERS_MOVE_TIME);
        for (int i = 0; i < this._counters.Count; i++) {
            iTween.ScaleTo(this._counters[i].gameObject, iTween.Hash("x", _COUNTERS_SCALE_VALUE, "y", _COUNTERS_SCALE_VALUE, "time", _COUNTERS_SCALE_TIME, "easetype", iTween.EaseType.easeInQuad));
        }
        yield return new WaitForSeconds(_COUNTERS_SCALE_TIME);
        for (int i = 0; i < this._counters.Count; i++) {
            iTween.ScaleTo(this._counters[i].gameObject, iTween.Hash("x", 1f, "y", 1f, "time", _COUNTERS_SCALE_TIME, "easetype", iTween.EaseType.easeOutQuad));
        }
        yield return new WaitForSeconds(_COUNTERS_SCALE_TIME);
        // The coin tally, lights and video offer are skipped entirely when no coins were won.
        if (_coins > 0) {
            float targetCoinsY = 0;
            for (int i = 0; i < this._COINS_SCORE_Y.Count; i++) {
                if (_coins < this._COINS_SCORE_Y[i].Key) {
                    this._coinsPosIndex = i;
                    targetCoinsY = this._COINS_SCORE_Y[this._coinsPosIndex].Value;
                    break;
                }
            }
            // Landing on the last threshold, which means 1000 or more coins, is pulled back one
            // step so the spare top entry remains for VideoCallback. For example, 1500 coins gives
            // index 2 and y = -0.55.
            if (this._coinsPosIndex == this._COINS_SCORE_Y.Count - 1) {
                this._coinsPosIndex -= 1;
                targetCoinsY = this._COINS_SCORE_Y[this._coinsPosIndex].Value;
            }
            // The tally lasts 0.5 s per threshold step. For example, index 1 gives 1.0 s for both
            // the count and the stack rise.
            float totalDecreaseTime = _COUNTER_DECREASE_TIME * (this._coinsPosIndex + 1);
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", totalDecreaseTime, "easetype", iTween.EaseType.easeOutQuad, "onupdate", "UpdateCounters"));
            iTween.MoveTo(potCoins.gameObject, iTween.Hash("y", targetCoinsY, "time", totalDecreaseTime, "islocal", true, "easetype", iTween.EaseType.linear));

            SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_CHAMP_LOOT_FILL, ESOUND_TYPE.FX);

            yield return new WaitForSeconds(totalDecreaseTime);
            this.lights.gameObject.SetActive(true);
            this.lights.AnimatedUIStart(true);
            // The video button, its text, and later the bottom coins, marks and double text are
            // shown only when a video can be played. The collect button is always shown.
            bool videoAvailable = AdvertisingPlugin.Instance.VideoAvailable();
            this.videoButton.gameObject.SetActive(videoAvailable);
            this.videoText.SetActive(videoAvailable);
            this.collectButton.SetActive(true);
            // The bottom coins wait for half of the video button's start time. They then slide in
            // from the button's X over the other half, while the double marks fade in.
            yield return new WaitForSeconds(this.videoButton.GetComponent<AnimatedUI>().startTime / 2f);
            this.bottomCoins.SetActive(videoAvailable);
            this.marks.SetActive(videoAvailable);
            this.doubleText.gameObject.SetActive(videoAvailable);
            float moveTime = this.videoButton.GetComponent<AnimatedUI>().startTime / 2f;
            foreach (Transform t in this.bottomCoins.GetComponentsInChildren<Transform>(true)) {
                // The parent object itself is skipped, so only its children slide.
                if (t.GetInstanceID() != this.bottomCoins.GetInstanceID()) {
                    iTween.MoveFrom(t.gameObject, iTween.Hash("x", this.videoButton.transform.localPosition.x, "islocal", true, "time", moveTime, "easetype", iTween.EaseType.linear));
                }
            }
            iTween.ValueTo(this.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", moveTime, "onupdate", "UpdateDoubleAlpha", "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(moveTime);
        }
        // The pot and shadow loops are stopped, and the coroutine waits one frame before starting
        // the tweens that return them to rest.
        iTween.Stop(this.pot);
        iTween.Stop(this.potShadow);
        yield return null;
        iTween.MoveTo(this.pot, iTween.Hash("y", _initPotY, "time", _POT_MOVE_TIME, "islocal", true, "easetype", iTween.EaseType.easeOutQuad));
        iTween.ScaleTo(this.potShadow, iTween.Hash("x", 1f, "time", _POT_MOVE_TIME, "easetype", iTween.EaseType.easeOutQuad));
        yield return new WaitForSeconds(0.35f);
        // With zero coins the tally branch never showed the collect button, so it appears here.
        if (_coins == 0) {
            collectButton.SetActive(true);
        }
        // Each destroyed coin is removed and the index is stepped back. The loop therefore always
        // works on slot 0 and empties the list.
        for (int i = 0; i < this._spawnedCoins.Count; i++) {
            Destroy(this._spawnedCoins[i]);
            this._spawnedCoins.RemoveAt(i);
            i--;
        }
    }

    private void UpdateSmashAlpha(float value) {
        this.smashText.color = new Color(1, 1, 1, value);
    }

    private void UpdateCountersAlpha(float value) {
        for (int i = 0; i < this._counters.Count; i++) {
            Color c = this._counters[i].color;
            c.a = value;
            this._counters[i].color = c;
        }
    }

    private void UpdateScoreAlpha(float value) {
        this.scoreText.color = new Color(this.scoreText.color.r, this.scoreText.color.g, this.scoreText.color.b, value);
    }

    private void UpdateDoubleAlpha(float value) {
        for (int i = 0; i < this._marksSprites.Count; i++) {
            this._marksSprites[i].color = new Color(1, 1, 1, value);
        }
        this.doubleText.color = new Color(this.doubleText.color.r, this.doubleText.color.g, this.doubleText.color.b, value);
    }

    /// <summary>
    /// Driven by a 0 to 1 value. The score counts up while each shown kill counter counts down. For
    /// example, at 0.5 with 120 coins the score shows 60, and a counter of 7 shows floor(3.5) = 3.
    /// </summary>
    private void UpdateCounters(float value) {
        this.scoreText.text = Mathf.FloorToInt(_coins * value).ToString();

        foreach(KeyValuePair<EENEMY_TYPE, int> p in this._killedCounters) {
            if (this._EXCLUDED_ENEMIES.Contains(p.Key)) continue;
            this._counters[(int)p.Key].text = Mathf.FloorToInt(p.Value * (1 - value)).ToString();
        }
    }
    #endregion
}
