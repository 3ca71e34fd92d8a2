/*
 * Moves an enemy along its wave path. Update spends run speed times frame time across successive
 * bezier points and, once within tolerance of the next waypoint, sets ReachedWaypoint and stops
 * the behavior. The next Start then picks the following waypoint, either through the wave path's
 * own UpdateWaypoint or, inside a configured loop, by jumping between the loop's two end waypoints
 * and counting laps. Reset rewinds to the first waypoint.
 */
using UnityEngine;
using System.Collections.Generic;

public class WalkPathBehavior : EnemyBehavior {
    //--------------------------------------------------------------------
    public WalkPathBehavior(Enemy enemy, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> callbacks) : base(enemy, EENEMY_BEHAVIOR.WALK_PATH, callbacks) {

    }

    //--------------------------------------------------------------------
    public override void Start() {
        base.Start();

        // The walk animation is requested only when another animation is current.
        if (_enemy.CurrentAnimation != EENEMY_ANIMATIONS.WALK.ToString())
            _enemy.PlayAnimation(EENEMY_ANIMATIONS.WALK);

        // Waypoint advance happens here, when the behavior restarts after Update stopped at a
        // waypoint.
        if (_enemy.WavePath.ReachedWaypoint)
            UpdateWaypoint();
    }

    //--------------------------------------------------------------------
    public override void Reset() {
        base.Reset();

        _enemy.WavePath.NextWaypointIndex = 0;
    }

    //--------------------------------------------------------------------
    private void UpdateWaypoint() {
        // After a smash the index is not advanced and ReachedWaypoint stays set, so the enemy
        // resumes toward the same waypoint.
        if (_enemy.PreviousState == EENEMY_STATE.SMASHED)
            return;

        // Loop handling needs looping on, an id list on the loop-start waypoint and laps left;
        // LoopFromWp and LoopToWp are 1-based, hence the -1, and LoopCounter equal to LoopCount is
        // the final lap.
        if (_enemy.WavePath.LoopWaypoints && _enemy.WavePath.Waypoints[_enemy.WavePath.LoopFromWp - 1].loopWaypointsElementIds != null &&
            _enemy.WavePath.LoopCounter <= _enemy.WavePath.LoopCount) {
            // Only the two loop ends are special; any other waypoint advances normally.
            if (_enemy.WavePath.NextWaypointIndex == (_enemy.WavePath.LoopFromWp - 1) || _enemy.WavePath.NextWaypointIndex == (_enemy.WavePath.LoopToWp - 1)) {
                for (int i = 0; i < _enemy.WavePath.Waypoints[_enemy.WavePath.LoopFromWp - 1].loopWaypointsElementIds.Count; i++) {
                    // The list is scanned for this path's ElementId, breaking at the first larger
                    // id as if sorted ascending; with no match nothing changes except clearing
                    // ReachedWaypoint.
                    int waypointId = _enemy.WavePath.Waypoints[_enemy.WavePath.LoopFromWp - 1].loopWaypointsElementIds[i];
                    if (waypointId > _enemy.WavePath.ElementId)
                        break;
                    else if (waypointId != _enemy.WavePath.ElementId)
                        continue;

                    // Behaviors are reset with the index as it is before the jump below.
                    if (_enemy.WavePath.LoopRepeatBehaviors)
                        _enemy.BehaviorsData.ResetBehaviors(false, _enemy.WavePath.NextWaypointIndex);
                    if (_enemy.WavePath.NextWaypointIndex == (_enemy.WavePath.LoopFromWp - 1)) {
                        // At the loop start the walk jumps to the loop end, e.g. LoopFromWp = 5
                        // and LoopToWp = 2 turn index 4 into 1.
                        _enemy.WavePath.NextWaypointIndex = _enemy.WavePath.LoopToWp - 1;
                        _enemy.WavePath.NextWaypointPosition = _enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex].Position + _enemy.WavePath.PathDisplacement;

                        //go back to the original loop
                        if (_enemy.WavePath.LoopCounter == _enemy.WavePath.LoopCount) {
                            // On the final lap the walk leaves the loop one waypoint past the loop
                            // end, backward if EndLoopGoBack, and LoopCounter exceeds LoopCount so
                            // the loop test above fails from then on.
                            _enemy.WavePath.GoingBack = _enemy.WavePath.EndLoopGoBack;
                            _enemy.WavePath.NextWaypointIndex += (_enemy.WavePath.EndLoopGoBack ? -1 : 1);
                            _enemy.WavePath.NextWaypointPosition = _enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex].Position + _enemy.WavePath.PathDisplacement;
                            _enemy.WavePath.LoopCounter++;
                        } else {
                            _enemy.WavePath.GoingBack = false;
                        }
                    } else if (_enemy.WavePath.NextWaypointIndex == (_enemy.WavePath.LoopToWp - 1)) {
                        // At the loop end a lap is counted and the walk heads back toward the loop
                        // start, going backward.
                        _enemy.WavePath.LoopCounter++;
                        _enemy.WavePath.NextWaypointIndex = _enemy.WavePath.LoopFromWp - 1;
                        _enemy.WavePath.NextWaypointPosition = _enemy.WavePath.Waypoints[_enemy.WavePath.NextWaypointIndex].Position + _enemy.WavePath.PathDisplacement;
                        _enemy.WavePath.GoingBack = true;
                    }
                }
            } else {
                _enemy.WavePath.UpdateWaypoint();
            }
        } else {
            _enemy.WavePath.UpdateWaypoint();
        }
        // Cleared so the next Start does not advance again before a new waypoint is reached.
        _enemy.WavePath.ReachedWaypoint = false;
    }

    //--------------------------------------------------------------------
    public override void Update(float deltaTime) {
        if (!IsActive)
            return;

        Vector2 currentPos = new Vector2(_enemy.CachedTransform.position.x, _enemy.CachedTransform.position.y);
        // Only the length of this step is used, e.g. speed 60 and deltaTime 0.016 give 0.96; a
        // zero run direction gives no movement.
        Vector2 newPosition = currentPos + _enemy.BehaviorsData.RunDirection.normalized * _enemy.BehaviorsData.RunSpeed * deltaTime;
        float distFromCurPosToMove = (newPosition - currentPos).magnitude;

        // The step is spent across as many bezier points as it reaches, until under 0.01 remains
        // or the points run out.
        while (distFromCurPosToMove > 0.01f && _enemy.WavePath.NextBezierPointIndex < _enemy.WavePath.BezierPoints.Count) {

            _enemy.BehaviorsData.SetWalkData((_enemy.WavePath.NextPathPosition - _enemy.CachedTransform.position), _enemy.BehaviorsData.RunSpeed);

            float reachableDist = Vector2.Distance(_enemy.CachedTransform.position, _enemy.WavePath.NextPathPosition);

            // The factor is remaining step over distance to the point, and Vector2.Lerp clamps it
            // to 1: 0.96 left with 0.5 to go lands on the point with 0.46 left; a zero distance
            // gives factor 0 and no move.
            Vector2 newPos = Vector2.Lerp(_enemy.CachedTransform.position, _enemy.WavePath.NextPathPosition, reachableDist == 0 ? 0 : (distFromCurPosToMove / reachableDist));
            float distanceTraveled = (newPos - (Vector2)_enemy.CachedTransform.position).magnitude;
            // Depth follows screen height as y + 40.
            _enemy.CachedTransform.position = new Vector3(newPos.x, newPos.y, newPos.y + 40f);

            distFromCurPosToMove -= distanceTraveled;

            Vector3 pos = _enemy.CachedTransform.position;
            Vector3 path = _enemy.WavePath.NextPathPosition;
            // The waypoint check comes first and ends this frame's move; otherwise a reached
            // bezier point advances the index and the loop spends the rest of the step.
            if (Mathf.Abs(pos.x - _enemy.WavePath.NextWaypointPosition.x) < POSITION_TOLERANCE &&
            Mathf.Abs(pos.y - _enemy.WavePath.NextWaypointPosition.y) < POSITION_TOLERANCE) {

                _enemy.WavePath.ReachedWaypoint = true;
                Stop();
                return;
            } else if (Mathf.Abs(pos.x - path.x) < POSITION_TOLERANCE &&
            Mathf.Abs(pos.y - path.y) < POSITION_TOLERANCE) {
                _enemy.WavePath.IncrementBezierPoint();
                continue;
            }
        }

        // The same checks run after the loop, covering frames where it never ran or exited on a
        // leftover under 0.01.
        Vector3 p = _enemy.CachedTransform.position;
        Vector3 pa = _enemy.WavePath.NextPathPosition;
        if (Mathf.Abs(p.x - _enemy.WavePath.NextWaypointPosition.x) < POSITION_TOLERANCE &&
            Mathf.Abs(p.y - _enemy.WavePath.NextWaypointPosition.y) < POSITION_TOLERANCE) {

            _enemy.WavePath.ReachedWaypoint = true;
            Stop();
        } else if (Mathf.Abs(p.x - pa.x) < POSITION_TOLERANCE &&
            Mathf.Abs(p.y - pa.y) < POSITION_TOLERANCE) {
            _enemy.WavePath.IncrementBezierPoint();
        }
    }

    //--------------------------------------------------------------------
    public override void EnemyStateChanged(EENEMY_STATE oldState, EENEMY_STATE currentState) {
        // Leaving MOVE while still on the path stops walking without setting ReachedWaypoint, so
        // the next Start keeps the same target.
        if (IsActive && _enemy.WavePath != null && !_enemy.WavePath.HasLeftPath && oldState == EENEMY_STATE.MOVE)
            Stop();
    }
}
