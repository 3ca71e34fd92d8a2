/*
 * Runs the wave schedule of one arena. SetArena sorts the pattern, random and golden-bouncini
 * ArenaWaves into per-difficulty and per-phase pools, and ResetData prepares a run. Each
 * UpdateArena tick then advances the phase and speed timers, returns finished waves from the
 * pending-reuse lists, and starts the next Wave once its conditions hold. ActivateWave steps
 * through the child Waves of the current group and keeps one group cached ahead. NextArenaWave
 * fills those groups: it rolls a difficulty from _waveTypesCurrentPercentage, removes the drawn
 * ArenaWave from its pool, and moves part of that type's weight to the others. SetArena must run
 * before the first activation, because NextArenaWave indexes into the pools it fills.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Arena : MonoBehaviour {

	/// <summary>
	/// Enemy types as ints for each phase, with each list extending the one before. SetArena merges
	/// all three lists into PoolManager.LoadEnemies, so every type here is loaded no matter which
	/// waves the arena holds.
	/// </summary>
	public readonly Dictionary<EARENA_PHASE, List<int>> RANDOM_ENEMY_TYPES = new Dictionary<EARENA_PHASE, List<int>>() {
		{ EARENA_PHASE.PHASE_1, new List<int>(){(int)EENEMY_TYPE.PURPLE, (int)EENEMY_TYPE.BLUE } },
		{ EARENA_PHASE.PHASE_2, new List<int>(){ (int)EENEMY_TYPE.PURPLE, (int)EENEMY_TYPE.BLUE, (int)EENEMY_TYPE.GREEN } },
		{ EARENA_PHASE.PHASE_3, new List<int>(){ (int)EENEMY_TYPE.PURPLE, (int)EENEMY_TYPE.BLUE, (int)EENEMY_TYPE.GREEN, (int)EENEMY_TYPE.RED } },
	};
	/// <summary>
	/// Per-phase splash-screen odds, which rise from 20 to 65 to 80 as the phase advances; the
	/// matching interval shortens from 2.5 to 1.5 to 1.0.
	/// </summary>
	public readonly Dictionary<EARENA_PHASE, int> RANDOM_SPLASH_SCREEN_CHANCE = new Dictionary<EARENA_PHASE, int>() {
		{ EARENA_PHASE.PHASE_1, 20 },
		{ EARENA_PHASE.PHASE_2, 65 },
		{ EARENA_PHASE.PHASE_3, 80 },
	};
	public readonly Dictionary<EARENA_PHASE, float> RANDOM_SPLASH_SCREEN_INTERVAL = new Dictionary<EARENA_PHASE, float>() {
		{ EARENA_PHASE.PHASE_1, 2.5f },
		{ EARENA_PHASE.PHASE_2, 1.5f },
		{ EARENA_PHASE.PHASE_3, 1.0f },
	};
	public readonly Dictionary<EARENA_PHASE, int> RANDOM_SPLASH_SCREEN_MIN_TIME = new Dictionary<EARENA_PHASE, int>() {
		{ EARENA_PHASE.PHASE_1, 1 },
		{ EARENA_PHASE.PHASE_2, 1 },
		{ EARENA_PHASE.PHASE_3, 1 },
	};
	public readonly Dictionary<EARENA_PHASE, int> RANDOM_SPLASH_SCREEN_MAX_TIME = new Dictionary<EARENA_PHASE, int>() {
		{ EARENA_PHASE.PHASE_1, 3 },
		{ EARENA_PHASE.PHASE_2, 3 },
		{ EARENA_PHASE.PHASE_3, 3 },
	};

	/// <summary>
	/// Per-phase speed-burst odds and intervals, which follow the same pattern as the splash-screen
	/// tables: higher chance and shorter interval in later phases.
	/// </summary>
	public readonly Dictionary<EARENA_PHASE, int> RANDOM_SPEED_BURST_CHANCE = new Dictionary<EARENA_PHASE, int>() {
		{ EARENA_PHASE.PHASE_1, 10 },
		{ EARENA_PHASE.PHASE_2, 50 },
		{ EARENA_PHASE.PHASE_3, 65 },
	};
	public readonly Dictionary<EARENA_PHASE, float> RANDOM_SPEED_BURST_INTERVAL = new Dictionary<EARENA_PHASE, float>() {
		{ EARENA_PHASE.PHASE_1, 2.5f },
		{ EARENA_PHASE.PHASE_2, 1.5f },
		{ EARENA_PHASE.PHASE_3, 1.0f },
	};

	public readonly Dictionary<EARENA_PHASE, int> PATTERN_RANDOM_LEAVE_PATH_CHANCE = new Dictionary<EARENA_PHASE, int>() {
		{ EARENA_PHASE.PHASE_1, 10 },
		{ EARENA_PHASE.PHASE_2, 30 },
		{ EARENA_PHASE.PHASE_3, 55 },
	};
	/// <summary>
	/// These minimum and maximum counts feed UnityEngine.Random.Range(int, int), whose upper bound
	/// is exclusive. Phase 1 therefore gives 1 or 2 enemies, phase 2 gives 4 or 5, and phase 3
	/// gives 7 or 8.
	/// </summary>
	private readonly Dictionary<EARENA_PHASE, int> _PATTERN_RANDOM_MIN_ENEMIES = new Dictionary<EARENA_PHASE, int>() {
		{ EARENA_PHASE.PHASE_1, 1 },
		{ EARENA_PHASE.PHASE_2, 4 },
		{ EARENA_PHASE.PHASE_3, 7 },
	};
	private readonly Dictionary<EARENA_PHASE, int> _PATTERN_RANDOM_MAX_ENEMIES = new Dictionary<EARENA_PHASE, int>() {
		{ EARENA_PHASE.PHASE_1, 3 },
		{ EARENA_PHASE.PHASE_2, 6 },
		{ EARENA_PHASE.PHASE_3, 9 },
	};
	public readonly Dictionary<EARENA_PHASE, float> PATTERN_RANDOM_SPAWN_TIME = new Dictionary<EARENA_PHASE, float>() {
		{ EARENA_PHASE.PHASE_1, 0.3f },
		{ EARENA_PHASE.PHASE_2, 0.5f },
		{ EARENA_PHASE.PHASE_3, 1.0f },
	};
	/// <summary>
	/// The pool that PatternRandomEnemies draws each enemy from uniformly, so repeats are allowed.
	/// </summary>
	private readonly Dictionary<EARENA_PHASE, List<EENEMY_TYPE>> _PATTERN_RANDOM_ENEMY_TYPES = new Dictionary<EARENA_PHASE, List<EENEMY_TYPE>>() {
		{ EARENA_PHASE.PHASE_1, new List<EENEMY_TYPE>(){ EENEMY_TYPE.PURPLE, EENEMY_TYPE.BLUE } },
		{ EARENA_PHASE.PHASE_2, new List<EENEMY_TYPE>(){ EENEMY_TYPE.PURPLE, EENEMY_TYPE.BLUE, EENEMY_TYPE.GREEN } },
		{ EARENA_PHASE.PHASE_3, new List<EENEMY_TYPE>(){ EENEMY_TYPE.PURPLE, EENEMY_TYPE.BLUE, EENEMY_TYPE.GREEN, EENEMY_TYPE.RED } },
	};

	/// <summary>
	/// ActivateWave starts a new group only while the active enemy count is at or below this value.
	/// With 1 in every phase, a new group waits until at most one enemy is left.
	/// </summary>
	private readonly Dictionary<EARENA_PHASE, int> _ACTIVE_ENEMIES_START = new Dictionary<EARENA_PHASE, int>() {
		{ EARENA_PHASE.PHASE_1, 1 },
		{ EARENA_PHASE.PHASE_2, 1 },
		{ EARENA_PHASE.PHASE_3, 1 },
	};

	public const float GOLDEN_BOUNCINI_FINAL_SECONDS_SPAWN = 5f;

	/// <summary>
	/// After every 60 seconds of play, UpdateDifficulty moves one phase forward and reloads the
	/// wave-type weights.
	/// </summary>
	private const float _PHASE_UPDATE_INTERVAL = 60f;
	/// <summary>
	/// Every 25 seconds the speed is multiplied by 1.05 and capped at maxWaveSpeed. Starting from
	/// 1.0, it is 1.05 after 25 s and 1.1025 after 50 s.
	/// </summary>
	private const float _WAVE_SPEED_UPDATE_MULTIPLIER = 1.05f;
	private const float _WAVE_SPEED_UPDATE_INTERVAL = 25f;
	/// <summary>
	/// Each draw moves 100 / wavesLeft of the drawn type's weight to the other types. After 12
	/// draws the budget is spent, and ActivateWave reloads the phase weights.
	/// </summary>
	private const int _PHASE_WAVES_COUNT = 12;
	/// <summary>
	/// Random waves whose formation has at most this many elements also go into the phase 1 random
	/// pool. Larger formations are only drawn in phases 2 and 3.
	/// </summary>
	private const int _RANDOM_MAX_ENEMIES_PHASE_1 = 4;

	/// <summary>
	/// ResetData starts a run at minWaveSpeed, and the 25-second steps never go above maxWaveSpeed.
	/// </summary>
	public float minWaveSpeed;
	public float maxWaveSpeed;
	/// <summary>
	/// Read only by GetArenaDebug.
	/// </summary>
	public int comboSlots;
	/// <summary>
	/// The number of pattern ArenaWaves that SetArena trims or tops patternArenaWaves to.
	/// </summary>
	public int patternWavesCount;

	public bool drawAllWaves;
	public bool drawEasyWaves;
	public bool drawMediumWaves;
	public bool drawHardWaves;
	public bool drawRandomWaves;
	public bool drawGoldenBounciniWaves;

	/// <summary>
	/// Inspector weights per difficulty and phase, out of 100. Awake copies them by value into the
	/// _xxxWavesPercentages maps, so changes made after Awake are not seen.
	/// </summary>
	public int easyWavesPhase1;
	public int mediumWavesPhase1;
	public int hardWavesPhase1;
	public int randomWavesPhase1;
	public int easyWavesPhase2;
	public int mediumWavesPhase2;
	public int hardWavesPhase2;
	public int randomWavesPhase2;
	public int easyWavesPhase3;
	public int mediumWavesPhase3;
	public int hardWavesPhase3;
	public int randomWavesPhase3;

	public List<ArenaWave> patternArenaWaves;
	public List<ArenaWave> randomArenaWaves;
	public List<ArenaWave> goldenBounciniArenaWaves;

	public List<Wave> allWavesDraw;
	public List<Wave> easyWavesDraw;
	public List<Wave> mediumWavesDraw;
	public List<Wave> hardWavesDraw;
	public List<Wave> randomWavesDraw;
	public List<Wave> goldenBounciniWavesDraw;

	/// <summary>
	/// Parent transform for the pattern wave prefabs that SetArena instantiates.
	/// </summary>
	public GameObject waves;
	public GameObject randomWaves;
	public GameObject goldenBounciniWaves;

	public EARENA_PHASE CurrentPhase { get; private set; }
	/// <summary>
	/// When set, ActivateWave logs the name of each group it draws.
	/// </summary>
	public static bool ShowWaveLogs { get; set; }

	/// <summary>
	/// The ArenaWave drawn most recently and its type. The next draw either returns it to its pool
	/// or moves it to the pending list.
	/// </summary>
	private ArenaWave _lastArenaWave;
	private EARENA_WAVE_TYPE _lastArenaWaveType;
	/// <summary>
	/// _lastGroupWave is the Wave last activated. _nextGroupWave is the one after it in
	/// CurrentGroupWaves, or null when the group is finished.
	/// </summary>
	private Wave _lastGroupWave;
	private Wave _nextGroupWave;

	/// <summary>
	/// The side that NextArenaWave rolled for the latest random-type wave; it is also written onto
	/// that Wave.
	/// </summary>
	public EWAVE_ORIENTATION RandomWaveOrientation { get; private set; }

	float _CurrentWaveSpeed;
	public float CurrentWaveSpeed { get {
			return _CurrentWaveSpeed;
		} 
		private set { 
			_CurrentWaveSpeed = value;
		}
	}

	/// <summary>
	/// The live weights that NextArenaWave rolls against. ResetPercentages reloads them, and each
	/// draw shifts weight between the types while keeping their total unchanged.
	/// </summary>
	private Dictionary<EARENA_WAVE_TYPE, int> _waveTypesCurrentPercentage;
	/// <summary>
	/// Every Wave found under the arena's ArenaWaves, so that ResetData can reset all of them.
	/// </summary>
	private List<Wave> _allGroupWaves;

	private Dictionary<EARENA_PHASE, int> _easyWavesPercentages;
	private Dictionary<EARENA_PHASE, int> _mediumWavesPercentages;
	private Dictionary<EARENA_PHASE, int> _hardWavesPercentages;
	private Dictionary<EARENA_PHASE, int> _randomWavesPercentages;
	/// <summary>
	/// ArenaWaves that can be drawn, by type. A drawn ArenaWave is removed so it cannot repeat
	/// until AddArenaWave puts it back.
	/// </summary>
	private Dictionary<EARENA_WAVE_TYPE, List<ArenaWave>> _availablePatternWaves;
	/// <summary>
	/// Random-kind ArenaWaves, by the phase in which they may be drawn.
	/// </summary>
	private Dictionary<EARENA_PHASE, List<ArenaWave>> _availablePhaseRandomWaves;
	/// <summary>
	/// Drawn ArenaWaves that are still playing or flagged with CannotReuseWave. UpdateArena moves
	/// each one back to its pool once CanReuseWave allows it.
	/// </summary>
	private Dictionary<EARENA_WAVE_TYPE, List<ArenaWave>> _pendingReuseWaves;
	/// <summary>
	/// Every random-kind ArenaWave currently available. Its count sets the odds between
	/// pattern-random and random waves.
	/// </summary>
	private List<ArenaWave> _availableRandomWaves;

	bool _NewHighscore = false;
	public bool NewHighscore
	{
		get { return _NewHighscore; }
		private set { _NewHighscore = value; }
	}
	
	int _HighScore;
	public int HighScore
	{
		get { return _HighScore; }
		private set { _HighScore = value; }
	}


	Storyboard _Storyboard;
	public Storyboard Storyboard {
		get { return _Storyboard; }
		private set { _Storyboard = value; }
	}

	bool _SpawnedFinalGoldenBouncini;
	public bool SpawnedFinalGoldenBouncini {
		get { return _SpawnedFinalGoldenBouncini; }
		private set {
			_SpawnedFinalGoldenBouncini = value;
		}
	}

	public int LastGroupWaveIndex { get; private set; }
	/// <summary>
	/// CurrentGroupWaves is the group being stepped through. NextCachedGroupWaves is the group
	/// already drawn to follow it.
	/// </summary>
	public List<Wave> CurrentGroupWaves { get; private set; }
	public List<Wave> NextCachedGroupWaves { get; private set; }
	/// <summary>
	/// The threshold from _ACTIVE_ENEMIES_START for the current phase.
	/// </summary>
	private int _activeEnemiesStart;

	/// <summary>
	/// Draws left before the weights reload. It starts at 12 and goes down by one in each
	/// NextArenaWave call.
	/// </summary>
	private int _currentPhaseWavesLeft;
	private float _currentPhaseTime;
	private float _currentWaveSpeedTime;
	/// <summary>
	/// Seconds since the last Wave was activated, compared with a next Wave's previousStartDelay.
	/// </summary>
	private float _lastGroupWaveActiveTime;
	/// <summary>
	/// While true, NextArenaWave takes the first type with a nonzero weight instead of rolling.
	/// </summary>
	private bool _isFirstWave;
	private bool _wasFirstWaveActivated;

	/// <summary>
	/// SetArena sets these as soon as any wave needs splat or animal pools. They are never set back
	/// to false here.
	/// </summary>
	public bool PopulateSplatsPool { get; private set; }
	public bool PopulateAnimalPools { get; private set; }

	void Start() {
		CurrentPhase = EARENA_PHASE.PHASE_1;
		// The music's "Level" parameter follows the phase number, which is set to 1 here and
		// raised in UpdateDifficulty.
		SmashTime_SoundManager.GetInstance().SetSoundParameter("Level", 1, ESOUND_TYPE.MUSIC);
	}

	private void OnEnable() {
		// Hooks arena-state and smash events for as long as the component is enabled.
		ArenaManager.EventNewArenaState += ArenaStateChanged;
		GameManager.EventSmashedEnemy += SmashedEnemy;
	}

	private void OnDisable() {
		ArenaManager.EventNewArenaState -= ArenaStateChanged;
		GameManager.EventSmashedEnemy -= SmashedEnemy;
		GameManager.EventSmashedEnemy -= SmashedEnemy;
	}

	/// <summary>
	/// Builds empty pools with one list for every type or phase key. Later code indexes these keys
	/// without checking, so each key must be present.
	/// </summary>
	void Awake() {
		_Storyboard = GetComponent<Storyboard>();

		_allGroupWaves = new List<Wave>();
		_availableRandomWaves = new List<ArenaWave>();

        _availablePatternWaves = new Dictionary<EARENA_WAVE_TYPE, List<ArenaWave>>() {
            { EARENA_WAVE_TYPE.EASY, new List<ArenaWave>() },
            { EARENA_WAVE_TYPE.MEDIUM, new List<ArenaWave>() },
            { EARENA_WAVE_TYPE.HARD, new List<ArenaWave>() },
            { EARENA_WAVE_TYPE.RANDOM, new List<ArenaWave>() },
			{ EARENA_WAVE_TYPE.GOLDEN_BOUNCINI, new List<ArenaWave>() }
		};
        _pendingReuseWaves = new Dictionary<EARENA_WAVE_TYPE, List<ArenaWave>>() {
			{EARENA_WAVE_TYPE.EASY, new List<ArenaWave>()},
            {EARENA_WAVE_TYPE.MEDIUM, new List<ArenaWave>()},
            {EARENA_WAVE_TYPE.HARD, new List<ArenaWave>()},
            {EARENA_WAVE_TYPE.RANDOM, new List<ArenaWave>()},
			{EARENA_WAVE_TYPE.GOLDEN_BOUNCINI, new List<ArenaWave>()}
		};
        _availablePhaseRandomWaves = new Dictionary<EARENA_PHASE, List<ArenaWave>>() {
            {EARENA_PHASE.PHASE_1, new List<ArenaWave>()},
            {EARENA_PHASE.PHASE_2, new List<ArenaWave>()},
            {EARENA_PHASE.PHASE_3, new List<ArenaWave>()},
		};
        _easyWavesPercentages = new Dictionary<EARENA_PHASE, int>() {
			{ EARENA_PHASE.PHASE_1, easyWavesPhase1 },
			{ EARENA_PHASE.PHASE_2, easyWavesPhase2 },
			{ EARENA_PHASE.PHASE_3, easyWavesPhase3 },
		};
        _mediumWavesPercentages = new Dictionary<EARENA_PHASE, int>() {
			{ EARENA_PHASE.PHASE_1, mediumWavesPhase1 },
			{ EARENA_PHASE.PHASE_2, mediumWavesPhase2 },
			{ EARENA_PHASE.PHASE_3, mediumWavesPhase3 },
		};
        _hardWavesPercentages = new Dictionary<EARENA_PHASE, int>() {
			{ EARENA_PHASE.PHASE_1, hardWavesPhase1 },
			{ EARENA_PHASE.PHASE_2, hardWavesPhase2 },
			{ EARENA_PHASE.PHASE_3, hardWavesPhase3 },
		};
        _randomWavesPercentages = new Dictionary<EARENA_PHASE, int>() {
			{ EARENA_PHASE.PHASE_1, randomWavesPhase1 },
			{ EARENA_PHASE.PHASE_2, randomWavesPhase2 },
			{ EARENA_PHASE.PHASE_3, randomWavesPhase3 },
		};
	}

	public void ResetData() {
		CurrentPhase = EARENA_PHASE.PHASE_1;
		CurrentWaveSpeed = minWaveSpeed;
		SpawnedFinalGoldenBouncini = false;

		// What the last game set aside, and the group it drew next, are drawn on again (each was drawn, so it has a
		// group of its type).
		if (_lastArenaWave != null)
			_pendingReuseWaves[_lastArenaWaveType].Add(_lastArenaWave);
		// ResetData is called on each wave before it goes back to a pool. The ArenaWave's own
		// GameObject is passed only because AddArenaWave skips null groups, so it is always added.
		foreach (EARENA_WAVE_TYPE waveType in _pendingReuseWaves.Keys) {
			foreach (ArenaWave arenaWave in _pendingReuseWaves[waveType]) {
				arenaWave.ResetData();
				AddArenaWave(waveType, arenaWave.gameObject, arenaWave);
			}
			// Each list is cleared only after its foreach has finished, because changing a list
			// while enumerating it throws.
			_pendingReuseWaves[waveType].Clear();
		}

		// Nulling both group lists makes the next ActivateWave take its new-group branch and draw
		// two fresh groups.
		CurrentGroupWaves = null;
		NextCachedGroupWaves = null;
		_lastArenaWave = null;
		_lastGroupWave = null;
		_nextGroupWave = null;
		LastGroupWaveIndex = 0;

		_lastGroupWaveActiveTime = 0f;
		_currentPhaseTime = 0f;
		_currentWaveSpeedTime = 0f;
		// The first wave of a run uses the phase 1 threshold and skips the weighted roll.
		_activeEnemiesStart = _ACTIVE_ENEMIES_START[CurrentPhase];
		_isFirstWave = true;
		_wasFirstWaveActivated = false;

		ResetPercentages();
		
		SmashTime_SoundManager.GetInstance().SetSoundParameter("Level", 1, ESOUND_TYPE.MUSIC);

		// The start counter is keyed by EventId + 9000, or by -1 when there is no event or any
		// object along the chain is null, since the NullReferenceException is caught. The first
		// start of a key adds 1, and each later start increments it.
		int id = -1;
		
		try {
			if(ServerManager.Instance.GameEvents.Length > 0 && PlayerData.CurrentArena != null)
				id = PlayerData.CurrentArena.EventId + 9000;
		}
		catch (NullReferenceException) {
		}
		
		if (!PlayerData.LevelStarts.ContainsKey(id))
			PlayerData.LevelStarts.Add(id, 1);
		else
			PlayerData.IncrementLevelStarts (id);
			
		// A negative EventId uses the offline high score. Any other case asks the server scores
		// for this player. A null CurrentArena, a missing score list or a missing entry all throw
		// NullReferenceException, which is caught and gives 0.
		if(PlayerData.CurrentArena != null && PlayerData.CurrentArena.EventId < 0) {
			HighScore = PlayerData.OfflineArenaHighscore;
		}
		else {

			try {
				HighScore = ServerManager.Instance.GetGameEventScores(PlayerData.CurrentArena.EventId).Find(a => a.PlayerID == PlayerData.UserProfile.ID).Score;
			}
			catch(NullReferenceException) {
				HighScore = 0;
			}
		}

		NewHighscore = false;

		// Clears the runtime state of every Wave that SetArena collected.
		for (int i = 0; i < _allGroupWaves.Count; i++) {
			_allGroupWaves[i].ResetData();
		}
	}
    /// <summary>
    /// Restarts the 12-draw budget and reloads the weights for the current phase. NextArenaWave
    /// rolls from 1 to 100. If the weights add up to less than 100, rolls above the total match no
    /// branch and leave the default EASY type; if they add up to more, types late in the chain are
    /// reached less often.
    /// </summary>
    private void ResetPercentages() {
        _currentPhaseWavesLeft = _PHASE_WAVES_COUNT;
		_waveTypesCurrentPercentage = new Dictionary<EARENA_WAVE_TYPE, int>() {
			{ EARENA_WAVE_TYPE.EASY, _easyWavesPercentages[CurrentPhase] },
			{ EARENA_WAVE_TYPE.MEDIUM, _mediumWavesPercentages[CurrentPhase] },
			{ EARENA_WAVE_TYPE.HARD, _hardWavesPercentages[CurrentPhase] },
			{ EARENA_WAVE_TYPE.RANDOM, _randomWavesPercentages[CurrentPhase] },
		};

		if(_waveTypesCurrentPercentage[EARENA_WAVE_TYPE.EASY] +
			_waveTypesCurrentPercentage[EARENA_WAVE_TYPE.MEDIUM] +
			_waveTypesCurrentPercentage[EARENA_WAVE_TYPE.HARD] +
			_waveTypesCurrentPercentage[EARENA_WAVE_TYPE.RANDOM] != 100) {
			Debug.LogWarning("********************* WARNING: The sum of Arena Wave Types' percentages is not 100%. Ai essa matemática. Estudasses.");
		}
	}

    /// <summary>
    /// PLAYING after COUNTDOWN starts the first wave here, but only if none was started yet and
    /// combo setup is not suppressed. Otherwise UpdateArena starts it. GAME_OVER saves a better
    /// score: through the server when EventId is above 0, offline (with the hero) when it is not.
    /// START returns all live enemies and animals to their pools.
    /// </summary>
    private void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState) {
        switch (newState) {
            case EARENA_STATE.PLAYING:
                if (previousState == EARENA_STATE.COUNTDOWN && !GameManager.Instance.PreventSetEnemyCombo) {
                    if (GameManager.Instance.IsWaveStackActive && !_wasFirstWaveActivated) {
                        ActivateWave();
                        GameManager.Instance.SetEnemyCombo();
                    }
                }
                break;
            case EARENA_STATE.GAME_OVER:
                if (PlayerData.CurrentArena != null) {
                    // The score compared and saved includes ExtraSkinScore.
                    int score = ArenaManager.GetInstance().CurrentScore + ArenaManager.GetInstance().ExtraSkinScore;
                    Debug.Log("full score:" + score + " | high score: " + HighScore);
                    if (score > HighScore) {
						if(PlayerData.CurrentArena.EventId > 0) {
							ServerManager.Instance.SaveEventScore(PlayerData.CurrentArena.EventId, score);
						}
						else {
							PlayerData.OfflineArenaHighscore = score;

							Debug.Log("new score: " + PlayerData.OfflineArenaHighscore);
							PlayerData.OfflineArenaHighscoreHero = GameManager.Instance.Hero.HeroType;
						}
						
						NewHighscore = true;
                        HighScore = score;
                    }
                }
                else {
                    Debug.LogWarning("No events found when trying to save the score!");
                }
                break;
            case EARENA_STATE.START:
                if (GameManager.Instance.ActiveEnemies.Count > 0) {
                    foreach (Enemy enemy in GameManager.Instance.ActiveEnemies) {
                        PoolManager.Instance.PushObject(EPOOL_TYPE.ENEMY, enemy);
                    }
                    GameManager.Instance.ActiveEnemies.Clear();
                }
                if (GameManager.Instance.ActiveAnimals.Count > 0) {
                    foreach (Animal animal in GameManager.Instance.ActiveAnimals) {
                        PoolManager.Instance.PushObject(EPOOL_TYPE.ANIMAL, animal);
                    }
                    GameManager.Instance.ActiveAnimals.Clear();
                }
                break;
        }
    }
	
	/// <summary>
	/// Brings patternArenaWaves to exactly patternWavesCount, sorts every ArenaWave into the draw
	/// pools, and prepares every child Wave and the enemy pool list.
	/// </summary>
	public void SetArena() {
        if (patternArenaWaves.Count > patternWavesCount) {
            while (patternArenaWaves.Count > patternWavesCount) {
                // Random.Range(1, Count) never returns Count, so index - 1 covers 0 to Count - 2
                // and the last entry is never removed. With 5 waves, one of the first four is
                // destroyed.
                int index = UnityEngine.Random.Range(1, patternArenaWaves.Count);
                ArenaWave enemyWave = patternArenaWaves[index - 1];
                patternArenaWaves.RemoveAt(index - 1);
                Destroy(enemyWave.gameObject);
            }
        }
        else if (patternArenaWaves.Count < patternWavesCount) {
            List<string> allEnemyWaves;
            List<string> allAnimalWaves;

            ArenaData d = Resources.Load<ArenaData>("RuntimePrefabs/GameData/ArenasData");
            allEnemyWaves = new List<string>(d.enemyWaves);
            allAnimalWaves = new List<string>(d.animalWaves);

            // Removes from the candidate lists any name that matches a wave already in the arena,
            // comparing against GameObject names.
            List<string> copyEnemyWaves = new List<string>(allEnemyWaves);
            List<string> copyAnimalWaves = new List<string>(allAnimalWaves);
            for (int i = 0; i < copyEnemyWaves.Count; i++) {
                string temp1 = copyEnemyWaves[i];
                for (int j = 0; j < patternArenaWaves.Count; j++) {
                    ArenaWave q = patternArenaWaves[j];
                    if (temp1 == q.name) {
                        allEnemyWaves.Remove(temp1);
                        break;
                    }
                }
            }

            for (int i = 0; i < copyAnimalWaves.Count; i++) {
                string temp2 = copyAnimalWaves[i];
                for (int j = 0; j < patternArenaWaves.Count; j++) {
                    ArenaWave q = patternArenaWaves[j];
                    if (temp2 == q.name) {
                        allAnimalWaves.Remove(temp2);
                        break;
                    }
                }
            }

            // Names are not removed after they are picked, so the same prefab can be instantiated
            // more than once.
            while (patternArenaWaves.Count < patternWavesCount) {
                string arenaPath = string.Empty;

                // ABValue 0, 1, 4 and 5 load only enemy waves. Values 2, 3, 6 and 7 roll 0 to 99:
                // 0 to 50 (51 outcomes) load an enemy wave, and 51 to 99 (49 outcomes) load an
                // animal wave.
                switch (PlayerData.ABValue) {
                    case 0:
                    case 1:
                    case 4:
                    case 5:
                        arenaPath = "RuntimePrefabs/Arenas/ArenaWavesLibrary/EnemyWaves/" + allEnemyWaves[UnityEngine.Random.Range(0, allEnemyWaves.Count)];
                        break;
                    case 2:
                    case 3:
                    case 6:
                    case 7:
                        int isAnimalWave = UnityEngine.Random.Range(0, 100);
                        if (isAnimalWave <= 50) {
                            arenaPath = "RuntimePrefabs/Arenas/ArenaWavesLibrary/EnemyWaves/" + allEnemyWaves[UnityEngine.Random.Range(0, allEnemyWaves.Count)];
                        }
                        else {
                            arenaPath = "RuntimePrefabs/Arenas/ArenaWavesLibrary/AnimalWaves/" + allAnimalWaves[UnityEngine.Random.Range(0, allAnimalWaves.Count)];
                        }
                        break;
                }

                GameObject arenaPrefab = Instantiate(Resources.Load(arenaPath)) as GameObject;
                if (arenaPrefab != null) {
                    arenaPrefab.transform.parent = waves.transform;
                    patternArenaWaves.Add(arenaPrefab.GetComponent(typeof(ArenaWave)) as ArenaWave);
                }
            }
        }

        for (int i = 0; i < patternArenaWaves.Count; i++) {
            ArenaWave arenaWave = patternArenaWaves[i];

            if (!PopulateSplatsPool && arenaWave.populateSplatsPool) {
                PopulateSplatsPool = true;
            }

            // An ArenaWave joins every difficulty pool for which it has a group object, so one
            // ArenaWave can be in several pools.
            if (arenaWave.easy != null) {
                _availablePatternWaves[EARENA_WAVE_TYPE.EASY].Add(arenaWave);
            }
            if (arenaWave.medium != null) {
                _availablePatternWaves[EARENA_WAVE_TYPE.MEDIUM].Add(arenaWave);
            }
            if (arenaWave.hard != null) {
                _availablePatternWaves[EARENA_WAVE_TYPE.HARD].Add(arenaWave);
            }

            Wave[] tempWaves = arenaWave.GetComponentsInChildren<Wave>();
			
			for (int j = 0; j < tempWaves.Length; j++) {
                if (!PopulateAnimalPools && tempWaves[j].elementType == EWAVE_ELEMENT_TYPE.ANIMAL) {
                    PopulateAnimalPools = true;
                }

                _allGroupWaves.Add(tempWaves[j]);
            }
		}
		for (int i = 0; i < randomArenaWaves.Count; i++) {
			ArenaWave arenaWave = randomArenaWaves[i];

			// PATTERN_RANDOM waves join the RANDOM pattern pool. RANDOM waves join the random
			// pools, and a RANDOM formation is resolved once here to a concrete one. This fixes
			// its element count for the phase-pool check here and in AddArenaWave.
			Wave wave = arenaWave.random.GetComponent<Wave>();
			if (arenaWave.random != null) {
				switch (wave.waveType) {
					case EWAVE_TYPE.PATTERN_RANDOM:
						_availablePatternWaves[EARENA_WAVE_TYPE.RANDOM].Add(arenaWave);
						break;
					case EWAVE_TYPE.RANDOM:
						_availableRandomWaves.Add(arenaWave);
						if (wave.formationType == EWAVE_FORMATION_TYPE.RANDOM) {
							wave.formationType = Wave.RandomWaveFormation();
						}
						// For example, a formation with 4 elements can be drawn in every phase,
						// while one with 6 elements can be drawn only in phases 2 and 3.
						if (Wave.WAVE_FORMATION_ELEMENTS[wave.formationType] <= _RANDOM_MAX_ENEMIES_PHASE_1) {
							_availablePhaseRandomWaves[EARENA_PHASE.PHASE_1].Add(arenaWave);
						}
						_availablePhaseRandomWaves[EARENA_PHASE.PHASE_2].Add(arenaWave);
						_availablePhaseRandomWaves[EARENA_PHASE.PHASE_3].Add(arenaWave);
						break;
				}
			}
			if (!PopulateAnimalPools && wave.elementType == EWAVE_ELEMENT_TYPE.ANIMAL) {
                PopulateAnimalPools = true;
            }
			_allGroupWaves.Add(wave);
		}
		// Golden-bouncini waves are never drawn by NextArenaWave. Only SpawnGoldenBouncini takes
		// them.
		for (int i = 0; i < goldenBounciniArenaWaves.Count; i++) {
			ArenaWave arenaWave = goldenBounciniArenaWaves[i];
			if (arenaWave.goldenBouncini != null) {
				_availablePatternWaves[EARENA_WAVE_TYPE.GOLDEN_BOUNCINI].Add(arenaWave);
			}
			Wave[] tempWaves = arenaWave.GetComponentsInChildren<Wave>();
			for (int j = 0; j < tempWaves.Length; j++) {
				_allGroupWaves.Add(tempWaves[j]);
			}
		}
		// Marks each collected Wave as a base wave and prepares it. The enemy types of
		// pattern-defined waves, and all random types, are added to LoadEnemies; the Contains
		// check keeps that list free of repeats.
		for (int i = 0; i < _allGroupWaves.Count; i++) {
			Wave wave = _allGroupWaves[i];
			wave.IsBaseLevelWave = true;
			wave.SetWave();
			

			if (wave.waveType == EWAVE_TYPE.PATTERN_DEFINED) {
				for (int j = 0; j < wave.elementTypes.Count; j++) {
					int enemyType = wave.elementTypes[j];
					if (PoolManager.Instance.LoadEnemies.Contains((EENEMY_TYPE)enemyType))
						continue;
					PoolManager.Instance.LoadEnemies.Add((EENEMY_TYPE)enemyType);
				}
			}
			List<int> list = new List<int>();
			list.AddRange(RANDOM_ENEMY_TYPES[EARENA_PHASE.PHASE_1]);
			list.AddRange(RANDOM_ENEMY_TYPES[EARENA_PHASE.PHASE_2]);
			list.AddRange(RANDOM_ENEMY_TYPES[EARENA_PHASE.PHASE_3]);
			for (int j = 0; j < list.Count; j++) {
				int enemyType = (int)list[j];
				if (PoolManager.Instance.LoadEnemies.Contains((EENEMY_TYPE)enemyType))
					continue;
				PoolManager.Instance.LoadEnemies.Add((EENEMY_TYPE)enemyType);
			}

		}
	}

	/// <summary>
	/// Per-frame driver. It does nothing unless the arena is playing and the wave stack is active.
	/// Order: return reusable waves, advance the phase, advance the speed, then start waves.
	/// </summary>
	public void UpdateArena() {
		if (!ArenaManager.GetInstance().IsPlaying() || !GameManager.Instance.IsWaveStackActive)
			return;

		_lastGroupWaveActiveTime += Time.deltaTime;

		foreach (EARENA_WAVE_TYPE waveType in _pendingReuseWaves.Keys) {
			// The list is walked backwards so that RemoveAt does not skip the entry after a
			// removed one. The group object passed depends on the type; if that group is null,
			// AddArenaWave skips the wave but it still leaves the pending list.
			for (int i = _pendingReuseWaves[waveType].Count - 1; i >= 0; i--) {
				if (!_pendingReuseWaves[waveType][i].CanReuseWave(waveType))
					continue;
				switch (waveType) {
					case EARENA_WAVE_TYPE.EASY:
						AddArenaWave(EARENA_WAVE_TYPE.EASY, _pendingReuseWaves[waveType][i].easy, _pendingReuseWaves[waveType][i]);
						break;
					case EARENA_WAVE_TYPE.MEDIUM:
						AddArenaWave(EARENA_WAVE_TYPE.MEDIUM, _pendingReuseWaves[waveType][i].medium, _pendingReuseWaves[waveType][i]);
						break;
					case EARENA_WAVE_TYPE.HARD:
						AddArenaWave(EARENA_WAVE_TYPE.HARD, _pendingReuseWaves[waveType][i].hard, _pendingReuseWaves[waveType][i]);
						break;
					case EARENA_WAVE_TYPE.RANDOM:
						AddArenaWave(EARENA_WAVE_TYPE.RANDOM, _pendingReuseWaves[waveType][i].random, _pendingReuseWaves[waveType][i]);
						break;
					case EARENA_WAVE_TYPE.GOLDEN_BOUNCINI:
						AddArenaWave(EARENA_WAVE_TYPE.GOLDEN_BOUNCINI, _pendingReuseWaves[waveType][i].goldenBouncini, _pendingReuseWaves[waveType][i]);
						break;
				}
				_pendingReuseWaves[waveType].RemoveAt(i);
			}
		}

		_currentPhaseTime += Time.deltaTime;
		// The phase timer restarts at 0 when it fires, so any overshoot from that frame is
		// dropped.
		if (_currentPhaseTime >= _PHASE_UPDATE_INTERVAL) {
			_currentPhaseTime = 0f;
			UpdateDifficulty();
		}

		_currentWaveSpeedTime += Time.deltaTime;
		if (_currentWaveSpeedTime >= _WAVE_SPEED_UPDATE_INTERVAL) {
			_currentWaveSpeedTime = 0f;
			CurrentWaveSpeed = CurrentWaveSpeed * _WAVE_SPEED_UPDATE_MULTIPLIER;
			if (CurrentWaveSpeed > maxWaveSpeed) {
				CurrentWaveSpeed = maxWaveSpeed;
			}
		}
			

		// With no next Wave in the group, this tries to start a new group. ActivateWave returns
		// early while there are too many active enemies, so the attempt repeats every frame until
		// enough are gone.
		if (_nextGroupWave == null) {
			if (GameManager.Instance.IsWaveStackActive) {
				ActivateWave();
				if (GameManager.Instance.PreventSetEnemyCombo) {
					GameManager.Instance.PreventSetEnemyCombo = false;
					GameManager.Instance.SetEnemyCombo();
				}
			}
		}
		else {
			// Without a start delay, the next Wave starts once active enemies are at or below its
			// visibleElementsStart and the previous Wave has spawned all its elements. With a
			// delay, it starts once _lastGroupWaveActiveTime reaches previousStartDelay, and also
			// waits for a full spawn if checkVisibleElements is set. The loop can start several
			// Waves in one frame.
			while (	(!_nextGroupWave.checkStartDelay && GameManager.Instance.ActiveEnemies.Count <= _nextGroupWave.visibleElementsStart && _lastGroupWave.SpawnedElements == _lastGroupWave.numberElements) ||
				(_nextGroupWave.checkStartDelay && (_lastGroupWaveActiveTime >= _nextGroupWave.previousStartDelay && (!_nextGroupWave.checkVisibleElements || (_nextGroupWave.checkVisibleElements && _lastGroupWave.SpawnedElements == _lastGroupWave.numberElements))))) {
				if (GameManager.Instance.IsWaveStackActive)
					ActivateWave();
				// ActivateWave sets _nextGroupWave to null after the group's last Wave, which ends
				// the loop.
				if (_nextGroupWave == null)
					break;
			}
		}
	}

	/// <summary>
	/// Phase 3 is the last phase. Every later 60-second tick still reloads its weights and restarts
	/// the 12-draw budget.
	/// </summary>
	private void UpdateDifficulty() {
		switch (CurrentPhase) {
			case EARENA_PHASE.PHASE_1:
				CurrentPhase = EARENA_PHASE.PHASE_2;
				SmashTime_SoundManager.GetInstance().SetSoundParameter("Level", 2, ESOUND_TYPE.MUSIC);
				break;
			case EARENA_PHASE.PHASE_2:
				CurrentPhase = EARENA_PHASE.PHASE_3;
				SmashTime_SoundManager.GetInstance().SetSoundParameter("Level", 3, ESOUND_TYPE.MUSIC);
				break;
			case EARENA_PHASE.PHASE_3:
				break;
		}
		ResetPercentages();
		_activeEnemiesStart = _ACTIVE_ENEMIES_START[CurrentPhase];
	}

	/// <summary>
	/// Starts the next Wave of the current group, or draws a new group once the current one is used
	/// up. On the first draw after a reset it draws two groups: one to play and one to cache.
	/// </summary>
	void ActivateWave() {
		if (!_wasFirstWaveActivated)
			_wasFirstWaveActivated = true;

		if (!GameManager.Instance.IsWaveStackActive)
			GameManager.Instance.IsWaveStackActive = true;

		// The null check on _nextGroupWave comes first. This keeps CurrentGroupWaves, which is
		// null after ResetData, from being read.
		if (_nextGroupWave == null || (LastGroupWaveIndex + 1) == CurrentGroupWaves.Count) {
			if (GameManager.Instance.ActiveEnemies.Count > _activeEnemiesStart) {
				return;
			}

			// The draw happens before the group lists rotate. The new group becomes the cache, and
			// the old cache becomes current.
			GameObject nextArenaWave = NextArenaWave();
			if (ShowWaveLogs) {
				Debug.Log("/////////////////////////////////////////////// ACTIVATE ///////////////////////////////////////////////");
				Debug.Log("************** NEW: " + nextArenaWave.transform.parent.name + " - " + nextArenaWave.name);
			}

			// The budget is checked after the draw that used it up, so the next draw starts from
			// fresh weights.
			if (_currentPhaseWavesLeft == 0) {
				ResetPercentages();
			}
			
			if (_isFirstWave)
				_isFirstWave = false;

			if (NextCachedGroupWaves == null) {
				CurrentGroupWaves = new List<Wave>(nextArenaWave.GetComponentsInChildren<Wave>());
				
				// Drawing again here fills the cache, so from then on each new group takes one
				// draw.
				GameObject nextNextArenaWave = NextArenaWave();
				NextCachedGroupWaves = new List<Wave>(nextNextArenaWave.GetComponentsInChildren<Wave>());
			}
			else {
				CurrentGroupWaves = NextCachedGroupWaves;
				NextCachedGroupWaves = new List<Wave>(nextArenaWave.GetComponentsInChildren<Wave>());
			}
				
			LastGroupWaveIndex = 0;
		}
		else {
			LastGroupWaveIndex++;
		}
		_lastGroupWave = CurrentGroupWaves[LastGroupWaveIndex];
		_lastGroupWave.Activate();
		_lastGroupWaveActiveTime = 0f;
		GameManager.Instance.ActiveWaves.Add(_lastGroupWave);
		// After the group's last Wave this is null, which makes the next call start a new group.
		_nextGroupWave = (LastGroupWaveIndex + 1) == CurrentGroupWaves.Count ? null : CurrentGroupWaves[LastGroupWaveIndex + 1];
	}

	/// <summary>
	/// Takes an ArenaWave out of every pool it can be drawn from. Random-kind waves are removed
	/// from all three phase lists and from the flat list.
	/// </summary>
	private void RemoveArenaWave(EARENA_WAVE_TYPE waveType, ArenaWave arenaWave) {
		switch (waveType) {
			case EARENA_WAVE_TYPE.EASY:
			case EARENA_WAVE_TYPE.MEDIUM:
			case EARENA_WAVE_TYPE.HARD:
			case EARENA_WAVE_TYPE.GOLDEN_BOUNCINI:
				if (_availablePatternWaves[waveType].Contains(arenaWave))
					_availablePatternWaves[waveType].Remove(arenaWave);
				break;
			case EARENA_WAVE_TYPE.RANDOM:
				switch (arenaWave.random.GetComponent<Wave>().waveType) {
					case EWAVE_TYPE.PATTERN_RANDOM:
						if (_availablePatternWaves[waveType].Contains(arenaWave))
							_availablePatternWaves[waveType].Remove(arenaWave);
						break;
					case EWAVE_TYPE.RANDOM:
						foreach (object phase in Enum.GetValues(typeof(EARENA_PHASE))) {
							if (_availablePhaseRandomWaves[(EARENA_PHASE)phase].Contains(arenaWave))
								_availablePhaseRandomWaves[(EARENA_PHASE)phase].Remove(arenaWave);
						}
						if (_availableRandomWaves.Contains(arenaWave))
							_availableRandomWaves.Remove(arenaWave);
						break;
				}
				break;
		}
	}

	/// <summary>
	/// Puts an ArenaWave back into the pools for its type, using the same sorting as SetArena. It
	/// does not check for an existing entry, so the callers only pass waves that were removed when
	/// drawn.
	/// </summary>
	private void AddArenaWave(EARENA_WAVE_TYPE waveType, GameObject groupEnemyWaves, ArenaWave arenaWave) {
		if (groupEnemyWaves == null)
			return;
		switch (waveType) {
			case EARENA_WAVE_TYPE.EASY:
			case EARENA_WAVE_TYPE.MEDIUM:
			case EARENA_WAVE_TYPE.HARD:
			case EARENA_WAVE_TYPE.GOLDEN_BOUNCINI:
				_availablePatternWaves[waveType].Add(arenaWave);
				break;
			case EARENA_WAVE_TYPE.RANDOM:
				switch (arenaWave.random.GetComponent<Wave>().waveType) {
					case EWAVE_TYPE.PATTERN_RANDOM:
						_availablePatternWaves[waveType].Add(arenaWave);
						break;
					case EWAVE_TYPE.RANDOM:
						Wave wave = arenaWave.random.GetComponent<Wave>();
						if (Wave.WAVE_FORMATION_ELEMENTS[wave.formationType] <= _RANDOM_MAX_ENEMIES_PHASE_1) {
							_availablePhaseRandomWaves[EARENA_PHASE.PHASE_1].Add(arenaWave);
						}
						_availablePhaseRandomWaves[EARENA_PHASE.PHASE_2].Add(arenaWave);
						_availablePhaseRandomWaves[EARENA_PHASE.PHASE_3].Add(arenaWave);
						_availableRandomWaves.Add(arenaWave);
						break;
				}
				break;
		}
	}

    /// <summary>
    /// Picks a difficulty type, takes an ArenaWave from that type's pool, and returns its group
    /// object. It also decides what happens to the previous pick, removes the new pick from its
    /// pool, and shifts the weights.
    /// </summary>
    private GameObject NextArenaWave() {
        ArenaWave arenaWave = null;
        GameObject nextArenaWave = null;

        EARENA_WAVE_TYPE nextArenaWaveType = EARENA_WAVE_TYPE.EASY;

        int current_easy = _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.EASY];
        int current_medium = _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.MEDIUM];
        int current_hard = _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.HARD];
        int current_random = _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.RANDOM];

        int sum = 0;

        // The first draw of a run takes the first type with a nonzero weight, in the order EASY,
        // MEDIUM, HARD, then RANDOM.
        if (_isFirstWave) {
            if (current_easy > 0) {
                nextArenaWaveType = EARENA_WAVE_TYPE.EASY;
            }
            else if (current_medium > 0) {
                nextArenaWaveType = EARENA_WAVE_TYPE.MEDIUM;
            }
            else if (current_hard > 0) {
                nextArenaWaveType = EARENA_WAVE_TYPE.HARD;
            }
            else {
                nextArenaWaveType = EARENA_WAVE_TYPE.RANDOM;
            }
        }
        else {
            // Rolls 1 to 100 against the running totals. With weights 50/30/15/5, a roll of 63 is
            // above 50 but within 80, so MEDIUM is picked.
            int chance = UnityEngine.Random.Range(1, 101);

            if (chance <= current_easy) {
                nextArenaWaveType = EARENA_WAVE_TYPE.EASY;
            }
            else if (chance <= current_easy + current_medium) {
                nextArenaWaveType = EARENA_WAVE_TYPE.MEDIUM;
            }
            else if (chance <= current_easy + current_medium + current_hard) {
                nextArenaWaveType = EARENA_WAVE_TYPE.HARD;
            }
            else if (chance <= current_easy + current_medium + current_hard + current_random) {
                nextArenaWaveType = EARENA_WAVE_TYPE.RANDOM;
            }
        }

        switch (nextArenaWaveType) {
            case EARENA_WAVE_TYPE.EASY:
            case EARENA_WAVE_TYPE.MEDIUM:
            case EARENA_WAVE_TYPE.HARD:
                // The pool for the chosen type must not be empty, because Random.Range(0, 0)
                // returns 0 and that index is then read.
                int patternIndex = UnityEngine.Random.Range(0, _availablePatternWaves[nextArenaWaveType].Count);
                arenaWave = _availablePatternWaves[nextArenaWaveType][patternIndex];
                switch (nextArenaWaveType) {
                    case EARENA_WAVE_TYPE.EASY:
                        nextArenaWave = arenaWave.easy;
                        break;
                    case EARENA_WAVE_TYPE.MEDIUM:
                        nextArenaWave = arenaWave.medium;
                        break;
                    case EARENA_WAVE_TYPE.HARD:
                        nextArenaWave = arenaWave.hard;
                        break;
                }
                break;
            case EARENA_WAVE_TYPE.RANDOM:
                int tempSum = _availablePatternWaves[EARENA_WAVE_TYPE.RANDOM].Count + _availableRandomWaves.Count;
                // The integer share of pattern-random waves among all random-kind waves. With 2
                // pattern-random and 6 random waves, 200 / 8 = 25, so rolls of 1 to 25 pick a
                // pattern-random wave.
                int randomChance = _availablePatternWaves[EARENA_WAVE_TYPE.RANDOM].Count * 100 / tempSum;
                int chance = UnityEngine.Random.Range(1, 101);

                if (chance <= randomChance) {
                    arenaWave = _availablePatternWaves[EARENA_WAVE_TYPE.RANDOM][UnityEngine.Random.Range(0, _availablePatternWaves[EARENA_WAVE_TYPE.RANDOM].Count)];
                    nextArenaWave = arenaWave.random;
                    // A pattern-random wave gets a new enemy list on every draw, and its element
                    // count is set to match.
                    List<int> randomList = PatternRandomEnemies();
                    nextArenaWave.GetComponent<Wave>().elementTypes = randomList;
                    nextArenaWave.GetComponent<Wave>().numberElements = randomList.Count;
                }
                else {
                    arenaWave = _availablePhaseRandomWaves[CurrentPhase][UnityEngine.Random.Range(0, _availablePhaseRandomWaves[CurrentPhase].Count)];
                    nextArenaWave = arenaWave.random;
                    // The side is rolled: 1 to 33 gives LEFT, 34 to 66 gives TOP, and 67 to 100
                    // gives RIGHT.
                    int orientChance = UnityEngine.Random.Range(1, 101);
                    if (orientChance <= 33) {
                        RandomWaveOrientation = EWAVE_ORIENTATION.LEFT;
                    }
                    else if (orientChance <= 66) {
                        RandomWaveOrientation = EWAVE_ORIENTATION.TOP;
                    }
                    else {
                        RandomWaveOrientation = EWAVE_ORIENTATION.RIGHT;
                    }
                    nextArenaWave.GetComponent<Wave>().orientation = RandomWaveOrientation;
                }
                break;
        }

        // The previous pick goes to pending if any Wave in CurrentGroupWaves still has elements to
        // spawn or alive. Otherwise those Waves are reset, the list is cleared and the pick goes
        // back to its pool. The loop stops at the first Wave that is still busy.
        if (_lastArenaWave != null) {
            bool isWaveActive = false;
            bool areWaveElementsLeft = false;
            for (int i = 0; i < CurrentGroupWaves.Count; i++) {
                areWaveElementsLeft = (CurrentGroupWaves[i].SpawnedElements < CurrentGroupWaves[i].numberElements);
                isWaveActive = (CurrentGroupWaves[i].ActiveElements.Count > 0);
                if (areWaveElementsLeft || isWaveActive)
                    break;
            }
            if (areWaveElementsLeft || isWaveActive) {
                _lastArenaWave.CannotReuseWave(_lastArenaWaveType);
                _pendingReuseWaves[_lastArenaWaveType].Add(_lastArenaWave);
            }
            else {
                for (int i = 0; i < CurrentGroupWaves.Count; i++) {
                    CurrentGroupWaves[i].ResetData();
                }
                CurrentGroupWaves.Clear();
                switch (_lastArenaWaveType) {
                    case EARENA_WAVE_TYPE.EASY:
                        AddArenaWave(EARENA_WAVE_TYPE.EASY, _lastArenaWave.easy, _lastArenaWave);
                        break;
                    case EARENA_WAVE_TYPE.MEDIUM:
                        AddArenaWave(EARENA_WAVE_TYPE.MEDIUM, _lastArenaWave.medium, _lastArenaWave);
                        break;
                    case EARENA_WAVE_TYPE.HARD:
                        AddArenaWave(EARENA_WAVE_TYPE.HARD, _lastArenaWave.hard, _lastArenaWave);
                        break;
                    case EARENA_WAVE_TYPE.RANDOM:
                        AddArenaWave(EARENA_WAVE_TYPE.RANDOM, _lastArenaWave.random, _lastArenaWave);
                        break;
                }
            }
        }
		// The speed is stamped when a wave is drawn, so later speed increases affect only waves
		// drawn after them.
		if (arenaWave != null) {
			arenaWave.Speed = CurrentWaveSpeed;
		}
		_lastArenaWave = arenaWave;
        _lastArenaWaveType = nextArenaWaveType;

        RemoveArenaWave(_lastArenaWaveType, _lastArenaWave);

        // Share to move = 100 / draws left, capped by the drawn type's weight. With 12 left and
        // weights 40/30/20/10, drawing EASY moves 8. MEDIUM gets ceil(8·50/100)=4, HARD gets
        // floor(8·33/100)=2, and RANDOM gets the remaining 2, giving 32/34/22/12.
        int percentage = 100 / _currentPhaseWavesLeft;
        percentage = Mathf.Min(percentage, _waveTypesCurrentPercentage[nextArenaWaveType]);


		int easyPercentage, mediumPercentage, hardPercentage, randomPercentage;
        switch (nextArenaWaveType) {
            case EARENA_WAVE_TYPE.EASY:

                // If every other type has zero weight, nothing moves. This also keeps sum from
                // being 0 in the divisions below.
                if (current_medium == 0 && current_hard == 0 && current_random == 0)
                    break;

                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.EASY] -= percentage;

                sum = current_medium + current_hard + current_random;

                mediumPercentage = current_medium * 100 / sum;
                int mediumLeft = Mathf.CeilToInt(percentage * mediumPercentage / 100.0f);
                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.MEDIUM] += mediumLeft;


                hardPercentage = current_hard * 100 / sum;
                int hardLeft = Mathf.FloorToInt(percentage * hardPercentage / 100.0f);
                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.HARD] += hardLeft;


                randomPercentage = percentage - mediumLeft - hardLeft;
                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.RANDOM] += randomPercentage;
                break;
			// Same shift for MEDIUM. The first type rounds up, the second rounds down, and the
			// last gets the remainder, so the total stays the same.
			case EARENA_WAVE_TYPE.MEDIUM:
                if (current_easy == 0 && current_hard == 0 && current_random == 0)
                    break;

                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.MEDIUM] -= percentage;

                sum = current_easy + current_hard + current_random;

                easyPercentage = current_easy * 100 / sum;
                int easyLeft = Mathf.CeilToInt(percentage * easyPercentage / 100.0f);
                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.EASY] += easyLeft;


                hardPercentage = current_hard * 100 / sum;
                hardLeft = Mathf.FloorToInt(percentage * hardPercentage / 100.0f);
                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.HARD] += hardLeft;


                randomPercentage = percentage - easyLeft - hardLeft;
                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.RANDOM] += randomPercentage;
				break;
			// Same shift for HARD, with EASY rounded up, MEDIUM rounded down, and the remainder
			// going to RANDOM.
			case EARENA_WAVE_TYPE.HARD:
                if (current_easy == 0 && current_medium == 0 && current_random == 0)
                    break;

                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.HARD] -= percentage;

                sum = current_easy + current_medium + current_random;

				easyPercentage = current_easy * 100 / sum;
                easyLeft = Mathf.CeilToInt(percentage * easyPercentage / 100.0f);
                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.EASY] += easyLeft;


                mediumPercentage = current_medium * 100 / sum;
                mediumLeft = Mathf.FloorToInt(percentage * mediumPercentage / 100.0f);
                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.MEDIUM] += mediumLeft;


                randomPercentage = percentage - easyLeft - mediumLeft;
                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.RANDOM] += randomPercentage;
                break;
            // Same shift for RANDOM, with EASY rounded up, MEDIUM rounded down, and the remainder
            // going to HARD.
            case EARENA_WAVE_TYPE.RANDOM:
                if (current_easy == 0 && current_medium == 0 && current_hard == 0)
                    break;

                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.RANDOM] -= percentage;

                sum = current_easy + current_medium + current_hard;

                easyPercentage = current_easy * 100 / sum;
                easyLeft = Mathf.CeilToInt(percentage * easyPercentage / 100.0f);
                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.EASY] += easyLeft;


                mediumPercentage = current_medium * 100 / sum;
                mediumLeft = Mathf.FloorToInt(percentage * mediumPercentage / 100.0f);
                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.MEDIUM] += mediumLeft;


                hardPercentage = percentage - easyLeft - mediumLeft;
                _waveTypesCurrentPercentage[EARENA_WAVE_TYPE.HARD] += hardPercentage;
                break;
        }

        // When this reaches 0, ActivateWave reloads the weights before the next draw.
        _currentPhaseWavesLeft--;

        return nextArenaWave;
    }

	/// <summary>
	/// Builds the enemy type list for a pattern-random wave. The count comes from the phase's min
	/// and max (max exclusive), and each type is an independent uniform pick from the phase list.
	/// </summary>
	public List<int> PatternRandomEnemies() {
		int enemyRandomAmount;
		enemyRandomAmount = UnityEngine.Random.Range(_PATTERN_RANDOM_MIN_ENEMIES[CurrentPhase], _PATTERN_RANDOM_MAX_ENEMIES[CurrentPhase]);
		List<int> enemyTypes = new List<int>();
		for (int i = 1; i <= enemyRandomAmount; i++) {
			enemyTypes.Add((int)_PATTERN_RANDOM_ENEMY_TYPES[CurrentPhase][UnityEngine.Random.Range(0, _PATTERN_RANDOM_ENEMY_TYPES[CurrentPhase].Count)]);
		}
		return enemyTypes;
	}

	/// <summary>
	/// Plays a golden-bouncini wave outside the group order. It activates the first child Wave
	/// directly, then puts the ArenaWave in pending with CannotReuseWave so that UpdateArena
	/// returns it later. The golden pool must not be empty.
	/// </summary>
	public void SpawnGoldenBouncini(EGOLDEN_BOUNCINI_BONUS_TYPE bonusType) {
		if (bonusType == EGOLDEN_BOUNCINI_BONUS_TYPE.LAST_5_SECONDS) {
			SpawnedFinalGoldenBouncini = true;
		}
		ArenaWave gBouncini = _availablePatternWaves[EARENA_WAVE_TYPE.GOLDEN_BOUNCINI][UnityEngine.Random.Range(0, _availablePatternWaves[EARENA_WAVE_TYPE.GOLDEN_BOUNCINI].Count)];
		RemoveArenaWave(EARENA_WAVE_TYPE.GOLDEN_BOUNCINI, gBouncini);
		Wave wave = gBouncini.gameObject.GetComponentsInChildren<Wave>()[0];
		wave.Activate();
		GameManager.Instance.ActiveWaves.Add(wave);

		gBouncini.CannotReuseWave(EARENA_WAVE_TYPE.GOLDEN_BOUNCINI);
		_pendingReuseWaves[EARENA_WAVE_TYPE.GOLDEN_BOUNCINI].Add(gBouncini);
	}

	/// <summary>
	/// Only golden-bouncini smashes are passed on to ArenaManager; all other enemies are ignored.
	/// </summary>
	public void SmashedEnemy(Enemy enemy) {
		if (enemy.EnemyType != EENEMY_TYPE.GOLDEN_BOUNCINI)
			return;
		ArenaManager.GetInstance().SmashedGoldenBouncini();
	}

	/// <summary>
	/// Returns and logs a compact state line: phase as its integer value; CS and comboSlots; A: the
	/// available pool counts; P: the pending counts. Both lists run EASY, MEDIUM, HARD, RANDOM,
	/// GOLDEN_BOUNCINI, for example "1;CS3;A:5,4,3,2,1;P:0,1,0,0,0".
	/// </summary>
	public string GetArenaDebug() {
		string patternDebug = (int)CurrentPhase 
			+ ";CS" + comboSlots 
			+ ";A:" + _availablePatternWaves[EARENA_WAVE_TYPE.EASY].Count 
			+ "," + _availablePatternWaves[EARENA_WAVE_TYPE.MEDIUM].Count
			+ "," + _availablePatternWaves[EARENA_WAVE_TYPE.HARD].Count
			+ "," + _availablePatternWaves[EARENA_WAVE_TYPE.RANDOM].Count
			+ "," + _availablePatternWaves[EARENA_WAVE_TYPE.GOLDEN_BOUNCINI].Count
			+ ";P:" + _pendingReuseWaves[EARENA_WAVE_TYPE.EASY].Count
			+ "," + _pendingReuseWaves[EARENA_WAVE_TYPE.MEDIUM].Count
			+ "," + _pendingReuseWaves[EARENA_WAVE_TYPE.HARD].Count
			+ "," + _pendingReuseWaves[EARENA_WAVE_TYPE.RANDOM].Count
			+ "," + _pendingReuseWaves[EARENA_WAVE_TYPE.GOLDEN_BOUNCINI].Count;
		Debug.Log(patternDebug);
		return patternDebug;
	}
}
