/*
 * Makes a boss hop sideways a set number of times and drops a growing minion at each takeoff when
 * it can. Start asks the boss for the hop count, and CheckJumps plays the walk animation while
 * hops remain or stops the behavior. Jump is called from outside; it builds a five-point arc and
 * starts movement. Update slides the enemy along the arc with iTween.PointOnPath and, on reaching
 * the last point, calls JumpComplete, which nudges z and checks again.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MiniSideJumpDropEnemyBehavior : EnemyBehavior 
{	
	private readonly List<EJUMP_DIRECTIONS> _jumpDirections;
	private readonly float _jumpDuration;
	
	private readonly Transform _shadowTransform;
	private readonly Vector3[] _jumpPath;
	private Vector3 _landPosition;
	private Vector3 _shadowPosition;
	private int _jumpsLeft;
	
	
	private float _currentLerpTime;
	private bool _isMoving;
	
	public MiniSideJumpDropEnemyBehavior (List<EJUMP_DIRECTIONS> jumpDirections, float jumpDuration, Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base (enemy, EENEMY_BEHAVIOR.MINI_SIDE_JUMP_DROP_ENEMY, callbacks)
	{
		_jumpDirections = jumpDirections;
		_jumpDuration = jumpDuration;
		
		// The five points are start, rising, peak, falling and landing, and Jump overwrites them
		// on each hop.
		_jumpPath = new Vector3[5];
		
		_shadowTransform = _enemy.shadow.transform;
	}
	
	public override void Start ()
	{
		base.Start ();
		
		SetJumpsCount();
	}
	
	public override void Update (float deltaTime)
	{
		if (!IsActive || !_isMoving)
		{
			return;
		}
		_currentLerpTime += Time.deltaTime;
		
		if(_currentLerpTime > _jumpDuration)
		{
			_currentLerpTime = _jumpDuration;
		}
		
		float perc = _currentLerpTime /_jumpDuration;
		
		// perc runs from 0 to 1, so this value runs from 0 to 100 and is divided by 100 again to
		// give the path fraction.
		float tempColorAlpha = Mathf.Lerp(0f, 100f, perc);
		
		// new position after interpolation
		_enemy.CachedTransform.position = iTween.PointOnPath(_jumpPath, tempColorAlpha/100f);
		
		// new position
		_shadowTransform.position = new Vector3(_enemy.CachedTransform.position.x, _shadowPosition.y, _enemy.CachedTransform.position.z + 60);

		// Arrival is judged by distance to the last path point within POSITION_TOLERANCE, not by
		// perc reaching 1.
		if (Mathf.Abs(_enemy.CachedTransform.position.x - _landPosition.x) <= POSITION_TOLERANCE)
		{
			if (Mathf.Abs(_enemy.CachedTransform.position.y - _landPosition.y) <= POSITION_TOLERANCE)
			{
				_currentLerpTime = 0;
				_isMoving = false;
				JumpComplete();
			}
		}
	}
	
	private void SetJumpsCount()
	{
		_jumpsLeft = (_enemy as BossEnemy).SetMiniJumps();
		CheckJumps();
	}
	
	private void CheckJumps()
	{
		if (_jumpsLeft > 0)
		{
			_enemy.PlayAnimation(EENEMY_ANIMATIONS.WALK);
		}
		else
		{
			Stop();
		}
	}
	
	public void Jump()
	{
		_jumpsLeft--;
		// When z exceeds y, z is reset to y plus 40, the same depth rule the arc points use.
		if (_enemy.CachedTransform.position.y < _enemy.CachedTransform.position.z)
		{
			Vector3 temp = _enemy.CachedTransform.position;
			temp.z = temp.y + 40;
			_enemy.CachedTransform.position = temp;
		}
		
		Vector3 pos = _enemy.CachedTransform.position;
		float newX = 0f;
		float newY = 0f;
		
		// The direction is indexed by the next waypoint index. For LEFT from x 3, y 1, the points
		// run x 3, 2.5, 2, 1.5, 1 with y 1, 1.5, 2, 1.5, 1.
		switch (_jumpDirections[_enemy.WavePath.NextWaypointIndex])
		{
		case EJUMP_DIRECTIONS.LEFT:
			_jumpPath[0] = pos;
			newX = pos.x - 0.5f;
			newY = pos.y + 0.5f;
			_jumpPath[1] = new Vector3(newX, newY, newY + 40);			// compensation in Z of 40
			newX = pos.x - 1f;
			newY = pos.y + 1f;
			_jumpPath[2] = new Vector3(newX, newY, newY + 40);			// compensation in Z of 40
			newX = pos.x - 1.5f;
			newY = pos.y + 0.5f;
			_jumpPath[3] = new Vector3(newX, newY, newY + 40);			// compensation in Z of 40
			newX = pos.x - 2f;
			newY = pos.y;
			_jumpPath[4] = new Vector3(newX, newY, newY + 40);			// compensation in Z of 40
			break;
		case EJUMP_DIRECTIONS.RIGHT:
			_jumpPath[0] = pos;
			newX = pos.x + 0.5f;
			newY = pos.y + 0.5f;
			_jumpPath[1] = new Vector3(newX, newY, newY + 40);
			newX = pos.x + 1f;
			newY = pos.y + 1f;
			_jumpPath[2] = new Vector3(newX, newY, newY + 40);
			newX = pos.x + 1.5f;
			newY = pos.y + 0.5f;
			_jumpPath[3] = new Vector3(newX, newY, newY + 40);
			newX = pos.x + 2f;
			newY = pos.y;
			_jumpPath[4] = new Vector3(newX, newY, newY + 40);
			break;
		}
		
		// The shadow keeps this y through the hop while following the enemy's x.
		_shadowPosition = _shadowTransform.position;
		
		_landPosition = _jumpPath[_jumpPath.Length-1];
		
		_isMoving = true;		

		// Drop the enemy here
		if (_enemy.RealLife == 0 || !(_enemy as BossEnemy).HasDropEnemies())
		{
			return;
		}
		
		// NextEnemySpeed rises by _SMASH_MIN_APLHA per drop and is clamped to the boss's
		// AttackEnemiesMaxSpeed.
		if (_enemy.BehaviorsData.NextEnemySpeed < (_enemy as BossEnemy).AttackEnemiesMaxSpeed)
		{
			_enemy.BehaviorsData.NextEnemySpeed += _SMASH_MIN_APLHA;
			if (_enemy.BehaviorsData.NextEnemySpeed >= (_enemy as BossEnemy).AttackEnemiesMaxSpeed)
			{
				_enemy.BehaviorsData.NextEnemySpeed = (_enemy as BossEnemy).AttackEnemiesMaxSpeed;
			}
		}
		
		Vector3 position = _enemy.CachedTransform.position;
		position.z = position.z + 4;
		
		(_enemy as BossEnemy).SpawnEnemy((_enemy as BossEnemy).DropEnemyLife(), position, EENEMY_BEHAVIOR.GROW, 1.0F);
	}
	
	private void JumpComplete()
	{
		Vector3 temp = _enemy.CachedTransform.position;
		// The landing point has z of y plus 40, so adding 3 leaves z above y and the next Jump
		// resets it.
		temp.z = temp.z + 3;
		_enemy.CachedTransform.position = temp;
		
		CheckJumps();
	}
}
