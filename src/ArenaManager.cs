/*
 * Runs the arena game mode: a countdown timer that ends the round, state transitions held in an
 * ArenaState object, and the choice of enemy types that make up the combo. While playing, Update
 * advances GameplayTimer, lowers TimeOutTimer, raises EventUpdatedTimer each time the whole-second
 * ceiling drops, and calls Timeout when time reaches zero. Each transition method replaces
 * CurrentState with whatever ChangeState returns. StateChanged, given the new state, sets the time
 * scale and raises EventNewArenaState with the old and new state. ResetData needs CurrentArena
 * set, since it reads its combo slots and resets it. SetComboEnemies fills the combo from enemies
 * on the field, then upcoming waves, then random repeats.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ArenaManager : GameManager
{
	/// <summary>
	/// Carries the previous and the new state; the previous one is NONE when no state exists yet.
	/// </summary>
	public static event Action<EARENA_STATE, EARENA_STATE> EventNewArenaState;
	/// <summary>
	/// Carries the whole seconds left (a ceiling, not a rounded value) and the kind of timer event.
	/// </summary>
	public static event Action<int, EARENA_TIMER_EVENT> EventUpdatedTimer;

	public Arena CurrentArena { get; set; }

	public ArenaState CurrentState { get; protected set; }

	/// <summary>
	/// Seconds added to TimeOutTimer by each SmashedGoldenBouncini call.
	/// </summary>
	public const int TIME_EXTENSION = 10;
	public const int TIME_PENALTY = 5;

	public float TimeOutTimer { get; private set; }

	public bool PreventTimerUpdate { get; set; }

	/// <summary>
	/// The last whole-second value broadcast; Update compares the current ceiling against it so
	/// each second is announced only once.
	/// </summary>
	private int _lastTimeOutTimerSent;
	private const int _ARENA_DURATION = 60;
	/// <summary>
	/// Cap applied after a time extension, e.g. 95 + 10 = 105 is cut to 99.
	/// </summary>
	private const int _MAX_ARENA_TIMER = 99;
	/// <summary>
	/// At or below this many seconds the music's FinalSecs parameter follows the countdown.
	/// </summary>
	private const int _LAST_SECONDS_SOUND_EFFECT = 6;

	#region MONOBEHAVIOUR
	private void OnEnable()
	{
		base.OnEnable();
	}

	private void OnDisable()
	{
		base.OnDisable();
	}

	private void Awake()
	{
		base.Awake();

		//Setting game mode
		GameMode = EGAME_MODE.ARENA;
	}

	void Start()
	{
		Loader.Instance.AddCoroutine(PoolManager.Instance.LoadArena());
	}

	// Update is called once per frame
	void Update()
	{
		// Until StartGame creates a state, the manager does nothing per frame.
		if (CurrentState == null) return;

		if (IsPlaying())
		{
			if (!PreventTimerUpdate)
			{
				// Time only advances while positive, so GameplayTimer stops counting once the
				// round has run out.
				if (TimeOutTimer > 0)
				{
					GameplayTimer += Time.deltaTime;
					TimeOutTimer -= Time.deltaTime;
				}
			}

			// Spawns the last-seconds golden bouncini once the timer falls below the arena's
			// threshold; the arena's SpawnedFinalGoldenBouncini flag is tested here, so a later
			// frame does not call the spawn again once it reports true.
			if(TimeOutTimer < Arena.GOLDEN_BOUNCINI_FINAL_SECONDS_SPAWN && !CurrentArena.SpawnedFinalGoldenBouncini)
			{
				CurrentArena.SpawnGoldenBouncini(EGOLDEN_BOUNCINI_BONUS_TYPE.LAST_5_SECONDS);
			}

			// An overshoot below zero raises a TIME_OUT event with the ceiling of the negative
			// value (e.g. -0.02 gives 0) and clamps the timer to zero.
			if (TimeOutTimer < 0)
			{
				_lastTimeOutTimerSent = Mathf.CeilToInt(TimeOutTimer);
				if (EventUpdatedTimer != null)
				{
					EventUpdatedTimer(_lastTimeOutTimerSent, EARENA_TIMER_EVENT.TIME_OUT);
				}

				TimeOutTimer = 0;
			}

			// Example: with 6 last sent, at 5.01 the ceiling is still 6; once the timer reaches
			// 5.0 or less the ceiling is 5, so one ONE_SECOND_REDUCTION event with 5 is raised
			// and, as 5 is at most 6, FinalSecs is set to 5.
			int ceil = Mathf.CeilToInt(TimeOutTimer);
			if (ceil < _lastTimeOutTimerSent)
			{
				_lastTimeOutTimerSent = ceil;

				if (ceil <= _LAST_SECONDS_SOUND_EFFECT)
				{
					SmashTime_SoundManager.GetInstance().SetSoundParameter("FinalSecs", _lastTimeOutTimerSent, ESOUND_TYPE.MUSIC);
				}

				if (EventUpdatedTimer != null)
				{
					EventUpdatedTimer(_lastTimeOutTimerSent, EARENA_TIMER_EVENT.ONE_SECOND_REDUCTION);
				}
			}

			// Returning after Timeout skips base.Update and the arena update on the final frame.
			if (TimeOutTimer <= 0)
			{
				Timeout();
				return;
			}

			base.Update();

			CurrentArena.UpdateArena();
		}
	}
	#endregion MONOBEHAVIOUR

	public static ArenaManager GetInstance()
	{
		return (ArenaManager)GameManager.Instance;
	}

	public override void ResetData()
	{
		base.ResetData();

		// SetComboEnemies uses EnemyComboLength as the number of slots to fill.
		EnemyComboLength = CurrentArena.comboSlots;

		TimeOutTimer = _ARENA_DURATION;
		PreventTimerUpdate = false;
		// Broadcasting the full 60 seconds at once lets listeners show it before any second has
		// elapsed.
		_lastTimeOutTimerSent = Mathf.CeilToInt(TimeOutTimer);
		if (EventUpdatedTimer != null)
		{
			EventUpdatedTimer(_lastTimeOutTimerSent, EARENA_TIMER_EVENT.ONE_SECOND_REDUCTION);
		}

		CurrentArena.ResetData();
	}

	#region STATES MANAGEMENT
	public override bool IsStarting()
	{
		return CurrentState != null && CurrentState.StateType == EARENA_STATE.START;
	}

	public override bool IsPlaying()
	{
		return CurrentState != null && CurrentState.StateType == EARENA_STATE.PLAYING;
	}

	public override bool IsPaused()
	{
		return CurrentState != null && CurrentState.StateType == EARENA_STATE.PAUSE;
	}

	public override bool IsHeroCaught()
	{
		return CurrentState != null && CurrentState.StateType == EARENA_STATE.HERO_CAUGHT;
	}

	public override bool IsGameOver()
	{
		return CurrentState != null && CurrentState.StateType == EARENA_STATE.GAME_OVER;
	}

	public override void StartGame()
	{
		// The first state is built here and then replaced by whatever its Start returns; every
		// other transition calls ChangeState on CurrentState, so StartGame must run first.
		CurrentState = new StartArenaState();
		CurrentState = CurrentState.Start();
		base.StartGame();
	}

	public override void Restart()
	{
		CurrentState = CurrentState.ChangeState(EARENA_STATE.START);
	}

	public override void Play()
	{
		base.Play();

		CurrentState = CurrentState.ChangeState(EARENA_STATE.PLAYING);
	}

	public override void Pause()
	{
		CurrentState = CurrentState.ChangeState(EARENA_STATE.PAUSE);
	}

	public override void Countdown()
	{
		CurrentState = CurrentState.ChangeState(EARENA_STATE.COUNTDOWN);
	}

	public override void PlayNoCountdown()
	{
		base.PlayNoCountdown();

		CurrentState = CurrentState.ChangeState(EARENA_STATE.PLAYING);
	}

	public override void HeroNotSaved()
	{
		CurrentState = CurrentState.ChangeState(EARENA_STATE.GAME_OVER);
	}

	public override void PlayerSmashedAnimal(Animal animal)
	{
		base.PlayerSmashedAnimal(animal);

		// The base handler always runs; the round ends only when PreventAnimalGameOver is false.
		if (PreventAnimalGameOver) return;

		CurrentState = CurrentState.ChangeState(EARENA_STATE.GAME_OVER);
	}

	public void Timeout()
	{
		CurrentState = CurrentState.ChangeState(EARENA_STATE.GAME_OVER);
	}

	public void StateChanged(EARENA_STATE newState)
	{
		//Setting time scale
		Time.timeScale = (newState == EARENA_STATE.PLAYING) ? TimeScale: 1;

		//Sending new game state status
		if (EventNewArenaState != null)
		{
			// Reports whatever CurrentState holds when this runs as the previous state, or NONE if
			// there is none.
			EventNewArenaState((CurrentState == null) ? EARENA_STATE.NONE : CurrentState.StateType, newState);
		}
		
		if(newState == EARENA_STATE.GAME_OVER)
		{
			// The abilities bonus is added on every entry to GAME_OVER, whether by timeout, a
			// smashed animal or a hero not saved.
			AddAbilitiesBonus();
		}
	}

	public override void HeroCaught()
	{
		CurrentState = CurrentState.ChangeState(EARENA_STATE.HERO_CAUGHT);
	}

	public override void HeroSaved(bool incrementCost)
	{
		base.HeroSaved(incrementCost);

		CurrentState = CurrentState.ChangeState(EARENA_STATE.COUNTDOWN);
	}

	public void SmashedGoldenBouncini()
	{
		// Rounded values before and after the extension tell whether the timer climbed back over
		// the final-seconds threshold; e.g. 3.4 rounds to 3, becomes 13.4 which rounds to 13, so
		// FinalSecs is set to 13. This check runs before the cap below.
		int previousTimeOutTimer = Mathf.RoundToInt(TimeOutTimer);
		TimeOutTimer += TIME_EXTENSION;
		int newTimeOutTimer = Mathf.RoundToInt(TimeOutTimer);

		if (previousTimeOutTimer < _LAST_SECONDS_SOUND_EFFECT && newTimeOutTimer >= _LAST_SECONDS_SOUND_EFFECT)
		{
			SmashTime_SoundManager.GetInstance().SetSoundParameter("FinalSecs", newTimeOutTimer, ESOUND_TYPE.MUSIC);
		}

		if(TimeOutTimer > _MAX_ARENA_TIMER)
		{
			TimeOutTimer = _MAX_ARENA_TIMER;
		}

		if (EventUpdatedTimer != null)
		{
			// The value sent is the ceiling after the cap, tagged as TIME_EXTENSION.
			_lastTimeOutTimerSent = Mathf.CeilToInt(TimeOutTimer);
			EventUpdatedTimer(_lastTimeOutTimerSent, EARENA_TIMER_EVENT.TIME_EXTENSION);
		}
	}
	#endregion STATES MANAGEMENT

	public override void SetEnemyCombo(bool wasComboReset, bool resetHUD, Enemy smashedEnemy = null)
	{
		base.SetEnemyCombo(wasComboReset, resetHUD, smashedEnemy);

		// Every fifth completed combo (5, 10, 15...) spawns a streak golden bouncini; a count of
		// zero is excluded.
		if (_nCombosDone > 0 && _nCombosDone % 5 == 0)
		{
			CurrentArena.SpawnGoldenBouncini(EGOLDEN_BOUNCINI_BONUS_TYPE.STREAK_5_COMBOS);
		}
	}
	
	public override List<EENEMY_TYPE> SetComboEnemies(bool wasComboReset, Enemy smashedEnemy)
	{
		int numSlots = EnemyComboLength;
		List<EENEMY_TYPE> enemiesReadyForCombo = new List<EENEMY_TYPE>();
		List<EENEMY_TYPE> availableEnemies = new List<EENEMY_TYPE>();
		List<EENEMY_TYPE> activeEnemies = new List<EENEMY_TYPE>();
		List<EENEMY_TYPE> finalEnemies = new List<EENEMY_TYPE>();
		List<EENEMY_TYPE> enemiesResult = new List<EENEMY_TYPE>();
		int remainingBossLifes = 0;
		bool isAnyBossAlive = false;

		for (int i = 0; i < ActiveEnemies.Count; i++)
		{
			// Enemies with an active jump attack on the hero are left out of the combo.
			if (ActiveEnemies[i].BehaviorsData.Behaviors.ContainsKey(EENEMY_BEHAVIOR.JUMP_ATTACK_HERO) && ActiveEnemies[i].BehaviorsData.Behaviors[EENEMY_BEHAVIOR.JUMP_ATTACK_HERO].IsActive == true) continue;

			// Dead bosses and smashed non-bosses are skipped; a live boss records its life, and
			// with several live bosses the last one checked wins.
			if (EnemyData.FAMILY_TYPE[ActiveEnemies[i].EnemyType] == EENEMY_FAMILY_TYPE.BOSS)
			{
				if (((BossEnemy)ActiveEnemies[i]).IsDead)
				{
					continue;
				}

				isAnyBossAlive = true;
				remainingBossLifes = ActiveEnemies[i].RealLife;
			}
			else if(ActiveEnemies[i].CurrentState.StateType == EENEMY_STATE.SMASHED)
			{
				continue;
			}

			if(ActiveEnemies[i].CanAppearInCombo() == false)
			{
				continue;
			}

			// The enemy just smashed is replaced by what it turns into: a boss with more than 1
			// life stays itself, a boss on its last life adds five copies of its first devolution
			// type, and a regular enemy adds its first devolution type if it has any.
			if (ActiveEnemies[i] == smashedEnemy)
			{
				if (EnemyData.FAMILY_TYPE[ActiveEnemies[i].EnemyType] == EENEMY_FAMILY_TYPE.BOSS)
				{
					if (((BossEnemy)ActiveEnemies[i]).IsDead != true)
					{
						if (ActiveEnemies[i].RealLife > 1)
						{
							enemiesReadyForCombo.Add(ActiveEnemies[i].EnemyType);
						}
						else
						{
							for (int j = 1; j <= 5; j++)
							{
								enemiesReadyForCombo.Add(EnemyData.DEVOLUTION_ENEMY_TYPES[ActiveEnemies[i].EnemyType][0]);
							}
						}
					}
				}
				else
				{
					if (EnemyData.DEVOLUTION_ENEMY_TYPES[ActiveEnemies[i].EnemyType].Count > 0)
						enemiesReadyForCombo.Add(EnemyData.DEVOLUTION_ENEMY_TYPES[ActiveEnemies[i].EnemyType][0]);
				}
			}
			else if (ActiveEnemies[i].HasEnteredField)
			{
				enemiesReadyForCombo.Add(ActiveEnemies[i].EnemyType);
			}
			else
			{
				activeEnemies.Add(ActiveEnemies[i].EnemyType);
			}
		}

		availableEnemies.AddRange(enemiesReadyForCombo);

		//Enemy combo is not completed
		if (availableEnemies.Count < numSlots)
		{
			// Tops up from the not-yet-entered enemies in list order until the slots are full or
			// they run out.
			while (availableEnemies.Count < numSlots && activeEnemies.Count > 0)
			{
				availableEnemies.Add(activeEnemies[0]);
				activeEnemies.RemoveAt(0);
			}
		}

		//Remaining available slots.
		//Not all active enemies are being shown. We need to combo up or fill the remaining slots with the current wave enemies or the ones that are about to spawn if more enemies are necessary
		if (availableEnemies.Count < numSlots)
		{

			bool preventRandom = false;

			//Scanning current wave
			int waveIndex = CurrentArena.LastGroupWaveIndex;
			// Walks the current group from LastGroupWaveIndex, adding every enemy of each enemy
			// wave until the slots fill or the waves end; filling them sets preventRandom so no
			// repeats are added. A boss found here clears isAnyBossAlive and takes its full life
			// from EnemyData.LIFE.
			if(waveIndex < CurrentArena.CurrentGroupWaves.Count)
			{
				Wave wave = CurrentArena.CurrentGroupWaves[waveIndex];
				while (wave != null)
				{
					if (wave.elementType == EWAVE_ELEMENT_TYPE.ENEMY)
					{
						for(int i = 0; i < wave.elementTypes.Count; i++)
						{
							if (EnemyData.FAMILY_TYPE[(EENEMY_TYPE)wave.elementTypes[i]] == EENEMY_FAMILY_TYPE.BOSS)
							{
								isAnyBossAlive = false;
								remainingBossLifes = EnemyData.LIFE[(EENEMY_TYPE)wave.elementTypes[i]];
							}

							availableEnemies.Add((EENEMY_TYPE)wave.elementTypes[i]);
						}
					}

					if (availableEnemies.Count < numSlots)
					{
						waveIndex++;
						if (waveIndex < CurrentArena.CurrentGroupWaves.Count)
						{
							wave = CurrentArena.CurrentGroupWaves[waveIndex];
						}
						else
						{
							break;
						}
					}
					else
					{
						preventRandom = true;
						break;
					}
				}
			}

			//Scanning caches waves
			if(availableEnemies.Count < numSlots && CurrentArena.NextCachedGroupWaves != null)
			{
				waveIndex = 0;
				if (waveIndex < CurrentArena.NextCachedGroupWaves.Count)
				{
					Wave wave = CurrentArena.NextCachedGroupWaves[waveIndex];
					while (wave != null)
					{
						if (wave.elementType == EWAVE_ELEMENT_TYPE.ENEMY)
						{
							for(int i = 0; i < wave.elementTypes.Count; i++)
							{
								if (EnemyData.FAMILY_TYPE[(EENEMY_TYPE)wave.elementTypes[i]] == EENEMY_FAMILY_TYPE.BOSS)
								{
									isAnyBossAlive = false;
									remainingBossLifes = EnemyData.LIFE[(EENEMY_TYPE)wave.elementTypes[i]];
								}

								availableEnemies.Add((EENEMY_TYPE)wave.elementTypes[i]);
							}
						}

						if (availableEnemies.Count < numSlots)
						{
							waveIndex++;
							if (waveIndex < CurrentArena.NextCachedGroupWaves.Count)
							{
								wave = CurrentArena.NextCachedGroupWaves[waveIndex];
							}
							else
							{
								break;
							}
						}
						else
						{
							preventRandom = true;
							break;
						}
					}
				}
			}

			//Filling the combo with the enemies that we have found in waves and going to appear
			//We only do this when we didn't found enough of them. Otherwise, we let other steps to take care of this
			if (availableEnemies.Count > 0 && preventRandom == false)
			{
				//Boss treatment
				for (int i = 0; i < availableEnemies.Count; i++)
				{
					// The first boss in the list pads the combo until full: copies of itself while
					// more than 2 lives remain, then its first devolution type. Example: 4 slots,
					// list [BOSS], 3 lives: adds BOSS (lives drop to 2), then the devolution type
					// twice.
					if (EnemyData.FAMILY_TYPE[availableEnemies[i]] != EENEMY_FAMILY_TYPE.BOSS)
					{
						continue;
					}

					while (availableEnemies.Count < numSlots)
					{
						if (remainingBossLifes > 2)
						{
							availableEnemies.Add(availableEnemies[i]);
							remainingBossLifes--;
						}
						else
						{
							availableEnemies.Add(EnemyData.DEVOLUTION_ENEMY_TYPES[availableEnemies[i]][0]);
						}
					}
				}

				// Any slots still empty get random repeats of entries already in the list.
				while (availableEnemies.Count < numSlots)
				{
					availableEnemies.Add(availableEnemies[UnityEngine.Random.Range(0, availableEnemies.Count)]);
				}
			}
		}

		// Takes up to EnemyComboLength entries without repeats; after a combo reset they come from
		// the front in order, otherwise at random.
		for (int i = 1; i <= EnemyComboLength; i++)
		{
			if (availableEnemies.Count == 0) break;

			int enemyIndex = (wasComboReset == true) ? 0 : UnityEngine.Random.Range(0, availableEnemies.Count);

			finalEnemies.Add(availableEnemies[enemyIndex]);
			availableEnemies.RemoveAt(enemyIndex);
		}
		

		for (int i = 0; i < finalEnemies.Count; i++)
		{
			// Non-boss entries, or every entry when a boss is alive on the field, are inserted at
			// the front, reversing their order; otherwise bosses are appended at the end.
			if (EnemyData.FAMILY_TYPE[finalEnemies[i]] != EENEMY_FAMILY_TYPE.BOSS || isAnyBossAlive)
			{
				enemiesResult.Insert(0, finalEnemies[i]);
			}
			else
			{
				enemiesResult.Add(finalEnemies[i]);
			}
		}

		//Something went wrong!! Fail Safe
		if (enemiesResult.Count == 0 || enemiesResult.Count < EnemyComboLength || (enemiesResult.Count <= EnemyComboLength && EnemyComboLength < 4))
		{
			string traceback = "TF" + Time.frameCount + "A SCE:" + enemiesResult.Count + "," + EnemyComboLength + ";" + availableEnemies.Count + "," + enemiesReadyForCombo.Count + "," + activeEnemies.Count + ";" + CurrentArena.GetArenaDebug() + ":" + ActiveEnemies.Count + ":" + GameplayTimer + "," + _nCombosDone + ",," + ((ForceEnemyCombo == true) ? "T" : "F") + "," + ((PreventSetEnemyCombo == true) ? "T" : "F") ;
			Dictionary < string, string> eventData = new Dictionary<string, string> () { { "a_traceback", traceback } };
			AnalyticsPlugin.Instance.RegisterEvent("tracebacks", eventData);

			enemiesResult = new List<EENEMY_TYPE> () {EENEMY_TYPE.PURPLE, EENEMY_TYPE.PURPLE, EENEMY_TYPE.PURPLE, EENEMY_TYPE.PURPLE};
		}

		return enemiesResult;
	}
}
