/*
 * Runs the menu shown before a level starts. It fills in the level number, the three star goals,
 * the stars already earned and the energy cost for the current hero, and it shows a leaderboard.
 * With no user profile, that leaderboard is built locally from the player's score and this level's
 * NPC scores; otherwise it is filled when the server raises its leaderboard event. Setup goes
 * through Loader: Awake only registers, and OnEnable does its work only after Awake_Coroutine has
 * set AwakeLoaded. Pressing play deducts energy at once, but the level starts only when MainHUD
 * reports its energy animation finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelMenu : AnimatedMenu, ILoadable
{
	private const int _LEVEL_TEXT_ID = 10004;
	private const float _FRIEND_ROW_SPACING_Y = 1.5f;
	private const int _MAX_VISIBLE_FRIENDS = 4;
	private const int _MAX_USED_FRIENDS = 3;
	private const int _FRIEND_TIME_HOURS = 3 * 24;
	private const string _COST_PREFIX = "x ";
	private const string _STAR_ON = "scrollholder_staron";
	private const string _STAR_OFF = "scrollholder_staroff";
	private const string _ARROW_ON = "scrollholder_nextstar_on";
	private const string _ARROW_OFF = "scrollholder_nextstar_off";
	public const float _BLACKSCREEN_Z = -0.6f;
	/// <summary>
	/// Delay in seconds before ShowLeaderboards runs, once SetInfo finds all three stars earned.
	/// </summary>
	private const float _BUTTON_ENABLE_DELAY = 0.5f;
	private const int _MAX_STARS = 3;

	public tk2dTextMesh levelLabel;
	public tk2dTextMesh levelCost;
	public tk2dTextMesh levelCostLeaderboard;
	public tk2dTextMesh playLabel;
	public tk2dTextMesh playLabelLeaderboard;
	public tk2dTextMesh dorraviaText;
	public tk2dTextMesh[] goalTexts;
	public AnimatedUI scroller;
	public AnimatedUI leaderboardBack;
	public AnimatedUI leaderboardPlay;
	public tk2dSprite[] stars;
	public tk2dSprite[] arrows;
	public GameObject loadingIcon;
	public MeshRenderer[] chestTops;
	public Collider2D closeCollider;
	public Transform blackScreen;
	public Transform leaderboardContainer;
	public LeaderboardContainer leaderboard;

	/// <summary>
	/// Voice line played when play is accepted. PlayClicked indexes this by the current hero, so a
	/// hero missing here throws KeyNotFoundException.
	/// </summary>
	private readonly Dictionary<EHERO_TYPE, ESOUND> _HERO_SELECTED_SOUNDS = new Dictionary<EHERO_TYPE, ESOUND>()
	{
		{ EHERO_TYPE.AGNES, ESOUND.VO_AGNES_SELECTED },
		{ EHERO_TYPE.ANIKI_BOBO, ESOUND.VO_ANIKIBOBO_SELECTED },
		{ EHERO_TYPE.HAKA, ESOUND.VO_HAKA_SELECTED },
		{ EHERO_TYPE.ZOE, ESOUND.VO_ZOE_SELECTED },
		{ EHERO_TYPE.HOGAR, ESOUND.VO_HOGAR_SELECTED },
		{ EHERO_TYPE.SEBASTIAN, ESOUND.VO_SEBASTIAN_SELECTED },
		{ EHERO_TYPE.TUCCA, ESOUND.VO_TUCCA_SELECTED },
		{ EHERO_TYPE.CATRINA, ESOUND.VO_CATRINA_SELECTED },
	};

	/// <summary>
	/// Set only when play is accepted with enough energy. It makes PlayClicked ignore repeat
	/// presses and makes EnergyAnimationCompleted start the level only once.
	/// </summary>
	private bool _playClicked;
	private bool _showingFriends;
	/// <summary>
	/// Fixed slots of _MAX_USED_FRIENDS; null entries are empty slots. SetInfo and HideFaces
	/// replace it with a fresh empty array after toggling off any faces in it.
	/// </summary>
	private LevelFriendFace[] _selectedFriendTabs;
	private List<LevelFriendFace> _friendsList;
	private int _originalCost;
	/// <summary>
	/// The level's base energy minus any skin discount, clamped at 0; this is what PlayClicked
	/// deducts.
	/// </summary>
	private int _energyCost;
	/// <summary>
	/// Captured once in Awake_Coroutine so SetPlayCost can restore the labels' scale and x position
	/// each time.
	/// </summary>
	private float _originalPlayScale;
	private float _originalPlayPos;
	private float _originalCostScale;
	private float _originalCostPos;
	private float _originalBlackScreenPos;
	private Leaderboard _leaderboard;
	private List<KeyValuePair<string, int>> _sortedLeaderboard;

	public bool AwakeLoaded { get; private set; }
	public bool OnEnableLoaded { get; private set; }
	public bool StartLoaded { get; private set; }

	/// <summary>
	/// base.Awake is not called here; Awake_Coroutine calls it one frame later.
	/// </summary>
	protected override void Awake()
	{
		Loader.Instance.AddLoadable(this);
	}

	public IEnumerator Awake_Coroutine()
	{
		// Read before anything can rescale or move these labels, so these are the true defaults.
		_originalPlayScale = playLabel.transform.localScale.x;
		_originalPlayPos = playLabel.transform.localPosition.x;
		_originalCostScale = levelCost.transform.localScale.x;
		_originalCostPos = levelCost.transform.localPosition.x;
		_originalBlackScreenPos = blackScreen.transform.localPosition.z;
		_friendsList = new List<LevelFriendFace>();

		// Let MainHUD's Awake run since this depends on it.
		yield return null;
		base.Awake();

		AwakeLoaded = true;
	}

	public IEnumerator Start_Coroutine()
	{
		yield return null;

		StartLoaded = true;
	}

	protected override void OnEnable()
	{
		// Until the loader has finished Awake_Coroutine, enabling the menu does nothing here.
		if (AwakeLoaded)
		{
			StartCoroutine(OnEnable_Coroutine());
		}
	}

	public IEnumerator OnEnable_Coroutine()
	{
		// Both subscriptions are removed again in OnDisable.
		MainHUD.EventEnergyAnimationCompleted += EnergyAnimationCompleted;

		ServerManager.EventLeaderboardLoaded += SetLeaderboard;

		_playClicked = false;
		// Used friends are reset each time the menu opens.
		PlayerData.FriendsUsed = 0;
		SetInfo();

		// _firstEnable comes from AnimatedMenu; SetInfo also returns early while it is set.
		if (_firstEnable)
		{
			// Wait a couple frames for MainHUD positions to finish updating.
			yield return null;
		}

		// closeCollider stays on during the exit animation and while a play is pending; each
		// enable clears it.
		closeCollider.enabled = false;
		base.OnEnable();
		OnEnableLoaded = true;
	}

	void OnDisable()
	{
		MainHUD.EventEnergyAnimationCompleted -= EnergyAnimationCompleted;

		ServerManager.EventLeaderboardLoaded -= SetLeaderboard;

		// Ensure this is at its original position when we return.
		scroller.StopAnimations(true);
		Vector3 position = scroller.transform.localPosition;
		position.y = 0;
		scroller.transform.localPosition = position;
		_showingFriends = false;

		// This also stops an OnEnable_Coroutine that is still waiting on its frame.
		StopAllCoroutines();

		// Necessary since this menu can be disabled before the animation ends.
		MoveLeaderBoard(false);

		// Leaderboard buttons are hidden so that only ShowLeaderboards makes them visible again.
		leaderboardPlay.gameObject.SetActive(false);
		leaderboardBack.gameObject.SetActive(false);
	}

	private void EnergyAnimationCompleted()
	{
		// The energy animation event can fire for other reasons, so it is acted on only after an
		// accepted play.
		if (!_playClicked) return;

		// Read before Play runs. Outside the MENU scene, the selected friend faces are toggled off
		// right after Play.
		bool skipMapExit = Loader.CurrentScene != ESCENE.MENU;
		_playClicked = false;
		Play();

		if (skipMapExit)
		{
			HideFaces();
		}
	}

	private void Close()
	{
		// In the menu scene, the exit clip plays with closeCollider on for the clip's length, then
		// the map menu is activated. Elsewhere, the map is opened through GameUIManager.
		if (Loader.CurrentScene == ESCENE.MENU)
		{
			Animation nav = GetComponent<Animation>();
			nav.Play("LevelMenu Exit");
			closeCollider.enabled = true;
			SystemManager.Instance.TimeExecution(nav["LevelMenu Exit"].length, () =>
			{
				closeCollider.enabled = false;
				MenuManager.Instance.ActivateMapMenu();
			});
		}
		else
		{
			GameUIManager.Instance.OpenMap();
		}
	}

	private void SetInfo()
	{
		if (_firstEnable) return;
		LanguageManager.Instance.SetText(_LEVEL_TEXT_ID, levelLabel, PlayerData.CurrentLevel);
		
		LevelData level = null;
		if (Loader.CurrentScene == ESCENE.MENU)
		{
			try
			{
				// Levels are 1-based, so level 1 reads LevelsData[0]. If the index is out of
				// range, a warning is logged and level stays null, which skips the goals and cost
				// below.
				level = MenuManager.Instance.mapMenu.LevelsData[PlayerData.CurrentLevel - 1];
			}
			catch (ArgumentOutOfRangeException)
			{
				Debug.LogWarning("Level " + PlayerData.CurrentLevel + " not found on LevelsInfo!");
			}
		}
		else if (Loader.CurrentScene == ESCENE.LEVEL)
		{
			Level levelData = LevelManager.GetInstance().CurrentLevel;
			// In a level scene, the values are copied from the running Level into a LevelData so
			// both scenes share the code below.
			level = new LevelData()
			{
				energy = levelData.energy,
				firstStarScore = levelData.firstStarScore,
				secondStarScore = levelData.secondStarScore,
				thirdStartScore = levelData.thirdStarScore
			};
		}

		if (level != null)
		{
			int[] starScores = new int[3] { level.firstStarScore, level.secondStarScore, level.thirdStartScore };
			for (int i = 0; i < starScores.Length; ++i)
			{
				goalTexts[i].text = starScores[i].ToString();
			}
			SetPlayCost(PlayerData.CurrentHero);
			// One of two text ids is chosen, depending on whether firstStarScore is exactly 1.
			LanguageManager.Instance.SetText(level.firstStarScore == 1 ? 10040 : 10017, dorraviaText, level.firstStarScore);
		}

		// Example with 2 of 3 stars: stars 0 and 1 are on and star 2 is off. chestTops 0 and 1 are
		// hidden and chestTops 2 is shown. arrows[0] is on and arrows[1] is off; arrow i-1 lights
		// when star i is earned.
		int starsAmount = PlayerData.GetStars(PlayerData.CurrentLevel);
		for (int i = 0; i < stars.Length; ++i)
		{
			stars[i].SetSprite(i >= starsAmount ? _STAR_OFF : _STAR_ON);
			chestTops[i].enabled = i >= starsAmount;
			if (i > 0)
			{
				arrows[i - 1].SetSprite(i >= starsAmount ? _ARROW_OFF : _ARROW_ON);
			}
		}

		if (_selectedFriendTabs != null)
		{
			for (int i = 0; i < _selectedFriendTabs.Length; ++i)
			{
				LevelFriendFace face = _selectedFriendTabs[i];
				if (face != null)
				{
					face.Toggle(false);
				}
			}
		}
		_selectedFriendTabs = new LevelFriendFace[_MAX_USED_FRIENDS];

		// If not connected to facebook
		if (PlayerData.UserProfile == null)
		{
			// Set leaderboard as the player score and the friends and kids
			List<GameEventScore> scoreList = new List<GameEventScore>();
			GameEventScore playerScore = 
				new GameEventScore("FaceIcon", LanguageManager.Instance.GetText(10030).Text, PlayerData.GetScore(PlayerData.CurrentLevel), 1,
				PlayerData.GetScoreHero(PlayerData.CurrentLevel), true);
			scoreList.Add(playerScore);

			// NPC data is indexed by CurrentLevel - 1, like LevelsData.
			NPCsData npcData = Resources.Load<NPCsData>("RuntimePrefabs/GameData/NPCsData");
			NPCLevelData npcLevelData = npcData.npcsLevelData[PlayerData.CurrentLevel - 1];

			for (int i = 0; i < npcLevelData.npcData.Length; ++i)
			{
				GameEventScore currentScore = 
					new GameEventScore(npcLevelData.npcData[i].spriteName, 
				                   npcLevelData.npcData[i].name,
				                   npcLevelData.npcData[i].score, 1,
				                   npcLevelData.npcData[i].hero, true);
				scoreList.Add(currentScore);
			}

			leaderboard.SetPlayers(scoreList, true);
			leaderboard.SetInfo();

			// Show Leaderboards if it has the three stars
			if (starsAmount == _MAX_STARS)
			{
				SystemManager.Instance.TimeExecution(_BUTTON_ENABLE_DELAY, ShowLeaderboards);
			}

			return;
		}

		// If we're connected to facebook
		if (!_firstEnable)
		{ 
			// The loading icon stays up and the leaderboard stays hidden until SetLeaderboard
			// receives the server result.
			loadingIcon.SetActive(true);
			leaderboard.gameObject.SetActive(false);
			ServerManager.Instance.GetLeaderboardSync(PlayerData.CurrentLevel);

			// Show Leaderboards if it has the three stars
			if (starsAmount == _MAX_STARS)
			{
				SystemManager.Instance.TimeExecution(_BUTTON_ENABLE_DELAY, ShowLeaderboards);
			}
		}
	}

	private void SetLeaderboard(Leaderboard newLeaderboard)
	{
		// Results that arrive while the menu is inactive are dropped.
		if (!gameObject.activeInHierarchy) return;

		loadingIcon.SetActive(false);
		leaderboard.gameObject.SetActive(true);

		_leaderboard = newLeaderboard;

		_sortedLeaderboard = new List<KeyValuePair<string, int>>(_leaderboard.Scores);
		// Sorts by score from highest to lowest, and ranks are positions plus one. Scores 50, 90,
		// 70 become 90 at rank 1, 70 at rank 2 and 50 at rank 3. Each key must also exist in
		// Heroes, or the lookup throws.
		_sortedLeaderboard.Sort((a, b) => b.Value.CompareTo(a.Value));

		List<GameEventScore> scoreList = new List<GameEventScore>();
		for (int i = 0; i < _sortedLeaderboard.Count; i++)
		{
			scoreList.Add(new GameEventScore(_sortedLeaderboard[i].Key,
			                                 ServerManager.Instance.GetProfile(_sortedLeaderboard[i].Key).Name,
			                                 _sortedLeaderboard[i].Value, i + 1,
			                                 _leaderboard.Heroes[_sortedLeaderboard[i].Key], false));
		}

		// LevelLeaderboard's Awake needs to run first, and Awake's execution order isn't guaranteed.
		SystemManager.Instance.NextFramesExecution(1, () =>
		{
			leaderboard.SetPlayers(scoreList, false);
			leaderboard.Refresh();
		});
	}

	private void SetPlayCost(EHERO_TYPE hero)
	{
		LevelData level = null;
		if (Loader.CurrentScene == ESCENE.MENU)
		{
			try
			{
				level = MenuManager.Instance.mapMenu.LevelsData[PlayerData.CurrentLevel - 1];
			}
			catch (Exception error)
			{
				if (error is ArgumentOutOfRangeException)
				{
					Debug.LogWarning("Level " + PlayerData.CurrentLevel + " not found on LevelsInfo!");
				}
				else
				{
					return;
				}
			}
		}
		else if (Loader.CurrentScene == ESCENE.LEVEL)
		{
			Level levelData = LevelManager.GetInstance().CurrentLevel;
			level = new LevelData()
			{
				energy = levelData.energy,
			};
		}

		_originalCost = level.energy;

		int skinEnergy = 0;
		int currentSkin = PlayerData.GetCurrentSkin(hero);
		// The skin ability is looked up by hero and current skin. For EXTRA_ENERGY, the 1-based
		// skin level minus one indexes levelData. Example: a cost of 10 with a discount of 3 gives
		// 7; a discount of 12 clamps to 0.
		SkinAbility ability = HeroData.HERO_SKIN_ABILITIES[hero][PlayerData.GetCurrentSkin(hero)];
		if (ability.type == HeroSkin.EHERO_SKIN_ABILITY_TYPE.EXTRA_ENERGY)
		{
			skinEnergy = ability.levelData[(HeroSkin.EHERO_SKIN_LEVEL)(PlayerData.GetSkinLevel(hero, currentSkin) - 1)];
		}

		_energyCost = Mathf.Max(0, _originalCost - skinEnergy);
		levelCost.text = _COST_PREFIX + _energyCost;
		// The leaderboard cost label mirrors the main one, including its restored scale and
		// position below.
		levelCostLeaderboard.text = levelCost.text;

		// Return original scale/position in case they were changed
		levelCost.transform.localScale = Vector3.one * _originalCostScale;
		levelCost.transform.localPosition = new Vector3(_originalCostPos, levelCost.transform.localPosition.y, levelCost.transform.localPosition.z);
		levelCostLeaderboard.transform.localScale = levelCost.transform.localScale;
		levelCostLeaderboard.transform.localPosition = levelCost.transform.localPosition;

		playLabel.transform.localScale = Vector3.one * _originalPlayScale;
		playLabel.transform.localPosition = new Vector3(_originalPlayPos, playLabel.transform.localPosition.y, playLabel.transform.localPosition.z);
		playLabelLeaderboard.transform.localScale = playLabel.transform.localScale;
		playLabelLeaderboard.transform.localPosition = playLabel.transform.localPosition;
	}
	
	private void ShowFriends()
	{
		// With no profile, this asks the social plugin to connect and leaves the friends panel
		// hidden.
		if (PlayerData.UserProfile == null)
		{
			SocialNetworkPlugin.Instance.Connect();
			return;
		}
		
		loadingIcon.SetActive(true);
		// The guard keeps the scroller's start animation from replaying while friends are already
		// shown.
		if (!_showingFriends)
		{
			scroller.AnimatedUIStart(true);
			_showingFriends = true;
		}
	}

	private void HideFriends()
	{
		if (_showingFriends)
		{
			HideFaces();

			scroller.AnimatedUIExit(true);
			_showingFriends = false;
		}
	}

	private void HideFaces()
	{
		for (int i = 0; i < _selectedFriendTabs.Length; ++i)
		{
			LevelFriendFace face = _selectedFriendTabs[i];
			if (face != null)
			{
				face.Toggle(false);
			}
		}

		_selectedFriendTabs = new LevelFriendFace[_MAX_USED_FRIENDS];
	}

	private void PlayClicked()
	{
		if (_playClicked) return;

		// Example: 5 energy and a cost of 7 give -2, so play is not accepted. SetHeroEnergy is
		// still called with -2; it is called whether or not play is accepted.
		int totalEnergy = PlayerData.GetHeroEnergy(PlayerData.CurrentHero);
		int newEnergy = totalEnergy - _energyCost;

		if (newEnergy >= 0)
		{
			_playClicked = true;
			closeCollider.enabled = true;
			// MainHUD colliders stay off until Play turns them back on.
			MainHUD.Instance.SetColliders(false);

			SmashTime_SoundManager.GetInstance().Play(_HERO_SELECTED_SOUNDS[PlayerData.CurrentHero], ESOUND_TYPE.FX);
		}

		PlayerData.SetHeroEnergy(PlayerData.CurrentHero, newEnergy, false);
	}
	
	private void Play()
	{
		Dictionary<string, string> analyticString = new Dictionary<string, string>();
		Dictionary<string, double> analyticValues = new Dictionary<string, double>();

		analyticString.Add("a_hero_selected", PlayerData.CurrentHero.ToString());
		analyticValues.Add("m_level", PlayerData.CurrentLevel);
		analyticValues.Add("m_energy_spent", _energyCost);
		analyticValues.Add("m_skin_selected", PlayerData.GetCurrentSkin(PlayerData.CurrentHero));

		// If there is no entry for this level, the count defaults to 1. The menu scene reports it
		// plus one, so 3 becomes 4 and a missing entry becomes 2; the level scene reports it
		// unchanged.
		int starsCount = 1;
		if(PlayerData.LevelStarts.ContainsKey(PlayerData.CurrentLevel))
		{
			starsCount = PlayerData.LevelStarts[PlayerData.CurrentLevel];
		}
		
		analyticValues.Add ("m_starts_count", Loader.CurrentScene == ESCENE.LEVEL ? starsCount : starsCount + 1);

		AnalyticsPlugin.Instance.RegisterEvent("level_start", analyticString, analyticValues);

		MainHUD.Instance.SetColliders(true);
		closeCollider.enabled = false;

		SmashTime_AchievementsManager.GetInstance().EnteredLevel();

		// In a level scene, a storyboard means a full reload through Loader. Otherwise the hero is
		// reloaded only if it changed, and the game restarts in place.
		if (Loader.CurrentScene == ESCENE.LEVEL)
		{
			LevelManager levelManager = LevelManager.GetInstance();

			if (levelManager.CurrentLevel.Storyboard != null)
			{
				Loader.Instance.LoadLevel();
			}
			else
			{
				//Check if hero should load
				if (levelManager.Hero.HeroType != PlayerData.CurrentHero)
				{
					levelManager.LoadCurrentHero();
				}
				
				LevelUIManager.GetInstance().StartGame();
			}
		}
		else if (Loader.CurrentScene == ESCENE.MENU)
		{
			MenuManager.Instance.PlayLevel();
		}
	}
	
	/// <summary>
	/// Slides the leaderboard into view and shows its buttons. The tab buttons animate only if the
	/// first tab is active, which assumes tabButtons is not empty.
	/// </summary>
	public void ShowLeaderboards()
	{
		scroller.AnimatedUIStart(true);
		MoveLeaderBoard(true);

		leaderboardPlay.gameObject.SetActive(true);
		leaderboardBack.gameObject.SetActive(true);

		if (!leaderboard.tabButtons[0].gameObject.activeInHierarchy) return;
		for (int i = 0; i < leaderboard.tabButtons.Count; ++i)
		{
			leaderboard.tabButtons[i].AnimatedUIStart(true);
		}
	}

	private void HideLeaderboards()
	{
		// The container is not moved back here; OnDisable returns it off-screen.
		scroller.AnimatedUIExit(true);
		leaderboardPlay.AnimatedUIExit(false);
	}

	private void MoveLeaderBoard(bool moveIn)
	{
		Vector3 localPos = leaderboardContainer.localPosition;
		// x 0 puts the leaderboard in view, and x 100 moves it off to the side.
		localPos.x = moveIn ? 0 : 100;
		leaderboardContainer.localPosition = localPos;
	}
}
