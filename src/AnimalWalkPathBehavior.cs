/*
 * Walks an animal along its WavePath's bezier points toward the next waypoint at RunSpeed. When
 * the waypoint is reached, it sets ReachedWaypoint and stops. The next Start sees that flag and
 * advances the waypoint index, using loop rules where they apply. Reset sends the path back to the
 * first waypoint.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalWalkPathBehavior : AnimalBehavior
{	
	public AnimalWalkPathBehavior(Animal animal, Dictionary<EANIMAL_BEHAVIOR_TRIGGERS, System.Action> callbacks) : base(animal, EANIMAL_BEHAVIOR.WALK_PATH, callbacks) { }
	
	public override void Start()
	{
		base.Start();
		
		// The waypoint advances only after the previous walk ended on a waypoint, not when the
		// walk was stopped part-way.
		if (_animal.WavePath.ReachedWaypoint)
		{
			UpdateWaypoint();
		}
	}

	public override void Reset()
	{
		_animal.WavePath.NextWaypointIndex = 0;
	}

	private void UpdateWaypoint()
	{
		// LoopFromWp and LoopToWp are 1-based, hence the -1. The loop rule applies only while
		// LoopCounter is below LoopCount. After that, advancing is left to
		// WavePath.UpdateWaypoint.
		if (_animal.WavePath.LoopWaypoints &&
			_animal.WavePath.Waypoints[_animal.WavePath.LoopFromWp - 1].loopWaypointsElementIds != null &&
			_animal.WavePath.LoopCounter < _animal.WavePath.LoopCount)
		{
			// At either end of the loop, the index is redirected instead of advanced. From the
			// from-end it jumps to the to-end. At the to-end, LoopCounter goes up and the index
			// returns to the from-end.
			if (_animal.WavePath.NextWaypointIndex == _animal.WavePath.LoopFromWp - 1 || _animal.WavePath.NextWaypointIndex == _animal.WavePath.LoopToWp - 1)
			{
				for (int i = 0; i < _animal.WavePath.Waypoints[_animal.WavePath.LoopFromWp - 1].loopWaypointsElementIds.Count; i++)
				{
					int elementId = _animal.WavePath.Waypoints[_animal.WavePath.LoopFromWp - 1].loopWaypointsElementIds[i];
					// The from-waypoint's element id list is scanned in ascending order, as in the
					// speed behavior. Only a match with the current ElementId triggers the jump.
					if (elementId > _animal.WavePath.ElementId)
					{
						break;
					}

					if (elementId == _animal.WavePath.ElementId)
					{
						if (_animal.WavePath.LoopRepeatBehaviors)
						{
							// When behaviors should repeat, BehaviorsData resets them for this
							// waypoint index before the jump.
							_animal.BehaviorsData.ResetBehaviors(false, _animal.WavePath.NextWaypointIndex);
						}
						// do loop
						if (_animal.WavePath.NextWaypointIndex == _animal.WavePath.LoopFromWp - 1)
						{
							_animal.WavePath.NextWaypointIndex = (_animal.WavePath.LoopToWp - 1);
							if (_animal.WavePath.LoopCounter == _animal.WavePath.LoopCount)
							{
								_animal.WavePath.NextWaypointIndex++;
							}
						}
						else if (_animal.WavePath.NextWaypointIndex == _animal.WavePath.LoopToWp - 1)
						{
							_animal.WavePath.LoopCounter++;
							_animal.WavePath.NextWaypointIndex = (_animal.WavePath.LoopFromWp - 1);
						}
					}
				}
			}
			else
			{
				_animal.WavePath.UpdateWaypoint();
			}
		}
		else
		{
			_animal.WavePath.UpdateWaypoint();
		}
		// Cleared so that a later Start does not advance again until a waypoint is actually
		// reached.
		_animal.WavePath.ReachedWaypoint = false;
	}

	public override void Update(float deltaTime)
	{
		if (!IsActive)
		{
			return;
		}
		Vector2 currentPosition = new Vector2(_animal.CachedTransform.position.x, _animal.CachedTransform.position.y);
		// Normalized direction, so this frame's travel is RunSpeed * deltaTime. A zero
		// RunDirection normalizes to zero and gives no movement.
		Vector2 nextPosition = currentPosition + _animal.BehaviorsData.RunDirection.normalized * _animal.BehaviorsData.RunSpeed * deltaTime;

		float distance = (nextPosition - currentPosition).magnitude;

		// Spends this frame's distance across as many bezier points as it covers. It ends when
		// less than 0.01 is left or the points run out.
		while (distance > 0.01f && _animal.WavePath.NextBezierPointIndex < _animal.WavePath.BezierPoints.Count)
		{
			float totalDistance = Vector2.Distance(_animal.CachedTransform.position, _animal.WavePath.NextPathPosition);
			// Lerp clamps t to 1, so the step stops at the point and the remainder carries on.
			// Example: 0.5 to travel with the point 0.2 away moves 0.2 and leaves 0.3 for the next
			// point. A zero gap gives t = 0, and the tolerance check below then advances the
			// point.
			Vector2 lerp = Vector2.Lerp(_animal.CachedTransform.position, _animal.WavePath.NextPathPosition, totalDistance == 0 ? 0 : distance / totalDistance);

			float frameDistance = ((Vector2)lerp - new Vector2(_animal.CachedTransform.position.x, _animal.CachedTransform.position.y)).magnitude;
			_animal.CachedTransform.position = new Vector3(lerp.x, lerp.y, lerp.y);
			distance -= frameDistance;

			Vector3 animalPosition = _animal.CachedTransform.position;
			Vector3 targetPosition = _animal.WavePath.NextPathPosition;
			// The waypoint check comes before the bezier-point check and returns at once, so the
			// leftover distance is dropped once the waypoint is reached.
			if (Mathf.Abs(animalPosition.x - _animal.WavePath.NextWaypointPosition.x) < POSITION_TOLERANCE && Mathf.Abs(animalPosition.y - _animal.WavePath.NextWaypointPosition.y) < POSITION_TOLERANCE)
			{
				_animal.WavePath.ReachedWaypoint = true;
				Stop();
				return;
			}
			else if (Mathf.Abs(animalPosition.x - targetPosition.x) < POSITION_TOLERANCE && Mathf.Abs(animalPosition.y - targetPosition.y) < POSITION_TOLERANCE)
			{
				_animal.WavePath.IncrementBezierPoint();
				continue;
			}
		}

		// Repeats the checks for frames where the loop did not run or ended without reaching
		// either target.
		Vector3 ap = _animal.CachedTransform.position;
		Vector3 tp = _animal.WavePath.NextPathPosition;
		if (Mathf.Abs(ap.x - _animal.WavePath.NextWaypointPosition.x) < POSITION_TOLERANCE && Mathf.Abs(ap.y - _animal.WavePath.NextWaypointPosition.y) < POSITION_TOLERANCE)
		{
			_animal.WavePath.ReachedWaypoint = true;
			Stop();
		}
		else if (Mathf.Abs(ap.x - tp.x) < POSITION_TOLERANCE && Mathf.Abs(ap.y - tp.y) < POSITION_TOLERANCE)
		{
			_animal.WavePath.IncrementBezierPoint();
		}

	}
}
