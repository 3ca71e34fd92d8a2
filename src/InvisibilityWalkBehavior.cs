using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class InvisibilityWalkBehavior : EnemyBehavior 
{
	private readonly float _sideLimit;
	private readonly float _topLimit;
	private readonly float _baseFadeInDuration;
	private readonly float _baseFadeOutDuration;
	private readonly tk2dBaseSprite _enemySprite;
	private readonly tk2dBaseSprite _shadowSprite;
	
	private float _lerpDuration;
	private float _currentLerpTime;
	private float _startAlpha;
	private float _finalAlpha;
	private float _timeInvisible;	// amount of seconds the enemy will be invisible
	private float _lastCheckTime;
	private float _timeBetweenInvisible;
	private int _invisibleNTimes;
	private int _chanceInvisible;
	
	public InvisibilityWalkBehavior(float fadeInDuration, float fadeOutDuration, Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callBacks) : base(enemy, EENEMY_BEHAVIOR.INVISIBILITY, callBacks)
	{
		GameManager gameManager = GameManager.Instance;
		
		IsFading = false;
		
		// Calculate the limits to check if the enemy is in the invisible area
		_sideLimit = (gameManager.GameMode == EGAME_MODE.LEVEL && LevelManager.GetInstance().CurrentLevel.overrideSideLimit)
					? LevelManager.GetInstance().CurrentLevel.splashScreenSideLimit 
					: _SPECIAL_BEHAVIOR_SIDE_LIMIT;
		// adjust to screen size
		_sideLimit = _sideLimit / Screen.height * Screen.width;
		_topLimit = (gameManager.GameMode == EGAME_MODE.LEVEL && LevelManager.GetInstance().CurrentLevel.overrideTopLimit) 
					? LevelManager.GetInstance().CurrentLevel.splashScreenTopLimit 
					: _SPECIAL_BEHAVIOR_TOP_LIMIT;
		
		_baseFadeInDuration = fadeInDuration;
		_baseFadeOutDuration = fadeOutDuration;
		
		_enemySprite = _enemy.GetComponent<tk2dBaseSprite>();
		_shadowSprite = _enemy.shadow.GetComponent<tk2dBaseSprite>();
		
		_currentLerpTime = 0;
	}
	
	// Properties
	public EINVISIBILITY_WALK_SUB_STATE SubState { get; private set; }
	public bool IsFading { get; private set; }
	
	/// <summary>
	/// Starts the simulation of the current behavior
	/// </summary>
	public override void Start()
	{
		base.Start();
		
		// get the number of times and the time between invisible for the current waypoint
		if (_enemy.WavePath != null)
		{
			Waypoint nextWaypoint = _enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex];
			_invisibleNTimes = nextWaypoint.invisibilityNTimes;
			_timeBetweenInvisible = nextWaypoint.checkInvisibilityInterval;
			_chanceInvisible = nextWaypoint.chanceInvisibility;
		}

		
		// Set the current substate
		SubState = EINVISIBILITY_WALK_SUB_STATE.APPEARING;
		_lastCheckTime = 0;
	}
	
	/// <summary>
	/// Stops the simulation of the current behavior
	/// </summary>
	public override void Stop()
	{
		_lastCheckTime = 0;
		base.Stop();
	}
	
	/// <summary>
	/// Updates the state of the simulation
	/// </summary>
	public override void Update(float deltaTime)
	{
		if (IsActive)
		{
			if (!IsFading)
			{
				switch (SubState)
				{
				case EINVISIBILITY_WALK_SUB_STATE.APPEARING:
					// perform the process of being invisible
					if (_invisibleNTimes > 0)
					{
						_lastCheckTime += deltaTime;						
						if (_lastCheckTime < _timeBetweenInvisible)
						{
							return;
						}
						if (UnityEngine.Random.Range(1, 101) > _chanceInvisible)
						{
							_lastCheckTime = 0;
							return;
						}
						Disappear();
						_lastCheckTime = 0;
					}
					break;
					
				case EINVISIBILITY_WALK_SUB_STATE.DISAPPEARING:
					_timeInvisible -= deltaTime;
					if (_timeInvisible <= 0)
					{
						Appear();
					}
					break;
				}
			}
			else
			{
				_currentLerpTime += Time.deltaTime;
				
				if(_currentLerpTime > _lerpDuration)
		    	{
					_currentLerpTime = _lerpDuration;
		    	}
				
				float perc = _currentLerpTime/_lerpDuration;
				
				float tempColorAlpha = Mathf.Lerp(_startAlpha,_finalAlpha, perc);
				_enemySprite.color = new Color(_enemySprite.color.r, _enemySprite.color.g, _enemySprite.color.b, tempColorAlpha);
				_shadowSprite.color = new Color(_shadowSprite.color.r, _shadowSprite.color.g, _shadowSprite.color.b, tempColorAlpha);
				if (Mathf.Abs(_enemySprite.color.a - _finalAlpha) < _ALPHA_TOLERANCE)
				{
					IsFading = false;
					_currentLerpTime = 0;
					if (Mathf.Abs(_finalAlpha - 1) < _ALPHA_TOLERANCE)  // Case Appearing End
					{
						if (_invisibleNTimes > 0)
						{
							return;
						}
						
						// very last appearing state
						UpdateWaypoint();
						Stop();
					}
					else if (Mathf.Abs(_finalAlpha) < _ALPHA_TOLERANCE) 	// Case Disappearing End
					{
						_enemy.CachedTransform.position = PoolManager.POOL_POSITION;
					}
				}
			}
		}
		else
		{
			if ((_enemy.WavePath != null && !_enemy.WavePath.HasLeftPath) ||									// the enemy is still on its path
				_enemy.BehaviorsData.Behaviors[EENEMY_BEHAVIOR.TARGET_HERO].IsActive ||						// the enemy is attacking the hero
				_enemy.CurrentState.StateType != EENEMY_STATE.MOVE ||											// the enemy is in another state
				_enemy.CurrentState.StateType == EENEMY_STATE.SMASHED)   										// the enemy is already smashed
			{
				return;
			}
			
			_lastCheckTime += deltaTime;
			if (_lastCheckTime < _timeBetweenInvisible)
			{
				return;
			}
			int random = UnityEngine.Random.Range(1, 101);
			if (random > _chanceInvisible)
			{
				_lastCheckTime = 0;
				return;
			}
			
			// if the enemy is already in the invisible area then
			// start the becoming invisible process	
			if (InInvisibleArea())
			{
		    	Start();
			}
			else
			{
				_lastCheckTime = 0;
			}
		}
	}
	
	// Checks if the enemy is in the invisible area
	public bool InInvisibleArea()
	{
		return (_enemy.WavePath != null && _enemy.WavePath.Waypoints[0].wave.waveType == EWAVE_TYPE.PATTERN_DEFINED && !_enemy.WavePath.HasLeftPath) ||
				(_enemy.CachedTransform.position.y < _topLimit &&
				  Mathf.Abs(_enemy.CachedTransform.position.x) < _sideLimit);
	}
	
	// Sets the enemy to its next waypoint and changes its state
	private void UpdateWaypoint()
	{
		// set the next waypoint
		_enemy.WavePath.NextWaypointIndex = (_enemy.WavePath.RandomWaypoints) ? UnityEngine.Random.Range(1, _enemy.WavePath.Waypoints.Count) : _enemy.WavePath.NextWaypointIndex + 1;
		if (_enemy.WavePath.LoopWaypoints && _enemy.WavePath.NextWaypointIndex == _enemy.WavePath.Waypoints.Count)
		{
			// loop back to the first waypoint
			_enemy.WavePath.NextWaypointIndex = 0;
		}
	}
	
	public void ToggleVisibility(bool turnVisible, float duration)
	{
		_startAlpha = _enemySprite.color.a;
		_finalAlpha = (turnVisible) ? 1 : 0;
		_lerpDuration = duration;
		_currentLerpTime = 0;
		IsFading = true;
	}
	
	public void Appear()
	{
		SubState = EINVISIBILITY_WALK_SUB_STATE.APPEARING;
		_enemy.CachedTransform.position = _enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex].transform.position;
		ToggleVisibility(true, _baseFadeInDuration);
	}
	
	public void Disappear()
	{
		SubState = EINVISIBILITY_WALK_SUB_STATE.DISAPPEARING;
		_invisibleNTimes--;
		
		_timeInvisible = UnityEngine.Random.Range(_enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex].minInvisibilityDuration,
													_enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex].maxInvisibilityDuration);
		ToggleVisibility(false, _baseFadeOutDuration);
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
		return (!IsFading && SubState == EINVISIBILITY_WALK_SUB_STATE.APPEARING) ||
				(IsFading && _enemySprite.color.a >= _SMASH_MIN_APLHA);
	}
	
	/// <summary>
	/// Checks if the behavior must be activated in the current waypoint
	/// </summary>
	public override bool CheckBehavior(Waypoint currentWaypoint)
	{
		if (!currentWaypoint.doInvisibility || currentWaypoint.invisibilityElementIds == null)
		{
			return false;
		}
		
		for (int i = 0; i < currentWaypoint.invisibilityElementIds.Count; i++)
		{
			int id = currentWaypoint.invisibilityElementIds[i];
			
			if (id > _enemy.WavePath.ElementId)
			{
				return false;
			}
			
			if (id != _enemy.WavePath.ElementId)
			{
				continue;
			}
			
			if (UnityEngine.Random.Range(1, 101) <= currentWaypoint.chanceInvisibility && InInvisibleArea())
			{
				return true;
			}
		}
		
		return false;
	}
}
