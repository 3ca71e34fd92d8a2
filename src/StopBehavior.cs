/*
 * Holds an enemy in place for a random time taken from the waypoint whose stop list contains its
 * element ID. CheckBehavior records that waypoint and rolls the duration, subtracting a value
 * saved for this element. Update counts the time down and stops walkers and bosses at zero, but
 * bouncers only once they stop bouncing. Stop saves a new roll minus the time left back on the
 * waypoint. Bouncers also get the bounce animation and a shadow scale on start.
 */
using System.Collections.Generic;
using UnityEngine;

public class StopBehavior : EnemyBehavior
{
    private float _stopTime;
    private Waypoint _currentWaypoint;

    private readonly Transform _shadowTransform;

    public StopBehavior( Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> callbacks ) : base( enemy, EENEMY_BEHAVIOR.STOP, callbacks )
    {
        // Only bouncers get a shadow transform; Start and Stop apply bouncer-only logic under the
        // same family check.
        if ( EnemyData.FAMILY_TYPE[enemy.EnemyType] != EENEMY_FAMILY_TYPE.BOUNCER ) return;

        _shadowTransform = _enemy.shadow.transform;
    }

    public override void Start()
    {
        base.Start();

        if ( EnemyData.FAMILY_TYPE[_enemy.EnemyType] != EENEMY_FAMILY_TYPE.BOUNCER ) return;

        // The bounce animation is started only if it is not already playing, and Bounce skips it
        // when no stop time remains.
        if ( _enemy.CurrentAnimation != EENEMY_ANIMATIONS.BOUNCE.ToString() )
        {
            Bounce();
        }

        _shadowTransform.localScale = new Vector3( _enemy.ShadowSize, _enemy.ShadowSize, 1.0f );
    }

    public override void Stop()
    {
        // Stores a fresh roll minus the time left, which the next CheckBehavior for this element
        // subtracts. E.g. stopping at -0.1 with a roll of 2.0 stores 2.1, so a later roll of 3.0
        // yields 0.9.
        _currentWaypoint.EnemyIdStopTimeDone[_enemy.WavePath.ElementId] = Random.Range( _currentWaypoint.minStopDuration, _currentWaypoint.maxStopDuration ) - _stopTime;

        if ( EnemyData.FAMILY_TYPE[_enemy.EnemyType] == EENEMY_FAMILY_TYPE.BOUNCER )
        {
            ((BouncerEnemy)_enemy).IsBounceOffGround = false;
        }

        base.Stop();
    }

    public override void Update( float deltaTime )
    {
        if ( !IsActive ) return;

        _stopTime -= Time.deltaTime;

        if ( _stopTime > 0.0f ) return;

        switch ( EnemyData.FAMILY_TYPE[_enemy.EnemyType] )
        {
            case EENEMY_FAMILY_TYPE.WALKER:
            case EENEMY_FAMILY_TYPE.BOSS:
                Stop();
                break;

            case EENEMY_FAMILY_TYPE.BOUNCER:
                // A bouncer mid-bounce keeps the behavior active past zero until the bounce ends.
                if ( !((BouncerEnemy)_enemy).IsBouncing )
                {
                    Stop();
                }
                break;
        }
    }

    public override bool CheckBehavior( Waypoint currentWaypoint )
    {
        if ( !currentWaypoint.doStop || currentWaypoint.stopElementIds == null ) return false;

        for ( int i = 0; i < currentWaypoint.stopElementIds.Count; i++ )
        {
            int pieceId = currentWaypoint.stopElementIds[i];

            // IDs are treated as ascending: the scan ends at the first ID above this enemy's, and
            // the first match triggers the stop.
            if ( pieceId > _enemy.WavePath.ElementId ) break;

            if ( pieceId != _enemy.WavePath.ElementId ) continue;

            _currentWaypoint = currentWaypoint;
            _stopTime = Random.Range( currentWaypoint.minStopDuration, currentWaypoint.maxStopDuration ) - currentWaypoint.EnemyIdStopTimeDone[_enemy.WavePath.ElementId];

            return true;
        }

        return false;
    }

    public void Bounce()
    {
        if ( _stopTime <= 0.0f ) return;

        _enemy.PlayAnimation( EENEMY_ANIMATIONS.BOUNCE );
    }
}
