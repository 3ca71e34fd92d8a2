/*
 * Adds nothing to EnemyBehavior; the caller chooses which behaviour type it reports.
 */
using System;
using System.Collections.Generic;

public class HeadAttackBehavior : EnemyBehavior
{
	public HeadAttackBehavior(Enemy enemy, EENEMY_BEHAVIOR behavior, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base(enemy, behavior, callbacks)
	{

	}
}
