/*
 * Defines a three-life walker enemy that, when smashed, may split into three one-life enemies of
 * its first devolution type instead of taking the normal smash path. Instances are cloned from a
 * template that is loaded from Resources on first request and kept in the pool manager's prefab
 * table under the green type. The template is flagged as not a clone and parked at a fixed
 * position, while every returned copy is flagged as a clone and activated. Pool setup also fills
 * the purple and blue pools, and each spawn adds an eat-animal behavior before the base spawn
 * runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Green : WalkerEnemy
{
	private void Awake()
	{
		// The base Awake runs first, so the type, life, shadow and sound values below are applied
		// after the base setup; the shadow is scaled by ShadowSize in x and y, with z kept at 1.
		base.Awake();
		EnemyType = EENEMY_TYPE.GREEN;
		BehaviorsData.HasMovementSound = true;
		OriginalLife = 3;
		ShadowSize = 0.7f;
		shadow.transform.localScale = new Vector3(ShadowSize, ShadowSize, 1f);
	}

	public static Green CreateNewInstance()
	{
		// Builds the template rather than a pooled enemy, so IsClone is false and it sits at the
		// fixed position (20, 10).
		GameObject enemyPrefab = Resources.Load("RuntimePrefabs/Enemies/GreenEnemy", typeof(GameObject)) as GameObject;
		Green newInstance = UnityEngine.Object.Instantiate(enemyPrefab).GetComponent<Green>();
		newInstance.transform.position = new Vector2(20f, 10f);
		newInstance.IsClone = false;
		return newInstance;
	}

	public static Green GetNewInstance()
	{
		// Clones the stored template when one exists; otherwise the template is created,
		// registered under GREEN and then cloned. Add is only reached when the key is missing, so
		// it never meets a duplicate key.
		Green green = PoolManager.Instance.EnemyPrefabsList.ContainsKey(EENEMY_TYPE.GREEN) ? (Green)UnityEngine.Object.Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.GREEN]) : null;
		if (green == null)
		{
			PoolManager.Instance.EnemyPrefabsList.Add(EENEMY_TYPE.GREEN, CreateNewInstance());
			green = (Green)UnityEngine.Object.Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.GREEN]);
		}
		green.IsClone = true;
		green.gameObject.SetActive(true);
		return green;
	}

	public override void PopulatePool()
	{
		// After the base pool is filled, the purple and blue pools are also filled at default
		// capacity.
		base.PopulatePool();
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.PURPLE, PoolManager.ENEMY_DEFAULT_POOL_CAPACITY);
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.BLUE, PoolManager.ENEMY_DEFAULT_POOL_CAPACITY);
	}

	public override void Spawn(Vector3 position, bool forced, EENEMY_BEHAVIOR startBehavior, float startScale)
	{
		// The eat-animal behavior is added before the base spawn, so it is already present when
		// the base spawn runs.
		AddBehavior(EENEMY_BEHAVIOR.EAT_ANIMAL);
		base.Spawn(position, forced, startBehavior, startScale);
	}

	public override void Smash()
	{
		// Splits only when a roll in 0..99 is below EnemySplitChance and attack power is exactly
		// 1; with a chance of 25, rolls 0 to 24 split, about one smash in four. Every other case
		// takes the base smash.
		if (UnityEngine.Random.Range(0, 100) < BehaviorsData.EnemySplitChance && GameManager.Instance.AttackPower == 1)
		{
			// (-y, x) and (y, -x) are the left and right perpendiculars of the run direction; a
			// run direction of (1, 0) gives (0, 1) and (0, -1), so the side spawns start 1.5 units
			// either side of the current position.
			Vector2 leftNormal = new Vector2(0f - BehaviorsData.RunDirection.y, BehaviorsData.RunDirection.x);
			Vector3 position = CachedTransform.position;
			Vector2 leftPoint = new Vector2(position.x, position.y) + leftNormal.normalized * 1.5f;
			// The start point copies its y into z, and the displacement drops z so the path offset
			// stays in the x-y plane.
			Vector3 leftStart = new Vector3(leftPoint.x, leftPoint.y, leftPoint.y);
			Vector3 leftDisplacement = leftStart - position;
			leftDisplacement = new Vector3(leftDisplacement.x, leftDisplacement.y, 0f);
			Vector2 rightNormal = new Vector2(BehaviorsData.RunDirection.y, 0f - BehaviorsData.RunDirection.x);
			Vector3 rightOrigin = CachedTransform.position;
			Vector2 rightPoint = new Vector2(rightOrigin.x, rightOrigin.y) + rightNormal.normalized * 1.5f;
			Vector3 rightStart = new Vector3(rightPoint.x, rightPoint.y, rightPoint.y);
			Vector3 rightDisplacement = rightStart - rightOrigin;
			rightDisplacement = new Vector3(rightDisplacement.x, rightDisplacement.y, 0f);
			// The base version is called directly, bypassing the override that picks a type by
			// remaining lives; the left and right spawns are copies of the first entry, so all
			// three start from the same fields.
			List<EnemySpawn> nextEnemies = base.GetNextEnemies(false);
			EnemySpawn centerSpawn = nextEnemies[0];
			EnemySpawn leftSpawn = new EnemySpawn(nextEnemies[0]);
			EnemySpawn rightSpawn = new EnemySpawn(nextEnemies[0]);
			centerSpawn.EnemyType = EnemyData.DEVOLUTION_ENEMY_TYPES[EENEMY_TYPE.GREEN][0];
			leftSpawn.EnemyType = EnemyData.DEVOLUTION_ENEMY_TYPES[EENEMY_TYPE.GREEN][0];
			rightSpawn.EnemyType = EnemyData.DEVOLUTION_ENEMY_TYPES[EENEMY_TYPE.GREEN][0];
			centerSpawn.Life = 1;
			leftSpawn.Life = 1;
			rightSpawn.Life = 1;
			centerSpawn.SpawnPosition = CachedTransform.position;
			leftSpawn.SpawnPosition = CachedTransform.position;
			rightSpawn.SpawnPosition = CachedTransform.position;
			// Only the center spawn inherits the forced flag, and only it is marked as a split
			// enemy with a green parent; the side spawns are always unforced.
			centerSpawn.IsForcedSpawn = _wasForcedSpawned;
			leftSpawn.IsForcedSpawn = false;
			rightSpawn.IsForcedSpawn = false;
			centerSpawn.IsSplitEnemy = true;
			centerSpawn.ParentType = EENEMY_TYPE.GREEN;
			centerSpawn.StartBehavior = EENEMY_BEHAVIOR.GROW;
			leftSpawn.StartBehavior = EENEMY_BEHAVIOR.SLIDE_GROW;
			rightSpawn.StartBehavior = EENEMY_BEHAVIOR.SLIDE_GROW;
			centerSpawn.StartPosition = base.transform.position;
			leftSpawn.StartPosition = leftStart;
			rightSpawn.StartPosition = rightStart;
			// Start delays are staggered at 0, 0.1 and 0.2 seconds for center, left and right.
			centerSpawn.StartDelay = 0f;
			leftSpawn.StartDelay = 0.1f;
			rightSpawn.StartDelay = 0.2f;
			centerSpawn.RunDirection = BehaviorsData.RunDirection;
			leftSpawn.RunDirection = BehaviorsData.RunDirection;
			rightSpawn.RunDirection = BehaviorsData.RunDirection;
			centerSpawn.RunSpeed = BehaviorsData.RunSpeed;
			leftSpawn.RunSpeed = BehaviorsData.RunSpeed;
			rightSpawn.RunSpeed = BehaviorsData.RunSpeed;
			// Path offsets apply only when this enemy follows a wave path: the center keeps a zero
			// offset, and only the two side paths are recomputed with theirs.
			if (WavePath != null)
			{
				centerSpawn.WavePath.PathDisplacement = Vector3.zero;
				leftSpawn.WavePath.PathDisplacement = leftDisplacement;
				rightSpawn.WavePath.PathDisplacement = rightDisplacement;
				leftSpawn.WavePath.UpdatePath();
				rightSpawn.WavePath.UpdatePath();
			}
			// The spawned enemies are appended in the order center, left, right.
			BehaviorsData.NextEnemies.Add(EnemyManager.Instance.SpawnEnemy(centerSpawn));
			BehaviorsData.NextEnemies.Add(EnemyManager.Instance.SpawnEnemy(leftSpawn));
			BehaviorsData.NextEnemies.Add(EnemyManager.Instance.SpawnEnemy(rightSpawn));
			// When forced, the center spawn's smashed list is reset; otherwise the first entry of
			// NextEnemies goes straight into the smashed state.
			if (_wasForcedSpawned)
			{
				centerSpawn.SmashedList = new List<SmashedEnemyData>();
			}
			else
			{
				BehaviorsData.NextEnemies[0].ChangeState(EENEMY_STATE.SMASHED);
			}
			// The green is reported dead with both flags false, after its replacements have been
			// spawned.
			EnemyManager.Instance.EnemyDied(this, false, false);
		}
		else
		{
			base.Smash();
		}
	}

	protected override List<EnemySpawn> GetNextEnemies(bool forceNextSpawn)
	{
		// The type is chosen by remaining lives: with 2 lives left, index 1 of the green
		// devolution list is used. RemainingLives must be between 1 and the list's length.
		List<EnemySpawn> nextEnemies = base.GetNextEnemies(forceNextSpawn);
		nextEnemies[0].EnemyType = EnemyData.DEVOLUTION_ENEMY_TYPES[EENEMY_TYPE.GREEN][RemainingLives - 1];
		return nextEnemies;
	}

	protected override void SplashScreen()
	{
		base.SplashScreen();
		// The base splash runs first, then the green mouth effect plays.
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_GREEN_MOUTH, ESOUND_TYPE.FX);
	}

	protected override void AppearSound()
	{
		base.AppearSound();
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_GREEN_APPEAR, ESOUND_TYPE.FX);
	}
}
