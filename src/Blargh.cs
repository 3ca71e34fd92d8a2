/*
 * Drives the Blargh boss, a pooled enemy whose eight tentacles pulse in a continuous scaling wave
 * and fall off as it takes damage. Spawn registers six behaviors whose start and stop callbacks
 * chain into each other. Walking the wave path leads to chasing the hero, then spawning attack
 * enemies, then running to x = 13 and restarting the path with extra speed. CheckBehaviors picks
 * the next behavior from per-waypoint lists, with separate endings for boss levels and other
 * modes. Smash removes tentacles per tenth of life lost and then shrinks the body, while the
 * static methods and the menu methods create pooled copies and prepare one for the boss menu.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss enemy whose tentacles array must hold at least eight entries, since Awake, Spawn and Smash
/// address indices 0 to 7 directly.
/// </summary>
public class Blargh : BossEnemy
{
    /// <summary>
    /// Scale targets for the tentacle tweens: MIN is the deepest shrink for tentacles 0, 1, 6 and
    /// 7, and HALF is both a starting scale and the shallower shrink used during one half of the
    /// wave.
    /// </summary>
    private const float TENTACLE_MIN_SCALE = .7f;
    private const float TENTACLE_HALF_SCALE = .9f;
    private const float TENTACLE_MAX_SCALE = 1f;
    private const float TENTACLE_DIFF_SCALE = .1f;


    //Variables especificas del Blargh

    public BlarghTentacle[] tentacles;
    public tk2dSpriteAttachPoint attachPoints;

    /// <summary>
    /// Starting scale per tentacle, applied once in Awake.
    /// </summary>
    float[] _originalScales;
    /// <summary>
    /// Lowest scale per tentacle for DecreaseTentacle; tentacles 2 to 5 may be raised to
    /// TENTACLE_HALF_SCALE depending on _waveDown.
    /// </summary>
    float[] _minScales;
    int _nTentacles;
    /// <summary>
    /// Index of the last tentacle removed by Smash, derived from _damageDone.
    /// </summary>
    int _tentacleIndex;
    /// <summary>
    /// Wave phase flag, flipped by DecreaseTentacle when tentacle 0 or 6 starts shrinking; it
    /// decides which pair of middle tentacles shrinks only halfway.
    /// </summary>
    bool _waveDown;

    //decimos la escala en la que se quedara el Blargh
    private const float _BLARGH_SHADOW_SIZE = 1.3f;
    private const float _BLARGH_MIN_SCALE = .8f;
    private const float _TENTACLE_SCALE_FACTOR = .25f;
    private const float _BLARGH_SCALE_FACTOR = 2.0f;
    private const float _EXTRA_SPEED = 1.5f;
    private const int _SPAWN_ENEMIES_COUNT = 1;

    /// <summary>
    /// Where the menu copy is placed and how large it is shown by ShowBossMenu; HideBossMenu moves
    /// it back to the inherited pool position and scale.
    /// </summary>
    private readonly Vector3 _BOSS_CONTINUE_MENU_POSITION = new Vector3(98f, -2.5f, -5.15f);
    private readonly Vector3 _BOSS_CONTINUE_MENU_SCALE = new Vector3(0.6f, 0.6f, 1f);

    private void Awake()
    {
        base.Awake();

        EnemyType = EENEMY_TYPE.BLARGH;

        ShadowSize = _BLARGH_SHADOW_SIZE;
        shadow.transform.localScale = new Vector3(ShadowSize, ShadowSize, 1f);

        // _nTentacles comes from the array length, but the two scale tables below are filled by
        // fixed indices 0 to 7, so fewer than eight tentacles throws here.
        _nTentacles = tentacles.Length;
        _waveDown = true;

        _originalScales = new float[_nTentacles];
        _originalScales[0] = TENTACLE_HALF_SCALE;
        _originalScales[1] = TENTACLE_HALF_SCALE;
        _originalScales[2] = TENTACLE_MAX_SCALE;
        _originalScales[3] = TENTACLE_MAX_SCALE;
        _originalScales[4] = TENTACLE_HALF_SCALE;
        _originalScales[5] = TENTACLE_HALF_SCALE;
        _originalScales[6] = _BLARGH_MIN_SCALE;
        _originalScales[7] = _BLARGH_MIN_SCALE;

        _minScales = new float[_nTentacles];
        _minScales[0] = TENTACLE_MIN_SCALE;
        _minScales[1] = TENTACLE_MIN_SCALE;
        _minScales[2] = _BLARGH_MIN_SCALE;
        _minScales[3] = _BLARGH_MIN_SCALE;
        _minScales[4] = _BLARGH_MIN_SCALE;
        _minScales[5] = _BLARGH_MIN_SCALE;
        _minScales[6] = TENTACLE_MIN_SCALE;
        _minScales[7] = TENTACLE_MIN_SCALE;

        // Tentacles start at their original scales; Spawn later starts the pulsing tweens from
        // these values.
        for (int i = 0; i < _nTentacles; i++)
        {
            tentacles[i].gameObject.transform.localScale = new Vector3(_originalScales[i], _originalScales[i], 1f);
        }

        //Activamos los sonidos de movimiento
        BehaviorsData.HasMovementSound = true;

        //Añadimos los tipo de enemigos que hacemos pupa
        BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.PURPLE);
    }

    //reseteamos los tentaculos
    public override void Reset()
    {
        // Tentacles are reset only once the boss has taken a hit; the base reset runs in both
        // cases and comes afterwards.
        if (CurrentHits > 0)
        {
            for (int i = 0; i < tentacles.Length; i++)
            {
                tentacles[i].Reset();
            }
        }
        base.Reset();
    }

    /// <summary>
    /// Pauses the tentacle tweens whenever the level leaves PLAYING and resumes them on return, so
    /// the wave freezes with the game. A change between two non-playing states touches nothing.
    /// ArenaStateChanged below does the same for arena states.
    /// </summary>
    protected override void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
    {
        if (newState == ELEVEL_STATE.PLAYING)
        {
            foreach (var temp in tentacles)
            {
                iTween.Resume(temp.gameObject);
            }
        }
        else if (previousState == ELEVEL_STATE.PLAYING)
        {
            foreach (var temp in tentacles)
            {
                iTween.Pause(temp.gameObject);
            }
        }

        base.LevelStateChanged(previousState, newState);
    }

    protected override void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState)
    {
        if (newState == EARENA_STATE.PLAYING)
        {
            foreach (var temp in tentacles)
            {
                iTween.Resume(temp.gameObject);
            }
        }
        else if (previousState == EARENA_STATE.PLAYING)
        {
            foreach (var temp in tentacles)
            {
                iTween.Pause(temp.gameObject);
            }
        }

        base.ArenaStateChanged(previousState, newState);
    }


    //Creamos una nueva instancia
    public static Blargh CreateNewInstance()
    {
        //Cargamos el prefab
        GameObject resourceBlargh = Resources.Load("RuntimePrefabs/Enemies/" + "BlarghEnemy", typeof(GameObject)) as GameObject;
        //creamos la instancia y la devolvemos
        Blargh newBlargh = Instantiate(resourceBlargh).GetComponent<Blargh>();
        // This instance is the template kept in the pool's prefab list; it is placed at a fixed
        // spot and marked as not a clone, while GetNewInstance copies it.
        newBlargh.transform.position = new Vector2(20f, 15f);
        newBlargh.IsClone = false;
        return newBlargh;
    }

    //nos devuelve una nueva instancia.
    public static Blargh GetNewInstance()
    {
        // Copies the registered template if there is one; otherwise it creates and registers the
        // template first, so the template is built only on the first call.
        Blargh newBlargh = PoolManager.Instance.EnemyPrefabsList.ContainsKey(EENEMY_TYPE.BLARGH) ?
            (Blargh)Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BLARGH]) : null;
        if (newBlargh == null)
        {
            PoolManager.Instance.EnemyPrefabsList.Add(EENEMY_TYPE.BLARGH, CreateNewInstance());
            newBlargh =
                (Blargh)Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BLARGH]);
        }
        newBlargh.IsClone = true;

        newBlargh.gameObject.SetActive(true);
        return newBlargh;
    }

    public static Blargh CreateMenuBoss()
    {
        // Unlike GetNewInstance, this does not build the template, so the BLARGH entry must
        // already be in the prefab list.
        Blargh newBlargh =
            (Blargh)Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BLARGH]);
        newBlargh.IsClone = false;
        newBlargh.name = "Menu Blargh";

        newBlargh.gameObject.SetActive(true);
        return newBlargh;
    }

    //Populamos la pool con la cantidad correspondiente
    public override void PopulatePool()
    {
        // Purple enemies, the type added to AttackEnemiesType in Awake, are pooled only on boss
        // levels.
        PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.BLARGH, PoolManager.BOSS_POOL_CAPACITY);
        if (LevelManager.GetInstance().CurrentLevel.isBossLevel)
        {
            PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.PURPLE, PoolManager.ENEMY_DEFAULT_POOL_CAPACITY);
        }
    }

    //Anyadimos los comportamientos
    protected override void AddBehavior(EENEMY_BEHAVIOR newBehavior)
    {
        //Comprobamos si el comportamiento esta ya incluido
        if (BehaviorsData.Behaviors.ContainsKey(newBehavior))
            return;

        // The callbacks look up other behaviors by key when they run, so WALK, WALK_PATH,
        // TARGET_HERO and SPAWN_ATTACK_ENEMIES must all be added before any trigger fires; Spawn
        // adds all six first.
        switch (newBehavior)
        {
            case EENEMY_BEHAVIOR.WALK_PATH:
                BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.WALK_PATH, new WalkPathBehavior(this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> {
					{EENEMY_BEHAVIOR_TRIGGERS.START ,() =>
						{
							ChangeState(EENEMY_STATE.MOVE);
						}},
					{EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
						{
							// A path stop leaves the boss idle unless it has been smashed or is
							// chasing the hero, whose states take precedence.
							if (CurrentState.StateType != EENEMY_STATE.SMASHED && !BehaviorsData.Behaviors[EENEMY_BEHAVIOR.TARGET_HERO].IsActive)
							{
								ChangeState(EENEMY_STATE.IDLE);
							}
						}}}));
                break;

            case EENEMY_BEHAVIOR.WALK:
                BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.WALK, new WalkBehavior(this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> {
					{EENEMY_BEHAVIOR_TRIGGERS.START ,() =>
						{
							ChangeState(EENEMY_STATE.MOVE);
						}}}));
                break;

            case EENEMY_BEHAVIOR.TARGET_HERO:
                BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.TARGET_HERO, new TargetHeroBehavior(this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> {
					{EENEMY_BEHAVIOR_TRIGGERS.START ,() =>
						{
							// Only one walking behavior is stopped: WALK is checked first, and
							// WALK_PATH only if WALK is inactive.
							if (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK].IsActive)
							{
								BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK].Stop();
							}
							else if (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].IsActive)
							{
								BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].Stop();
							}
							ChangeState(EENEMY_STATE.MOVE);
						}},
					{EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
						{
							// Finishing the chase leads straight into spawning attack enemies.
							BehaviorsData.Behaviors[EENEMY_BEHAVIOR.SPAWN_ATTACK_ENEMIES].Start();
						}}}));
                break;

            case EENEMY_BEHAVIOR.STOP:
                BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.STOP, new StopBehavior(this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> {
					{EENEMY_BEHAVIOR_TRIGGERS.START ,() =>
						{
							if (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].IsActive)
							{
								BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].Stop();
							}
							ChangeState(EENEMY_STATE.MOVE);
						}},
					{EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
						{
							ChangeState(EENEMY_STATE.IDLE);
						}}}));
                break;
            case EENEMY_BEHAVIOR.UPDATE_SPEED:
                BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.UPDATE_SPEED, new UpdateSpeedBehavior(this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> {
					{EENEMY_BEHAVIOR_TRIGGERS.START ,() =>
						{
							ChangeState(EENEMY_STATE.MOVE);
						}},
					{EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
						{
							// Compares waypoint objects: when the next waypoint is the last one,
							// the speed change leads into chasing the hero instead of idling.
							if (WavePath.Waypoints[WavePath.NextWaypointIndex] == WavePath.Waypoints[WavePath.Waypoints.Count-1])
							{
								BehaviorsData.Behaviors[EENEMY_BEHAVIOR.TARGET_HERO].Start();
							}
							else
							{
								ChangeState(EENEMY_STATE.IDLE);
							}
						}}}));
                break;
            case EENEMY_BEHAVIOR.SPAWN_ATTACK_ENEMIES:
                BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.SPAWN_ATTACK_ENEMIES, new SpawnAttackEnemiesBehavior(_SPAWN_ENEMIES_COUNT, this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> {
					{EENEMY_BEHAVIOR_TRIGGERS.START ,() =>
						{
							// The bonus set here is added to the run speed when RestartPath starts
							// the next lap; for example, a wave minSpeed of 2 gives 3.5.
							BehaviorsData.ExtraSpeed = _EXTRA_SPEED;
							ChangeState(EENEMY_STATE.ATTACK);
						}},
					{EENEMY_BEHAVIOR_TRIGGERS.STOP, () =>
						{
							// Ending the attack sends the boss running to x = 13 and then around
							// the path again.
							GetReadyRestart();
						}}}));
                break;
        }
    }

    //Metodo para comprobar que comportamiento toca
    protected override void CheckBehaviors()
    {
        // Boss levels in level mode skip the second-to-last waypoint, while other modes end the
        // path by reporting to EnemyManager.
        if (GameManager.Instance.GameMode == EGAME_MODE.LEVEL && LevelManager.GetInstance().CurrentLevel.isBossLevel)
        {
            if (WavePath != null && !WavePath.HasLeftPath)
            {
                Waypoint waypoint = WavePath.Waypoints[WavePath.NextWaypointIndex];
                // With five waypoints (indices 0 to 4), index 3 equals Count - 1 - 1, so the boss
                // jumps past it, is placed further along, and resumes walking the path.
                if (waypoint == WavePath.Waypoints[WavePath.Waypoints.Count - 1 - 1])
                {
                    WavePath.JumpWaypoint(WavePath.Waypoints[WavePath.NextWaypointIndex + 1]);
                    CachedTransform.position = WavePath.Waypoints[WavePath.NextWaypointIndex + 1].Position;

                    BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].Start();
                }
                else
                {
                    // Iterates over a copy because entries are removed from the live list while
                    // looping. Each tried behavior is removed whether or not it starts. The loop
                    // returns on the first behavior that exists and passes CheckBehavior, so later
                    // entries stay for the next call at the same waypoint.
                    List<EENEMY_BEHAVIOR> behaviors = new List<EENEMY_BEHAVIOR>(BehaviorsData.WaypointBehaviors[WavePath.NextWaypointIndex]);
                    for (int index = 0; index < behaviors.Count; index++)
                    {
                        EENEMY_BEHAVIOR behavior = behaviors[index];
                        BehaviorsData.WaypointBehaviors[WavePath.NextWaypointIndex].Remove(behavior);
                        if ((BehaviorsData.Behaviors.ContainsKey(behavior)) && (BehaviorsData.Behaviors[behavior].CheckBehavior(waypoint)))
                        {
                            BehaviorsData.Behaviors[behavior].Start();
                            return;
                        }
                    }

                    // No waypoint behavior started, so the boss keeps walking the path.
                    BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].Start();
                }
            }
            else
            {
                // Without a path, or after leaving it, the boss falls back to plain WALK.
                BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK].Start();
            }
        }
        else
        {

            if (WavePath != null && !WavePath.HasLeftPath)
            {
                Waypoint waypoint = WavePath.Waypoints[WavePath.NextWaypointIndex];
                // Here only the last waypoint is special, rather than the second-to-last.
                if (waypoint != WavePath.Waypoints[WavePath.Waypoints.Count - 1])
                {
                    List<EENEMY_BEHAVIOR> behaviors = new List<EENEMY_BEHAVIOR>(BehaviorsData.WaypointBehaviors[WavePath.NextWaypointIndex]);
                    for (int index = 0; index < behaviors.Count; index++)
                    {
                        EENEMY_BEHAVIOR behavior = behaviors[index];
                        BehaviorsData.WaypointBehaviors[WavePath.NextWaypointIndex].Remove(behavior);
                        if ((BehaviorsData.Behaviors.ContainsKey(behavior)) && (BehaviorsData.Behaviors[behavior].CheckBehavior(waypoint)))
                        {
                            BehaviorsData.Behaviors[behavior].Start();
                            return;
                        }
                    }

                    BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].Start();
                }
                else
                {
                    // This index test is stricter than the waypoint comparison above: the boss
                    // reports its path done only when the index itself is the last.
                    if (WavePath != null && WavePath.NextWaypointIndex == WavePath.Waypoints.Count - 1)
                    {
                        EnemyManager.Instance.BossPathDone(this);
                    }
                    else
                    {
                        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].Start();
                    }
                }
            }
            else
            {
                BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK].Start();
            }
        }
    }

    //Funcion que hace aparecer al Blargh
    public override void Spawn(Vector3 position, bool forced, EENEMY_BEHAVIOR startBehavior, float startScale)
    {
        // All six behaviors are added before base.Spawn, since their callbacks reference each
        // other.
        AddBehavior(EENEMY_BEHAVIOR.WALK);
        AddBehavior(EENEMY_BEHAVIOR.WALK_PATH);
        AddBehavior(EENEMY_BEHAVIOR.STOP);
        AddBehavior(EENEMY_BEHAVIOR.UPDATE_SPEED);
        AddBehavior(EENEMY_BEHAVIOR.TARGET_HERO);
        AddBehavior(EENEMY_BEHAVIOR.SPAWN_ATTACK_ENEMIES);

        // Tentacles 0 to 3 begin shrinking and 4 to 7 begin growing. Each tween's completion calls
        // the opposite method for the same index, so every tentacle keeps pulsing with the two
        // halves out of phase.
        DecreaseTentacle(0);
        DecreaseTentacle(1);
        DecreaseTentacle(2);
        DecreaseTentacle(3);

        IncreaseTentacle(4);
        IncreaseTentacle(5);
        IncreaseTentacle(6);
        IncreaseTentacle(7);

        base.Spawn(position, forced, startBehavior, startScale);
    }

    private void GetReadyRestart()
    {
        // Stops any running tween on the boss so this run is the only one moving it. It then moves
        // x linearly to 13 at the run speed scaled by the game's time scale, keeping y, calling
        // UpdatePosition on each step and RestartPath at the end.
        iTween.Stop(gameObject);
        iTween.ValueTo(gameObject, iTween.Hash("from", new Vector2(transform.position.x, transform.position.y), "to", new Vector2(13f, transform.position.y), "speed", BehaviorsData.RunSpeed * GameManager.Instance.TimeScale, "easetype", iTween.EaseType.linear, "onupdate", "UpdatePosition", "oncomplete", "RestartPath"));
    }

    private void RestartPath()
    {
        // Puts the boss back at the first waypoint with reset behaviors and a run speed raised by
        // ExtraSpeed.
        WavePath.ResetPath();
        CachedTransform.position = WavePath.Waypoints[0].Position;

        BehaviorsData.ResetBehaviors(true);
        BehaviorsData.RunSpeed = WavePath.Waypoints[0].wave.minSpeed + BehaviorsData.ExtraSpeed;
        // Waypoint 1's list is cleared after ResetBehaviors, so that waypoint triggers nothing on
        // the repeated lap.
        BehaviorsData.WaypointBehaviors[1].Clear();

        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].Reset();
        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.WALK_PATH].Start();
    }

    //Efecto de Smash del enemigo
    public override void Smash()
    {
        // _damageDone counts removed tentacles in steps of 10, up to 80 for all eight; after that,
        // hits shrink the body instead.
        if(_damageDone < 80)
        {         
            // Removes a tentacle once the damage after this hit reaches the next tenth of the
            // original life. With OriginalLife 100 and _damageDone 20, the threshold is (30 / 10)
            // * 100 / 10 = 30, so the hit that brings total damage to 30 or more removes one. At
            // most one tentacle goes per hit.
            if (OriginalLife - (RealLife - GameManager.Instance.AttackPower) >= (_damageDone + 10) / 10 * (OriginalLife) / 10 && _damageDone <= 70)
            {
                // Maps 0, 10, ... 70 to indices 7, 6, ... 0, so tentacles fall off from the last
                // to the first.
                _tentacleIndex = Mathf.Abs((_damageDone / 10) - 7);
                tentacles[_tentacleIndex].RemoveTentacle(_tentacleIndex);

                _damageDone += 10;
            }
        }
        else if(gameObject.transform.localScale.x > _BLARGH_MIN_SCALE)
        {
			// Shrinks by _hitPercentage percent of unit scale per hit; for example, a scale of 1.0
			// with 5 becomes 0.95.
			float newSize = gameObject.transform.localScale.x - (_hitPercentage / 100f);
			iTween.ScaleTo (gameObject, iTween.Hash
			(
				"x", newSize,
				"y", newSize,
				"speed", _BLARGH_SCALE_FACTOR,
				"easetype", iTween.EaseType.linear
			));
		
        }

        // True when this hit leaves no life, so all tentacles are hidden before the base smash
        // runs.
        if (RealLife - Mathf.Min(GameManager.Instance.AttackPower, RealLife)  == 0)
        {
            foreach (var tentacle in tentacles)
            {
                tentacle.gameObject.SetActive(false);
            }
        }

        base.Smash();
    }


    //decimos al enemigo la animacion que debe hacer
    protected override void IdleAnimation()
    {
        // Idle reuses the walk animation, with the shadow shown.
        shadow.SetActive(true);
        _animator.Play(_WALK_ANIMATION);
        CurrentAnimation = _WALK_ANIMATION;
    }

    //metodo que dice dodne splasea el enemigo
    protected override void SmasherSplat()
    {
        float positionX = transform.position.x;
        float positionY = transform.position.y;
        // The splat lands within 1.5 units left or right of the boss and 2 to 5 units above it.
        // The horizontal range reuses _EXTRA_SPEED, so changing the speed bonus also changes this
        // range.
        _touchPosition.x = Random.Range(positionX - _EXTRA_SPEED, positionX + _EXTRA_SPEED);
        _touchPosition.y = Random.Range(positionY + 2f, positionY + 5f);
    }

    //funcion que muestra el menu del boss
    public override void ShowBossMenu()
    {

        // Without a boss mission on the current level there is no menu copy to show.
        LevelMission bossMission = LevelManager.GetInstance().CurrentLevel.Missions.Find(delegate (LevelMission mission)
        {
            return mission.MissionType == EMISSION_TYPE.BOSS;
        });

        if (bossMission == null)
        {
            return;
        }

        BossEnemy tMenuBoss = ((BossMission)bossMission).MenuBoss;

        //preparamos el enemigo para el menu.
        tMenuBoss.transform.position = _BOSS_CONTINUE_MENU_POSITION;
        // The copy and every sprite under it move to the UI layer so it appears in the menu.
        tMenuBoss.transform.localScale = _BOSS_CONTINUE_MENU_SCALE;
        tk2dSprite[] sprites = tMenuBoss.GetComponentsInChildren<tk2dSprite>();
        tMenuBoss.gameObject.layer = LayerMask.NameToLayer("UI");
        foreach (var sprite1 in sprites)
        {
            sprite1.gameObject.layer = LayerMask.NameToLayer("UI");
        }

        // Mirrors which tentacles this boss still has onto the copy, matched by index, so the menu
        // shows the same losses.
        for (int i = 0; i < tentacles.Length; i++)
        {
            ((Blargh)tMenuBoss).tentacles[i].gameObject.SetActive(tentacles[i].gameObject.activeInHierarchy);
        }

        // A ping-pong move of 4 units every 2 seconds makes the copy seem to walk back and forth.
        tMenuBoss.PlayAnimation(EENEMY_ANIMATIONS.WALK);

        //movemos el enemigo para que de la impresion que camina.
        iTween.MoveTo(tMenuBoss.gameObject, iTween.Hash(
            "position", new Vector3(tMenuBoss.transform.position.x + 4f, tMenuBoss.transform.position.y, tMenuBoss.transform.position.z),
            "time", 2f,
            "easetype", iTween.EaseType.linear,
            "looptype", iTween.LoopType.pingPong
            ));

    }
    //funcion para desactivar el enemigo en el menu.
    public override void HideBossMenu()
    {
        LevelMission bossMission = LevelManager.GetInstance().CurrentLevel.Missions.Find(delegate (LevelMission mission)
        {
            return mission.MissionType == EMISSION_TYPE.BOSS;
        });

        if (bossMission == null)
        {
            return;
        }

        BossEnemy tMenuBoss = ((BossMission)bossMission).MenuBoss;

        //preparamos el enemigo de nuevo para una posible pelea.
        tMenuBoss.transform.position = _BOSS_MENU_POOL_POSITION;
        // Returns the copy to the inherited pool position and scale, and its sprites to the
        // Default layer.
        tMenuBoss.transform.localScale = _BOSS_POOL_SCALE;
        tk2dSprite[] sprites = tMenuBoss.GetComponentsInChildren<tk2dSprite>();
        foreach (var sprite1 in sprites)
        {
            sprite1.gameObject.layer = LayerMask.NameToLayer("Default");
        }

        //deneemos la iTween que hace que parezca que anda.
        iTween.Stop(tMenuBoss.gameObject);

    }

    protected override void AppearSound()
    {
        base.AppearSound();
        // Plays the Blargh's own appear effect after the base sound.
        SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_BLARGH_APPEAR, ESOUND_TYPE.FX);
    }

    public override void ContinueComplete()
    {
        // Ends the attack spawning; the STOP callback registered for it in AddBehavior calls
        // GetReadyRestart.
        BehaviorsData.Behaviors[EENEMY_BEHAVIOR.SPAWN_ATTACK_ENEMIES].Stop();
    }

    //Movimientos de los tentaculos

    private void IncreaseTentacle(int i)
    {
        //paramos el tween
        iTween.Stop(tentacles[i].gameObject);
        //comenzamos el tween de nuevo
        iTween.ScaleTo(tentacles[i].gameObject, iTween.Hash
        (
            "scale", Vector3.one,
            "speed", _TENTACLE_SCALE_FACTOR,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "DecreaseTentacle",
            "oncompletetarget", gameObject,
            "oncompleteparams", i
        ));
    }

    /// <summary>
    /// Shrinks tentacle i to its minimum, then hands back to IncreaseTentacle by name on this
    /// object with the same index. Stopping the old tween first keeps a restarted tween from
    /// overlapping it.
    /// </summary>
    private void DecreaseTentacle(int i)
    {
        float minScale = _minScales[i];
        // Tentacle 0 flips the phase while _waveDown is false, and tentacle 6 flips it while it is
        // true. Starting from true, Spawn's DecreaseTentacle(0) leaves it unchanged, and the first
        // shrink of tentacle 6 sets it false.
        if ((i == 0 && !_waveDown) || (i == 6 && _waveDown))
        {
            _waveDown = !_waveDown;
        }
        else if ((i == 2 || i == 3) && !_waveDown || (i == 4 || i == 5) && _waveDown)
        {
            // While _waveDown is false, tentacles 2 and 3 shrink only to 0.9 instead of 0.8; while
            // it is true, tentacles 4 and 5 do.
            minScale = TENTACLE_HALF_SCALE;
        }

        //paramos el tween
        iTween.Stop(tentacles[i].gameObject);
        //comenzamos el tween de nuevo
        iTween.ScaleTo(tentacles[i].gameObject, iTween.Hash
        (
            "scale", new Vector3(minScale, minScale, 1f),
            "speed", _TENTACLE_SCALE_FACTOR,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "IncreaseTentacle",
            "oncompletetarget", gameObject,
            "oncompleteparams", i
        ));
    }
}
