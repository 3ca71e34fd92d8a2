/*
 * Runs a boss that absorbs repeated smashes: each hit that leaves life shows a pooled splat at the
 * last press position, and the killing hit hides the boss and spawns five one-life enemies that
 * fan outward. Only clone instances follow press events and level-continue events, and only clones
 * update. Every smash adds one entry to the eye queue and one to the ball queue. CaptureEyes then
 * removes them again through BallTargetPosition while it builds a SmashedEnemyData record. Reset
 * returns all splats to the pool and stops pending coroutines, and many virtual hooks are left
 * empty for subclasses to fill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BossEnemy : Enemy
{
	/// <summary>
	/// In this class its only use is as the start delay, in seconds, of the first enemy spawned on
	/// the killing smash.
	/// </summary>
	public const float LAST_HIT_SLOW_MOTION_SCALE = 0.1f;
	public const int DEAD_INSIDE_PURPLE_ENEMIES = 5;

	protected const string _PREPARE_JUMP_SKY_ANIMATION = "PrepareJumpSky";
	protected const string _JUMP_SKY_ANIMATION = "JumpSky";
	protected const string _APPEAR_ANIMATION = "Appear";
	protected const string _DISAPPEAR_ANIMATION = "Disappear";
	protected const string _PLAY_DEAD_ANIMATION = "PlayDead";
	protected const string _REVIVE_ANIMATION = "Revive";

	/// <summary>
	/// Spawn gives the boss this life in LEVEL mode when the current level is not a boss level.
	/// </summary>
	private const int _NORNAL_LEVELS_LIFE = 1000000;

	//Base properties
	public GameObject splat = null;
	public GameObject splatsContainer = null;

	/// <summary>
	/// Splat Transforms move between these two lists: Smash moves one from the pool to the active
	/// list, and DeleteSplat or Reset moves it back.
	/// </summary>
	protected List<Transform> _splatObjects;
	protected List<Transform> _splatsPool;

	protected Vector2 _touchPosition;
	/// <summary>
	/// Parallel FIFO queues: each Smash appends one entry to both, and BallTargetPosition removes
	/// the head of both together.
	/// </summary>
	protected List<Vector3> _ballPositions;
	protected List<Vector3> _eyePositions;

	protected readonly Vector3 _BOSS_MENU_POOL_POSITION = new Vector3(20.0f, 25.0f, 1.0f);
	protected readonly Vector3 _BOSS_POOL_SCALE = new Vector3(1.0f, 1.0f, 1.0f);
	
	/// <summary>
	/// Set by Spawn as 100 / OriginalLife, so a life of 50 gives 2.
	/// </summary>
	protected float _hitPercentage = 0.0f;
	protected int _damageDone;

	protected float _animFps;
	
	public int CurrentHits { get; protected set; }
	/// <summary>
	/// Number of splats Awake creates ahead of time; Smash instantiates more when the pool runs
	/// empty, so the pool can end up larger.
	/// </summary>
	private readonly int _SPLATS_POOL_CAPACITY = 6;
	/// <summary>
	/// Pending DeleteSplat enumerators, kept in the same order as _splatObjects so Reset can stop
	/// them and DeleteAllSplats can flush them.
	/// </summary>
	protected List<IEnumerator> _deleteSplats;
	protected IEnumerator _spawnJumpEnemiesCoroutine;
	public bool IsDead { get; protected set; }
	public bool HasWaitingEyes { get; set; }

	public static readonly List<EENEMY_BEHAVIOR> BOSS_ENEMY_BEHAVIORS = new List<EENEMY_BEHAVIOR>() 
	{
		EENEMY_BEHAVIOR.STOP,
		EENEMY_BEHAVIOR.UPDATE_SPEED,
		EENEMY_BEHAVIOR.LEAVE_PATH,
		EENEMY_BEHAVIOR.LOOP_WAYPOINTS,
		EENEMY_BEHAVIOR.INVISIBILITY, 
		EENEMY_BEHAVIOR.INVISIBILITY_PATH
	};

	public static readonly Dictionary<EENEMY_TYPE, bool> BOSS_DROP_WALKER_ENEMY = new Dictionary<EENEMY_TYPE, bool>()
	{
		{ EENEMY_TYPE.BLARGH, false },
		{ EENEMY_TYPE.BLERGH , true },
		{ EENEMY_TYPE.BLIRGH , true },
		{ EENEMY_TYPE.WORMINI , false }
	};

	public float AttackEnemiesMinSpeed { get; protected set; }
	public float AttackEnemiesMaxSpeed { get; protected set; }
	public bool IsBossMenu { get; set; }

	/// <summary>
	/// Calls base.Awake first, then fills the splat pool with inactive clones parented to
	/// splatsContainer; needs splat and splatsContainer assigned in the inspector.
	/// </summary>
	protected void Awake()
	{
		base.Awake();

		IsNormalEnemy = false;
		
		_eyePositions = new List<Vector3>();
		_ballPositions = new List<Vector3>();
		_splatObjects = new List<Transform>();
		_splatsPool = new List<Transform>();
		_deleteSplats = new List<IEnumerator>();

		Vector3 position = splatsContainer.transform.position;
		while(_splatsPool.Count < _SPLATS_POOL_CAPACITY)
		{
			Transform splatClone = Instantiate(splat.transform, new Vector3(position.x, position.y, position.z), splat.transform.rotation) as Transform;
			splatClone.gameObject.SetActive(false);
			splatClone.transform.parent = splatsContainer.transform;
			_splatsPool.Add(splatClone);
		}
	}

	/// <summary>
	/// Subscribes only for clones, and OnDisable removes the handlers under the same test, so
	/// repeated enable and disable cycles do not stack them.
	/// </summary>
	public override void OnEnable ()
	{
		if(IsClone)
		{
			LevelManager.EventContinueLevel += HideBossMenu;
			InputManager.EventPress += HandleEventPress;
		}

		base.OnEnable ();
	}

	public override void OnDisable()
	{	
		if(IsClone)
		{
			InputManager.EventPress -= HandleEventPress;
			LevelManager.EventContinueLevel -= HideBossMenu;
		}

		base.OnDisable ();
	}

	public override void UpdateEnemy()
	{
		// Skips the base update for the non-clone template, while the game is not playing, or once
		// RealLife has reached zero.
		if(!IsClone || !GameManager.Instance.IsPlaying() || RealLife <= 0)
		{
			return;
		}

		base.UpdateEnemy();
	}

	public override void Reset()
	{
		// Unhide comes before base.Reset so a boss hidden by its killing smash becomes visible and
		// touchable again.
		Unhide();

		base.Reset();

		RealLife = OriginalLife;

		_damageDone = 0;
		CurrentHits = 0;
		IsDead = false;
		IsBossMenu = false;
		HasWaitingEyes = false;

		transform.localScale = Vector3.one;
		
		// Splat coroutines are stopped before their splats go back to the pool; otherwise a
		// waiting DeleteSplat would later dequeue from an empty or reused list.
		for(int d = 0; d < _deleteSplats.Count; d ++)
		{
			StopCoroutine(_deleteSplats[d]);
		}
		_deleteSplats.Clear();

		// Iterates over a copy because the loop removes items from _splatObjects.
		var splatObjectsCopy = new List<Transform>(_splatObjects);
		for(int i = 0; i < splatObjectsCopy.Count; i ++)
		{
			Transform splat = splatObjectsCopy[i];
			_splatObjects.Remove(splat);
			_splatsPool.Add(splat);
			splat.gameObject.SetActive(false);
		}

		if(_spawnJumpEnemiesCoroutine != null)
		{
			StopCoroutine(_spawnJumpEnemiesCoroutine);
			_spawnJumpEnemiesCoroutine = null;
		}

		_animator.Stop();
		iTween.Stop(gameObject);
	}

	public override void Hit(bool fingerHit)
	{
		// fingerHit is ignored; the boss only reacts when its current state allows a smash.
		if(CurrentState.IsSmashPossible())
		{
			Smash();
		}
	}

	/// <summary>
	/// Left empty, so the boss takes on no behaviors through this route.
	/// </summary>
	protected override void AddBehavior(EENEMY_BEHAVIOR newBehavior)
	{

	}

	public override bool CanEvolve()
	{
		return false;
	}

	/// <summary>
	/// Each hit captures min(AttackPower, RealLife) lives. For example, with RealLife 3 and
	/// AttackPower 5, 3 are captured, 0 remain, and the death branch runs; with RealLife 10 and
	/// AttackPower 2, 8 remain and a splat is shown. RealLife itself is not changed here.
	/// </summary>
	public override void Smash()
	{
		if(IsDead)
		{
			return;
		}

		base.Smash();

		CurrentHits ++;

		SmashTime_SoundManager.GetInstance ().Play (ESOUND.FX_SMASH, ESOUND_TYPE.FX);

		int caputedLives = Mathf.Min(GameManager.Instance.AttackPower, RealLife);
		int remainingLives = RealLife - caputedLives;
		
		if(remainingLives > 0)
		{
			Transform splatClone;
			// Reuses the oldest pooled splat when one is available; otherwise instantiates a new
			// one under the container, which grows the pool later.
			if(_splatsPool.Count > 0)
			{
				splatClone = _splatsPool[0]; 
				_splatsPool.RemoveAt(0);
				// The splat sits 0.5 closer to the camera on z than the boss, so it draws in front
				// of it.
				splatClone.transform.position = new Vector3(_touchPosition.x, _touchPosition.y, transform.position.z - 0.5f);
			}
			else
			{
				splatClone = Instantiate(splat.transform, new Vector3(_touchPosition.x, _touchPosition.y, transform.position.z - 0.5f), splat.transform.rotation) as Transform;
				splatClone.transform.parent = splatsContainer.transform;
			}

			splatClone.gameObject.SetActive(true);
			// Adds a random spin of 0 to 350 degrees about z to the prefab rotation.
			splatClone.transform.rotation = splatClone.transform.rotation * Quaternion.Euler(0.0f, 0.0f, Random.Range(0.0f, 350.0f));
			_splatObjects.Add(splatClone);

			// The enumerator is kept so it can be stopped or restarted later; it removes itself
			// from _deleteSplats when it finishes.
			IEnumerator deleteSplatCoroutine = DeleteSplat();
			_deleteSplats.Add(deleteSplatCoroutine);
			StartCoroutine(deleteSplatCoroutine);
		}
		else
		{
			IsDead = true;
			Hide();

			// Index 0 of the returned list is copied four times, so a list with one entry becomes
			// five spawns; the list must not be empty.
			List<EnemySpawn> enemiesToSpawn = GetNextEnemies(false);

			for(int i = 1; i <= 4; i ++)
			{
				enemiesToSpawn.Add(new EnemySpawn(enemiesToSpawn[0]));
			}

			// posRat and delay carry over between iterations, and j = 0 leaves posRat at zero.
			// Unity's normalized of a zero vector is zero, so the first enemy's end point is the
			// boss position itself.
			Vector2 posRat = new Vector2(0.0f, 0.0f);
			float delay = 0.0f;
			for(int j = 0; j < enemiesToSpawn.Count; j ++)
			{
				Vector3 pos = CachedTransform.position;

				switch(j)
				{
					case 0:
					{
						delay = LAST_HIT_SLOW_MOTION_SCALE;
						break;
					}
					case 1:
					{
						pos += new Vector3(0.70f, -0.47f, -0.47f);
						posRat = new Vector2(1.0f, -1.0f);
						delay = 0.2f;
						break;
					}
					case 2:
					{
						pos += new Vector3(-0.83f, -0.5f, -0.5f);
						posRat = new Vector2(-1.0f, -1.0f);
						delay = 0.3f;
						break;
					}
					case 3:
					{
						pos += new Vector3(-0.97f, 0.29f, 0.29f);
						posRat = new Vector2(-1.0f, 1.0f);
						delay = 0.4f;
						break;
					}
					case 4:
					{
						pos += new Vector3(0.8f, 0.4f, 0.4f);
						posRat = new Vector2(1.0f, 1.0f);
						delay = 0.2f;
						break;
					}
				}

				// Each enemy runs 3 units out along its diagonal. For j = 1, (1, -1) normalized
				// times 3 gives about (2.12, -2.12) from the boss.
				Vector2 endPos = new Vector2(CachedTransform.position.x, CachedTransform.position.y) + (posRat.normalized * 3.0f);

				// Every spawned enemy takes the first devolution type of the boss type and has a
				// single life.
				enemiesToSpawn[j].EnemyType = EnemyData.DEVOLUTION_ENEMY_TYPES[EnemyType][0];
				enemiesToSpawn[j].Life = 1;
				enemiesToSpawn[j].SpawnPosition = pos;
				// z is set equal to y, the same depth convention as UpdatePosition(Vector2).
				enemiesToSpawn[j].StartPosition = new Vector3(endPos.x, endPos.y, endPos.y);
				enemiesToSpawn[j].StartDelay = delay;
				enemiesToSpawn[j].RunDirection = EnemyData.BASE_RUN_DIRECTION;
				enemiesToSpawn[j].RunSpeed = BehaviorsData.NextEnemySpeed;
				enemiesToSpawn[j].InsideBossAttack = true;
				enemiesToSpawn[j].InsideBoss = true;
				enemiesToSpawn[j].WavePath = null;
			}

			for(int k = 0; k < enemiesToSpawn.Count; k ++)
			{
				EnemySpawn enemySpawn = enemiesToSpawn[k];
				enemySpawn.IsForcedSpawn = false;
				enemySpawn.StartBehavior = EENEMY_BEHAVIOR.GROW;

				// Each spawned enemy is recorded in BehaviorsData.NextEnemies.
				BehaviorsData.NextEnemies.Add(EnemyManager.Instance.SpawnEnemy(enemySpawn));
			}
		}

		// Runs on both branches: the eye starts at the press point, and the ball lands 2 to 3
		// units below the boss at the press x, with z = y.
		_eyePositions.Add(new Vector3(_touchPosition.x, _touchPosition.y, transform.position.z - 1.0f));
		float yRandom = Random.Range(2.0f, 3.0f);
		_ballPositions.Add(new Vector3(_touchPosition.x, transform.position.y - yRandom, transform.position.y - yRandom));
		// CaptureEyes consumes the entries just queued, so this order must be kept.
		CaptureEyes();

		EnemyManager.Instance.PlayerSmashed(this);
	}

	/// <summary>
	/// Pauses the animator and disables the body renderer, the shadow renderer and the collider,
	/// without deactivating the object, so Unhide can restore everything.
	/// </summary>
	protected virtual void Hide()
	{
		_animator.Pause();
		gameObject.GetComponent<Renderer>().enabled = false;
		shadow.gameObject.GetComponent<Renderer>().enabled = false;
		gameObject.GetComponent<PolygonCollider2D>().enabled = false;
	}

	protected virtual void Unhide()
	{
		gameObject.GetComponent<Renderer>().enabled = true;
		shadow.gameObject.GetComponent<Renderer>().enabled = true;
		gameObject.GetComponent<PolygonCollider2D>().enabled = true;
	}

	/// <summary>
	/// Every splat waits the same 0.25 s, so the earliest one finishes first, and removing index 0
	/// from both lists matches the splat and the coroutine that created it.
	/// </summary>
	protected IEnumerator DeleteSplat()
	{
		yield return new WaitForSeconds (0.25f);

		Transform splatClone = _splatObjects[0];
		splatClone.gameObject.SetActive(false);
		_splatObjects.RemoveAt(0);
		_splatsPool.Add(splatClone);

		_deleteSplats.RemoveAt(0);
	}

	/// <summary>
	/// Restarting a suspended iterator resumes it after its wait, so each splat is removed at once.
	/// The copy is needed because each run removes an entry from _deleteSplats.
	/// </summary>
	protected void DeleteAllSplats()
	{
		List<IEnumerator> deleteSplatsCopy = new List<IEnumerator>(_deleteSplats);

		for(int i = 0; i < deleteSplatsCopy.Count; i ++)
		{
			var couritineClone = deleteSplatsCopy[i];

			StopCoroutine(couritineClone);
			StartCoroutine(couritineClone);
		}
	}

	/// <summary>
	/// Returns the head ball position and drops the heads of both queues; an empty queue throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public override Vector3 BallTargetPosition()
	{
		Vector3 position = _ballPositions[0];

		_eyePositions.RemoveAt(0);
		_ballPositions.RemoveAt(0);

		return position;
	}

	public virtual void ContinueComplete()
	{
	}

	public virtual void JumpSky()
	{
	}

	public virtual bool HasDropEnemies()
	{
		return false;
	}

	public virtual int SetMiniJumps()
	{
		return 0;
	}

	public override void CaptureEyes()
	{
		// The eye count works out to min(AttackPower, OriginalLife) and is based on OriginalLife,
		// not RealLife. With OriginalLife 1000000 and AttackPower 2, two eyes are pulled.
		RemainingLives = OriginalLife - GameManager.Instance.AttackPower;

		if(RemainingLives < 0)
		{
			RemainingLives = 0;
		}

		int count = OriginalLife - RemainingLives;
		for(int i = 0; i < count; i ++)
		{
			GameObject eye = (GameObject)PoolManager.Instance.PullObject(EPOOL_TYPE.ENEMY_EYE);
			eye.transform.position = _eyePositions[0];

			var pos = Vector3.one;
			var delay = 0.0f;
			var time = 0.15f;

			// Eyes 0 to 3 form a small cluster around the head ball position: centre, lower-left,
			// lower-right and below, with slight z offsets for layering.
			switch(i)
			{
			case 0:
				pos = new Vector3(_ballPositions[0].x, _ballPositions[0].y, _ballPositions[0].z);
				break;
			case 1:
				pos = new Vector3(_ballPositions[0].x - 0.7f, _ballPositions[0].y - 0.6f, _ballPositions[0].z + 0.02f);
				break;
			case 2:
				pos = new Vector3(_ballPositions[0].x + 0.7f, _ballPositions[0].y - 0.6f, _ballPositions[0].z + 0.02f);
				break;
			case 3:
				pos = new Vector3(_ballPositions[0].x, _ballPositions[0].y - 1.0f, _ballPositions[0].z + 0.01f);
				break;
			}

			iTween.MoveTo(
				eye.gameObject, 
				iTween.Hash(
					"position", pos,
					"delay", delay,
					"time", time,
					"easetype", iTween.EaseType.linear));

			GameObject eyeShadow = (GameObject)PoolManager.Instance.PullObject(EPOOL_TYPE.SHADOW);
			// Shadows start at zero scale and grow to EYE_SHADOW_SIZE over the same 0.15 s as the
			// eye move.
			eyeShadow.transform.localScale = Vector3.zero;
			eyeShadow.transform.position = pos + GameAssets.EYE_SHADOW_DISPLACMENT;

			iTween.ScaleTo(
				eyeShadow.gameObject,
				iTween.Hash(
					"x", GameAssets.EYE_SHADOW_SIZE.x,
					"y", GameAssets.EYE_SHADOW_SIZE.y,
					"time", time,
					"easetype", iTween.EaseType.linear));

			CapturedEyes.Add(eye);
			CapturedEyeShadows.Add(eyeShadow);
		}

		SmashedEnemyData smashedEnemy = new SmashedEnemyData()
		{
			Enemy = this,
			EyePosition = BallTargetPosition(),
			SmashedEnemy = EnemyType
		};

		smashedEnemy.InsideEyes.AddRange(CapturedEyes);
		smashedEnemy.InsideEyeShadows.AddRange(CapturedEyeShadows);

		if(SmashedList == null)
		{
			SmashedList = new List<SmashedEnemyData>();
		}

		SmashedList.Add(smashedEnemy);

		// The record received copies through AddRange, so clearing here only resets the lists for
		// the next capture.
		CapturedEyes.Clear();
		CapturedEyeShadows.Clear();
	}

	public override void DestroyEnemy()
	{
		// The splat container is destroyed together with the boss object.
		Destroy(splatsContainer);
		Destroy(gameObject);
	}

	public virtual void ShowBossMenu()
	{
	}

	public virtual void HideBossMenu()
	{
	}

	private void HandleEventPress(PressData data)
	{
		// Stores the latest press in world space; Smash places splats and eyes from it.
		_touchPosition = data.CurrentWorldPos;
	}

	public override void SpawnEnemies(bool forceNextSpawn)
	{
	}

	protected virtual void SmasherSplat()
	{
	}

	public override void Spawn(Vector3 position, bool forced, EENEMY_BEHAVIOR startBehavior, float startScale)
	{
		if(GameManager.Instance.GameMode == EGAME_MODE.LEVEL && !LevelManager.GetInstance().CurrentLevel.isBossLevel)
		{
			OriginalLife = _NORNAL_LEVELS_LIFE;
		}

		// The waypoint index and life are reset before base.Spawn runs.
		WavePath.NextWaypointIndex = 0;
		CachedTransform.position = position;

		RealLife = OriginalLife;
		_hitPercentage = 100.0f / OriginalLife;

		base.Spawn(position, forced, startBehavior, startScale);
	}

	public void SpawnEnemy(int enemyLife, Vector3 position, EENEMY_BEHAVIOR startBehavior, float startScale)
	{
		// The type is chosen by life: AttackEnemiesType[enemyLife - 1], so enemyLife must lie
		// between 1 and the list count. If the list holds only Wormini's five entries, life 2
		// gives PURPLE.
		EnemySpawn enemySpawn = new EnemySpawn()
		{
			EnemyWave = BehaviorsData.EnemyWave,
			EnemyType = BehaviorsData.AttackEnemiesType[enemyLife - 1],
			IsForcedSpawn = false,
			StartBehavior = startBehavior,
			SpawnPosition = position,
			StartPosition = position,
			StartDelay = 0.0f,
			StartScale = startScale,
			RunDirection = EnemyData.BASE_RUN_DIRECTION,
			Life = enemyLife,
			RunSpeed = BehaviorsData.NextEnemySpeed,
			IsSuccessor = true,
			InsideBossAttack = true,
			InsideBoss = true,
			MinTimeSplashScreen = BehaviorsData.MinTimeSplashScreen,
			MaxTimeSplashScreen = BehaviorsData.MaxTimeSplashScreen,
			ChanceSplashScreen = BehaviorsData.ChanceSplashScreen,
			CheckSplashScreenInterval = BehaviorsData.CheckSplashScreenInterval
		};

		EnemyManager.Instance.SpawnEnemy(enemySpawn);
	}

	public virtual int DropEnemyLife()
	{
		return 1;
	}

	protected void UpdatePosition(Vector2 position)
	{
		// The 2D overload copies y into z for depth sorting.
		CachedTransform.position = new Vector3(position.x, position.y, position.y);
	}

	protected void UpdatePosition(Vector3 position)
	{
		CachedTransform.position = position;
	}

	/// <summary>
	/// Stops any running instance first, so at most one spawn loop is active.
	/// </summary>
	public void SpawnJumpEnemies()
	{
		if(_spawnJumpEnemiesCoroutine != null)
		{
			StopCoroutine(_spawnJumpEnemiesCoroutine);
			_spawnJumpEnemiesCoroutine = null;
		}
		
		_spawnJumpEnemiesCoroutine = SpawnJumpEnemiesCoroutine();
		StartCoroutine(_spawnJumpEnemiesCoroutine);
	}

	/// <summary>
	/// While the game is playing, spawns one enemy through SPAWN_JUMP_ENEMIES every 0.5 s. Once the
	/// behavior's SpawnEnemiesCount reads 0, it reports completion and ends. While not playing, it
	/// waits frame by frame.
	/// </summary>
	public IEnumerator SpawnJumpEnemiesCoroutine()
	{
		while(true)
		{
			while(GameManager.Instance.IsPlaying())
			{
				if((BehaviorsData.Behaviors[EENEMY_BEHAVIOR.SPAWN_JUMP_ENEMIES] as SpawnJumpEnemiesBehavior).SpawnEnemiesCount == 0)
				{
					(BehaviorsData.Behaviors[EENEMY_BEHAVIOR.SPAWN_JUMP_ENEMIES] as SpawnJumpEnemiesBehavior).SpawnEnemiesComplete();
					yield break;
				}

				(BehaviorsData.Behaviors[EENEMY_BEHAVIOR.SPAWN_JUMP_ENEMIES] as SpawnJumpEnemiesBehavior).SpawnEnemy();
				yield return new WaitForSeconds(0.5f);
			}

			yield return null;
		}
	}

	public virtual int JumpEnemyLife()
	{
		return 1;
	}

	public virtual void Appear()
	{
		PlayAnimation(EENEMY_ANIMATIONS.APPEAR);
	}

	public virtual void Disappear()
	{
		PlayAnimation(EENEMY_ANIMATIONS.DISAPPEAR);
	}

	public override void PlayAnimation(EENEMY_ANIMATIONS anim)
	{
		// Clears the previous completion callback so it cannot fire when the new clip finishes.
		_animator.AnimationCompleted = null;

		switch(anim)
		{
			case EENEMY_ANIMATIONS.JUMP_SKY:
			{
				JumpSkyAnimation();
				break;
			}
			case EENEMY_ANIMATIONS.PREPARE_JUMP_SKY:
			{
				PrepareJumpSkyAnimation();
				break;
			}
			case EENEMY_ANIMATIONS.APPEAR:
			{
				AppearAnimation();
				break;
			}
			case EENEMY_ANIMATIONS.DISAPPEAR:
			{
				DisappearAnimation();
				break;
			}
			case EENEMY_ANIMATIONS.PLAY_DEAD:
			{
				DeadAnimation();
				break;
			}
			case EENEMY_ANIMATIONS.REVIVE:
			{
				ReviveAnimation();
				break;
			}
			default:
			{
				base.PlayAnimation(anim);
				break;
			}
		}
	}

	public virtual void InvisibleAppearComplete() 
	{ 
	}

	public virtual void InvisibleDisappearComplete() 
	{ 
	}

	protected virtual void JumpSkyAnimation()
	{ 
	}

	protected virtual void PrepareJumpSkyAnimation()
	{ 
	}

	protected virtual void ReviveAnimation()
	{ 
	}

	protected virtual void VictoryAnimation()
	{ 
	}

	private void AppearAnimation()
	{
		// Needs an INVISIBILITY entry that is an InvisibilityPathBehavior; otherwise the as-cast
		// yields null and reading AppearComplete throws.
		_animator.AnimationCompleted = (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY] as InvisibilityPathBehavior).AppearComplete;
		_animator.Play(_APPEAR_ANIMATION);
	}

	private void DisappearAnimation()
	{
		// Flushes splats at once so none remain over the boss while it disappears.
		DeleteAllSplats();
		_animator.AnimationCompleted = (BehaviorsData.Behaviors[EENEMY_BEHAVIOR.INVISIBILITY] as InvisibilityPathBehavior).DisappearComplete;
		_animator.Play(_DISAPPEAR_ANIMATION);
	}

	private void DeadAnimation()
	{
		DeleteAllSplats();
		_animator.AnimationCompleted = PlayDeadComplete;
		_animator.Play(_PLAY_DEAD_ANIMATION);
	}

	protected virtual void PlayDeadComplete(tk2dSpriteAnimator anim, tk2dSpriteAnimationClip clip)
	{
	}
}
