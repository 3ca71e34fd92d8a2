/*
 * Sends an enemy straight at an attack point just above the hero. This happens once the enemy is
 * less than 2 units above the hero's y, or is inside a boss attack. Walkers and bosses move by the
 * shared run vector each frame. Bouncers follow a two-point path over one bounce duration while
 * off the ground. Start sets the run direction, run vector and ForceAttackHero, and the behavior
 * stops when the enemy reaches or passes the attack point. InAttackHeroArea and LandAttackHeroArea
 * let callers test the same area, and the latter starts the behavior on a landing inside it.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetHeroBehavior : EnemyBehavior
{
    private const float _DISTANCE_TARGET_HERO = 2.0f;

    private readonly Hero            _hero;
    private readonly float           _bounceDuration;
    private readonly List<Vector3>   _bouncePath;
    private          Vector3         _heroPosition;
    private          Vector3         _attackPosition;
    private          float           _currentBounceTime;


    public TargetHeroBehavior( Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> callbacks ) : base( enemy, EENEMY_BEHAVIOR.TARGET_HERO, callbacks )
    {
        // With no manager or hero, the positions stay at their defaults. The hero position is read
        // only here, so later hero movement is not followed.
        if ( GameManager.Instance == null )
        {
            return;
        }

        _hero = GameManager.Instance.Hero;

        if ( _hero == null )
        {
            return;
        }

        _heroPosition           = _hero.HeroPosition;
        _attackPosition         = _hero.HeroPosition;
        // The attack point sits 0.8 above the hero, with z set from y, as the movement code also
        // derives z from y.
        _attackPosition.y      += 0.8f;
        _attackPosition.z       = _attackPosition.y;

        // The bounce path exists only for bouncers and stays null for other families.
        if ( EnemyData.FAMILY_TYPE[enemy.EnemyType] != EENEMY_FAMILY_TYPE.BOUNCER ) return;

        _bouncePath             = new List<Vector3>();
        _bounceDuration         = ( (BouncerEnemy)enemy ).BounceDuration;
        _currentBounceTime      = 0.0f;
    }


    public override void Start()
    {
        _enemy.BehaviorsData.RunDirection = _attackPosition - _enemy.CachedTransform.position;
        // The run vector is the normalized direction times RunSpeed; e.g. direction (3, 4) at
        // speed 2 gives (1.2, 1.6).
        _enemy.BehaviorsData.RunVector    = _enemy.BehaviorsData.RunDirection.normalized * _enemy.BehaviorsData.RunSpeed;

        switch ( EnemyData.FAMILY_TYPE[_enemy.EnemyType] )
        {
            case EENEMY_FAMILY_TYPE.WALKER:
                _enemy.PlayAnimation(EENEMY_ANIMATIONS.WALK);
                break;

            case EENEMY_FAMILY_TYPE.BOUNCER:
                _currentBounceTime = 0.0f;
                _enemy.PlayAnimation(EENEMY_ANIMATIONS.BOUNCE);

                _bouncePath.Clear();
                _bouncePath.Add( _enemy.CachedTransform.position );
                _bouncePath.Add( _attackPosition );
                break;
        }

        _enemy.BehaviorsData.ForceAttackHero = true;

        base.Start();
    }

    public override void Update( float deltaTime )
    {
        if ( IsActive )
        {
            switch ( EnemyData.FAMILY_TYPE[_enemy.EnemyType] )
            {
                case EENEMY_FAMILY_TYPE.WALKER:
                case EENEMY_FAMILY_TYPE.BOSS:
                    Vector3 currentPosition = _enemy.CachedTransform.position;

                    currentPosition.x += _enemy.BehaviorsData.RunVector.x * deltaTime;
                    currentPosition.y += _enemy.BehaviorsData.RunVector.y * deltaTime;
                    // Depth follows height: z is always y + 40 while running.
                    currentPosition.z = currentPosition.y + 40.0f;

                    _enemy.CachedTransform.position = currentPosition;
                    break;

                case EENEMY_FAMILY_TYPE.BOUNCER:
                    // Bouncers advance only while off the ground.
                    if ( !((BouncerEnemy)_enemy).IsBounceOffGround ) return;

                    _currentBounceTime += Time.deltaTime;

                    // Progress is clamped to the duration, and the Lerp to 100 then divide by 100
                    // keeps the same fraction. E.g. 0.3 s of a 0.6 s bounce puts the enemy halfway
                    // along the path.
                    if ( _currentBounceTime > _bounceDuration ) _currentBounceTime = _bounceDuration;

                    float percent = _currentBounceTime / _bounceDuration;

                    float interpolatedValue = Mathf.Lerp( 0.0f, 100.0f, percent );

                    _enemy.CachedTransform.position = iTween.PointOnPath( _bouncePath.ToArray(), interpolatedValue / 100.0f );

                    // A bouncer stops once it is within tolerance of the attack point and has
                    // finished bouncing.
                    if ( Mathf.Abs( _enemy.CachedTransform.position.x - _attackPosition.x ) <= POSITION_TOLERANCE &&
                        Mathf.Abs(_enemy.CachedTransform.position.y - _attackPosition.y) <= POSITION_TOLERANCE &&
                        !((BouncerEnemy)_enemy).IsBouncing )
                    {
                        ((BouncerEnemy)_enemy).IsBounceOffGround = false;

                        Stop();
                    }
                    break;
            }

            // Stops once the enemy has reached or passed the attack point along its run direction
            // on both axes. E.g. running up-left stops when y is at least the target y and x at
            // most the target x. A zero component accepts either side.
            if ( _enemy.BehaviorsData.RunDirection.y >= 0.0f && _enemy.CachedTransform.position.y >= _attackPosition.y ||
                 _enemy.BehaviorsData.RunDirection.y <= 0.0f && _enemy.CachedTransform.position.y <= _attackPosition.y )
            {
                if ( _enemy.BehaviorsData.RunDirection.x >= 0.0f && _enemy.CachedTransform.position.x >= _attackPosition.x ||
                     _enemy.BehaviorsData.RunDirection.x <= 0.0f && _enemy.CachedTransform.position.x <= _attackPosition.x )
                {
                    Stop();
                }
            }
        }
        else
        {
            // The idle trigger waits while the enemy is in a non-attack spawn start, smashed or
            // already attacking.
            if ( _enemy.CachedTransform.position.y - _heroPosition.y < _DISTANCE_TARGET_HERO || _enemy.BehaviorsData.InsideBossAttack )
            {
                // Check if the enemy is in a valid state to attack
                if ((_enemy.CurrentState.StateType == EENEMY_STATE.START && ((StartEnemyState)_enemy.CurrentState).SpawnType != EENEMY_SPAWN_TYPE.ATTACK) ||
                     _enemy.CurrentState.StateType == EENEMY_STATE.SMASHED ||
                     _enemy.CurrentState.StateType == EENEMY_STATE.ATTACK)
                {
                    return;
                }

                Start();
            }
        }
    }


    public bool InAttackHeroArea()
    {
        return _enemy.CachedTransform.position.y - _heroPosition.y < _DISTANCE_TARGET_HERO;
    }

    public bool LandAttackHeroArea( Vector3 landingPosition )
    {
        // A landing uses the same 2-unit threshold, and a hit starts the behavior at once.
        bool insideTargetArea = landingPosition.y - _heroPosition.y < _DISTANCE_TARGET_HERO;

        if ( insideTargetArea ) Start();

        return insideTargetArea;
    }
}
