/*
 * Drives an enemy that moves by hopping animations. On spawn it registers behaviors whose START
 * and STOP callbacks switch the enemy's state. CheckBehaviors picks the next behavior from the
 * current waypoint's pending list, and falls back to path bouncing or free bouncing. Animation
 * frame events shrink and restore the shadow and set the bounce flags. A finished attack reports
 * the hit on the hero and deactivates the enemy. A split spawns at most one successor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BouncerEnemy : NormalEnemy
{
	//------------------------------------------ Constants	-----------------------------------------------

	public static readonly List< EENEMY_BEHAVIOR > BOUNCER_ENEMY_BEHAVIORS = new List< EENEMY_BEHAVIOR > { EENEMY_BEHAVIOR.STOP,
		EENEMY_BEHAVIOR.UPDATE_SPEED, EENEMY_BEHAVIOR.LEAVE_PATH,
		EENEMY_BEHAVIOR.LOOP_WAYPOINTS, EENEMY_BEHAVIOR.BOUNCE_PATH,
		EENEMY_BEHAVIOR.JUMP_INTO_HOLE, EENEMY_BEHAVIOR.JUMP_FROM_HOLE,
		EENEMY_BEHAVIOR.BOUNCE_ATTACK_HERO };
	private const string	_BOUNCE_ANIMATION	= "Bounce";
	private const string	_BOUNCE_ATTACK_ANIMATION	= "BounceAttack";
	private const string	_JUMP_INTO_HOLE_ANIMATION	= "JumpIntoHole";

	//------------------------------------------ Fields		-----------------------------------------------

	private Transform _shadowTransform;

	//------------------------------------------ Methods		-----------------------------------------------

	#region MonoBehaviour
	protected void Awake()
	{
		base.Awake();
		// Cached after base.Awake so UpdateHeight can rescale the shadow on each frame event
		// without looking it up.
		_shadowTransform = shadow.transform;
	}
	#endregion
	#region Public
	public override void Reset()
	{
		base.Reset();
		// Clears the bounce flag so a reset instance does not carry it over.
		IsBouncing = false;
	}
	protected override void AddBehavior(EENEMY_BEHAVIOR newBehavior)
	{
		// Duplicates are ignored, so repeated Spawn calls keep the first behavior object. A type
		// with no case below is left unregistered.
		if (BehaviorsData.Behaviors.ContainsKey(newBehavior)) return;
		switch (newBehavior) {
		case EENEMY_BEHAVIOR.GROW:
			BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.GROW,
					new GrowBehavior (this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> {
					{ EENEMY_BEHAVIOR_TRIGGERS.STOP, () => {
			// When growing ends, a forced attack starts TARGET_HERO; otherwise the enemy goes
			// idle. Spawn registers TARGET_HERO, so the lookup succeeds.
			if (this.BehaviorsData.ForceAttackHero) this.BehaviorsData.Behaviors[ EENEMY_BEHAVIOR.TARGET_HERO ].Start();
			else this.ChangeState( EENEMY_STATE.IDLE);
			}}}));
			break;
		case EENEMY_BEHAVIOR.BOUNCE_PATH:
			BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.BOUNCE_PATH,
					new BouncePathBehavior (this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> {
					{ EENEMY_BEHAVIOR_TRIGGERS.START, () => { this.ChangeState (EENEMY_STATE.MOVE); }},
					{ EENEMY_BEHAVIOR_TRIGGERS.STOP, () => { this.ChangeState (EENEMY_STATE.IDLE); }}}));
			break;
		case EENEMY_BEHAVIOR.BOUNCE:
			BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.BOUNCE,
					new BounceBehavior (this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> {
					{ EENEMY_BEHAVIOR_TRIGGERS.START, () => { this.ChangeState (EENEMY_STATE.MOVE); }}}));
			break;
		case EENEMY_BEHAVIOR.STOP:
			BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.STOP,
					new StopBehavior (this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> {
					{ EENEMY_BEHAVIOR_TRIGGERS.START, () => { this.ChangeState (EENEMY_STATE.MOVE); }},
					{ EENEMY_BEHAVIOR_TRIGGERS.STOP, () => { this.ChangeState (EENEMY_STATE.IDLE); }}}));
			break;
		case EENEMY_BEHAVIOR.BOUNCE_ATTACK_HERO:
			BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.BOUNCE_ATTACK_HERO,
					new BounceAttackHeroBehavior (this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> {
					{ EENEMY_BEHAVIOR_TRIGGERS.START, () => { this.ChangeState (EENEMY_STATE.ATTACK); }}}));
			break;
		case EENEMY_BEHAVIOR.TARGET_HERO:
			// Starting stops an active BOUNCE and switches to MOVE. Stopping chains straight into
			// BOUNCE_ATTACK_HERO.
			BehaviorsData.Behaviors.Add( EENEMY_BEHAVIOR.TARGET_HERO,
					new TargetHeroBehavior( this,
						new Dictionary< EENEMY_BEHAVIOR_TRIGGERS, Action> {
							{ EENEMY_BEHAVIOR_TRIGGERS.START, () => { if (this.BehaviorsData.Behaviors[ EENEMY_BEHAVIOR.BOUNCE ].IsActive) this.BehaviorsData.Behaviors[ EENEMY_BEHAVIOR.BOUNCE ].Stop(); this.ChangeState( EENEMY_STATE.MOVE); }},
							{ EENEMY_BEHAVIOR_TRIGGERS.STOP, () => { this.BehaviorsData.Behaviors[ EENEMY_BEHAVIOR.BOUNCE_ATTACK_HERO ].Start(); }} }));
			break;
		}
	}

	protected override void CheckBehaviors()
	{
		// While the enemy is on a path, the pending behaviors of the next waypoint are tried in
		// order. Each one is removed as it is tried, so it is used at most once. The first
		// registered one whose CheckBehavior passes starts, and the method returns. For example,
		// with [STOP, LEAVE_PATH]: if STOP's check fails, and LEAVE_PATH is not registered, both
		// are removed and BOUNCE_PATH starts. With no path, or once the path is left, BOUNCE
		// starts.
		if (WavePath != null && !WavePath.HasLeftPath) {
			Waypoint waypoint = WavePath.Waypoints[ WavePath.NextWaypointIndex ];
			// A copy is iterated because the loop removes entries from the original list.
			List< EENEMY_BEHAVIOR > waypointBehaviors = new List< EENEMY_BEHAVIOR >(BehaviorsData.WaypointBehaviors[ WavePath.NextWaypointIndex ]);
			for ( int i = 0; i < waypointBehaviors.Count; ++i ) {
				EENEMY_BEHAVIOR newBehavior = waypointBehaviors[i];
				BehaviorsData.WaypointBehaviors[WavePath.NextWaypointIndex].Remove(newBehavior);
				if (BehaviorsData.Behaviors.ContainsKey(newBehavior) && BehaviorsData.Behaviors[newBehavior].CheckBehavior( waypoint )) {
					BehaviorsData.Behaviors[ newBehavior ].Start();
					return;
				}
			}
			BehaviorsData.Behaviors[EENEMY_BEHAVIOR.BOUNCE_PATH].Start();
		} else {
			BehaviorsData.Behaviors[EENEMY_BEHAVIOR.BOUNCE].Start();
		}
	}

	public override void Spawn(Vector3 position, bool forced, EENEMY_BEHAVIOR startBehavior, float startScale)
	{
		AddBehavior(EENEMY_BEHAVIOR.GROW);
		AddBehavior(EENEMY_BEHAVIOR.BOUNCE);
		AddBehavior(EENEMY_BEHAVIOR.BOUNCE_PATH);
		AddBehavior(EENEMY_BEHAVIOR.BOUNCE_ATTACK_HERO);
		AddBehavior(EENEMY_BEHAVIOR.JUMP_INTO_HOLE);
		AddBehavior(EENEMY_BEHAVIOR.WORM_HEAD_JUMP);
		AddBehavior(EENEMY_BEHAVIOR.STOP);
		AddBehavior(EENEMY_BEHAVIOR.TARGET_HERO);
		// Position is set before base.Spawn so the base logic sees the spawn point.
		CachedTransform.position = position;
		base.Spawn(position, forced, startBehavior, startScale);
		// Forced by behavior timeout.
		_wasForcedSpawned = forced;
		// Replaces whatever state base.Spawn set.
		CurrentState = new StartEnemyState(this);
		// In case we want to add a special Start behavior after the SplashScreen
		// For example EAT_ANIMAL
		if (BehaviorsData.Behaviors.ContainsKey(startBehavior)) {
			BehaviorsData.Behaviors[startBehavior].Start();
		}
		if (BehaviorsData.InsideBossAttack) {
			AppearSound();
		}
		// Successors count as already inside the field.
		HasEnteredField = BehaviorsData.IsSuccessor;
		if (forced) {
			// A forced spawn is hit at once, without a finger. NormalEnemy.Hit switches only
			// clones to SMASHED.
			Hit(false);
		}
	}
	public override void SpawnEnemies(bool forceNextSpawn)
	{
		// Calculate remaining lives.
		RemainingLives = OriginalLife - GameManager.Instance.AttackPower;
		if (RemainingLives <= 0) {
			RemainingLives = 0;
			return;
		}
		// Get next enemy types.
		List< EnemySpawn > nexEnemyTypeAndColor = GetNextEnemies(forceNextSpawn);
		if (nexEnemyTypeAndColor == null) return;
		// Only one enemy
		nexEnemyTypeAndColor[0].IsForcedSpawn = forceNextSpawn;
		// Only element 0 is used, even if more are returned.
		BehaviorsData.NextEnemies.Add(EnemyManager.Instance.SpawnEnemy(nexEnemyTypeAndColor[0]));
	}
	public override bool CanEvolve()
	{
		return false;
	}
	public override void Smash()
	{
		//Display particles at the enemies location
		base.Smash();
		//Cancel drag sounds since smashed
		IsBouncing = false;
	}
	public override void PlayAnimation(EENEMY_ANIMATIONS anim)
	{
		// Clear the callback everytime we play an animation
		_animator.AnimationCompleted = null;
		switch (anim) {
		case EENEMY_ANIMATIONS.BOUNCE:
			// Bounce, attack and hole clips are handled here; every other clip goes to
			// NormalEnemy.
			BounceAnimation();
			break;
		case EENEMY_ANIMATIONS.BOUNCE_ATTACK:
			AttackAnimation();
			break;
		case EENEMY_ANIMATIONS.JUMP_INTO_HOLE:
			JumpIntoHoleAnimation();
			break;
		default:
			base.PlayAnimation(anim);
			break;
		}
	}

	public bool IsBouncing { get; set; }

	public bool IsBounceOffGround { get; set; }

	/// <summary>
	/// Set by subclasses (0.24 in both bouncini types).
	/// </summary>
	public float BounceDuration { get; protected set; }
	#endregion
	#region Private
	private void BounceAnimation()
	{
		BounceSound();
		IsBouncing = true;
		shadow.SetActive(true);
		_animator.Play(_BOUNCE_ANIMATION);
		// Frame events shrink the shadow; on completion, IsBouncing is cleared and any active STOP
		// behavior is notified.
		_animator.AnimationEventTriggered = UpdateHeight;
		_animator.AnimationCompleted = BounceCompleted;
	}
	protected override void AttackAnimation()
	{
		BounceSound();
		shadow.SetActive(true);
		_animator.Play(_BOUNCE_ATTACK_ANIMATION);
		_animator.AnimationCompleted = AttackCompleted;
		// Frame events here raise the enemy off the ground and move it forward in z instead of
		// rescaling the shadow.
		_animator.AnimationEventTriggered = HalfBounceAttack;
	}

	private void JumpIntoHoleAnimation()
	{
		MissedEnemy = true;
		AppearSound();
		// Animation bouncinin jumps into hole
		_animator.Play(_JUMP_INTO_HOLE_ANIMATION);
		// The enemy is deactivated right after the clip starts, and is counted as missed.
		EnemyManager.Instance.DeactivateEnemy( this );
	}

	public void BounceCompleted(tk2dSpriteAnimator tk2DSpriteAnimator, tk2dSpriteAnimationClip tk2DSpriteAnimationClip)
	{
		IsBouncing = false;
		// Spawn registers STOP, so this lookup succeeds for a spawned enemy.
		if (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.STOP].IsActive)
		{
			(BehaviorsData.Behaviors[EENEMY_BEHAVIOR.STOP] as StopBehavior).Bounce();
		}
	}
	
	public void UpdateHeight(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
	{
		// With ShadowSize 0.5, frames 1 to 4 give 0.425, 0.35, 0.425 and 0.5. Other frames change
		// nothing. IsBounceOffGround is set here but never cleared.
		switch (frame) {
		case 1:
			IsBounceOffGround = true;
			_shadowTransform.localScale =  new Vector3(ShadowSize * 0.85f, ShadowSize * 0.85f, 1.0f);
			break;
		case 2:
			_shadowTransform.localScale =  new Vector3(ShadowSize * 0.7f, ShadowSize * 0.7f, 1.0f);
			break;
		case 3:
			_shadowTransform.localScale =  new Vector3(ShadowSize * 0.85f, ShadowSize * 0.85f, 1.0f);
			break;
		case 4:
			_shadowTransform.localScale =  new Vector3(ShadowSize, ShadowSize, 1.0f);
			break;
		}
	}
	
	public void HalfBounceAttack(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
	{
		// The second half of the bounce attack
		if (frame == 1) {
			IsBounceOffGround = true;
		} else {
			// Every event frame other than 1 sets z to -9 and leaves x and y as they are.
			Vector3 V3_POSITION = CachedTransform.position;
			V3_POSITION.z = -9.0f;
			CachedTransform.position = V3_POSITION;
		}
	}
	
	public void AttackCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		// The hero hit is reported before the enemy is marked missed and deactivated.
		GameManager.Instance.EnemyAttackedHero(this);
		MissedEnemy = true;
		EnemyManager.Instance.DeactivateEnemy( this );
	}

	/// <summary>
	/// Empty by default; Bouncini and GoldenBouncini do not override it, so their bounces play no
	/// sound here.
	/// </summary>
	protected virtual void BounceSound()
	{
	}
	#endregion
}
