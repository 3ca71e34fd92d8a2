/*
 * Configures BossEnemy as the Wormini boss: Awake sets the shadow, the attack-enemy speed range,
 * the boss-level hole points and the attack-enemy types. Static factories create a hidden template
 * from Resources, active clones of it, and a menu copy. ShowBossMenu and HideBossMenu move that
 * menu copy in and out of view and switch its sprite layers. Spawn and CheckBehaviors are
 * overridden to do nothing.
 */
using System.Collections.Generic;
using UnityEngine; 
 
public class Wormini : BossEnemy
{
	private const float _WORMINI_SHADOW_SIZE = 1.5f;
	private const float _ATTACK_ENEMIES_SPEED_MINIMUM = 7.0f;
	private const float _ATTACK_ENEMIES_SPEED_MAXIMUM = 12.0f;
	private const string _INTRO_LEVEL = "18";

	/// <summary>
	/// Filled only on boss levels, with four corners at ±5 and the origin.
	/// </summary>
	private List<Vector3> _holePositions;

	private readonly Vector3 _BOSS_CONTINUE_MENU_POSITION = new Vector3(100.0f, -2.5f, -5.15f);
	private readonly Vector3 _BOSS_CONTINUE_MENU_SCALE = new Vector3(0.8f, 0.8f, 1.0f);

	/// <summary>
	/// base.Awake runs first to build the splat pool, and the type is set after it.
	/// </summary>
	private void Awake()
	{
		base.Awake();
		EnemyType = EENEMY_TYPE.WORMINI;

		ShadowSize = _WORMINI_SHADOW_SIZE;
		shadow.transform.localScale = new Vector3(ShadowSize, ShadowSize, 1.0f);

		BehaviorsData.HasMovementSound = false;

		AttackEnemiesMinSpeed = _ATTACK_ENEMIES_SPEED_MINIMUM;
		AttackEnemiesMaxSpeed = _ATTACK_ENEMIES_SPEED_MAXIMUM;

		_holePositions = new List<Vector3>();
		if(LevelManager.GetInstance().CurrentLevel.isBossLevel)
		{
			_holePositions.Add(new Vector3(-5.0f, 5.0f));
			_holePositions.Add(new Vector3(5.0f, 5.0f));
			_holePositions.Add(new Vector3(0.0f, 0.0f));
			_holePositions.Add(new Vector3(-5.0f, -5.0f));
			_holePositions.Add(new Vector3(5.0f, -5.0f));
		}

		// The order matters: SpawnEnemy picks index life - 1, so life 1 is BOUNCINI and life 5 is
		// RED.
		BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.BOUNCINI);
		BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.PURPLE);
		BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.BLUE);
		BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.GREEN);
		BehaviorsData.AttackEnemiesType.Add(EENEMY_TYPE.RED);
	}

	#region Static Methods	
	/// <summary>
	/// Loads the prefab and marks the copy as a non-clone template parked at (20, 15), so it
	/// neither subscribes to events nor updates.
	/// </summary>
	public static Wormini CreateNewInstance()
	{
		GameObject dataObject = Resources.Load("RuntimePrefabs/Enemies/WorminiEnemy", typeof(GameObject)) as GameObject;
	    GameObject dataClone = Instantiate(dataObject) as GameObject;

		Wormini wormini = dataClone.GetComponent<Wormini>();
		wormini.transform.position = new Vector2(20, 15);
		wormini.IsClone = false;

		return wormini;
	}

    /// <summary>
    /// Creates and registers the template on first use, then returns an active copy flagged as a
    /// clone.
    /// </summary>
    public static Wormini GetNewInstance()
    {
		Wormini wormini = PoolManager.Instance.EnemyPrefabsList.ContainsKey(EENEMY_TYPE.WORMINI) ? Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.WORMINI]) as Wormini : null;

		if(wormini == null)
		{
			PoolManager.Instance.EnemyPrefabsList.Add(EENEMY_TYPE.WORMINI, CreateNewInstance());
			wormini = Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.WORMINI]) as Wormini;
		}

		wormini.IsClone = true;
		wormini.gameObject.SetActive(true);

		return wormini;
    }

    /// <summary>
    /// Needs the template already registered; otherwise the dictionary indexer throws
    /// KeyNotFoundException.
    /// </summary>
    public static Wormini CreateMenuBoss()
    {
		Wormini wormini = Instantiate(PoolManager.Instance.EnemyPrefabsList[EENEMY_TYPE.WORMINI]) as Wormini;
		wormini.IsClone = false;
		wormini.name = "Menu Wormini";

		return wormini;
	}
	#endregion

	public override void PopulatePool()
	{
		// The boss pool is always filled; the attack-enemy pools are filled only on boss levels.
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.WORMINI, PoolManager.BOSS_POOL_CAPACITY);

		if(!LevelManager.GetInstance().CurrentLevel.isBossLevel)
		{
			return;
		}

		//Boss attack enemies
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.PURPLE, PoolManager.ENEMY_DEFAULT_POOL_CAPACITY);
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.BLUE, PoolManager.ENEMY_DEFAULT_POOL_CAPACITY);
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.GREEN, 1);
		PoolManager.Instance.PopulateEnemyPool(EENEMY_TYPE.RED, 1);
	}

	/// <summary>
	/// Neither branch adds anything, so Wormini's behavior set is not changed by this call.
	/// </summary>
	protected override void AddBehavior(EENEMY_BEHAVIOR newBehavior)
	{
		if(BehaviorsData.Behaviors.ContainsKey(newBehavior))
		{
			return;
		}
	}

	protected override void CheckBehaviors()
	{
		return;
	}

	/// <summary>
	/// Replaces BossEnemy.Spawn with a no-op, so its life and waypoint setup never runs for
	/// Wormini.
	/// </summary>
	public override void Spawn(Vector3 position, bool forced, EENEMY_BEHAVIOR startBehavior, float startScale)
	{
		return;
	}
	
	public override void Smash()
	{
		base.Smash();
	}

	protected override void SmasherSplat()
	{
		// Picks a random touch point within shadow width on x and 1.5 to 2.5 above the centre on
		// y; with the boss at x = 0, x falls in [-1.5, 1.5].
		float xPos = transform.position.x;
		float yPos = transform.position.y;

		_touchPosition.x = Random.Range(xPos - _WORMINI_SHADOW_SIZE, xPos + _WORMINI_SHADOW_SIZE);
		_touchPosition.y = Random.Range(yPos + _WORMINI_SHADOW_SIZE, yPos + 2.5f);
	}

	protected override void IdleAnimation()
	{
		// Idle shows the shadow and plays the walk clip.
		shadow.SetActive(true);
		_animator.Play(_WALK_ANIMATION);
		CurrentAnimation = _WALK_ANIMATION;
	}

	public override void ShowBossMenu()
	{
		BossMission bossMission = LevelManager.GetInstance().CurrentLevel.Missions.Find(mission => mission.MissionType == EMISSION_TYPE.BOSS) as BossMission;

		if(bossMission == null)
		{
			return;
		}

		// All boss behaviors are stopped before the boss is parked at the menu pool position.
		foreach(EENEMY_BEHAVIOR behavior in BehaviorsData.Behaviors.Keys)
		{
			BehaviorsData.Behaviors[behavior].Stop();
		}

		CachedTransform.position = _BOSS_MENU_POOL_POSITION;

		BossEnemy menuBoss = bossMission.MenuBoss;
		menuBoss.transform.position = _BOSS_CONTINUE_MENU_POSITION;
		menuBoss.transform.localScale = _BOSS_CONTINUE_MENU_SCALE;
		
		tk2dSprite[] sprites = menuBoss.GetComponentsInChildren<tk2dSprite>();
		// The menu copy's root and every child sprite move to the UI layer; HideBossMenu resets
		// only the sprites to Default.
		menuBoss.gameObject.layer = LayerMask.NameToLayer("UI");
		for(int i = 0 ; i < sprites.Length; i++)
		{
			sprites[i].gameObject.layer = LayerMask.NameToLayer("UI");
		}
		
		menuBoss.PlayAnimation(EENEMY_ANIMATIONS.WALK);
	}

	/// <summary>
	/// Runs for clones on LevelManager.EventContinueLevel; it parks the menu copy at the pool
	/// position with unit scale.
	/// </summary>
	public override void HideBossMenu()
	{
		BossMission bossMission = LevelManager.GetInstance().CurrentLevel.Missions.Find(mission => mission.MissionType == EMISSION_TYPE.BOSS) as BossMission;

		if(bossMission == null)
		{
			return;
		}

		BossEnemy menuBoss = bossMission.MenuBoss;
		menuBoss.transform.position = _BOSS_MENU_POOL_POSITION;
		menuBoss.transform.localScale = _BOSS_POOL_SCALE;

		tk2dSprite[] sprites = menuBoss.GetComponentsInChildren<tk2dSprite>();
		for(int i = 0 ; i < sprites.Length; i++)
		{
			sprites[i].gameObject.layer = LayerMask.NameToLayer("Default");
		}
	}
}
