/*
 * Adds nothing to EnemyBehavior; the caller chooses which behavior kind it registers as.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class JumpHolesBehavior : EnemyBehavior 
{
	public JumpHolesBehavior (Enemy enemy, EENEMY_BEHAVIOR behavior, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base (enemy, behavior, callbacks)
	{
	}
}
