/*
 * Moves an enemy through a delayed slide followed by growth. Start reads the spawn point, start
 * point and delay from the enemy's behavior data and hides its shadow. Update counts down the
 * delay, then lerps over a fixed slide time. On arrival, Update subscribes to the walker's grow
 * event, which later unsubscribes and stops the behavior.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SlideGrowBehavior : EnemyBehavior
{
    private const float					_SLIDE_DURATION = 0.2f;

	private float						_slideDuration;
	private float						_currentSlideTime;
	private float						_delayTime;
	private Vector3						_spawnPosition;
	private Vector3						_startPosition;
	private bool						_isGrowing;

    public SlideGrowBehavior(Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callbacks) : base(enemy, EENEMY_BEHAVIOR.SLIDE_GROW, callbacks)
    {
		
    }

    public override void Start()
    {
		_enemy.PlayAnimation(EENEMY_ANIMATIONS.SLIDE);
		_enemy.shadow.SetActive(false);
		
		_spawnPosition	= _enemy.BehaviorsData.SpawnPosition;
		_startPosition	= _enemy.BehaviorsData.StartPosition;
		_delayTime		= _enemy.BehaviorsData.StartDelay;
		
		_slideDuration	= _SLIDE_DURATION;
		_currentSlideTime	= 0f;
		
		_isGrowing		= false;

        base.Start();
    }

    public override void Update(float deltaTime)
    {
		if(!IsActive || _isGrowing)
			return;

		_delayTime -= Time.deltaTime;
		if(_delayTime > 0)
			return;
		
		_currentSlideTime += Time.deltaTime;
        // Clamping keeps t at most 1, so the lerp lands exactly on the start position and the
        // tolerance check can pass.
        if (_currentSlideTime > _slideDuration)
            _currentSlideTime = _slideDuration;
		
		// For example, 0.1 seconds into the slide gives t = 0.5, which is halfway.
		float t = _currentSlideTime / _slideDuration;
		
		Vector2 tempPosition = Vector2.Lerp(_spawnPosition, _startPosition, t);	
		// While sliding, z is set to y plus 42; on arrival it is reset to y.
		_enemy.CachedTransform.position = new Vector3(tempPosition.x, tempPosition.y, tempPosition.y + 40f + 2f);
		
		if(Mathf.Abs(_enemy.CachedTransform.position.x - _startPosition.x) <= POSITION_TOLERANCE)
			if(Mathf.Abs(_enemy.CachedTransform.position.y - _startPosition.y) <= POSITION_TOLERANCE)
		{
			// Setting this flag makes later Update calls return early, so the grow subscription
			// below happens only once.
			_isGrowing = true;
			_enemy.CachedTransform.position = new Vector3(tempPosition.x, tempPosition.y, tempPosition.y);
			((WalkerEnemy)_enemy).EventGrowCompleted+=GrowCompleted;
			_enemy.PlayAnimation(EENEMY_ANIMATIONS.GROW);
		}
    }
	
	public void GrowCompleted()
	{
		((WalkerEnemy)_enemy).EventGrowCompleted-=GrowCompleted;
		Stop();
	}
	
	public override bool IsEvolvingPossible()
	{
		return false;
	}
}
