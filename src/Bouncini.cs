/*
 * Bouncini is a one-life bouncer with a 0.24 bounce duration and a 0.5 shadow, and no movement
 * sound. Its static factory keeps one Resources-loaded template in the pool map and clones it for
 * each request. It adds a worm-head-jump clip to the BouncerEnemy animations and its own appear
 * sound.
 */
using UnityEngine;

public class Bouncini : BouncerEnemy
{
	//------------------------------------------ Constants	-----------------------------------------------

	private const string 	_WORM_HEAD_JUMP_ANIMATION	= "WormHeadJump";
	private const float	_BOUNCE_DURATION	= 0.24f;
	private const float	_SHADOW_SIZE	= 0.5f;

	//------------------------------------------ Methods		-----------------------------------------------

	#region MonoBehavior
	private void Awake()
	{
		base.Awake();
		EnemyType = EENEMY_TYPE.BOUNCINI;
		BounceDuration = _BOUNCE_DURATION;
		BehaviorsData.HasMovementSound = false;
		OriginalLife = 1;
		ShadowSize = _SHADOW_SIZE;
		shadow.transform.localScale =  new Vector3(ShadowSize, ShadowSize, 1.0f);
	}
	#endregion
	#region Public
	public static Bouncini CreateNewInstance()
	{
		GameObject enemyPrefab = Resources.Load("RuntimePrefabs/Enemies/BounciniEnemy", typeof( GameObject ) ) as GameObject;
		Bouncini newInstance = Instantiate(enemyPrefab).GetComponent<Bouncini>();
		newInstance.transform.position = new Vector2( 20.0f, 0.0f );
		newInstance.IsClone = false;
		return newInstance;
	}

	public static Bouncini GetNewInstance()
	{
		// A clone is made only if a template is registered under BOUNCINI; otherwise the branch
		// below creates one.
		Bouncini newInstance = PoolManager.Instance.EnemyPrefabsList.ContainsKey(EENEMY_TYPE.BOUNCINI) ? Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BOUNCINI]) as Bouncini : null;
		if (newInstance == null) {
			// The new template keeps IsClone false; only the instance returned by the next line is
			// marked as a clone.
			PoolManager.Instance.EnemyPrefabsList.Add(EENEMY_TYPE.BOUNCINI, CreateNewInstance());
			newInstance = Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BOUNCINI]) as Bouncini;
		}
		newInstance.IsClone = true;
		newInstance.gameObject.SetActive( true );
		return newInstance;
	}
	#endregion
	#region Private
	protected override void AppearSound()
	{
		base.AppearSound();
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_APPEAR_BOUNCINI, ESOUND_TYPE.FX);
	}

	public override void PlayAnimation(EENEMY_ANIMATIONS anim)
	{
		// Clear the callback everytime we play an animation
		_animator.AnimationCompleted = null;
		switch (anim) {
		case EENEMY_ANIMATIONS.WORM_HEAD_JUMP:
			// WORM_HEAD_JUMP is the only clip added here; all others go to BouncerEnemy.
			WormHeadJumpAnimation();
			break;
		default:
			base.PlayAnimation(anim);
			break;
		}
	}

	private void WormHeadJumpAnimation()
	{
		// No completion callback is set, so nothing runs when this clip ends.
		shadow.SetActive(true);
		_animator.Play(_WORM_HEAD_JUMP_ANIMATION);
	}
	#endregion
}
