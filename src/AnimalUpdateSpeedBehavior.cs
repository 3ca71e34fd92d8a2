/*
 * Sets an animal's walking speed at waypoints that ask for it. CheckBehavior decides whether the
 * change fires for the current waypoint and wave element. Start then applies a random speed taken
 * from the next waypoint's range and stops straight away, so the behavior acts once.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnimalUpdateSpeedBehavior : AnimalBehavior
{
	public AnimalUpdateSpeedBehavior(Animal animal, Dictionary<EANIMAL_BEHAVIOR_TRIGGERS, System.Action> callbacks) : base(animal, EANIMAL_BEHAVIOR.UPDATE_SPEED, callbacks) { }

	public override void Start()
	{
		base.Start();

		Waypoint wp = _animal.WavePath.Waypoints[_animal.WavePath.NextWaypointIndex];
		// Float Random.Range, so the speed can be anything from minSpeed to maxSpeed. The run
		// direction is kept and only the speed is replaced.
		float updateSpeed = UnityEngine.Random.Range(wp.minSpeed, wp.maxSpeed);

		_animal.BehaviorsData.SetWalkData(_animal.BehaviorsData.RunDirection, updateSpeed);

		Stop();
	}

	public override bool CheckBehavior(Waypoint currentWaypoint)
	{
		bool behaviorActive = false;
		if (currentWaypoint.updateSpeed && currentWaypoint.updateSpeedElementIds != null)
		{
			for (int i = 0; i < currentWaypoint.updateSpeedElementIds.Count; i++)
			{
				int elementId = currentWaypoint.updateSpeedElementIds[i];
				// The id list is treated as ascending, so the scan ends at the first id above the
				// current ElementId.
				if (elementId > _animal.WavePath.ElementId)
				{
					break;
				}
				if (elementId == _animal.WavePath.ElementId)
				{
					int chanceToUpdateSpeed = currentWaypoint.chanceSpeed;
					// Integer Random.Range(0, 100) returns 0..99, so chanceSpeed works as a
					// percent: 30 fires on rolls 0..29, 100 always fires and 0 never does.
					if (chanceToUpdateSpeed > UnityEngine.Random.Range(0, 100))
					{
						behaviorActive = true;
					}
				}	
			}
		}
		return behaviorActive;
	}
}
