/*
 * A wave of enemies or of animals, set up by its Level or Arena (SetWave) and then activated. While
 * the game plays it spawns its numberElements elements through EnemyManager/AnimalManager:
 *   PATTERN_DEFINED, PATTERN_RANDOM: its elementTypes in order, one every spawn interval, each on its
 *     own WavePath along the wave's waypoints (its Waypoint children), from the first waypoint on;
 *   RANDOM: all at once, of random types, at the spawn points of its formation
 *     (GameAssets.enemyWaveSpawns), walking in from the side its orientation gives.
 * A level's fail-recovery waves (IsBaseLevelWave false) bring back the enemies missed before a
 * Continue (LevelManager.ContinueEnemies), with the level's failed* settings; arena waves take their
 * speed, random enemy types and splash settings from the arena's current phase. The managers keep
 * ActiveElements and call CheckStatus: once all its elements have spawned and gone, the wave is done
 * and leaves GameManager.ActiveWaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wave : MonoBehaviour
{
	public static readonly Dictionary<EWAVE_FORMATION_TYPE, int> WAVE_FORMATION_ELEMENTS = new Dictionary<EWAVE_FORMATION_TYPE, int>()
	{
		{ EWAVE_FORMATION_TYPE.DELTA, 3 },
		{ EWAVE_FORMATION_TYPE.V, 5 },
		{ EWAVE_FORMATION_TYPE.VERTICAL, 3 },
		{ EWAVE_FORMATION_TYPE.CIRCLE, 6 },
		{ EWAVE_FORMATION_TYPE.W, 5 },
		{ EWAVE_FORMATION_TYPE.HORIZONTAL, 3 },
		{ EWAVE_FORMATION_TYPE.DIAGONAL, 3 },
		{ EWAVE_FORMATION_TYPE.STAR, 5 },
		{ EWAVE_FORMATION_TYPE.TWO, 2 },
	};

	public EWAVE_TYPE waveType;
	public EWAVE_ELEMENT_TYPE elementType;
	// Enemies: EENEMY_TYPE values. Animals: 1 or 2, the first or the second animal of the world.
	public List<int> elementTypes;
	public int numberElements;
	public EWAVE_FORMATION_TYPE formationType;
	public EWAVE_ORIENTATION orientation;
	// Random waves: which element types may come.
	public List<int> spawnRandomType;
	public List<bool> spawnRandomBool;

	public float minSpeed;
	public float maxSpeed;
	public float minSpawnTime;
	public float maxSpawnTime;
	public int enemySplitChance;
	// Splash screens of enemies without a path (a path's waypoints give their own).
	public float minSplashScreenTime;
	public float maxSplashScreenTime;
	public int chanceSplashScreen;
	public float checkSplashScreenInterval;

	// When the wave after this one in the stack may start (Level, Arena).
	public bool checkStartDelay;
	public float previousStartDelay;
	public bool checkVisibleElements;
	public int visibleElementsStart;

	// Copies of the wave laid out in a grid (Level).
	public bool isGroupWave;
	public int groupHorizontalCount;
	public int groupVerticalCount;
	public Vector2 groupDisplacement;

	// The paths' loop (WavePath).
	public bool loopWaypoints;
	public int loopFromWp;
	public int loopToWp;
	public int loopCount;
	public bool loopRepeatBehaviors;
	public bool endLoopGoBack;
	public bool randomWaypoints;

	private List<Waypoint> _waypoints;
	private bool _isActive;
	private float _spawnTimer;
	private Quaternion _rotation;

	public List<MonoBehaviour> ActiveElements { get; private set; }
	public Dictionary<int, bool> SpawnRandomElements { get; set; }
	public bool IsBaseLevelWave { get; set; }
	public int SpawnedElements { get; private set; }

	// The wave's place in its level's wave stack, from 1.
	public int WaveStackId { get { return LevelManager.GetInstance().CurrentLevel.waves.IndexOf(this) + 1; } }

	private bool IsFailedWave { get { return !IsBaseLevelWave && GameManager.Instance.GameMode == EGAME_MODE.LEVEL; } }

	#region MonoBehaviour
	private void Awake()
	{
		ActiveElements = new List<MonoBehaviour>();
	}

	private void Update()
	{
		if (!_isActive || SpawnedElements >= numberElements || !GameManager.Instance.IsPlaying()) return;

		_spawnTimer -= Time.deltaTime;
		if (_spawnTimer > 0f) return;

		// A formation comes in at once, a path's elements one after another.
		do
		{
			SpawnElement();
		}
		while (waveType == EWAVE_TYPE.RANDOM && SpawnedElements < numberElements);

		_spawnTimer = SpawnTime();
	}
	#endregion

	public static EWAVE_FORMATION_TYPE RandomWaveFormation()
	{
		return (EWAVE_FORMATION_TYPE)Random.Range(0, (int)EWAVE_FORMATION_TYPE.RANDOM);
	}

	public void SetWave()
	{
		_waypoints = new List<Waypoint>(GetComponentsInChildren<Waypoint>());
		for (int i = 0; i < _waypoints.Count; i++)
		{
			_waypoints[i].wave = this;
		}

		SpawnRandomElements = new Dictionary<int, bool>();
		for (int i = 0; i < spawnRandomType.Count; i++)
		{
			SpawnRandomElements[spawnRandomType[i]] = spawnRandomBool[i];
		}

		if (waveType == EWAVE_TYPE.RANDOM)
		{
			if (formationType == EWAVE_FORMATION_TYPE.RANDOM)
			{
				formationType = RandomWaveFormation();
			}
			numberElements = FormationPositions().spawnPoints.Length;
		}
		else
		{
			numberElements = elementTypes.Count;
		}
	}

	public void ResetData()
	{
		_isActive = false;
		SpawnedElements = 0;
		ActiveElements.Clear();
	}

	public void Activate()
	{
		_isActive = true;
		_spawnTimer = 0f;

		// A formation coming in from a side is the top one turned about the field's centre.
		EWAVE_ORIENTATION side = (orientation == EWAVE_ORIENTATION.RANDOM) ? (EWAVE_ORIENTATION)Random.Range(0, (int)EWAVE_ORIENTATION.RANDOM) : orientation;
		_rotation = Quaternion.Euler(0f, 0f, (side == EWAVE_ORIENTATION.LEFT) ? 90f : (side == EWAVE_ORIENTATION.RIGHT) ? -90f : 0f);

		for (int i = 0; i < _waypoints.Count; i++)
		{
			_waypoints[i].EnemyIdStopTimeDone = new List<float>(new float[numberElements]);
		}
	}

	public void CheckStatus()
	{
		if (SpawnedElements < numberElements || ActiveElements.Count > 0) return;

		GameManager.Instance.ActiveWaves.Remove(this);
	}

	private void SpawnElement()
	{
		int elementId = SpawnedElements;
		SpawnedElements++;

		WavePath wavePath = (waveType == EWAVE_TYPE.RANDOM) ? null : new WavePath(this, _waypoints, elementId);
		Vector3 position = (wavePath == null) ? _rotation * FormationPositions().spawnPoints[elementId].position : wavePath.NextWaypointPosition;
		Vector2 direction = _rotation * EnemyData.BASE_RUN_DIRECTION;
		float speed = ElementSpeed();
		int type = (waveType == EWAVE_TYPE.RANDOM) ? RandomElementType() : elementTypes[elementId];

		if (elementType == EWAVE_ELEMENT_TYPE.ANIMAL)
		{
			AnimalManager.Instance.SpawnAnimal(new AnimalSpawn
			{
				AnimalType = (type == 2) ? PoolManager.Instance.AnimalType2 : PoolManager.Instance.AnimalType1,
				Wave = this,
				AnimalWave = this,
				WavePath = wavePath,
				StartBehavior = (wavePath == null) ? EANIMAL_BEHAVIOR.WALK : EANIMAL_BEHAVIOR.WALK_PATH,
				SpawnPosition = position,
				StartPosition = position,
				RunDirection = direction,
				RunSpeed = speed
			});
			return;
		}

		EnemySpawn enemySpawn = new EnemySpawn
		{
			EnemyType = (EENEMY_TYPE)type,
			EnemyWave = this,
			WavePath = wavePath,
			StartBehavior = EENEMY_BEHAVIOR.NONE,
			SpawnPosition = position,
			StartPosition = position,
			Life = EnemyData.LIFE[(EENEMY_TYPE)type],
			RunDirection = direction,
			RunSpeed = speed,
			EnemySplitChance = enemySplitChance,
			EvolveAttackHeroChance = WalkerEnemy.EVOLVE_ATTACK_HERO_CHANCE,
			EvolveKeepPathChance = WalkerEnemy.EVOLVE_KEEP_PATH_CHANCE,
			MinTimeSplashScreen = minSplashScreenTime,
			MaxTimeSplashScreen = maxSplashScreenTime,
			ChanceSplashScreen = chanceSplashScreen,
			CheckSplashScreenInterval = checkSplashScreenInterval
		};

		if (GameManager.Instance.GameMode == EGAME_MODE.ARENA)
		{
			Arena arena = ArenaManager.GetInstance().CurrentArena;
			enemySpawn.MinTimeSplashScreen = arena.RANDOM_SPLASH_SCREEN_MIN_TIME[arena.CurrentPhase];
			enemySpawn.MaxTimeSplashScreen = arena.RANDOM_SPLASH_SCREEN_MAX_TIME[arena.CurrentPhase];
			enemySpawn.ChanceSplashScreen = arena.RANDOM_SPLASH_SCREEN_CHANCE[arena.CurrentPhase];
			enemySpawn.CheckSplashScreenInterval = arena.RANDOM_SPLASH_SCREEN_INTERVAL[arena.CurrentPhase];
		}
		else
		{
			Level level = LevelManager.GetInstance().CurrentLevel;
			enemySpawn.NextEnemySpeed = level.missionBossNextSpeed;
			if (level.isBossLevel && EnemyData.FAMILY_TYPE[enemySpawn.EnemyType] == EENEMY_FAMILY_TYPE.BOSS)
			{
				enemySpawn.Life = level.missionBossLife;
			}

			if (IsFailedWave)
			{
				// The missed enemies come back, each once; without any left the wave is done.
				List<MissedEnemy> continueEnemies = LevelManager.GetInstance().ContinueEnemies;
				if (continueEnemies.Count == 0)
				{
					SpawnedElements = numberElements;
					return;
				}
				enemySpawn.EnemyType = continueEnemies[0].enemyType;
				enemySpawn.Life = EnemyData.LIFE[enemySpawn.EnemyType];
				enemySpawn.EnemySplitChance = continueEnemies[0].splitChance;
				continueEnemies.RemoveAt(0);

				enemySpawn.MinTimeSplashScreen = level.failedMinSplashScreenTime;
				enemySpawn.MaxTimeSplashScreen = level.failedMaxSplashScreenTime;
				enemySpawn.ChanceSplashScreen = level.failedChanceSplashScreen;
				enemySpawn.CheckSplashScreenInterval = level.failedCheckSplashScreenInterval;
			}
		}

		EnemyManager.Instance.SpawnEnemy(enemySpawn);
	}

	private float ElementSpeed()
	{
		if (GameManager.Instance.GameMode == EGAME_MODE.ARENA)
		{
			return ArenaManager.GetInstance().CurrentArena.CurrentWaveSpeed;
		}

		if (IsFailedWave)
		{
			Level level = LevelManager.GetInstance().CurrentLevel;
			return Random.Range(level.failedMinSpeed, level.failedMaxSpeed);
		}

		return Random.Range(minSpeed, maxSpeed);
	}

	private float SpawnTime()
	{
		if (IsFailedWave)
		{
			Level level = LevelManager.GetInstance().CurrentLevel;
			return Random.Range(level.failedMinSpawnTime, level.failedMaxSpawnTime);
		}

		if (GameManager.Instance.GameMode == EGAME_MODE.ARENA && waveType == EWAVE_TYPE.PATTERN_RANDOM)
		{
			Arena arena = ArenaManager.GetInstance().CurrentArena;
			return arena.PATTERN_RANDOM_SPAWN_TIME[arena.CurrentPhase];
		}

		return Random.Range(minSpawnTime, maxSpawnTime);
	}

	// Arena enemies: those of the arena's phase; otherwise the wave's allowed random types.
	private int RandomElementType()
	{
		List<int> types = new List<int>();
		if (GameManager.Instance.GameMode == EGAME_MODE.ARENA && elementType == EWAVE_ELEMENT_TYPE.ENEMY)
		{
			Arena arena = ArenaManager.GetInstance().CurrentArena;
			types.AddRange(arena.RANDOM_ENEMY_TYPES[arena.CurrentPhase]);
		}
		else
		{
			foreach (KeyValuePair<int, bool> element in SpawnRandomElements)
			{
				if (element.Value) types.Add(element.Key);
			}
		}

		return types[Random.Range(0, types.Count)];
	}

	// The spawn points of the wave's formation (the first formation when none matches).
	private WavePositions FormationPositions()
	{
		WavePositions[] formations = GameManager.Instance.GameAssets.enemyWaveSpawns;
		for (int i = 0; i < formations.Length; i++)
		{
			if (formations[i].formationType == formationType) return formations[i];
		}

		return formations[0];
	}
}
