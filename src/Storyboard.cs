/*
 * Runs a scripted tutorial sequence on the level or arena object, one StoryboardStep at a time.
 * Awake decides whether it should run at all, and Start subscribes to the level or arena state
 * events. When the game first enters PLAYING, InitStoryboard defers the first NextStep to the end
 * of the frame. On each step, NextStep first drops the previous step's listeners through
 * OnDisable, then one frame later subscribes the exit condition for the new step, registers any
 * branch condition and runs the step's enter actions in array order. Update drives the timed
 * exits, the input lock during animations and the slow-motion reset. Once the index passes
 * numSteps, the game returns to PLAYING and the storyboard is recorded as done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Storyboard : MonoBehaviour
{
    #region ENUMERATORS

    /// <summary>
    /// Decides what NextStep listens for before moving past a step. Every listener it adds is
    /// removed again by OnDisable at the start of the following NextStep.
    /// </summary>
    public enum ESTEP_EXITCONDITION
    {
        SMASH_ENEMY,
        /// <summary>
        /// Advances when a fully shown balloon is clicked, or automatically after _BALLOON_TIME
        /// seconds.
        /// </summary>
        SKIP,
        /// <summary>
        /// When stepIncludeOnHero is set, the step waits until both the active enemy list and the
        /// active animal list are empty. Otherwise it advances on the first EventNoActiveElements.
        /// </summary>
        NO_ENEMIES_ANIMALS,
        TIME,
        ANIMATION,
        /// <summary>
        /// Advances once the enemies still queued in the level plus the active enemies drop to
        /// stepEnemiesRemaining or below.
        /// </summary>
        ENEMIES_REMAINING
    }

    /// <summary>
    /// A branch stays subscribed across later steps until RemoveBranchConditions or OnDestroy
    /// clears it, so it can fire during any step after the one that set it.
    /// </summary>
    public enum ESTEP_BRANCHCONDITION
    {
        NONE,
        SMASH_ANIMAL
    }

    /// <summary>
    /// Actions run in the order they appear in a step's animationTriggers array, each reading only
    /// its own group of fields from the step.
    /// </summary>
    public enum ESTEP_ENTERACTION
    {
        COLLIDERS,
        ANIMATION_PLAY,
        LEVEL_STATE_CHANGE,
        INPUT,
        SPAWN_N_WAVES,
        SHOW_BALLOON,
        WAVE_COLLIDERS,
        HERO_ANIMATION,
        GAMEOBJECTS,
        WAVE_SPAWN,
        PREVENT_HERO_SHOOT,
        HOLD_SMASHED_ENEMIES,
        HIDE_DORRAVIA,
        STOP_MISSION_COUNTERS,
        HIDE_HUD,
        /// <summary>
        /// Clears this storyboard's listeners and branches, then hands control to jumpStoryboard at
        /// jumpStep. Any actions listed after it in the same step still run.
        /// </summary>
        JUMP_TO_STORYBOARD,
        REMOVE_BRANCH_EVENTS,
        EXECUTE_FUNCTION,
        PREVENT_ANIMAL_GAMEOVER,
        DISABLE_DORRAVIA,
        PREVENT_PAUSE,
        HIDE_HERO,
        DISABLE_FINGERPRINT,
        ENABLE_SLOWMOTION,
        PLAY_SOUND,
        LOW_PASS_MUSIC,
        STOP_SOUND_LOOP,
        HIDE_WAVES,
        PREVENT_MULTIPLIER_RESET,
        PREVENT_SHOW_MULTIPLIER,
        FORCE_COMBO,
        PREVENT_ARENA_TIMER,
        ACTIVATE_COMBO_TIMER
    }

    public enum EBALLOON_TARGET
    {
        HERO,
        DORRAVIA,
        OTHER,
        /// <summary>
        /// With NONE the pointer line ends at the balloon itself and so has no length.
        /// </summary>
        NONE
    }

    /// <summary>
    /// Selects the HUD elements toggled by HIDE_HUD. ALL and STARS only touch the stars in level
    /// mode.
    /// </summary>
    public enum EHUD_PARTS
    {
        ALL,
        MULTIPLIER,
        SCORE,
        GOALS,
        COMBO,
        STARS
    }

    #endregion

    #region CLASES

    /// <summary>
    /// Holds one step's settings as a flat set of fields. Only the fields belonging to the chosen
    /// exit condition, branch condition and enter actions are read.
    /// </summary>
    [Serializable]
    public class StoryboardStep
    {
        public bool showStep;
        public ESTEP_EXITCONDITION stepType;
        public ESTEP_BRANCHCONDITION branchCondition;
        /// <summary>
        /// Lists the enter actions run when the step starts. Duplicates run once per entry.
        /// </summary>
        public ESTEP_ENTERACTION[] animationTriggers;
        
        // Play Animation - Exit Condition
        public Animation stepAnimation;
        /// <summary>
        /// Must name a clip present on stepAnimation, because its length becomes the step's
        /// duration.
        /// </summary>
        public string stepAnimationClip;
        
        // Smash animal - Exit Condition
        public bool stepIncludeOnHero; // Animals not included will be counted as enemies
        
        /// <summary>
        /// Threshold compared with queued plus active enemies; for example, 2 lets the step end
        /// while two enemies are still left.
        /// </summary>
        public int stepEnemiesRemaining;

        
        #region ENTER VARIABLES

        public int numAnimationTriggers;
        
        // COLLIDERS
        public bool[] enableColliders;
        /// <summary>
        /// Paired by index with enableColliders, so that array needs at least as many entries. Null
        /// colliders are skipped.
        /// </summary>
        public Collider2D[] colliders;
        public int numColliders;
        
        // ANIMATION
        public Animation animationToPlay;
        public string clipToPlay;
        /// <summary>
        /// When set, input is turned off until the clip's length has elapsed, and Update then turns
        /// it back on.
        /// </summary>
        public bool disableInputsDuringAnimation;

        // BALLOON
        public int languageId;
        public Color textColor;
        public bool balloonShouting;
        public EBALLOON_TARGET balloonTarget;
        public Transform otherBalloonTarget;
        public Vector2 additionalBalloonOffset;
        /// <summary>
        /// Interpolation factor for the pointer line's end point: 0 reaches the target, 1 pulls it
        /// back onto the balloon.
        /// </summary>
        public float balloonLineSlerp;

        //LEVEL STATE CHANGE
        public ELEVEL_STATE newLevelState;
        
        //INPUTS
        public bool inputsOn;
        
        //WAVES SPAWN
        public int wavesToSpawn;
        
        // WAVE COLLIDERS
        public Wave[] collWaves;
        public int numWaveColliders;
        /// <summary>
        /// Paired by index with collWaves. A false entry blocks smashes on that wave's current
        /// enemies or animals.
        /// </summary>
        public bool[] enableWaveColliders;

        // HERO ANIMATION
        public EHERO_ANIMATION heroAnimation;
        public bool suppressAnimationSound;
        /// <summary>
        /// When set, the hero is returned to Idle and heroAnimation is ignored.
        /// </summary>
        public bool backToGameplay;

        // GAMEOBJECT ENABLE / DISABLE
        public GameObject[] gameObjects;
        /// <summary>
        /// Paired by index with gameObjects. Objects enabled here are also switched off when the
        /// storyboard finishes.
        /// </summary>
        public bool[] enableGameObjects;
        public int numGameObjects;

        // WAVE SPAWN (NEW RULE)
        public bool enableWaveSpawn;
        /// <summary>
        /// Written to the level's ExcludeLastWaves before the wave stack resumes. It has no effect
        /// in arena mode.
        /// </summary>
        public int wavesToExclude;
        public bool showCountdownOnResumeWaveSpawn;

        // PREVENT HERO SHOOT
        public bool preventHeroShoot;
        
        //PREVENT KILL MISSION UPDATE
        public bool preventKillMissionUpdate;
        
        //HIDE DORRAVIA OR MOVE IT
        public bool hideDorravia;
        /// <summary>
        /// Only turns off the collider, unlike hideDorravia, which deactivates the whole object.
        /// </summary>
        public bool disableDorravia;
        
        //STOP MISSION COUNTERS
        public bool stopMissionCounters;
        
        //TIME EXIT CONDITION
        public float stepTime;
        
        //HIDE HUD PARTS
        public EHUD_PARTS hudParts;
        public bool hideHudParts;

        //JUMP TO STORYBOARD
        public Storyboard jumpStoryboard;
        /// <summary>
        /// Counted from 1 by JumpStep: 1 starts at the first element, and 0 behaves like 1.
        /// </summary>
        public int jumpStep;

        //BRANCH CONDITION JUMP STORYBOARD
        public Storyboard branchJumpStoryboard;
        /// <summary>
        /// Counted from 1 like jumpStep and passed to branchJumpStoryboard.JumpStep when an animal
        /// is smashed.
        /// </summary>
        public int branchJumpStep;
        
        //EXECUTE FUNCTION
        public GameObject functionObject;
        /// <summary>
        /// Sent with Unity's SendMessage to functionObject, so it names a method on one of that
        /// object's components.
        /// </summary>
        public string functionName;
        
        //PREVENT GAMEOVER
        public bool preventAnimalGameover;
        
        //PAUSE
        public bool preventPause;
        
        //DISABLE HERO
        public bool hideHero;
        
        //DISABLE FINGERPRINT
        public bool disableFingerprint;
        
        //SLOWMOTION TIME
        public bool enableSlowmotion;
        public float slowmotionTime;
        
        // PLAY SOUND
        public ESOUND soundToPlay;
        /// <summary>
        /// When set, the sound is played with the MUSIC and FX type flags combined instead of FX
        /// alone.
        /// </summary>
        public bool loopSound;
        
        public int musicLowPassValue;

        public ESOUND soundToStop;
        
        // HIDE WAVES
        public Wave[] hiddenWaves;
        public int numWavesHidden;
        /// <summary>
        /// Paired by index with hiddenWaves. True hides every MeshRenderer under each of that
        /// wave's active elements.
        /// </summary>
        public bool[] hideWaveRenderers;

        public bool preventMultiplierReset;

        public bool preventShowMultiplier;

        // FORCE ENEMY COMBO
        public EENEMY_TYPE[] forceComboEnemies;

        public bool preventArenaTimer;

        public bool activateComboTimer;
        #endregion
    }

    #endregion

    #region SERIALIZED VARIABLES

    [SerializeField]
    public StoryboardStep[] storyboardSteps;

    /// <summary>
    /// Bounds the step index in NextStep instead of the array length, so it must not exceed
    /// storyboardSteps.Length.
    /// </summary>
    public int numSteps;

    [SerializeField]
    public EHERO_TYPE storyboardPreventHero;
    [SerializeField]
    public EHERO_TYPE storyboardForceHero;
    #endregion

    #region PUBLIC VARIABLES

    /// <summary>
    /// With manualStart, Awake and Start subscribe nothing, and the storyboard is driven through
    /// JumpStep. forceUseHero swaps in storyboardForceHero for the duration.
    /// </summary>
    public bool manualStart, forceUseHero;

    /// <summary>
    /// Set when the storyboard is skipped in Awake or runs past its last step.
    /// </summary>
    public bool IsFinished { get; set; }

    #endregion PUBLIC VARIABLES
    
    #region PRIVATE VARIABLES

    private Level _level;
    private Arena _arena;
    /// <summary>
    /// Index into storyboardSteps. It is -1 before the first step, because NextStep increments
    /// before reading.
    /// </summary>
    private int _stepIndex;

    private float _currentTime;
    /// <summary>
    /// Duration in seconds measured from _currentTime for TIME, SKIP and ANIMATION exits.
    /// </summary>
    private float _targetTime;
    private float _animationTime;
    /// <summary>
    /// Start time of an input-locking animation; Update compares it against _animationTime.
    /// </summary>
    private float _currentAnimationTime;
    private bool _timedStep;
    /// <summary>
    /// Guards the state-change handlers so that only the first matching transition calls
    /// InitStoryboard.
    /// </summary>
    private bool _isInitiated;
    private bool _waitForAnimation;

    private GameObject _balloon;
    private ScrollableText _balloonText;
    private tk2dTextMesh _balloonComponent;
    private Collider2D _balloonCollider;
    private LineRenderer _balloonOuterLine;
    private LineRenderer _balloonInnerLine;
    private GameObject _balloonBursts;
    private GameObject _balloonContainer;

    /// <summary>
    /// Seconds before a SKIP step advances on its own if the balloon is never clicked.
    /// </summary>
    private const float _BALLOON_TIME = 8.0f;
    private const float _BALLOON_ARROW_EXTRA_Z = 0.001f;
    private const float _BALLOON_ANIMATION_TIME = 0.4f;
    private const float _INNER_LINE_SIZE = 0.1f;
    /// <summary>
    /// Measured in Time.time, which is scaled by timeScale, so at the 0.1 slow-motion scale this
    /// lasts about one real second.
    /// </summary>
    private const float _SLOWMOTION_TIME = 0.1f;

    private float _currentSlowMoTime;
    private bool _onSlowmotion;
    
    /// <summary>
    /// Objects enabled by GAMEOBJECTS actions. They are deactivated at the end of the storyboard;
    /// objects that a later step disables are not removed from the list.
    /// </summary>
    private List<GameObject> _extraObjects;
    
    //Enable this bool for debugging purposes.
    //This will force the game enter the storyboard mode
    //even if it's already completed, so that developers
    //can debug storyboards without them.
    private const bool _DEBUG_FORCE = false;

    private Hero _hero;

    /// <summary>
    /// Target storyboard and step used by AnimalSmashHandler while a SMASH_ANIMAL branch is active.
    /// </summary>
    private Storyboard _animalSmashStoryboard;
    private int _animalSmashStep;

    private int _targetEnemiesRemaining;//Used for ENEMIES_REMAINING exit condition

    public bool preventStoryboardStart;
    /// <summary>
    /// Start-up options: preventStartCountdown also changes which state transition starts the
    /// storyboard, and preventSetCombo is copied into both combo flags in SetData.
    /// </summary>
    public bool preventStartCountdown, preventBackgroundEffects, preventWaveStart, preventWithHero, preventSetCombo;

    /// <summary>
    /// The hero chosen before forceUseHero replaced it. OnDisable restores it once the component is
    /// really disabled.
    /// </summary>
    private EHERO_TYPE _previouslySelectedHero;
    private bool _heroForced;
    
    #endregion

    #region UNITY METHODS

    /// <summary>
    /// Called by Unity. Initial values.
    /// </summary>
    private void Awake()
    {
        // A disabled component skips all setup, so neither this storyboard nor its subscriptions
        // take effect.
        if (!enabled)
        {
            return;
        }

        //If a previous storyboard was done - never play again
        if ((preventWithHero && storyboardPreventHero == PlayerData.CurrentHero) ||
            (PlayerData.StoryboardLevelDone(PlayerData.CurrentLevel) && !_DEBUG_FORCE) || (GameManager.Instance.GameMode == EGAME_MODE.ARENA && PlayerData.Tutorial_Arena_Done))
        {
            // Disabling here also keeps Unity from calling Start and Update, so none of the state
            // events get subscribed.
            enabled = false;
            IsFinished = true;
            return;
        }
        
        // An empty storyboard leaves IsFinished false and does not create _extraObjects.
        if (storyboardSteps == null || storyboardSteps.Length == 0)
        {
            Debug.LogWarning("No steps found for this storyboard. Proceeding level normally.");

            return;
        }
        
        // Arena mode uses _arena. The SPAWN_N_WAVES action reads _level, which is only assigned in
        // level mode.
        if (GameManager.Instance.GameMode == EGAME_MODE.LEVEL)
        {
            _level = GetComponent<Level>();
            if (_level == null)
            {
                Debug.LogError("No level found on this object.");
            }
        }
        else
        {
            _arena = GetComponent<Arena>();
            if (_arena == null)
            {
                Debug.LogError("No Arena found on this object.");
            }
        }

        // With the index at -1, the first NextStep reads element 0.
        _stepIndex = -1;

        //Subscribe to event that leads to initiating storyboard
        if (!manualStart)
        {
            GameManager.EventDataReset += SetData;

            // Re-pausing on every data reset keeps waves from starting until a WAVE_SPAWN action
            // resumes them or the storyboard ends.
            if (preventWaveStart)
            {
                GameManager.EventDataReset += PauseWaveStack;
            }
        }
        
        _extraObjects = new List<GameObject>();
    }

    void Start()
    {
        // Runs only when Awake left the component enabled. It wires the start trigger and the
        // optional start-up overrides.
        if (!manualStart)
        {
            //Setup the storyboard if we are ready
            switch(GameManager.Instance.GameMode)
            {
                case EGAME_MODE.LEVEL:
                    LevelManager.EventNewLevelState += LevelStateChanged;
                    break;
                case EGAME_MODE.ARENA:
                    ArenaManager.EventNewArenaState += ArenaStateChanged;
                    break;
            }

            if (preventBackgroundEffects)
            {
                StartCoroutine(DisableBackgroundEffects());
            }

            if (preventWaveStart)
            {
                PauseWaveStack();
            }
            
            // The previous hero is stored before it is overwritten, so that OnDisable can put it
            // back.
            if (forceUseHero)
            {
                _previouslySelectedHero = PlayerData.CurrentHero;
                _heroForced = true;
                
                PlayerData.CurrentHero = storyboardForceHero;
                GameManager.Instance.LoadCurrentHero();
            }
        }
    }

    private void OnEnable()
    {
        // Starting a scene load runs the OnDestroy cleanup early, so static events stop pointing
        // at this instance.
        Loader.EventStartLoading += OnDestroy;
    }

    private void OnDisable()
    {
        // NextStep also calls this directly to drop the previous step's exit listeners.
        // Unsubscribing a handler that was never added has no effect, so it is safe to call on
        // every step.
        GameManager.EventSmashedEnemy -= NextStep;
        GameManager.EventNoActiveElements -= NextStep;
        GameManager.EventDataReset -= SetData;
        GameManager.EventSmashedEnemy -= CheckActiveElements;
        GameManager.EventNoActiveElements -= CheckActiveElements;
        EnemyManager.EventDeactivatedElement -= CheckEnemiesRemaining;
        
        // Removing the state handler here means that, after the first step, later level or arena
        // state changes cannot restart the storyboard.
        switch (GameManager.Instance.GameMode)
        {
            case EGAME_MODE.LEVEL:
                LevelManager.EventNewLevelState -= LevelStateChanged;
                break;
            case EGAME_MODE.ARENA:
                ArenaManager.EventNewArenaState -= ArenaStateChanged;
                break;
        }

        // Stops Update from firing another NextStep before the next step sets its own timer.
        _timedStep = false;

        // The balloon is hidden on every step change and only reappears if the new step has a
        // SHOW_BALLOON action.
        if (_balloon != null)
            _balloon.SetActive(false);

        // When NextStep calls this directly the component is still active, so the forced hero
        // stays in place until the component is actually disabled.
        if (forceUseHero && _heroForced && !isActiveAndEnabled)
        {
            PlayerData.CurrentHero = _previouslySelectedHero;
            _heroForced = false;
        }
    }

    private void OnDestroy()
    {
        // Removes the branch handler as well, since OnDisable deliberately leaves it subscribed.
        Loader.EventStartLoading -= OnDestroy;
        AnimalManager.EventAnimalSmashed -= AnimalSmashHandler;

        // The balloon is a separate instantiated object and would otherwise outlive this
        // storyboard.
        if (_balloon != null)
            Destroy(_balloon);
        
        if (preventWaveStart)
        {
            GameManager.EventDataReset -= PauseWaveStack;
        }
    }

    void Update()
    {
        // Timed exits are polled here. NextStep clears _timedStep through OnDisable, so each timer
        // fires only once.
        if (_timedStep)
        {
            if (Time.time - _currentTime >= _targetTime)
            {
                NextStep();
            }
        }

        // Turns input back on once the clip that ANIMATION_PLAY started has had its full length.
        if (_waitForAnimation)
        {
            if (Time.time - _currentAnimationTime >= _animationTime)
            {
                InputManager.Instance.InputEnabled = true;
                _waitForAnimation = false;
            }
        }

        // Restores normal speed and the music parameter after the scaled slow-motion window.
        if (_onSlowmotion)
        {
            if (Time.time - _currentSlowMoTime >= _SLOWMOTION_TIME)
            {
                SmashTime_SoundManager.GetInstance().SetSoundParameter("LastHit", 0, ESOUND_TYPE.MUSIC);
                Time.timeScale = 1;
                _onSlowmotion = false;
            }
        }
    }

    #endregion

    #region METHODS

    private void SetData()
    {
        // Runs on each data reset, so these overrides are applied again after every reset while
        // still subscribed.
        GameManager.Instance.PreventStartCountdown = preventStartCountdown;
        GameManager.Instance.PreventSetEnemyCombo = preventSetCombo;
        // The combo timer stays blocked until an ACTIVATE_COMBO_TIMER action clears it.
        GameManager.Instance.PreventComboTimer = preventSetCombo;

        if (preventStartCountdown)
        {
            MainHUD.Instance.Hide();
        }
    }
    
    private IEnumerator DisableBackgroundEffects()
    {
        // Polls once per frame until the pool and its background exist, because they may be
        // created after this Start.
        while (PoolManager.Instance == null || PoolManager.Instance.Background == null)
        {
            yield return null;
        }

        if (PoolManager.Instance.Background.EffectAnimator != null)
        {
            // Playing the first clip at normalized time 1 jumps the background animator to the end
            // of that clip.
            PoolManager.Instance.Background.EffectAnimator.Play(PoolManager.Instance.Background.EffectAnimator.runtimeAnimatorController.animationClips[0].name, 0, 1);
        }
        else
        {
            Animation bgAnimation = PoolManager.Instance.Background.GetComponent<Animation>();
		
            // A legacy Animation has no normalized time, so a time far past the clip's length is
            // used to land on its end.
            bgAnimation[bgAnimation.clip.name].time = 999;
        }
        
        yield break;
    }

    public void JumpStep(int step)
    {
        // Subtracting 2 turns the 1-based step into the index before it, and NextStep then adds 1.
        // For example, step 3 gives 1, which becomes element 2; steps 0 and 1 both clamp to -1,
        // which becomes element 0.
        _stepIndex = Mathf.Max(-1, step - 2);

        NextStep();
    }

    private void EnableInputs()
    {
        InputManager.Instance.InputEnabled = true;
    }

    private void NextStep(Enemy enemy)
    {
        NextStep();
    }

    private void BalloonClicked()
    {
        // The first click on a still-scrolling text completes it, and a later click advances, but
        // only on SKIP steps.
        if (_balloonText.IsFinished)
        {
            if (storyboardSteps[_stepIndex].stepType != ESTEP_EXITCONDITION.SKIP)
            {
                return;
            }

            NextStep();
        }
        else
        {
            _balloonText.SkipAnimation();
        }
    }

    private void NextStep()
    {
        // Clears the previous step's exit listeners, timer and balloon before the index moves on.
        OnDisable();

        // Passing the last step finishes the storyboard. The checks below are skipped when
        // numSteps is 0.
        if (++_stepIndex >= numSteps)
        {
            if (numSteps > 0)
            {
                if (_balloon != null)
                {
                    Destroy(_balloon);
                }

                // Returns the game to normal play and records completion, so Awake skips this
                // storyboard next time.
                if (GameManager.Instance.GameMode == EGAME_MODE.LEVEL)
                {
                    LevelManager.GetInstance().CurrentState.ChangeState(ELEVEL_STATE.PLAYING);
                    PlayerData.SetStoryboardLevelDone(PlayerData.CurrentLevel);
                }
                else
                {
                    ArenaManager.GetInstance().CurrentState.ChangeState(EARENA_STATE.PLAYING);
                    PlayerData.Tutorial_Arena_Done = true;
                }

                RemoveBranchConditions();

                IsFinished = true;

                // Switches off every object that a GAMEOBJECTS action turned on during the
                // storyboard.
                for (int x = 0; x < _extraObjects.Count; x++)
                {
                    _extraObjects[x].SetActive(false);
                }
            }

            // Lets waves run normally after the storyboard, whether or not it had any steps.
            GameManager.EventDataReset -= PauseWaveStack;
            
            return;
        }

        // The step is set up one frame later. During that frame no exit listener is active, since
        // OnDisable has just removed them.
        SystemManager.Instance.NextFramesExecution(1, delegate
        {
            StoryboardStep currentStep = storyboardSteps[_stepIndex];
            
            switch (currentStep.stepType)
            {
                case ESTEP_EXITCONDITION.NO_ENEMIES_ANIMALS:
                    // Smash events re-check both active lists, because an empty-elements event
                    // alone would not cover animals here.
                    if (currentStep.stepIncludeOnHero)
                    {
                        GameManager.EventSmashedEnemy += CheckActiveElements;
                        GameManager.EventNoActiveElements += CheckActiveElements;
                    }
                    else
                    {
                        // The (Enemy) overload is not involved here; EventNoActiveElements calls
                        // the parameterless NextStep directly.
                        GameManager.EventNoActiveElements += NextStep;
                    }
                    break;
                case ESTEP_EXITCONDITION.SKIP:
                    // Starts the automatic advance timer. The collider is re-enabled here as well
                    // as in the balloon setup, because clicks only advance SKIP steps.
                    _currentTime = Time.time;
                    _timedStep = true;
                    _targetTime = _BALLOON_TIME;

                    if (_balloonCollider != null)
                    {
                        _balloonCollider.enabled = true;
                    }
                    break;
                case ESTEP_EXITCONDITION.SMASH_ENEMY:
                    GameManager.EventSmashedEnemy += NextStep;
                    break;
                case ESTEP_EXITCONDITION.TIME:
                    _currentTime = Time.time;
                    _timedStep = true;
                    _targetTime = currentStep.stepTime;
                    break;
                case ESTEP_EXITCONDITION.ANIMATION:
                    _currentTime = Time.time;
                    _timedStep = true;
                    // The step lasts exactly the clip's length. GetClip needs stepAnimationClip to
                    // exist on stepAnimation.
                    _targetTime = currentStep.stepAnimation.GetClip(currentStep.stepAnimationClip).length;
                    currentStep.stepAnimation.Play(currentStep.stepAnimationClip);
                    break;

                case ESTEP_EXITCONDITION.ENEMIES_REMAINING:
                    // Stored for CheckEnemiesRemaining, which runs every time an element is
                    // deactivated.
                    _targetEnemiesRemaining = currentStep.stepEnemiesRemaining;

                    EnemyManager.EventDeactivatedElement += CheckEnemiesRemaining;
                    break;
            }

            switch (currentStep.branchCondition)
            {
                case ESTEP_BRANCHCONDITION.SMASH_ANIMAL:
                    // Removing before adding keeps the handler from being subscribed twice when
                    // several steps set the same branch.
                    AnimalManager.EventAnimalSmashed -= AnimalSmashHandler;
                    AnimalManager.EventAnimalSmashed += AnimalSmashHandler;

                    // Only one branch target is kept, so a later SMASH_ANIMAL step replaces the
                    // earlier target.
                    _animalSmashStoryboard = currentStep.branchJumpStoryboard;
                    _animalSmashStep = currentStep.branchJumpStep;
                    break;
            }

            //Perform enter actions
            for (int x = 0; x < currentStep.animationTriggers.Length; ++x)
            {
                // Each case applies one enter action using its own fields from the step. Action
                // types not listed have no effect.
                switch (currentStep.animationTriggers[x])
                {
                    case ESTEP_ENTERACTION.ANIMATION_PLAY:
                        // An empty clip name only logs a warning and skips this action, and the
                        // remaining actions still run.
                        if (string.IsNullOrEmpty(currentStep.clipToPlay))
                        {
                            Debug.LogWarning("Clip is null!");
                            break;
                        }
                        
                        currentStep.animationToPlay.Play(currentStep.clipToPlay);
                        
                        // Input stays off until Update sees the clip's length pass. For example, a
                        // 1.5 s clip keeps input off for 1.5 s of scaled time.
                        if (currentStep.disableInputsDuringAnimation)
                        {
                            InputManager.Instance.InputEnabled = false;
                            _waitForAnimation = true;
                            _animationTime = currentStep.animationToPlay[currentStep.clipToPlay].length;
                            _currentAnimationTime = Time.time;
                        }
                        break;
                    case ESTEP_ENTERACTION.COLLIDERS:
                    {
                        // Iterates colliders and indexes enableColliders with the same index.
                        for (int i = 0; i < currentStep.colliders.Length; ++i)
                        {
                            if (currentStep.colliders[i] != null)
                            {
                                currentStep.colliders[i].enabled = currentStep.enableColliders[i];
                            }
                        }
                        break;
                    }
                    case ESTEP_ENTERACTION.WAVE_COLLIDERS:
                    {
                        for (int i = 0; i < currentStep.collWaves.Length; ++i)
                        {
                            if (currentStep.collWaves[i] != null)
                            {
                                // Only elements active right now are changed; elements the wave
                                // spawns later keep their own default.
                                for (int j = 0; j < currentStep.collWaves[i].ActiveElements.Count; j++)
                                {
                                    if (currentStep.collWaves[i].elementType == EWAVE_ELEMENT_TYPE.ENEMY)
                                        ((Enemy)(currentStep.collWaves[i].ActiveElements[j])).BehaviorsData.BlockSmashes = !(currentStep.enableWaveColliders[i]);
                                    else if (currentStep.collWaves[i].elementType == EWAVE_ELEMENT_TYPE.ANIMAL)
                                        ((Animal)(currentStep.collWaves[i].ActiveElements[j])).BehaviorsData.BlockSmashes = !(currentStep.enableWaveColliders[i]);
                                }
                            }
                        }
                        break;
                    }
                    case ESTEP_ENTERACTION.INPUT:
                    {
                        InputManager.Instance.InputEnabled = currentStep.inputsOn;
                        break;
                    }
                    case ESTEP_ENTERACTION.LEVEL_STATE_CHANGE:
                    {
                        LevelManager.GetInstance().CurrentState.ChangeState(currentStep.newLevelState);
                        break;
                    }
                    case ESTEP_ENTERACTION.SPAWN_N_WAVES:
                    {
                        // Spawn the next 'N' waves to show on screen (ignoring waves timers)
                        _level.ActivateWaves(currentStep.wavesToSpawn, true);
                        break;
                    }
                    case ESTEP_ENTERACTION.SHOW_BALLOON:
                    {
                        // The prefab is instantiated only once and then reused by every later
                        // SHOW_BALLOON step.
                        if (_balloon == null)
                        {
                            _balloon = Instantiate(Resources.Load("RuntimePrefabs/Tutorial/StoryboardBalloon") as GameObject);
                        }

                        SystemManager.Instance.NextFramesExecution(1, delegate()
                        {
                            // The references are cached on first use; _balloonText being null
                            // marks that the balloon has not been set up yet.
                            if (_balloonText == null)
                            {
                                _balloonText = _balloon.GetComponentInChildren<ScrollableText>();
                                _balloonComponent = _balloon.GetComponentInChildren<tk2dTextMesh>();
                                tk2dUIItem itemCollider = _balloon.GetComponent<tk2dUIItem>();
                                itemCollider.sendMessageTarget = this.gameObject;
                                itemCollider.OnClick += BalloonClicked;
                                _balloonCollider = _balloon.GetComponent<Collider2D>();

                                LineRenderer[] lines = _balloon.GetComponentsInChildren<LineRenderer>();

                                // Relies on the prefab's child order: the first LineRenderer is
                                // the outer line and the second is the inner one.
                                _balloonOuterLine = lines[0];
                                _balloonInnerLine = lines[1];

                                _balloonContainer = _balloon.transform.GetChild(0).gameObject;
                                _balloonBursts = _balloonContainer.transform.GetChild(0).gameObject;

                                // Kept hidden while it is being positioned, and shown two frames
                                // later in the nested delegate.
                                _balloon.SetActive(false);
                            }

                            // Stops any show animation still running from a previous step, so the
                            // new tweens start from a clean position and scale.
                            iTween.Stop(_balloon);
                            iTween.Stop(_balloonContainer);

                            _balloonText.SetText(currentStep.languageId);
                            _balloonComponent.color = currentStep.textColor;
                            // Only SKIP steps accept clicks, since BalloonClicked does nothing on
                            // other step types.
                            _balloonCollider.enabled = currentStep.stepType == ESTEP_EXITCONDITION.SKIP;
                            _balloon.transform.localPosition = new Vector3(currentStep.additionalBalloonOffset.x, currentStep.additionalBalloonOffset.y, _balloon.transform.position.z);
                            _balloonContainer.transform.localScale = Vector3.one;

                            // The outer line starts at the balloon's own origin in local space.
                            _balloonOuterLine.SetPosition(0, _balloon.transform.InverseTransformPoint(_balloon.transform.position));

                            Vector3 finalPos = Vector3.zero;

                            switch (currentStep.balloonTarget)
                            {
                                case EBALLOON_TARGET.HERO:

                                    if (_hero == null)
                                    {
                                        _hero = GameManager.Instance.Hero;
                                    }

                                    finalPos = new Vector3(_hero.transform.position.x, _hero.transform.position.y, _balloon.transform.position.z);
                                    break;
                                case EBALLOON_TARGET.DORRAVIA:
                                    finalPos = new Vector3(Dorravia.Instance.CachedTransform.position.x, Dorravia.Instance.CachedTransform.position.y, _balloon.transform.position.z);
                                    break;
                                case EBALLOON_TARGET.OTHER:
                                    finalPos = new Vector3(currentStep.otherBalloonTarget.transform.position.x, currentStep.otherBalloonTarget.transform.position.y, _balloon.transform.position.z);
                                    break;
                                case EBALLOON_TARGET.NONE:
                                    // With NONE the target equals the balloon position, so both
                                    // lines collapse to zero length.
                                    finalPos = _balloon.transform.position;
                                    break;
                            }

                            // Places the line's end between the target and the balloon using
                            // balloonLineSlerp, kept on the balloon's z.
                            Vector3 targetQuad = Vector3.Slerp(finalPos, _balloon.transform.position, currentStep.balloonLineSlerp);
                            targetQuad.z = _balloon.transform.position.z;

                            _balloonOuterLine.SetPosition(1, _balloonOuterLine.transform.InverseTransformPoint(targetQuad));

                            // The inner line is drawn 0.001 units lower on z than the outer line,
                            // so the two do not share the same depth.
                            _balloonInnerLine.SetPosition(0, _balloon.transform.InverseTransformPoint(_balloon.transform.position - (Vector3.forward * _BALLOON_ARROW_EXTRA_Z)));
                            // The inner line ends 10% of the way back from the outer end toward
                            // the balloon, which makes it slightly shorter.
                            Vector3 targetArrow = Vector3.Slerp(targetQuad, _balloon.transform.position, _INNER_LINE_SIZE);
                            targetArrow.z = _balloon.transform.position.z - _BALLOON_ARROW_EXTRA_Z;

                            _balloonInnerLine.SetPosition(1, _balloonInnerLine.transform.InverseTransformPoint(targetArrow));

                            _balloonBursts.SetActive(currentStep.balloonShouting);

                            // Waits two more frames before showing the balloon, so it appears
                            // about four frames after NextStep.
                            SystemManager.Instance.NextFramesExecution(2, delegate()
                            {
                                _balloon.SetActive(true);
                                _balloon.transform.localPosition = new Vector3(currentStep.additionalBalloonOffset.x, currentStep.additionalBalloonOffset.y, _balloon.transform.position.z);
                                _balloonContainer.transform.localScale = Vector3.one;
                                // The balloon flies out from the target point and grows from zero
                                // scale over 0.4 s with an overshooting ease.
                                iTween.MoveFrom(_balloon, iTween.Hash("x", finalPos.x, "y", finalPos.y, "time", _BALLOON_ANIMATION_TIME, "easetype", iTween.EaseType.easeOutBack));
                                iTween.ScaleFrom(_balloonContainer, iTween.Hash("x", 0, "y", 0, "time", _BALLOON_ANIMATION_TIME, "easetype", iTween.EaseType.easeOutBack));
                            });
                        });
                        break;
                    }
                    case ESTEP_ENTERACTION.HERO_ANIMATION:
                        if (_hero == null)
                        {
                            _hero = GameManager.Instance.Hero;
                        }

                        // backToGameplay takes precedence and returns the hero to Idle instead of
                        // playing heroAnimation.
                        if (!currentStep.backToGameplay)
                        {
                            _hero.PlayStoryboardAnimation(currentStep.heroAnimation, currentStep.suppressAnimationSound);
                        }
                        else
                        {
                            _hero.Idle();
                        }
                        break;
                    case ESTEP_ENTERACTION.GAMEOBJECTS:
                    {
                        for (int i = 0; i < currentStep.gameObjects.Length; ++i)
                        {
                            if (currentStep.gameObjects[i] != null)
                            {
                                currentStep.gameObjects[i].SetActive(currentStep.enableGameObjects[i]);

                                // Only enabled objects are tracked, each once, so that the end of
                                // the storyboard can switch them off.
                                if (currentStep.enableGameObjects[i] && !_extraObjects.Contains(currentStep.gameObjects[i]))
                                {
                                    _extraObjects.Add(currentStep.gameObjects[i]);
                                }
                            }
                        }
                        break;
                    }
                    case ESTEP_ENTERACTION.WAVE_SPAWN:
                    {
                        if (currentStep.enableWaveSpawn)
                        {
                            if (GameManager.Instance.GameMode == EGAME_MODE.LEVEL)
                            {
                                // Wave exclusion is a level-only setting. In arena mode the stack
                                // simply resumes.
                                LevelManager.GetInstance().CurrentLevel.ExcludeLastWaves = currentStep.wavesToExclude;
                            }

                            GameManager.Instance.ResumeWaveStack(currentStep.showCountdownOnResumeWaveSpawn);
                        }
                        else
                        {
                            PauseWaveStack();
                        }
                        break;
                    }
                    case ESTEP_ENTERACTION.PREVENT_HERO_SHOOT:
                    {
                        if (_hero == null)
                        {
                            _hero = GameManager.Instance.Hero;
                        }

                        _hero.PreventHeroShoot = currentStep.preventHeroShoot;
                        break;
                    }
                    case ESTEP_ENTERACTION.HIDE_DORRAVIA:
                    {
                        // Deactivates the whole object, unlike DISABLE_DORRAVIA, which leaves it
                        // visible.
                        Dorravia.Instance.gameObject.SetActive(!currentStep.hideDorravia);
                        break;
                    }
                    case ESTEP_ENTERACTION.STOP_MISSION_COUNTERS:
                    {
                        EnemyManager.Instance.PreventKillMissionUpdate = currentStep.stopMissionCounters;
                        break;
                    }
                    case ESTEP_ENTERACTION.HIDE_HUD:
                        {
                            GameHUD gameHud = GameUIManager.Instance.hud;

                            switch (currentStep.hudParts)
                            {
                                case EHUD_PARTS.ALL:
                                    // In level mode ALL also covers the stars; in arena mode only
                                    // score and combo change.
                                    if (GameManager.Instance.GameMode == EGAME_MODE.LEVEL)
                                    {
                                        if (currentStep.hideHudParts)
                                        {
                                            gameHud.HideScore();
                                            gameHud.HideCombo();
                                            gameHud.LevelCast().HideStars();
                                        }
                                        else
                                        {
                                            gameHud.ShowScore();
                                            gameHud.ShowCombo();
                                            gameHud.LevelCast().ShowStars();
                                        }
                                    }
                                    else
                                    {
                                        if (currentStep.hideHudParts)
                                        {
                                            gameHud.HideScore();
                                            gameHud.HideCombo();
                                        }
                                        else
                                        {
                                            gameHud.ShowScore();
                                            gameHud.ShowCombo();
                                        }
                                    }
                                    break;
                                case EHUD_PARTS.GOALS:
                                    if (GameManager.Instance.GameMode == EGAME_MODE.LEVEL)
                                    {
                                    }
                                    else
                                    {
                                        Debug.LogWarning("Arena HUD not implemented for this feature yet.");
                                    }
                                    break;
                                case EHUD_PARTS.SCORE:
                                    if (currentStep.hideHudParts)
                                    {
                                        gameHud.HideScore();
                                    }
                                    else
                                    {
                                        gameHud.ShowScore();
                                    }
                                    break;
                                case EHUD_PARTS.COMBO:
                                    if (currentStep.hideHudParts)
                                    {
                                        gameHud.HideCombo();
                                    }
                                    else
                                    {
                                        gameHud.ShowCombo();
                                    }
                                    break;
                                case EHUD_PARTS.STARS:
                                    // Stars exist only on the level HUD, so arena mode leaves this
                                    // untouched.
                                    if (GameManager.Instance.GameMode == EGAME_MODE.LEVEL)
                                    {
                                        if (currentStep.hideHudParts)
                                        {
                                            gameHud.LevelCast().HideStars();
                                        }
                                        else
                                        {
                                            gameHud.LevelCast().ShowStars();
                                        }
                                    }
                                    break;
                            }
                        }
                        break;
                    case ESTEP_ENTERACTION.JUMP_TO_STORYBOARD:
                    {
                        // Clears this storyboard's branches and listeners so it stops reacting
                        // while the other storyboard runs.
                        RemoveBranchConditions();
                        OnDisable();
                        
                        // Jumping to this same storyboard restarts it at jumpStep, since JumpStep
                        // resets the index and calls NextStep.
                        currentStep.jumpStoryboard.JumpStep(currentStep.jumpStep);
                        break;
                    }
                    case ESTEP_ENTERACTION.REMOVE_BRANCH_EVENTS:
                    {
                        RemoveBranchConditions();
                        break;
                    }
                    case ESTEP_ENTERACTION.EXECUTE_FUNCTION:
                    {
                        // Calls the named method on functionObject's components; with Unity's
                        // default options, a missing receiver logs an error.
                        currentStep.functionObject.SendMessage(currentStep.functionName);
                        break;
                    }
                    case ESTEP_ENTERACTION.PREVENT_ANIMAL_GAMEOVER:
                    {
                        GameManager.Instance.PreventAnimalGameOver = currentStep.preventAnimalGameover;
                        break;
                    }
                    case ESTEP_ENTERACTION.DISABLE_DORRAVIA:
                        {
                            Dorravia.Instance.GetComponent<Collider2D>().enabled = !currentStep.disableDorravia;
                            break;
                        }
                    case ESTEP_ENTERACTION.PREVENT_PAUSE:
                    {
                        GameUIManager.Instance.PreventPause = currentStep.preventPause;
                        break;
                    }
                    case ESTEP_ENTERACTION.HIDE_HERO:
                    {
                        // Only the renderers are turned off, so the hero, its shadow and the ball
                        // keep running their logic while invisible.
                        GameManager.Instance.Hero.GetComponent<MeshRenderer>().enabled = !currentStep.hideHero;
                        GameManager.Instance.Hero.shadow.GetComponent<MeshRenderer>().enabled = !currentStep.hideHero;
                        GameManager.Instance.GameAssets.CurrentBallShadow.GetComponent<MeshRenderer>().enabled = !currentStep.hideHero;
                        GameManager.Instance.GameAssets.CurrentBall.transform.GetChild(0).GetComponent<MeshRenderer>().enabled = !currentStep.hideHero;
                        break;
                    }
                    case ESTEP_ENTERACTION.DISABLE_FINGERPRINT:
                    {
                        GameUIManager.Instance.FingerPrintEnabled = !currentStep.disableFingerprint;
                        break;
                    }
                    case ESTEP_ENTERACTION.ENABLE_SLOWMOTION:
                    {
                        if (currentStep.enableSlowmotion)
                        {
                            SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_LAST_HIT_SLOW_MOTION, ESOUND_TYPE.FX);
                            SmashTime_SoundManager.GetInstance().SetSoundParameter("LastHit", 1, ESOUND_TYPE.MUSIC);
                            // Update restores timeScale 1 once _SLOWMOTION_TIME of scaled time has
                            // passed.
                            Time.timeScale = 0.1f;
                            _currentSlowMoTime = Time.time;
                            _onSlowmotion = true;
                        }
                        else
                        {
                            SmashTime_SoundManager.GetInstance().SetSoundParameter("LastHit", 0, ESOUND_TYPE.MUSIC);
                            Time.timeScale = 1;
                            _onSlowmotion = false;
                        }
                        break;
                    }
                    case ESTEP_ENTERACTION.PLAY_SOUND:
                    {
                        // A looping request combines the MUSIC and FX type flags.
                        SmashTime_SoundManager.GetInstance().Play(currentStep.soundToPlay,
                            currentStep.loopSound ? ESOUND_TYPE.MUSIC | ESOUND_TYPE.FX : ESOUND_TYPE.FX);
                        break;
                    }
                    case ESTEP_ENTERACTION.LOW_PASS_MUSIC:
                    {
                        // Passes the step's integer value straight through as a music parameter.
                        SmashTime_SoundManager.GetInstance().SetSoundParameter("Blarghs", currentStep.musicLowPassValue, ESOUND_TYPE.MUSIC);
                        break;
                    }
                    case ESTEP_ENTERACTION.STOP_SOUND_LOOP:
                    {
                        SmashTime_SoundManager.GetInstance().Stop(currentStep.soundToStop);
                        break;
                    }
                    case ESTEP_ENTERACTION.HIDE_WAVES:
                        {
                            for (int i = 0; i < currentStep.hiddenWaves.Length; ++i)
                            {
                                if (currentStep.hiddenWaves[i] != null)
                                {
                                    for (int j = 0; j < currentStep.hiddenWaves[i].ActiveElements.Count; j++)
                                    {
                                        // Each active element is treated as a MonoBehaviour, so
                                        // that the renderers on its children can be found.
                                        var element = currentStep.hiddenWaves[i].ActiveElements[j] as MonoBehaviour;
                                        
                                        var renderers = element.GetComponentsInChildren<MeshRenderer>();
                                        for (var k = 0; k < renderers.Length; k++)
                                        {
                                            // Every MeshRenderer under the element follows the
                                            // same hide flag for its wave.
                                            renderers[k].enabled = !currentStep.hideWaveRenderers[i];
                                        }
                                    }
                                }
                            }
                            break;
                        }

                    case ESTEP_ENTERACTION.PREVENT_MULTIPLIER_RESET:
                        GameManager.Instance.PreventMultiplierReset = currentStep.preventMultiplierReset;

                        break;
                    case ESTEP_ENTERACTION.PREVENT_SHOW_MULTIPLIER:
                        GameManager.Instance.GameAssets.PreventShowMultiplier = currentStep.preventShowMultiplier;
                        break;
                    case ESTEP_ENTERACTION.FORCE_COMBO:
                        GameManager.Instance.ForceNextEnemyCombo(currentStep.forceComboEnemies);
                        break;
                    case ESTEP_ENTERACTION.PREVENT_ARENA_TIMER:
                        ArenaManager.GetInstance().PreventTimerUpdate = currentStep.preventArenaTimer;
                        break;
                    case ESTEP_ENTERACTION.ACTIVATE_COMBO_TIMER:
                        // Undoes the PreventComboTimer that SetData set from preventSetCombo.
                        GameManager.Instance.PreventComboTimer = false;
                        break;
                }
            }
        });
    }

    private void RemoveBranchConditions()
    {
        // Counts the enum's values and walks them by integer. This relies on the values running 0,
        // 1, ... without gaps, as they do here (NONE is 0 and SMASH_ANIMAL is 1).
        var names = Enum.GetValues(typeof(ESTEP_BRANCHCONDITION)).Length;
        
        for (int i = 0; i < names; ++i)
        {
            // A new branch condition needs its own case here to be cleared.
            switch ((ESTEP_BRANCHCONDITION)i)
            {
                case ESTEP_BRANCHCONDITION.SMASH_ANIMAL:
                    AnimalManager.EventAnimalSmashed -= AnimalSmashHandler;
                    _animalSmashStoryboard = null;
                    _animalSmashStep = 0;
                    break;
            }
        }
    }

    private void PauseWaveStack()
    {
        GameManager.Instance.PauseWaveStack();
    }

    private void InitStoryboard()
    {
        // Marks the storyboard as started before the first step runs, so a repeated PLAYING
        // transition cannot start it again.
        _isInitiated = true;
        _stepIndex = -1;

        // Deferred to the end of the frame so that waves have run their Update first.
        SystemManager.Instance.EndFrameExecution(NextStep);
    }

    #endregion

    #region EVENT HANDLERS
    
    private void AnimalSmashHandler(Animal animal, EGAME_MODE gameMode)
    {
        // Hands control to the stored storyboard and step. That storyboard can be this one or
        // another.
        _animalSmashStoryboard.JumpStep(_animalSmashStep);
    }
        
    private void LevelStateChanged(ELEVEL_STATE previous, ELEVEL_STATE current)
    {
        if (!_isInitiated)
        {
            // Without a countdown the game goes straight from INITIALIZING to PLAYING; otherwise
            // the storyboard waits for the countdown to end.
            if ((preventStartCountdown && previous == ELEVEL_STATE.INITIALIZING && current == ELEVEL_STATE.PLAYING) || (!preventStartCountdown && previous == ELEVEL_STATE.COUNTDOWN && current == ELEVEL_STATE.PLAYING))
            {
                //Invoke to wait for the end of the frame. Waves instantiate their behaviors on Update, so we must 
                //make sure we wait for it to execute so that wave counter can be updated properly on this first step.
                InitStoryboard();
            }
        }
    }

    private void ArenaStateChanged(EARENA_STATE previous, EARENA_STATE current)
    {
        if (!_isInitiated)
        {
            // Same start rule as LevelStateChanged, applied to arena states.
            if ((preventStartCountdown && previous == EARENA_STATE.INITIALIZING && current == EARENA_STATE.PLAYING) || (!preventStartCountdown && previous == EARENA_STATE.COUNTDOWN && current == EARENA_STATE.PLAYING))
            {
                  InitStoryboard();
            }
        }
    }

    private void CheckActiveElements()
    {
        // Advances only when both enemies and animals are gone. A smash that leaves animals alive
        // keeps the step waiting.
        if (GameManager.Instance.ActiveEnemies.Count == 0 && GameManager.Instance.ActiveAnimals.Count == 0)
        {
            NextStep();
        }
    }

    private void CheckActiveElements(Enemy enemy)
    {
        // Matches the EventSmashedEnemy signature so that the same check runs after every smash.
        CheckActiveElements();
    }

    private void CheckEnemiesRemaining(EWAVE_ELEMENT_TYPE type, System.Object obj)
    {
        // Adds enemies still queued in the level to the active ones. For example, a target of 2
        // with 1 queued and 1 active advances the step.
        if (LevelManager.GetInstance() != null && LevelManager.GetInstance().EnemiesLeft + GameManager.Instance.ActiveEnemies.Count <= _targetEnemiesRemaining)
        {
            NextStep();
        }
    }
    
    #endregion
}
