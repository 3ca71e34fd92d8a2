/*
 * Blue is a walker enemy with two lives, a movement sound and a 0.55 shadow. Its static factory
 * loads the prefab from Resources once, keeps it in the pool map as a template, and clones it for
 * each spawn. Before spawning it registers an eat-animal behavior. It adds its own sounds on
 * splash and appear. When it spawns successors, it replaces the first one's type with the first
 * entry of its devolution list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Blue : WalkerEnemy
{
	//------------------------------------------ Methods		-----------------------------------------------

	#region MonoBehavior
	private void Awake()
	{
		base.Awake();
		EnemyType = EENEMY_TYPE.BLUE;
		BehaviorsData.HasMovementSound = true;
		OriginalLife = 2;
		ShadowSize = 0.55f;
		// Applied after ShadowSize is set, so the shadow starts at the full 0.55 size.
		shadow.transform.localScale =  new Vector3(ShadowSize, ShadowSize, 1.0f);
	}
	#endregion
	#region Public
	public static Blue CreateNewInstance()
	{
		// Builds the template, which keeps IsClone false; GetNewInstance stores it and clones it.
		GameObject enemyPrefab = Resources.Load("RuntimePrefabs/Enemies/BlueEnemy", typeof( GameObject ) ) as GameObject;
		Blue newInstance = Instantiate(enemyPrefab).GetComponent<Blue>();
		newInstance.transform.position = new Vector2( 20.0f, 5.0f );
		newInstance.IsClone = false;
		return newInstance;
	}

	public static Blue GetNewInstance()
	{
		Blue newInstance = null;
		// Reuses the stored template only when its key exists and the value is non-null; otherwise
		// a new template overwrites the entry through the indexer.
		if (PoolManager.Instance.EnemyPrefabsList.ContainsKey(EENEMY_TYPE.BLUE) && PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BLUE] != null)
			newInstance = Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BLUE]) as Blue;
		if (newInstance == null) {
			PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BLUE] = CreateNewInstance();
			newInstance = Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BLUE]) as Blue;
		}
		// Only clones are marked as clones; the stored template stays unmarked.
		newInstance.IsClone = true;
		newInstance.gameObject.SetActive( true );
		return newInstance;
	}

	public override void PopulatePool()
	{
		base.PopulatePool();
		// On top of the base pooling, fills the pool with 20 PURPLE enemies.
		PoolManager.Instance.PopulateEnemyPool( EENEMY_TYPE.PURPLE, 20 );
	}

	public override void Spawn(Vector3 position, bool forced, EENEMY_BEHAVIOR startBehavior, float startScale)
	{
		// Registered before base.Spawn runs, so the behavior is already present during spawning.
		AddBehavior(EENEMY_BEHAVIOR.EAT_ANIMAL);
		base.Spawn( position, forced, startBehavior, startScale );
	}
	#endregion
	#region Private
	protected override void SplashScreen()
	{
		base.SplashScreen();
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_BLUE_MOUTH, ESOUND_TYPE.FX);
	}
	
	protected override void AppearSound()
	{
		base.AppearSound();
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_BLUE_APPEAR, ESOUND_TYPE.FX);
	}

	protected override List< EnemySpawn > GetNextEnemies( bool forceNextSpawn )
	{
		List< EnemySpawn > nexEnemyTypeAndColor = base.GetNextEnemies( forceNextSpawn );
		// Only index 0 is rewritten, so the base list must hold at least one entry. For example, a
		// single spawn becomes DEVOLUTION_ENEMY_TYPES[BLUE][0].
		nexEnemyTypeAndColor[0].EnemyType = EnemyData.DEVOLUTION_ENEMY_TYPES[EENEMY_TYPE.BLUE][0];
		return nexEnemyTypeAndColor;
	}
	#endregion
}
