/*
 * Holds one animal's runtime behavior state: its wave, registered behaviors, per-waypoint behavior
 * lists copied from the wave path, and its run direction and speed. ResetData clears the behaviors
 * and motion, ResetBehaviors refills the waypoint lists, and SetWalkData keeps RunVector in step
 * with direction and speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimalBehaviorsData{

    private readonly Animal _animal;

    public AnimalBehaviorsData(Animal animal)
    {
        _animal = animal;
        WaypointBehaviors = new List<List<EANIMAL_BEHAVIOR>>();
        Behaviors = new Dictionary<EANIMAL_BEHAVIOR, AnimalBehavior>();
        BehaviorsList = new List<AnimalBehavior>();
    }

    public Wave AnimalWave { get; set; }

    public EANIMAL_BEHAVIOR StartBehavior { get; set; }

    public List<List<EANIMAL_BEHAVIOR>> WaypointBehaviors { get; set; }

    public List<AnimalBehavior> BehaviorsList { get; set; } 

    public Dictionary<EANIMAL_BEHAVIOR, AnimalBehavior> Behaviors { get; set; }

    public bool IgnoreExitCollider { get; set; }

    public bool BlockSmashes { get; set; }

    public Vector3 SpawnPosition { get; set; }

    public Vector3 StartPosition { get; set; }

    public float StartDelay { get; set; }

    public Vector2 RunDirection { get; set; }

    public float RunSpeed { get; set; }

    public Vector2 RunVector { get; set; }

    /// <summary>
    /// Leaves WaypointBehaviors, StartBehavior, the wave and the positions untouched.
    /// </summary>
    public void ResetData()
    {
        Behaviors.Clear();
        BehaviorsList.Clear();
        RunDirection = new Vector2(0, 0);
        RunVector = new Vector2(0, 0);
        RunSpeed = 0;
        BlockSmashes = false;
    }

    public void ResetBehaviors(bool allWaypoints, int waypointIndex = 0)
    {
        if (allWaypoints)
        {
            // Rebuilds one list per waypoint, in the same order as WavePath.Waypoints, and a
            // waypoint with a null stack gets an empty list. Items go into new lists, so editing
            // WaypointBehaviors leaves the waypoints' stacks unchanged.
            WaypointBehaviors.Clear();
            for (int i = 0; i < _animal.WavePath.Waypoints.Count; i++)
            {
                WaypointBehaviors.Add(new List<EANIMAL_BEHAVIOR>());
                if (_animal.WavePath.Waypoints[i].AnimalBehaviorsStack == null) continue;
                for (int j = 0; j < _animal.WavePath.Waypoints[i].AnimalBehaviorsStack.Count; j++)
                {
                    WaypointBehaviors[i].Add(_animal.WavePath.Waypoints[i].AnimalBehaviorsStack[j]);
                }
            }
        }
        else
        {
            // A single-waypoint reset indexes an existing list, so a full reset must have run
            // first.
            WaypointBehaviors[waypointIndex].Clear();
            if (_animal.WavePath.Waypoints[waypointIndex].AnimalBehaviorsStack == null) return;
            for (int j = 0; j < _animal.WavePath.Waypoints[waypointIndex].AnimalBehaviorsStack.Count; j++)
            {
                WaypointBehaviors[waypointIndex].Add(_animal.WavePath.Waypoints[waypointIndex].AnimalBehaviorsStack[j]);
            }
        }
        
        
    }

    public void SetWalkData(Vector2 runDirection, float runSpeed)
    {
        RunDirection = runDirection;
        RunSpeed = runSpeed;
        // Normalizing makes RunVector's length equal runSpeed: direction (3,4) with speed 2 gives
        // (1.2,1.6), and a zero direction gives a zero vector.
        RunVector = runDirection.normalized * runSpeed;
    }
}
