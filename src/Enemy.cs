/*
 * Base of every enemy. It keeps the enemy's state machine (CurrentState, changed through
 * ChangeState), its behaviours (BehaviorsData, filled by the subclasses' AddBehavior before Spawn)
 * and its lives. While the game plays, UpdateEnemy updates the state and every behaviour, and an
 * idle enemy asks CheckBehaviors what to do next. A tap smashes it (Hit); the smash captures the
 * eyes that the hero's ball collects, and the next, weaker enemy (GetNextEnemies) takes its place.
 * Enemies live in PoolManager's pools: Reset makes one ready to be spawned again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake fetches the animator and the UI item with GetComponent and OnEnable hooks _uiItem.OnDown
/// straight away, so the attribute makes Unity add both to any object that carries an Enemy.
/// </summary>
[RequireComponent(typeof(tk2dSpriteAnimator), typeof(tk2dUIItem))]
public class Enemy : MonoBehaviour
{
	//------------------------------------------ Constants	-----------------------------------------------

	public const float DEFAULT_START_SCALE = 1f;

	/// <summary>
	/// These are clip names for the animator. _WALK_ANIMATION is also stored in CurrentAnimation,
	/// and EnteredField compares against it to decide whether the walking loop starts.
	/// </summary>
	protected const string _WALK_ANIMATION = "Walk";
	protected const string _GROW_ANIMATION = "Grow";
	protected const string _SMASH_ANIMATION = "Smash";
	protected const string _SLIDE_ANIMATION = "Slide";

	// Drops splashed around the hero for each life of an enemy he smashes off himself.
	private const int _SMASH_DROPS_PER_LIFE = 3;

	/// <summary>
	/// SetWalkingSound looks the loop up here by EnemyType whenever BehaviorsData.HasMovementSound
	/// is set, so only the types listed here can have a movement sound.
	/// </summary>
	private static readonly Dictionary<EENEMY_TYPE, ESOUND> _WALKING_SOUNDS = new Dictionary<EENEMY_TYPE, ESOUND> {
		{ EENEMY_TYPE.PURPLE, ESOUND.FX_ENEMY_PURPLE_RUN_LOOP },
		{ EENEMY_TYPE.BLUE, ESOUND.FX_ENEMY_BLUE_RUN_LOOP },
		{ EENEMY_TYPE.GREEN, ESOUND.FX_ENEMY_GREEN_RUN_LOOP },
		{ EENEMY_TYPE.RED, ESOUND.FX_ENEMY_RED_RUN_LOOP },
		{ EENEMY_TYPE.BLARGH, ESOUND.FX_ENEMY_BLARGH_RUN_LOOP }
	};

	//------------------------------------------ Fields		-----------------------------------------------

	public GameObject shadow;
	public GameObject eyeStars;
	public GameObject eyeStar1;
	public GameObject eyeStar2;

	/// <summary>
	/// ChangeState raises this with the old and new state types, after CurrentState already holds
	/// the new one. Reset sets it to null, so listeners added for one spawn don't carry over to the
	/// pooled object's next use.
	/// </summary>
	public event Action<EENEMY_STATE, EENEMY_STATE> EventEnemyStateChanged;

	protected tk2dSpriteAnimator _animator;
	protected bool _fingerHit;
	protected bool _wasForcedSpawned;

	private tk2dUIItem _uiItem;
	/// <summary>
	/// SetWalkingSound compares against this flag, so Play and Stop are each sent once per change.
	/// </summary>
	private bool _isWalkingSoundOn;

	public Transform CachedTransform { get; private set; }
	public tk2dSprite Sprite { get; private set; }
	public EnemyBehaviorsData BehaviorsData { get; private set; }
	public EnemyState CurrentState { get; protected set; }
	public EENEMY_STATE PreviousState { get; private set; }
	public WavePath WavePath { get; set; }
	public EENEMY_TYPE EnemyType { get; set; }
	public bool IsClone { get; set; }
	public bool IsNormalEnemy { get; set; }
	/// <summary>
	/// Spawn copies OriginalLife into RealLife. CaptureEyes derives RemainingLives from
	/// OriginalLife, and GetNextEnemies hands RemainingLives on as the successor's life.
	/// </summary>
	public int OriginalLife { get; set; }
	public int RealLife { get; set; }
	public int RemainingLives { get; set; }
	public float ShadowSize { get; set; }
	public string CurrentAnimation { get; set; }
	public bool HasEnteredField { get; set; }
	public bool HasLeftField { get; private set; }
	public bool MissedEnemy { get; set; }
	public int BallsComing { get; set; }
	/// <summary>
	/// This list is passed by reference into the successor's EnemySpawn, so a chain of enemies
	/// keeps adding to one list. Reset gives the pooled object a new list instead of clearing the
	/// shared one.
	/// </summary>
	public List<SmashedEnemyData> SmashedList { get; set; }
	public List<GameObject> CapturedEyes { get; private set; }
	public List<GameObject> CapturedEyeShadows { get; private set; }

	//------------------------------------------ Methods		-----------------------------------------------

	#region MonoBehaviour
	protected void Awake()
	{
		CachedTransform = transform;
		Sprite = GetComponent<tk2dSprite>();
		_animator = GetComponent<tk2dSpriteAnimator>();
		_uiItem = GetComponent<tk2dUIItem>();
		// BehaviorsData is made once per object and reused across pool cycles, because Reset calls
		// ResetData on it. Starting CurrentState as a start state means UpdateEnemy and
		// ChangeState never meet null.
		BehaviorsData = new EnemyBehaviorsData(this);
		CurrentState = new StartEnemyState(this);
		SmashedList = new List<SmashedEnemyData>();
		CapturedEyes = new List<GameObject>();
		CapturedEyeShadows = new List<GameObject>();
		CurrentAnimation = string.Empty;
	}

	/// <summary>
	/// These subscriptions are paired with OnDisable, so a pooled, disabled enemy takes no taps and
	/// no level or arena state changes.
	/// </summary>
	public virtual void OnEnable()
	{
		_uiItem.OnDown += Pressed;
		LevelManager.EventNewLevelState += LevelStateChanged;
		ArenaManager.EventNewArenaState += ArenaStateChanged;
	}

	public virtual void OnDisable()
	{
		_uiItem.OnDown -= Pressed;
		LevelManager.EventNewLevelState -= LevelStateChanged;
		ArenaManager.EventNewArenaState -= ArenaStateChanged;
	}

	private void Update()
	{
		UpdateEnemy();
	}
	#endregion
	#region Public
	/// <summary>
	/// Drops for the hero freeing himself from this type are life times three: RED (4 lives) gives
	/// 12 and BLARGH (10) gives 30.
	/// </summary>
	public static int SmashDrops(EENEMY_TYPE enemyType)
	{
		return EnemyData.LIFE[enemyType] * _SMASH_DROPS_PER_LIFE;
	}

	public virtual void UpdateEnemy()
	{
		// Objects with IsClone false never run their state or behaviours, and nothing runs outside
		// play, so a pause freezes both in place.
		if (!IsClone || !GameManager.Instance.IsPlaying()) return;
		float deltaTime = Time.deltaTime;
		CurrentState.Update(deltaTime);
		// Inactive behaviours are updated too: some of them wait there for the moment to start.
		for (int i = 0; i < BehaviorsData.BehaviorsList.Count; ++i) {
			BehaviorsData.BehaviorsList[i].Update(deltaTime);
		}
		// A start with nothing left to do (no start behaviour) ends in idle, where the next one is chosen.
		if (CurrentState.StateType == EENEMY_STATE.START && BehaviorsData.ActiveBehaviors.Count == 0) ChangeState(EENEMY_STATE.IDLE);
		else if (CurrentState.StateType == EENEMY_STATE.IDLE) CheckBehaviors();
	}

	public void ChangeState(EENEMY_STATE newState)
	{
		// The current state decides the transition. Getting the same object back means no change,
		// so PreviousState stays as it is and no event is raised.
		EnemyState state = CurrentState.ChangeState(newState);
		if (state == CurrentState) return;
		PreviousState = CurrentState.StateType;
		CurrentState = state;
		// A smashed enemy stops doing anything; its behaviours stop without their callbacks.
		if (state.StateType == EENEMY_STATE.SMASHED) {
			// The loop runs over a copy so it stays valid even if Stop changes ActiveBehaviors.
			List<EnemyBehavior> activeBehaviors = new List<EnemyBehavior>(BehaviorsData.ActiveBehaviors);
			for (int i = 0; i < activeBehaviors.Count; ++i) {
				activeBehaviors[i].Stop();
			}
		}
		if (EventEnemyStateChanged != null) EventEnemyStateChanged(PreviousState, CurrentState.StateType);
	}

	/// <summary>
	/// The behaviours must already be added here, because Spawn snapshots Behaviors.Values into
	/// BehaviorsList, the list UpdateEnemy walks. It also restores RealLife and starts a fresh
	/// start state.
	/// </summary>
	public virtual void Spawn(Vector3 position, bool forced = false, EENEMY_BEHAVIOR startBehavior = EENEMY_BEHAVIOR.GROW, float startScale = DEFAULT_START_SCALE)
	{
		CachedTransform.position = position;
		CachedTransform.localScale = new Vector3(startScale, startScale, 1.0f);
		RealLife = OriginalLife;
		BehaviorsData.StartBehavior = startBehavior;
		BehaviorsData.BehaviorsList = new List<EnemyBehavior>(BehaviorsData.Behaviors.Values);
		PreviousState = EENEMY_STATE.START;
		CurrentState = new StartEnemyState(this);
		CurrentState.Start();
	}

	public virtual void SpawnEnemies(bool forceNextSpawn = false)
	{
	}

	public virtual void Reset()
	{
		// The loop is stopped before BehaviorsData.ResetData, while SetWalkingSound can still read
		// this spawn's HasMovementSound.
		SetWalkingSound(false);
		BehaviorsData.ResetData();
		EventEnemyStateChanged = null;
		WavePath = null;
		CurrentState = new StartEnemyState(this);
		CurrentAnimation = string.Empty;
		// Clearing the animator callbacks stops handlers from the previous use firing on the next
		// one.
		_animator.AnimationCompleted = null;
		_animator.AnimationEventTriggered = null;
		HasEnteredField = false;
		HasLeftField = false;
		MissedEnemy = false;
		SmashedList = new List<SmashedEnemyData>();
		_fingerHit = false;
		_wasForcedSpawned = false;
	}

	public virtual void PopulatePool()
	{
		PoolManager.Instance.PopulateEnemyPool(EnemyType, PoolManager.ENEMY_DEFAULT_POOL_CAPACITY);
	}

	public virtual void Hit(bool fingerHit)
	{
	}

	public virtual void Smash()
	{
	}

	// Takes the lives this smash knocks out as eyes, which wait (SmashedList) for the hero's ball.
	public virtual void CaptureEyes()
	{
		// Lives knocked out are OriginalLife minus AttackPower, floored at zero. A RED (4) hit
		// with power 1 keeps 3 lives and captures one eye; with power 5 it keeps 0 and captures
		// four.
		RemainingLives = Mathf.Max(OriginalLife - GameManager.Instance.AttackPower, 0);
		for (int i = OriginalLife - RemainingLives; i > 0; --i) {
			// One eye and one shadow are pulled per life knocked out. After the copy below, the
			// SmashedEnemyData holds them.
			CapturedEyes.Add((GameObject)PoolManager.Instance.PullObject(EPOOL_TYPE.ENEMY_EYE));
			CapturedEyeShadows.Add((GameObject)PoolManager.Instance.PullObject(EPOOL_TYPE.SHADOW));
		}
		// The multiplier and the ball target are read at the moment of the smash.
		// BallTargetPosition is virtual, so a subclass can aim the ball away from the transform.
		SmashedEnemyData smashedEnemy = new SmashedEnemyData {
			Enemy = this,
			EyePosition = BallTargetPosition(),
			SmashedEnemy = EnemyType,
			SmashedMultiplier = GameManager.Instance.CurrentScoreMultiplier
		};
		smashedEnemy.InsideEyes.AddRange(CapturedEyes);
		smashedEnemy.InsideEyeShadows.AddRange(CapturedEyeShadows);
		SmashedList.Add(smashedEnemy);
		// Clearing the scratch lists after the copy means the next capture starts empty.
		CapturedEyes.Clear();
		CapturedEyeShadows.Clear();
	}

	public virtual void ShowEyes()
	{
	}

	public virtual Vector3 BallTargetPosition()
	{
		return CachedTransform.position;
	}

	public virtual void PlayAnimation(EENEMY_ANIMATIONS animation)
	{
		// The previous clip's event handler is cleared before the next clip is chosen. Animations
		// not in the switch leave the animator untouched.
		_animator.AnimationEventTriggered = null;
		switch (animation) {
		case EENEMY_ANIMATIONS.WALK:
			WalkAnimation();
			break;
		case EENEMY_ANIMATIONS.IDLE:
			IdleAnimation();
			break;
		case EENEMY_ANIMATIONS.ATTACK:
			AttackAnimation();
			break;
		}
	}

	// Seconds that the animation's clip lasts, or -1 when the enemy has no such clip.
	public virtual float ClipLength(EENEMY_ANIMATIONS animation)
	{
		return -1;
	}

	public virtual bool CanEvolve()
	{
		return false;
	}

	public virtual bool KillIncreaseScore()
	{
		return true;
	}

	public virtual bool KillGivesGoins()
	{
		return true;
	}

	public virtual bool CanAppearInCombo()
	{
		return true;
	}

	public void EnteredField()
	{
		HasEnteredField = true;
		// In level mode only non-successor enemies lower EnemiesLeft, so an enemy and the weaker
		// ones that replace it are counted once.
		if (GameManager.Instance.GameMode == EGAME_MODE.LEVEL && !BehaviorsData.IsSuccessor)
			LevelManager.GetInstance().EnemiesLeft--;
		AppearSound();
		// WalkAnimation starts the loop only after HasEnteredField is set, so this line covers an
		// enemy already walking when it came in.
		if (CurrentAnimation == _WALK_ANIMATION) SetWalkingSound(true);
	}

	public void LeftField()
	{
		HasLeftField = true;
		SetWalkingSound(false);
	}

	public void UpdateDepth(int depth)
	{
		Vector3 position = CachedTransform.position;
		position.z = depth;
		CachedTransform.position = position;
	}

	public virtual void DestroyEnemy()
	{
		Destroy(gameObject);
	}
	#endregion
	#region Protected
	protected virtual void AddBehavior(EENEMY_BEHAVIOR newBehavior)
	{
	}

	// Called while the enemy is idle: starts the behaviour that comes next.
	protected virtual void CheckBehaviors()
	{
	}

	// The enemy that takes this one's place when it still has lives: same path, wave and speed.
	protected virtual List<EnemySpawn> GetNextEnemies(bool forceNextSpawn)
	{
		// Life comes from RemainingLives, so CaptureEyes must run first. The successor regrows
		// (GROW) at this spot and is marked IsSuccessor. SmashedList is the same list object, so
		// smashes keep collecting along the chain.
		EnemySpawn enemySpawn = new EnemySpawn {
			EnemyWave = BehaviorsData.EnemyWave,
			EnemyType = EnemyType,
			IsForcedSpawn = forceNextSpawn,
			StartBehavior = EENEMY_BEHAVIOR.GROW,
			SpawnPosition = CachedTransform.position,
			StartPosition = CachedTransform.position,
			Life = RemainingLives,
			WavePath = WavePath,
			IsSuccessor = true,
			SmashedList = SmashedList,
			IgnoreExitCollider = BehaviorsData.IgnoreExitCollider,
			BlockSmashes = BehaviorsData.BlockSmashes,
			InsideBoss = BehaviorsData.InsideBoss,
			InsideBossAttack = BehaviorsData.InsideBossAttack,
			ForceAttackHero = BehaviorsData.ForceAttackHero,
			DoNoEvolve = BehaviorsData.DoNotEvolve,
			EvolveAttackHeroChance = BehaviorsData.EvolveAttackHeroChance,
			EvolveKeepPathChance = BehaviorsData.EvolveKeepPathChance,
			EnemySplitChance = BehaviorsData.EnemySplitChance,
			RunDirection = BehaviorsData.RunDirection,
			RunSpeed = BehaviorsData.RunSpeed,
			NextEnemySpeed = BehaviorsData.NextEnemySpeed,
			MinTimeSplashScreen = BehaviorsData.MinTimeSplashScreen,
			MaxTimeSplashScreen = BehaviorsData.MaxTimeSplashScreen,
			ChanceSplashScreen = BehaviorsData.ChanceSplashScreen,
			CheckSplashScreenInterval = BehaviorsData.CheckSplashScreenInterval
		};
		return new List<EnemySpawn> { enemySpawn };
	}

	protected virtual void IdleAnimation()
	{
	}

	protected virtual void WalkAnimation()
	{
		// The loop starts only once the enemy is on the field; otherwise EnteredField starts it
		// later.
		if (HasEnteredField) SetWalkingSound(true);
		shadow.SetActive(true);
		_animator.Play(_WALK_ANIMATION);
		CurrentAnimation = _WALK_ANIMATION;
	}

	protected virtual void AttackAnimation()
	{
	}

	protected virtual void AppearSound()
	{
	}

	protected void SetWalkingSound(bool isOn)
	{
		// This returns early for enemies with no movement sound, and when the wanted state is
		// already set, so repeated calls don't restart or re-stop the loop.
		if (!BehaviorsData.HasMovementSound || isOn == _isWalkingSoundOn) return;
		_isWalkingSoundOn = isOn;
		if (isOn) SmashTime_SoundManager.GetInstance().Play(_WALKING_SOUNDS[EnemyType], ESOUND_TYPE.FX_LOOP);
		else SmashTime_SoundManager.GetInstance().Stop(_WALKING_SOUNDS[EnemyType], false);
	}

	protected virtual void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
	{
		// The enemy resumes on entering PLAYING and pauses only on leaving it. A change between
		// two non-playing states does nothing.
		if (newState == ELEVEL_STATE.PLAYING) Resume();
		else if (previousState == ELEVEL_STATE.PLAYING) Pause();
	}

	protected virtual void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState)
	{
		if (newState == EARENA_STATE.PLAYING) Resume();
		else if (previousState == EARENA_STATE.PLAYING) Pause();
	}
	#endregion
	#region Private
	private void Pressed()
	{
		// Taps are dropped while smashes are blocked or the game isn't playing. A tap that gets
		// through counts as a finger hit.
		if (BehaviorsData.BlockSmashes || !GameManager.Instance.IsPlaying()) return;
		Hit(true);
	}

	private void Pause()
	{
		// The animator and this object's iTweens are paused together, so movement and animation
		// stay in step after Resume.
		_animator.Pause();
		iTween.Pause(gameObject);
	}

	private void Resume()
	{
		_animator.Resume();
		iTween.Resume(gameObject);
	}
	#endregion
}
