/*
 * Enemy that walks along a wave path or freely, and reacts to waypoints, animals and the hero
 * through a table of named behaviors. Spawn registers these through AddBehavior, each with
 * callbacks that switch the enemy state or chain into another behavior, for example grow, then
 * target hero, then jump attack. CheckBehaviors picks the next behavior by comparing the position
 * with the next waypoint. The animation methods drive the tk2d animator and wire its completion
 * and frame-event callbacks back into the behaviors; the jump attack ends by reporting the hero
 * hit and deactivating the enemy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class WalkerEnemy : NormalEnemy
{
    public const int EVOLVE_ATTACK_HERO_CHANCE = 50;
    public const int EVOLVE_KEEP_PATH_CHANCE = 50;

    /// <summary>
    /// Fade timings handed only to the invisibility path behavior.
    /// </summary>
    private const float _FADE_IN_DURATION   = 0.55f;
    private const float _FADE_OUT_DURATION  = 0.2f;

    /// <summary>
    /// Clip names looked up by tk2d; they must match clips in the sprite's animation library.
    /// </summary>
    protected const string _JUMP_WALK_ANIMATION             = "JumpWalk";
    protected const string _ANNOUNCE_SPLASH_SCREEN_ANIMATION= "AnnounceSplashScreen";
    protected const string _WALK_ATTACK_ANIMATION           = "WalkAttack";
    protected const string _EAT_ANIMAL_ANIMATION            = "EatAnimal";

    /// <summary>
    /// Static readonly fixes only the reference: the list contents can still change, and any change
    /// is shared by every walker.
    /// </summary>
    public static readonly List<EENEMY_BEHAVIOR> WALKER_ENEMY_BEHAVIORS = new List<EENEMY_BEHAVIOR>()
    {
        EENEMY_BEHAVIOR.SPLASH_SCREEN,
        EENEMY_BEHAVIOR.STOP,
        EENEMY_BEHAVIOR.UPDATE_SPEED,
        EENEMY_BEHAVIOR.LEAVE_PATH,
        EENEMY_BEHAVIOR.LOOP_WAYPOINTS,
        EENEMY_BEHAVIOR.EAT_ANIMAL
    };

    /// <summary>
    /// Level number for each walker colour: purple and blue 1, green 17, red 25. It has the same
    /// static caveat as the list above.
    /// </summary>
    public static readonly Dictionary<EENEMY_TYPE, int> WALKER_ENEMY_INTRO_LEVEL = new Dictionary<EENEMY_TYPE, int>()
    {
        { EENEMY_TYPE.PURPLE, 1 },
        { EENEMY_TYPE.BLUE,   1 },
        { EENEMY_TYPE.GREEN, 17 },
        { EENEMY_TYPE.RED,   25 }
    };

    /// <summary>
    /// Raised when the jump-walk clip finishes; see JumpWalkAnimation.
    /// </summary>
    public event Action EventJumpWalkCompleted;

    private void OnTriggerEnter2D(Collider2D otherCol)
    {
        // The Animal component is looked up on the parent of the touching collider, so a collider
        // without a parent is ignored.
        if (otherCol.transform.parent == null)
        {
            return;
        }

        Animal animal = otherCol.transform.parent.GetComponent<Animal>();
        // Only animals for which the behaviors data allows evolving are eaten; any other collider
        // is ignored.
        if (animal == null || !BehaviorsData.IsEvolvingPossible(animal))
        {
            return;
        }

        EatAnimal(animal);
    }

    public override void Reset()
    {
        base.Reset();

        // After the base reset the flash is switched off, so the walker does not keep the flash
        // colour.
        BehaviorsData.ToggleFlash(EFLASH_STATE.OFF);
    }

    public override bool CanEvolve()
    {
        // Walkers can always evolve.
        return true;
    }

    protected override void AddBehavior(EENEMY_BEHAVIOR newBehavior)
    {
        // Already registered kinds are skipped, so calling Spawn again on the same instance does
        // not make Dictionary.Add throw.
        if (BehaviorsData.Behaviors.ContainsKey(newBehavior))
        {
            return;
        }

        // Each case registers one behavior with a map from trigger kind to callback. Behaviors
        // named inside a callback are looked up only when it runs, so they just need to exist by
        // then; Spawn registers every behavior these callbacks name.
        switch (newBehavior)
        {
            case EENEMY_BEHAVIOR.GROW:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.GROW,
                    new GrowBehavior(
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>()
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
                                {
                                    // When growing ends, a walker flagged to attack moves on to
                                    // targeting the hero; otherwise it idles.
                                    if (BehaviorsData.ForceAttackHero)
                                    {
                                        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.TARGET_HERO].Start();
                                    }
                                    else
                                    {
                                        ChangeState(EENEMY_STATE.IDLE);
                                    }
                                }
                            }
                        }
                    )
                );
                break;

            case EENEMY_BEHAVIOR.JUMP_WALK:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.JUMP_WALK,
                    new JumpWalkBehavior(
                        0.5f, this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>()
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
                                {
                                    ChangeState(EENEMY_STATE.IDLE);
                                }
                            }
                        }
                    )
                );
                break;

            case EENEMY_BEHAVIOR.SLIDE_GROW:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.SLIDE_GROW,
                    new SlideGrowBehavior(
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>()
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
                                {
                                    // Ends the same way as GROW.
                                    if (BehaviorsData.ForceAttackHero)
                                    {
                                        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.TARGET_HERO].Start();
                                    }
                                    else
                                    {
                                        ChangeState(EENEMY_STATE.IDLE);
                                    }
                                }
                            }
                        }
                    )
                );
                break;

            case EENEMY_BEHAVIOR.WALK_PATH:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.WALK_PATH,
                    new WalkPathBehavior(
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>()
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.START, () =>
                                {
                                    ChangeState(EENEMY_STATE.MOVE);
                                }
                            },
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
                                {
                                    // Idles only when no other behavior is active, so ending the
                                    // path walk does not override another behavior's state.
                                    if (BehaviorsData.ActiveBehaviors.Count == 0)
                                    {
                                        ChangeState(EENEMY_STATE.IDLE);
                                    }
                                }
                            }
                        }
                    )
                );
                break;

            case EENEMY_BEHAVIOR.WALK:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.WALK,
                    new WalkBehavior(
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>()
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.START, () =>
                                {
                                    // WALK has no STOP callback, so stopping it leaves the state
                                    // as it is.
                                    ChangeState(EENEMY_STATE.MOVE);
                                }
                            }
                        }
                    )
                );
                break;

            case EENEMY_BEHAVIOR.EAT_ANIMAL:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.EAT_ANIMAL,
                    new EatAnimalBehavior(
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.START, () =>
                                {
                                    // Eating runs in the ATTACK state; the behavior is stopped
                                    // from the completion callback set in EatAnimalAnimation.
                                    ChangeState( EENEMY_STATE.ATTACK );
                                }
                            }
                        }
                    )
                );
                break;

            case EENEMY_BEHAVIOR.TARGET_HERO:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.TARGET_HERO,
                    new TargetHeroBehavior(
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>()
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.START, () =>
                                {
                                    // At most one walk kind is stopped: WALK is checked first, and
                                    // WALK_PATH only when WALK is inactive.
                                    if (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK].IsActive)
                                    {
                                        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK].Stop();
                                    }
                                    else if (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].IsActive)
                                    {
                                        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].Stop();
                                    }
                                    ChangeState(EENEMY_STATE.MOVE);
                                }
                            },
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
                                {
                                    // When targeting ends, the walker goes straight into the jump
                                    // attack.
                                    BehaviorsData.Behaviors[EENEMY_BEHAVIOR.JUMP_ATTACK_HERO].Start();
                                }
                            }
                        }
                    )
                );
                break;

            case EENEMY_BEHAVIOR.JUMP_ATTACK_HERO:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.JUMP_ATTACK_HERO,
                    new JumpAttackHeroBehavior(
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>()
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.START, () =>
                                {
                                    // Stops targeting if it is still running, then switches to the
                                    // ATTACK state.
                                    if (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.TARGET_HERO].IsActive)
                                    {
                                        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.TARGET_HERO].Stop();
                                    }
                                    ChangeState(EENEMY_STATE.ATTACK);
                                }
                            }
                        }
                    )
                );
                break;

            case EENEMY_BEHAVIOR.SPLASH_SCREEN:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.SPLASH_SCREEN,
                    new SplashScreenBehavior(
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>()
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.START, () =>
                                {
                                    // Shuts down walking the same way as TARGET_HERO, but the
                                    // splash screen runs in the ATTACK state.
                                    if (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK].IsActive)
                                    {
                                        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK].Stop();
                                    }
                                    else if (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].IsActive)
                                    {
                                        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].Stop();
                                    }
                                    ChangeState(EENEMY_STATE.ATTACK);
                                }
                            }
                        }
                    )
                );
                break;

            case EENEMY_BEHAVIOR.STOP:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.STOP,
                    new StopBehavior(
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>()
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.START, () =>
                                {
                                    // STOP halts only a path walk; a free WALK is not stopped
                                    // here.
                                    if (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].IsActive)
                                    {
                                        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].Stop();
                                    }
                                    ChangeState(EENEMY_STATE.MOVE);
                                }
                            },
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
                                {
                                    ChangeState(EENEMY_STATE.IDLE);
                                }
                            }
                        }
                    )
                );
                break;

            case EENEMY_BEHAVIOR.UPDATE_SPEED:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.UPDATE_SPEED,
                    new UpdateSpeedBehavior(
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>()
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.START, () =>
                                {
                                    ChangeState(EENEMY_STATE.MOVE);
                                }
                            },
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
                                {
                                    ChangeState(EENEMY_STATE.IDLE);
                                }
                            }
                        }
                    )
                );
                break;

            case EENEMY_BEHAVIOR.INVISIBILITY_PATH:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.INVISIBILITY_PATH,
                    new InvisibilityPathBehavior(
                        _FADE_IN_DURATION,
                        _FADE_OUT_DURATION,
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>()
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.START, () =>
                                {
                                    ChangeState(EENEMY_STATE.MOVE);
                                }
                            },
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
                                {
                                    ChangeState(EENEMY_STATE.IDLE);
                                }
                            }
                        }
                    )
                );
                break;

            case EENEMY_BEHAVIOR.LEAVE_PATH:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.LEAVE_PATH,
                    new LeavePathBehavior(
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>()
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.START, () =>
                                {
                                    ChangeState(EENEMY_STATE.MOVE);
                                }
                            },
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
                                {
                                    ChangeState(EENEMY_STATE.IDLE);
                                }
                            }
                        }
                    )
                );
                break;
        }
    }

    protected override void CheckBehaviors()
    {
        // On a path that has not been left, the next step depends on whether the walker stands at
        // the next waypoint; in any other case it walks freely.
        if (WavePath != null && !WavePath.HasLeftPath)
        {
            Waypoint nextWaypoint = WavePath.Waypoints[WavePath.NextWaypointIndex];
            Vector3 nextWaypointPosition = WavePath.NextWaypointPosition;

            // At the waypoint means within 0.05 on both x and y, with z ignored. Example: position
            // (1.03, 2.0) against waypoint (1.0, 2.0) differs by 0.03 and 0, so the waypoint's
            // behaviors are checked.
            if ((Mathf.Abs(CachedTransform.position.x - nextWaypointPosition.x) > 0.05f) ||
                (Mathf.Abs(CachedTransform.position.y - nextWaypointPosition.y) > 0.05f))
            {
                BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].Start();
            }
            else
            {
                // Loops over a copy because entries are removed from the waypoint's own list
                // inside the loop.
                List<EENEMY_BEHAVIOR> behaviors = new List<EENEMY_BEHAVIOR>(BehaviorsData.WaypointBehaviors[WavePath.NextWaypointIndex]);
                for (int i = 0; i < behaviors.Count; ++i)
                {
                    EENEMY_BEHAVIOR behavior = behaviors[i];
                    // Each behavior is removed as it is tried, so it is tried at most once per
                    // waypoint; entries after a started one stay for a later check.
                    BehaviorsData.WaypointBehaviors[WavePath.NextWaypointIndex].Remove(behavior);

                    // Kinds that have no registered behavior, or whose check fails for this
                    // waypoint, are simply dropped.
                    if (BehaviorsData.Behaviors.ContainsKey(behavior) && BehaviorsData.Behaviors[behavior].CheckBehavior(nextWaypoint))
                    {
                        BehaviorsData.Behaviors[behavior].Start();
                        // Only the first matching behavior starts on this call.
                        return;
                    }
                }
                // Nothing matched: every entry has been removed and the walker continues along the
                // path.
                BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].Start();
            }
        }
        else
        {
            BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK].Start();
        }
    }

    public override void Spawn(Vector3 position, bool forced = false, EENEMY_BEHAVIOR startBehavior = EENEMY_BEHAVIOR.NONE, float startScale = DEFAULT_START_SCALE)
    {
        // Registers eleven behaviors before the base spawn; kinds already present are skipped by
        // AddBehavior.
        AddBehavior(EENEMY_BEHAVIOR.GROW);
        AddBehavior(EENEMY_BEHAVIOR.JUMP_WALK);
        AddBehavior(EENEMY_BEHAVIOR.SLIDE_GROW);
        AddBehavior(EENEMY_BEHAVIOR.SPLASH_SCREEN);
        AddBehavior(EENEMY_BEHAVIOR.JUMP_ATTACK_HERO);
        AddBehavior(EENEMY_BEHAVIOR.WALK);
        AddBehavior(EENEMY_BEHAVIOR.WALK_PATH);
        AddBehavior(EENEMY_BEHAVIOR.STOP);
        AddBehavior(EENEMY_BEHAVIOR.TARGET_HERO);
        AddBehavior(EENEMY_BEHAVIOR.UPDATE_SPEED);
        AddBehavior(EENEMY_BEHAVIOR.LEAVE_PATH);

        _wasForcedSpawned   = forced;
        // The position is set here and also passed to the base spawn.
        CachedTransform.position = position;

        base.Spawn(position, forced, startBehavior, startScale);

        // Inside a boss attack the appear sound plays at spawn.
        if (BehaviorsData.InsideBossAttack)
        {
            AppearSound();
        }

        // Only a successor counts as already on the field; IdleAnimation checks this flag before
        // turning on the walking sound.
        HasEnteredField = (BehaviorsData.IsSuccessor);

        // A forced spawn is hit once right away.
        if(forced)
            Hit( false );
    }

    public override void SpawnEnemies(bool forceNextSpawn = false)
    {
        // Lives left are the original life minus the current attack power. Example: 3 and 1 leave
        // 2, so a successor spawns; 1 and 2 give -1, which is clamped to 0, and nothing spawns.
        RemainingLives = OriginalLife - GameManager.Instance.AttackPower;

        if( RemainingLives <= 0 )
        {
            RemainingLives = 0;
            return;
        }

        List<EnemySpawn> nextEnemySpawns = GetNextEnemies(forceNextSpawn);

        // A null result means there is nothing to spawn.
        if(nextEnemySpawns == null)
        {
            return;
        }

        // Only the first returned spawn is used; it carries the forced flag, and the spawned enemy
        // is kept in NextEnemies.
        nextEnemySpawns[0].IsForcedSpawn = forceNextSpawn;
        BehaviorsData.NextEnemies.Add( EnemyManager.Instance.SpawnEnemy(nextEnemySpawns[0]));
    }

    private void EatAnimal(Animal targetAnimal)
    {
        // The animal is marked first and set as the behavior's target before Start, so the
        // behavior has its target when it starts.
        targetAnimal.IsAbductionTarget = true;

        ((EatAnimalBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.EAT_ANIMAL]).TargetAnimal = targetAnimal;
        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.EAT_ANIMAL].Start();
    }

    #region ANIMATIONS

    public override void PlayAnimation(EENEMY_ANIMATIONS anim)
    {
        // Every animation except the splash-screen announcement clears the flash colour.
        if(anim != EENEMY_ANIMATIONS.ANNOUNCE_SPLASH_SCREEN && Sprite.color == EnemyData.FLASH_COLOR[EnemyType])
        {
            BehaviorsData.ToggleFlash(EFLASH_STATE.OFF);
        }

        // IdleAnimation also plays the walk clip, so while walking, an IDLE or WALK request
        // returns early and the loop keeps running without a restart.
        if(CurrentAnimation == _WALK_ANIMATION && (anim == EENEMY_ANIMATIONS.IDLE || anim == EENEMY_ANIMATIONS.WALK))
        {
            return;
        }

        // Clears the previous clip's completion callback so it cannot fire for the new clip; the
        // helpers below set their own.
        _animator.AnimationCompleted = null;

        switch(anim)
        {
            case EENEMY_ANIMATIONS.SLIDE:
                SlideAnimation();
                break;

            case EENEMY_ANIMATIONS.ANNOUNCE_SPLASH_SCREEN:
                AnnounceSplashScreenAnimation();
                break;

            case EENEMY_ANIMATIONS.JUMP_WALK:
                JumpWalkAnimation();
                break;

            case EENEMY_ANIMATIONS.EAT_ANIMAL:
                EatAnimalAnimation();
                break;

            default:
                base.PlayAnimation(anim);
                break;
        }
    }

    public override float ClipLength(EENEMY_ANIMATIONS animation)
    {
        // Only EAT_ANIMAL has a length here; other animations, or a clip that is not found, return
        // -1.
        tk2dSpriteAnimationClip clip = null;

        switch(animation)
        {
            case EENEMY_ANIMATIONS.EAT_ANIMAL:
                clip = _animator.GetClipByName(_EAT_ANIMAL_ANIMATION);
                break;
        }
            
        if(clip == null)
        {
            return -1;
        }

        // Frame count divided by frames per second gives seconds; for example, 12 frames at 24 fps
        // give 0.5.
        return clip.frames.Length / clip.fps;
    }

    protected override void WalkAnimation()
    {
        base.WalkAnimation();
        // Unity's integer Random.Range excludes its maximum, so playback restarts from frame 1, 2
        // or 3 and walkers do not move in step.
        _animator.PlayFromFrame(UnityEngine.Random.Range(1, 4));
    }

    private void AnnounceSplashScreenAnimation()
    {
        // This is the one animation that keeps the flash on; the walking sound stops and the
        // shadow shows.
        SetWalkingSound(false);
        shadow.SetActive(true);

        _animator.Play(_ANNOUNCE_SPLASH_SCREEN_ANIMATION);
        CurrentAnimation = _ANNOUNCE_SPLASH_SCREEN_ANIMATION;
    }

    protected virtual void SplashScreen()
    {
        // Virtual hook; here it only shows the shadow.
        shadow.SetActive(true);
    }

    private void SlideAnimation()
    {
        shadow.SetActive(true);
        _animator.Play(_SLIDE_ANIMATION);
    }

    protected override void IdleAnimation()
    {
        // The walking sound plays only once the walker has entered the field.
        if (HasEnteredField)
        {
            SetWalkingSound(true);
        }

        shadow.SetActive(true);

        // Idle reuses the walk clip from a random frame between 1 and 3 and records it as current,
        // which the early return in PlayAnimation relies on.
        _animator.PlayFromFrame(_WALK_ANIMATION, UnityEngine.Random.Range(1, 4));
        CurrentAnimation = _WALK_ANIMATION;
    }

    protected override void AttackAnimation()
    {
        SetWalkingSound(false);
        // The shadow is hidden for the jump; the two handlers below shift the walker on z and end
        // the attack.
        shadow.SetActive(false);

        _animator.Play(_WALK_ATTACK_ANIMATION);
        _animator.AnimationCompleted = HandleJumpCompleted;
        _animator.AnimationEventTriggered = HandleHalfJump;
    }

    protected virtual void JumpWalkAnimation()
    {
        AppearSound();
        shadow.SetActive(true);

        _animator.Play(_JUMP_WALK_ANIMATION);
        // Raises the event only when something has subscribed; the null check avoids a
        // NullReferenceException.
        _animator.AnimationCompleted = delegate(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
        {
            if(EventJumpWalkCompleted != null)
            {
                EventJumpWalkCompleted();
            }
        };
    }

    private void EatAnimalAnimation()
    {
        _animator.Play(_EAT_ANIMAL_ANIMATION);
        // The clip's frame event calls the behavior's AnimalEaten, and the end of the clip stops
        // the behavior.
        _animator.AnimationEventTriggered = ((EatAnimalBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.EAT_ANIMAL]).AnimalEaten;
        _animator.AnimationCompleted = (tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip) =>
        {
            BehaviorsData.Behaviors[EENEMY_BEHAVIOR.EAT_ANIMAL].Stop();
        };
    }
        
    public void HandleHalfJump(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip, int frame)
    {
        Vector3 temp = CachedTransform.position;
        // On frame 1 the walker's z drops by 1 (for example 0 becomes -1); on any other event
        // frame z is set to -9.
        if (frame == 1)
        {
            temp.z -= 1;
        }
        else
        {
            temp.z = -9;
        }
        CachedTransform.position = temp;
    }

    public void HandleJumpCompleted(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        // Stops the jump attack behavior, reports the hero hit, marks the walker as missed and
        // then removes it from play through the enemy manager.
        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.JUMP_ATTACK_HERO].Stop();
        GameManager.Instance.EnemyAttackedHero(this);
        MissedEnemy = true;
        EnemyManager.Instance.DeactivateEnemy(this);
    }

    #endregion
}
