/*
 * One-shot behavior. On start it plays the walk animation, re-rolls RunSpeed from the next
 * waypoint's range plus ExtraSpeed, and rebuilds RunVector along the current direction. It then
 * stops immediately. CheckBehavior enables it for a matching element ID on a percent roll.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpdateSpeedBehavior : EnemyBehavior
{
    public UpdateSpeedBehavior( Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> callbacks ) : base( enemy, EENEMY_BEHAVIOR.UPDATE_SPEED, callbacks )
    {
    }

    public override void Start()
    {
        base.Start();

        _enemy.PlayAnimation( EENEMY_ANIMATIONS.WALK );

        Waypoint waypoint = _enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex];

        _enemy.BehaviorsData.RunSpeed = Random.Range( waypoint.minSpeed, waypoint.maxSpeed ) + _enemy.BehaviorsData.ExtraSpeed;
        _enemy.BehaviorsData.RunVector = _enemy.BehaviorsData.RunDirection.normalized * _enemy.BehaviorsData.RunSpeed;

        Stop();
    }

    public override bool CheckBehavior( Waypoint currentWaypoint )
    {
        if ( !currentWaypoint.updateSpeed || currentWaypoint.updateSpeedElementIds == null ) return false;

        for ( int i = 0; i < currentWaypoint.updateSpeedElementIds.Count; i++ )
        {
            int pieceId = currentWaypoint.updateSpeedElementIds[i];

            // IDs are treated as ascending, so the scan ends at the first ID above this enemy's.
            if ( pieceId > _enemy.WavePath.ElementId ) break;

            if ( pieceId != _enemy.WavePath.ElementId ) continue;

            // Random.Range(0, 100) yields 0 to 99, so a chanceSpeed of 25 passes on 25 of the 100
            // values.
            if ( currentWaypoint.chanceSpeed > Random.Range( 0, 100 ) ) return true;
        }

        return false;
    }
}
