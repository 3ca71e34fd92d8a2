/*
 * Shows an event leaderboard split into rank bands, one tab per band, and scrolls it with a small
 * pool of reusable rows. SetRankLimits and SetPlayers supply the bands and the score list.
 * OnEnable finds the local player's rank, picks the band that holds it and calls SetInfo, which
 * opens that tab without animation. Changing tab runs ChangeTabCoroutine, which recolors the
 * frame, rebuilds the rows through GeneratePlayerList and updates the range label. While a full
 * pool of ten rows is shown, Update moves rows from one end of the list to the other as it
 * scrolls, and pulling far past either end switches tab.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class LeaderboardContainer : MonoBehaviour
{
    #region Constants
    public const string PLAYER_FACE = "FaceIcon";

    private const int _OTHER_TAB = 3;
    private const float _PLAYER_SPACING_Y = 1.29f;
    private const float _PLAYER_FACE_Y = -6.8f;
    private const int _MAX_VISIBLE_PRIZES = 3;
    private const int _MAX_VISIBLE_PLAYERS = 10;
    private const string _RANK_SEPARATOR = "-";
    private const float _TAB_PULL_THORESHOLD = 1.2f;
    private const float _LIST_BOTTOM_THORESHOLD = 1.6f;
    private const int _LEADERBOARD_LIMITS = 4;
    private const float _LEADERBOARD_OFFSET_X = 20;
    private const float _LEADERBOARD_MOVE_TIME = 0.2f;

    /// <summary>
    /// Frame tint per tab, indexed by tab number, so each color table here needs an entry for every
    /// tab index used with tabButtons and materialList.
    /// </summary>
    private readonly Color[] _FRAME_COLORS = new Color[]
    {
        new Color(0.99f, 1.0f, 0.13f), // GOLD
        Color.white,                                      // SILVER
        new Color(1.0f, 0.54f, 0.0f),           // BRONZE
        new Color(0.7551f, 170.0f / 255.0f, 55.0f / 255.0f) // REWARDS
    };

    private readonly Color[] _ORNAMENT_COLORS = new Color[]
    {
        new Color(1.0f, 230.0f / 255.0f, 30.0f / 255.0f), // GOLD
        Color.white,                                      // SILVER
        new Color(190.0f / 255.0f, 125.0f / 255.0f, 20.0f / 255.0f),  // BRONZE
        new Color(0.0f, 1.0f, 0.24f) // REWARDS
    };

    /// <summary>
    /// Background for the local player's own row; other rows use _PLAYER_FRAME_COLORS, and only the
    /// own row gets an ornament color from _ORNAMENT_COLORS.
    /// </summary>
    private readonly Color[] _SELF_FRAME_COLORS = new Color[]
    {
        new Color(199.0f / 255.0f, 170.0f / 255.0f, 11.0f / 255.0f), // GOLD
        new Color(170.0f / 255.0f, 170.0f / 255.0f, 170.0f / 255.0f), // SILVER
        new Color(188.0f / 255.0f, 118.0f / 255.0f, 9.0f / 255.0f),  // BRONZE
        new Color(1.0f / 255.0f, 146.0f / 255.0f, 35.0f / 255.0f) // REWARDS
    };

    private readonly Color[] _PLAYER_FRAME_COLORS = new Color[]
    {
        new Color(52.0f / 255.0f, 117.0f / 255.0f, 173.0f / 255.0f),  // GOLD
        new Color(52.0f / 255.0f, 117.0f / 255.0f, 173.0f / 255.0f),  // SILVER
        new Color(52.0f / 255.0f, 117.0f / 255.0f, 173.0f / 255.0f),  // BRONZE
        new Color(52.0f / 255.0f, 117.0f / 255.0f, 173.0f / 255.0f)
    };

    /// <summary>
    /// Inclusive rank range of each tab, x the first rank and y the last, e.g. the second tab holds
    /// ranks 4 to 10; SetRankLimits replaces these.
    /// </summary>
    private readonly Vector2[] _DEFAULT_RANK_LIMITS = new Vector2[]
    {
        new Vector2(1.0f, 3.0f),
        new Vector2(4.0f, 10.0f),
        new Vector2(11.0f, 18.0f),
        new Vector2(19.0f, 1000.0f)
    };
    #endregion

    #region Public properties
    public KineticSlider playerArea;
    public LeaderboardPlayerFace defaultFace;
    public List<AnimatedUI> tabButtons;
    public List<Material> materialList;
    public tk2dTextMesh rankLimitsText;
    public Transform coloredSpritesContainer;
    public GameObject extraSpritesContainer;
    public GameObject leaderboardInnerContainer;
    #endregion

    #region Private properties
    /// <summary>
    /// Pool of row objects, starting with defaultFace; GeneratePlayerList grows it and Update
    /// rotates it so index 0 holds the topmost row.
    /// </summary>
    private List<LeaderboardPlayerFace> _playerList;

    /// <summary>
    /// Number of rows moved from top to bottom since the list was built; the scroll thresholds in
    /// Update shift by one row spacing per step.
    /// </summary>
    private int _listIndex;
    /// <summary>
    /// 1-based rank of the local player in _gameEventScores, or -1 or 0 when not found; it picks
    /// the opening tab and the highlighted row.
    /// </summary>
    private int _playerRank;
    private int _currentTab;
    /// <summary>
    /// Tab to open on enable; -1 when the rank lies in no band, which SetInfo maps to tab 0.
    /// </summary>
    private int _initTab;
    private List<tk2dBaseSprite> _coloredSprites;
    private Vector3 _initialPlayerPosition;
    private List<GameEventScore> _gameEventScores;
    private List<Vector2> _rankLimits;
    /// <summary>
    /// True while ChangeTabCoroutine runs; ChangeTab and ChangeTabStatic ignore requests until it
    /// clears.
    /// </summary>
    private bool _onLeaderboardAnimation;
    private List<BoxCollider2D> _rankButtonColliders;
    #endregion

    #region MonoBehavoiur methods
    void Awake()
    {
        _coloredSprites = new List<tk2dBaseSprite>();
        _rankLimits = new List<Vector2>(_DEFAULT_RANK_LIMITS);
        // Position of the first row; GeneratePlayerList stacks the other rows below it at
        // _PLAYER_SPACING_Y steps.
        _initialPlayerPosition = defaultFace.transform.localPosition;
        _gameEventScores = new List<GameEventScore>();

        tk2dBaseSprite[] renderers = coloredSpritesContainer.GetComponentsInChildren<tk2dBaseSprite>();

        for (int i = 0; i < renderers.Length; i++)
        {
            _coloredSprites.Add(renderers[i]);
        }

        _rankButtonColliders = new List<BoxCollider2D>();
        for (int i = 0; i < tabButtons.Count; i++)
        {
            // Kept in the same order as tabButtons so SetButtonColliders can block tab taps during
            // a tab change.
            _rankButtonColliders.Add(tabButtons[i].GetComponent<BoxCollider2D>());
        }
    }

    void OnEnable()
    {
        _listIndex = 0;
        // -1 means no tab is open, so the first ChangeTabStatic call does not take its same-tab
        // early return.
        _currentTab = -1;
		_initTab = -1;
        _onLeaderboardAnimation = false;
        SetButtonColliders(true);

        leaderboardInnerContainer.transform.localPosition = Vector3.zero;

        // defaultFace itself serves as the first pooled row.
        if (_playerList == null) { _playerList = new List<LeaderboardPlayerFace>() { defaultFace }; }

        // Without a signed-in profile, _playerRank keeps the value SetPlayers found for the
        // offline entry.
        if (PlayerData.UserProfile != null)
        {
            if (_gameEventScores.Count > 0)
            {
                try
                {
                    // search for player's rank. Maybe he isn't in the players list because is out of leaderboard limits.
                    _playerRank = _gameEventScores.Find(a => a.PlayerID == PlayerData.UserProfile.ID).Rank;
                }
                catch (System.NullReferenceException)
                {
                    _playerRank = -1;
                }
            }
            else
            {
                _playerRank = -1;
            }
        }

        // find user rank and open tab.
        if (_playerRank > 0 && _rankLimits.Count > 0)
        {
            // Picks the first band whose inclusive range holds the rank, e.g. rank 7 falls in 4 to
            // 10, giving tab 1.
            for (int i = 0; i < _rankLimits.Count; i++)
            {
                if (_rankLimits[i].x <= _playerRank)
                {
                    if (_rankLimits[i].y >= _playerRank)
                    {
                        _initTab = i;
                        break;
                    }
                }
            }
        }

        SetInfo();
    }

    void Update()
    {
        // Row recycling needs exactly _MAX_VISIBLE_PLAYERS pooled rows and an open tab.
        if (_playerList == null || _playerList.Count != _MAX_VISIBLE_PLAYERS || _currentTab < 0) { return; }

        // Scrolled down past the next row boundary: the top row has left view, so it moves below
        // the last row and takes the next rank. With _listIndex 0 this fires once the list passes
        // 2 * 1.29 = 2.58.
        if (playerArea.kineticObject.localPosition.y > (_listIndex + 2) * _PLAYER_SPACING_Y && // 2 rounds check.
            playerArea.kineticObject.localPosition.y <= playerArea.maxLimit.y) // Check max threshold
        {
            LeaderboardPlayerFace playerOut = _playerList[0];
            LeaderboardPlayerFace playerDown = _playerList[_playerList.Count - 1];

            // Ranks are 1-based and match list position, so the last row's rank is also the index
            // of the entry after it; the checks stop at the end of the scores and at the tab's
            // last rank.
            int dwn = playerDown.Rank;

            if (dwn < _gameEventScores.Count)
            {
                if (dwn < _rankLimits[_currentTab].y) // Check rank limit
                {
                    int rankFromDown = _playerList[_playerList.Count - 1].Rank;

                    _listIndex++;
                    // Ten rows at 1.29 each, so the row drops 12.9 units, to just below the former
                    // bottom row.
                    playerOut.transform.localPosition -= Vector3.up * _PLAYER_SPACING_Y * _MAX_VISIBLE_PLAYERS;

                    // Rotating the pool keeps index 0 as the top row and the last index as the
                    // bottom row.
                    _playerList.Add(playerOut);
                    _playerList.RemoveAt(0);

                    GameEventScore score = _gameEventScores[rankFromDown];
                    playerOut.SetInfo(
                        score.Rank,
                        score.Name,
                        score.Score,
                        score.PlayerID,
                        score.Hero,
                        _playerRank == score.Rank ? _SELF_FRAME_COLORS[_currentTab] : _PLAYER_FRAME_COLORS[_currentTab],
                        _playerRank == score.Rank ? _ORNAMENT_COLORS[_currentTab] : (Color?)null,
                        materialList[_currentTab], score.IsNPC);
                }
            }
        }
        else if (playerArea.kineticObject.localPosition.y < (_listIndex + 1) * _PLAYER_SPACING_Y && // 1 round check.
            playerArea.kineticObject.localPosition.y >= playerArea.minLimit.y) // Check min threshold
        {
            // Scrolled back up past a boundary: the bottom row moves above the top row and takes
            // the rank before it, unless the top row already shows the tab's first rank.
            LeaderboardPlayerFace playerIn = _playerList[0];
            LeaderboardPlayerFace playerUp = _playerList[_playerList.Count - 1];

            int up = playerIn.Rank;

            if (up > _rankLimits[_currentTab].x)
            {
                int rankFromUp = _playerList[0].Rank;

                _listIndex--;
                playerUp.transform.localPosition += Vector3.up * _PLAYER_SPACING_Y * _MAX_VISIBLE_PLAYERS;

                _playerList.Insert(0, playerUp);
                _playerList.RemoveAt(_playerList.Count - 1);

                // The top row's rank minus one is the previous rank, and minus one more makes it a
                // 0-based index, e.g. top rank 5 loads entry 3, which is rank 4.
                GameEventScore score = _gameEventScores[rankFromUp - 2];
                playerUp.SetInfo(
                    score.Rank,
                    score.Name,
                    score.Score,
                    score.PlayerID,
                    score.Hero,
                    _playerRank == score.Rank ? _SELF_FRAME_COLORS[_currentTab] : _PLAYER_FRAME_COLORS[_currentTab],
                    _playerRank == score.Rank ? _ORNAMENT_COLORS[_currentTab] : (Color?)null,
                    materialList[_currentTab], score.IsNPC);
            }
        }
        else
        {
            // Neither recycle case applies, so this checks for an overscroll more than 2.49 past a
            // scroll limit. It opens the next tab if the scores run past this tab's last rank, or
            // the previous tab if one exists.
            if (_gameEventScores.Count > _rankLimits[_currentTab].y && // Can be pull
                playerArea.kineticObject.localPosition.y > playerArea.maxLimit.y + 2.49f &&
                _currentTab < (tabButtons.Count - 1))
            {
                // Go to next tab.
                ChangeTab(_currentTab + 1);
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_CLICK, ESOUND_TYPE.FX);
            }
            else if (_gameEventScores.Count > _rankLimits[_currentTab].x &&
                playerArea.kineticObject.localPosition.y < (playerArea.minLimit.y - 2.49f) &&
                _currentTab > 0)
            {
                //Go to previous tab.
                ChangeTab(_currentTab - 1);
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_CLICK, ESOUND_TYPE.FX);
            }
        }
    }
    #endregion

    #region Public methods
    /// <summary>
    /// Keeps at most _LEADERBOARD_LIMITS bands, and adds none while PlayerData.CurrentArena is
    /// null, which leaves the list empty.
    /// </summary>
    public void SetRankLimits(List<Vector2> newLimits)
    {
        _rankLimits.Clear();

        for (int i = 0, l = Mathf.Min(newLimits.Count, _LEADERBOARD_LIMITS); i < l; i++)
        {
            if (PlayerData.CurrentArena != null)
            {
                _rankLimits.Add(newLimits[i]);
            }
        }
    }

    /// <summary>
    /// With reorder set, the list is sorted by descending score and ranked 1 to n in place, which
    /// the rank-as-index lookups in Update rely on.
    /// </summary>
    public void SetPlayers(List<GameEventScore> newScores, bool reorder = false)
    {
        if (reorder)
        {
            newScores.Sort((a, b) => { return b.Score.CompareTo(a.Score); });

            for (int i = 0; i < newScores.Count; i++)
                newScores[i].Rank = i + 1;
        }

        // Offline, the local entry is the one whose PlayerID is PLAYER_FACE.
        if(PlayerData.UserProfile == null && PlayerData.OfflineArenaHighscore > 0)
        {
            _playerRank = newScores.Find(a => a.PlayerID == PLAYER_FACE).Rank;
        }

        // The list is stored by reference, so later changes by the caller change what is shown.
        _gameEventScores = newScores;
    }
    #endregion

    #region Update management methods
    public void Refresh()
    {
        // Coroutines cannot start on an inactive object, so a hidden leaderboard skips the reload.
        if (!gameObject.activeInHierarchy) { return; }

        // Reload current tab.
        StartCoroutine(ChangeTabCoroutine(_currentTab));
    }

    public void SetInfo()
    {
        // Set initial tab.
        SystemManager.Instance.EndFrameExecution(() =>
        {
            ChangeTabStatic(_initTab < 0 ? 0 : _initTab);
        });
    }
    #endregion

    #region Leaderboard management methods
    private void GeneratePlayerList()
    {
        // 0-based index of the tab's first rank, e.g. 3 for the band 4 to 10.
        int offset = (int)_rankLimits[_currentTab].x - 1;

        // Reset player area.
        playerArea.kineticObject.localPosition = new Vector3(0.0f, 0.0f, -0.01f);

        // Every pooled row is hidden before the needed ones are refilled.
        for (int i = 0; i < _playerList.Count; i++)
        {
            _playerList[i].gameObject.SetActive(false);
        }

        if (PlayerData.UserProfile != null)
        {
            GameEventScore playerTuple = _gameEventScores.Find(a => a.PlayerID == PlayerData.UserProfile.ID);
            // 0 when the user has no entry, which matches no rank.
            _playerRank = playerTuple != null ? playerTuple.Rank : 0;
        }

        // A tab that starts past the end of the scores shows no rows.
        if (offset > _gameEventScores.Count) { return; }

        // Stops at ten rows, at the end of the scores or at the tab's last rank, e.g. band 4 to 10
        // with 50 scores gives indices 3 to 9, ranks 4 to 10.
        for (int i = offset, count = Mathf.Min(_MAX_VISIBLE_PLAYERS + offset, _gameEventScores.Count, (int)_rankLimits[_currentTab].y); i < count; i++)
        {
            if (_gameEventScores.Count <= i) { break; }

            LeaderboardPlayerFace player;

            // When more rows are needed than exist, the pool grows by cloning defaultFace under
            // the same parent.
            if (_playerList.Count <= i - offset)
            {
                player = Instantiate(defaultFace.gameObject).GetComponent<LeaderboardPlayerFace>();
                player.transform.parent = defaultFace.transform.parent;
                player.transform.localRotation = defaultFace.transform.localRotation;
                player.transform.localScale = defaultFace.transform.localScale;
                _playerList.Add(player);
            }
            else
            {
                player = _playerList[i - offset];
                player.gameObject.SetActive(true);
            }

            player.transform.localPosition = _initialPlayerPosition - Vector3.up * (i - offset) * _PLAYER_SPACING_Y;
            player.SetInfo(
                _gameEventScores[i].Rank,
                _gameEventScores[i].Name,
                _gameEventScores[i].Score,
                _gameEventScores[i].PlayerID,
                _gameEventScores[i].Hero,
                _playerRank == _gameEventScores[i].Rank ? _SELF_FRAME_COLORS[_currentTab] : _PLAYER_FRAME_COLORS[_currentTab],
                _playerRank == _gameEventScores[i].Rank ? _ORNAMENT_COLORS[_currentTab] : (Color?)null,
                materialList[_currentTab], _gameEventScores[i].IsNPC);
        }

        // Rank span used for the scroll range: with 50 scores, band 19 to 1000 gives 50 - 19 = 31,
        // and band 4 to 10 gives 6.
        int maxVisiblePlayers = _gameEventScores.Count <= (int)_rankLimits[_currentTab].y ? _gameEventScores.Count - (int)_rankLimits[_currentTab].x : (int)(_rankLimits[_currentTab].y - _rankLimits[_currentTab].x);

        playerArea.StopProcessing();
        // About 6.25 rows fit in view, so a span of 31 gives (31 - 6.25) * 1.29 = 31.93 of travel,
        // while 6 gives 0 and no scrolling.
        playerArea.maxLimit.y = Mathf.Max(0.0f, (maxVisiblePlayers - 6.25f) * _PLAYER_SPACING_Y);
        // If the player is in this band, the list scrolls to put their row at the top, capped by
        // maxLimit; rank 25 in band 19 to 1000 gives (25 - 18 - 1) * 1.29 = 7.74.
        playerArea.kineticObject.localPosition = new Vector3(0.0f, 0.0f, -0.01f) + (_playerRank >= _rankLimits[_currentTab].x && _playerRank <= _rankLimits[_currentTab].y ? Vector3.up * Mathf.Min((_playerRank - offset - 1) * _PLAYER_SPACING_Y, playerArea.maxLimit.y) : Vector3.zero);
        // Update then recycles one row per frame until the rows catch up with this scroll
        // position.
        _listIndex = 0;
    }

    /// <summary>
    /// Animated tab switch used when pulling past a list end; it does nothing during a running
    /// switch, and a request for the open tab only stops that button's animations.
    /// </summary>
    private void ChangeTab(int tab)
    {
        if (_onLeaderboardAnimation || tab < 0) { return; }

        if (tab == _currentTab)
        {
            tabButtons[_currentTab].StopAnimations();
            return;
        }

        // Both the old and the new tab buttons get AnimatedUIExit.
        if (_currentTab > -1) { tabButtons[_currentTab].AnimatedUIExit(false); }
        _currentTab = tab;
        tabButtons[_currentTab].AnimatedUIExit(false);

        if (gameObject.activeInHierarchy) { StartCoroutine(ChangeTabCoroutine(tab)); }
    }

    /// <summary>
    /// Same as ChangeTab, except the coroutine skips the slide; SetInfo uses it to open the first
    /// tab.
    /// </summary>
    private void ChangeTabStatic(int tab)
    {
        if (_onLeaderboardAnimation || tab < 0) { return; }

        if (tab == _currentTab)
        {
            tabButtons[_currentTab].StopAnimations();
            return;
        }

        if (_currentTab > -1) { tabButtons[_currentTab].AnimatedUIExit(false); }
        _currentTab = tab;
        tabButtons[_currentTab].AnimatedUIExit(false);

        if (gameObject.activeInHierarchy) { StartCoroutine(ChangeTabCoroutine(tab, false)); }
    }

    private IEnumerator ChangeTabCoroutine(int tab, bool animate = true)
    {
        // Tab buttons stay disabled until the end, so no second switch can start mid-slide.
        _onLeaderboardAnimation = true;
        SetButtonColliders(false);
        if (animate)
        {
            // Slides the content 20 units left over 0.2 seconds before swapping its contents.
            iTween.MoveTo(leaderboardInnerContainer, iTween.Hash(
                "x", -_LEADERBOARD_OFFSET_X,
                "islocal", true,
                "time", _LEADERBOARD_MOVE_TIME,
                "easetype", iTween.EaseType.linear));

            yield return new WaitForSeconds(_LEADERBOARD_MOVE_TIME);
        }

        for (int i = 0; i < _coloredSprites.Count; i++)
        {
            _coloredSprites[i].color = _FRAME_COLORS[tab];
            _coloredSprites[i].GetComponent<MeshRenderer>().material = materialList[tab];
        }

        // The extra sprites are hidden only on tab 3.
        extraSpritesContainer.SetActive(_currentTab != _OTHER_TAB);

        GeneratePlayerList();
        yield return null; //Wait to set label position.

        // The label shows the first and last rank, e.g. 4-10.
        rankLimitsText.text = _rankLimits[tab].x + _RANK_SEPARATOR + _rankLimits[tab].y;

        if (animate)
        {
            // Jumps to 20 units right and slides back to 0, so the new content enters from the
            // other side.
            leaderboardInnerContainer.transform.localPosition = Vector3.right * _LEADERBOARD_OFFSET_X;
            iTween.MoveTo(leaderboardInnerContainer, iTween.Hash(
                "x", 0,
                "islocal", true,
                "time", _LEADERBOARD_MOVE_TIME,
                "easetype", iTween.EaseType.linear));

            yield return new WaitForSeconds(_LEADERBOARD_MOVE_TIME);
        }

        _onLeaderboardAnimation = false;
        SetButtonColliders(true);
    }

    /// <summary>
    /// Does nothing before Awake has built the collider list.
    /// </summary>
    private void SetButtonColliders(bool value)
    {
        if (_rankButtonColliders == null) { return; }

        for (int i = 0; i < _rankButtonColliders.Count; i++)
        {
            _rankButtonColliders[i].enabled = value;
        }
    }
    #endregion
}
