/*
 * GoldenBouncini matches Bouncini: one life, 0.24 bounce duration, 0.5 shadow, no movement sound,
 * and the same appear sound. It differs in its prefab and pool key. Killing it gives no score and
 * no coins, and it is kept out of combos.
 */
using UnityEngine;

public class GoldenBouncini : BouncerEnemy
{
	//------------------------------------------ Constants	-----------------------------------------------
	
	private const float	_BOUNCE_DURATION	= 0.24f;
	private const float	_SHADOW_SIZE	= 0.5f;
	
	//------------------------------------------ Methods		-----------------------------------------------
	
	#region MonoBehavior
	private void Awake()
	{
		base.Awake();
		EnemyType = EENEMY_TYPE.GOLDEN_BOUNCINI;
		// Stored in BouncerEnemy.BounceDuration.
		BounceDuration = _BOUNCE_DURATION;
		BehaviorsData.HasMovementSound = false;
		OriginalLife = 1;
		ShadowSize = _SHADOW_SIZE;
		shadow.transform.localScale =  new Vector3(ShadowSize, ShadowSize, 1.0f);
	}
	#endregion
	#region Public
	public static GoldenBouncini CreateNewInstance()
	{
		GameObject enemyPrefab = Resources.Load("RuntimePrefabs/Enemies/GoldenBounciniEnemy", typeof( GameObject ) ) as GameObject;
		GoldenBouncini newInstance = Instantiate(enemyPrefab).GetComponent<GoldenBouncini>();
		newInstance.transform.position = new Vector2( 20.0f, 0.0f );
		newInstance.IsClone = false;
		return newInstance;
	}
	
	public static GoldenBouncini GetNewInstance()
	{
		// A template is cloned only if one is registered under GOLDEN_BOUNCINI; otherwise one is
		// created, stored, and then cloned.
		GoldenBouncini newInstance = PoolManager.Instance.EnemyPrefabsList.ContainsKey(EENEMY_TYPE.GOLDEN_BOUNCINI) ? Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.GOLDEN_BOUNCINI]) as GoldenBouncini : null;
		if (newInstance == null) {
			PoolManager.Instance.EnemyPrefabsList.Add(EENEMY_TYPE.GOLDEN_BOUNCINI, CreateNewInstance());
			newInstance = Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.GOLDEN_BOUNCINI]) as GoldenBouncini;
		}
		newInstance.IsClone = true;
		newInstance.gameObject.SetActive( true );
		return newInstance;
	}

	/// <summary>
	/// Its kill never adds to the score.
	/// </summary>
	public override bool KillIncreaseScore()
	{
		return false;
	}
	
	/// <summary>
	/// Its kill never awards coins.
	/// </summary>
	public override bool KillGivesGoins()
	{
		return false;
	}
	
	/// <summary>
	/// It is never included in combos.
	/// </summary>
	public override bool CanAppearInCombo()
	{
		return false;
	}
	#endregion
	#region Private
	protected override void AppearSound()
	{
		base.AppearSound();
		// It uses the Bouncini appear sound.
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_APPEAR_BOUNCINI, ESOUND_TYPE.FX);
	}
	#endregion
}
