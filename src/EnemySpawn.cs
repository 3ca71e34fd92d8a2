/*
 * What EnemyManager.SpawnEnemy needs to bring one enemy onto the field: its type, wave and path,
 * where it appears and how it starts, its lives and speed, and the settings that its behaviours
 * read from EnemyBehaviorsData.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawn
{
	public EENEMY_TYPE EnemyType { get; set; }
	/// <summary>
	/// GetNextEnemies fills this from BehaviorsData.EnemyWave, so a successor stays in the smashed
	/// enemy's wave.
	/// </summary>
	public Wave EnemyWave { get; set; }
	public WavePath WavePath { get; set; }
	public EENEMY_BEHAVIOR StartBehavior { get; set; }
	/// <summary>
	/// GetNextEnemies sets both SpawnPosition and StartPosition to the smashed enemy's position.
	/// </summary>
	public Vector3 SpawnPosition { get; set; }
	public Vector3 StartPosition { get; set; }
	public float StartDelay { get; set; }
	/// <summary>
	/// This defaults to Enemy.DEFAULT_START_SCALE (1), the scale Spawn uses when none is given.
	/// </summary>
	public float StartScale { get; set; } = Enemy.DEFAULT_START_SCALE;
	public Vector2 RunDirection { get; set; }
	public float RunSpeed { get; set; }
	public float NextEnemySpeed { get; set; }
	/// <summary>
	/// For a successor built by Enemy.GetNextEnemies, this is the smashed enemy's RemainingLives.
	/// </summary>
	public int Life { get; set; }
	public bool IsForcedSpawn { get; set; }
	/// <summary>
	/// Enemy.GetNextEnemies sets this for the enemy that takes a smashed one's place.
	/// </summary>
	public bool IsSuccessor { get; set; }
	public bool IsSplitEnemy { get; set; }
	public EENEMY_TYPE ParentType { get; set; }
	/// <summary>
	/// This list is shared by reference along a chain of successors, not copied.
	/// </summary>
	public List<SmashedEnemyData> SmashedList { get; set; }
	public bool InsideBoss { get; set; }
	public bool InsideBossAttack { get; set; }
	public bool IgnoreExitCollider { get; set; }
	public bool BlockSmashes { get; set; }
	public bool ForceAttackHero { get; set; }
	/// <summary>
	/// Enemy.GetNextEnemies fills this from EnemyBehaviorsData.DoNotEvolve.
	/// </summary>
	public bool DoNoEvolve { get; set; }
	public int EvolveAttackHeroChance { get; set; }
	public int EvolveKeepPathChance { get; set; }
	public int EnemySplitChance { get; set; }
	public float MinTimeSplashScreen { get; set; }
	public float MaxTimeSplashScreen { get; set; }
	public int ChanceSplashScreen { get; set; }
	public float CheckSplashScreenInterval { get; set; }

	/// <summary>
	/// Every member keeps its default except StartScale, so a caller sets only what it needs.
	/// </summary>
	public EnemySpawn()
	{
	}

	/// <summary>
	/// The copy is made member by member and is shallow: WavePath and SmashedList point to the same
	/// objects as the source's, so adding to the copy's SmashedList shows in the source's too.
	/// </summary>
	public EnemySpawn(EnemySpawn enemySpawn)
	{
		EnemyType = enemySpawn.EnemyType;
		EnemyWave = enemySpawn.EnemyWave;
		WavePath = enemySpawn.WavePath;
		StartBehavior = enemySpawn.StartBehavior;
		SpawnPosition = enemySpawn.SpawnPosition;
		StartPosition = enemySpawn.StartPosition;
		StartDelay = enemySpawn.StartDelay;
		StartScale = enemySpawn.StartScale;
		RunDirection = enemySpawn.RunDirection;
		RunSpeed = enemySpawn.RunSpeed;
		NextEnemySpeed = enemySpawn.NextEnemySpeed;
		Life = enemySpawn.Life;
		IsForcedSpawn = enemySpawn.IsForcedSpawn;
		IsSuccessor = enemySpawn.IsSuccessor;
		IsSplitEnemy = enemySpawn.IsSplitEnemy;
		ParentType = enemySpawn.ParentType;
		SmashedList = enemySpawn.SmashedList;
		InsideBoss = enemySpawn.InsideBoss;
		InsideBossAttack = enemySpawn.InsideBossAttack;
		IgnoreExitCollider = enemySpawn.IgnoreExitCollider;
		BlockSmashes = enemySpawn.BlockSmashes;
		ForceAttackHero = enemySpawn.ForceAttackHero;
		DoNoEvolve = enemySpawn.DoNoEvolve;
		EvolveAttackHeroChance = enemySpawn.EvolveAttackHeroChance;
		EvolveKeepPathChance = enemySpawn.EvolveKeepPathChance;
		EnemySplitChance = enemySpawn.EnemySplitChance;
		MinTimeSplashScreen = enemySpawn.MinTimeSplashScreen;
		MaxTimeSplashScreen = enemySpawn.MaxTimeSplashScreen;
		ChanceSplashScreen = enemySpawn.ChanceSplashScreen;
		CheckSplashScreenInterval = enemySpawn.CheckSplashScreenInterval;
	}
}
