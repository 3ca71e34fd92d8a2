/*
 * Base of the two game-mode managers (LevelManager, ArenaManager), one of which each game scene
 * holds. It loads the game assets and the current hero, keeps the elements on the field, the
 * score, the enemy combo and the score multiplier, the mystics and their timer, and the hero
 * saves. The mode subclass keeps the game state and its transitions.
 *
 * Scoring: each smashed enemy adds the current multiplier to the score. Smashing the combo's
 * enemies in order raises the multiplier by one and brings a new combo. A tap on the background,
 * a smashed animal or letting the combo timer run out (no smash for COMBO_TIME seconds) resets
 * the multiplier to 1 and brings a new combo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class GameManager : MonoBehaviour
{
	public static event Action EventDataReset;
	public static event Action EventHeroSaved;
	public static event Action EventMysticsSet;
	public static event Action<Enemy> EventNoActiveElements;
	public static event Action<bool> EventSetEnemyCombo;
	public static event Action<EENEMY_TYPE, int> EventSmashedComboEnemy;
	public static event Action<Enemy> EventSmashedEnemy;
	public static event Action<int> EventUpdatedMultiplier;
	public static event Action<int> EventUpdatedMysticsTimer;
	public static event Action<int, int> EventUpdatedScore;

	// ComboHUD empties the multiplier star over the same 6 seconds.
	public const float COMBO_TIME = 6f;

	private static GameManager _instance;
	public static GameManager Instance
	{
		get
		{
			_instance = _instance == null ? FindObjectOfType(typeof(GameManager)) as GameManager : _instance;
			return _instance;
		}
	}

	public EGAME_MODE GameMode { get; protected set; }
	public GameAssets GameAssets { get; private set; }
	public Hero Hero { get; private set; }
	public int TimeScale { get; protected set; }

	public List<Enemy> ActiveEnemies { get; private set; }
	public List<Animal> ActiveAnimals { get; private set; }
	public List<Wave> ActiveWaves { get; private set; }
	public bool IsWaveStackActive { get; set; }

	public int CurrentScore { get; private set; }
	public int CurrentScoreMultiplier { get; private set; }
	public int MaxScoreMultiplier { get; private set; }
	public int ExtraSkinScore { get; private set; }
	public int ExtraSkinCoins { get; private set; }
	public int CoinsCounter { get; set; }
	public float GameplayTimer { get; set; }
	public int AttackPower { get; set; }

	public List<EENEMY_TYPE> EnemyCombo { get; private set; }
	public int EnemyComboLength { get; set; }
	public float ComboTimer { get; private set; }
	public bool ForceEnemyCombo { get; private set; }
	protected int _nCombosDone;
	private int _comboIndex;
	private EENEMY_TYPE[] _forcedCombo;

	public int SavesUsedCounter { get; private set; }
	public int SavesUsedPrice { get; private set; }

	public Dictionary<EMYSTIC_TYPE, List<Mystic>> Mystics { get; private set; }
	public bool AreMysticsActive { get; set; }
	public bool UpdateMystics { get; private set; }
	public int ProtectionMysticSmashesCounter { get; set; }
	private float _mysticsTimer;

	public tk2dUIItem BackgroundItem { get; private set; }

	public bool PreventStartCountdown { get; set; }
	public bool PreventSetEnemyCombo { get; set; }
	public bool PreventComboTimer { get; set; }
	public bool PreventMultiplierReset { get; set; }
	public bool PreventAnimalGameOver { get; set; }

	// Mystics that can stop an enemy that reaches the hero, in the order they are tried.
	private static readonly EMYSTIC_TYPE[] _DEFENSIVE_MYSTICS = { EMYSTIC_TYPE.GOD_MODE, EMYSTIC_TYPE.DEFENSE, EMYSTIC_TYPE.PROTECTION };

	#region MONOBEHAVIOUR
	protected void Awake()
	{
		ActiveEnemies = new List<Enemy>();
		ActiveAnimals = new List<Animal>();
		ActiveWaves = new List<Wave>();
		EnemyCombo = new List<EENEMY_TYPE>();
		TimeScale = 1;
		AttackPower = Hero.BASE_ATTACK_POWER;
		UpdateMystics = true;

		GameAssets = Instantiate(Resources.Load<GameAssets>(ResourceData.GAME_ASSETS_PREFAB));
		GameAssets.transform.parent = transform;

		LoadCurrentHero();
	}

	protected void OnEnable()
	{
		EnemyManager.EventSpawnedElement += ElementSpawned;
		EnemyManager.EventDeactivatedElement += ElementDeactivated;
		AnimalManager.EventSpawnedElement += ElementSpawned;
		AnimalManager.EventDeactivatedElement += ElementDeactivated;
	}

	protected void OnDisable()
	{
		EnemyManager.EventSpawnedElement -= ElementSpawned;
		EnemyManager.EventDeactivatedElement -= ElementDeactivated;
		AnimalManager.EventSpawnedElement -= ElementSpawned;
		AnimalManager.EventDeactivatedElement -= ElementDeactivated;
	}

	// Called by the mode subclass while playing.
	protected void Update()
	{
		if (!PreventComboTimer && EnemyCombo.Count > 0)
		{
			ComboTimer += Time.deltaTime;
			if (ComboTimer >= COMBO_TIME)
			{
				ComboFailed();
			}
		}

		if (AreMysticsActive && _mysticsTimer > 0)
		{
			int previousSeconds = Mathf.CeilToInt(_mysticsTimer);
			_mysticsTimer = Mathf.Max(0, _mysticsTimer - Time.deltaTime);
			int seconds = Mathf.CeilToInt(_mysticsTimer);
			if (seconds < previousSeconds)
			{
				if (EventUpdatedMysticsTimer != null)
				{
					EventUpdatedMysticsTimer(seconds);
				}

				if (seconds == 0)
				{
					MysticsTimeOut();
				}
			}
		}

		// Waves whose elements all spawned and left are done.
		ActiveWaves.RemoveAll(wave => wave.SpawnedElements >= wave.numberElements && wave.ActiveElements.Count == 0);
	}
	#endregion

	#region STATES (kept by the mode subclass)
	public abstract bool IsStarting();
	public abstract bool IsPlaying();
	public abstract bool IsPaused();
	public abstract bool IsHeroCaught();
	public abstract bool IsGameOver();
	public abstract void Restart();
	public abstract void Pause();
	public abstract void Countdown();
	public abstract void HeroCaught();
	public abstract void HeroNotSaved();

	// The subclass has entered its start state: reset, then count down (or play at once when a
	// storyboard asked for no countdown).
	public virtual void StartGame()
	{
		ResetData();

		if (PreventStartCountdown)
		{
			PlayNoCountdown();
		}
		else
		{
			Countdown();
		}
	}

	// After a countdown the combo time starts full again.
	public virtual void Play()
	{
		ResetComboTimer();
	}

	public virtual void PlayNoCountdown()
	{
		ResetComboTimer();
	}

	public virtual void HeroSaved(bool incrementCost)
	{
		SavesUsedCounter++;
		if (incrementCost)
		{
			SavesUsedPrice++;
		}

		Hero.HeroSaved();

		if (EventHeroSaved != null)
		{
			EventHeroSaved();
		}
	}
	#endregion

	public virtual void ResetData()
	{
		CurrentScore = 0;
		CurrentScoreMultiplier = 1;
		MaxScoreMultiplier = 1;
		ExtraSkinScore = 0;
		ExtraSkinCoins = 0;
		CoinsCounter = 0;
		GameplayTimer = 0;
		SavesUsedCounter = 0;
		SavesUsedPrice = 0;
		ProtectionMysticSmashesCounter = 0;

		EnemyCombo.Clear();
		ComboTimer = 0;
		ForceEnemyCombo = false;
		_nCombosDone = 0;
		_comboIndex = 0;

		IsWaveStackActive = true;
		PreventStartCountdown = false;
		PreventSetEnemyCombo = false;
		PreventComboTimer = false;
		PreventMultiplierReset = false;
		PreventAnimalGameOver = false;

		EnemyManager.Instance.ResetData();
		SetMystics();

		if (EventUpdatedMultiplier != null)
		{
			EventUpdatedMultiplier(CurrentScoreMultiplier);
		}

		if (EventDataReset != null)
		{
			EventDataReset();
		}
	}

	public void LoadCurrentHero()
	{
		if (Hero != null)
		{
			Destroy(Hero.gameObject);
		}

		EHERO_TYPE heroType = PlayerData.CurrentHero;
		int skin = PlayerData.GetCurrentSkin(heroType);

		Hero = Instantiate(Resources.Load<Hero>(Hero.SkinPath(heroType, skin)));
		Hero.transform.parent = PoolManager.Instance.transform;
		Loader.Instance.AddCoroutine(BundleLoader.Instance.LoadHero(heroType, skin));
	}

	#region SMASHING
	public void PlayerSmashedEnemy(Enemy enemy)
	{
		if (enemy.KillIncreaseScore())
		{
			AddScore(CurrentScoreMultiplier);
		}

		Hero.Shoot(enemy);

		if (EventSmashedEnemy != null)
		{
			EventSmashedEnemy(enemy);
		}

		if (_comboIndex >= EnemyCombo.Count || EnemyCombo[_comboIndex] != enemy.EnemyType)
		{
			return;
		}

		if (EventSmashedComboEnemy != null)
		{
			EventSmashedComboEnemy(enemy.EnemyType, _comboIndex);
		}

		_comboIndex++;
		if (_comboIndex < EnemyCombo.Count)
		{
			return;
		}

		//Combo completed
		_nCombosDone++;
		CurrentScoreMultiplier++;
		MaxScoreMultiplier = Mathf.Max(MaxScoreMultiplier, CurrentScoreMultiplier);
		if (EventUpdatedMultiplier != null)
		{
			EventUpdatedMultiplier(CurrentScoreMultiplier);
		}

		if (!PreventSetEnemyCombo)
		{
			SetEnemyCombo(false, false, enemy);
		}
	}

	public virtual void PlayerSmashedAnimal(Animal animal)
	{
		ComboFailed();
	}

	// A tap that hit no enemy. Returns whether the game took it (the background then shows it).
	public bool PlayerHitBackground(tk2dUIItem backgroundItem)
	{
		if (!IsPlaying())
		{
			return false;
		}

		BackgroundItem = backgroundItem;

		// The smash mystic hits around the tap and decides itself whether it was a miss.
		if (!Mystics.ContainsKey(EMYSTIC_TYPE.SMASH) || !Mystics[EMYSTIC_TYPE.SMASH][0].Use(null))
		{
			HitBackground();
		}

		return true;
	}

	public void HitBackground()
	{
		ComboFailed();
	}

	// The smash mystic hit around a tap: it spends one of its charges.
	public void SmasherSmashed(EENEMY_TYPE[] smashedEnemies)
	{
		Mystic smash = Mystics[EMYSTIC_TYPE.SMASH][0];
		smash.UseEnergy();
		if (smash.CurrentEnergy == 0)
		{
			Mystics.Remove(EMYSTIC_TYPE.SMASH);
		}
	}

	public void EnemyAttackedHero(Enemy enemy)
	{
		for (int i = 0; i < _DEFENSIVE_MYSTICS.Length; i++)
		{
			if (!Mystics.ContainsKey(_DEFENSIVE_MYSTICS[i]))
			{
				continue;
			}

			foreach (Mystic mystic in Mystics[_DEFENSIVE_MYSTICS[i]])
			{
				if (mystic.Use(enemy))
				{
					return;
				}
			}
		}

		Hero.Attacked(enemy);
	}

	private void AddScore(int points)
	{
		CurrentScore += points;
		ExtraSkinScore = SkinAbilityBonus(HeroSkin.EHERO_SKIN_ABILITY_TYPE.EXTRA_SCORE, CurrentScore);

		if (EventUpdatedScore != null)
		{
			EventUpdatedScore(CurrentScore, points);
		}
	}
	#endregion

	#region COMBOS
	public void SetEnemyCombo()
	{
		SetEnemyCombo(false, true);
	}

	public virtual void SetEnemyCombo(bool wasComboReset, bool resetHUD, Enemy smashedEnemy = null)
	{
		if (ForceEnemyCombo)
		{
			EnemyCombo = new List<EENEMY_TYPE>(_forcedCombo);
			ForceEnemyCombo = false;
		}
		else
		{
			EnemyCombo = SetComboEnemies(wasComboReset, smashedEnemy);
		}

		_comboIndex = 0;
		ComboTimer = 0;

		if (EventSetEnemyCombo != null)
		{
			EventSetEnemyCombo(resetHUD);
		}
	}

	// The enemy types of a new combo, EnemyComboLength long.
	public abstract List<EENEMY_TYPE> SetComboEnemies(bool wasComboReset, Enemy smashedEnemy);

	public void ForceNextEnemyCombo(EENEMY_TYPE[] enemies)
	{
		_forcedCombo = enemies;
		ForceEnemyCombo = true;
		SetEnemyCombo(true, true);
	}

	public void ResetComboTimer()
	{
		ComboTimer = 0;
	}

	// Every smash gives the combo its full time again.
	public void ExtendSafetyTime()
	{
		ResetComboTimer();
	}

	private void ComboFailed()
	{
		_nCombosDone = 0;

		if (!PreventMultiplierReset && CurrentScoreMultiplier > 1)
		{
			GameAssets.ResetScoreMultiplier(CurrentScoreMultiplier, Hero.transform.position + GameAssets.SCORE_MULTIPLIER_HERO_RESET_OFFSET);
			CurrentScoreMultiplier = 1;
			if (EventUpdatedMultiplier != null)
			{
				EventUpdatedMultiplier(CurrentScoreMultiplier);
			}
		}

		if (PreventSetEnemyCombo)
		{
			ResetComboTimer();
		}
		else
		{
			SetEnemyCombo(true, true);
		}
	}
	#endregion

	#region WAVE STACK
	public void PauseWaveStack()
	{
		IsWaveStackActive = false;
	}

	public virtual void ResumeWaveStack(bool showCountdown)
	{
		IsWaveStackActive = true;

		if (showCountdown)
		{
			Countdown();
		}
	}
	#endregion

	#region MYSTICS
	// The equipped mystics act for Mystic.MYSTICS_DURATION seconds of play; god mode is always there
	// (the hero turns it on after being saved).
	private void SetMystics()
	{
		AttackPower = Hero.BASE_ATTACK_POWER;
		Mystics = new Dictionary<EMYSTIC_TYPE, List<Mystic>>();
		Mystics.Add(EMYSTIC_TYPE.GOD_MODE, new List<Mystic>() { new GodMode() });

		Mystic[] equipped = { PlayerData.CurrentMystic1, PlayerData.CurrentMystic2, PlayerData.CurrentMystic3 };
		for (int i = 0; i < equipped.Length; i++)
		{
			if (equipped[i] == null)
			{
				continue;
			}

			equipped[i].MysticPosition = (EMYSTIC_POSITION)i;
			if (!Mystics.ContainsKey(equipped[i].MysticType))
			{
				Mystics.Add(equipped[i].MysticType, new List<Mystic>());
			}
			Mystics[equipped[i].MysticType].Add(equipped[i]);
			equipped[i].SetData();
		}

		_mysticsTimer = Mystic.MYSTICS_DURATION;
		UpdateMystics = false;

		if (EventMysticsSet != null)
		{
			EventMysticsSet();
		}
	}

	private void MysticsTimeOut()
	{
		List<EMYSTIC_TYPE> types = new List<EMYSTIC_TYPE>(Mystics.Keys);
		for (int i = 0; i < types.Count; i++)
		{
			if (types[i] == EMYSTIC_TYPE.GOD_MODE)
			{
				continue;
			}

			foreach (Mystic mystic in Mystics[types[i]])
			{
				mystic.Deactivate();
			}
			Mystics.Remove(types[i]);
		}

		AreMysticsActive = false;
		GameUIManager.Instance.mysticsEffect.TimeOut();
	}
	#endregion

	#region SKIN ABILITIES
	// The skin's extra score is added once the game ends.
	public void AddAbilitiesBonus()
	{
		if (ExtraSkinScore == 0)
		{
			return;
		}

		CurrentScore += ExtraSkinScore;
		if (EventUpdatedScore != null)
		{
			EventUpdatedScore(CurrentScore, ExtraSkinScore);
		}
	}

	public int ChestExtraCoins(int coins)
	{
		ExtraSkinCoins = SkinAbilityBonus(HeroSkin.EHERO_SKIN_ABILITY_TYPE.EXTRA_COINS, coins);
		return coins + ExtraSkinCoins;
	}

	// What the current skin adds to value when its ability is of the given type.
	private int SkinAbilityBonus(HeroSkin.EHERO_SKIN_ABILITY_TYPE abilityType, int value)
	{
		EHERO_TYPE heroType = PlayerData.CurrentHero;
		int skin = PlayerData.GetCurrentSkin(heroType);
		SkinAbility ability = HeroData.HERO_SKIN_ABILITIES[heroType][skin];
		if (ability.type != abilityType)
		{
			return 0;
		}

		int amount = ability.GetLevelValue(PlayerData.GetSkinLevel(heroType, skin));
		switch (ability.modifier)
		{
			case HeroSkin.EHERO_SKIN_ABILITY_MODIFIER.MULTIPLY:
				return value * amount - value;
			case HeroSkin.EHERO_SKIN_ABILITY_MODIFIER.PERCENTAGE:
				return value * amount / 100;
			case HeroSkin.EHERO_SKIN_ABILITY_MODIFIER.ADD:
				return amount;
			default:
				return -amount;
		}
	}
	#endregion

	#region FIELD ELEMENTS
	private void ElementSpawned(EWAVE_ELEMENT_TYPE elementType, UnityEngine.Object element)
	{
		if (elementType == EWAVE_ELEMENT_TYPE.ENEMY)
		{
			ActiveEnemies.Add((Enemy)element);
		}
		else
		{
			ActiveAnimals.Add((Animal)element);
		}
	}

	private void ElementDeactivated(EWAVE_ELEMENT_TYPE elementType, UnityEngine.Object element)
	{
		if (elementType == EWAVE_ELEMENT_TYPE.ENEMY)
		{
			ActiveEnemies.Remove((Enemy)element);
		}
		else
		{
			ActiveAnimals.Remove((Animal)element);
		}

		if (ActiveEnemies.Count == 0 && ActiveAnimals.Count == 0 && EventNoActiveElements != null)
		{
			EventNoActiveElements(element as Enemy);
		}
	}
	#endregion
}
