/*
 * Keeps pools of reusable game objects (enemies, eyes, splats, drops, background animals, balls,
 * shadows and score multipliers), so that gameplay can take objects out and put them back instead
 * of creating and destroying them. LoadLevel or LoadArena builds the level or arena, picks a
 * background and the two animal types, and decides which enemy types to load. PopulatePools then
 * tops up the shared pools; it runs when the loader signals completion and reads the flags that
 * the load step set. At runtime, PullObject takes from the front of a list and makes a new
 * instance when that list is empty. PushObject resets an object, parks it at POOL_POSITION under
 * its container and appends it to its list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour {

    #region EVENTS
    /// <summary>
    /// Raised at the very end of LoadLevel, after enemy prefabs and pools are prepared and unused
    /// enemy types have been released.
    /// </summary>
    public static event Action EventLevelLoadComplete;
    /// <summary>
    /// Raised at the very end of LoadArena, after every enemy type in LoadEnemies has a prefab and
    /// has had PopulatePool called on it.
    /// </summary>
    public static event Action EventArenaLoadComplete;
    #endregion

    #region CONSTANTS
    public const int ENEMY_DEFAULT_POOL_CAPACITY = 20;
    public const int BOSS_POOL_CAPACITY = 3;
    public const int GOLDEN_BOUNCINI_POOL_CAPACITY = 5;
    #endregion

    #region PRIVATE_CONSTANTS
    /// <summary>
    /// Exclusive upper bound for the random world index in SetArenaBackground, so
    /// UnityEngine.Random.Range(0, 2) yields only 0 or 1.
    /// </summary>
    private const int _ALLOWED_ARENA_BACKGROUNDS = 2;
    /// <summary>
    /// PopulatePools tops each pool up to these counts. The pools can still grow past them, because
    /// PushObject appends every returned object without a limit, including objects that PullObject
    /// created when its list was empty.
    /// </summary>
    private const int _ANIMAL_POOL_CAPACITY = 20;
    private const int _SCORE_MULTIPLIER_POOL_CAPACITY = 10;
    private const int _BALL_POOL_CAPACITY = 6;
    private const int _SHADOW_POOL_CAPACITY = 25;
    private const int _ENEMY_SPLAT_POOL_CAPACITY = 20;
    private const int _ENEMY_EYE_POOL_CAPACITY = 10;
    private const int _ENEMY_DROP_POOL_CAPACITY = 100;
    #endregion

    /// <summary>
    /// Each pool list is used first-in first-out: PullObject takes index 0 and PushObject appends
    /// to the end.
    /// </summary>
    private List<ScoreMultiplier> _scoreMultipliersPool;
    private List<EnemyDrop> _enemyDropsPool;
    private List<EnemySplat> _enemySplatsPool;
    private List<Ball> _ballsPool;
    private List<GameObject> _shadowsPool;
    private List<GameObject> _enemyEyesPool;

    /// <summary>
    /// The two background animal pools match slots 1 and 2 of Animal.GetNewInstance and the current
    /// AnimalType1 and AnimalType2.
    /// </summary>
    private List<Animal> _animalsType1Pool;
    private List<Animal> _animalsType2Pool;

    #region PROPERTIES
    /// <summary>
    /// Marks which enemy types PopulateEnemyPool has already filled, so that later calls return
    /// early. LoadLevel sets a type back to false when it destroys that type's pool.
    /// </summary>
    private Dictionary<EENEMY_TYPE, bool> _populatedEnemy;
    /// <summary>
    /// Parking spot that every object is moved to when it is created for a pool or returned to one.
    /// </summary>
    public static readonly Vector3 POOL_POSITION = new Vector3(20f, 0f, 1f);
    /// <summary>
    /// LoadLevel creates the background only while this is null, so later levels keep the first
    /// one. LoadArena replaces it without checking.
    /// </summary>
    public LevelBackground Background { get; private set; }
    /// <summary>
    /// One inactive instance per enemy type, named "Factory &lt;type&gt;" and parented to this
    /// manager. LoadLevel and LoadArena call PopulatePool on these instances.
    /// </summary>
    public Dictionary<EENEMY_TYPE, Enemy> EnemyPrefabsList { get; private set; }
    /// <summary>
    /// Only ever raised by AddEnemyPrefab, to at least 1 for PURPLE, 2 for BLUE, 3 for GREEN and 4
    /// for RED and the later types. WORMINI leaves it unchanged.
    /// </summary>
    public int MaxEnemyLevel { get; private set; }
    /// <summary>
    /// Set as a side effect of SetBackground. PushObject and PullObject use these two values to
    /// decide which animal list an animal belongs to.
    /// </summary>
    public EANIMAL_TYPE AnimalType1 { get; set; }
    public EANIMAL_TYPE AnimalType2 { get; set; }
    /// <summary>
    /// Enemy types wanted for the current level or arena. PopulateEnemyPool adds to it, and
    /// LoadLevel extends it and destroys the pools of any type not listed.
    /// </summary>
    public List<EENEMY_TYPE> LoadEnemies { get; private set; }
    /// <summary>
    /// Copied from the loaded level or arena. PopulatePools fills the animal pools only when this
    /// is true, so it must be set before the loader fires its completion event.
    /// </summary>
    public bool PopulateAnimalPools { get; private set; }
    #endregion

    /// <summary>
    /// One list per enemy type. Awake seeds all ten keys because every access here uses the
    /// indexer, which throws KeyNotFoundException for a missing key.
    /// </summary>
    private Dictionary<EENEMY_TYPE, List<Enemy>> _enemiesPools;
    /// <summary>
    /// Containers group pooled objects in the hierarchy. Awake makes them children of this manager,
    /// so they are destroyed with it.
    /// </summary>
    private GameObject _enemiesContainer;
    private GameObject _enemySplatsContainer;
    private GameObject _enemyEyesContainer;
    private GameObject _enemyDropsContainer;
    private GameObject _animalsContainer;
    private GameObject _scoreMultipliersContainer;
    private GameObject _ballsContainer;
    private GameObject _shadowsContainer;

    #region STATIC_PROPERTIES
    private static PoolManager _instance;
    public static PoolManager Instance {
        get {
            // Searches the scene only while the cache is null. Unity's overloaded == treats a
            // destroyed manager as null, so a new search runs after destruction. OnDestroy also
            // clears the cache.
            _instance = _instance == null ? FindObjectOfType(typeof(PoolManager)) as PoolManager : _instance;
            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// Everything here must exist before any load or pool call, because PopulatePools, PushObject
    /// and PullObject dereference the containers and lists without null checks.
    /// </summary>
    private void Awake() {
        _enemiesContainer = new GameObject("Enemies Container");
        _enemiesContainer.transform.parent = transform;

        _enemyEyesContainer = new GameObject("Enemy Eyes Container");
        _enemyEyesContainer.transform.parent = transform;

        _enemyDropsContainer = new GameObject("Enemy Drops Container");
        _enemyDropsContainer.transform.parent = transform;

        _enemySplatsContainer = new GameObject("Enemy Splats Container");
        _enemySplatsContainer.transform.parent = transform;

        _animalsContainer = new GameObject("Animals Container");
        _animalsContainer.transform.parent = transform;
        
        _scoreMultipliersContainer = new GameObject("Score Multipliers Container");
        _scoreMultipliersContainer.transform.parent = transform;
        
        _ballsContainer = new GameObject("Balls Container");
        _ballsContainer.transform.parent = transform;
        
        _shadowsContainer = new GameObject("Shadows Container");
        _shadowsContainer.transform.parent = transform;

        LoadEnemies = new List<EENEMY_TYPE>();
        EnemyPrefabsList = new Dictionary<EENEMY_TYPE, Enemy>();
        _animalsType1Pool = new List<Animal>();
        _animalsType2Pool = new List<Animal>();
        _scoreMultipliersPool = new List<ScoreMultiplier>();
        _enemySplatsPool = new List<EnemySplat>();
        _ballsPool = new List<Ball>();
        _shadowsPool = new List<GameObject>();
        _enemyEyesPool = new List<GameObject>();
        _enemyDropsPool = new List<EnemyDrop>();

        // Keys must match the cases handled in PopulateEnemyPool, PushEnemy and
        // PullObject(EENEMY_TYPE). A new enemy type needs an entry here and in _populatedEnemy.
        _enemiesPools = new Dictionary<EENEMY_TYPE, List<Enemy>> {
            { EENEMY_TYPE.PURPLE, new List<Enemy>() },
            { EENEMY_TYPE.BLUE, new List<Enemy>() },
            { EENEMY_TYPE.GREEN, new List<Enemy>() },
            { EENEMY_TYPE.RED, new List<Enemy>() },
            { EENEMY_TYPE.BOUNCINI, new List<Enemy>() },
            { EENEMY_TYPE.GOLDEN_BOUNCINI, new List<Enemy>() },
            { EENEMY_TYPE.BLARGH, new List<Enemy>() },
            { EENEMY_TYPE.BLERGH, new List<Enemy>() },
            { EENEMY_TYPE.BLIRGH, new List<Enemy>() },
            { EENEMY_TYPE.WORMINI, new List<Enemy>() }
        };
        _populatedEnemy = new Dictionary<EENEMY_TYPE, bool> {
            { EENEMY_TYPE.PURPLE, false },
            { EENEMY_TYPE.BLUE, false },
            { EENEMY_TYPE.GREEN, false },
            { EENEMY_TYPE.RED, false },
            { EENEMY_TYPE.BOUNCINI, false },
            { EENEMY_TYPE.GOLDEN_BOUNCINI, false },
            { EENEMY_TYPE.BLARGH, false },
            { EENEMY_TYPE.BLERGH, false },
            { EENEMY_TYPE.BLIRGH, false },
            { EENEMY_TYPE.WORMINI, false }
        };
    }

    /// <summary>
    /// Subscriptions are paired with OnDisable, so a disabled or destroyed manager stops receiving
    /// level, arena and loading callbacks.
    /// </summary>
    private void OnEnable() {
        LevelManager.EventNewLevelState += LevelStateChanged;
        ArenaManager.EventNewArenaState += ArenaStateChanged;
        Loader.EventLoadingComplete += LoadingComplete;
    }

    private void OnDisable() {
        LevelManager.EventNewLevelState -= LevelStateChanged;
        ArenaManager.EventNewArenaState -= ArenaStateChanged;
        Loader.EventLoadingComplete -= LoadingComplete;
    }

    private void OnDestroy() {
        // Drops the static cache, so the next Instance access searches the scene again.
        _instance = null;
    }

    /// <summary>
    /// Returns the Resources path of the world's background prefab and, as a side effect, sets
    /// AnimalType1 and AnimalType2. For example, FOREST gives "RuntimePrefabs/Backgrounds/ForestBG"
    /// with mouse and owl. A world type not listed returns an empty string and leaves both animal
    /// types unchanged.
    /// </summary>
    private string SetBackground(EWORLD_TYPE worldType) {
        string path = string.Empty;
        switch (worldType) {
            case EWORLD_TYPE.GREEN_FIELD:
                path = "RuntimePrefabs/Backgrounds/GreenFieldBG";
                AnimalType1 = EANIMAL_TYPE.GREEN_FIELD_BG_BIRD;
                AnimalType2 = EANIMAL_TYPE.GREEN_FIELD_BG_RABBIT;
                break;

            case EWORLD_TYPE.DESERT:
                path = "RuntimePrefabs/Backgrounds/DesertBG";
                AnimalType1 = EANIMAL_TYPE.DESERT_BG_SNAKE;
                AnimalType2 = EANIMAL_TYPE.DESERT_BG_BEETLE;
                break;

            case EWORLD_TYPE.FOREST:
                path = "RuntimePrefabs/Backgrounds/ForestBG";
                AnimalType1 = EANIMAL_TYPE.FOREST_BG_MOUSE;
                AnimalType2 = EANIMAL_TYPE.FOREST_BG_OWL;
                break;

            case EWORLD_TYPE.HALLOWEEN:
                path = "RuntimePrefabs/Backgrounds/HalloweenBG";
                AnimalType1 = EANIMAL_TYPE.HALLOWEEN_BG_BAT;
                AnimalType2 = EANIMAL_TYPE.HALLOWEEN_BG_GHOST;
                break;

            case EWORLD_TYPE.CASTLE:
                path = "RuntimePrefabs/Backgrounds/CastleBG";
                AnimalType1 = EANIMAL_TYPE.CASTLE_BG_PIG;
                AnimalType2 = EANIMAL_TYPE.CASTLE_BG_CHICKEN;
                break;

            case EWORLD_TYPE.CHRISTMAS:
                path = "RuntimePrefabs/Backgrounds/ChristmasBG";
                AnimalType1 = EANIMAL_TYPE.CHRISTMAS_BG_DEER;
                AnimalType2 = EANIMAL_TYPE.CHRISTMAS_BG_BEAR;
                break;
        }
        return path;
    }

    /// <summary>
    /// Creates the factory instance for an enemy type once. A second call for the same type returns
    /// at once, so LoadLevel and LoadArena can call it for every listed type.
    /// </summary>
    private void AddEnemyPrefab(EENEMY_TYPE enemyType) {
        if (EnemyPrefabsList.ContainsKey(enemyType)) {
            return;
        }
        Enemy newEnemy;
        switch (enemyType) {
            case EENEMY_TYPE.PURPLE:
                // Each case raises MaxEnemyLevel but never lowers it. For example, loading RED and
                // then PURPLE leaves it at 4, not 1.
                if (MaxEnemyLevel < 1) {
                    MaxEnemyLevel = 1;
                }
                newEnemy = Purple.CreateNewInstance();
                break;
            case EENEMY_TYPE.BLUE:
                if (MaxEnemyLevel < 2) {
                    MaxEnemyLevel = 2;
                }
                newEnemy = Blue.CreateNewInstance();
                break;
            case EENEMY_TYPE.GREEN:
                if (MaxEnemyLevel < 3) {
                    MaxEnemyLevel = 3;
                }
                newEnemy = Green.CreateNewInstance();
                break;
            case EENEMY_TYPE.RED:
                if (MaxEnemyLevel < 4) {
                    MaxEnemyLevel = 4;
                }
                newEnemy = Red.CreateNewInstance();
                break;
            case EENEMY_TYPE.BOUNCINI:
                if (MaxEnemyLevel < 4) {
                    MaxEnemyLevel = 4;
                }
                newEnemy = Bouncini.CreateNewInstance();
                break;
            case EENEMY_TYPE.GOLDEN_BOUNCINI:
                if (MaxEnemyLevel < 4) {
                    MaxEnemyLevel = 4;
                }
                newEnemy = GoldenBouncini.CreateNewInstance();
                break;
            case EENEMY_TYPE.BLARGH:
                if (MaxEnemyLevel < 4) {
                    MaxEnemyLevel = 4;
                }
                newEnemy = Blargh.CreateNewInstance();
                break;
            case EENEMY_TYPE.BLERGH:
                if (MaxEnemyLevel < 4) {
                    MaxEnemyLevel = 4;
                }
                newEnemy = Blergh.CreateNewInstance();
                break;
            case EENEMY_TYPE.BLIRGH:
                if (MaxEnemyLevel < 4) {
                    MaxEnemyLevel = 4;
                }
                newEnemy = Blirgh.CreateNewInstance();
                break;
            // WORMINI is the only listed type that does not touch MaxEnemyLevel.
            case EENEMY_TYPE.WORMINI:
                newEnemy = Wormini.CreateNewInstance();
                break;
            // Types outside the ten cases log a warning and store nothing.
            default:
                Debug.LogWarning("Pool Manager WARNING. Unknown enemy type - " + enemyType);
                return;
        }
        // A null factory is not stored, so the ContainsKey check at the top lets a later call try
        // again.
        if (newEnemy == null) {
            return;
        }
        // The factory stays inactive under the manager itself, not under the enemies container, so
        // PullObject never hands it out.
        newEnemy.name = "Factory " + enemyType;
        newEnemy.transform.parent = transform;
        newEnemy.gameObject.SetActive(false);
        EnemyPrefabsList.Add(enemyType, newEnemy);
    }

    /// <summary>
    /// Tops up each shared pool to its capacity constant rather than refilling it. For example,
    /// with 7 of 10 score multipliers already pooled, only 3 are created. Each new object is
    /// parented to its container, parked at POOL_POSITION and deactivated before it is added.
    /// </summary>
    public void PopulatePools() {

        while (_enemyEyesPool.Count < _ENEMY_EYE_POOL_CAPACITY) {
            GameObject eye = Instantiate(GameManager.Instance.GameAssets.enemyEye);
            if (eye == null) {
                continue;
            }
            eye.transform.parent = _enemyEyesContainer.transform;
            eye.transform.position = POOL_POSITION;
            eye.gameObject.SetActive(false);
            _enemyEyesPool.Add(eye);
        }

        // Splats are created only when the current arena (in ARENA mode) or the current level (in
        // LEVEL mode) asks for them. In any other game mode, or when the flag is false, the splat
        // pool stays as it is.
        if ((GameManager.Instance.GameMode == EGAME_MODE.ARENA && ArenaManager.GetInstance().CurrentArena.PopulateSplatsPool) ||
            (GameManager.Instance.GameMode == EGAME_MODE.LEVEL && LevelManager.GetInstance().CurrentLevel.populateSplatsPool)) {

            while (_enemySplatsPool.Count < _ENEMY_SPLAT_POOL_CAPACITY) {
                EnemySplat splat = EnemySplat.GetNewInstance();
                if (splat == null) {
                    continue;
                }
                splat.transform.parent = _enemySplatsContainer.transform;
                splat.transform.position = POOL_POSITION;
                splat.gameObject.SetActive(false);
                _enemySplatsPool.Add(splat);
            }
        }

        while (_enemyDropsPool.Count < _ENEMY_DROP_POOL_CAPACITY) {
            EnemyDrop drop = EnemyDrop.GetNewInstance();
            if (drop == null) {
                continue;
            }
            drop.transform.parent = _enemyDropsContainer.transform;
            drop.transform.position = POOL_POSITION;
            drop.gameObject.SetActive(false);
            _enemyDropsPool.Add(drop);
        }

        // Depends on PopulateAnimalPools, which LoadLevel or LoadArena sets, and on the animal
        // types chosen by SetBackground, because slots 1 and 2 are later matched against
        // AnimalType1 and AnimalType2.
        if (PopulateAnimalPools) {
            while (_animalsType1Pool.Count < _ANIMAL_POOL_CAPACITY) {
                Animal animal = Animal.GetNewInstance(1);
                if (animal == null) {
                    continue;
                }
                animal.transform.parent = _animalsContainer.transform;
                animal.transform.position = POOL_POSITION;
                animal.gameObject.SetActive(false);
                _animalsType1Pool.Add(animal);
            }
            while (_animalsType2Pool.Count < _ANIMAL_POOL_CAPACITY) {
                Animal animal = Animal.GetNewInstance(2);
                if (animal == null) {
                    continue;
                }
                animal.transform.parent = _animalsContainer.transform;
                animal.transform.position = POOL_POSITION;
                animal.gameObject.SetActive(false);
                _animalsType2Pool.Add(animal);
            }
        }

        // Balls are filled after the other pools. LoadingComplete then spawns a ball right after
        // this method returns.
        while (_ballsPool.Count < _BALL_POOL_CAPACITY) {
            Ball ball = Ball.GetNewInstance();
            if (ball == null) {
                continue;
            }
            ball.transform.parent = _ballsContainer.transform;
            ball.transform.position = POOL_POSITION;
            ball.gameObject.SetActive(false);
            _ballsPool.Add(ball);
        }

        while (_shadowsPool.Count < _SHADOW_POOL_CAPACITY) {
            // Each shadow is renamed to "Shadow" and has its local scale reset to one before it is
            // parented, matching the name that PullObject gives shadows it creates.
            GameObject shadow = Instantiate<GameObject>(GameManager.Instance.GameAssets.shadow);
            if (shadow == null) {
                continue;
            }
            shadow.gameObject.name = "Shadow";
            shadow.transform.localScale = Vector3.one;
            shadow.transform.parent = _shadowsContainer.transform;
            shadow.transform.position = POOL_POSITION;
            shadow.gameObject.SetActive(false);
            _shadowsPool.Add(shadow);
        }

        while (_scoreMultipliersPool.Count < _SCORE_MULTIPLIER_POOL_CAPACITY) {
            ScoreMultiplier scoreMultiplierObject = ScoreMultiplier.GetNewInstance();
            if (scoreMultiplierObject == null) {
                continue;
            }
            // The returned component is looked up again on its own game object. Only a non-null
            // result is parented, parked and pooled.
            ScoreMultiplier scoreMultiplier = scoreMultiplierObject.GetComponent<ScoreMultiplier>();
            if (scoreMultiplier == null) {
                continue;
            }

            scoreMultiplier.transform.parent = _scoreMultipliersContainer.transform;
            scoreMultiplier.transform.position = POOL_POSITION;
            scoreMultiplier.gameObject.SetActive(false);
            _scoreMultipliersPool.Add(scoreMultiplier);
        }

    }

    /// <summary>
    /// Records eType in LoadEnemies even when its pool is already filled. The pool itself is filled
    /// only once until LoadLevel resets the flag. For example, a call with count 20 and then
    /// another with count 30 leaves 20 pooled objects from these calls, because the second call
    /// returns at the flag check.
    /// </summary>
    public void PopulateEnemyPool(EENEMY_TYPE eType, int count) {
        if (!LoadEnemies.Contains(eType)) {
            LoadEnemies.Add(eType);
        }

        // The indexer throws KeyNotFoundException for any type that is not among the ten keys
        // seeded in Awake.
        if (_populatedEnemy[eType]) {
            return;
        }

        if (!EnemyPrefabsList.ContainsKey(eType)) {
            AddEnemyPrefab(eType);
        }

        // Starts the bundle load for this enemy type as a separate coroutine and does not wait for
        // it, so the pool below is filled in the same frame.
        StartCoroutine(BundleLoader.Instance.LoadEnemy(eType));
                
        // Each case creates instances of its own type until that list reaches count. A count at or
        // below the current size creates nothing, and a type not listed creates nothing but is
        // still marked as populated.
        switch (eType) {
            case EENEMY_TYPE.PURPLE:
                while (_enemiesPools[EENEMY_TYPE.PURPLE].Count < count) {
                    Purple purpleEnemy = Purple.GetNewInstance();
                    if (purpleEnemy == null) {
                        continue;
                    }
                    purpleEnemy.name = "Purple Enemy";
                    purpleEnemy.transform.parent = _enemiesContainer.transform;
                    purpleEnemy.transform.position = POOL_POSITION;
                    purpleEnemy.gameObject.SetActive(false);
                    _enemiesPools[EENEMY_TYPE.PURPLE].Add(purpleEnemy);
                }
                break;

            case EENEMY_TYPE.BLUE:
                while (_enemiesPools[EENEMY_TYPE.BLUE].Count < count) {
                    Blue blueEnemy = Blue.GetNewInstance();
                    if (blueEnemy == null) {
                        continue;
                    }
                    blueEnemy.name = "Blue Enemy";
                    blueEnemy.transform.parent = _enemiesContainer.transform;
                    blueEnemy.transform.position = POOL_POSITION;
                    blueEnemy.gameObject.SetActive(false);
                    _enemiesPools[EENEMY_TYPE.BLUE].Add(blueEnemy);
                }
                break;

            case EENEMY_TYPE.GREEN:
                while (_enemiesPools[EENEMY_TYPE.GREEN].Count < count) {
                    Green greenEnemy = Green.GetNewInstance();
                    if (greenEnemy == null) {
                        continue;
                    }
                    greenEnemy.name = "Green Enemy";
                    greenEnemy.transform.parent = _enemiesContainer.transform;
                    greenEnemy.transform.position = POOL_POSITION;
                    greenEnemy.gameObject.SetActive(false);
                    _enemiesPools[EENEMY_TYPE.GREEN].Add(greenEnemy);
                }
                break;

            case EENEMY_TYPE.RED:
                while (_enemiesPools[EENEMY_TYPE.RED].Count < count) {
                    Red redEnemy = Red.GetNewInstance();
                    if (redEnemy == null) {
                        continue;
                    }
                    redEnemy.name = "Red Enemy";
                    redEnemy.transform.parent = _enemiesContainer.transform;
                    redEnemy.transform.position = POOL_POSITION;
                    redEnemy.gameObject.SetActive(false);
                    _enemiesPools[EENEMY_TYPE.RED].Add(redEnemy);
                }
                break;

            case EENEMY_TYPE.BOUNCINI:
                while (_enemiesPools[EENEMY_TYPE.BOUNCINI].Count < count) {
                    Bouncini bouncini = Bouncini.GetNewInstance();
                    if (bouncini == null) {
                        continue;
                    }
                    bouncini.name = "Bouncini Enemy";
                    bouncini.transform.parent = _enemiesContainer.transform;
                    bouncini.transform.position = POOL_POSITION;
                    bouncini.gameObject.SetActive(false);
                    _enemiesPools[EENEMY_TYPE.BOUNCINI].Add(bouncini);
                }
                break;

            case EENEMY_TYPE.GOLDEN_BOUNCINI:
                while (_enemiesPools[EENEMY_TYPE.GOLDEN_BOUNCINI].Count < count) {
                    GoldenBouncini goldenBouncini = GoldenBouncini.GetNewInstance();
                    if (goldenBouncini == null) {
                        continue;
                    }
                    goldenBouncini.name = "Golden Bouncini Enemy";
                    goldenBouncini.transform.parent = _enemiesContainer.transform;
                    goldenBouncini.transform.position = POOL_POSITION;
                    goldenBouncini.gameObject.SetActive(false);
                    _enemiesPools[EENEMY_TYPE.GOLDEN_BOUNCINI].Add(goldenBouncini);
                }
                break;

            case EENEMY_TYPE.BLARGH:
                while (_enemiesPools[EENEMY_TYPE.BLARGH].Count < count) {
                    Blargh blargh = Blargh.GetNewInstance();
                    if (blargh == null) {
                        continue;
                    }
                    blargh.name = "Blargh Enemy";
                    blargh.transform.parent = _enemiesContainer.transform;
                    blargh.transform.position = POOL_POSITION;
                    blargh.gameObject.SetActive(false);
                    _enemiesPools[EENEMY_TYPE.BLARGH].Add(blargh);
                }
                break;

            case EENEMY_TYPE.BLERGH:
                while (_enemiesPools[EENEMY_TYPE.BLERGH].Count < count) {
                    Blergh blergh = Blergh.GetNewInstance();
                    if (blergh == null) {
                        continue;
                    }
                    blergh.name = "Blergh Enemy";
                    blergh.transform.parent = _enemiesContainer.transform;
                    blergh.transform.position = POOL_POSITION;
                    blergh.gameObject.SetActive(false);
                    _enemiesPools[EENEMY_TYPE.BLERGH].Add(blergh);
                }
                break;

            case EENEMY_TYPE.BLIRGH:
                while (_enemiesPools[EENEMY_TYPE.BLIRGH].Count < count) {
                    Blirgh blirgh = Blirgh.GetNewInstance();
                    if (blirgh == null) {
                        continue;
                    }
                    blirgh.name = "Blirgh Enemy";
                    blirgh.transform.parent = _enemiesContainer.transform;
                    blirgh.transform.position = POOL_POSITION;
                    blirgh.gameObject.SetActive(false);
                    _enemiesPools[EENEMY_TYPE.BLIRGH].Add(blirgh);
                }
                break;

            case EENEMY_TYPE.WORMINI:
                while (_enemiesPools[EENEMY_TYPE.WORMINI].Count < count) {
                    Wormini wormini = Wormini.GetNewInstance();
                    if (wormini == null) {
                        continue;
                    }
                    wormini.name = "Wormini Enemy";
                    wormini.transform.parent = _enemiesContainer.transform;
                    wormini.transform.position = POOL_POSITION;
                    wormini.gameObject.SetActive(false);
                    _enemiesPools[EENEMY_TYPE.WORMINI].Add(wormini);
                }
                break;
        }
        // Set after filling, so repeat calls skip both the prefab check and the bundle load.
        _populatedEnemy[eType] = true;
    }

    /// <summary>
    /// Runs on Loader.EventLoadingComplete. The pools are filled first, then a ball is spawned, so
    /// the ball pool already holds its six balls when the spawn runs.
    /// </summary>
    private void LoadingComplete() {
        PopulatePools();
        GameManager.Instance.GameAssets.SpawnBall();
    }

    /// <summary>
    /// Coroutine that sets up the current level. With a prefab, it instantiates that prefab.
    /// Without one, it looks for a Level already in the scene (editor only), then asset bundles
    /// (player builds), then Resources. It then registers the level, creates the background and
    /// builds the enemy type list. It ends by raising EventLevelLoadComplete.
    /// </summary>
    public IEnumerator LoadLevel(Level prefab = null) {

        LevelManager manager = LevelManager.GetInstance();
        bool hasScenePrefab = false;
        Level level = null;
        if (prefab == null) {
            // In the editor, a Level placed in the open scene takes priority, and its object name
            // supplies the level number.
            if (Application.isEditor) {
                Level sceneLevel = FindObjectOfType(typeof(Level)) as Level;
                if (sceneLevel != null) {
                    int levelId = 0;
                    // TryParse leaves levelId at 0 when the name is not a number. For example,
                    // "12" gives level 12 and "Test" gives 0.
                    Int32.TryParse(sceneLevel.name, out levelId);
                    PlayerData.CurrentLevel = levelId;
                    level = sceneLevel;
                    hasScenePrefab = true;
                }
            }

            // Reached in player builds, or in the editor when the scene holds no Level.
            if (!Application.isEditor || !hasScenePrefab) {

                // Waits one frame at a time until the bundle loader exists, because both branches
                // below may use it.
                while (BundleLoader.Instance == null) {
                    yield return null;
                }

                // Bundles are used only outside the editor, when they are downloaded and local
                // loading is not forced. Otherwise the level comes from Resources.
                if (!Application.isEditor && BundleLoader.Instance.AreBundlesDownloaded() && !BundleLoader.Instance.ForceLocalLoad) {

                    yield return StartCoroutine(BundleLoader.Instance.LoadLevel(PlayerData.CurrentLevel.ToString()));

                    Level sceneLevel = FindObjectOfType<Level>();
                    if (sceneLevel == null) {
                        // If the bundle named by the plain level number held no Level, the variant
                        // bundle is tried. For example, level 7 with ABValue 0 tries "7" and then
                        // "7A", and with ABValue 1 tries "7" and then "7B".
                        yield return StartCoroutine(BundleLoader.Instance.LoadLevel(PlayerData.CurrentLevel + (PlayerData.ABValue < 1 ? "A" : "B")));

                        sceneLevel = FindObjectOfType<Level>();
                    }
                    if (sceneLevel != null) {
                        level = sceneLevel;
                    }
                }

                else {

                    // Level 0 maps to folder 1. For example, CurrentLevel 0 with ABValue 0.5 gives
                    // "RuntimePrefabs/Levels/1A", and CurrentLevel 9 with ABValue 2 gives
                    // "RuntimePrefabs/Levels/9B".
                    string path = "RuntimePrefabs/Levels/" + (PlayerData.CurrentLevel == 0 ? 1 : PlayerData.CurrentLevel) + (PlayerData.ABValue < 1 ? "A" : "B");

                    UnityEngine.Object levelObj = Resources.Load(path);

                    // Falls back to the path without the A/B suffix, such as
                    // "RuntimePrefabs/Levels/9".
                    if (levelObj == null) {
                        path = "RuntimePrefabs/Levels/" + (PlayerData.CurrentLevel == 0 ? 1 : PlayerData.CurrentLevel);
                        levelObj = Resources.Load(path);
                    }

                    GameObject sceneLevel = Instantiate(levelObj) as GameObject;
                    if (sceneLevel != null) {
                        level = sceneLevel.GetComponent(typeof(Level)) as Level;
                    }
                }
            }
        }

        else {
            // An explicitly passed prefab is cloned and the current level number is set to 0. The
            // walker enemy check below treats level 0 as allowing every walker type.
            GameObject sceneLevel = Instantiate<GameObject>(prefab.gameObject);
            if (sceneLevel != null) {
                PlayerData.CurrentLevel = 0;
                level = sceneLevel.GetComponent(typeof(Level)) as Level;
            }
        }

        // Waits one frame before the level is configured.
        yield return null;
        // Removes Unity's "(Clone)" suffix so the level object keeps its plain name.
        level.name = level.name.Replace("(Clone)", string.Empty);
        level.transform.parent = GameManager.Instance.transform;
        manager.CurrentLevel = level;

        level.SetLevel();

        // Copied before the loader finishes, so PopulatePools sees the value for this level.
        PopulateAnimalPools = level.PopulateAnimalPools;

        // SetBackground also sets the two animal types, so they are chosen only the first time a
        // background is made. The bundle load is started and not awaited, while the prefab itself
        // is loaded from Resources at once.
        if (Background == null) {
            StartCoroutine(BundleLoader.Instance.LoadBackground(manager.CurrentLevel.worldType));
            string backgroundPrefab = SetBackground(manager.CurrentLevel.worldType);

            GameObject gameObj = Instantiate<GameObject>(Resources.Load<GameObject>(backgroundPrefab));
            if (gameObj != null) {
                Background = gameObj.GetComponent<LevelBackground>();
                Background.transform.parent = transform;
            }
        }

        // Walker enemies are needed when any listed type is a walker key, or is a boss whose
        // drop-walker flag is true. For example, with LoadEnemies = [boss X] and
        // BOSS_DROP_WALKER_ENEMY[X] true, the result is true.
        bool loadWalkerEnemy = false;
        List<EENEMY_TYPE> walkerTypes = new List<EENEMY_TYPE>(WalkerEnemy.WALKER_ENEMY_INTRO_LEVEL.Keys);
        List<EENEMY_TYPE> bossTypes = new List<EENEMY_TYPE>(BossEnemy.BOSS_DROP_WALKER_ENEMY.Keys);
        for (int i = 0; i < LoadEnemies.Count; i++) {
            if (!walkerTypes.Contains(LoadEnemies[i])) {
                if (bossTypes.Contains(LoadEnemies[i]) && BossEnemy.BOSS_DROP_WALKER_ENEMY[LoadEnemies[i]]) {
                    loadWalkerEnemy = true;
                    break;
                }
            }
            else {
                loadWalkerEnemy = true;
                break;
            }
        }

        // PURPLE is always added. BLUE, GREEN and RED are each added only once the level number
        // reaches their intro level, or when the level number is 0.
        if (loadWalkerEnemy) {
            int levelId = PlayerData.CurrentLevel;
            if (!LoadEnemies.Contains(EENEMY_TYPE.PURPLE)) {
                LoadEnemies.Add(EENEMY_TYPE.PURPLE);
            }
            if (!LoadEnemies.Contains(EENEMY_TYPE.BLUE)) {
                if (levelId >= WalkerEnemy.WALKER_ENEMY_INTRO_LEVEL[EENEMY_TYPE.BLUE] || levelId == 0) {
                    LoadEnemies.Add(EENEMY_TYPE.BLUE);
                }
            }
            if (!LoadEnemies.Contains(EENEMY_TYPE.GREEN)) {
                if (levelId >= WalkerEnemy.WALKER_ENEMY_INTRO_LEVEL[EENEMY_TYPE.GREEN] || levelId == 0) {
                    LoadEnemies.Add(EENEMY_TYPE.GREEN);
                }
            }
            if (!LoadEnemies.Contains(EENEMY_TYPE.RED)) {
                if (levelId >= WalkerEnemy.WALKER_ENEMY_INTRO_LEVEL[EENEMY_TYPE.RED] || levelId == 0) {
                    LoadEnemies.Add(EENEMY_TYPE.RED);
                }
            }
        }

        // PURPLE is listed in every level, whether or not walkers are needed.
        if (!LoadEnemies.Contains(EENEMY_TYPE.PURPLE)) {
            LoadEnemies.Add(EENEMY_TYPE.PURPLE);
        }

        // Creates any missing factory and then calls its PopulatePool, one type at a time in list
        // order.
        for (int i = 0; i < LoadEnemies.Count; i++) {
            AddEnemyPrefab(LoadEnemies[i]);
            EnemyPrefabsList[LoadEnemies[i]].PopulatePool();
        }

        // Releases every enemy type not wanted by this level: its pooled instances are destroyed,
        // its bundle is unloaded, its populated flag is cleared and its list is emptied. A later
        // PopulateEnemyPool call can then fill it again. Only objects still in the pool are
        // destroyed here, not ones currently in play.
        foreach (EENEMY_TYPE type in _enemiesPools.Keys) {
            if (LoadEnemies.Contains(type)) {
                continue;
            }
            for (int i = 0; i < _enemiesPools[type].Count; i++) {
                Destroy(_enemiesPools[type][i].gameObject);
            }

            // Unloading runs as its own coroutine and is not awaited.
            StartCoroutine(BundleLoader.Instance.UnloadEnemy(type, true));

            if (_populatedEnemy.ContainsKey(type)) {
                _populatedEnemy[type] = false;
            }

            _enemiesPools[type].Clear();
        }

        // Raised only after all enemy setup and cleanup above has finished.
        if (EventLevelLoadComplete != null) {
            EventLevelLoadComplete();
        }
    }

    /// <summary>
    /// On entering RESULTS, sends eyes and drops still in play back to their pools. Other states
    /// are ignored.
    /// </summary>
    private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState) {

        switch (newState) {
            case ELEVEL_STATE.RESULTS:
                // Only active eyes are pushed, so eyes already pooled (and therefore inactive) are
                // not added to the list a second time.
                foreach (Transform t in _enemyEyesContainer.transform) {
                    if (t.gameObject.activeInHierarchy) {
                        PushObject(EPOOL_TYPE.ENEMY_EYE, t.gameObject);
                    }
                }
                // GetComponentsInChildren without the includeInactive flag returns only active
                // drops, so drops already pooled are skipped. Only drops still parented to the
                // drops container are found.
                EnemyDrop[] drops = _enemyDropsContainer.GetComponentsInChildren<EnemyDrop>();
                foreach (EnemyDrop d in drops) {
                    PushObject(EPOOL_TYPE.ENEMY_DROP, d);
                }
                break;
        }
    }

    /// <summary>
    /// Coroutine that sets up an arena. It uses an Arena in the open scene if there is one,
    /// otherwise a random entry from the ArenaData list. Unlike LoadLevel, it always creates a new
    /// background, and it neither adds PURPLE nor releases unused enemy types.
    /// </summary>
    public IEnumerator LoadArena() {

        ArenaManager manager = ArenaManager.GetInstance();
        bool hasScenePrefab = false;
        // An arena already in the scene is used as is and skips the data lookup.
        Arena arena = FindObjectOfType(typeof(Arena)) as Arena;
        if (arena != null) {
            manager.CurrentArena = arena;
            hasScenePrefab = true;
        }

        if (!hasScenePrefab) {
            while (BundleLoader.Instance == null) {
                yield return null;
            }

            // Loads the arena name list asynchronously and polls once per frame until the request
            // completes.
            ResourceRequest request = Resources.LoadAsync("RuntimePrefabs/GameData/ArenasData");
            while (!request.isDone) {
                yield return null;
            }

            List<string> arenas = (request.asset as ArenaData).arenas;

            // The integer Random.Range excludes its upper bound, so the index stays within the
            // list. For example, with 4 names it picks 0 to 3.
            string arenaPath = "RuntimePrefabs/Arenas/ArenaLibrary/" + arenas[UnityEngine.Random.Range(0, arenas.Count)];
            GameObject arenaObj = Instantiate(Resources.Load(arenaPath)) as GameObject;
            if (arenaObj != null) {
                manager.CurrentArena = arenaObj.GetComponent(typeof(Arena)) as Arena;
            }
        }

        // The arena is parented to the GameManager and set up before its animal flag is read.
        manager.CurrentArena.transform.parent = GameManager.Instance.transform;
        manager.CurrentArena.SetArena();

        PopulateAnimalPools = manager.CurrentArena.PopulateAnimalPools;

        // Picks the world, sets the animal types and returns the background path, which is then
        // loaded asynchronously.
        string background = SetArenaBackground();
        ResourceRequest bgRequest = Resources.LoadAsync(background);
        while (!bgRequest.isDone) {
            yield return null;
        }

        GameObject gameObj = Instantiate<GameObject>(bgRequest.asset as GameObject);
        if (gameObj != null) {
            Background = gameObj.GetComponent<LevelBackground>();
        }

        // Every factory is created before any PopulatePool call runs, unlike LoadLevel, which
        // creates and populates one type at a time.
        for (int i = 0; i < LoadEnemies.Count; i++) {
            AddEnemyPrefab(LoadEnemies[i]);
        }

        for (int i = 0; i < LoadEnemies.Count; i++) {
            EnemyPrefabsList[LoadEnemies[i]].PopulatePool();
        }

        if (EventArenaLoadComplete != null) {
            EventArenaLoadComplete();
        }
    }

    /// <summary>
    /// Chooses the arena's world type and returns its background path. A stored arena's
    /// AllowedBackgrounds list is used only when it is non-empty and every entry is below the
    /// number of EWORLD_TYPE values. Otherwise the world is chosen at random from indices 0 and 1.
    /// </summary>
    private string SetArenaBackground() {
        EWORLD_TYPE wType = EWORLD_TYPE.GREEN_FIELD;

        if (PlayerData.CurrentArena == null) {
            // With no stored arena, the world is the enum value at index 0 or 1.
            wType = (EWORLD_TYPE)UnityEngine.Random.Range(0, _ALLOWED_ARENA_BACKGROUNDS);
        }
        else {
            int allowedBackgrounds = PlayerData.CurrentArena.AllowedBackgrounds.Count;
            // Compares each entry with the count of enum values. For example, with six values, an
            // entry cast from 6 or higher makes allGood false and forces the random fallback.
            bool allGood = allowedBackgrounds == 0 || PlayerData.CurrentArena.AllowedBackgrounds.FindAll(x => { return x >= (EWORLD_TYPE)Enum.GetValues(typeof(EWORLD_TYPE)).Length; }).Count == 0;
            if (allGood && allowedBackgrounds > 0) {
                wType = PlayerData.CurrentArena.AllowedBackgrounds[UnityEngine.Random.Range(0, allowedBackgrounds)];
            }
            else {
                wType = (EWORLD_TYPE)UnityEngine.Random.Range(0, _ALLOWED_ARENA_BACKGROUNDS);
            }
        }
        // CHRISTMAS is never used for arenas: it is swapped for CASTLE before the bundle load and
        // the path lookup.
        wType = wType == EWORLD_TYPE.CHRISTMAS ? EWORLD_TYPE.CASTLE : wType;

        // The background bundle load is queued on the Loader rather than started here.
        Loader.Instance.AddCoroutine(BundleLoader.Instance.LoadBackground(wType));

        return SetBackground(wType);
    }

    /// <summary>
    /// Same clean-up as LevelStateChanged, run when an arena enters RESULTS.
    /// </summary>
    private void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState) {

        switch (newState) {
            case EARENA_STATE.RESULTS:
                foreach (Transform t in _enemyEyesContainer.transform) {
                    if (t.gameObject.activeInHierarchy) {
                        PushObject(EPOOL_TYPE.ENEMY_EYE, t.gameObject);
                    }
                }
                EnemyDrop[] drops = _enemyDropsContainer.GetComponentsInChildren<EnemyDrop>();
                foreach (EnemyDrop d in drops) {
                    PushObject(EPOOL_TYPE.ENEMY_DROP, d);
                }
                break;
        }
    }

    /// <summary>
    /// Returns an object to the pool that matches poolType. Each object is parked at POOL_POSITION,
    /// deactivated and appended to its list. The cast throws InvalidCastException if obj is not the
    /// type its pool expects. Nothing here checks for duplicates, so each object should be pushed
    /// once per pull.
    /// </summary>
    public void PushObject(EPOOL_TYPE poolType, UnityEngine.Object obj) {
        switch (poolType) {
            case EPOOL_TYPE.ENEMY:
                Enemy e = (Enemy)obj;
                // Puts the enemy and every child renderer, including inactive ones, back on the
                // Default layer before it is stored.
                e.gameObject.layer = LayerMask.NameToLayer("Default");
                Renderer[] enemyRenderers = e.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < enemyRenderers.Length; i++) {
                    enemyRenderers[i].gameObject.layer = LayerMask.NameToLayer("Default");
                }
                e.transform.position = POOL_POSITION;
                // Only enemies marked as normal have their eye stars hidden; other enemies skip
                // this.
                if (e.IsNormalEnemy) {
                    e.eyeStars.SetActive(false);
                }
                e.Reset();
                e.gameObject.SetActive(false);
                PushEnemy(e);
                break;

            case EPOOL_TYPE.ENEMY_SPLAT:
                EnemySplat s = (EnemySplat)obj;
                s.transform.parent = _enemySplatsContainer.transform;
                s.transform.position = POOL_POSITION;
                s.Reset();
                s.gameObject.SetActive(false);
                _enemySplatsPool.Add(s);
                break;

            case EPOOL_TYPE.ENEMY_EYE:
                GameObject eye = (GameObject)obj;
                eye.transform.parent = _enemyEyesContainer.transform;
                eye.transform.position = POOL_POSITION;
                eye.gameObject.SetActive(false);
                _enemyEyesPool.Add(eye);
                break;

            case EPOOL_TYPE.ENEMY_DROP:
                EnemyDrop d = (EnemyDrop)obj;
                d.transform.parent = _enemyDropsContainer.transform;
                d.transform.position = POOL_POSITION;
                d.gameObject.SetActive(false);
                _enemyDropsPool.Add(d);
                break;

            case EPOOL_TYPE.ANIMAL:
                Animal a = (Animal)obj;
                a.gameObject.layer = LayerMask.NameToLayer("Default");
                Renderer[] animalRenderers = a.GetComponentsInChildren<Renderer>(true);
                for (int i = 0; i < animalRenderers.Length; i++) {
                    animalRenderers[i].gameObject.layer = LayerMask.NameToLayer("Default");
                }
                a.transform.parent = _animalsContainer.transform;
                a.transform.position = POOL_POSITION;
                a.ResetData();
                a.gameObject.SetActive(false);
                // Animals go to the list whose current animal type matches. An animal matching
                // neither type is parked and deactivated but added to no list.
                if (a.AnimalType == AnimalType1) {
                    _animalsType1Pool.Add(a);
                }
                else if (a.AnimalType == AnimalType2) {
                    _animalsType2Pool.Add(a);
                }

                break;

            case EPOOL_TYPE.SCORE_MULTIPLIER:
                ScoreMultiplier s2 = (ScoreMultiplier)obj;
                // Stops any running iTween animation on the multiplier before it is parked, and
                // again for shadows below.
                iTween.Stop(s2.gameObject);
                s2.transform.parent = _scoreMultipliersContainer.transform;
                s2.transform.position = POOL_POSITION;

                // Hides the second and third digit objects; the first digit is left as it is.
                s2.digits[1].gameObject.SetActive(false);
                s2.digits[2].gameObject.SetActive(false);

                s2.gameObject.SetActive(false);
                _scoreMultipliersPool.Add(s2);
                break;

            case EPOOL_TYPE.BALL:
                Ball b = (Ball)obj;
                b.transform.parent = _ballsContainer.transform;
                b.transform.position = POOL_POSITION;
                b.Reset();
                b.gameObject.SetActive(false);
                _ballsPool.Add(b);
                break;

            case EPOOL_TYPE.SHADOW:
                GameObject shadow = (GameObject)obj;
                iTween.Stop(shadow.gameObject);
                shadow.transform.parent = _shadowsContainer.transform;
                shadow.transform.position = POOL_POSITION;
                shadow.gameObject.SetActive(false);
                _shadowsPool.Add(shadow);
                break;
        }
    }

    /// <summary>
    /// Re-parents the enemy to the enemies container and adds it to the list for its EnemyType. A
    /// type outside the ten cases is re-parented but stored in no list.
    /// </summary>
    private void PushEnemy(Enemy enemy) {
        enemy.transform.parent = _enemiesContainer.transform;
        switch (enemy.EnemyType) {
            case EENEMY_TYPE.PURPLE:
                _enemiesPools[EENEMY_TYPE.PURPLE].Add(enemy);
                break;

            case EENEMY_TYPE.BLUE:
                _enemiesPools[EENEMY_TYPE.BLUE].Add(enemy);
                break;

            case EENEMY_TYPE.GREEN:
                _enemiesPools[EENEMY_TYPE.GREEN].Add(enemy);
                break;

            case EENEMY_TYPE.RED:
                _enemiesPools[EENEMY_TYPE.RED].Add(enemy);
                break;

            case EENEMY_TYPE.BOUNCINI:
                _enemiesPools[EENEMY_TYPE.BOUNCINI].Add(enemy);
                break;

            case EENEMY_TYPE.GOLDEN_BOUNCINI:
                _enemiesPools[EENEMY_TYPE.GOLDEN_BOUNCINI].Add(enemy);
                break;

            case EENEMY_TYPE.BLARGH:
                _enemiesPools[EENEMY_TYPE.BLARGH].Add(enemy);
                break;

            case EENEMY_TYPE.BLERGH:
                _enemiesPools[EENEMY_TYPE.BLERGH].Add(enemy);
                break;

            case EENEMY_TYPE.BLIRGH:
                _enemiesPools[EENEMY_TYPE.BLIRGH].Add(enemy);
                break;

            case EENEMY_TYPE.WORMINI:
                _enemiesPools[EENEMY_TYPE.WORMINI].Add(enemy);
                break;
        }
    }

    /// <summary>
    /// Takes the first pooled object of the given kind and activates it before removing it from the
    /// list. When the list is empty, a new instance is created and parented to the container; this
    /// method does not activate it. ENEMY and ANIMAL are not handled here and return null through
    /// the default case; use the typed overloads instead.
    /// </summary>
    public UnityEngine.Object PullObject(EPOOL_TYPE poolType) {
        switch (poolType) {

            case EPOOL_TYPE.ENEMY_EYE:
                if (_enemyEyesPool.Count > 0) {
                    GameObject enemyEye = _enemyEyesPool[0];
                    enemyEye.gameObject.SetActive(true);
                    _enemyEyesPool.RemoveAt(0);
                    return enemyEye;
                }
                // The newly created eye is parented but not moved to POOL_POSITION, so the caller
                // sets its position.
                GameObject eye = Instantiate<GameObject>(GameManager.Instance.GameAssets.enemyEye);
                eye.transform.parent = _enemyEyesContainer.transform;
                return eye;

            case EPOOL_TYPE.ENEMY_SPLAT:
                if (_enemySplatsPool.Count > 0) {
                    EnemySplat splat = _enemySplatsPool[0];
                    splat.gameObject.SetActive(true);
                    _enemySplatsPool.RemoveAt(0);
                    return splat;
                }
                EnemySplat s = EnemySplat.GetNewInstance();
                s.transform.parent = _enemySplatsContainer.transform;
                return s;

            case EPOOL_TYPE.ENEMY_DROP:
                if (_enemyDropsPool.Count > 0) {
                    EnemyDrop drop = _enemyDropsPool[0];
                    drop.gameObject.SetActive(true);
                    _enemyDropsPool.RemoveAt(0);
                    return drop;
                }
                EnemyDrop d = EnemyDrop.GetNewInstance();
                d.transform.parent = _enemyDropsContainer.transform;
                return d;

            case EPOOL_TYPE.BALL:
                if (_ballsPool.Count > 0) {
                    Ball ball = _ballsPool[0];
                    ball.gameObject.SetActive(true);
                    _ballsPool.RemoveAt(0);
                    return ball;
                }
                Ball b = Ball.GetNewInstance();
                b.transform.parent = _ballsContainer.transform;
                return b;

            case EPOOL_TYPE.SHADOW:
                if (_shadowsPool.Count > 0) {
                    GameObject shadow = _shadowsPool[0];
                    shadow.gameObject.SetActive(true);
                    _shadowsPool.RemoveAt(0);
                    return shadow;
                }
                GameObject s2 = Instantiate<GameObject>(GameManager.Instance.GameAssets.shadow);
                s2.gameObject.name = "Shadow";
                s2.transform.parent = _shadowsContainer.transform;
                return s2;

            case EPOOL_TYPE.SCORE_MULTIPLIER:
                if (_scoreMultipliersPool.Count > 0) {
                    ScoreMultiplier scoreMultiplyer = _scoreMultipliersPool[0];
                    scoreMultiplyer.gameObject.SetActive(true);
                    _scoreMultipliersPool.RemoveAt(0);
                    return scoreMultiplyer;
                }
                ScoreMultiplier m = ScoreMultiplier.GetNewInstance();
                m.transform.parent = _scoreMultipliersContainer.transform;
                return m;

            default:
                return null;
        }
    }

    /// <summary>
    /// Same front-of-list pull as the general overload, per enemy type. An empty list creates a new
    /// instance through that type's GetNewInstance. A type outside the ten cases returns null.
    /// </summary>
    public Enemy PullObject(EENEMY_TYPE enemyType) {
        Enemy e = null;

        switch (enemyType) {
            case EENEMY_TYPE.PURPLE:
                // Uses Count <= 0 so an empty list always falls through to creating a new
                // instance.
                if (_enemiesPools[EENEMY_TYPE.PURPLE].Count <= 0) {
                    e = Purple.GetNewInstance();
                    e.transform.parent = _enemiesContainer.transform;
                }
                else {
                    e = _enemiesPools[EENEMY_TYPE.PURPLE][0];
                    e.gameObject.SetActive(true);
                    _enemiesPools[EENEMY_TYPE.PURPLE].RemoveAt(0);
                }
                break;

            case EENEMY_TYPE.BLUE:
                if (_enemiesPools[EENEMY_TYPE.BLUE].Count <= 0) {
                    e = Blue.GetNewInstance();
                    e.transform.parent = _enemiesContainer.transform;
                }
                else {
                    e = _enemiesPools[EENEMY_TYPE.BLUE][0];
                    e.gameObject.SetActive(true);
                    _enemiesPools[EENEMY_TYPE.BLUE].RemoveAt(0);
                }
                break;

            case EENEMY_TYPE.GREEN:
                if (_enemiesPools[EENEMY_TYPE.GREEN].Count <= 0) {
                    e = Green.GetNewInstance();
                    e.transform.parent = _enemiesContainer.transform;
                }
                else {
                    e = _enemiesPools[EENEMY_TYPE.GREEN][0];
                    e.gameObject.SetActive(true);
                    _enemiesPools[EENEMY_TYPE.GREEN].RemoveAt(0);
                }
                break;

            case EENEMY_TYPE.RED:
                if (_enemiesPools[EENEMY_TYPE.RED].Count <= 0) {
                    e = Red.GetNewInstance();
                    e.transform.parent = _enemiesContainer.transform;
                }
                else {
                    e = _enemiesPools[EENEMY_TYPE.RED][0];
                    e.gameObject.SetActive(true);
                    _enemiesPools[EENEMY_TYPE.RED].RemoveAt(0);
                }
                break;

            case EENEMY_TYPE.BOUNCINI:
                if (_enemiesPools[EENEMY_TYPE.BOUNCINI].Count <= 0) {
                    e = Bouncini.GetNewInstance();
                    e.transform.parent = _enemiesContainer.transform;
                }
                else {
                    e = _enemiesPools[EENEMY_TYPE.BOUNCINI][0];
                    e.gameObject.SetActive(true);
                    _enemiesPools[EENEMY_TYPE.BOUNCINI].RemoveAt(0);
                }
                break;

            case EENEMY_TYPE.GOLDEN_BOUNCINI:
                if (_enemiesPools[EENEMY_TYPE.GOLDEN_BOUNCINI].Count <= 0) {
                    e = GoldenBouncini.GetNewInstance();
                    e.transform.parent = _enemiesContainer.transform;
                }
                else {
                    e = _enemiesPools[EENEMY_TYPE.GOLDEN_BOUNCINI][0];
                    e.gameObject.SetActive(true);
                    _enemiesPools[EENEMY_TYPE.GOLDEN_BOUNCINI].RemoveAt(0);
                }
                break;

            case EENEMY_TYPE.BLARGH:
                if (_enemiesPools[EENEMY_TYPE.BLARGH].Count <= 0) {
                    e = Blargh.GetNewInstance();
                    e.transform.parent = _enemiesContainer.transform;
                }
                else {
                    e = _enemiesPools[EENEMY_TYPE.BLARGH][0];
                    e.gameObject.SetActive(true);
                    _enemiesPools[EENEMY_TYPE.BLARGH].RemoveAt(0);
                }
                break;

            case EENEMY_TYPE.BLERGH:
                if (_enemiesPools[EENEMY_TYPE.BLERGH].Count <= 0) {
                    e = Blergh.GetNewInstance();
                    e.transform.parent = _enemiesContainer.transform;
                }
                else {
                    e = _enemiesPools[EENEMY_TYPE.BLERGH][0];
                    e.gameObject.SetActive(true);
                    _enemiesPools[EENEMY_TYPE.BLERGH].RemoveAt(0);
                }
                break;

            case EENEMY_TYPE.BLIRGH:
                if (_enemiesPools[EENEMY_TYPE.BLIRGH].Count <= 0) {
                    e = Blirgh.GetNewInstance();
                    e.transform.parent = _enemiesContainer.transform;
                }
                else {
                    e = _enemiesPools[EENEMY_TYPE.BLIRGH][0];
                    e.gameObject.SetActive(true);
                    _enemiesPools[EENEMY_TYPE.BLIRGH].RemoveAt(0);
                }
                break;

            case EENEMY_TYPE.WORMINI:
                if (_enemiesPools[EENEMY_TYPE.WORMINI].Count <= 0) {
                    e = Wormini.GetNewInstance();
                    e.transform.parent = _enemiesContainer.transform;
                }
                else {
                    e = _enemiesPools[EENEMY_TYPE.WORMINI][0];
                    e.gameObject.SetActive(true);
                    _enemiesPools[EENEMY_TYPE.WORMINI].RemoveAt(0);
                }
                break;
        }
        return e;
    }

    /// <summary>
    /// Matches the requested type against the current AnimalType1 first, then AnimalType2. The
    /// first match decides which pool or creation slot is used. A type matching neither returns
    /// null.
    /// </summary>
    public Animal PullObject(EANIMAL_TYPE animalType) {
        Animal a = null;

        if (animalType == AnimalType1) {
            if (_animalsType1Pool.Count > 0) {
                a = _animalsType1Pool[0];
                a.gameObject.SetActive(true);
                _animalsType1Pool.RemoveAt(0);
            }
            else {
                // Slot 1 creates an animal for AnimalType1. The new instance is parented but not
                // activated here.
                a = Animal.GetNewInstance(1);
                a.transform.parent = _animalsContainer.transform;
            }
        }
        else if (animalType == AnimalType2) {
            if (_animalsType2Pool.Count > 0) {
                a = _animalsType2Pool[0];
                a.gameObject.SetActive(true);
                _animalsType2Pool.RemoveAt(0);
            }
            else {
                a = Animal.GetNewInstance(2);
                a.transform.parent = _animalsContainer.transform;
            }
        }
        return a;
    }
}
