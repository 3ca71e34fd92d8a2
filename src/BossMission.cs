/*
 * Runs a boss-fight mission. It counts bosses whose life drops to zero against a goal, starts a
 * short last-hit slow motion, and creates a menu boss when the level starts. SetMission must be
 * called first to set the boss type, the boss count and the starting life. LevelMission resets
 * progress on START and continues the mission after MISSION_FAIL, and this class also restores
 * CurrentLife on Restart. The slow-motion state is shared through LevelManager's IsBossSlowMotion
 * flag, which Update polls to run the countdown.
 */
using UnityEngine;

public class BossMission : LevelMission
{
    #region CONST
    /// <summary>
    /// This is measured in scaled time, because Update subtracts Time.deltaTime. At the timeScale
    /// of 0.1 set in StartSlowmotion, 0.2 scaled seconds take about 2 real seconds.
    /// </summary>
    const float _LAST_HIT_SLOW_MOTION_TIME = 0.2f;
    #endregion

    #region PRIVATE_MEMBERS
    float _slowMotionTime = 0.0f;
    #endregion

    #region PUBLIC_MEMBERS
    public BossEnemy Boss { get; set; }
    public BossEnemy MenuBoss { get; set; }
    public EBOSS_TYPE BossType { get; private set; }
 
    public int BossLife { get; private set; }
    public int CurrentLife { get; private set; }
    #endregion

    #region UNITY_CALLS
    public override void Awake()
    {
        // The base Awake resets the completion, failure and progress values before this class sets
        // its own type.
        base.Awake();
        MissionType = EMISSION_TYPE.BOSS;
        _slowMotionTime = 0.0f;
    }

    public void SetMission(EBOSS_TYPE bossType, int nBosses, int life)
    {
        BossType = bossType;
        Goal = nBosses;
        OriginalGoal = nBosses;

        BossLife = life;
        CurrentLife = life;
    }


    public override void OnEnable()
    {
        base.OnEnable();
        // LevelMission also subscribes its own private handler to EventNewLevelState, so both
        // handlers run on each state change.
        EnemyManager.EventBossSmashed += BossSmashed;

        LevelManager.EventNewLevelState += LevelStateChanged;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        EnemyManager.EventBossSmashed -= BossSmashed;

        LevelManager.EventNewLevelState -= LevelStateChanged;
    }

    public override void Update()
    {
        // The countdown only runs while the shared LevelManager flag is set, and StopSlowMotion
        // clears that flag when the time runs out.
        if (LevelManager.GetInstance().IsBossSlowMotion)
        {
            _slowMotionTime -= Time.deltaTime;

            if (_slowMotionTime <= 0.0f)
            {
                StopSlowMotion();
            }
        }
    }

    public override void Restart()
    {
        base.Restart();
        // This puts back the full life given to SetMission, so a restarted level starts with an
        // unhit boss.
        CurrentLife = BossLife;
    }

    #endregion

    #region MISSION FUNCTIONS
    /// <summary>
    /// Receives the boss's remaining life after a hit. Only a hit that leaves zero or less counts
    /// as a defeated boss. IsCompleted is recomputed on every defeat, and its setter raises
    /// EventMissionCompleted even while the value is still false. Example with Goal 2: the first
    /// defeat gives CurrentValue 1 and IsCompleted false, and the second gives 2 and true.
    /// </summary>
    private void BossSmashed(int life)
    {
        CurrentLife = life;
        if (CurrentLife <= 0)
        {
            ++CurrentValue;
            IsCompleted = CurrentValue >= Goal;
            StartSlowmotion();
        }
    }

    public override void SetContinueInfo()
    {
        // A boss mission gives the player one extra chance instead of extra enemies.
        ExtraChance = 1;
    }

    /// <summary>
    /// Boss must be assigned before this runs, because it is dereferenced without a check.
    /// ExtraChance goes back to 0 once the chance has been used.
    /// </summary>
    public override void ContinueMission()
    {
        if (!IsCompleted && IsFailed)
        {
            base.ContinueMission();
            Boss.ContinueComplete();

            ExtraChance = 0;
        }
    }

    private void StartSlowmotion()
    {
        SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_LAST_HIT_SLOW_MOTION, ESOUND_TYPE.FX);
        SmashTime_SoundManager.GetInstance().SetSoundParameter("LastHit", 1.0f, ESOUND_TYPE.MUSIC);
        // Slows the whole game to a tenth of its normal speed until StopSlowMotion puts it back to
        // 1.
        Time.timeScale = 0.1f;
        _slowMotionTime = _LAST_HIT_SLOW_MOTION_TIME;
        LevelManager.GetInstance().IsBossSlowMotion = true;
    }

    private void StopSlowMotion()
    {
        LevelManager.GetInstance().IsBossSlowMotion = false;
        Time.timeScale = 1.0f;
        _slowMotionTime = 0.0f;
        SmashTime_SoundManager.GetInstance().SetSoundParameter("LastHit", 0.0f, ESOUND_TYPE.MUSIC);
    }
    #endregion

    #region BOSSES
    private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
    {
        // The MenuBoss null check means the menu boss is only created once, and later STARTs reuse
        // it. A BossType not listed in the switch leaves MenuBoss null, so the setup below is
        // skipped.
        if (newState == ELEVEL_STATE.START && MenuBoss == null)
        {
            switch (BossType)
            {
                case EBOSS_TYPE.BLARGH:
                    MenuBoss = Blargh.CreateMenuBoss();
                    break;
                case EBOSS_TYPE.BLERGH:
                    MenuBoss = Blergh.CreateMenuBoss();
                    break;
                case EBOSS_TYPE.BLIRGH:
                    MenuBoss = Blirgh.CreateMenuBoss();
                    break;
            }

            if (MenuBoss != null)
            {
                MenuBoss.IsBossMenu = true;
                MenuBoss.transform.parent = PoolManager.Instance.transform;
                // Moves the menu boss 10 units above the position it was created at, keeping its x
                // and z.
                MenuBoss.transform.position = new Vector3(MenuBoss.transform.position.x, MenuBoss.transform.position.y + 10.0f, MenuBoss.transform.position.z);
            }
        }
    }
    #endregion
}
