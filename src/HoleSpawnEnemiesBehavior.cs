/*
 * Has no overrides, so all of its running logic comes from EnemyBehavior, and its behaviour type
 * is whatever the caller passes.
 */
using System;
using System.Collections.Generic;

//Behavior to peek an enemy from a hole and throw some enemies.
public class HoleSpawnEnemiesBehavior : EnemyBehavior
{
	public HoleSpawnEnemiesBehavior(Enemy enemy, EENEMY_BEHAVIOR behavior, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base(enemy, behavior, callbacks)
	{

	}
}
