/*
 * Defines a four-life walker enemy that never evolves and has a full-size shadow. Instances are
 * cloned from a template that is registered in the pool manager's prefab table on first request.
 * Pool setup also fills the purple, blue and green pools, and the type of its next enemy comes
 * from the red devolution list, indexed by remaining lives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Red : WalkerEnemy
{
	private void Awake()
	{
		base.Awake();
		EnemyType = EENEMY_TYPE.RED;
		BehaviorsData.HasMovementSound = true;
		OriginalLife = 4;
		ShadowSize = 1f;
		shadow.transform.localScale = new Vector3(ShadowSize, ShadowSize, 1f);
	}

	public static Red CreateNewInstance()
	{
		GameObject enemyPrefab = Resources.Load("RuntimePrefabs/Enemies/RedEnemy", typeof(GameObject)) as GameObject;
		Red newInstance = UnityEngine.Object.Instantiate(enemyPrefab).GetComponent<Red>();
		newInstance.transform.position = new Vector2(20f, 15f);
		newInstance.IsClone = false;
		return newInstance;
	}

	public static Red GetNewInstance()
	{
		// When the table lacks a red entry, the template is created and registered first; every
		// returned copy is then flagged as a clone and activated.
		Red red = PoolManager.Instance.EnemyPrefabsList.ContainsKey(EENEMY_TYPE.RED) ? (Red)UnityEngine.Object.Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.RED]) : null;
		if (red == null)
		{
			PoolManager.Instance.EnemyPrefabsList.Add(EENEMY_TYPE.RED, CreateNewInstance());
			red = (Red)UnityEngine.Object.Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.RED]);
		}
		red.IsClone = true;
		red.gameObject.SetActive(true);
		return red;
	}

	public override void PopulatePool()
	{
		base.PopulatePool();
		// After its own pool, the purple, blue and green pools are filled at default capacity.
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.PURPLE, PoolManager.ENEMY_DEFAULT_POOL_CAPACITY);
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.BLUE, PoolManager.ENEMY_DEFAULT_POOL_CAPACITY);
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.GREEN, PoolManager.ENEMY_DEFAULT_POOL_CAPACITY);
	}

	public override bool CanEvolve()
	{
		// Refuses evolution whatever state this enemy is in.
		return false;
	}

	protected override void SplashScreen()
	{
		base.SplashScreen();
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_RED_MOUTH, ESOUND_TYPE.FX);
	}

	protected override void AppearSound()
	{
		base.AppearSound();
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_RED_APPEAR, ESOUND_TYPE.FX);
	}

	protected override List<EnemySpawn> GetNextEnemies(bool forceNextSpawn)
	{
		List<EnemySpawn> nextEnemies = base.GetNextEnemies(forceNextSpawn);
		// With 3 lives left, index 2 of the red devolution list is used; RemainingLives must be
		// between 1 and the list's length.
		nextEnemies[0].EnemyType = EnemyData.DEVOLUTION_ENEMY_TYPES[EENEMY_TYPE.RED][RemainingLives - 1];
		return nextEnemies;
	}
}
