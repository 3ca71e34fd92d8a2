/*
 * Tracks every enemy from spawn to removal. SpawnEnemy pulls a pooled enemy, copies an EnemySpawn
 * description onto it, registers it with its wave and raises EventSpawnedElement. Removal paths
 * (leaving the field, dying, splashing, evolving) all end in DeactivateEnemy, which updates the
 * wave and level counts, raises EventDeactivatedElement and returns the object to the pool.
 * Per-type dictionaries count kills, misses, splashes and boss-spawned enemies until ResetData
 * clears them. Smashes reduce life here, and bosses that still have entries in SmashedList are
 * parked in LevelManager.ExtraBosses instead of being pooled.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour {

	/// <summary>
	/// Each event starts with an empty delegate, so it can be raised with no subscribers and needs
	/// no null check.
	/// </summary>
	public static event System.Action<EWAVE_ELEMENT_TYPE, Object> EventSpawnedElement = delegate{};
	public static event System.Action<EWAVE_ELEMENT_TYPE, Object> EventDeactivatedElement = delegate{};
    public static event System.Action<int> EventBossSmashed = delegate{};
	public static event System.Action<EENEMY_TYPE> EventEnemyKilled = delegate{};

    private static EnemyManager _instance;
    public static EnemyManager Instance
    {
        get
        {
            // The scene lookup runs only while the cached reference is null; after that the cached
            // instance is returned.
            _instance = (_instance==null)? FindObjectOfType(typeof(EnemyManager)) as EnemyManager : _instance;
            return _instance;
        }
    }	

	public Dictionary<EENEMY_TYPE, int> SplashCounters { get; private set; }
	public Dictionary<EENEMY_TYPE, int> KilledCounters { get; private set; }
	public Dictionary<EENEMY_TYPE, int> BossSpawnedEnemiesCounters { get; private set; }
	public Dictionary<EENEMY_TYPE, int> MissedEnemiesCounters { get; private set; }
	public List<EnemySplat> SplatsBuffer { get; private set; }
	public bool PreventKillMissionUpdate { get; set; }

    void Awake()
    {
        // The collections are created here, so ResetData and the counting methods must not run
        // before Awake.
        SplatsBuffer = new List<EnemySplat>();
        KilledCounters = new Dictionary<EENEMY_TYPE, int>();
        MissedEnemiesCounters = new Dictionary<EENEMY_TYPE, int>();
        SplashCounters = new Dictionary<EENEMY_TYPE, int>();
        BossSpawnedEnemiesCounters = new Dictionary<EENEMY_TYPE, int>();
    }

    public void ResetData()
    {
        CleanSplats();
        SplashCounters.Clear();
        KilledCounters.Clear();
        MissedEnemiesCounters.Clear();
        BossSpawnedEnemiesCounters.Clear();
    }

    public Enemy SpawnEnemy(EnemySpawn enemySpawn)
	{
		Enemy enemy = PoolManager.Instance.PullObject(enemySpawn.EnemyType) as Enemy;

        if (enemySpawn.WavePath != null)
        {
            enemy.WavePath = enemySpawn.WavePath;
            enemy.WavePath.Enemy = enemy;
            // NextWaypointIndex must be a valid index into Waypoints, or this line throws.
            enemy.WavePath.NextWaypointPosition = enemy.WavePath.Waypoints[enemy.WavePath.NextWaypointIndex].Position;
        }
                
        if (enemy.IsNormalEnemy)
        {
            enemy.BehaviorsData.ParentType = enemySpawn.ParentType;
            enemy.BehaviorsData.SpawnPosition = enemySpawn.SpawnPosition;
            enemy.BehaviorsData.StartPosition = enemySpawn.StartPosition;
            enemy.BehaviorsData.StartDelay = enemySpawn.StartDelay;
            enemy.BehaviorsData.IsSplitEnemy = enemySpawn.IsSplitEnemy;
            enemy.BehaviorsData.IsSuccessor = enemySpawn.IsSuccessor;
            enemy.BehaviorsData.DoNotEvolve = enemySpawn.DoNoEvolve;
            enemy.BehaviorsData.EvolveAttackHeroChance = enemySpawn.EvolveAttackHeroChance;
            enemy.BehaviorsData.EvolveKeepPathChance = enemySpawn.EvolveKeepPathChance;                        
            enemy.BehaviorsData.InsideBossAttack = enemySpawn.InsideBossAttack;
            enemy.BehaviorsData.InsideBoss = enemySpawn.InsideBoss;
            enemy.BehaviorsData.EnemySplitChance = enemySpawn.EnemySplitChance;
            enemy.BehaviorsData.ForceAttackHero = enemySpawn.ForceAttackHero;
            enemy.BehaviorsData.BlockSmashes = enemySpawn.BlockSmashes;
			enemy.BehaviorsData.SetSplashScreenData(enemySpawn.MinTimeSplashScreen, enemySpawn.MaxTimeSplashScreen, enemySpawn.ChanceSplashScreen, enemySpawn.CheckSplashScreenInterval);
            
			if (enemySpawn.IsForcedSpawn)
            {
				// Copies the list but not its entries: the same SmashedEnemyData objects are then
				// pointed at the new enemy.
				enemy.SmashedList = new List<SmashedEnemyData>(enemySpawn.SmashedList.ToArray());
                for (int i = 0; i < enemy.SmashedList.Count; i++)
                {
                    enemy.SmashedList[i].Enemy = enemy;
                    enemy.SmashedList[i].NextEnemy = enemy;
                }
            }
            else            
                enemy.SmashedList = new List<SmashedEnemyData>();
        }
        else        
        {
            // Reached only for non-normal enemies, which are cast to BossEnemy. On boss levels the
            // speed comes from the spawn data; otherwise it is the boss's own
            // AttackEnemiesMinSpeed.
            enemy.BehaviorsData.NextEnemySpeed = LevelManager.GetInstance().CurrentLevel.isBossLevel ? enemySpawn.NextEnemySpeed : ((BossEnemy) enemy).AttackEnemiesMinSpeed;

			LevelMission bossMission = LevelManager.GetInstance().CurrentLevel.Missions.Find(mission => mission.MissionType == EMISSION_TYPE.BOSS);
			if (bossMission != null)
				((BossMission)bossMission).Boss = (BossEnemy) enemy;
        }

		enemy.OriginalLife = enemySpawn.Life;
        enemy.BehaviorsData.IgnoreExitCollider = enemySpawn.IgnoreExitCollider;
        enemy.BehaviorsData.SetWalkData(enemySpawn.RunDirection, enemySpawn.RunSpeed);
        enemy.BehaviorsData.EnemyWave = enemySpawn.EnemyWave;
        // The wave must hold the enemy before CheckStatus runs, so the status reflects the new
        // element.
        enemy.BehaviorsData.EnemyWave.ActiveElements.Add(enemy);
        enemy.BehaviorsData.EnemyWave.CheckStatus();

        // Behaviors are reset only for enemies that follow a path and are not spawned inside a
        // boss.
        if (!enemySpawn.InsideBoss && enemySpawn.WavePath != null)
            enemy.BehaviorsData.ResetBehaviors(true);

        enemy.Spawn(enemySpawn.SpawnPosition, enemySpawn.IsForcedSpawn, enemySpawn.StartBehavior, enemySpawn.StartScale);

        EventSpawnedElement(EWAVE_ELEMENT_TYPE.ENEMY, enemy);

        // A type's first occurrence stores 1; later ones add 1 to the stored value.
        if (enemySpawn.InsideBoss)
			BossSpawnedEnemiesCounters[enemySpawn.EnemyType] = BossSpawnedEnemiesCounters.ContainsKey(enemySpawn.EnemyType) ? BossSpawnedEnemiesCounters[enemySpawn.EnemyType] + 1 : 1;

        return enemy;
	}
		
    public void PlayerSmashed(Enemy enemy)
    {       
        GameManager gameManager = GameManager.Instance;
        // The safety time is extended even when the enemy is already dead and nothing else
        // happens.
        gameManager.ExtendSafetyTime();

        if (enemy.RealLife == 0)
            return;        

        gameManager.PlayerSmashedEnemy(enemy);
        if (enemy.IsNormalEnemy)
            enemy.RealLife = 0;
        else
        {
            // Damage is capped at the remaining life, so life never goes negative: with
            // AttackPower 3 and RealLife 2, smashPower is 2, life becomes 0 and BossSmashed(0) is
            // called.
            int smashPower = Mathf.Min(gameManager.AttackPower, enemy.RealLife);
            enemy.RealLife -= smashPower;
            BossSmashed(enemy.RealLife);
        }
    }

    public void BossSmashed(int life) 
	{
        // The event is raised only in level mode on a boss level.
        if (GameManager.Instance.GameMode != EGAME_MODE.LEVEL || !LevelManager.GetInstance().CurrentLevel.isBossLevel)
            return;

        EventBossSmashed(life);
	}

    public void LeftGameField(Enemy enemy)
	{
		enemy.LeftField();
        // LeftField has already run, but enemies that ignore the exit collider are neither counted
        // as missed nor deactivated.
        if (enemy.BehaviorsData.IgnoreExitCollider)
            return;
		if (MissedEnemiesCounters.ContainsKey(enemy.EnemyType)) 
			MissedEnemiesCounters[enemy.EnemyType]++;
		else
			MissedEnemiesCounters.Add(enemy.EnemyType, 1);

		enemy.MissedEnemy = true;
        DeactivateEnemy(enemy);
	}

	public void EnemyDied(Enemy enemy, bool forceSpawn, bool spawnEnemies)
	{
        // Only normal enemies can spawn further enemies when they die.
        if (enemy.IsNormalEnemy && spawnEnemies)
			enemy.SpawnEnemies(forceSpawn);

		enemy.MissedEnemy = false;
        DeactivateEnemy(enemy);
	}

	public void UpdateKillsData(Enemy enemy, EENEMY_TYPE killedEnemy)
	{
        if (enemy.IsNormalEnemy)
        {
            // A split successor is counted under its parent's type, so splitting one enemy does
            // not credit kills of a different type.
            if (enemy.BehaviorsData.IsSuccessor && enemy.BehaviorsData.IsSplitEnemy)
                killedEnemy = enemy.BehaviorsData.ParentType;
        }
        else
        {
            BossEnemy boss = (BossEnemy) enemy;
            // A boss waiting on eyes is released to the pool once its SmashedList is empty; see
            // BossPathDone.
            if (boss.HasWaitingEyes && enemy.SmashedList.Count == 0)
            {
                LevelManager.GetInstance().ExtraBosses.Remove(boss);
                PoolManager.Instance.PushObject(EPOOL_TYPE.ENEMY, enemy);
            }

            // A boss counts as killed only when it is dead and has no SmashedList entries left.
            if (!boss.IsDead || enemy.SmashedList.Count > 0)
                return;
        }

		if (KilledCounters.ContainsKey(killedEnemy))
			KilledCounters[killedEnemy]++;
		else
			KilledCounters.Add(killedEnemy, 1);

		EventEnemyKilled(killedEnemy);
	}
		
	public void DeactivateEnemy(Enemy enemy)
	{
        // EnemiesLeft drops only in level mode, for enemies that never entered the field and are
        // not successors.
        if (GameManager.Instance.GameMode == EGAME_MODE.LEVEL && !enemy.HasEnteredField && !enemy.BehaviorsData.IsSuccessor)
			LevelManager.GetInstance().EnemiesLeft--;
		
        enemy.BehaviorsData.EnemyWave.ActiveElements.Remove(enemy);
        enemy.BehaviorsData.EnemyWave.CheckStatus();

		// The event is raised before the enemy is pushed back to the pool.
		EventDeactivatedElement(EWAVE_ELEMENT_TYPE.ENEMY, enemy as Object);
		PoolManager.Instance.PushObject(EPOOL_TYPE.ENEMY, enemy as Object);
	}

    public void EnemyEvolved(Enemy enemy)
    {
        // The evolved enemy keeps the position, path, wave and settings of the old one, starts
        // growing, and has one more life than the old enemy's OriginalLife. Random.Range with ints
        // excludes the upper bound and yields 0 to 100, so a chance of 30 matches 30 of 101
        // values.
        EnemySpawn newEnemySpawn = new EnemySpawn
        {
            EnemyWave = enemy.BehaviorsData.EnemyWave,
            EnemyType = EnemyData.EVOLUTION_ENEMY_TYPE[enemy.EnemyType],
            IsForcedSpawn = false,
            StartBehavior = EENEMY_BEHAVIOR.GROW,
            SpawnPosition = enemy.CachedTransform.position,
            StartPosition = enemy.CachedTransform.position,
            StartDelay = 0,
            Life = enemy.OriginalLife + 1,
            WavePath = enemy.WavePath,
            IsSuccessor = true,
            IgnoreExitCollider = enemy.BehaviorsData.IgnoreExitCollider,
            BlockSmashes = enemy.BehaviorsData.BlockSmashes,
            InsideBoss = enemy.BehaviorsData.InsideBoss,
            InsideBossAttack = enemy.BehaviorsData.InsideBossAttack,
            RunDirection = enemy.BehaviorsData.RunDirection,
            RunSpeed = enemy.BehaviorsData.RunSpeed,
            MinTimeSplashScreen = enemy.BehaviorsData.MinTimeSplashScreen,
            MaxTimeSplashScreen = enemy.BehaviorsData.MaxTimeSplashScreen,
            ChanceSplashScreen = enemy.BehaviorsData.ChanceSplashScreen,
            CheckSplashScreenInterval = enemy.BehaviorsData.CheckSplashScreenInterval,
            ForceAttackHero = Random.Range(0, 101) < enemy.BehaviorsData.EvolveAttackHeroChance
        };
        // The old enemy leaves its wave before the successor is spawned and added to it.
        DeactivateEnemy(enemy);
        SpawnEnemy(newEnemySpawn);
    }

    public void BossPathDone(BossEnemy boss)
    {
        // The boss is removed from the wave and from the level's active enemies whether or not it
        // is then pooled.
        if (boss.BehaviorsData.EnemyWave.ActiveElements.Contains(boss))
            boss.BehaviorsData.EnemyWave.ActiveElements.Remove(boss);
        if (GameManager.Instance.GameMode == EGAME_MODE.LEVEL && LevelManager.GetInstance().ActiveEnemies.Contains(boss))
            LevelManager.GetInstance().ActiveEnemies.Remove(boss);        
        
        // A boss with no SmashedList entries is pooled at once. Otherwise it is marked
        // HasWaitingEyes and kept in ExtraBosses until UpdateKillsData finds its list empty.
        if (boss.SmashedList.Count == 0)
        {
            LevelManager.GetInstance().ExtraBosses.Remove(boss);
            PoolManager.Instance.PushObject(EPOOL_TYPE.ENEMY, boss);
        }
        else
        {
            boss.HasWaitingEyes = true;
            LevelManager.GetInstance().ExtraBosses.Add(boss);
        }
    }

    public void EnemySplashed(Enemy enemy)
	{
		// Counts per type in the same way as the other counters, then removes the enemy through
		// DeactivateEnemy.
		if (SplashCounters.ContainsKey(enemy.EnemyType))
			SplashCounters[enemy.EnemyType]++;
		else
			SplashCounters.Add(enemy.EnemyType, 1);

		DeactivateEnemy(enemy);
	}

    public void CleanSplats()
    {
        // The count is read first because DeleteSplat shrinks the list, and index 0 is always the
        // next splat to remove.
        var numberteste = SplatsBuffer.Count;
        for (int i = 1; i <= numberteste; i++)        
            DeleteSplat(SplatsBuffer[0]);        
    }

    public void DeleteSplat(EnemySplat enemySplat)
    {
        // A null splat is ignored, so nothing is removed from the buffer or pushed to the pool.
        if (enemySplat == null)
            return;

        SplatsBuffer.Remove(enemySplat);
        PoolManager.Instance.PushObject(EPOOL_TYPE.ENEMY_SPLAT, enemySplat);       
    }
}
