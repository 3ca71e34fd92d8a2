using UnityEngine;
using System.Collections.Generic;
using System;

public class JumpSkyBehavior : EnemyBehavior 
{
	// Constants
	private readonly float _jumpHeight;
	private readonly float _jumpDuration;
	private readonly float _landDuration;
	
	private readonly float _shadowOriginalSize;
	private readonly Transform _shadowTransform;
	private readonly tk2dBaseSprite _shadowSprite;
	
	// Private Fields
	private float _lerpDuration;
	private float _currentLerpTime;
	private float _shadowStartSize;
	private float _shadowFinalSize;
	private bool _isMoving;
	private Vector3 _startPosition;
	private Vector3 _shadowPosition;
	
	public JumpSkyBehavior(float jumpHeight, float jumpDuration, float landDuration, Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callBacks) : base(enemy, EENEMY_BEHAVIOR.JUMP_SKY, callBacks)
	{
		IsFirstJump = true;
		
		_jumpHeight = jumpHeight;
		_jumpDuration = jumpDuration;
		_landDuration = landDuration;
		
		_shadowTransform = _enemy.shadow.transform;
		_shadowOriginalSize = _enemy.ShadowSize;
		_shadowSprite = _enemy.shadow.GetComponent<tk2dBaseSprite>();
		
		JumpCount = 0;
	}
	
	// Properties
	public EJUMP_SKY_SUB_STATE SubState { get; private set; }
	public int JumpCount { get; private set; }
	/// <summary>
	/// Gets or sets a value indicating whether the enemy is doing the first jump or not
	/// </summary>
	public bool IsFirstJump { get; set; }
	
	/// <summary>
	/// Starts the simulation of the current behavior
	/// </summary>
	public override void Start()
	{
		_isMoving = false;
		
		base.Start();
		
		if (IsFirstJump)
		{
			SubState = EJUMP_SKY_SUB_STATE.LANDING;
		}
		else 
		{
			switch (SubState)
			{
			case EJUMP_SKY_SUB_STATE.LANDING:
				SubState = EJUMP_SKY_SUB_STATE.JUMPING;
				break;
				
			case EJUMP_SKY_SUB_STATE.JUMPING:
				SubState = EJUMP_SKY_SUB_STATE.LANDING;
				break;
			}
		}
		
		switch (SubState)
		{
		case EJUMP_SKY_SUB_STATE.LANDING:
			Vector3 tempLandPosition = _enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex].transform.position;
			tempLandPosition.z = tempLandPosition.y + 40;		// compensation of 40 in Z
			tempLandPosition.y = tempLandPosition.y + _jumpHeight;
			_enemy.CachedTransform.position = tempLandPosition;
			_startPosition = tempLandPosition;
			_enemy.BehaviorsData.RunDirection = new Vector2(_enemy.BehaviorsData.RunDirection.x, -1f);
			Land();
			break;
			
		case EJUMP_SKY_SUB_STATE.JUMPING:
			_startPosition = _enemy.CachedTransform.position;
			_enemy.BehaviorsData.RunDirection = new Vector2(_enemy.BehaviorsData.RunDirection.x, 1f);
			_enemy.PlayAnimation(EENEMY_ANIMATIONS.PREPARE_JUMP_SKY);
			break;
		}
		
		if (IsFirstJump)
		{
			IsFirstJump = false;
		}
	}
	
	/// <summary>
	/// Updates the state of the simulation
	/// </summary>
	public override void Update(float deltaTime)
	{
		if (!IsActive || !_isMoving)
		{
			return;
		}
		_currentLerpTime += Time.deltaTime;
		
		if(_currentLerpTime > _lerpDuration)
		{
			_currentLerpTime = _lerpDuration;
		}
		
		float perc = _currentLerpTime/_lerpDuration;
		
		Vector2 tempPoint = Vector2.Lerp(_startPosition, _enemy.WavePath.NextWaypointPosition, perc);
		
		// new position after interpolation
		_enemy.CachedTransform.position = new Vector3(tempPoint.x, tempPoint.y, tempPoint.y + 40);
		
		float tempLerpSize = Mathf.Lerp(_shadowStartSize, _shadowFinalSize, perc);
		float tempScaleNormalized = Mathf.InverseLerp(0.0f, _shadowOriginalSize, tempLerpSize);
		
		// new position and scale
		_shadowTransform.position = new Vector3(_shadowPosition.x, _shadowPosition.y + 0.5f, _shadowPosition.y + 60);
		_shadowTransform.localScale = new Vector2(tempLerpSize, tempLerpSize);
		
		// set the alpha of the shadow 
		_shadowSprite.color = new Color(_shadowSprite.color.r, _shadowSprite.color.g, _shadowSprite.color.b, tempScaleNormalized);

		if (Mathf.Abs(_enemy.CachedTransform.position.x - _enemy.WavePath.NextWaypointPosition.x) <= POSITION_TOLERANCE)					
		{
			if (Mathf.Abs(_enemy.CachedTransform.position.y - _enemy.WavePath.NextWaypointPosition.y) <= POSITION_TOLERANCE)			
			{
				_currentLerpTime = 0;
				switch (SubState)
				{
				case EJUMP_SKY_SUB_STATE.JUMPING:
					UpdateWaypoint();
					Stop();
					break;
					
				case EJUMP_SKY_SUB_STATE.LANDING:
					Stop();
					break;
				}
			}
		}
	}
	
	// Sets the enemy to its next waypoint
	private void UpdateWaypoint()
	{
		// set the next waypoint
		_enemy.WavePath.NextWaypointIndex = (_enemy.WavePath.RandomWaypoints) ? UnityEngine.Random.Range(1, _enemy.WavePath.Waypoints.Count) : _enemy.WavePath.NextWaypointIndex + 1;
		if (_enemy.WavePath.LoopWaypoints && _enemy.WavePath.NextWaypointIndex == _enemy.WavePath.Waypoints.Count)					// loop back to the first waypoint
		{
			_enemy.WavePath.NextWaypointIndex = 0;
		}
	}
	
	/// <summary>
	/// Sets the data to jump to the next waypoint
	/// </summary>
	public void Jump()
	{
		JumpCount++;
		
		((BossEnemy) _enemy).JumpSky();
		
		// setup the final position of the enemy
		_lerpDuration = _jumpDuration;
		
		_enemy.WavePath.NextWaypointPosition = new Vector3(_enemy.CachedTransform.position.x, _enemy.CachedTransform.position.y + _jumpHeight, _enemy.CachedTransform.position.y + _jumpHeight);
		
		_startPosition = _enemy.CachedTransform.position;		
		_shadowPosition = _enemy.CachedTransform.position;		
		
		// setup the shadow
		_shadowStartSize = _shadowOriginalSize;
		_shadowFinalSize = 0f;
		_isMoving = true;		
		
		// Drop the enemy here
		if (_enemy.RealLife == 0 || !(_enemy as BossEnemy).HasDropEnemies())
		{
			return;
		}
		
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
	
	/// <summary>
	/// Sets the data to land on the next waypoint
	/// </summary>
	private void Land()
	{
		// play animation
		_enemy.PlayAnimation(EENEMY_ANIMATIONS.JUMP_SKY);
		
		// setup the initial position of the enemy
		_lerpDuration = _landDuration;
		_enemy.WavePath.NextWaypointPosition = _enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex].transform.position;
		_enemy.CachedTransform.position = new Vector3(_enemy.WavePath.NextWaypointPosition.x, _enemy.WavePath.NextWaypointPosition.y + _jumpHeight, _enemy.WavePath.NextWaypointPosition.y + _jumpHeight);
		
		_startPosition = _enemy.CachedTransform.position;
		_shadowPosition = _enemy.WavePath.NextWaypointPosition;
		
		// setup the shadow
		_shadowStartSize = 0f;
		_shadowFinalSize = _shadowOriginalSize;
		_isMoving = true;
	}
	
	public void PrepareJumpComplete(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		Jump();
	}
	
	/// <summary>
	/// Verifies if the enemy is in a smashable state
	/// </summary>
	/// <returns><c>True</c> if the enemy is on a smashable state, otherwise <c>false</c>.</returns>
	public override bool IsSmashPossible()
	{
		if (!IsActive)
		{
			return true;
		}
		
		return !_isMoving;
	}
}
