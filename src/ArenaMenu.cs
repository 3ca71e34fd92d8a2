/*
 * Drives the arena detail screen: it shows the chosen arena's slot, prize ranges, energy cost and
 * leaderboard, and starts the arena when the player can pay. Setup is staged through Loader: Awake
 * only registers, Awake_Coroutine runs the base Awake, and OnEnable_Coroutine later works out the
 * player's rank, loads scores, subscribes to events and fills the view through SetInfo. Online
 * arenas request scores from ServerManager and fill the leaderboard in SetLoaded, while arena id 0
 * builds an offline board from the local highscore and NPC data. Pressing play deducts energy, and
 * Play runs only when the energy animation event arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArenaMenu : AnimatedMenu, ILoadable
{
	/// <summary>
	/// Set once a play request has paid its energy; it blocks repeated clicks, and
	/// EnergyAnimationComplted only goes on to Play while it is set.
	/// </summary>
	private bool _playClicked = false;

	private int _arenaId;
	private int _originalCost;
	/// <summary>
	/// Arena cost minus any skin energy bonus, never below 0; PlayClicked spends it and Play
	/// reports it to analytics.
	/// </summary>
	private int _energyCost;

	private bool _firstDisable = false;

	public ArenaSlot arenaSlot;
	public tk2dTextMesh energyCost;
	public tk2dTextMesh energyCostLeaderboard;
	public LeaderboardContainer leaderboard;
	public Transform arenaArea;
	public AnimatedUI scroller;
	public Collider2D closeCollider;
	public ArenaPrize[] arenaPrizes;

	public Transform leaderboardContainer;
	public AnimatedUI leaderboardGoals;
	public AnimatedUI leaderboardPlay;
	public AnimatedUI leaderboardGoBack;
	public AnimatedUI leaderboardFacebook;

	public AnimatedUI leaderboardOfflineButtonsContainer;

	private int _playerRank;
	/// <summary>
	/// Each entry holds a prize range's lowest rank in x and highest in y. It is created in
	/// Awake_Coroutine, so it exists before OnEnable_Coroutine or SetInfo clears it.
	/// </summary>
	private List<Vector2> _rankLimits;
	private const int _LEADERBOARD_LIMITS = 4;

	private List<GameEventScore> _gameEventScores;

	private const string _ENERGY_PREFIX = "x ";

	/// <summary>
	/// Looking up a hero missing from this map throws KeyNotFoundException, both in PlayHeroSound
	/// and in PlayClicked.
	/// </summary>
	private readonly Dictionary<EHERO_TYPE, ESOUND> _HERO_SELECTED_SOUNDS =
		new Dictionary<EHERO_TYPE, ESOUND>() {
			{ EHERO_TYPE.AGNES, ESOUND.VO_AGNES_SELECTED }
			,{ EHERO_TYPE.ANIKI_BOBO, ESOUND.VO_ANIKIBOBO_SELECTED }
			,{ EHERO_TYPE.HOGAR, ESOUND.VO_HOGAR_SELECTED }
			,{ EHERO_TYPE.HAKA, ESOUND.VO_HAKA_SELECTED }
			,{ EHERO_TYPE.ZOE, ESOUND.VO_ZOE_SELECTED }
			,{ EHERO_TYPE.SEBASTIAN, ESOUND.VO_SEBASTIAN_SELECTED }
			,{ EHERO_TYPE.TUCCA, ESOUND.VO_TUCCA_SELECTED }
			,{ EHERO_TYPE.CATRINA, ESOUND.VO_CATRINA_SELECTED }
		};

	/// <summary>
	/// Only registers with Loader here. base.Awake runs a frame later in Awake_Coroutine, and until
	/// AwakeLoaded is set OnEnable does nothing.
	/// </summary>
	protected override void Awake()
	{
		Loader.Instance.AddLoadable(this);
	}

	public bool AwakeLoaded { get; private set; }
	public IEnumerator Awake_Coroutine()
	{
		_rankLimits = new List<Vector2>();

		yield return null;

		base.Awake();
		AwakeLoaded = true;
		_firstDisable = true;
	}

	public bool OnEnableLoaded { get; private set; }
		
	protected override void OnEnable()
	{
		if(!AwakeLoaded) return;
		StartCoroutine(OnEnable_Coroutine());
	}

	public bool StartLoaded { get; private set; }
	public IEnumerator Start_Coroutine()
	{
		yield return null;
		StartLoaded = true;
	}

	public IEnumerator OnEnable_Coroutine()
	{
		// All four leaderboard buttons start hidden; ShowLeaderboards later picks which pair to
		// show.
		leaderboardPlay.gameObject.SetActive(false);
		leaderboardGoals.gameObject.SetActive(false);
		leaderboardFacebook.gameObject.SetActive(false);
		leaderboardGoBack.gameObject.SetActive(false);

		// An id of 0, also used when there is no current arena, sends SetInfo down the offline
		// leaderboard path.
		_arenaId = PlayerData.CurrentArena != null ? PlayerData.CurrentArena.EventId : 0;

		if(Application.internetReachability != NetworkReachability.NotReachable && _arenaId > 0)
		{
			if(ServerManager.Instance != null && ServerManager.Instance.GameEvents.Length > 0)
			{
				// Find returns null when the player has no score entry, so reading Rank throws
				// NullReferenceException; that case, like a null list, leaves the rank at -1.
				try
				{
					_playerRank = ServerManager.Instance.GetGameEventScores(PlayerData.CurrentArena.EventId)
						.Find((GameEventScore a) => a.PlayerID == PlayerData.UserProfile.ID).Rank;
				}
				catch(NullReferenceException)
				{
					_playerRank = -1;
				}

				_rankLimits.Clear();
	
				for(int i = 0; i < _LEADERBOARD_LIMITS; i++)
				{
					if(PlayerData.CurrentArena != null)
						_rankLimits.Add(new Vector2(PlayerData.CurrentArena.GetRangeMinAt(i), PlayerData.CurrentArena.GetRangeMaxAt(i)));
				}
			}
			else
			{
				_playerRank = -1;
			}
		}
		else
		{
			_playerRank = -1;

		}
			

		try
		{
			// When offline, scores already loaded are kept, and only a missing list is replaced by
			// an empty one.
			if(Application.internetReachability == NetworkReachability.NotReachable && _gameEventScores == null)
			{
				_gameEventScores = new List<GameEventScore>();
			}
			else if(Application.internetReachability != NetworkReachability.NotReachable)
			{
				_gameEventScores = ServerManager.Instance.GetGameEventScores(PlayerData.CurrentArena.EventId);
			}
		}
		catch(NullReferenceException)
		{
			_gameEventScores = new List<GameEventScore>();
		}

		// Each handler added here is removed in OnDisable, so the two must stay paired.
		ServerManager.EventGameEventScoresLoaded += SetLoaded;
		MainHUD.EventEnergyAnimationCompleted += EnergyAnimationComplted;
		PlayerData.EventHeroChanged += PlayHeroSound;
		PlayerData.EventHeroChanged += SetEnergyCost;
		SocialNetworkPlugin.EventConnected += SwitchButtonsAnimation;

		_playClicked = false;
		arenaSlot.gameObject.SetActive(true);

		SetInfo();

		// On the first enable the close collider is turned off one frame later.
		if(_firstEnable) yield return null;
		closeCollider.enabled = false;

		Loader.Instance.AddCoroutine(BundleLoader.Instance.LoadBanners());

		base.OnEnable();
		OnEnableLoaded = true;
	}

	void OnDisable()
	{
		ServerManager.EventGameEventScoresLoaded -= SetLoaded;
		MainHUD.EventEnergyAnimationCompleted -= EnergyAnimationComplted;
		PlayerData.EventHeroChanged -= PlayHeroSound;
		PlayerData.EventHeroChanged -= SetEnergyCost;
		SocialNetworkPlugin.EventConnected -= SwitchButtonsAnimation;

		// The scroller goes back to y 0 and the leaderboard slides out, so the next opening starts
		// from the arena view.
		scroller.StopAnimations(true);
		Vector3 position = scroller.transform.localPosition;
		position.y = 0;
		scroller.transform.localPosition = position;

		// This also stops OnEnable_Coroutine if the menu is disabled before it finishes.
		StopAllCoroutines();
		MoveLeaderBoard(false);

		// Without a SystemManager, the button hiding and banner unloading below are skipped.
		if(SystemManager.Instance == null) return;

		if(_firstDisable)
		{
			_firstDisable = false;
		}

		leaderboardPlay.gameObject.SetActive(false);
		leaderboardGoals.gameObject.SetActive(false);
		leaderboardGoBack.gameObject.SetActive(false);
		leaderboardFacebook.gameObject.SetActive(false);

		BundleLoader.Instance.StartCoroutine(BundleLoader.Instance.UnloadBanners(true));
	}

	/// <summary>
	/// Plays the exit animation and keeps closeCollider on for its length, then opens the arena
	/// list of whichever scene is loaded.
	/// </summary>
	public void Close()
	{
		Animation mAnimation =  GetComponent<Animation>();
		mAnimation.Play("ArenaMenu Exit");
		closeCollider.enabled = true;

		SystemManager.Instance.TimeExecution(mAnimation["ArenaMenu Exit"].length, () =>
		{
			closeCollider.enabled = false;
			
			if(Loader.CurrentScene == ESCENE.MENU)
			{
  				MenuManager.Instance.ActivateArenaListMenu();
			}
			else
			{
				ArenaUIManager.GetInstance().ActivateArenaListMenu();
			}
		});
	}

	private void PlayHeroSound(EHERO_TYPE hero)
	{
		SmashTime_SoundManager.GetInstance().Play(_HERO_SELECTED_SOUNDS[hero], ESOUND_TYPE.FX);
	}

	private void SetInfo()
	{
		if(_firstEnable) return;

		arenaSlot.SetInfo(PlayerData.CurrentArena);
		GameEvent currentArena = PlayerData.CurrentArena;

		SetEnergyCost(PlayerData.CurrentHero);

		// Each prize shows its rank range without a prefix, for example "1-10" for a range from 1
		// to 10.
		for(int i = 0; i < arenaPrizes.Length; i++)
		{
			arenaPrizes[i].SetInfo(currentArena.GetRangeMinAt(i) + "-" + currentArena.GetRangeMaxAt(i),
				currentArena.GetQuantityAt(i), (EREWARD_TYPE)currentArena.GetTypeAt(i), false);
		}

		// The leaderboard stays hidden until SetLoaded receives the requested scores and turns it
		// back on.
		if(_arenaId > 0)
		{
			leaderboard.gameObject.SetActive(false);
			ServerManager.Instance.RequestGameEventScores(PlayerData.CurrentArena.EventId);
		}
		else
		{
			// The local player appears only with a score above 0. The NPCs from the first NPC
			// arena entry follow, and every entry is given rank 1.
			List<GameEventScore> npcs = new List<GameEventScore>();
			GameEventScore newPlayer = new GameEventScore("FaceIcon", LanguageManager.Instance.GetText(10030).Text, PlayerData.OfflineArenaHighscore, 1,
				PlayerData.OfflineArenaHighscoreHero, true);

			if(newPlayer.Score > 0)
			{
				npcs.Add(newPlayer);
			}

			NPCsData npcsData = Resources.Load<NPCsData>("RuntimePrefabs/GameData/NPCsData");
			NPCArenaData npcArenaData = npcsData.npcsArenaData[0];

			for(int i = 0; i < npcArenaData.npcData.Length; i++)
			{
				GameEventScore newNPC = new GameEventScore(npcArenaData.npcData[i].spriteName, npcArenaData.npcData[i].name, npcArenaData.npcData[i].score,
					1, npcArenaData.npcData[i].hero, true);
				npcs.Add(newNPC);
			}
			leaderboard.SetPlayers(npcs, true);

			if(PlayerData.CurrentArena != null)
			{
				_rankLimits.Clear();
				// Offline, one limit is built for each prize, while the online path always builds
				// four.
				for(int i = 0; i < PlayerData.CurrentArena.PrizesLength(); i++)
				{
					_rankLimits.Add(new Vector2(PlayerData.CurrentArena.GetRangeMinAt(i), PlayerData.CurrentArena.GetRangeMaxAt(i)));
				}
			}
			leaderboard.SetRankLimits(_rankLimits);

			leaderboard.SetInfo();
		}
	}

	/// <summary>
	/// Cost drops by the skin's extra energy, for example cost 5 with bonus 2 gives 3, and bonus 7
	/// gives max(0, -2) = 0. Both labels get the "x " prefix.
	/// </summary>
	private void SetEnergyCost(EHERO_TYPE hero)
	{
		int extraEnergy = 0;
		int skin = PlayerData.GetCurrentSkin(hero);
		SkinAbility skinAbility = HeroData.HERO_SKIN_ABILITIES[hero][PlayerData.GetCurrentSkin(hero)];

		if(skinAbility.type== HeroSkin.EHERO_SKIN_ABILITY_TYPE.EXTRA_ENERGY)
		{
			// Skin levels count from 1, so level 1 reads the first entry of levelData.
			extraEnergy = skinAbility.levelData[(HeroSkin.EHERO_SKIN_LEVEL)(PlayerData.GetSkinLevel(hero, skin)-1)];
		
		}

		_originalCost = PlayerData.CurrentArena.Cost;
		_energyCost = Mathf.Max(0, _originalCost - extraEnergy);
		energyCost.text = _ENERGY_PREFIX + _energyCost;
		energyCostLeaderboard.text = _ENERGY_PREFIX + _energyCost;
	
	}

	/// <summary>
	/// Runs when MainHUD reports the energy animation done. It clears the flag before Play, so a
	/// later animation does not start the arena again.
	/// </summary>
	private void EnergyAnimationComplted()
	{
		if(!_playClicked) return;
		_playClicked = false;
		Play();
	}

	/// <summary>
	/// Checks in order: already pending, no connection (shows a notification), hero not allowed
	/// (shows the first allowed hero). Only then is energy compared with the cost.
	/// </summary>
	private void PlayClicked()
	{
		if(_playClicked) return;

		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			MainNotification.Instance.ActivateTextNotification(10018,
				103, true, false, 506, 10035, null, false, -1, null);
			return;
		}

		// An empty AllowedHeroes list lets any hero play.
		if(PlayerData.CurrentArena != null && PlayerData.CurrentArena.AllowedHeroes.Count > 0 && !PlayerData.CurrentArena.AllowedHeroes.Contains(PlayerData.CurrentHero)) // check heroes
		{
			MainNotification.Instance.ActivateHeroNotification(PlayerData.CurrentArena.AllowedHeroes[0]);
			return;
		}

		int currentEnergy = PlayerData.GetHeroEnergy(PlayerData.CurrentHero);

		if(currentEnergy - _energyCost >= 0)
		{
			_playClicked = true; // wait until the energy animation is completed
			SmashTime_SoundManager.GetInstance().Play(_HERO_SELECTED_SOUNDS[PlayerData.CurrentHero], ESOUND_TYPE.FX);
			MainHUD.Instance.SetColliders(false);
			closeCollider.enabled = true;
		}
			
		// Energy is written here. Starting the arena waits for the energy animation event.
		PlayerData.SetHeroEnergy(PlayerData.CurrentHero, currentEnergy - _energyCost, false);
	}

	private void Play()
	{
		SmashTime_AchievementsManager.GetInstance().EnteredArena();

		Dictionary<string, string> analytic_data = new Dictionary<string, string>();
		Dictionary<string, double> metric_data = new Dictionary<string, double>();

		int arenaLevel = SmashTime_AnalyticsPlugin.GetInstance().GetLevelOrArena(false,true);

		analytic_data.Add("a_hero_selected", PlayerData.CurrentHero.ToString());
		metric_data.Add("m_level", arenaLevel);
		metric_data.Add("m_energy_spent", _energyCost);
		metric_data.Add("m_skin_selected", PlayerData.GetCurrentSkin(PlayerData.CurrentHero));

		int arenaStarts = 1;
		if (PlayerData.LevelStarts.ContainsKey(arenaLevel)) arenaStarts = PlayerData.LevelStarts[arenaLevel];
		// In the arena scene the stored count is reported as is, and from the menu one more is
		// added. For example, a stored 3 gives 4, and a missing entry gives 2.
		metric_data.Add("m_starts_count", Loader.CurrentScene == ESCENE.ARENA ? arenaStarts : arenaStarts + 1);

		AnalyticsPlugin.Instance.RegisterEvent("arena_start", analytic_data, metric_data);

		switch(Loader.CurrentScene)
		{
			case ESCENE.ARENA:
				ArenaManager arenaManager = ArenaManager.GetInstance();
				if(arenaManager.Hero.HeroType != PlayerData.CurrentHero) arenaManager.LoadCurrentHero();
				GameUIManager.Instance.StartGame();
				break;
			case ESCENE.MENU:
				MenuManager.Instance.PlayArena();
				break;
		}

		// Gives back the HUD colliders and close collider that PlayClicked turned off and on.
		MainHUD.Instance.SetColliders(true);
		closeCollider.enabled = false;
	}

	private void NotificationsClosed()
	{
		int currentEnergy = PlayerData.GetHeroEnergy(PlayerData.CurrentHero);
		if(currentEnergy - _energyCost >= 0)
		{
			Play();
		}
	}

	/// <summary>
	/// Handles ServerManager's scores-loaded event. The leaderboard is activated first and filled
	/// one frame later, after the rank limits have been applied.
	/// </summary>
	private void SetLoaded()
	{
		if(_firstEnable) return;

		try
		{
			_gameEventScores = ServerManager.Instance.GetGameEventScores(PlayerData.CurrentArena.EventId) ?? new List<GameEventScore>();
			leaderboard.gameObject.SetActive(true);

			SystemManager.Instance.NextFramesExecution(1, () =>
			{
				leaderboard.SetRankLimits(_rankLimits);
				leaderboard.SetPlayers(_gameEventScores, false);
				leaderboard.Refresh();
			});
		}
		catch(NullReferenceException)
		{
			_gameEventScores = new List<GameEventScore>();
		}
	}

	public void ShowLeaderboards()
	{
		scroller.AnimatedUIStart(true);
		MoveLeaderBoard(true);

		if(PlayerData.CurrentArena != null && PlayerData.CurrentArena.EventId > 0 || PlayerData.UserProfile != null)
		{
			leaderboardPlay.gameObject.SetActive(true);
			leaderboardGoals.gameObject.SetActive(true);
		}
		else
		{
			leaderboardFacebook.gameObject.SetActive(true);
			leaderboardGoBack.gameObject.SetActive(true);
		}
	}

	private void HideLeaderboards()
	{
		scroller.AnimatedUIExit(true);
		if(leaderboardPlay.gameObject.activeInHierarchy)
		{
			leaderboardPlay.AnimatedUIExit(false);
		}
		else
		{
			leaderboardFacebook.AnimatedUIExit(false);
		}
	}

	private void SwitchButtonsAnimation()
	{
		leaderboardOfflineButtonsContainer.AnimatedUIExit(true);
	}

	private void SwitchButtons()
	{
		leaderboardPlay.gameObject.SetActive(true);
		leaderboardGoals.gameObject.SetActive(true);

		leaderboardFacebook.gameObject.SetActive(false);
		leaderboardGoBack.gameObject.SetActive(false);
	}

	/// <summary>
	/// Slides the leaderboard in at x 0 or out to x 100, keeping its y and z.
	/// </summary>
	private void MoveLeaderBoard(bool moveIn)
	{
		Vector3 position = leaderboardContainer.localPosition;
		position.x = moveIn ? 0 : 100;
		leaderboardContainer.localPosition = position;
	}

	/// <summary>
	/// SwitchButtonsAnimation is subscribed to SocialNetworkPlugin.EventConnected and handles what
	/// follows a connection.
	/// </summary>
	public void ConnectFacebook()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			MainNotification.Instance.ActivateTextNotification(10018,
				103, true, false, 506, 10035, null, false, -1, null);
			return;
		}

		SocialNetworkPlugin.Instance.Connect();
	}
}
