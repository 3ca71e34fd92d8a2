/*
 * Makes a BossEnemy vanish and reappear along its path by fading the alpha of its sprite and its
 * shadow together. Each Start flips SubState, except the first, which always appears. Appearing
 * moves the enemy to the next waypoint and fades from 0 to 1, while disappearing fades to 0.
 * Update drives the fade and records which state was reached. DisappearComplete then parks the
 * enemy at the pool position, advances the waypoint index and stops, so the next Start appears at
 * the new point. CheckBehavior decides per waypoint whether the behaviour fires, and
 * IsSmashPossible allows smashing only when the enemy is visible enough.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InvisibilityPathBehavior : EnemyBehavior
{
    private readonly float _sideLimit;

    private readonly float _topLimit;

    public EINVISIBILITY_WAYPOINT_SUB_STATE SubState { get; private set; }

    private readonly float _baseFadeInDuration;

    private readonly float _baseFadeOutDuration;

    private readonly tk2dBaseSprite _enemySprite;

    private readonly tk2dBaseSprite _shadowSprite;

    private float _lerpDuration;

    private float _currentLerpTime;

    private float _startAlpha;

    private float _finalAlpha;

    public bool IsFirstAppearance { get; set; }

    public bool IsFading { get; private set; }

    public InvisibilityPathBehavior(float fadeInDuration, float fadeOutDuration, Enemy enemy,
                                    Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action> callBacks)
        : base(enemy, EENEMY_BEHAVIOR.INVISIBILITY, callBacks)
    {
        var gameManager = GameManager.Instance;
        IsFirstAppearance = true;
        IsFading = false;
        // In level mode a level may override the default of 6. The value is then scaled by aspect
        // ratio, so 6 at 1920x1080 becomes about 10.67. The top limit is not scaled.
        _sideLimit = (gameManager.GameMode == EGAME_MODE.LEVEL && LevelManager.GetInstance().CurrentLevel.overrideSideLimit ? LevelManager.GetInstance().CurrentLevel.splashScreenSideLimit : _SPECIAL_BEHAVIOR_SIDE_LIMIT);
        _sideLimit = (_sideLimit / (float)Screen.height) * (float)Screen.width;
        _topLimit = (gameManager.GameMode == EGAME_MODE.LEVEL && LevelManager.GetInstance().CurrentLevel.overrideTopLimit ? LevelManager.GetInstance().CurrentLevel.splashScreenTopLimit : _SPECIAL_BEHAVIOR_TOP_LIMIT);
        _baseFadeInDuration = fadeInDuration;
        _baseFadeOutDuration = fadeOutDuration;
        _enemySprite = _enemy.GetComponent<tk2dBaseSprite>();
        _shadowSprite = _enemy.shadow.GetComponent<tk2dBaseSprite>();
        _currentLerpTime = 0f;
    }

    public override void Start()
    {
        base.Start();

        if (IsFirstAppearance)
        {
            SubState = EINVISIBILITY_WAYPOINT_SUB_STATE.APPEARING;
        }
        else
        {
            switch (SubState)
            {
                case EINVISIBILITY_WAYPOINT_SUB_STATE.APPEARING:
                    SubState = EINVISIBILITY_WAYPOINT_SUB_STATE.DISAPPEARING;
                    break;
                case EINVISIBILITY_WAYPOINT_SUB_STATE.DISAPPEARING:
                    SubState = EINVISIBILITY_WAYPOINT_SUB_STATE.APPEARING;
                    break;
            }   
        }

        switch (SubState)
        {
            case EINVISIBILITY_WAYPOINT_SUB_STATE.APPEARING:
                Vector3 position = _enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex].Position;
                position.z += 40f;
                _enemy.CachedTransform.position = position;
                // Both alphas are zeroed first because ToggleVisibility starts from the current
                // alpha, so the fade always begins fully hidden.
                _enemySprite.color = new Color(_enemySprite.color.r, _enemySprite.color.g, _enemySprite.color.b, 0f);
                _shadowSprite.color = new Color(_shadowSprite.color.r, _shadowSprite.color.g, _shadowSprite.color.b, 0f);
                Appear();
                break;
            case EINVISIBILITY_WAYPOINT_SUB_STATE.DISAPPEARING:
                Disappear();
                break;
        }
        if (IsFirstAppearance)
        {
            IsFirstAppearance = false;
        }
    }

    public override void Update(float deltaTime)
    {
        if (!IsActive || !IsFading)
        {
            return;
        }

        _currentLerpTime += Time.deltaTime;
        // Clamping keeps percent at most 1. Example: fading from 0 to 1 over 0.5 s gives alpha 0.5
        // after 0.25 s.
        if (_currentLerpTime > _lerpDuration)
        {
            _currentLerpTime = _lerpDuration;
        }

        var percent = _currentLerpTime / _lerpDuration;

        var alpha = Mathf.Lerp(_startAlpha, _finalAlpha, percent);
        _enemySprite.color = new Color(_enemySprite.color.r, _enemySprite.color.g, _enemySprite.color.b, alpha);
        _shadowSprite.color = new Color(_shadowSprite.color.r, _shadowSprite.color.g, _shadowSprite.color.b, alpha);

        // The fade ends only once alpha is within _ALPHA_TOLERANCE of the target; SubState then
        // records which end was reached.
        if (!(Mathf.Abs(_enemySprite.color.a - _finalAlpha) < _ALPHA_TOLERANCE)) return;

        _currentLerpTime = 0f;
        IsFading = false;

        if (Mathf.Abs(_finalAlpha - 1f) < _ALPHA_TOLERANCE)
        {
            SubState = EINVISIBILITY_WAYPOINT_SUB_STATE.APPEARING;
        }
        else if (Mathf.Abs(_finalAlpha) < _ALPHA_TOLERANCE)
        {
            SubState = EINVISIBILITY_WAYPOINT_SUB_STATE.DISAPPEARING;
        }
    }

    private void UpdateWaypoint()
    {
        // Random.Range with int bounds excludes the maximum, so a random pick is 1 to Count - 1
        // and never waypoint 0. Sequential mode wraps to 0 only when looping.
        _enemy.WavePath.NextWaypointIndex = _enemy.WavePath.RandomWaypoints ? UnityEngine.Random.Range(1, _enemy.WavePath.Waypoints.Count) : _enemy.WavePath.NextWaypointIndex + 1;
        if (_enemy.WavePath.LoopWaypoints && _enemy.WavePath.NextWaypointIndex == _enemy.WavePath.Waypoints.Count)
        {
            _enemy.WavePath.NextWaypointIndex = 0;
        }
    }

    public void ToggleVisibility(bool turnVisible, float duration)
    {
        // Starting from the current alpha lets a fade that is reversed midway continue from where
        // it is instead of jumping.
        _startAlpha = _enemySprite.color.a;
        _finalAlpha = turnVisible ? 1f : 0f;
        _lerpDuration = duration;
        _currentLerpTime = 0f;
        IsFading = true;
    }

    public void Appear()
    {
        _enemy.CachedTransform.position = _enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex].Position;
        ToggleVisibility(true, _baseFadeInDuration);
        ((BossEnemy)_enemy).Appear();
    }

    public void AppearComplete(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        ((BossEnemy) _enemy).InvisibleAppearComplete();
    }

    public void Disappear()
    {
        ToggleVisibility(false, _baseFadeOutDuration);
        ((BossEnemy) _enemy).Disappear();
    }

    public void DisappearComplete(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        _enemy.CachedTransform.position = PoolManager.POOL_POSITION;
        // The waypoint index advances before Stop, so the next Appear reads the new point.
        UpdateWaypoint();
        Stop();
    }

    public bool InInvisibleArea()
    {
        // An enemy of a pattern-defined wave that is still on its path qualifies anywhere.
        // Otherwise it must be below _topLimit and within _sideLimit of x = 0.
        return ((_enemy.WavePath != null && _enemy.WavePath.Waypoints[0].wave.waveType == EWAVE_TYPE.PATTERN_DEFINED 
                && !_enemy.WavePath.HasLeftPath)
                || (_enemy.CachedTransform.position.y < _topLimit && Mathf.Abs(_enemy.CachedTransform.position.x) < _sideLimit));
    }

    public override bool IsSmashPossible()
    {
        // While inactive, smashing is allowed. While active, a finished appear allows it and a
        // finished disappear never does. During a fade it is allowed only while alpha is at least
        // _SMASH_MIN_APLHA.
        if (!IsActive) return true;

        return ((!IsFading && SubState == EINVISIBILITY_WAYPOINT_SUB_STATE.APPEARING) || (IsFading && _enemySprite.color.a >= _SMASH_MIN_APLHA));
    }

    public override bool CheckBehavior(Waypoint currentWaypoint)
    {
        if (!currentWaypoint.doInvisibility || currentWaypoint.invisibilityElementIds == null) return false;

        // invisibilityElementIds is read as ascending: with ids [2, 5, 9] and element 5, the loop
        // skips 2, rolls at 5 and stops at 9.
        for (int i = 0; i < currentWaypoint.invisibilityElementIds.Count; i++)
        {
            var invisibilityElementId = currentWaypoint.invisibilityElementIds[i];

            if (invisibilityElementId > _enemy.WavePath.ElementId)
            {
                break;
            }
            if (invisibilityElementId != _enemy.WavePath.ElementId)
                continue;

            // Range(1, 101) yields 1 to 100, so chanceInvisibility works as a percentage: 30
            // passes on 30 of 100 rolls. The roll happens before the area check, and a repeated id
            // gives another roll.
            if (UnityEngine.Random.Range(1, 101) <= currentWaypoint.chanceInvisibility && InInvisibleArea())
            {
                return true;
            }
        }

        return false;
    }
}
