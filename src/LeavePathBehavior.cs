/*
 * Takes the enemy off its waypoint path and sends it walking in a direction chosen when the
 * waypoint is checked. CheckBehavior runs first and stores that direction in _nextRunDirection.
 * Start then plays the walk animation, marks the path as left, applies the direction at the
 * current run speed and stops itself at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LeavePathBehavior : EnemyBehavior 
{	
	private Vector3 _nextRunDirection;
	
	public LeavePathBehavior(Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base(enemy, EENEMY_BEHAVIOR.LEAVE_PATH, callbacks)
	{
	}
	
	public override void Start()
	{
		base.Start();
		
		_enemy.PlayAnimation(EENEMY_ANIMATIONS.WALK);
		_enemy.WavePath.HasLeftPath = true;
		_enemy.BehaviorsData.SetWalkData(_nextRunDirection, _enemy.BehaviorsData.RunSpeed);
		
		Stop();
	}
	
	public override bool CheckBehavior(Waypoint currentWaypoint)
	{
		if (!currentWaypoint.doLeavePath || currentWaypoint.leavePathElementIds == null)
		{
			return false;
		}
		
		for (int i = 0; i < currentWaypoint.leavePathElementIds.Count; i++)
		{
			int id = currentWaypoint.leavePathElementIds[i];
			
			// An id above the enemy's element id ends the scan with false, so later ids in the
			// list are never reached.
			if (id > _enemy.WavePath.ElementId)
			{
				return false;
			}
			
			if (id != _enemy.WavePath.ElementId)
			{
				continue;
			}
			
			if (_enemy.BehaviorsData.EnemyWave.waveType == EWAVE_TYPE.PATTERN_RANDOM)
			{
				int chanceDown = currentWaypoint.chanceDownDirection;
				int chanceKeep = currentWaypoint.chanceKeepDirection;
				int chanceNew = currentWaypoint.chanceNewDirection;
				// Example: down 20, keep 30 and new 10 leave none at 40. A roll of 55 passes the
				// none check and becomes 15, which picks down.
				int chanceNone = 100 - chanceDown - chanceKeep - chanceNew;
				int random = UnityEngine.Random.Range(1, 101);
				if (random <= chanceNone)
				{
					return false;
				}
				random -= chanceNone;
				if (random <= chanceDown)
				{
					currentWaypoint.leaveDirection = ELEAVE_PATH.DOWN_DIRECTION;
				}
				else if (random <= chanceDown + chanceKeep)
				{
					currentWaypoint.leaveDirection = ELEAVE_PATH.KEEP_DIRECTION;
				}
				else if (random <= chanceDown + chanceKeep + chanceNew)
				{
					currentWaypoint.leaveDirection = ELEAVE_PATH.NEW_DIRECTION;
				}
			}
			
			switch(currentWaypoint.leaveDirection)
			{
			case ELEAVE_PATH.DOWN_DIRECTION:
				_nextRunDirection = EnemyData.BASE_RUN_DIRECTION;
				break;
				
			case ELEAVE_PATH.KEEP_DIRECTION:
				_nextRunDirection = _enemy.BehaviorsData.RunDirection;
				break;
				
			case ELEAVE_PATH.NEW_DIRECTION:
				_nextRunDirection = currentWaypoint.leaveNewDirection;
				break;
			}
			
			return true;
		}
		
		return false;
	}
}
