/*
 * Runs the level-complete screen. Each enable counts the stars earned from the score, animates a
 * mask, a ribbon and the stars, builds three prize chests from a level-range table and saves the
 * score. Chests below the saved star count appear opened, and newly earned ones open after a
 * delay, each taking the next star into its animation. SetupChests, OpenPrize, AnimationFinished
 * and CheckStarsAvailable share _prizesOpened and _animationCount. Only when every earned chest is
 * open and no animation runs does CheckStarsAvailable bring in the leaderboard, enable the buttons
 * and log analytics.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class WinMenu : AnimatedMenu
{
    private const string _STAR_ON = "scrollholder_staron";
    private const string _STAR_OFF = "scrollholder_staroff";
    private const float _STARS_ANIM_Z = -0.4f;
    private const float _HIDE_X = 100f;
    private const float _STARS_TWEEN_TIME = 0.25f;
    private const float _STARS_FLOATING_Y = 0.15f;
    private const float _STARS_FLOATING_TIME = 0.4f;
    private const float _RIBBON_INIT_SCALE = 0.4f;
    private const float _RIBBON_TWEEN_TIME = 1.5f;
    private const float _PRIZE_TWEEN_DELAY = 0.15f;
    private const ESOUND _CHEST_CLICK_SOUND = ESOUND.FX_UI_PRIZECHEST_CLICK;
    private const float _START_ANIMATIONS = 3.5f;
    /// <summary>
    /// Number of star sprites and chest slots that SetupChests fills; a saved star count at this
    /// value means no chests are built.
    /// </summary>
    private const int _MAX_STARS = 3;
    /// <summary>
    /// Newly earned chest e auto-opens after 3 + 0.2 * e seconds, so slots 1 and 2 open at 3.2 s
    /// and 3.4 s.
    /// </summary>
    private const float _AUTO_OPEN_BASE_DELAY = 3f;
    private const float _AUTO_OPEN_SINGLE_DELAY = 0.2f;
    private const float _BUTTON_ENABLE_DELAY = 1f;
    private const float _COLOR_LOOP_TIME = 0.5f;

    /// <summary>
    /// SetupChests puts the leaderboard area here when nothing is left to open, and moves the win
    /// area out to _WINAREA_ANIM_POS.
    /// </summary>
    private readonly Vector3 _LEADERBOARD_ANIM_POS = new Vector3(0, 0, -0.0099f);
    private readonly Vector3 _WINAREA_ANIM_POS = new Vector3(_HIDE_X, 0, 0f);
    /// <summary>
    /// Path handed to iTween.MoveFrom for the ribbon's entrance in OnEnable.
    /// </summary>
    private readonly Vector3[] _RIBBON_PATH =
        new Vector3[]
            {
                new Vector3(-15f, -15f, -0.005f),
                new Vector3(-4f, -7.5f, -0.005f),
                new Vector3(0f, 0f, -0.005f)
            };
    /// <summary>
    /// Update moves the high-score label color back and forth between these two colors.
    /// </summary>
    private readonly Color _COLOR_HIGHSCORE_INIT = new Color(240f / 255f, 230f / 255f, 10f / 255f);
    private readonly Color _COLOR_HIGHSCORE_FINAL = new Color(1f, 1f, 70f / 255f);
    /// <summary>
    /// Keys are inclusive (first, last) level ranges, and each list holds the prizes for chest
    /// slots 0 to 2. SetupChests uses the range containing the current level; for example, level 7
    /// falls in (6, 9) and gets 100, 200 and 300 coins. Levels outside 1 to 30 match no range and
    /// get no chest.
    /// </summary>
    private readonly Dictionary<KeyValuePair<int, int>, List<Prize>> _PRIZE_TABLE =
        new Dictionary<KeyValuePair<int, int>, List<Prize>>()
            {
                { new KeyValuePair<int, int>(1, 4), new List<Prize>(3) { new Prize(EPRIZE_TYPE.COIN, 100), new Prize(EPRIZE_TYPE.COIN, 200), new Prize(EPRIZE_TYPE.COIN, 300) } },
                { new KeyValuePair<int, int>(5, 5), new List<Prize>(3) { new Prize(EPRIZE_TYPE.COIN, 300), new Prize(EPRIZE_TYPE.COIN, 500), new Prize(EPRIZE_TYPE.CRYSTAL, 1) } },
                { new KeyValuePair<int, int>(6, 9), new List<Prize>(3) { new Prize(EPRIZE_TYPE.COIN, 100), new Prize(EPRIZE_TYPE.COIN, 200), new Prize(EPRIZE_TYPE.COIN, 300) } },
                { new KeyValuePair<int, int>(10, 10), new List<Prize>(3) { new Prize(EPRIZE_TYPE.COIN, 300), new Prize(EPRIZE_TYPE.COIN, 500), new Prize(EPRIZE_TYPE.CRYSTAL, 1) } },
                { new KeyValuePair<int, int>(11, 14), new List<Prize>(3) { new Prize(EPRIZE_TYPE.COIN, 100), new Prize(EPRIZE_TYPE.COIN, 200), new Prize(EPRIZE_TYPE.COIN, 300) } },
                { new KeyValuePair<int, int>(15, 15), new List<Prize>(3) { new Prize(EPRIZE_TYPE.CRYSTAL, 1), new Prize(EPRIZE_TYPE.CRYSTAL, 1), new Prize(EPRIZE_TYPE.CRYSTAL, 1) } },
                { new KeyValuePair<int, int>(16, 19), new List<Prize>(3) { new Prize(EPRIZE_TYPE.COIN, 200), new Prize(EPRIZE_TYPE.COIN, 300), new Prize(EPRIZE_TYPE.COIN, 400) } },
                { new KeyValuePair<int, int>(20, 20), new List<Prize>(3) { new Prize(EPRIZE_TYPE.COIN, 500), new Prize(EPRIZE_TYPE.COIN, 700), new Prize(EPRIZE_TYPE.CRYSTAL, 1) } },
                { new KeyValuePair<int, int>(21, 24), new List<Prize>(3) { new Prize(EPRIZE_TYPE.COIN, 200), new Prize(EPRIZE_TYPE.COIN, 300), new Prize(EPRIZE_TYPE.COIN, 400) } },
                { new KeyValuePair<int, int>(25, 25), new List<Prize>(3) { new Prize(EPRIZE_TYPE.COIN, 500), new Prize(EPRIZE_TYPE.COIN, 700), new Prize(EPRIZE_TYPE.CRYSTAL, 1) } },
                { new KeyValuePair<int, int>(26, 29), new List<Prize>(3) { new Prize(EPRIZE_TYPE.COIN, 200), new Prize(EPRIZE_TYPE.COIN, 300), new Prize(EPRIZE_TYPE.COIN, 400) } },
                { new KeyValuePair<int, int>(30, 30), new List<Prize>(3) { new Prize(EPRIZE_TYPE.CRYSTAL, 1), new Prize(EPRIZE_TYPE.CRYSTAL, 1), new Prize(EPRIZE_TYPE.CRYSTAL, 1) } }
            };

    public tk2dTextMesh levelLabel;
    public tk2dTextMesh scoreLabel;
    public tk2dTextMesh balloonText;
    public tk2dTextMesh newHighscoreLabel;

    public Transform leaderboardsArea;
    public Transform winArea;
    public KineticSlider playerArea;
    public LeaderboardPlayerFace defaultFace;
    public tk2dSprite [] stars;
    public tk2dUIMask starsMask;
    public PrizeSlot[] prizes;
    public GameObject redRibbon;
    public GameObject dorravia;
    public LeaderboardContainer leaderboard;

    public AnimatedUI balloon;
    public AnimatedUI scroller;
    public AnimatedUI restartButton;
    public AnimatedUI nextLevelButtonAnim;
    public AnimatedUI levelContainerAnim;
    public AnimatedUI scoreContainerAnim;

    /// <summary>
    /// Handle of the running SetupChests so OnDisable can stop it.
    /// </summary>
    private System.Collections.IEnumerator _coroutine;
    /// <summary>
    /// Full size of the stars mask, captured in Awake and restored on every enable before the
    /// reveal tween.
    /// </summary>
    private Vector2 _maskInitSize;
    /// <summary>
    /// Mask width per star: the full width divided by stars.Length.
    /// </summary>
    private float _maskDividedSize;
    /// <summary>
    /// Chests counted as open, whether shown opened from saved stars, auto-opened or clicked;
    /// OpenPrize also uses it to pick which star sprite goes to the chest.
    /// </summary>
    private int _prizesOpened;
    /// <summary>
    /// Stars earned in this play: the number of StarScores thresholds the current score reaches.
    /// </summary>
    private int _starsCount;
    /// <summary>
    /// Chest open animations still running; CheckStarsAvailable finishes only at zero.
    /// </summary>
    private int _animationCount;
    /// <summary>
    /// 1-based index of the next star that StarsAnimation reveals.
    /// </summary>
    private int _currentAnimationStar;
    private List<LeaderboardPlayerFace> _playerList;
    /// <summary>
    /// Per-star local positions of each StarAnimation and of each star sprite, saved in Awake so
    /// OnEnable and OpenPrize can put them back.
    /// </summary>
    private List<Vector3> _initStarsPos;
    private List<Vector3> _initStarsRendPos;
    private int _listIndex;
    private Leaderboard _leaderboard;
    /// <summary>
    /// Scores sorted high to low by ScoresLoaded; a row's rank is its index + 1.
    /// </summary>
    private List<KeyValuePair<string, int>> _sortedLeaderboard;
    private Vector3 _ribbonOriginalPos;
    private Vector3 _dorraviaOriginalPos;
    private bool _newHighScore;
    private EWORLD_TYPE _worldType;
    private bool _abInit;

    // animations
    private float _currentColorTime;
    private bool _reverseColor;

    // levelup
    private float _currentPlayerStars;
    /// <summary>
    /// Running prize totals, sent as analytics metrics by CheckStarsAvailable.
    /// </summary>
    private int _totalCrystalsWon;
    private int _totalCoinsWon;

    /// <summary>
    /// Captures the rest positions before base.Awake and before any tween moves them, so every
    /// later enable can restore them. Each StarAnimation is found under its star sprite's parent,
    /// the same lookup OpenPrize and StarsAnimation use.
    /// </summary>
    protected override void Awake()
    {
        _initStarsPos = new List<Vector3>();
        _initStarsRendPos = new List<Vector3>();
        for (int i = 0; i < stars.Length; i++)
        {
            _initStarsPos.Add(stars[i].transform.parent.GetComponentInChildren<StarAnimation>().transform.localPosition);
            _initStarsRendPos.Add(stars[i].transform.localPosition);
        }
        _maskInitSize = starsMask.size;
        _ribbonOriginalPos = redRibbon.transform.localPosition;
        _dorraviaOriginalPos = dorravia.transform.localPosition;
        base.Awake();
    }

    protected override void OnEnable()
    {
        // These subscriptions are paired with the removals in OnDisable, so reusing the menu does
        // not add handlers twice.
        ServerManager.EventLeaderboardLoaded += ScoresLoaded;
        ServerManager.EventPlayerSynched += DisableMoveFace;
        SocialNetworkPlugin.EventFriendsLoaded += FriendsLoaded;

        // control variables
        _newHighScore = false;


        // enable & disable ui
        restartButton.gameObject.SetActive(false);
        nextLevelButtonAnim.gameObject.SetActive(false);
        // The leaderboard starts hidden at x = _HIDE_X and the win area at x = 0; MoveLeaderBoard
        // or SetupChests swaps them later.
        Vector3 newPos = leaderboardsArea.localPosition;
        newPos.x = _HIDE_X;
        leaderboardsArea.localPosition = newPos;
        newPos = winArea.localPosition;
        newPos.x = 0;
        winArea.localPosition = newPos;

        // Chests are reset and hooked to OpenPrize on every enable; OnDisable unhooks OpenPrize
        // and AnimationFinished.
        for (int i = 0; i < prizes.Length; i++)
        {
            prizes[i].Reset();
            prizes[i].PrizeOpened += OpenPrize;
        }
        _prizesOpened = 0;
        _totalCrystalsWon = 0;
        _totalCoinsWon = 0;
        levelContainerAnim.gameObject.SetActive(true);
        scoreContainerAnim.gameObject.SetActive(false);

        // localization
        LanguageManager.Instance.SetText((int)ELocalization.WINMENU_LEVEL_LABEL, levelLabel, PlayerData.CurrentLevel);
        levelContainerAnim.transform.localScale = Vector3.one;

        LevelManager info = LevelManager.GetInstance();
        int score = info.CurrentScore;

        // update data & ui
        if (!_firstEnable)
        {
            // Stars and score are recomputed only when _firstEnable is false. For example,
            // thresholds 1000, 2000 and 3000 with a score of 2500 give _starsCount 2. The loop
            // indexes stars by threshold, so stars needs at least as many entries as StarScores.
            int[] starScores = info.CurrentLevel.StarScores;
            _starsCount = 0;
            for (int i = 0; i < starScores.Length; i++)
            {
                // Stops the previous play's floating tween and restores scale and position before
                // the new reveal.
                iTween.Stop(stars[i].transform.parent.gameObject);
                stars[i].transform.localScale = Vector3.one;
                stars[i].transform.localPosition = _initStarsRendPos[i];
                _starsCount += score >= starScores[i] ? 1 : 0;
            }
            LanguageManager.Instance.SetText((int)ELocalization.WINMENU_SCORE_LABEL, scoreLabel, score);
        }
        _currentAnimationStar = 1;
        _currentPlayerStars = PlayerData.GetStars(PlayerData.CurrentLevel);
        starsMask.size = _maskInitSize;
        starsMask.Build();
        _maskDividedSize = _maskInitSize.x / stars.Length;
        if (_currentPlayerStars < _MAX_STARS)
        {
            iTween.Stop(starsMask.gameObject);
            // The reveal tween runs only while the saved stars are below _MAX_STARS. The mask
            // shrinks from full width to one slot per unearned star and feeds StarsAnimation on
            // each update. With width 3 and 2 of 3 stars earned, it goes from 3 to 1 over 0.5 s
            // after a 1.75 s delay; with no stars earned its time is 0.
            iTween.ValueTo(base.gameObject,
                iTween.Hash("from", _maskInitSize.x,
                    "to", _maskDividedSize * (stars.Length - _starsCount),
                    "delay", 1.75f,
                    "time", _starsCount * _STARS_TWEEN_TIME,
                    "onupdate", "StarsAnimation"));
            // The ribbon is reset first because MoveFrom and ScaleFrom animate from the given
            // values toward the current transform.
            redRibbon.transform.localPosition = _ribbonOriginalPos;
            iTween.MoveFrom(redRibbon, iTween.Hash("path",
                _RIBBON_PATH,
                "delay", 1.75f,
                "time", _RIBBON_TWEEN_TIME,
                "islocal", true));
            iTween.ScaleFrom(redRibbon,
                iTween.Hash("x", _RIBBON_INIT_SCALE,
                    "y", _RIBBON_INIT_SCALE,
                    "delay", 1.75f,
                    "time", _RIBBON_TWEEN_TIME,
                    "islocal", true));

            // Chests start appearing at 2.5 s, 0.15 s apart per slot.
            for (int i = 0; i < prizes.Length; i++)
                StartCoroutine(prizes[i].ShowAnimation((_START_ANIMATIONS - 1f) + _PRIZE_TWEEN_DELAY * i));
            // When no star beyond the saved count was earned, nothing auto-opens, so the end check
            // is scheduled directly at 5.9 s.
            if (_currentPlayerStars >= _starsCount && !_firstEnable)
                Invoke("CheckStarsAvailable", 5.9f);
        }
        else if (!_firstEnable)
        {
            // All stars were already saved, so the chests count as fully opened and the end check
            // runs at once.
            _prizesOpened = _MAX_STARS;
            CheckStarsAvailable();
        }

        // setup player info
        PlayerLoaded(PlayerData.UserProfile);
        _leaderboard = ServerManager.Instance.GetLeaderboard(PlayerData.CurrentLevel);

        if (PlayerData.UserProfile != null)
        {
            // The player's server entry is only raised to a higher score, and that counts as a new
            // high score only if the old entry was above 0. A missing entry is added with this
            // score.
            if (_leaderboard.Scores.ContainsKey(PlayerData.UserProfile.ID) && _leaderboard.Scores[PlayerData.UserProfile.ID] < score)
            {
                _newHighScore = (score > _leaderboard.Scores[PlayerData.UserProfile.ID] 
                        && _leaderboard.Scores[PlayerData.UserProfile.ID] > 0);
                _leaderboard.Scores[PlayerData.UserProfile.ID] = score;
            }
            else if (!_leaderboard.Scores.ContainsKey(PlayerData.UserProfile.ID))
            {
                _leaderboard.Scores.Add(PlayerData.UserProfile.ID, score);
            }
        }
        // This parses as _newHighScore || (score > saved && saved > 0), so a first score for the
        // level is not a new high score.
        _newHighScore = _newHighScore || score > PlayerData.GetScore(PlayerData.CurrentLevel) && PlayerData.GetScore(PlayerData.CurrentLevel) > 0;
        newHighscoreLabel.gameObject.SetActive(_newHighScore);
        newHighscoreLabel.color = _COLOR_HIGHSCORE_INIT;

        _currentColorTime = 0f;
        _reverseColor = false;

        SystemManager.Instance.EndFrameExecution(() => PlayerData.MoveFace = false);

        // Balloon text is set only when the earned stars reach the saved count; with 0 stars no
        // case matches and the text keeps its previous value.
        if (_starsCount >= _currentPlayerStars)
        {
            switch (_starsCount)
            {
                case 3:
                    LanguageManager.Instance.SetText((int)ELocalization.WINMENU_BALLOON_3, balloonText);
                    break;
                case 2:
                    LanguageManager.Instance.SetText((int)ELocalization.WINMENU_BALLOON_2, balloonText);
                    break;
                case 1:
                    LanguageManager.Instance.SetText((int)ELocalization.WINMENU_BALLOON_1, balloonText);
                    break;
            }
        }

        dorravia.transform.localPosition = _dorraviaOriginalPos;
        dorravia.transform.localRotation = Quaternion.identity;
        // SetupChests runs synchronously up to its first yield, so star sprites are set now and
        // chests are built one frame later.
        _coroutine = SetupChests(_starsCount);
        StartCoroutine(_coroutine);
        // The score is saved, then the view is redrawn with the locally updated scores before
        // base.OnEnable.
        ServerManager.Instance.SaveScore(PlayerData.CurrentLevel, score, _starsCount, PlayerData.CurrentHero);
        ScoresLoaded(_leaderboard);
        base.OnEnable();
    }

    /// <summary>
    /// Undoes OnEnable's subscriptions, including the AnimationFinished hooks that OpenPrize adds.
    /// It stops SetupChests and resets the scroller and leaderboard so the next enable starts from
    /// the same layout.
    /// </summary>
    void OnDisable()
    {
        ServerManager.EventLeaderboardLoaded -= ScoresLoaded;
        ServerManager.EventPlayerSynched -= DisableMoveFace;
        SocialNetworkPlugin.EventFriendsLoaded -= FriendsLoaded;
        for (int i = 0; i < prizes.Length; i++)
        {
            prizes[i].PrizeOpened -= OpenPrize;
            prizes[i].AnimationFinished -= AnimationFinished;
        }
        if (_coroutine != null)
        {
            StopCoroutine(_coroutine);
            _coroutine = null;
        }

        scroller.StopAnimations(true);
        Vector3 newPos = scroller.transform.localPosition;
        newPos.y = 0;
        scroller.transform.localPosition = newPos;
        MoveLeaderBoard(false);

    }

    /// <summary>
    /// While _newHighScore is set, the label color blends from one color to the other over
    /// _COLOR_LOOP_TIME and then reverses, giving a 1 s back-and-forth cycle.
    /// </summary>
    void Update()
    {
        if (!_newHighScore)
            return;

        _currentColorTime += Time.deltaTime;

        newHighscoreLabel.color =
            !_reverseColor ? Color.Lerp(_COLOR_HIGHSCORE_INIT, _COLOR_HIGHSCORE_FINAL, _currentColorTime / _COLOR_LOOP_TIME)
                           : Color.Lerp(_COLOR_HIGHSCORE_FINAL, _COLOR_HIGHSCORE_INIT, _currentColorTime / _COLOR_LOOP_TIME);

        if (_currentColorTime >= _COLOR_LOOP_TIME)
        {
            _reverseColor = !_reverseColor;
            _currentColorTime = 0f;
        }
    }

    void DisableMoveFace()
    {
        PlayerData.MoveFace = false;
    }

    /// <summary>
    /// Fills the leaderboard view; level 0 shows nothing. Without a profile, it lists the player's
    /// saved score and hero plus the NPC entries stored at index CurrentLevel - 1, all at rank 1.
    /// With a profile, it needs _sortedLeaderboard from ScoresLoaded.
    /// </summary>
    void SetInfo()
    {
        if (PlayerData.CurrentLevel == 0)
        {
            return;
        }

        if (PlayerData.UserProfile == null)
        {
            List<GameEventScore> data = new List<GameEventScore>();
            GameEventScore gameData = new GameEventScore("FaceIcon", LanguageManager.Instance.GetText((int)ELocalization.MENU_PLAYER_LABEL).Text, PlayerData.GetScore(PlayerData.CurrentLevel), 1, PlayerData.GetScoreHero(PlayerData.CurrentLevel), true);
            data.Add(gameData);

            NPCsData npcInfo = Resources.Load<NPCsData>("RuntimePrefabs/GameData/NPCsData");
            NPCLevelData npcLevelData = npcInfo.npcsLevelData[PlayerData.CurrentLevel - 1];
            for (int i = 0; i < npcLevelData.npcData.Length; i++)
            {
                GameEventScore npcData = new GameEventScore(npcLevelData.npcData[i].spriteName, npcLevelData.npcData[i].name, npcLevelData.npcData[i].score, 1, npcLevelData.npcData[i].hero, true);
                data.Add(npcData);
            }

            leaderboard.SetPlayers(data, true);
            leaderboard.SetInfo();
            return;
        }

        // Scroll content goes back to its origin before the rows change.
        playerArea.kineticObject.localPosition = Vector3.zero;

        if (_sortedLeaderboard == null || _sortedLeaderboard.Count == 0)
            return;

        List<GameEventScore> eventData = new List<GameEventScore>();
        for (int i = 0; i < _sortedLeaderboard.Count; i++)
        {
            // Every sorted ID needs an entry in _leaderboard.Heroes and a profile from GetProfile.
            eventData.Add(
                new GameEventScore(_sortedLeaderboard[i].Key, 
                    ServerManager.Instance.GetProfile(_sortedLeaderboard[i].Key).Name, 
                    _sortedLeaderboard[i].Value, 
                    i + 1,
                    _leaderboard.Heroes[_sortedLeaderboard[i].Key], 
                    false));
        }
        leaderboard.SetPlayers(eventData, false);
    }

    /// <summary>
    /// Handles a chest opened by a click or by AutoOpenPrize. The star index is _prizesOpened - 1
    /// after the increment, so stars are handed out in opening order whatever slot was hit. For
    /// example, with one chest already shown opened, the next opening uses stars[1]. That star's
    /// floating tween stops and it moves to its saved spot at z -0.4 before the chest animation
    /// takes it.
    /// </summary>
    void OpenPrize(PrizeSlot slot)
    {
        SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_PRIZECHEST_CLICK, ESOUND_TYPE.FX);
        _prizesOpened++;
            for (int i = 0; i < prizes.Length; i++)
            {
                if(prizes[i] == slot)
                {
                    StarAnimation starAnimation = stars[_prizesOpened - 1].transform.parent.GetComponentInChildren<StarAnimation>();
                    starAnimation.transform.localPosition = new Vector3(_initStarsPos[_prizesOpened - 1].x, _initStarsPos[_prizesOpened - 1].y, _STARS_ANIM_Z);
                    iTween.Stop(starAnimation.gameObject);

                    StartCoroutine(slot.OpenAnimation(stars[_prizesOpened - 1].gameObject, _prizesOpened - 1));
                    slot.AnimationFinished += AnimationFinished;
                    // Each open animation is counted until its AnimationFinished event arrives.
                    _animationCount++;

                    switch (slot.PrizeType)
                    {
                        case EPRIZE_TYPE.COIN:
                            // Coin totals subtract GameManager's ExtraSkinCoins from each chest's
                            // quantity.
                            _totalCoinsWon += slot.PrizeQuantity - GameManager.Instance.ExtraSkinCoins;
                            break;
                        case EPRIZE_TYPE.CRYSTAL:
                            _totalCrystalsWon += slot.PrizeQuantity;
                            break;
                    }
                }
            }
    }

    /// <summary>
    /// Each finished chest animation lowers the count and rechecks whether the screen can finish.
    /// </summary>
    void AnimationFinished()
    {
        _animationCount--;
        CheckStarsAvailable();
    }

    /// <summary>
    /// Ends the chest phase once opened chests reach the earned stars, and makes every chest
    /// inactive. Once no open animation remains, on the next frame it starts the scroller and moves
    /// the leaderboard in, skipping this if the scroller was deactivated. It then shows a
    /// high-score popup if earned, enables the buttons after 1 s and sends level_end analytics. It
    /// is reached from OnEnable, the 5.9 s Invoke and AnimationFinished.
    /// </summary>
    void CheckStarsAvailable()
    {
        if (_firstEnable) return;
        if (_prizesOpened >= _starsCount)
        {
            for (int i = 0; i < prizes.Length; i++)
                prizes[i].SetInactive();
            if (_animationCount != 0)
                return;

            SystemManager.Instance.NextFramesExecution(1, delegate
            {
                if (!scroller.gameObject.activeInHierarchy) return;
                scroller.AnimatedUIStart(true);
                MoveLeaderBoard(true);
            });

            if(_newHighScore)
                UnityEngine.Object.Instantiate(Resources.Load("RuntimePrefabs/UI/Highscore Popup"));

            SystemManager.Instance.TimeExecution(_BUTTON_ENABLE_DELAY, delegate
            {
                restartButton.gameObject.SetActive(true);
                nextLevelButtonAnim.gameObject.SetActive(true);
            });

            LevelManager li = LevelManager.GetInstance();
            Dictionary<string, string> eventParams = new Dictionary<string, string>();
            Dictionary<string, double> metrics = new Dictionary<string, double>();
            // The level start count defaults to 1 when none is stored.
            int startsCount = 1;
            if (PlayerData.LevelStarts.ContainsKey(PlayerData.CurrentLevel))
                startsCount = PlayerData.LevelStarts[PlayerData.CurrentLevel];

            eventParams.Add("a_hero_selected", PlayerData.CurrentHero.ToString());
            eventParams.Add("a_level_result", "level passed");

            metrics.Add("m_level", PlayerData.CurrentLevel);
            metrics.Add("m_skin_selected", PlayerData.GetCurrentSkin(PlayerData.CurrentHero));
            metrics.Add("m_starts_count", startsCount);
            // The reported score excludes the skin bonus.
            metrics.Add("m_score", li.CurrentScore - li.ExtraSkinScore);
            metrics.Add("m_stars", li.StarUnlocked);
            metrics.Add("m_save_me", li.SavesUsedCounter);
            metrics.Add("m_mult", li.MaxScoreMultiplier);
            metrics.Add("m_lev_dur", li.GameplayTimer);
            metrics.Add("m_coins_won", _totalCoinsWon);
            metrics.Add("m_gems_won", _totalCrystalsWon);

            AnalyticsPlugin.Instance.RegisterEvent("level_end", eventParams, metrics);
            SmashTime_AnalyticsPlugin.GetInstance().RegisterEndGameEvent(GameManager.Instance.SavesUsedCounter, startsCount, "level passed");
        }
    }

    /// <summary>
    /// With no profile, or a leaderboard other than "Level N" for the current level, it only
    /// redraws with the data it already has. For this level's board it copies and sorts the scores
    /// high to low; for example, {a:300, b:500} puts b at rank 1 and a at rank 2.
    /// </summary>
    void ScoresLoaded(Leaderboard newLeaderboard)
    {
        if (PlayerData.UserProfile == null || !newLeaderboard.LeaderboardID.Equals("Level " + PlayerData.CurrentLevel))
        {
            SetInfo();
            return;
        }
        _leaderboard = ServerManager.Instance.GetLeaderboard(PlayerData.CurrentLevel);
        _sortedLeaderboard = new List<KeyValuePair<string,int>>(_leaderboard.Scores);
        _sortedLeaderboard.Sort((a, b) => b.Value.CompareTo(a.Value));
        SetInfo();
    }

    void PlayerLoaded(Profile profile)
    {
        if (profile != null)
            ScoresLoaded(ServerManager.Instance.GetLeaderboard(PlayerData.CurrentLevel));
    }

    /// <summary>
    /// After friends load, saves the same level, score, stars and hero again.
    /// </summary>
    void FriendsLoaded()
    {
        ServerManager.Instance.SaveScore(PlayerData.CurrentLevel, LevelManager.GetInstance().CurrentScore, _starsCount, PlayerData.CurrentHero);
        PlayerData.MoveFace = false;
    }

    void SocialConnect()
    {
        SocialNetworkPlugin.Instance.Connect();
    }

    /// <summary>
    /// Shows earned stars as on and the rest off, waits a frame, then builds chests from the first
    /// _PRIZE_TABLE range holding the current level. Slots below the saved stars show opened and
    /// are counted; slots below the earned stars but not saved auto-open. For example, with 1 saved
    /// and 3 earned, slot 0 shows opened and slots 1 and 2 open at 3.2 s and 3.4 s.
    /// </summary>
    System.Collections.IEnumerator SetupChests(int starsCount)
    {
        // stars ui
        for (int i = 0; i < _MAX_STARS; i++)
        {
            stars[i].gameObject.SetActive(true);
            stars[i].SetSprite(i < starsCount ? _STAR_ON : _STAR_OFF);
        }

        yield return null;

        // prizes
        if (_currentPlayerStars < _MAX_STARS)
        {
            foreach (var pair in _PRIZE_TABLE)
            {
                if (pair.Key.Key > PlayerData.CurrentLevel || pair.Key.Value < PlayerData.CurrentLevel)
                    continue;
                for (int e = 0; e < 3; e++)
                {
                    Prize p = pair.Value[e];
                    prizes[e].BuildChest(p.Type, p.Count);
                    if (_currentPlayerStars > e)
                    {
                        prizes[e].SetOpened();
                        _prizesOpened++;
                    }
                    else if (starsCount > e)
                        StartCoroutine(AutoOpenPrize(prizes[e], _AUTO_OPEN_BASE_DELAY + _AUTO_OPEN_SINGLE_DELAY * (float)e));
                }
                // Only the first matching range is used.
                break;
            }
        }
        else
            _prizesOpened = _MAX_STARS;

        // When nothing remains to open and all stars were saved, the leaderboard replaces the win
        // area right away.
        if (_prizesOpened >= starsCount && _currentPlayerStars == _MAX_STARS)
        {
            leaderboardsArea.transform.localPosition = _LEADERBOARD_ANIM_POS;
            winArea.transform.localPosition = _WINAREA_ANIM_POS;
        }
    }

    /// <summary>
    /// Tween update callback that resizes the mask to the current width. Once the width shrinks to
    /// the next star's threshold, stars.Length - _currentAnimationStar slots, it plays that star
    /// and starts its floating loop. With 3 slots of width 1, star 1 fires at width 2 or less and
    /// star 2 at 1 or less. At most one star fires per update, and none beyond _starsCount.
    /// </summary>
    void StarsAnimation(float value)
    {
        starsMask.size = new Vector2(value, _maskInitSize.y);
        starsMask.Build();
        if (_currentAnimationStar > _starsCount || value > _maskDividedSize * (stars.Length - _currentAnimationStar))
            return;
        StarAnimation starAnimation = stars[_currentAnimationStar - 1].transform.parent.GetComponentInChildren<StarAnimation>();
        // Stars above the saved count play with auto-open.
        bool autoOpen = _currentPlayerStars < _currentAnimationStar;
        starAnimation.PlayAnimation(false, autoOpen);
        SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_STARS_APPEAR, ESOUND_TYPE.FX);
        iTween.MoveBy(starAnimation.gameObject, iTween.Hash("y", _STARS_FLOATING_Y, "time", _STARS_FLOATING_TIME, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad));
        _currentAnimationStar++;
    }
		
    /// <summary>
    /// Plays the exit clip and restarts only after the clip's length has passed.
    /// </summary>
    void RestartClicked()
    {
        Animation anim = GetComponent<Animation>();
        anim.Play("WinMenu Exit");
        SystemManager.Instance.TimeExecution(anim["WinMenu Exit"].length, delegate
                                                                                   {
                                                                                       GameUIManager.Instance.Restart();
                                                                                   });
    }

    /// <summary>
    /// Calls OpenPrize after the delay, the same path a click takes.
    /// </summary>
    System.Collections.IEnumerator AutoOpenPrize(PrizeSlot slot, float delay)
    {
        yield return new WaitForSeconds(delay);
        OpenPrize(slot);
    }

    /// <summary>
    /// Moves the leaderboard area to x 0 or _HIDE_X. Moving in also plays the level container's
    /// exit and shows the score container after its exitTime.
    /// </summary>
    void MoveLeaderBoard(bool moveIn)
    {
        Vector3 newPos = leaderboardsArea.localPosition;
        newPos.x = moveIn ? 0 : _HIDE_X;
        leaderboardsArea.localPosition = newPos;

        if (moveIn)
        {
            levelContainerAnim.AnimatedUIExit(true);
            SystemManager.Instance.TimeExecution(levelContainerAnim.exitTime, delegate
            {
                scoreContainerAnim.gameObject.SetActive(true);
            });
            
        }
    }

    /// <summary>
    /// ABValue 0 to 3 always opens the map. Otherwise the map opens for the listed levels, during
    /// the tutorial or when the hero's energy is below the cost. Failing all of these, the level
    /// advances, energy is charged and level_start is logged before loading.
    /// </summary>
    void NextLevelClicked()
    {
        if (PlayerData.ABValue > -1 && PlayerData.ABValue < 4)
        {
            LevelUIManager.GetInstance().OpenMap();
        }
        else
        {
            int energy = PlayerData.GetHeroEnergy(PlayerData.CurrentHero);
            LevelsData info = Resources.Load<LevelsData>("RuntimePrefabs/GameData/LevelsData");
            if (PlayerData.CurrentLevel == 30 || PlayerData.CurrentLevel == 3 || PlayerData.CurrentLevel % 15 == 0 ||
                PlayerData.ShowTutorial || energy < info.commonLevelsData[PlayerData.CurrentLevel].energy)
            {
                LevelUIManager.GetInstance().OpenMap();
            }
            else
            {
                // The level is increased first, so commonLevelsData[CurrentLevel - 1] below is the
                // same entry the energy check read.
                PlayerData.CurrentLevel++;
                PlayerData.SetHeroEnergy(PlayerData.CurrentHero, energy - info.commonLevelsData[PlayerData.CurrentLevel - 1].energy, false);
                Dictionary<string, string> eventParams = new Dictionary<string, string>();
                Dictionary<string, double> metrics = new Dictionary<string, double>();

                eventParams.Add("a_hero_selected", PlayerData.CurrentHero.ToString());
                metrics.Add("m_level", PlayerData.CurrentLevel);
                metrics.Add("m_energy_spent", info.commonLevelsData[PlayerData.CurrentLevel - 1].energy);
                metrics.Add("m_skin_selected", PlayerData.GetCurrentSkin(PlayerData.CurrentHero));
                int startsCount = 1;
                if (PlayerData.LevelStarts.ContainsKey(PlayerData.CurrentLevel))
                    startsCount = PlayerData.LevelStarts[PlayerData.CurrentLevel];
                // One more start is counted unless the current scene is LEVEL.
                metrics.Add("m_starts_count", (Loader.CurrentScene == ESCENE.LEVEL ? startsCount : startsCount + 1));
                AnalyticsPlugin.Instance.RegisterEvent("level_start", eventParams, metrics);
                Loader.Instance.LoadLevel();
            }
        }
    }
}
