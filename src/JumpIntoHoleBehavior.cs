/*
 * Adds nothing to EnemyBehavior and always registers as the jump-into-hole behavior kind.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class JumpIntoHoleBehavior : EnemyBehavior 
{
	public JumpIntoHoleBehavior (Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base (enemy, EENEMY_BEHAVIOR.JUMP_INTO_HOLE, callbacks)
	{
	}
}
