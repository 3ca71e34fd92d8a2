/*
 * Counts elapsed seconds toward a time goal while the timer is on, and completes the mission when
 * the goal is reached. Entering START turns the timer on, and TogglePause flips it. If the game
 * ends before completion, the mission is marked failed and LevelManager is told.
 */
using UnityEngine;

public class SurviveTimeMission : LevelMission
{
    public SurviveTimeMission()
    {
        // Set in the constructor; the base Awake does not touch MissionType.
        MissionType = EMISSION_TYPE.SURVIVE_TIME;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        LevelManager.EventNewLevelState += LevelStateChanged;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        LevelManager.EventNewLevelState -= LevelStateChanged;
    }

    private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
    {
        switch (newState)
        {
            case ELEVEL_STATE.GAME_OVER:
                {
                    if (!IsCompleted)
                    {
                        IsFailed = true;
                        LevelManager.GetInstance().MissionFailed();
                    }
                    break;
                }
            case ELEVEL_STATE.START:
                {
                    _isTimerActive = true;
                    break;
                }
        }
    }

    public override void Update()
    {
        if (IsCompleted || !_isTimerActive)
        {
            return;
        }

        // Time.deltaTime is scaled, so a lower timeScale slows the count. Example: Goal 30
        // completes after 30 scaled seconds.
        CurrentValue += Time.deltaTime;

        if (CurrentValue >= Goal)
        {
            // The setter already clamps the value, so this assignment only raises
            // EventUpdateCurrentValue once more.
            CurrentValue = Goal;
            Completed();
        }
    }

    public void SetMission(int time)
    {
        Goal = time;
        OriginalGoal = time;
        CurrentValue = 0.0f;
    }

    public override void ContinueMission()
    {
        if (!IsCompleted && IsFailed)
        {
            base.ContinueMission();
        }
    }
}
