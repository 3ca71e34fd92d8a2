/*
 * A bare EnemyBehavior subclass whose behaviour type comes from the caller.
 */
using System;
using System.Collections.Generic;

public class HolePeekBehavior : EnemyBehavior
{
	public HolePeekBehavior(Enemy enemy, EENEMY_BEHAVIOR behavior, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base(enemy, behavior, callbacks)
	{

	}
}
