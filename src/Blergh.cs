/*
 * Drives a boss enemy through a repeating loop: a sky jump whose landing starts a run of small
 * side jumps, and when those end the sky jump starts again. All three behaviors live in the shared
 * BehaviorsData.Behaviors dictionary, and their start and stop triggers look each other up there,
 * so all of them must be registered before the boss spawns. _animFps rises on every sky jump and
 * is applied to the walk and prepare clips, so the boss speeds up over a fight. In boss levels the
 * waypoint path picks behaviors. Elsewhere the boss only reports when its path is done. The static
 * helpers build a template prefab, clones of it, and a menu copy that the continue menu shows and
 * hides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Blergh: BossEnemy
{
    /// <summary>
    /// Sets the shadow scale, and in SmasherSplat it is also the horizontal half-range and vertical
    /// offset of the splat point.
    /// </summary>
    private const float _BLERGH_SHADOW_SIZE = 1.5f;
    private const float _SCALE_FACTOR = 0.1f;
    private const float _BLERGH_MIN_SCALE = 0.8f;
    /// <summary>
    /// The animation speed starts at 6 fps and gains 0.1 per JumpSky call up to 15. It reaches the
    /// cap after about (15 - 6) / 0.1 = 90 jumps.
    /// </summary>
    private const float _ANIM_FPS_START = 6f;
    private const float _ANIM_FPS_INCREMENT = 0.1f;
    private const float _ANIM_FPS_MAXIMUM = 15f;
    private const float _JUMP_SKY_DURATION = 0.4f;
    private const float _LAND_SKY_DURATION = 0.3f;
    private const float _JUMP_HEIGHT = 15f;
    private const float _JUMP_DURATION = 0.15f;
    private const float _ATTACK_ENEMIES_SPEED_MINIMUM = 7f;
    private const float _ATTACK_ENEMIES_SPEED_MAXIMUM = 12f;
    /// <summary>
    /// Compared with the current level's name in HasDropEnemies.
    /// </summary>
    private const string _INTRO_LEVEL = "18";
    private readonly Vector3 _BOSS_CONTINUE_MENU_POSITION = new Vector3(100f, -2.5f, -5.15f);
    private readonly Vector3 _BOSS_CONTINUE_MENU_SCALE = new Vector3(0.8f, 0.8f, 1f);

    /// <summary>
    /// Handed to the side-jump behavior. Its first entry is random, and boss levels append four
    /// fixed ones.
    /// </summary>
    private List<EJUMP_DIRECTIONS> _jumpDirections;

    private void Awake()
    {
        base.Awake();
        EnemyType = EENEMY_TYPE.BLERGH;
        ShadowSize = _BLERGH_SHADOW_SIZE;

        shadow.transform.localScale = new Vector3(ShadowSize, ShadowSize, 1f);
        BehaviorsData.HasMovementSound = false;
        AttackEnemiesMinSpeed = _ATTACK_ENEMIES_SPEED_MINIMUM;
        AttackEnemiesMaxSpeed = _ATTACK_ENEMIES_SPEED_MAXIMUM;
        _animFps = _ANIM_FPS_START;
        // Random.Range with ints excludes the maximum, so it yields 1 to 100. Values 1 to 49 pick
        // RIGHT (49 of 100) and 50 to 100 pick LEFT.
        _jumpDirections = new List<EJUMP_DIRECTIONS> { UnityEngine.Random.Range(1, 100 + 1) < 50? EJUMP_DIRECTIONS.RIGHT: EJUMP_DIRECTIONS.LEFT };

        // In a boss level the list holds five directions: the random one, then RIGHT, LEFT, LEFT,
        // RIGHT.
        if (LevelManager.GetInstance().CurrentLevel.isBossLevel)
        {
            _jumpDirections.Add(EJUMP_DIRECTIONS.RIGHT);
            _jumpDirections.Add(EJUMP_DIRECTIONS.LEFT);
            _jumpDirections.Add(EJUMP_DIRECTIONS.LEFT);
            _jumpDirections.Add(EJUMP_DIRECTIONS.RIGHT);
        }
        BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.PURPLE);
        BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.BLUE);
        BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.GREEN);
        BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.RED);
    }

    public override void Reset()
    {
        base.Reset();
        // Puts the sped-up animation rate back to its start so a reused instance begins slow
        // again.
        _animFps = _ANIM_FPS_START;
    }

    /// <summary>
    /// Loads and instantiates the prefab and marks the result as a non-clone. GetNewInstance stores
    /// this object as the template that later copies are made from.
    /// </summary>
    public static Blergh CreateNewInstance()
    {
        GameObject prefab = Resources.Load("RuntimePrefabs/Enemies/BlerghEnemy", typeof(GameObject)) as GameObject;
        Blergh enemy = ((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent<Blergh>();
        enemy.transform.position = new Vector2(20f, 15f);
        enemy.IsClone = false;

        return enemy;
    }

    public static Blergh GetNewInstance()
    {
        // Copies the registered template if one exists. Otherwise it first creates the template,
        // stores it under BLERGH, and copies that. Every instance returned here is flagged as a
        // clone and activated.
        Blergh enemy = PoolManager.Instance.EnemyPrefabsList.ContainsKey(EENEMY_TYPE.BLERGH)
            ? (Blergh)(UnityEngine.Object.Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BLERGH]))
            : null;

        if (enemy == null)
        {
            PoolManager.Instance.EnemyPrefabsList.Add(EENEMY_TYPE.BLERGH, CreateNewInstance());
            enemy = (Blergh)(UnityEngine.Object.Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BLERGH]));
        }

        enemy.IsClone = true;
        enemy.gameObject.SetActive(true);

        return enemy;
    }

    public static Blergh CreateMenuBoss()
    {
        // Indexes the template directly, so it needs GetNewInstance or a pool fill to have
        // registered BLERGH first, or the dictionary lookup throws.
        Blergh enemy = (Blergh)(UnityEngine.Object.Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BLERGH]));
        enemy.IsClone = false;
        enemy.name = "Menu Blergh";
        enemy.gameObject.SetActive(true);

        return enemy;
    }

    public override void PopulatePool()
    {
        PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.BLERGH, PoolManager.BOSS_POOL_CAPACITY);

		// Outside boss levels only the boss pool is filled and the smaller enemy pools are left
		// alone.
		if(!LevelManager.GetInstance().CurrentLevel.isBossLevel)
            return;

        PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.PURPLE, PoolManager.ENEMY_DEFAULT_POOL_CAPACITY);
        PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.BLUE, PoolManager.ENEMY_DEFAULT_POOL_CAPACITY);
        PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.GREEN, PoolManager.ENEMY_DEFAULT_POOL_CAPACITY);
    }

    protected override void AddBehavior(EENEMY_BEHAVIOR newBehavior)
    {
        // Returning early when the key exists keeps repeated Spawn calls on a pooled instance from
        // adding a duplicate dictionary key.
        if(BehaviorsData.Behaviors.ContainsKey(newBehavior)) return;

        switch (newBehavior)
        {
            case EENEMY_BEHAVIOR.JUMP_SKY:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.JUMP_SKY,
                    new JumpSkyBehavior(
                        _JUMP_HEIGHT,
                        _JUMP_SKY_DURATION,
                        _LAND_SKY_DURATION,
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.START,
                                () =>
                                {
                                    // Starting the sky jump puts the boss in MOVE.
                                    ChangeState(EENEMY_STATE.MOVE);
                                }
                            },
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.STOP,
                                () =>
                                {
                                    // The stop trigger reads the sub-state to tell the two cases
                                    // apart. Stopping while landing plays the land sound and hands
                                    // over to the side jumps. Stopping while still jumping drops
                                    // the boss to IDLE.
                                    if(((JumpSkyBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.JUMP_SKY]).SubState == EJUMP_SKY_SUB_STATE.LANDING)
                                    {
                                        SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_BLERGH_LAND, ESOUND_TYPE.FX);
                                        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.MINI_SIDE_JUMP_DROP_ENEMY].Start();
                                    }
                                    else if (((JumpSkyBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.JUMP_SKY]).SubState == EJUMP_SKY_SUB_STATE.JUMPING)
                                    {
                                        ChangeState(EENEMY_STATE.IDLE);
                                    }
                                }
                            }
                        }));
                break;

            case EENEMY_BEHAVIOR.MINI_SIDE_JUMP_DROP_ENEMY:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.MINI_SIDE_JUMP_DROP_ENEMY,
                    new MiniSideJumpDropEnemyBehavior(
                        _jumpDirections,
                        _JUMP_DURATION,
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.START,
                                () =>
                                {
                                    // The side jumps run in the ATTACK state.
                                    ChangeState(EENEMY_STATE.ATTACK);
                                }
                            },
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.STOP,
                                () =>
                                {
                                    // When the side jumps finish, the sky jump starts again, which
                                    // closes the loop started in the JUMP_SKY stop trigger.
                                    ChangeState(EENEMY_STATE.MOVE);
                                    BehaviorsData.Behaviors[EENEMY_BEHAVIOR.JUMP_SKY].Start();
                                }
                            }
                        }));
                break;

            case EENEMY_BEHAVIOR.STOP:
                BehaviorsData.Behaviors.Add(
                    EENEMY_BEHAVIOR.STOP,
                    new StopBehavior(
                        this,
                        new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>
                        {
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.START,
                                () =>
                                {
                                    // An active sky jump is stopped first, so its own stop trigger
                                    // runs before the state moves to MOVE.
                                    if (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.JUMP_SKY].IsActive)
                                    {
                                        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.JUMP_SKY].Stop();
                                    }

                                    ChangeState(EENEMY_STATE.MOVE);
                                }
                            },
                            {
                                EENEMY_BEHAVIOR_TRIGGERS.STOP,
                                () =>
                                {
                                    ChangeState(EENEMY_STATE.IDLE);
                                }
                            }
                        }));
                break;
        };
    }

    protected override void CheckBehaviors()
    {
        if (GameManager.Instance.GameMode == EGAME_MODE.LEVEL && LevelManager.GetInstance().CurrentLevel.isBossLevel)
        {
            // With no path, nothing is chosen and no fallback jump starts.
            if (this.WavePath == null)
            {
                return;
            }

            var currentWaypoint = this.WavePath.Waypoints[this.WavePath.NextWaypointIndex];
            // Iterates over a copy because each behavior is removed from the waypoint's list
            // inside the loop. A behavior is consumed whether or not its check passes.
            var tmpBehaviors = new List<EENEMY_BEHAVIOR>(BehaviorsData.WaypointBehaviors[this.WavePath.NextWaypointIndex]);

            for (int i = 0; i < tmpBehaviors.Count; ++i)
            {
                var behaviorToCheck = tmpBehaviors[i];
                BehaviorsData.WaypointBehaviors[this.WavePath.NextWaypointIndex].Remove(behaviorToCheck);

                if (BehaviorsData.Behaviors.ContainsKey(behaviorToCheck) && BehaviorsData.Behaviors[behaviorToCheck].CheckBehavior(currentWaypoint))
                {
                    // The first behavior whose check passes for the waypoint starts, and the rest
                    // stay queued for a later call.
                    BehaviorsData.Behaviors[behaviorToCheck].Start();
                    return;
                }
            }

            // When nothing passes, the waypoint's behaviors are reset and the sky jump is the
            // fallback.
            BehaviorsData.ResetBehaviors(false, this.WavePath.NextWaypointIndex);
            BehaviorsData.Behaviors[EENEMY_BEHAVIOR.JUMP_SKY].Start();
        }
        else
        {
            // NextWaypointIndex equal to the waypoint count means every waypoint has been passed.
            if (this.WavePath != null && this.WavePath.NextWaypointIndex == this.WavePath.Waypoints.Count)
            {
                EnemyManager.Instance.BossPathDone(this);
            }
        }
    }

    public override void Spawn(Vector3 position, bool forced, EENEMY_BEHAVIOR startBehavior, float startScale)
    {
        // All three behaviors are registered before base.Spawn, whatever startBehavior is passed
        // in, because their triggers index one another. The boss always starts with JUMP_SKY.
        AddBehavior(EENEMY_BEHAVIOR.JUMP_SKY);
        AddBehavior(EENEMY_BEHAVIOR.MINI_SIDE_JUMP_DROP_ENEMY);
        AddBehavior(EENEMY_BEHAVIOR.STOP);
        base.Spawn(position, forced, EENEMY_BEHAVIOR.JUMP_SKY, startScale);
    }

    public override void Smash()
    {
        // Shrinks only while RealLife is above 50 and scale is above 0.8. For example, scale 1.0
        // with _hitPercentage 5 tweens to 0.95. From 0.82 one hit of 5 ends at 0.77, since the
        // check happens before the subtraction.
        if (RealLife > 50 && gameObject.transform.localScale.x > _BLERGH_MIN_SCALE)
        {
            float newScale = gameObject.transform.localScale.x - _hitPercentage / 100f;
            // The tween runs at a fixed linear speed rather than a fixed duration, so bigger size
            // changes take longer.
            iTween.ScaleTo(gameObject, iTween.Hash("x", newScale, "y", newScale, "speed", _SCALE_FACTOR, "easetype", iTween.EaseType.linear));
        }
        base.Smash();
    }

    protected override void SmasherSplat()
    {
        float x = transform.position.x;
        float y = transform.position.y;

        // The splat x lands within 1.5 units either side of the boss center, and y lands 1.5 to
        // 2.5 units above it.
        _touchPosition.x = UnityEngine.Random.Range(x - _BLERGH_SHADOW_SIZE, x + _BLERGH_SHADOW_SIZE);
        _touchPosition.y = UnityEngine.Random.Range(y + _BLERGH_SHADOW_SIZE, y + _BLERGH_SHADOW_SIZE + 1f);
    }

    public override void JumpSky()
    {
        if (_animFps < _ANIM_FPS_MAXIMUM)
        {
            // For example, 14.95 + 0.1 = 15.05 is clamped back to 15.
            _animFps += _ANIM_FPS_INCREMENT;

            if (_animFps >= _ANIM_FPS_MAXIMUM)
            {
                _animFps = _ANIM_FPS_MAXIMUM;
            }
        }

        SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_BLERGH_JUMP, ESOUND_TYPE.FX);
        PlayAnimation(EENEMY_ANIMATIONS.JUMP_SKY);
    }

    private void WalkComplete(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
    {
        // For clones, each finished walk cycle triggers the next side jump. The non-clone menu
        // copy just loops its walk animation.
        if (IsClone)
        {
            ((MiniSideJumpDropEnemyBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.MINI_SIDE_JUMP_DROP_ENEMY]).Jump();
            return;
        }
        PlayAnimation(EENEMY_ANIMATIONS.WALK);
    }

    protected override void IdleAnimation()
    {
        shadow.SetActive(true);
        // The walk clip stands in as the idle animation, and the shadow is switched on with it.
        _animator.Play(_WALK_ANIMATION);
        CurrentAnimation = _WALK_ANIMATION;
    }

    public override bool HasDropEnemies()
    {
        // Only the level named by _INTRO_LEVEL spawns no dropped enemies.
        return LevelManager.GetInstance().CurrentLevel.name != _INTRO_LEVEL;
    }

    public override int DropEnemyLife()
    {
        // The sky jump count sets the life of a dropped enemy: 0 to 4 jumps give 1, 5 to 9 give 2,
        // and 10 or more give 3. For example, 7 jumps gives 2.
        int bounceCount = ((JumpSkyBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.JUMP_SKY]).JumpCount;
        int life;

        if (bounceCount >= 10)
        {
            life = 3;
        }
        else if (bounceCount >= 5)
        {
            life = 2;
        }
        else
        {
            life = 1;
        }

        return life;
    }

    public override int SetMiniJumps()
    {
        // Boss levels use one mini jump per side-jump step, other levels use two.
        return LevelManager.GetInstance().CurrentLevel.isBossLevel? 1 : 2;
    }

    public override void ContinueComplete()
    {
        // Resumes the fight loop after a continue by starting the sky jump again.
        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.JUMP_SKY].Start();
    }

    protected override void WalkAnimation()
    {
        var clip = _animator.GetClipByName(_WALK_ANIMATION);
        // The clip's rate is set before base.WalkAnimation plays it, so each walk uses the latest
        // _animFps. Assigning AnimationCompleted replaces any earlier handler.
        clip.fps = _animFps;
        _animator.AnimationCompleted = WalkComplete;

        base.WalkAnimation();
    }

    protected override void JumpSkyAnimation()
    {
        _animator.Play(_JUMP_SKY_ANIMATION);
    }

    protected override void PrepareJumpSkyAnimation()
    {
        var clip = _animator.GetClipByName(_PREPARE_JUMP_SKY_ANIMATION);
        clip.fps = _animFps;
        _animator.Play(clip);
        // The completion handler is swapped to the sky jump behavior so the jump itself starts
        // when the prepare clip ends.
        _animator.AnimationCompleted = ((JumpSkyBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.JUMP_SKY]).PrepareJumpComplete;
    }

    public override void ShowBossMenu()
    {
        // Without a boss mission on the level there is no menu copy to show, so nothing changes.
        LevelMission bossMission = LevelManager.GetInstance().CurrentLevel.Missions.Find(mission => mission.MissionType == EMISSION_TYPE.BOSS);

        if (bossMission == null)
        {
            return;
        }

        // Stops every behavior, parks this boss at the pool position and marks the next sky jump
        // as the first, so the fight restarts cleanly after the menu.
        foreach (EENEMY_BEHAVIOR key in BehaviorsData.Behaviors.Keys)
        {
            BehaviorsData.Behaviors[key].Stop();
        }

        CachedTransform.position = _BOSS_MENU_POOL_POSITION;
        ((JumpSkyBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.JUMP_SKY]).IsFirstJump = true;

        BossEnemy enemy = ((BossMission)bossMission).MenuBoss;
        enemy.transform.position = _BOSS_CONTINUE_MENU_POSITION;
        enemy.transform.localScale = _BOSS_CONTINUE_MENU_SCALE;

        tk2dSprite[] sprites = enemy.GetComponentsInChildren<tk2dSprite>();
        // The root and every child sprite move to the UI layer so the menu copy is drawn with the
        // continue menu.
        enemy.gameObject.layer = LayerMask.NameToLayer("UI");

        foreach (tk2dSprite enemySprite in sprites)
        {
            enemySprite.gameObject.layer = LayerMask.NameToLayer("UI");
        }

        // The menu copy is not a clone, so WalkComplete keeps its walk looping.
        enemy.PlayAnimation(EENEMY_ANIMATIONS.WALK);
    }

    public override void HideBossMenu()
    {
        LevelMission bossMission = LevelManager.GetInstance().CurrentLevel.Missions.Find(mission => mission.MissionType == EMISSION_TYPE.BOSS);

        if (bossMission == null)
        {
            return;
        }

        BossEnemy enemy = ((BossMission)bossMission).MenuBoss;
        // Sends the menu copy back to its pool position and scale. Only its child sprites are put
        // back on the Default layer here.
        enemy.transform.position = _BOSS_MENU_POOL_POSITION;
        enemy.transform.localScale = _BOSS_POOL_SCALE;

        tk2dSprite[] sprites = enemy.GetComponentsInChildren<tk2dSprite>();

        foreach (tk2dSprite enemySprite in sprites)
        {
            enemySprite.gameObject.layer = LayerMask.NameToLayer("Default");
        }
    }
}
