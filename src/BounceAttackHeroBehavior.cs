/*
 * Makes an enemy attack the hero on a bounce path: starting the behavior plays the bounce-attack
 * animation, and the behavior fires at waypoints flagged for an attack on the enemy's path
 * element.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BounceAttackHeroBehavior : EnemyBehavior 
{
	public BounceAttackHeroBehavior(Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> callbacks) : base(enemy, EENEMY_BEHAVIOR.BOUNCE_PATH, callbacks)
	{
	}

	public override void Start()
	{
		base.Start ();

		_enemy.PlayAnimation (EENEMY_ANIMATIONS.BOUNCE_ATTACK);
	}

	/// <summary>
	/// Scanning stops at the first id above ElementId, so the id list must be in ascending order.
	/// With ids [1, 4, 7], ElementId 4 returns true, and ElementId 3 stops at 4 and returns false.
	/// </summary>
	public override bool CheckBehavior(Waypoint currentWaypoint)
	{
		if(currentWaypoint.doAttackHero == false || currentWaypoint.doAttackHeroElementIds == null)
		{
			return false;
		}
			
		for(int i = 0; i < currentWaypoint.doAttackHeroElementIds.Count; i++)
		{
			int id = currentWaypoint.doAttackHeroElementIds[i];
			
			if(id > _enemy.WavePath.ElementId)
			{
				break;
			}
			else if(id == _enemy.WavePath.ElementId)
			{
				return true;
			}
		}
		
		return false;
	}
}
