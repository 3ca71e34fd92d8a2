/*
 * Alternates the enemy between playing dead and reviving each time the behavior starts. The first
 * start plays the dead animation. Each later start flips the sub state and plays the matching
 * animation, so successive starts go dead, revive, dead, and so on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayDeadBehavior : EnemyBehavior 
{	
	private bool _isFirstSimulation;
	
	public PlayDeadBehavior(Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base(enemy, EENEMY_BEHAVIOR.PLAY_DEAD, callbacks)
	{
   		_isFirstSimulation = true;
   }
	
	// properties
	public EPLAY_DEAD_SUB_STATE SubState { get; private set; }
	
	public override void Start()
	{
		base.Start();

		if (_isFirstSimulation)
		{
			SubState = EPLAY_DEAD_SUB_STATE.DYE;
		}
		else 
		{
			switch (SubState)
			{
			case EPLAY_DEAD_SUB_STATE.DYE:
				SubState = EPLAY_DEAD_SUB_STATE.REVIVE;
				break;
				
			case EPLAY_DEAD_SUB_STATE.REVIVE:
				SubState = EPLAY_DEAD_SUB_STATE.DYE;
				break;
			}
		}
		
		switch (SubState)
		{
		case EPLAY_DEAD_SUB_STATE.DYE:
			_enemy.PlayAnimation(EENEMY_ANIMATIONS.PLAY_DEAD);
			break;
			
		case EPLAY_DEAD_SUB_STATE.REVIVE:
			_enemy.PlayAnimation(EENEMY_ANIMATIONS.REVIVE);
			break;
		}
		
		if (_isFirstSimulation)
		{
			_isFirstSimulation = false;
		}
	}
}
