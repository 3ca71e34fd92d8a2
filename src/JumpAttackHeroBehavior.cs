/*
 * When started, moves the enemy to depth 1 and plays its attack animation before running the base
 * start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JumpAttackHeroBehavior : EnemyBehavior 
{	
	private const int ENEMY_DEPTH = 1;
	public JumpAttackHeroBehavior(Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base(enemy, EENEMY_BEHAVIOR.JUMP_ATTACK_HERO, callbacks)
	{
    }
	
	public override void Start()
	{
		_enemy.UpdateDepth(ENEMY_DEPTH);
		_enemy.PlayAnimation(EENEMY_ANIMATIONS.ATTACK);
		
		base.Start();
	}
}
