/*
 * Pauses an animal at a waypoint for a random time. CheckBehavior matches the path's ElementId
 * against the waypoint's stop ids and rolls a duration between the waypoint's min and max. Update
 * counts that time down while the behavior is active and calls Stop when it runs out.
 */
using UnityEngine;
using System.Collections.Generic;


public class AnimalStopBehavior : AnimalBehavior {

	private float _stopTime;

    public AnimalStopBehavior(Animal animal, Dictionary<EANIMAL_BEHAVIOR_TRIGGERS, System.Action> callbacks) : base(animal, EANIMAL_BEHAVIOR.STOP, callbacks)
    {

    }
	
	public override void Update (float deltaTime)
	{
		if (this.IsActive == false) return;
		
        _stopTime -= Time.deltaTime;

		if (_stopTime > 0) return;
		
		this.Stop();
	}

    public override bool CheckBehavior(Waypoint currentWaypoint)
    {
        bool hasBehavior = false;
        if (currentWaypoint.doStop && currentWaypoint.stopElementIds != null)
        {
            for (int i = 0; i < currentWaypoint.stopElementIds.Count; i++)
            {
                int id = currentWaypoint.stopElementIds[i];
                // This is the same ascending-id scan as for leaving the path, and the first match
                // sets the time and ends the loop.
                if (id > _animal.WavePath.ElementId) break;
                if (id != _animal.WavePath.ElementId) continue;

                hasBehavior = true;
                _stopTime = UnityEngine.Random.Range(currentWaypoint.minStopDuration, currentWaypoint.maxStopDuration);
                break;
            }
        }

        return hasBehavior;
    }
}
