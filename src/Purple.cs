/*
 * Defines a one-life walker enemy with a 0.5 shadow and its own mouth and appear sounds. Instances
 * are cloned from a template that is loaded from Resources on first request and stored in the pool
 * manager's prefab table under the purple type. Each spawn adds an eat-animal behavior before the
 * base spawn runs.
 */
using UnityEngine;

public class Purple : WalkerEnemy
{
	private void Awake()
	{
		base.Awake();
		EnemyType = EENEMY_TYPE.PURPLE;
		BehaviorsData.HasMovementSound = true;
		OriginalLife = 1;
		ShadowSize = 0.5f;
		shadow.transform.localScale = new Vector3(ShadowSize, ShadowSize, 1f);
	}

	public static Purple CreateNewInstance()
	{
		GameObject enemyPrefab = Resources.Load("RuntimePrefabs/Enemies/PurpleEnemy", typeof(GameObject)) as GameObject;
		Purple newInstance = UnityEngine.Object.Instantiate(enemyPrefab).GetComponent<Purple>();
		// The template is flagged as not a clone and parked at (20, 0).
		newInstance.transform.position = new Vector2(20f, 0f);
		newInstance.IsClone = false;
		return newInstance;
	}

	public static Purple GetNewInstance()
	{
		// The template is created and registered only when the table lacks a purple entry; every
		// call then returns an activated copy flagged as a clone.
		Purple purple = PoolManager.Instance.EnemyPrefabsList.ContainsKey(EENEMY_TYPE.PURPLE) ? (Purple)Object.Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.PURPLE]) : null;
		if (purple == null)
		{
			PoolManager.Instance.EnemyPrefabsList.Add(EENEMY_TYPE.PURPLE, CreateNewInstance());
			purple = (Purple)Object.Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.PURPLE]);
		}
		purple.IsClone = true;
		purple.gameObject.SetActive(true);
		return purple;
	}
    public override void Spawn(Vector3 position, bool forced, EENEMY_BEHAVIOR startBehavior, float startScale)
    {
        // The behavior is added before the base spawn, so it is present when the base spawn runs.
        AddBehavior(EENEMY_BEHAVIOR.EAT_ANIMAL);
        base.Spawn(position, forced, startBehavior, startScale);
    }
	protected override void SplashScreen()
	{
		base.SplashScreen();
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_PURPLE_MOUTH, ESOUND_TYPE.FX);
	}

	protected override void AppearSound()
	{
		base.AppearSound();
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_PURPLE_APPEAR, ESOUND_TYPE.FX);
	}
}
