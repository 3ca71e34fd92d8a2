/*
 * Moves a walker enemy at a fixed velocity while it plays its jump-walk animation and scales up
 * over one second. Start subscribes to the enemy's jump-walk-completed event, Update drifts the
 * position each frame, and the event handler unsubscribes and stops the behavior.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class JumpWalkBehavior : EnemyBehavior 
{	
	private readonly float _startScale;
	private Vector3 _startVector;
	
	public JumpWalkBehavior(float startScale, Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base(enemy, EENEMY_BEHAVIOR.JUMP_WALK, callbacks)
	{
		_startScale = startScale;
	}
	
	public override void Start()
	{
		base.Start();
		
		(_enemy as WalkerEnemy).EventJumpWalkCompleted += this.JumpWalkCompleted;
		
		_enemy.PlayAnimation(EENEMY_ANIMATIONS.JUMP_WALK);
		
		_startVector = _enemy.BehaviorsData.RunVector;
		// The int overload of Random.Range excludes its upper bound, so x gains a whole number
		// from -4 to 3.
		_startVector.x = _startVector.x + UnityEngine.Random.Range(-4, 4);
		_startVector.y = -4f;
		
		// the iTween scale-to must reach the same time (a second) that the enemy needs to leave the screen when
		// it uses a waypoint path of skip
		iTween.ScaleTo(_enemy.gameObject, iTween.Hash("from", (_startScale), "to", 1, "time", 1f, "easetype", iTween.EaseType.linear));
	}
	
	public override void Update(float deltaTime)
	{
		if (!IsActive)
		{
			return;
		}
		Vector3 tempPosition = _enemy.CachedTransform.position;
		tempPosition.x = tempPosition.x + _startVector.x * deltaTime;
		tempPosition.y = tempPosition.y + _startVector.y * deltaTime;
		// Depth follows height: z is rebuilt from the new y plus 40 rather than moved by the
		// velocity.
		tempPosition.z = tempPosition.y + 40;
		
		_enemy.CachedTransform.position = tempPosition;
	}
	
	#region Events
	public void JumpWalkCompleted()
	{
		(_enemy as WalkerEnemy).EventJumpWalkCompleted -= this.JumpWalkCompleted;
		Stop();
	}
	#endregion
}
