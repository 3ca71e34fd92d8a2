/*
 * Tracks the running score toward a goal through GameManager's score event and completes once the
 * score reaches it. On a continue, it adds a bonus to ExtraEnemies before the base class subtracts
 * the enemies still left.
 */
using UnityEngine;

public class ScoreMission : LevelMission
{
    public ScoreMission()
    {
    }

    public override void Awake()
    {
        base.Awake();
        MissionType = EMISSION_TYPE.SCORE;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        GameManager.EventUpdatedScore += UpdatedScore;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        GameManager.EventUpdatedScore -= UpdatedScore;
    }

    public override void SetContinueInfo()
    {
        if (LevelManager.GetInstance().CurrentLevel.IsLevelClear)
        {
            LevelClear();
        }

        // This starts from the current ExtraEnemies, which Awake sets to 0, rather than
        // recomputing it. Example: 20 gives ceil(4) = 4 for 24, and the base then subtracts
        // EnemiesLeft, clamping at 0.
        int percentageEnemies = Mathf.CeilToInt(ExtraEnemies * 0.2f);
        if (percentageEnemies > 10)
        {
            percentageEnemies = 10;
        }

        ExtraEnemies += percentageEnemies;

        base.SetContinueInfo();
    }

    public override void ContinueMission()
    {
        if (!IsCompleted && IsFailed)
        {
            base.ContinueMission();
        }
    }

    public void SetMission(int score)
    {
        Goal = score;
        OriginalGoal = score;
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

    private void UpdatedScore(int currentScore, int addScore)
    {
        if (IsCompleted)
        {
            return;
        }

        // The value is the total score, not an increment, and the setter clamps it to Goal.
        CurrentValue = currentScore;

        if (CurrentValue >= Goal)
        {
            Completed();
        }
    }
}
