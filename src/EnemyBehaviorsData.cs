/*
 * Holds one enemy's changing behaviour state: behaviours looked up by type and kept in a list, the
 * subset now running, per-waypoint behaviour stacks, the walk vector, splash and invisibility
 * timing, and evolution settings. ResetData clears the run-time state so the enemy can be reused,
 * but keeps the configured chances, spawn values and waypoint stacks. ResetBehaviors refills those
 * stacks from the enemy's WavePath. ToggleFlash swaps the sprite colour, and IsEvolvingPossible
 * combines animal, level, area and behaviour checks into one answer.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyBehaviorsData
{
	private readonly Enemy _enemy;

	/// <summary>
	/// The three-argument Color constructor gives alpha 1, so switching the flash off also makes
	/// the sprite fully opaque again.
	/// </summary>
	protected static readonly Color _ORIGINAL_COLOR = new Color(128f / 255f, 128f / 255f, 128f / 255f);

	public Dictionary<EENEMY_BEHAVIOR, EnemyBehavior> Behaviors { get; set; }

	public Wave EnemyWave { get; set; }

	public EENEMY_BEHAVIOR StartBehavior { get; set; }

	public List<List<EENEMY_BEHAVIOR>> WaypointBehaviors { get; set; }

	public List<EnemyBehavior> BehaviorsList { get; set; }

	public List<EnemyBehavior> ActiveBehaviors { get; set; }

	public bool IgnoreExitCollider { get; set; }

	public bool IsFlashOn { get; private set; }

	public EENEMY_TYPE ParentType { get; set; }

	public bool DoNotEvolve { get; set; }

	//EFAMILY_PAIR START
	public int EvolveAttackHeroChance { get; set; }

	public int EvolveKeepPathChance { get; set; }

	public int EnemySplitChance { get; set; }

	public List<Enemy> NextEnemies { get; protected set; }

	public bool IsSplitEnemy { get; set; }

	public bool InsideBossAttack { get; set; }

	public bool InsideBoss { get; set; }

	public List<EENEMY_TYPE> AttackEnemiesType { get; protected set; }

	public bool ForceAttackHero { get; set; }

	public bool IsSuccessor { get; set; }

	public bool BlockSmashes { get; set; }
	//EFAMILY_PAIR END

	public Vector3 SpawnPosition { get; set; }

	public Vector3 StartPosition { get; set; }

	public float StartDelay { get; set; }

	public Vector2 RunDirection { get; set; }

	public float RunSpeed { get; set; }

	public Vector2 RunVector { get; set; }

	public float ExtraSpeed { get; set; }

	public float NextEnemySpeed { get; set; }

	public bool HasMovementSound { get; set; }

	public int ChanceSplashScreen { get; set; }

	public float CheckSplashScreenInterval { get; set; }

	public float MinTimeSplashScreen { get; set; }

	public float MaxTimeSplashScreen { get; set; }

	public bool CanOpenMouth { get; set; }

	public int ChanceInvisible { get; set; }

	public float CheckInvisibleInterval { get; set; }

	public float MinTimeInvisible { get; set; }

	public float MaxTimeInvisible { get; set; }

	public EnemyBehaviorsData(Enemy enemy)
	{
		_enemy = enemy;
		WaypointBehaviors = new List<List<EENEMY_BEHAVIOR>>();
		Behaviors = new Dictionary<EENEMY_BEHAVIOR, EnemyBehavior>();
		BehaviorsList = new List<EnemyBehavior>();
		ActiveBehaviors = new List<EnemyBehavior>();
		NextEnemies = new List<Enemy>();
		AttackEnemiesType = new List<EENEMY_TYPE>();
	}

	public void ResetData()
	{
		// Each running behaviour is reset while it is still referenced, and the lists are emptied
		// only afterwards.
		for (int i = 0; i < ActiveBehaviors.Count; i++)
		{
			ActiveBehaviors[i].Reset();
		}

		ActiveBehaviors.Clear();
		Behaviors.Clear();
		BehaviorsList.Clear();
		NextEnemies.Clear();

		RunDirection = new Vector2(0f, 0f);
		RunVector = new Vector2(0f, 0f);
		RunSpeed = 0f;
		ExtraSpeed = 0f;
		CanOpenMouth = false;
		IgnoreExitCollider = false;

		InsideBossAttack = false;
		InsideBoss = false;
		IsSuccessor = false;
		IsFlashOn = false;

		BlockSmashes = false;
	}

	public void ResetBehaviors(bool allWaypoints, int waypointIndex = 0)
	{
		if (allWaypoints)
		{
			WaypointBehaviors.Clear();

			// One list is added per waypoint even when its stack is null, so WaypointBehaviors[i]
			// always lines up with Waypoints[i].
			for (int i = 0; i < _enemy.WavePath.Waypoints.Count; i++)
			{
				WaypointBehaviors.Add(new List<EENEMY_BEHAVIOR>());

				if (_enemy.WavePath.Waypoints[i].EnemyBehaviorsStack == null) continue;

				for (int j = 0; j < _enemy.WavePath.Waypoints[i].EnemyBehaviorsStack.Count; j++)
				{
					// Values are copied into new lists, so removing entries here leaves the path's
					// own stacks untouched.
					WaypointBehaviors[i].Add(_enemy.WavePath.Waypoints[i].EnemyBehaviorsStack[j]);
				}
			}
		}
		else
		{
			// Expects the full rebuild to have run already; a null stack leaves the list empty.
			WaypointBehaviors[waypointIndex].Clear();
			if (_enemy.WavePath.Waypoints[waypointIndex].EnemyBehaviorsStack == null) return;

			for (int i = 0; i < _enemy.WavePath.Waypoints[waypointIndex].EnemyBehaviorsStack.Count; i++)
			{
				WaypointBehaviors[waypointIndex].Add(_enemy.WavePath.Waypoints[waypointIndex].EnemyBehaviorsStack[i]);
			}
		}
	}

	public void SetWalkData(Vector2 runDirection, float runSpeed)
	{
		RunDirection = runDirection;
		RunSpeed = runSpeed;
		// Example: direction (3, 4) and speed 2 give RunVector (1.2, 1.6). A zero direction
		// normalizes to zero, so RunVector stays zero.
		RunVector = runDirection.normalized * runSpeed;
	}

	public void SetSplashScreenData(float minTimeSplashScreen, float maxTimeSplashScreen, int chanceSplashScreen,
		float checkSplashScreenInterval)
	{
		MinTimeSplashScreen = minTimeSplashScreen;
		MaxTimeSplashScreen = maxTimeSplashScreen;
		ChanceSplashScreen = chanceSplashScreen;
		CheckSplashScreenInterval = checkSplashScreenInterval;
	}

	public void SetInvisibilityBehaviour(float minTimeInvisible, float maxTimeInvisible, int chanceInvisible,
		float checkInvisibleInterval)
	{
		MinTimeInvisible = minTimeInvisible;
		MaxTimeInvisible = maxTimeInvisible;
		ChanceInvisible = chanceInvisible;
		CheckInvisibleInterval = checkInvisibleInterval;
	}

	public void ToggleFlash(EFLASH_STATE flashState)
	{
		// Any other flash state is ignored and leaves both the colour and IsFlashOn unchanged.
		switch (flashState)
		{
			case EFLASH_STATE.ON:
				_enemy.Sprite.color = EnemyData.FLASH_COLOR[_enemy.EnemyType];
				IsFlashOn = true;
				break;
			case EFLASH_STATE.OFF:
				_enemy.Sprite.color = _ORIGINAL_COLOR;
				IsFlashOn = false;
				break;
		}
	}

	//EFAMILY_PAIR START
	public bool IsEvolvingPossible(Animal targetAnimal)
	{
		// Any one of these conditions blocks evolution: the animal is being abducted, CanEvolve is
		// false, or DoNotEvolve is set. It is also blocked for a normal-family enemy on a level
		// other than 0 that is below its evolved type's intro level; for example, level 3 with
		// intro level 5 gives false. Being in the hero attack area blocks it, and so does failing
		// the joint check of state, EAT_ANIMAL presence and eat area. The ContainsKey tests run
		// before each cast, so the casts only ever see entries that exist.
		if (targetAnimal.IsAbductionTarget ||
			!_enemy.CanEvolve() ||
			DoNotEvolve ||
			(EnemyData.FAMILY_TYPE[_enemy.EnemyType] == EENEMY_FAMILY_TYPE.WALKER && PlayerData.CurrentLevel != 0 &&
			 PlayerData.CurrentLevel < WalkerEnemy.WALKER_ENEMY_INTRO_LEVEL[EnemyData.EVOLUTION_ENEMY_TYPE[_enemy.EnemyType]]) ||
			(Behaviors.ContainsKey(EENEMY_BEHAVIOR.TARGET_HERO) && ((TargetHeroBehavior) Behaviors[EENEMY_BEHAVIOR.TARGET_HERO]).InAttackHeroArea()) ||
			!(_enemy.CurrentState.IsEvolvingPossible() && Behaviors.ContainsKey(EENEMY_BEHAVIOR.EAT_ANIMAL) && ((EatAnimalBehavior)Behaviors[EENEMY_BEHAVIOR.EAT_ANIMAL]).InEatAnimalArea()))
		{
			return false;
		}

		var availableForEvolving = true;
		// Every running behaviour must also agree, so one GrowBehavior, or an active
		// EatAnimalBehavior, is enough to refuse.
		for (var i = 0; i < ActiveBehaviors.Count; i++)
		{
			if (ActiveBehaviors[i].IsEvolvingPossible()) continue;

			availableForEvolving = false;
			break;
		}

		return availableForEvolving;
	}
	//EFAMILY_PAIR END
}
