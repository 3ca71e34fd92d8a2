/*
 * One wave element's way along its wave's waypoints, kept by the enemy or animal that walks it (and
 * handed on to the enemy that takes its place). NextWaypointIndex/NextWaypointPosition is the
 * waypoint it heads for; BezierPoints cut the curve from where it is to that waypoint into short
 * straight steps, NextPathPosition being the step it heads for now. On reaching the waypoint
 * (ReachedWaypoint) the walk asks UpdateWaypoint for the next one: the following waypoint (the one
 * before when GoingBack, a random one when RandomWaypoints), back to the first on a looping path,
 * and past the last the element leaves the path (HasLeftPath) and walks straight on. The loop
 * settings (from waypoint LoopFromWp to LoopToWp, LoopCount times) are the wave's.
 */
using System.Collections.Generic;
using UnityEngine;

public class WavePath
{
	// Steps of the curve between two waypoints.
	private const int _BEZIER_POINTS = 10;

	private readonly Wave _wave;
	private int _nextWaypointIndex;
	private int _previousWaypointIndex;

	public WavePath(Wave wave, List<Waypoint> waypoints, int elementId)
	{
		_wave = wave;
		Waypoints = waypoints;
		ElementId = elementId;
		BezierPoints = new List<Vector3>();

		ResetPath();
	}

	public Enemy Enemy { get; set; }
	public Animal Animal { get; set; }

	public List<Waypoint> Waypoints { get; private set; }
	// The element's place in its wave, from 0; the waypoints' element id lists refer to it.
	public int ElementId { get; private set; }

	public bool LoopWaypoints { get { return _wave.loopWaypoints; } }
	public int LoopFromWp { get { return _wave.loopFromWp; } }
	public int LoopToWp { get { return _wave.loopToWp; } }
	public int LoopCount { get { return _wave.loopCount; } }
	public bool LoopRepeatBehaviors { get { return _wave.loopRepeatBehaviors; } }
	public bool EndLoopGoBack { get { return _wave.endLoopGoBack; } }
	public bool RandomWaypoints { get { return _wave.randomWaypoints; } }

	public int LoopCounter { get; set; }
	public bool GoingBack { get; set; }
	public bool HasLeftPath { get; set; }
	public bool ReachedWaypoint { get; set; }
	// Where this element walks beside the path (an enemy split off another one).
	public Vector3 PathDisplacement { get; set; }
	public Vector3 NextWaypointPosition { get; set; }

	public int NextWaypointIndex
	{
		get { return _nextWaypointIndex; }
		set
		{
			_nextWaypointIndex = value;
			// An index past the ends (before a looping path wraps it) keeps the last target.
			if (value >= 0 && value < Waypoints.Count)
			{
				NextWaypointPosition = Waypoints[value].Position + PathDisplacement;
			}
		}
	}

	public List<Vector3> BezierPoints { get; private set; }
	public int NextBezierPointIndex { get; private set; }
	public Vector3 NextPathPosition { get; private set; }

	// Back to the start: at the first waypoint, which counts as reached.
	public void ResetPath()
	{
		LoopCounter = 0;
		GoingBack = false;
		HasLeftPath = false;
		ReachedWaypoint = true;
		_previousWaypointIndex = 0;
		NextWaypointIndex = 0;
		BezierPoints.Clear();
		NextBezierPointIndex = 0;
		NextPathPosition = NextWaypointPosition;
	}

	public void UpdateWaypoint()
	{
		int nextIndex = RandomWaypoints ? Random.Range(1, Waypoints.Count) : NextWaypointIndex + (GoingBack ? -1 : 1);
		if (nextIndex < 0 || nextIndex >= Waypoints.Count)
		{
			if (!LoopWaypoints)
			{
				HasLeftPath = true;
				BezierPoints.Clear();
				return;
			}
			nextIndex = GoingBack ? Waypoints.Count - 1 : 0;
		}

		_previousWaypointIndex = NextWaypointIndex;
		NextWaypointIndex = nextIndex;
		UpdatePath();
	}

	// The walk goes on to the given waypoint next: the one before it counts as reached.
	public void JumpWaypoint(Waypoint waypoint)
	{
		_nextWaypointIndex = Waypoints.IndexOf(waypoint) - 1;
		ReachedWaypoint = true;
	}

	// The curve (Catmull-Rom through the neighbouring waypoints) from where the element stands to its
	// next waypoint, both moved by PathDisplacement.
	public void UpdatePath()
	{
		NextWaypointIndex = _nextWaypointIndex;

		int step = GoingBack ? -1 : 1;
		Vector3 start = (Enemy != null) ? Enemy.CachedTransform.position : Animal.CachedTransform.position;
		Vector3 end = NextWaypointPosition;
		Vector3 before = WaypointPosition(_previousWaypointIndex - step);
		Vector3 after = WaypointPosition(_nextWaypointIndex + step);
		Vector3 control1 = start + (end - before) / 6f;
		Vector3 control2 = end - (after - start) / 6f;

		BezierPoints.Clear();
		for (int i = 1; i <= _BEZIER_POINTS; i++)
		{
			float t = (float)i / _BEZIER_POINTS;
			float u = 1f - t;
			BezierPoints.Add(u * u * u * start + 3f * u * u * t * control1 + 3f * u * t * t * control2 + t * t * t * end);
		}

		NextBezierPointIndex = 0;
		SetNextPathPosition(BezierPoints[0]);
	}

	public void IncrementBezierPoint()
	{
		// After the curve's last step the element heads straight for its waypoint (which another
		// behaviour may have moved).
		if (NextBezierPointIndex < BezierPoints.Count - 1)
		{
			NextBezierPointIndex++;
			SetNextPathPosition(BezierPoints[NextBezierPointIndex]);
		}
		else
		{
			SetNextPathPosition(NextWaypointPosition);
		}
	}

	private Vector3 WaypointPosition(int index)
	{
		return Waypoints[Mathf.Clamp(index, 0, Waypoints.Count - 1)].Position + PathDisplacement;
	}

	private void SetNextPathPosition(Vector3 position)
	{
		NextPathPosition = position;

		// An animal walks its run direction (an enemy aims at NextPathPosition itself), and the
		// field's edges read it.
		if (Animal == null) return;
		Vector2 direction = position - Animal.CachedTransform.position;
		if (direction != Vector2.zero)
		{
			Animal.BehaviorsData.SetWalkData(direction, Animal.BehaviorsData.RunSpeed);
		}
	}
}
