/*
 * An animal crossing the field with a wave; the player must not smash it. A tap smashes it (SMASHED
 * state), and AnimalManager reports that to the game, which ends unless a storyboard prevents it.
 * Like an enemy it keeps a state (CurrentState) and behaviours (BehaviorsData): it walks its wave's
 * path (WALK_PATH), and each time it stands idle on a waypoint it first does what that waypoint asks
 * of it (STOP, UPDATE_SPEED, LEAVE_PATH); without a path, or off it, it walks straight on (WALK).
 * Animals live in PoolManager's pools, two kinds per world: the background's animalType1 and 2.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Animal : MonoBehaviour
{
	private const string _WALK_ANIMATION = "Walk";
	private const string _SMASH_ANIMATION = "Smash";

	// The collider that the field's edges test.
	public Collider2D body;

	private tk2dSpriteAnimator _animator;
	private tk2dUIItem _uiItem;

	public Transform CachedTransform { get; private set; }
	public AnimalBehaviorsData BehaviorsData { get; private set; }
	public AnimalState CurrentState { get; private set; }
	public WavePath WavePath { get; set; }
	public EANIMAL_TYPE AnimalType { get; set; }
	public EANIMAL_COLOR AnimalColor { get; set; }
	public bool HasEnteredField { get; private set; }
	public bool IsAbductionTarget { get; set; }

	#region MonoBehaviour
	private void Awake()
	{
		CachedTransform = transform;
		_animator = GetComponentInChildren<tk2dSpriteAnimator>();
		_uiItem = GetComponentInChildren<tk2dUIItem>();
		BehaviorsData = new AnimalBehaviorsData(this);
		CurrentState = new StartAnimalState(this);
	}

	private void OnEnable()
	{
		_uiItem.OnDown += Pressed;
	}

	private void OnDisable()
	{
		_uiItem.OnDown -= Pressed;
	}

	private void Update()
	{
		if (!GameManager.Instance.IsPlaying()) return;

		float deltaTime = Time.deltaTime;
		CurrentState.Update(deltaTime);
		for (int i = 0; i < BehaviorsData.BehaviorsList.Count; i++)
		{
			BehaviorsData.BehaviorsList[i].Update(deltaTime);
		}

		if (CurrentState.StateType == EANIMAL_STATE.IDLE) CheckBehaviors();
	}
	#endregion

	public static Animal GetNewInstance(int animalType)
	{
		LevelBackground background = PoolManager.Instance.Background;
		Animal animal = (Animal)Instantiate(animalType == 1 ? background.animalType1 : background.animalType2);
		animal.gameObject.SetActive(true);
		return animal;
	}

	public void ResetData()
	{
		BehaviorsData.ResetData();
		CurrentState = new StartAnimalState(this);
		WavePath = null;
		HasEnteredField = false;
		IsAbductionTarget = false;
	}

	public void Spawn(Wave wave, EANIMAL_BEHAVIOR startBehavior, Vector3 position)
	{
		AddBehavior(new AnimalWalkBehavior(this, Callbacks(false)));
		AddBehavior(new AnimalWalkPathBehavior(this, Callbacks(true)));
		AddBehavior(new AnimalStopBehavior(this, Callbacks(true)));
		AddBehavior(new AnimalUpdateSpeedBehavior(this, Callbacks(true)));
		AddBehavior(new AnimalLeavePathBehavior(this, Callbacks(true)));

		BehaviorsData.AnimalWave = wave;
		BehaviorsData.StartBehavior = startBehavior;
		CachedTransform.position = position;
		_animator.Play(_WALK_ANIMATION);

		CurrentState = new StartAnimalState(this);
		CurrentState.Start();
	}

	public void EnteredField()
	{
		HasEnteredField = true;
	}

	public void Smash()
	{
		// Nothing moves it any more.
		BehaviorsData.ResetData();
		_animator.Play(_SMASH_ANIMATION);

		AnimalManager.Instance.PlayerSmashed(this);
	}

	private void Pressed()
	{
		if (!GameManager.Instance.IsPlaying()) return;

		ChangeState(EANIMAL_STATE.SMASHED);
	}

	private void ChangeState(EANIMAL_STATE newState)
	{
		CurrentState = CurrentState.ChangeState(newState);
	}

	// A behaviour that starts moves the animal; one that stops leaves it idle, to choose the next.
	private Dictionary<EANIMAL_BEHAVIOR_TRIGGERS, Action> Callbacks(bool stopsIdle)
	{
		Dictionary<EANIMAL_BEHAVIOR_TRIGGERS, Action> callbacks = new Dictionary<EANIMAL_BEHAVIOR_TRIGGERS, Action>()
		{
			{ EANIMAL_BEHAVIOR_TRIGGERS.START, () => ChangeState(EANIMAL_STATE.MOVE) }
		};
		if (stopsIdle)
		{
			callbacks.Add(EANIMAL_BEHAVIOR_TRIGGERS.STOP, () => ChangeState(EANIMAL_STATE.IDLE));
		}
		return callbacks;
	}

	private void AddBehavior(AnimalBehavior behavior)
	{
		BehaviorsData.Behaviors.Add(behavior.BehaviorType, behavior);
		BehaviorsData.BehaviorsList.Add(behavior);
	}

	private void CheckBehaviors()
	{
		Dictionary<EANIMAL_BEHAVIOR, AnimalBehavior> behaviors = BehaviorsData.Behaviors;
		if (WavePath == null || WavePath.HasLeftPath)
		{
			behaviors[EANIMAL_BEHAVIOR.WALK].Start();
			return;
		}

		Vector3 position = CachedTransform.position;
		if (Mathf.Abs(position.x - WavePath.NextWaypointPosition.x) < AnimalBehavior.POSITION_TOLERANCE &&
			Mathf.Abs(position.y - WavePath.NextWaypointPosition.y) < AnimalBehavior.POSITION_TOLERANCE)
		{
			// The waypoint's behaviours are tried in turn; each is taken off, so the next idle
			// moment goes on with the rest.
			Waypoint waypoint = WavePath.Waypoints[WavePath.NextWaypointIndex];
			List<EANIMAL_BEHAVIOR> waypointBehaviors = BehaviorsData.WaypointBehaviors[WavePath.NextWaypointIndex];
			while (waypointBehaviors.Count > 0)
			{
				EANIMAL_BEHAVIOR behavior = waypointBehaviors[0];
				waypointBehaviors.RemoveAt(0);
				if (behaviors.ContainsKey(behavior) && behaviors[behavior].CheckBehavior(waypoint))
				{
					behaviors[behavior].Start();
					return;
				}
			}
		}

		behaviors[EANIMAL_BEHAVIOR.WALK_PATH].Start();
	}
}
