/*
 * Base component for level missions. It holds the goal, the progress and the failure state, raises
 * events when progress or completion changes, and reacts to level state changes. Subclasses set
 * MissionType and provide SetMission to fill Goal and OriginalGoal. Entering START from any state
 * except PAUSE restarts the mission, and entering PLAYING from MISSION_FAIL continues it.
 * SetContinueInfo decides how many extra enemies or chances the next attempt gets.
 */
using UnityEngine;

public class LevelMission : MonoBehaviour
{
    /// <summary>
    /// Maps each mission type to a text id. A type with no entry here throws KeyNotFoundException
    /// when indexed.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<EMISSION_TYPE, int> MISSION_TEXTS = new System.Collections.Generic.Dictionary<EMISSION_TYPE, int>() {
        {EMISSION_TYPE.KILL, 1003},
        {EMISSION_TYPE.SURVIVE_TIME, 1007},
        {EMISSION_TYPE.SCORE, 1011},
        {EMISSION_TYPE.BOSS, 1012}
    };

    /// <summary>
    /// Only KILL and BOSS have an icon entry, so lookups for the other types must not use the
    /// indexer.
    /// </summary>
    public static readonly System.Collections.Generic.Dictionary<EMISSION_TYPE, string> MISSION_SPRITES = new System.Collections.Generic.Dictionary<EMISSION_TYPE, string>() {
        {EMISSION_TYPE.KILL, "goals_blargh1"},
        {EMISSION_TYPE.BOSS, "Mission_Icons_Boss"}
    };

    public int OriginalGoal { get; set; }
    public int Goal { get; set; }
    public int EnemyType { get; set; }

    public int ExtraEnemies { get; protected set; }
    public int ExtraChance { get; protected set; }
    public EMISSION_TYPE MissionType { get; protected set; }

    public bool IsFailed { get; set; }
    public event System.Action EventUpdateCurrentValue;

    protected bool _isTimerActive = false;
    protected float _enemies_bonus_percentage = 0.2f;
    public float CurrentValue
    {
        get { return _currentValue; }
        protected set
        {
            // The value is clamped to Goal, and EventUpdateCurrentValue is raised on every
            // assignment, even when the value is unchanged. Example: with Goal 10, setting 12
            // stores 10. Goal must therefore be set before progress is written.
            _currentValue = value > Goal ? Goal : value;
            if (EventUpdateCurrentValue != null)
            {
                EventUpdateCurrentValue();
            }
        }
    }
    private float _currentValue;

    public event System.Action EventMissionCompleted;
    public bool IsCompleted
    {
        get { return _completed; }
        protected set
        {
            // EventMissionCompleted is raised on every assignment, including the false written by
            // Awake and Restart, so listeners must read IsCompleted rather than assume the mission
            // was completed.
            _completed = value;
            if (EventMissionCompleted != null)
            {
                EventMissionCompleted();
            }
        }
    }
    private bool _completed;

	// Use this for initialization
	public virtual void Awake ()
    {
        IsCompleted = false;
        IsFailed = false;

        CurrentValue = 0.0f;

        ExtraEnemies = 0;
        ExtraChance = 0;
	}

    public virtual void OnEnable()
    {
        LevelManager.EventNewLevelState += LevelStateChanged;
    }

    public virtual void OnDisable()
    {
        LevelManager.EventNewLevelState -= LevelStateChanged;
    }

    #region CONTINUE_METHODS
    public virtual void SetContinueInfo()
    {
        // Removes the enemies still left in the level from the extra enemies granted. Example:
        // ExtraEnemies 5 and EnemiesLeft 8 give -3, which is then clamped to 0.
        ExtraEnemies -= LevelManager.GetInstance().EnemiesLeft;

        //Avoid negative extra enemies
        if (ExtraEnemies < 0)
        {
            ExtraEnemies = 0;
        }
    }

    public virtual void ContinueMission()
    {
        IsFailed = false;
    }
    #endregion

    #region LEVEL_METHODS
    public virtual void LevelFailed()
    {
    }

    public void TogglePause()
    {
        // This only flips the flag. SurviveTimeMission reads it in Update to pause or resume its
        // timer.
        _isTimerActive = !_isTimerActive;
    }

    public virtual void Restart()
    {
        IsFailed = false;
        IsCompleted = false;

        CurrentValue = 0.0f;

        // Restores the goal set by SetMission, undoing any change made to Goal during play.
        Goal = OriginalGoal;
    }

    public virtual void Update()
    {

    }

    public void LevelClear()
    {
        // This only ever sets IsFailed. A mission that has met its goal keeps whatever IsFailed
        // value it already had.
        if (CurrentValue < Goal && !IsCompleted)
        {
            IsFailed = true;
        }
    }
    public void Remove()
    {
        // DestroyImmediate removes the component at once, not at the end of the frame.
        DestroyImmediate(this);
    }
    #endregion

    private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
    {
        switch (newState)
        {
            case ELEVEL_STATE.START:
                {
                    // Leaving a pause back into START keeps the current progress instead of
                    // restarting.
                    if (previousState != ELEVEL_STATE.PAUSE)
                    {
                        Restart();
                    }
                    break;
                }
            case ELEVEL_STATE.PLAYING:
                {
                    if (previousState == ELEVEL_STATE.MISSION_FAIL)
                    {
                        ContinueMission();
                    }
                    break;
                }
        }
    }

    protected void Completed()
    {
        IsCompleted = true;
    }
}
