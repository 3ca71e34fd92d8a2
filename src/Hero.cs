/*
 * Drives the player hero's animation state machine, screen placement, and temporary
 * invulnerability in response to level and arena state events. The handlers subscribed in OnEnable
 * call CurrentState.ChangeState. The CurrentState setter records the previous state and calls
 * StateAnimation. StateAnimation routes through PlayAnimation to virtual per-clip methods, which
 * play tk2d clips and record CurrentAnimation. The animator's completion callback is re-pointed at
 * the current state on every PlayAnimation. Being caught or failing a mission sets a flag that the
 * next PLAYING state consumes to start the power animation and a timed god mode. Coroutine handles
 * are kept so StopHeroCoroutines can cancel thunders and god mode mid-way. SkinAbility maps a
 * 1-based skin level to a stored value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;

[RequireComponent(typeof(tk2dSpriteAnimator))]
public class Hero : MonoBehaviour 
{
    /// <summary>
    /// Raised from DeactivateGodMode, both when the god-mode timer runs out and when
    /// StopHeroCoroutines cancels god mode early.
    /// </summary>
    public static event Action GodModeTimedOut;

    /// <summary>
    /// Set by each per-clip animation method; ShakeItAnimation reads it to avoid restarting its
    /// clip, and PlayLastFrame replays it.
    /// </summary>
    public EHERO_ANIMATION CurrentAnimation { get; protected set; }
    public EHERO_TYPE HeroType { get; protected set; }

    /// <summary>
    /// Mirrors the last position passed to ChangePosition.
    /// </summary>
    public Vector3 HeroPosition { get; protected set; }

    public List<string> Videos { get; protected set; }

    public Vector2 FloatingBallPosition { get; protected set; }
    public Vector3 FloatingBallShadowPosition { get; protected set; }

    /// <summary>
    /// Enemies queued by Shoot, each at most once; ShootReady re-requests SHOOT while any remain,
    /// and ResetData clears the list.
    /// </summary>
    public List<Enemy> EnemiesWaiting { get; private set; }

    public HeroSkin Skin { get; private set; }
    public EHERO_ANIMATION SpecialAnimation { get; private set; }

    public const int BASE_ATTACK_POWER = 1;
    public const float ATTACK_HERO_DISTANCE = 0.8f;
    /// <summary>
    /// Upper bound applied to EnemiesAttacking when ShakeItAnimation picks which enemy shake clip
    /// to overlay.
    /// </summary>
    private const int _LIFE = 4;
    /// <summary>
    /// ChangePosition puts the shadow at this z for the "Default" layer and at the menu depth for
    /// any other layer.
    /// </summary>
    private const float _SHADOW_GAME_Z_DEPTH = 120f;
    private const float _SHADOW_MENU_Z_DEPTH = 0.1f;

    private readonly Vector3 _GAME_OVER_POSITION= new Vector3(100, -0.5f, -4.05f);
    private readonly Vector3 _GAME_OVER_SCALE= new Vector3(0.8f, 0.8f, 1);
    private readonly Vector3 _UI_POSITION= new Vector3(100, -8, -3);

    public static readonly Vector3 LEVEL_SUCCEEDED_POSITION = new Vector3(100, -6.5f, -4);
    public static readonly Vector3 GAMEPLAY_POSITION = new Vector3(0, -8f, -8.5f);

    public GameObject shadow;

    private int _enemiesAttacking;

    private bool _preventHeroShoot;

    /// <summary>
    /// Set when the hero is caught or a mission fails; the next PLAYING state consumes it to run
    /// the power animation and god mode, then clears it.
    /// </summary>
    private bool _godModeOnPlay;
    /// <summary>
    /// Set by Attacked and consumed once by ShakeItAnimation, which then keeps the attacking
    /// enemy's type instead of deriving one from the life total.
    /// </summary>
    private bool _wasAttacked;
    /// <summary>
    /// Handles for running coroutines, kept so they can be stopped; each coroutine nulls its own
    /// handle when it finishes normally.
    /// </summary>
    private IEnumerator _thunderCoroutine;
    private IEnumerator _godModeCoroutine;
    private IEnumerator _fadeCoroutine;

    private HeroState _currentState;
    private HeroState _previousState;
    /// <summary>
    /// Special state (STORYBOARD or MENU) that ForceState re-requests after Idle when the first
    /// request was refused.
    /// </summary>
    private EHERO_STATE _forceState;

    private tk2dSprite _sprite;
    /// <summary>
    /// Includes inactive children, so layer changes and fades also reach sprites that are currently
    /// hidden.
    /// </summary>
    private tk2dSprite[] _heroSprites;

    /// <summary>
    /// Must be a key of _ENEMY_SHAKE_ANIMATION, because ShakeItAnimation indexes that dictionary
    /// with it.
    /// </summary>
    private EENEMY_TYPE _attackingEnemy;

    private Renderer _renderer;

    protected tk2dSpriteAnimator _animator;

    public bool ForceSpecialState { get; private set; }
    public bool SuppressAnimationSound { get; private set; }

    /// <summary>
    /// Clip names played on the enemiesEatingHero overlay; PURPLE and BOUNCINI share one clip.
    /// </summary>
    private readonly Dictionary<EENEMY_TYPE, string> _ENEMY_SHAKE_ANIMATION = new Dictionary<EENEMY_TYPE, string>
    {
        {EENEMY_TYPE.PURPLE, "Shake_Blarghini1"},
        {EENEMY_TYPE.BOUNCINI, "Shake_Blarghini1"},
        {EENEMY_TYPE.GOLDEN_BOUNCINI, "Shake_GoldenBlarghini1"},
        {EENEMY_TYPE.BLUE, "Shake_Blarghini2"},
        {EENEMY_TYPE.GREEN, "Shake_Blarghini3"},
        {EENEMY_TYPE.RED, "Shake_Blarghini4"}
    };

    /// <summary>
    /// tk2d clip names per hero animation; SELECTED, UNLOCKED and HAPPY all reuse "Victory".
    /// Indexing with an animation not listed here throws.
    /// </summary>
    private readonly Dictionary<EHERO_ANIMATION, string> _ANIMATIONS = new Dictionary<EHERO_ANIMATION, string>
    {
        {EHERO_ANIMATION.POWER, "Power"},
        {EHERO_ANIMATION.ATTACK, "Attack"},
        {EHERO_ANIMATION.IDLE, "Idle"},
        {EHERO_ANIMATION.SHAKE_IT, "ShakeIt"},
        {EHERO_ANIMATION.VICTORY, "Victory"},
        {EHERO_ANIMATION.GAME_OVER, "GameOver"},
        {EHERO_ANIMATION.HERO_CAUGHT, "HeroCaught"},
        {EHERO_ANIMATION.MISSION_FAILED, "MissionFailed"},
        {EHERO_ANIMATION.IDLE_MENU, "IdleMenu"},
        {EHERO_ANIMATION.SELECTED, "Victory"},
        {EHERO_ANIMATION.UNLOCKED, "Victory"},
        {EHERO_ANIMATION.HAPPY, "Victory"},
    };

    public HeroState CurrentState
    {
        get { return _currentState; }
        // The previous state is saved before the current one is replaced, and StateAnimation runs
        // last because it reads CurrentState. A value that compares equal to the current state is
        // ignored, so its clip is not restarted.
        protected set
        {
            if (_currentState == value)
                return;

            _previousState = _currentState;
            _currentState = value;

            StateAnimation();
        }
    }
    public HeroState PreviousState
    {
        get { return _previousState; }
        protected set { _previousState = value; }
    }

    public bool PreventHeroShoot
    {
        get { return _preventHeroShoot; }
        // Clearing the flag calls ShootReady at once, so queued enemies are handled immediately;
        // setting it only stores the value here.
        set
        {
            _preventHeroShoot = value;
            
            if(!_preventHeroShoot)
                ShootReady();
        }
    }
    public int EnemiesAttacking
    {
        get { return _enemiesAttacking; }
        // Each change is pushed to the sound manager's "Blarghs" parameter when a sound manager
        // exists. Awake writes the field directly and so skips this.
        private set
        {
            _enemiesAttacking = value;
            if (SmashTime_SoundManager.GetInstance() != null)
            {
                SmashTime_SoundManager.GetInstance().SetSoundParameter("Blarghs", _enemiesAttacking);
            }
        }
    }

    public int PlayAnimationCount { get; set; }

    /// <summary>
    /// Caches the components used by every animation and fade call; it is virtual so subclasses can
    /// extend setup.
    /// </summary>
    protected virtual void Awake()
    {
        HeroType = PlayerData.INITIAL_HERO;
        EnemiesWaiting = new List<Enemy>();
        Videos = new List<string>();
        Skin = GetComponent<HeroSkin>();
        _enemiesAttacking = 0;
        _animator = GetComponent<tk2dSpriteAnimator>();
        _sprite = GetComponent<tk2dSprite>();
        _heroSprites = GetComponentsInChildren<tk2dSprite>(true);
        _renderer = GetComponent<Renderer>();
    }

    /// <summary>
    /// Subscriptions are paired with OnDisable, so a disabled hero stops reacting to level, arena
    /// and animal events.
    /// </summary>
    private void OnEnable()
    {
        ArenaManager.EventNewArenaState += ArenaStateChanged;
        LevelManager.EventNewLevelState += LevelStateChanged;
        LevelManager.EventSmashTime += SmashTime;
        AnimalManager.EventAnimalSmashed += MissionFailedSound;
    }
    private void OnDisable()
    {
        ArenaManager.EventNewArenaState -= ArenaStateChanged;
        LevelManager.EventNewLevelState -= LevelStateChanged;
        LevelManager.EventSmashTime -= SmashTime;
        AnimalManager.EventAnimalSmashed -= MissionFailedSound;
    }

    /// <summary>
    /// Looks up a skin prefab path by hero type, then by skin index; no range check is made here.
    /// </summary>
    public static string SkinPath(EHERO_TYPE heroType, int skinIndex)
    {
        return HeroData.HERO_SKIN_PREFAB[heroType][skinIndex];
    }

    /// <summary>
    /// Returns the hero to a fresh gameplay state: it clears flags and counters, moves the hero to
    /// the gameplay spot, empties the queue, and cancels thunder and god mode. It ends by
    /// installing a new idle state, which plays the idle clip through the setter.
    /// </summary>
    public void ResetData()
    {
        ForceSpecialState = false;
        PreventHeroShoot = false;
        _godModeOnPlay = false;
        _wasAttacked = false;
        _attackingEnemy = EENEMY_TYPE.PURPLE;
        EnemiesAttacking = 0;
        PlayAnimationCount = 0;

        //Position
        ChangePosition(GAMEPLAY_POSITION, "Default");
        EnemiesWaiting.Clear(); 
        StopHeroCoroutines();

        //Animation State
        CurrentState = new IdleHeroState(this);
    }
    /// <summary>
    /// A scale of default(Vector3), the zero vector, means "not given" and becomes Vector3.one, so
    /// a true zero scale cannot be requested. The shadow is always re-enabled here, and callers
    /// that want it hidden turn it off afterwards.
    /// </summary>
    private void ChangePosition(Vector3 position, string layer, Vector3 scale = default(Vector3))
    {
        if (scale == default(Vector3))
            scale = Vector3.one;

        shadow.SetActive(true);
        shadow.transform.localPosition = new Vector3(shadow.transform.localPosition.x,
            shadow.transform.localPosition.y, layer == "Default" ? 
            _SHADOW_GAME_Z_DEPTH : _SHADOW_MENU_Z_DEPTH);

        transform.localScale = scale;
        transform.position = position;

        // Every hero sprite, including inactive ones, moves to the named layer; NameToLayer
        // resolves the name on each pass.
        for (int i = 0; i < _heroSprites.Length; i++ )
            _heroSprites[i].gameObject.layer = LayerMask.NameToLayer(layer);
        
        HeroPosition = position;
    }
    /// <summary>
    /// Idle only when the state is IDLE, nobody is attacking, and no enemy is queued to be shot.
    /// </summary>
    public bool IsHeroIdle()
    {
        return CurrentState.StateType == EHERO_STATE.IDLE && EnemiesAttacking == 0 && EnemiesWaiting.Count == 0;
    }
    /// <summary>
    /// EnemiesAttacking accumulates each attacker's OriginalLife, not a count of attackers. For
    /// example, two attackers with life 2 each give 4, which makes the CAUGHT branch of
    /// StateAnimation pick HERO_CAUGHT instead of SHAKE_IT.
    /// </summary>
    public void Attacked(Enemy enemy)
    {
        if(PlayerData.Vibrate)
            Handheld.Vibrate();
        _wasAttacked = true;
        _attackingEnemy = enemy.EnemyType;

        EnemiesAttacking += enemy.OriginalLife;
        // The counter is updated before the state change because StateAnimation's CAUGHT branch
        // reads it.
        CurrentState = CurrentState.ChangeState(EHERO_STATE.CAUGHT);
    }
    public void SmashTime()
    {
        CurrentState = CurrentState.ChangeState(EHERO_STATE.POWER);
    }
    /// <summary>
    /// Uses the total attacking life to pick the enemy type whose drops are spawned: 1 gives
    /// PURPLE, 2 BLUE and 3 GREEN, and any other value, including 0 or 5, gives RED.
    /// </summary>
    public void SmashAllEnemys( int enemyLife )
    {
        EENEMY_TYPE type;

        switch( enemyLife )
        {
            case 1:
                type = EENEMY_TYPE.PURPLE;
                break;
            case 2:
                type = EENEMY_TYPE.BLUE;
                break;
            case 3:
                type = EENEMY_TYPE.GREEN;
                break;
            default:
                type = EENEMY_TYPE.RED;
                break;
        }

        int drops = Enemy.SmashDrops(type);

        for (int i = 0; i < drops; i++)
        {
            var drop = (EnemyDrop) PoolManager.Instance.PullObject(EPOOL_TYPE.ENEMY_DROP);
            // Each pooled drop is scattered up to 0.4 units around the hero in x and y and pushed
            // 140 units further along z.
            drop.transform.position = new Vector3(
                transform.position.x + UnityEngine.Random.Range(-0.4f, 0.4f),
                transform.position.y + UnityEngine.Random.Range(-0.4f, 0.4f),
                transform.position.z + 140f
            );

            drop.PlayAnimation(type);
        }

        // Going through the property also resets the sound parameter.
        EnemiesAttacking = 0;
    }
    /// <summary>
    /// Queues the enemy without duplicates and asks the current state to enter SHOOT.
    /// </summary>
    public void Shoot(Enemy enemy)
    {
        if (!EnemiesWaiting.Contains(enemy))
            EnemiesWaiting.Add(enemy);

        CurrentState = CurrentState.ChangeState(EHERO_STATE.SHOOT);
    }
    public void ShootReady()
    {
        if(EnemiesWaiting.Count > 0)
            CurrentState = CurrentState.ChangeState(EHERO_STATE.SHOOT);
    }

    /// <summary>
    /// Reacts to level state changes. Being caught or failing a mission arms _godModeOnPlay, and
    /// the following PLAYING state revives the hero with the power animation and god mode.
    /// </summary>
    private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
    {
        switch (newState)
        {
            case ELEVEL_STATE.START:
                ResetData();
                break;
            case ELEVEL_STATE.PAUSE:
                _animator.Pause();
                break;
            case ELEVEL_STATE.PLAYING:
                _animator.Resume();
                
                // Handled once per revival: power state first, then back to the gameplay spot,
                // then god mode, which smashes whoever was attacking.
                if(_godModeOnPlay)
                {
                    CurrentState = CurrentState.ChangeState(EHERO_STATE.POWER);
                    ChangePosition(GAMEPLAY_POSITION, "Default");
                    ActivateGodMode();
                    _godModeOnPlay = false;
                }
                
                break;
            case ELEVEL_STATE.COUNTDOWN:
                ChangePosition(GAMEPLAY_POSITION, "Default");
                shadow.SetActive(true);
                break;
            case ELEVEL_STATE.HERO_CAUGHT:
                // ChangePosition re-enables the shadow, so it is hidden again right after the move
                // to the UI layer.
                ChangePosition(_UI_POSITION, "UI");
                shadow.SetActive(false);
                _godModeOnPlay = true;
                break;
            case ELEVEL_STATE.GAME_OVER:
                _animator.Pause();
                StopHeroCoroutines();
                // The GAME_OVER state plays no clip in StateAnimation; ShowGameOver provides the
                // visuals later.
                ChangePosition(GAMEPLAY_POSITION, "Default");
                CurrentState = CurrentState.ChangeState(EHERO_STATE.GAME_OVER);

                if (previousState == ELEVEL_STATE.MISSION_FAIL)
                    MissionFailedSound();

                break;
            case ELEVEL_STATE.SUCCESS:
                CurrentState = CurrentState.ChangeState(EHERO_STATE.VICTORY);
                break;
            case ELEVEL_STATE.MISSION_FAIL:
                StopHeroCoroutines();
                
                // On boss levels the hero is moved to the UI spot and made invisible; the next
                // PlayAnimation turns the renderer back on.
                if(LevelManager.GetInstance().CurrentLevel.isBossLevel)
                {
                    ChangePosition(_UI_POSITION, "UI");
                    _renderer.enabled = false;
                }

                _godModeOnPlay = true;
                CurrentState = CurrentState.ChangeState(EHERO_STATE.GAME_OVER);
                break;
        }
    }
    /// <summary>
    /// Arena counterpart of LevelStateChanged, with the same revival logic and no SUCCESS or
    /// MISSION_FAIL handling.
    /// </summary>
    private void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState)
    {
        switch (newState)
        {
            case EARENA_STATE.START:
                ResetData();
                break;
            case EARENA_STATE.PAUSE:
                Debug.Log("Paused");
                _animator.Pause();
                break;
            case EARENA_STATE.PLAYING:
                _animator.Resume();

                if (_godModeOnPlay)
                {
                    CurrentState = CurrentState.ChangeState(EHERO_STATE.POWER);
                    ChangePosition(GAMEPLAY_POSITION, "Default");
                    ActivateGodMode();
                    _godModeOnPlay = false;
                }

                break;
            case EARENA_STATE.COUNTDOWN:
                ChangePosition(GAMEPLAY_POSITION, "Default");
                shadow.SetActive(true);
                break;
            case EARENA_STATE.HERO_CAUGHT:
                ChangePosition(_UI_POSITION, "UI");
                shadow.SetActive(false);
                _godModeOnPlay = true;
                break;
            case EARENA_STATE.GAME_OVER:
                _animator.Pause();
                StopHeroCoroutines();

                // The hero enters GAME_OVER only if this game over did not follow HERO_CAUGHT and
                // the arena timer had not run out.
                if (previousState != EARENA_STATE.HERO_CAUGHT && ArenaManager.GetInstance().TimeOutTimer > 0f)
                    CurrentState = CurrentState.ChangeState(EHERO_STATE.GAME_OVER);

                break;
        }
    }
    
    /// <summary>
    /// Stopping the thunder coroutine mid-sequence could leave some bolts lit, so every thunder
    /// object is switched off. Stopping god mode goes through DeactivateGodMode, which restores
    /// alpha and raises GodModeTimedOut.
    /// </summary>
    private void StopHeroCoroutines()
    {
        if (_thunderCoroutine != null)
        {
            StopCoroutine(_thunderCoroutine);

            //Turn off thunders in case the power was not completed
            for (int i = 0; i < GameManager.Instance.GameAssets.thunders.Length; i++)
                GameManager.Instance.GameAssets.thunders[i].SetActive(false);
        }
        if (_godModeCoroutine != null)
        {
            StopCoroutine(_godModeCoroutine);
            DeactivateGodMode();
        }
    }

    /// <summary>
    /// After returning to idle, any special state deferred by PlayStoryboardAnimation or
    /// PlayMenuAnimation is retried.
    /// </summary>
    public void Idle()
    {
        CurrentState = CurrentState.ChangeState(EHERO_STATE.IDLE);

        if(ForceSpecialState)
            ForceState();
    }
    /// <summary>
    /// Uses the GAME_OVER clip when the hero was caught just before and MISSION_FAILED otherwise.
    /// The clip is played directly rather than through a state change, and the hero pops in from
    /// zero scale over 0.5 seconds.
    /// </summary>
    public void ShowGameOver()
    {
        ChangePosition(_GAME_OVER_POSITION, "UI", _GAME_OVER_SCALE);

        shadow.SetActive(false);

        PlayAnimation(_previousState.StateType == EHERO_STATE.CAUGHT ? EHERO_ANIMATION.GAME_OVER : EHERO_ANIMATION.MISSION_FAILED);

        iTween.ScaleFrom(gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.5, "easetype", iTween.EaseType.easeOutBack));

        GameManager.Instance.GameAssets.enemiesEatingHero.gameObject.SetActive(false);
    }
    public void HideGameOver()
    {
        ChangePosition(_GAME_OVER_POSITION, "UI", _GAME_OVER_SCALE);
        shadow.SetActive(false);
    }

    /// <summary>
    /// The animator stays paused until a PLAYING state resumes it.
    /// </summary>
    public void HeroSaved()
    {
        ChangePosition( GAMEPLAY_POSITION, "Default");

        _animator.Pause();
    }

    /// <summary>
    /// Outside active gameplay the hero first gets a fresh idle state. SpecialAnimation is set
    /// before the transition because StateAnimation reads it. If the current state refuses
    /// STORYBOARD, the request and its sound flag are stored so Idle can replay it through
    /// ForceState.
    /// </summary>
    public void PlayStoryboardAnimation(EHERO_ANIMATION heroAnimation, bool suppressSound = false)
    {
        if (GameManager.Instance != null && !GameManager.Instance.IsPlaying())
            CurrentState = new IdleHeroState(this).Start();

        SpecialAnimation = heroAnimation;

        EHERO_STATE originalState = CurrentState.StateType;
        CurrentState = CurrentState.ChangeState(EHERO_STATE.STORYBOARD);

        // If the state type changed, the setter has already started the clip and nothing is
        // deferred.
        if (CurrentState.StateType != originalState)
            return;

        ForceSpecialState = true;
        SuppressAnimationSound = suppressSound;
        _forceState = EHERO_STATE.STORYBOARD;
    }

    /// <summary>
    /// Without a current state or a GameManager, a MENU state is installed directly and plays
    /// through the setter. Otherwise the hero is reset to idle before MENU is requested, and the
    /// request is deferred if refused.
    /// </summary>
    public void PlayMenuAnimation(EHERO_ANIMATION heroAnimation)
    {
        SpecialAnimation = heroAnimation;

        if (CurrentState == null || GameManager.Instance == null)
        {
            CurrentState = new HeroState(this, EHERO_STATE.MENU);
            return;
        }
        
        CurrentState = new IdleHeroState(this).Start();

        EHERO_STATE originalState = CurrentState.StateType;
        CurrentState = CurrentState.ChangeState(EHERO_STATE.MENU);

        if (CurrentState.StateType != originalState)
            return;

        ForceSpecialState = true;
        _forceState = EHERO_STATE.MENU;
    }

    /// <summary>
    /// The flag is cleared before the transition, so a deferred special state is attempted only
    /// once.
    /// </summary>
    public void ForceState()
    {
        if (!ForceSpecialState)
            return;
        
        ForceSpecialState = false;

        switch (_forceState)
        {
            case EHERO_STATE.STORYBOARD:
                CurrentState = CurrentState.ChangeState(EHERO_STATE.STORYBOARD);
                break;
            case EHERO_STATE.MENU:
                CurrentState = CurrentState.ChangeState(EHERO_STATE.MENU);
                break;
        }
    }
    /// <summary>
    /// STORYBOARD and MENU resume the animator, which game over or HeroSaved may have paused. The
    /// suppressed-sound path plays the clip directly, skipping PlayAnimation's callback wiring and
    /// the virtual per-clip hooks, and the flag applies to one play only.
    /// </summary>
    private void StateAnimation()
    {
        switch(CurrentState.StateType)
        {
            case EHERO_STATE.IDLE:
                PlayAnimation(EHERO_ANIMATION.IDLE);
                break;
            case EHERO_STATE.STORYBOARD:
            case EHERO_STATE.MENU:
                _animator.Resume();

                if (SuppressAnimationSound)
                {
                    _animator.Play(_ANIMATIONS[SpecialAnimation]);
                    CurrentAnimation = SpecialAnimation;
                    SuppressAnimationSound = false;
                }
                else {
                    PlayAnimation(SpecialAnimation);
                }
                break;
            case EHERO_STATE.SHOOT:
                PlayAnimation(EHERO_ANIMATION.ATTACK);
                break;
            case EHERO_STATE.VICTORY:
                PlayAnimation(EHERO_ANIMATION.VICTORY);
                break;
            case EHERO_STATE.POWER:
                PlayAnimation(EHERO_ANIMATION.POWER);
                break;
            // The threshold works on summed enemy life: 3 still shakes, while 4, for example two
            // life-2 attackers, switches to HERO_CAUGHT.
            case EHERO_STATE.CAUGHT:
                //If there is three or less attackers, play a special animation
                EHERO_ANIMATION currentAnim = EnemiesAttacking < 4 ? EHERO_ANIMATION.SHAKE_IT : EHERO_ANIMATION.HERO_CAUGHT;
                PlayAnimation(currentAnim);
                break;
            case EHERO_STATE.GAME_OVER:
                break;
        }
    }

    /// <summary>
    /// Re-points the animator's completion callback at the state that is current now, clears any
    /// event callback, and re-shows the renderer hidden on boss mission failure. Animation values
    /// without a case play nothing.
    /// </summary>
    protected virtual void PlayAnimation(EHERO_ANIMATION anim)
    {
        _animator = _animator ?? GetComponent<tk2dSpriteAnimator>();
        _animator.AnimationCompleted = CurrentState.AnimationCompleted;
        _animator.AnimationEventTriggered = null;
        _renderer.enabled = true;

        switch(anim)
        {
            case EHERO_ANIMATION.SELECTED:
                SelectedAnimation();
                break;
            case EHERO_ANIMATION.IDLE_MENU:
                IdleMenuAnimation();
                break;
            case EHERO_ANIMATION.IDLE:
                IdleAnimation();
                break;
            case EHERO_ANIMATION.ATTACK:
				AttackAnimation();
				break;
			case EHERO_ANIMATION.SHAKE_IT:
				ShakeItAnimation();
				break;
			case EHERO_ANIMATION.GAME_OVER:
				GameOverAnimation();
				break;
			case EHERO_ANIMATION.MISSION_FAILED:
				MissionFailedAnimation();
				break;
			case EHERO_ANIMATION.VICTORY:
				VictoryAnimation();
				break;
			case EHERO_ANIMATION.POWER:
				PowerAnimation();
				break;
            case EHERO_ANIMATION.UNLOCKED:
                UnlockedAnimation();
                break;
			case EHERO_ANIMATION.HERO_CAUGHT:
				HeroCaughtAnimation();
				break;
            case EHERO_ANIMATION.HAPPY:
                HappyAnimation();
                break;
		}
    }

    /// <summary>
    /// Restarts the current clip and jumps to its final frame, index frames.Length - 1.
    /// </summary>
    public virtual void PlayLastFrame()
    {
        _animator.Play(_ANIMATIONS[CurrentAnimation]);
        _animator.PlayFromFrame(_animator.CurrentClip.frames.Length - 1);
    }

    protected virtual void SelectedAnimation()
    {
        _animator.Play(_ANIMATIONS[EHERO_ANIMATION.SELECTED]);
        CurrentAnimation = EHERO_ANIMATION.SELECTED;
    }

    protected virtual void IdleMenuAnimation()
    {
        _animator.Play(_ANIMATIONS[EHERO_ANIMATION.IDLE_MENU]);
        CurrentAnimation = EHERO_ANIMATION.IDLE_MENU;
    }

    protected virtual void UnlockedAnimation()
    {
        _animator.Play(_ANIMATIONS[EHERO_ANIMATION.UNLOCKED]);
        CurrentAnimation = EHERO_ANIMATION.UNLOCKED;
    }

    protected virtual void IdleAnimation()
    {
        _animator.Play(_ANIMATIONS[EHERO_ANIMATION.IDLE]);
        CurrentAnimation = EHERO_ANIMATION.IDLE;
    }

    /// <summary>
    /// The clip is restarted only if it is not already playing, so repeated calls keep its
    /// progress. The life total is clamped to 4, so 6 becomes 4, and it then chooses the overlay
    /// enemy type and syncs the overlay's frame to the hero's.
    /// </summary>
    protected virtual void ShakeItAnimation()
    {
        if (CurrentAnimation != EHERO_ANIMATION.SHAKE_IT)
        {
            _animator.Play(_ANIMATIONS[EHERO_ANIMATION.SHAKE_IT]);
            CurrentAnimation = EHERO_ANIMATION.SHAKE_IT;
        }

        int life = EnemiesAttacking > _LIFE ? _LIFE : EnemiesAttacking;

        // With no attackers or no GameManager, no enemy overlay is shown.
        if (life == 0 || GameManager.Instance == null)
            return;

        //If called after being attacked, uses the enemy type, otherwise updates it
        if (_wasAttacked)
        {
            _wasAttacked = false;
            // After a fresh attack the attacker's type is kept unless its life is below the
            // clamped total. For example, a life-2 attacker with a total of 3 is upgraded to
            // GREEN.
            if (EnemyData.LIFE[_attackingEnemy] < life)
            {
                switch (life)
                {
                    case 1:
                        _attackingEnemy = EENEMY_TYPE.PURPLE;
                        break;
                    case 2:
                        _attackingEnemy = EENEMY_TYPE.BLUE;
                        break;
                    case 3:
                        _attackingEnemy = EENEMY_TYPE.GREEN;
                        break;
                    case 4:
                        _attackingEnemy = EENEMY_TYPE.RED;
                        break;
                }
            }
        }
        else
        {
            switch (life)
            {
                case 1:
                    _attackingEnemy = EENEMY_TYPE.PURPLE;
                    break;
                case 2:
                    _attackingEnemy = EENEMY_TYPE.BLUE;
                    break;
                case 3:
                    _attackingEnemy = EENEMY_TYPE.GREEN;
                    break;
                case 4:
                    _attackingEnemy = EENEMY_TYPE.RED;
                    break;
            }
        }

        GameManager.Instance.GameAssets.enemiesEatingHero.gameObject.SetActive(true);
        // The hero and the overlay start from the same frame index, so the two clips stay in step.
        _animator.PlayFromFrame(_animator.CurrentFrame);
        GameManager.Instance.GameAssets.enemiesEatingHero.PlayFromFrame(_ENEMY_SHAKE_ANIMATION[_attackingEnemy], _animator.CurrentFrame);
    }

	protected virtual void AttackAnimation()
    {
        _animator.Play(_ANIMATIONS[EHERO_ANIMATION.ATTACK]);
        CurrentAnimation = EHERO_ANIMATION.ATTACK;
    }

	protected virtual void VictoryAnimation()
    {
        _animator.Play(_ANIMATIONS[EHERO_ANIMATION.VICTORY]);
        CurrentAnimation = EHERO_ANIMATION.VICTORY;
    }

    protected virtual void HappyAnimation()
    {
        _animator.Play(_ANIMATIONS[EHERO_ANIMATION.HAPPY]);
        CurrentAnimation = EHERO_ANIMATION.HAPPY;
    }
    
    protected virtual void MissionFailedAnimation()
    {
        _animator.Play(_ANIMATIONS[EHERO_ANIMATION.MISSION_FAILED]);
        CurrentAnimation = EHERO_ANIMATION.MISSION_FAILED;
    }

    protected virtual void GameOverAnimation()
    {
        _animator.Play(_ANIMATIONS[EHERO_ANIMATION.GAME_OVER]);
        CurrentAnimation = EHERO_ANIMATION.GAME_OVER;
    }

	/// <summary>
	/// Plays the thunder sound and starts the thunder sequence, keeping the handle so
	/// StopHeroCoroutines can cancel it.
	/// </summary>
	protected virtual void PowerAnimation()
	{
		SmashTime_SoundManager.GetInstance().Play( ESOUND.FX_UI_THUNDER, ESOUND_TYPE.FX );
        _animator.Play(_ANIMATIONS[EHERO_ANIMATION.POWER]);
        CurrentAnimation = EHERO_ANIMATION.POWER;

        _thunderCoroutine = ThunderCoroutine();
        StartCoroutine(_thunderCoroutine);
    }
    
	/// <summary>
	/// Outside the menu scene, the overlay always plays the RED enemy shake clip, whatever the
	/// attackers' types.
	/// </summary>
	protected virtual void HeroCaughtAnimation()
	{
        _animator.Play(_ANIMATIONS[EHERO_ANIMATION.HERO_CAUGHT]);
        CurrentAnimation = EHERO_ANIMATION.HERO_CAUGHT;

        if (Loader.CurrentScene != ESCENE.MENU)
        {
            GameManager.Instance.GameAssets.enemiesEatingHero.Play(_ENEMY_SHAKE_ANIMATION[EENEMY_TYPE.RED]);
        }
    }

    /// <summary>
    /// Empty hook for subclasses; it runs on game over after mission fail and when an animal is
    /// smashed.
    /// </summary>
    protected virtual void MissionFailedSound()
    {
    }
    /// <summary>
    /// Matches the EventAnimalSmashed signature and ignores its arguments.
    /// </summary>
    private void MissionFailedSound(Animal animal, EGAME_MODE gameMode)
    {
        MissionFailedSound();
    }

    /// <summary>
    /// Starts the timed god mode, then smashes attackers, passing their summed life as the type
    /// selector for SmashAllEnemys.
    /// </summary>
    private void ActivateGodMode()
    {
        _godModeCoroutine = GodModeCoroutine();
        StartCoroutine(_godModeCoroutine);

        //Smash everyonde that attacked the Hero
        if(EnemiesAttacking > 0)
            SmashAllEnemys(EnemiesAttacking);
    }
    /// <summary>
    /// Counts GOD_MODE_DURATION down in fixed-update steps. While the game is not playing it waits
    /// frame by frame without counting, so pauses do not eat into the duration. FadeIn starts an
    /// alpha pulse that runs until DeactivateGodMode replaces it.
    /// </summary>
    private IEnumerator GodModeCoroutine()
    {
        float godModeTime = GodMode.GOD_MODE_DURATION;

        //Activate God Mode to avoid enemies
        ((GodMode)GameManager.Instance.Mystics[EMYSTIC_TYPE.GOD_MODE][0]).ToggleGodMode(true);

        FadeIn();

        while (godModeTime > 0)
        {
            while (!GameManager.Instance.IsPlaying())
                yield return new WaitForEndOfFrame();

            yield return new WaitForFixedUpdate();
            godModeTime -= Time.fixedDeltaTime;
        }

        DeactivateGodMode();
    }
    /// <summary>
    /// If a fade is running, the pulse is replaced by a single fade to full alpha whose empty
    /// callback ends the FadeIn/FadeOut chain. The handle is nulled before the event is raised.
    /// </summary>
    private void DeactivateGodMode()
    {
        //Deactivate God Mode
        ((GodMode)GameManager.Instance.Mystics[EMYSTIC_TYPE.GOD_MODE][0]).ToggleGodMode(false);

        //Hero back to full alpha
        if(_fadeCoroutine != null)
        {
            StopCoroutine(_fadeCoroutine);
            _fadeCoroutine = Fade(_sprite.color.a, 1f, GodMode.GOD_MODE_FADE_TIME, delegate() {});
            StartCoroutine(_fadeCoroutine);
        }

        _godModeCoroutine = null;

        if (GodModeTimedOut != null)
            GodModeTimedOut();
    }

    /// <summary>
    /// Lights each thunder in array order after about 1/30 s of fixed time, holds for 0.4 s, then
    /// switches off indices 2, 1 and 0. Each wait advances in fixedDeltaTime steps, so with a step
    /// of 0.02 a 1/30 s wait takes two steps (0.04 s). Paused time is not counted.
    /// </summary>
    private IEnumerator ThunderCoroutine()
    {
        GameManager manager = GameManager.Instance;
        GameObject[] thunders = manager.GameAssets.thunders;

        //Go Through all Thunders
        float thunderTime = 1f / 30f;
        for (int i = 0; i < thunders.Length; i++)
        {
            // The timer is reset for every bolt, so each one waits its own 1/30 s.
            thunderTime = 1f / 30;
            while (thunderTime > 0)
            {
                while (manager.IsPaused())
                    yield return new WaitForEndOfFrame();

                yield return new WaitForFixedUpdate();
                thunderTime -= Time.fixedDeltaTime;
            }

            thunders[i].SetActive(true);
        }

        //Last power burst
        thunderTime = 0.4f;
        while (thunderTime > 0)
        {
            while (manager.IsPaused())
                yield return new WaitForEndOfFrame();

            yield return new WaitForFixedUpdate();
            thunderTime -= Time.fixedDeltaTime;
        }

        //Then turn them off quickly, in the oposite order of on
        for (int i = 2; i > -1; i--)
        {
            //Thunder animation speed
            thunderTime = 1f / 30f;
            while (thunderTime > 0)
            {
                while (manager.IsPaused())
                    yield return new WaitForEndOfFrame();

                yield return new WaitForFixedUpdate();
                thunderTime -= Time.fixedDeltaTime;
            }

            thunders[i].SetActive(false);
        }

        _thunderCoroutine = null;
    }
    
    /// <summary>
    /// Fades toward the god-mode alpha and then calls FadeIn, which fades back and calls FadeOut,
    /// forming an endless pulse. Stopping the previous fade first keeps only one fade running.
    /// </summary>
    private void FadeOut()
    {
        if (_fadeCoroutine != null)
            StopCoroutine(_fadeCoroutine);

        _fadeCoroutine = Fade(_sprite.color.a, GodMode.GOD_MODE_HERO_ALPHA, GodMode.GOD_MODE_FADE_TIME, FadeIn);
        StartCoroutine(_fadeCoroutine);
    }
    private void FadeIn()
    {
        if (_fadeCoroutine != null)
            StopCoroutine(_fadeCoroutine);

        _fadeCoroutine = Fade(_sprite.color.a, 1f, GodMode.GOD_MODE_FADE_TIME, FadeOut);
        StartCoroutine(_fadeCoroutine);
    }
    /// <summary>
    /// Applies the start alpha at once, then each unpaused frame advances time by deltaTime and
    /// sets alpha from SystemManager.Linear at progress time/floatTime. For example, 0.25 s into a
    /// 0.5 s fade the progress is 0.5. Colours are rebuilt from white, replacing any tint.
    /// </summary>
    private IEnumerator Fade(float startAlpha, float goalAlpha, float floatTime, Action callback)
    {
        Color color = Color.white;
        Color startColor = color;
        Color goalColor = color;

        float time = 0;

        startColor.a = startAlpha;
        goalColor.a = goalAlpha;

        color = startColor;
        SystemManager.SetColors( gameObject, color, false);

        while (time < floatTime)
        {
            while (GameManager.Instance.IsPaused())
                yield return new WaitForEndOfFrame();

            yield return null;

            time += Time.deltaTime;
            color.a = SystemManager.Linear(startAlpha, goalAlpha, time / floatTime);
            
            for (int i = 0; i < _heroSprites.Length; i++)
                _heroSprites[i].color = color;
        }

        // The last step can stop short of the goal or pass it, so the goal colour is applied
        // exactly.
        for (int i = 0; i < _heroSprites.Length; i++)
            _heroSprites[i].color = goalColor;
        
        // The handle is cleared before the callback; otherwise FadeIn or FadeOut would try to stop
        // this still-running coroutine.
        _fadeCoroutine = null;

        if (callback != null)
            callback();
    }
}

/// <summary>
/// Pairs an ability type and modifier with a value for each skin level.
/// </summary>
public class SkinAbility 
{
    public HeroSkin.EHERO_SKIN_ABILITY_TYPE type;
    public HeroSkin.EHERO_SKIN_ABILITY_MODIFIER modifier;
    public Dictionary<HeroSkin.EHERO_SKIN_LEVEL, int> levelData;

    public SkinAbility(HeroSkin.EHERO_SKIN_ABILITY_TYPE newType, HeroSkin.EHERO_SKIN_ABILITY_MODIFIER newModifier,
        Dictionary<HeroSkin.EHERO_SKIN_LEVEL, int> newLevelData)
    {
        type = newType;
        modifier = newModifier;
        levelData = newLevelData;
    }

    /// <summary>
    /// Converts a 1-based level to the enum key: level 1 reads key 0 and level 3 reads key 2, while
    /// 0 or negative levels are clamped to key 0. A key absent from levelData throws.
    /// </summary>
    public int GetLevelValue(int level)
    {
        level = Mathf.Max(level - 1, 0);
        return levelData[(HeroSkin.EHERO_SKIN_LEVEL) level];
    }
}
