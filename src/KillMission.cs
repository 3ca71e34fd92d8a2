/*
 * Counts kills of one enemy type toward a goal, or kills of any type when EnemyType is -1, and
 * completes the mission when the goal is reached. Kills are ignored while
 * EnemyManager.PreventKillMissionUpdate is set. On a continue, the mission grants extra enemies
 * equal to the kills still needed plus a 20% bonus, with the bonus capped at 10.
 */
using UnityEngine;

public class KillMission : LevelMission
{
    public KillMission()
    {
    }

    public override void Awake()
    {
        base.Awake();
        MissionType = EMISSION_TYPE.KILL;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        EnemyManager.EventEnemyKilled += EnemyKilled;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        EnemyManager.EventEnemyKilled -= EnemyKilled;
    }

    public void SetMission(int enemyType, int numSmashes)
    {
        EnemyType = enemyType;
        Goal = numSmashes;
        OriginalGoal = numSmashes;
    }

    public override void SetContinueInfo()
    {
        // If the level is already clear, LevelClear marks the mission failed when the goal has not
        // been met.
        if (LevelManager.GetInstance().CurrentLevel.IsLevelClear)
        {
            LevelClear();
        }

        // ExtraEnemies is recomputed here from scratch, and the base SetContinueInfo is not
        // called, so enemies still left in the level are not subtracted. Example: Goal 30 and
        // CurrentValue 12 give 18, plus ceil(3.6) = 4, for 22 in total. With 100 kills remaining
        // the bonus would be 20, which is capped to 10, giving 110.
        ExtraEnemies = (int)(Goal - CurrentValue);

        int percentageEnemies = Mathf.CeilToInt(ExtraEnemies * 0.2f);
        if (percentageEnemies > 10)
        {
            percentageEnemies = 10;
        }

        ExtraEnemies += percentageEnemies;
    }

    public override void ContinueMission()
    {
        if (!IsCompleted && IsFailed)
        {
            base.ContinueMission();
        }
    }

    #region EXPERIMENTAL
    private void RandomEnemies()
    {
        int nEnemies = ExtraEnemies;
        for (int i = 0; i < PoolManager.Instance.MaxEnemyLevel; ++i)
        {
            if (nEnemies <= 0)
                continue;

            int e = UnityEngine.Random.Range(1, nEnemies + 1);
            nEnemies -= e;
        }
    }
    #endregion

    private void EnemyKilled(EENEMY_TYPE enemyType)
    {
        if (EnemyManager.Instance.PreventKillMissionUpdate)
        {
            return;
        }

        // The enemy enum is cast to int so it can be compared with the stored EnemyType.
        if (EnemyType == -1 || EnemyType == (int)enemyType)
        {
            // Kills after completion are not counted. The CurrentValue setter would clamp them to
            // Goal anyway.
            if (!IsCompleted)
            {
                CurrentValue++;
                if (CurrentValue >= Goal)
                {
                    Completed();
                }
            }
        }
    }
}
