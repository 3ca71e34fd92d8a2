/*
 * Blirgh boss enemy. It runs an attack cycle by chaining four behaviors through the START and STOP
 * callbacks registered in AddBehavior. Once an attack is ready, stopping INVISIBILITY while it is
 * appearing starts PLAY_DEAD, which enters ATTACK. Its DYE stop starts SPAWN_JUMP_ENEMIES, which
 * moves to the next attack stage and restarts PLAY_DEAD. The REVIVE stop returns the boss to
 * movement and invisibility. Readiness comes either from a timer in UpdateEnemy or from a smash
 * count in Smash, and each stage shortens both. Spawn must register the behaviors before
 * base.Spawn, because the callbacks index BehaviorsData.Behaviors directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Blirgh : BossEnemy 
{
	private const float _BLIRGH_SHADOW_SIZE = 1f;
	
	private const float _FADE_IN_DURATION = 0.55f;

	private const float _FADE_OUT_DURATION = 0.2f;

	/// <summary>
	/// Minimum and maximum are equal, so the speed of attack enemies is fixed at 7.
	/// </summary>
	private const float _ATTACK_ENEMIES_SPEED_MINIMUM = 7f;

	private const float _ATTACK_ENEMIES_SPEED_MAXIMUM = 7f;

	/// <summary>
	/// Seconds spent outside ATTACK before an attack is forced: 10 for the first stage, 8 for the
	/// second, 6 for the third and every later stage.
	/// </summary>
	private const int _FORCE_1ST_ATTACK_INTERVAL = 10;
	
	private const int _FORCE_2ND_ATTACK_INTERVAL = 8;

	private const int _FORCE_3RD_ATTACK_INTERVAL = 6;

	/// <summary>
	/// Smashes outside ATTACK that make an attack ready early: 20, 15, then 10.
	/// </summary>
	private const int _FORCE_1ST_ATTACK_SMASHES = 20;
	
	private const int _FORCE_2ND_ATTACK_SMASHES = 15;

	private const int _FORCE_3RD_ATTACK_SMASHES = 10;

	/// <summary>
	/// Compared with the current level's name. In this level attacks never become ready; in the
	/// next one the boss keeps walking until it has attacked once.
	/// </summary>
	private const string _FIRST_INTRO_LEVEL = "33";
	private const string _SECOND_INTRO_LEVEL = "40";

	/// <summary>
	/// Placement of the menu boss copy while the continue menu is shown.
	/// </summary>
	private readonly Vector3 _BOSS_CONTINUE_MENU_POSITION = new Vector3(100f, -3f, -5.15f);
	private readonly Vector3 _BOSS_CONTINUE_MENU_SCALE = new Vector3(0.55f, 0.55f, 1f);

	/// <summary>
	/// Walk loops left before CheckIdle hands control back to invisibility.
	/// </summary>
	private int _walkAnimCount;

	private int _hitsAttack;

	/// <summary>
	/// One-based attack stage. Awake and Reset set it to 0 and then call UpdateAttackTriggers, so
	/// play starts at stage 1.
	/// </summary>
	private int _attackCount;

	private int _forceAttackInterval;
	
	private int _forceAttackSmashes;

	private bool _firstAppearance;

	private bool _isAttackReady;

	private bool _hasAttacked;

	private float _lastAttackTimer;

	/// <summary>
	/// base.Awake runs first so that shadow and BehaviorsData exist before they are configured
	/// here.
	/// </summary>
	private void Awake()
	{
		base.Awake();
		EnemyType = EENEMY_TYPE.BLIRGH;
		ShadowSize = _BLIRGH_SHADOW_SIZE;
		shadow.transform.localScale = new Vector3(ShadowSize, ShadowSize, 1f);
		BehaviorsData.HasMovementSound = false;
		AttackEnemiesMinSpeed = _ATTACK_ENEMIES_SPEED_MINIMUM;
		AttackEnemiesMaxSpeed = _ATTACK_ENEMIES_SPEED_MAXIMUM;
		_firstAppearance = true;
		_hasAttacked = false;
		_attackCount = 0;
		UpdateAttackTriggers();
		BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.PURPLE);
		BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.BLUE);
		BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.GREEN);
		BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.RED);
	}

	public override void UpdateEnemy()
	{
		// Only pooled clones run boss logic; the template and the menu boss return here.
		if (!IsClone || !GameManager.Instance.IsPlaying())
		{
			return;
		}
		base.UpdateEnemy();
		// The forced-attack timer pauses while attacking, so an attack's length never counts
		// toward the next one.
		if (CurrentState.StateType != EENEMY_STATE.ATTACK)
		{
			_lastAttackTimer += Time.deltaTime;
		}
		if (!_isAttackReady && _lastAttackTimer >= (float)_forceAttackInterval && LevelManager.GetInstance().CurrentLevel.name != _FIRST_INTRO_LEVEL)
		{
			_isAttackReady = true;
		}
	}

	public override void Reset()
	{
		base.Reset();
		_firstAppearance = true;
		_hasAttacked = false;
		_attackCount = 0;
		UpdateAttackTriggers();
	}

	/// <summary>
	/// Builds the template from Resources at (20, 15), marked as not a clone; GetNewInstance stores
	/// it in the pool's prefab list.
	/// </summary>
	public static Blirgh CreateNewInstance()
	{
		GameObject prefab = Resources.Load("RuntimePrefabs/Enemies/BlirghEnemy", typeof(GameObject)) as GameObject;
		Blirgh instance = UnityEngine.Object.Instantiate<GameObject>(prefab).GetComponent<Blirgh>();
		instance.transform.position = new Vector2(20f, 15f);
		instance.IsClone = false;
		return instance;
	}

	public static Blirgh GetNewInstance()
	{
		// On the first call no template is registered yet, so one is created and added, and then
		// cloned.
		Blirgh instance = PoolManager.Instance.EnemyPrefabsList.ContainsKey(EENEMY_TYPE.BLIRGH) ? (Blirgh)UnityEngine.Object.Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BLIRGH]) : null;
		if (instance == null)
		{
			PoolManager.Instance.EnemyPrefabsList.Add(EENEMY_TYPE.BLIRGH, CreateNewInstance());
			instance = (Blirgh)UnityEngine.Object.Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BLIRGH]);
		}
		instance.IsClone = true;
		instance.gameObject.SetActive(true);
		return instance;
	}

	public static Blirgh CreateMenuBoss()
	{
		// Indexes the prefab list directly, so the template must already be registered by
		// GetNewInstance.
		Blirgh maiel = (Blirgh)UnityEngine.Object.Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.BLIRGH]);
		maiel.IsClone = false;
		maiel.name = "Menu Blirgh";
		maiel.gameObject.SetActive(true);
		return maiel;
	}

	/// <summary>
	/// The boss pool is always filled. The four jump-enemy colours are prepooled only on boss
	/// levels, each with the count of the first-stage smash constant (20).
	/// </summary>
	public override void PopulatePool()
	{
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.BLIRGH, PoolManager.BOSS_POOL_CAPACITY);
		if (!LevelManager.GetInstance().CurrentLevel.isBossLevel)
		{
			return;
		}
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.PURPLE, _FORCE_1ST_ATTACK_SMASHES);
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.BLUE, _FORCE_1ST_ATTACK_SMASHES);
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.GREEN, _FORCE_1ST_ATTACK_SMASHES);
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.RED, _FORCE_1ST_ATTACK_SMASHES);
	}

	protected override void AddBehavior(EENEMY_BEHAVIOR newBehavior)
	{
		// Duplicate requests are ignored, so Spawn can register the same behaviors again on a
		// reused instance.
		if (BehaviorsData.Behaviors.ContainsKey(newBehavior))
		{
			return;
		}
		switch (newBehavior)
		{
		case EENEMY_BEHAVIOR.INVISIBILITY:
			BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.INVISIBILITY, new InvisibilityPathBehavior(_FADE_IN_DURATION, _FADE_OUT_DURATION, this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>
			{
				{
					EENEMY_BEHAVIOR_TRIGGERS.START,
					delegate
					{
						ChangeState(EENEMY_STATE.MOVE);
					}
				},
				{
					EENEMY_BEHAVIOR_TRIGGERS.STOP,
					delegate
					{
						// One STOP callback covers both directions. Stopping while appearing
						// begins the attack through PLAY_DEAD; stopping while disappearing just
						// idles.
						switch (((InvisibilityPathBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY]).SubState)
						{
						case EINVISIBILITY_WAYPOINT_SUB_STATE.APPEARING:
							BehaviorsData.Behaviors[EENEMY_BEHAVIOR.PLAY_DEAD].Start();
							break;
						case EINVISIBILITY_WAYPOINT_SUB_STATE.DISAPPEARING:
							ChangeState(EENEMY_STATE.IDLE);
							break;
						}
					}
				}
			}));
			break;
		case EENEMY_BEHAVIOR.PLAY_DEAD:
			BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.PLAY_DEAD, new PlayDeadBehavior(this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>
			{
				{
					EENEMY_BEHAVIOR_TRIGGERS.START,
					delegate
					{
						// Recorded so that CheckIdle stops forcing walks in the second intro
						// level.
						_hasAttacked = true;
						ChangeState(EENEMY_STATE.ATTACK);
					}
				},
				{
					EENEMY_BEHAVIOR_TRIGGERS.STOP,
					delegate
					{
						switch (((PlayDeadBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.PLAY_DEAD]).SubState)
						{
						case EPLAY_DEAD_SUB_STATE.DYE:
							BehaviorsData.Behaviors[EENEMY_BEHAVIOR.SPAWN_JUMP_ENEMIES].Start();
							break;
						case EPLAY_DEAD_SUB_STATE.REVIVE:
							ChangeState(EENEMY_STATE.MOVE);
							BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY].Start();
							break;
						}
					}
				}
			}));
			break;
		case EENEMY_BEHAVIOR.SPAWN_JUMP_ENEMIES:
			BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.SPAWN_JUMP_ENEMIES, new SpawnJumpEnemiesBehavior(this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>
			{
				{
					EENEMY_BEHAVIOR_TRIGGERS.STOP,
					delegate
					{
						// Advances to the next stage's interval and smash count before restarting
						// PLAY_DEAD; that callback's REVIVE branch returns the boss to movement.
						UpdateAttackTriggers();
						BehaviorsData.Behaviors[EENEMY_BEHAVIOR.PLAY_DEAD].Start();
					}
				}
			}));
			break;
		case EENEMY_BEHAVIOR.STOP:
			BehaviorsData.Behaviors.Add(EENEMY_BEHAVIOR.STOP, new StopBehavior(this, new Dictionary<EENEMY_BEHAVIOR_TRIGGERS, Action>
			{
				{
					EENEMY_BEHAVIOR_TRIGGERS.START,
					delegate
					{
						// Invisibility is stopped only if active, so its STOP callback does not
						// fire for an inactive behavior.
						if (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY].IsActive)
						{
							BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY].Stop();
						}
						ChangeState(EENEMY_STATE.MOVE);
					}
				},
				{
					EENEMY_BEHAVIOR_TRIGGERS.STOP,
					delegate
					{
						ChangeState(EENEMY_STATE.IDLE);
					}
				}
			}));
			break;
		}
	}

	protected override void CheckBehaviors()
	{
		// On boss levels in LEVEL mode, the behaviors queued for the next waypoint are used up. In
		// other modes the boss reports when it has passed the last waypoint.
		if (GameManager.Instance.GameMode == EGAME_MODE.LEVEL && LevelManager.GetInstance().CurrentLevel.isBossLevel)
		{
			if (WavePath == null)
			{
				return;
			}
			Waypoint waypoint = WavePath.Waypoints[WavePath.NextWaypointIndex];
			// Iterates over a copy, because each entry is removed from the live list before it is
			// checked.
			List<EENEMY_BEHAVIOR> list = new List<EENEMY_BEHAVIOR>(BehaviorsData.WaypointBehaviors[WavePath.NextWaypointIndex]);
			for (int i = 0; i < list.Count; i++)
			{
				EENEMY_BEHAVIOR eNEMY_BEHAVIOR = list[i];
				BehaviorsData.WaypointBehaviors[WavePath.NextWaypointIndex].Remove(eNEMY_BEHAVIOR);
				if (BehaviorsData.Behaviors.ContainsKey(eNEMY_BEHAVIOR) && BehaviorsData.Behaviors[eNEMY_BEHAVIOR].CheckBehavior(waypoint))
				{
					BehaviorsData.Behaviors[eNEMY_BEHAVIOR].Start();
					// The first behavior whose CheckBehavior passes starts; entries after it stay
					// queued.
					return;
				}
			}
			// No queued behavior started, so the waypoint's behaviors are reset and the
			// invisibility loop begins again.
			BehaviorsData.ResetBehaviors(false, WavePath.NextWaypointIndex);
			BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY].Start();
		}
		else if (WavePath != null && WavePath.NextWaypointIndex == WavePath.Waypoints.Count)
		{
			EnemyManager.Instance.BossPathDone(this);
		}
	}

	public override void Spawn(Vector3 position, bool forced, EENEMY_BEHAVIOR startBehavior, float startScale)
	{
		AddBehavior(EENEMY_BEHAVIOR.INVISIBILITY);
		AddBehavior(EENEMY_BEHAVIOR.PLAY_DEAD);
		AddBehavior(EENEMY_BEHAVIOR.SPAWN_JUMP_ENEMIES);
		AddBehavior(EENEMY_BEHAVIOR.STOP);
		// The startBehavior argument is ignored; the boss always begins in INVISIBILITY.
		base.Spawn(position, forced, EENEMY_BEHAVIOR.INVISIBILITY, startScale);
	}

	/// <summary>
	/// Resets the counters and advances the stage. Example: the call from Awake makes _attackCount
	/// 1 (10 s, 20 smashes). After the first spawn ends it becomes 2 (8 s, 15), and every later
	/// call selects 6 s and 10 smashes.
	/// </summary>
	private void UpdateAttackTriggers()
	{
		_isAttackReady = false;
		_hitsAttack = 0;
		_lastAttackTimer = 0f;
		_attackCount++;
		switch (_attackCount)
		{
		case 1:
			_forceAttackInterval = _FORCE_1ST_ATTACK_INTERVAL;
			_forceAttackSmashes = _FORCE_1ST_ATTACK_SMASHES;
			break;
		case 2:
			_forceAttackInterval = _FORCE_2ND_ATTACK_INTERVAL;
			_forceAttackSmashes = _FORCE_2ND_ATTACK_SMASHES;
			break;
		default:
			_forceAttackInterval = _FORCE_3RD_ATTACK_INTERVAL;
			_forceAttackSmashes = _FORCE_3RD_ATTACK_SMASHES;
			break;
		}
	}

	/// <summary>
	/// Random.Range with ints excludes the maximum. Stage 1 gives 1–2 lives, stage 2 gives 2–3, and
	/// later stages give 2–4.
	/// </summary>
	public override int JumpEnemyLife()
	{
		switch (_attackCount)
		{
			case 1: 
				return UnityEngine.Random.Range(1, 3);

			case 2:
				return UnityEngine.Random.Range(2, 4);

			default:
				return UnityEngine.Random.Range(2, 5);
		}
	}

	private void SetIdleCount()
	{
		// The first appearance always walks 4 loops; later appearances walk 0–2.
		_walkAnimCount = _firstAppearance ? 4 : UnityEngine.Random.Range(0, 3);
		if (_firstAppearance)
		{
			_firstAppearance = false;
		}
		CheckIdle();
	}

	/// <summary>
	/// Priority order: the template always walks; a ready attack stops invisibility; remaining
	/// loops, or the second intro level before any attack, keep walking; otherwise the boss fades
	/// out again.
	/// </summary>
	private void CheckIdle()
	{
		if (!IsClone)
		{
			PlayAnimation(EENEMY_ANIMATIONS.WALK);
		}
		else if (_isAttackReady)
		{
			BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY].Stop();
		}
		else if (_walkAnimCount > 0 || (LevelManager.GetInstance().CurrentLevel.name == _SECOND_INTRO_LEVEL && !_hasAttacked))
		{
			PlayAnimation(EENEMY_ANIMATIONS.WALK);
		}
		else
		{
			BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY].Start();
		}
	}

	public override void Appear()
	{
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_BLIRGH_APPEAR, ESOUND_TYPE.FX);
		base.Appear();
	}

	public override void Disappear()
	{
		SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_BLIRGH_DISAPPEAR, ESOUND_TYPE.FX);
		base.Disappear();
	}

	public override void InvisibleAppearComplete()
	{
		// A readiness reached while the boss was appearing is acted on as soon as it is fully
		// visible.
		if (_isAttackReady)
		{
			BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY].Stop();
		}
		else
		{
			SetIdleCount();
		}
	}

	public override void InvisibleDisappearComplete()
	{
		DeleteAllSplats();
	}

	protected override void PlayDeadComplete(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		DeleteAllSplats();
		BehaviorsData.Behaviors[EENEMY_BEHAVIOR.PLAY_DEAD].Stop();
	}

	protected override void ReviveAnimation()
	{
		DeleteAllSplats();
		// The completion callback is set before Play so that ReviveComplete handles this clip's
		// end.
		_animator.AnimationCompleted = ReviveComplete;
		_animator.Play(_REVIVE_ANIMATION);
	}

	private void ReviveComplete(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		DeleteAllSplats();
		// The timer restarts after revival so a forced attack cannot follow at once.
		_lastAttackTimer = 0f;
		SetIdleCount();
	}

	protected override void WalkAnimation()
	{
		// The count drops before the clip plays; WalkComplete then re-enters CheckIdle, so walking
		// repeats until the count reaches 0.
		_walkAnimCount--;
		_animator.AnimationCompleted = WalkComplete;
		base.WalkAnimation();
	}

	protected override void IdleAnimation()
	{
		shadow.SetActive(true);
		// Idle uses the walk clip, so the boss is never shown standing still.
		_animator.Play(_WALK_ANIMATION);
		CurrentAnimation = _WALK_ANIMATION;
	}

	private void WalkComplete(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
		CheckIdle();
	}

	public override void Smash()
	{
		if (CurrentState.StateType != EENEMY_STATE.ATTACK)
		{
			_hitsAttack++;
		}
		// Equality fires once per stage, since later smashes push the counter past the target
		// until UpdateAttackTriggers resets it.
		if (_hitsAttack == _forceAttackSmashes && LevelManager.GetInstance().CurrentLevel.name != _FIRST_INTRO_LEVEL)
		{
			// If the boss is fully appearing and not fading, invisibility is stopped at once,
			// which starts the attack. Otherwise the flag waits for CheckIdle or
			// InvisibleAppearComplete.
			if (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY].IsActive && !((InvisibilityPathBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY]).IsFading && ((InvisibilityPathBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY]).SubState == EINVISIBILITY_WAYPOINT_SUB_STATE.APPEARING)
			{
				((InvisibilityPathBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY]).Stop();
			}
			else
			{
				_isAttackReady = true;
			}
		}
		base.Smash();
	}

	protected override void SmasherSplat()
	{
		float x = transform.position.x;
		float y = transform.position.y;
		// Splats land at a random point within 1.5 units horizontally and 2 to 5 units above the
		// boss.
		_touchPosition.x = UnityEngine.Random.Range(x - 1.5f, x + 1.5f);
		_touchPosition.y = UnityEngine.Random.Range(y + 2f, y + 5f);
	}

	public override void ShowBossMenu()
	{
		// Acts only on levels with a BOSS mission, whose MenuBoss is the copy shown in the menu.
		LevelMission levelMission = LevelManager.GetInstance().CurrentLevel.Missions.Find((LevelMission mission) => mission.MissionType == EMISSION_TYPE.BOSS);
		if (levelMission == null)
		{
			return;
		}
		foreach (EENEMY_BEHAVIOR key in BehaviorsData.Behaviors.Keys)
		{
			// Every behavior and the spawn coroutine are halted before the live boss is parked at
			// the pool position. IsFirstAppearance is set so its next appearance starts fresh.
			BehaviorsData.Behaviors[key].Stop();
		}
		if (_spawnJumpEnemiesCoroutine != null)
		{
			StopCoroutine(_spawnJumpEnemiesCoroutine);
			_spawnJumpEnemiesCoroutine = null;
		}
		CachedTransform.position = _BOSS_MENU_POOL_POSITION;
		((InvisibilityPathBehavior)BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY]).IsFirstAppearance = true;
		BossEnemy menuBoss = ((BossMission)levelMission).MenuBoss;
		menuBoss.transform.position = _BOSS_CONTINUE_MENU_POSITION;
		menuBoss.transform.localScale = _BOSS_CONTINUE_MENU_SCALE;
		tk2dSprite[] componentsInChildren = menuBoss.GetComponentsInChildren<tk2dSprite>();
		// The menu copy and its child sprites move to the UI layer and walk in place.
		menuBoss.gameObject.layer = LayerMask.NameToLayer("UI");
		tk2dSprite[] array = componentsInChildren;
		foreach (tk2dSprite tk2dSprite in array)
		{
			tk2dSprite.gameObject.layer = LayerMask.NameToLayer("UI");
		}
		menuBoss.PlayAnimation(EENEMY_ANIMATIONS.WALK);
	}

	public override void HideBossMenu()
	{
		LevelMission levelMission = LevelManager.GetInstance().CurrentLevel.Missions.Find((LevelMission mission) => mission.MissionType == EMISSION_TYPE.BOSS);
		if (levelMission == null)
		{
			return;
		}
		BossEnemy menuBoss = ((BossMission)levelMission).MenuBoss;
		// Reverses ShowBossMenu: the copy is parked and rescaled, and its child sprites return to
		// Default.
		menuBoss.transform.position = _BOSS_MENU_POOL_POSITION;
		menuBoss.transform.localScale = _BOSS_POOL_SCALE;
		tk2dSprite[] componentsInChildren = menuBoss.GetComponentsInChildren<tk2dSprite>();
		tk2dSprite[] array = componentsInChildren;
		foreach (tk2dSprite tk2dSprite in array)
		{
			tk2dSprite.gameObject.layer = LayerMask.NameToLayer("Default");
		}
	}
}
