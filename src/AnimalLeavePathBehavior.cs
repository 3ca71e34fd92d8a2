/*
 * One-shot behavior that makes an animal leave its waypoint path. CheckBehavior runs first: it
 * uses the waypoint and the path's ElementId to decide whether to leave, and stores the new run
 * direction. Start then marks the path as left, applies that direction at the current speed, and
 * stops at once.
 */
using UnityEngine;
using System.Collections.Generic;


public class AnimalLeavePathBehavior : AnimalBehavior {

    /// <summary>
    /// Set only by CheckBehavior and read by the Start that follows.
    /// </summary>
    private Vector3 _nextRunDirection;

    public AnimalLeavePathBehavior(Animal animal, Dictionary<EANIMAL_BEHAVIOR_TRIGGERS, System.Action> callbacks)
        : base(animal, EANIMAL_BEHAVIOR.LEAVE_PATH, callbacks) {
        
    }

    public override void Start()
    {
        base.Start();
        _animal.WavePath.HasLeftPath = true;
        _animal.BehaviorsData.SetWalkData(_nextRunDirection, _animal.BehaviorsData.RunSpeed);
        // Stopping inside Start fires the START and STOP callbacks back to back, so the behavior
        // never stays active.
        this.Stop();

    }

    public override bool CheckBehavior(Waypoint waypoint)
    {
        Waypoint currentWaypoint = waypoint;

        bool hasBehavior = false;

        if (currentWaypoint.doLeavePath && currentWaypoint.leavePathElementIds != null)
        {
            for (int i = 0; i < currentWaypoint.leavePathElementIds.Count; i++)
            {
                int id = currentWaypoint.leavePathElementIds[i];
                // The ids are read as ascending, so scanning stops at the first id past the
                // current ElementId.
                if (id > _animal.WavePath.ElementId) break;
                if (id != _animal.WavePath.ElementId) continue;

                //randomly set leave path direction if wave is a random wave
                if (_animal.BehaviorsData.AnimalWave.waveType == EWAVE_TYPE.PATTERN_RANDOM)
                {
                    int chanceDown = currentWaypoint.chanceDownDirection;
                    int chanceKeep = currentWaypoint.chanceKeepDirection;
                    int chanceNew = currentWaypoint.chanceNewDirection;
                    // The remaining share keeps the animal on its path. For example, down 20, keep
                    // 30 and new 10 give current 40: rolls 1–40 stay, 41–60 go down, 61–90 keep
                    // direction and 91–100 take the new direction.
                    int chanceCurrent = 100 - chanceDown - chanceKeep - chanceNew;
                        
                    // The integer Range excludes its upper bound, so rand runs from 1 to 100.
                    int rand = UnityEngine.Random.Range(1, 101);
                    if (rand <= chanceCurrent)
                    {
                        // Staying returns immediately and skips any later matching id.
                        return false;
                    }
                    else if (rand <= chanceCurrent + chanceDown)
                    {
                        // The roll is written onto the shared waypoint, so it stays as that
                        // waypoint's leaveDirection.
                        currentWaypoint.leaveDirection = ELEAVE_PATH.DOWN_DIRECTION;
                    }
                    else if (rand <= chanceCurrent + chanceDown + chanceKeep)
                    {
                        currentWaypoint.leaveDirection = ELEAVE_PATH.KEEP_DIRECTION;
                    }
                    else if (rand <= chanceCurrent + chanceDown + chanceKeep + chanceNew)
                    {
                        currentWaypoint.leaveDirection = ELEAVE_PATH.NEW_DIRECTION;
                    }

                }

                switch (currentWaypoint.leaveDirection)
                {
                    case ELEAVE_PATH.DOWN_DIRECTION:
                        _nextRunDirection = EnemyData.BASE_RUN_DIRECTION;
                        break;
                    case ELEAVE_PATH.KEEP_DIRECTION:
                        _nextRunDirection = _animal.BehaviorsData.RunDirection;
                        break;
                    case ELEAVE_PATH.NEW_DIRECTION:
                        _nextRunDirection = currentWaypoint.leaveNewDirection;
                        break;
                }
                hasBehavior = true;
            }
        }

        return hasBehavior;
    }
}
