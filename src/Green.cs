using System;
using System.Collections.Generic;
using UnityEngine;

public class Green : WalkerEnemy
{
	private void Awake()
	{
		base.Awake();
		EnemyType = EENEMY_TYPE.GREEN;
		BehaviorsData.HasMovementSound = true;
		OriginalLife = 3;
		ShadowSize = 0.7f;
		shadow.transform.localScale = new Vector3(ShadowSize, ShadowSize, 1f);
	}

	public static Green CreateNewInstance()
	{
		GameObject gameObject = Resources.Load("RuntimePrefabs/Enemies/GreenEnemy", typeof(GameObject)) as GameObject;
		Green component = UnityEngine.Object.Instantiate(gameObject).GetComponent<Green>();
		component.transform.position = new Vector2(20f, 10f);
		component.IsClone = false;
		return component;
	}

	public static Green GetNewInstance()
	{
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
		base.PopulatePool();
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.PURPLE, 20);
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.BLUE, 20);
	}

	public override void Spawn(Vector3 position, bool forced, EENEMY_BEHAVIOR startBehavior, float startScale)
	{
		AddBehavior(EENEMY_BEHAVIOR.EAT_ANIMAL);
		base.Spawn(position, forced, startBehavior, startScale);
	}

	public override void Smash()
	{
		if (UnityEngine.Random.Range(0, 100) < BehaviorsData.EnemySplitChance && GameManager.Instance.AttackPower == 1)
		{
			Vector2 vector = new Vector2(0f - BehaviorsData.RunDirection.y, BehaviorsData.RunDirection.x);
			Vector3 position = CachedTransform.position;
			Vector2 vector2 = new Vector2(position.x, position.y) + vector.normalized * 1.5f;
			Vector3 vector3 = new Vector3(vector2.x, vector2.y, vector2.y);
			Vector3 vector4 = vector3 - position;
			vector4 = new Vector3(vector4.x, vector4.y, 0f);
			Vector2 vector5 = new Vector2(BehaviorsData.RunDirection.y, 0f - BehaviorsData.RunDirection.x);
			Vector3 position2 = CachedTransform.position;
			Vector2 vector6 = new Vector2(position2.x, position2.y) + vector5.normalized * 1.5f;
			Vector3 vector7 = new Vector3(vector6.x, vector6.y, vector6.y);
			Vector3 vector8 = vector7 - position2;
			vector8 = new Vector3(vector8.x, vector8.y, 0f);
			List<EnemySpawn> nextEnemies = base.GetNextEnemies(false);
			EnemySpawn enemySpawn = nextEnemies[0];
			EnemySpawn enemySpawn2 = new EnemySpawn(nextEnemies[0]);
			EnemySpawn enemySpawn3 = new EnemySpawn(nextEnemies[0]);
			enemySpawn.EnemyType = EnemyData.DEVOLUTION_ENEMY_TYPES[EENEMY_TYPE.GREEN][0];
			enemySpawn2.EnemyType = EnemyData.DEVOLUTION_ENEMY_TYPES[EENEMY_TYPE.GREEN][0];
			enemySpawn3.EnemyType = EnemyData.DEVOLUTION_ENEMY_TYPES[EENEMY_TYPE.GREEN][0];
			enemySpawn.Life = 1;
			enemySpawn2.Life = 1;
			enemySpawn3.Life = 1;
			enemySpawn.SpawnPosition = CachedTransform.position;
			enemySpawn2.SpawnPosition = CachedTransform.position;
			enemySpawn3.SpawnPosition = CachedTransform.position;
			enemySpawn.IsForcedSpawn = _wasForcedSpawned;
			enemySpawn2.IsForcedSpawn = false;
			enemySpawn3.IsForcedSpawn = false;
			enemySpawn.IsSplitEnemy = true;
			enemySpawn.ParentType = EENEMY_TYPE.GREEN;
			enemySpawn.StartBehavior = EENEMY_BEHAVIOR.GROW;
			enemySpawn2.StartBehavior = EENEMY_BEHAVIOR.SLIDE_GROW;
			enemySpawn3.StartBehavior = EENEMY_BEHAVIOR.SLIDE_GROW;
			enemySpawn.StartPosition = base.transform.position;
			enemySpawn2.StartPosition = vector3;
			enemySpawn3.StartPosition = vector7;
			enemySpawn.StartDelay = 0f;
			enemySpawn2.StartDelay = 0.1f;
			enemySpawn3.StartDelay = 0.2f;
			enemySpawn.RunDirection = BehaviorsData.RunDirection;
			enemySpawn2.RunDirection = BehaviorsData.RunDirection;
			enemySpawn3.RunDirection = BehaviorsData.RunDirection;
			enemySpawn.RunSpeed = BehaviorsData.RunSpeed;
			enemySpawn2.RunSpeed = BehaviorsData.RunSpeed;
			enemySpawn3.RunSpeed = BehaviorsData.RunSpeed;
			if (WavePath != null)
			{
				enemySpawn.WavePath.PathDisplacement = Vector3.zero;
				enemySpawn2.WavePath.PathDisplacement = vector4;
				enemySpawn3.WavePath.PathDisplacement = vector8;
				enemySpawn2.WavePath.UpdatePath();
				enemySpawn3.WavePath.UpdatePath();
			}
			BehaviorsData.NextEnemies.Add(EnemyManager.Instance.SpawnEnemy(enemySpawn));
			BehaviorsData.NextEnemies.Add(EnemyManager.Instance.SpawnEnemy(enemySpawn2));
			BehaviorsData.NextEnemies.Add(EnemyManager.Instance.SpawnEnemy(enemySpawn3));
			if (_wasForcedSpawned)
			{
				enemySpawn.SmashedList = new List<SmashedEnemyData>();
			}
			else
			{
				BehaviorsData.NextEnemies[0].ChangeState(EENEMY_STATE.SMASHED);
			}
			EnemyManager.Instance.EnemyDied(this, false, false);
		}
		else
		{
			base.Smash();
		}
	}

	protected override List<EnemySpawn> GetNextEnemies(bool forceNextSpawn)
	{
		List<EnemySpawn> nextEnemies = base.GetNextEnemies(forceNextSpawn);
		nextEnemies[0].EnemyType = EnemyData.DEVOLUTION_ENEMY_TYPES[EENEMY_TYPE.GREEN][RemainingLives - 1];
		return nextEnemies;
	}

	protected override void SplashScreen()
	{
		base.SplashScreen();
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_GREEN_MOUTH, ESOUND_TYPE.FX);
	}

	protected override void AppearSound()
	{
		base.AppearSound();
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_GREEN_APPEAR, ESOUND_TYPE.FX);
	}
}
