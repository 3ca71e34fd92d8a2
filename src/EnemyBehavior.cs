/*
 * Base for enemy behaviors. It tracks whether a behavior is active, keeps the enemy's
 * ActiveBehaviors list in step with Start and Stop, and runs optional START and STOP callbacks.
 * The constructor subscribes EnemyStateChanged to the enemy's state event, so subclasses react by
 * overriding it. The other virtual members are defaults that subclasses replace.
 */
using System.Collections.Generic;

/// <summary>
/// EnemyBehavior is the parent class for all its children behaviors. Only one EnemyBehavior instance per EENEMY_BEHAVIOR type can exist.
/// Enemy behaviors have a lifespan and are triggered by certain events.
/// </summary>
public class EnemyBehavior
{
	// Special behavior triggers should be at a certain top and bottom distance away from the hero
	protected const float _SPECIAL_BEHAVIOR_TOP_LIMIT = 7f;
	protected const float _SPECIAL_BEHAVIOR_SIDE_LIMIT = 6f;

	// Shrinking doesn't make the enemy collider disappear so this constant is used to calcule how small the enemy
	// current scale is compared to its original scale
	protected const float _SMASH_MIN_APLHA = .2f;

	// Enemy alpha and tolerance
	protected const float _INVISIBLE_ALPHA = 0f;
	protected const float _VISIBLE_ALPHA = 1f;
	protected const double _ALPHA_TOLERANCE = 0.02f;

	/// <summary>
	/// Distance on x and on y within which a bouncing enemy counts as landed. The z axis is never
	/// compared.
	/// </summary>
	public const double POSITION_TOLERANCE = 0.05f;

	public const float SHADOW_Z_DEPTH_INCREMENT = 60f;

	protected Enemy _enemy;

	/// <summary>
	/// May be null, and each trigger key is looked up before its action runs.
	/// </summary>
	protected Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> _callbacks;

	public EnemyBehavior(Enemy enemy, EENEMY_BEHAVIOR behavior, Dictionary<EENEMY_BEHAVIOR_TRIGGERS, System.Action> callbacks)
	{
		// Subscribes before the fields are set, and the handler stays attached for the life of the
		// enemy.
		enemy.EventEnemyStateChanged += EnemyStateChanged;
		BehaviorType = behavior;
		_enemy = enemy;
		_callbacks = callbacks;
	}

	public EENEMY_BEHAVIOR BehaviorType { get; private set; }

	public bool IsActive { get; private set; }

	public virtual void Start()
	{
		IsActive = true;
		// Each Start adds this instance to the list once, and Stop removes it.
		_enemy.BehaviorsData.ActiveBehaviors.Add(this);

		if ((_callbacks != null) && _callbacks.ContainsKey(EENEMY_BEHAVIOR_TRIGGERS.START))
		{
			_callbacks[EENEMY_BEHAVIOR_TRIGGERS.START]();
		}
	}

	public virtual void Stop()
	{
		// Escatological trampoline timers can attempt to Stop enemy behaviors more than once
		if (!IsActive)
			return;

		IsActive = false;
		_enemy.BehaviorsData.ActiveBehaviors.Remove(this);

		// Try to handle stop callback for behaviors that were stop by smash
		if ((_callbacks != null) && _callbacks.ContainsKey(EENEMY_BEHAVIOR_TRIGGERS.STOP) &&
			(_enemy.CurrentState.StateType != EENEMY_STATE.SMASHED))
		{
			// The STOP callback runs only when the enemy is not smashed and no active TARGET_HERO
			// behavior exists. Stops that happen while the enemy targets the hero therefore stay
			// silent.
			if (!_enemy.BehaviorsData.Behaviors.ContainsKey(EENEMY_BEHAVIOR.TARGET_HERO) ||
				(_enemy.BehaviorsData.Behaviors[EENEMY_BEHAVIOR.TARGET_HERO].IsActive == false))
			{
				_callbacks[EENEMY_BEHAVIOR_TRIGGERS.STOP]();
			}
		}
	}

	public virtual void Update(float deltaTime)
	{
	}

	public virtual void Reset()
	{
		// Clears only the flag. The instance stays in ActiveBehaviors, and no callback runs.
		IsActive = false;
	}

	public virtual void EnemyStateChanged(EENEMY_STATE oldState, EENEMY_STATE currentState)
	{
	}

	public virtual bool CheckBehavior(Waypoint currentWaypoint)
	{
		// Returns false by default, so a behavior is never triggered by a waypoint unless a
		// subclass overrides this.
		return false;
	}

    public virtual bool IsSmashPossible()
    {
        return true;
    }

    public virtual bool IsEvolvingPossible()
    {
        return true;
    }
}
