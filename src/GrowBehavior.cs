/*
 * Plays the GROW clip and stays active until the NormalEnemy raises EventGrowCompleted, then stops
 * itself; evolution is refused the whole time.
 */
using System;
using System.Collections.Generic;

public class GrowBehavior : EnemyBehavior
{
	public GrowBehavior(Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base(enemy, EENEMY_BEHAVIOR.GROW, callbacks)
	{

	}

	public override void Start()
	{
		_enemy.CachedTransform.position = new UnityEngine.Vector3(_enemy.CachedTransform.position.x, _enemy.CachedTransform.position.y, _enemy.CachedTransform.position.y + 40f);
		((NormalEnemy) _enemy).EventGrowCompleted += GrowCompleted;
		_enemy.PlayAnimation(EENEMY_ANIMATIONS.GROW);
		base.Start();
	}

	/// <summary>
	/// Unsubscribing before Stop keeps the handler to one call per Start and stops repeated Starts
	/// from stacking subscriptions.
	/// </summary>
	public void GrowCompleted()
	{
		((NormalEnemy) _enemy).EventGrowCompleted -= GrowCompleted;
		Stop();
	}

	public override bool IsEvolvingPossible()
	{
		return false;
	}
}
