/*
 * The GameManager of the LEVEL scene. It has PoolManager load the level prefab, keeps the level's
 * state (LevelState) and runs the level to its end:
 *   StartGame: reset, START, the level's reset, PREPLAY, then COUNTDOWN (the UI counts down and
 *   calls Play) or, when a storyboard prevents the countdown, INITIALIZING; then PLAYING. While
 *   playing, the Level spawns its waves. When its enemies are all gone it calls GameOver (score
 *   below the first star), then LevelSucceeded: SUCCESS if every mission is met, else MISSION_FAIL,
 *   where a bought Continue plays on (PLAYING) and NotContinue ends in GAME_OVER. A caught hero
 *   (HERO_CAUGHT) is saved (COUNTDOWN, PLAYING) or not (GAME_OVER); a smashed animal is GAME_OVER.
 *   The stars are those of the level's star scores that the final score reaches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LevelManager : GameManager
{
	public static event Action<ELEVEL_STATE, ELEVEL_STATE> EventNewLevelState;
	public static event Action EventContinueLevel;
	public static event Action EventSmashTime;

	// Set by the debug options: the next LEVEL scene plays this level.
	public static Level TestLevel { get; set; }

	public Level CurrentLevel { get; set; }

	public LevelState CurrentState { get; private set; }

	public int TotalEnemies { get; set; }
	public int EnemiesLeft { get; set; }
	public int ExtraEnemies { get; set; }
	public int ContinuesUsed { get; private set; }
	public bool IsBossSlowMotion { get; set; }
	public List<BossEnemy> ExtraBosses { get; private set; }

	// Enemies that escaped or reached the hero; a Continue sends them again.
	public List<MissedEnemy> MissedEnemies { get; private set; }
	public List<MissedEnemy> ContinueEnemies { get; private set; }
	// Escaped enemies per EENEMY_TYPE, shown by the continue menu.
	public int[] ContinueInfo { get; private set; }

	public int StarUnlocked
	{
		get
		{
			int stars = 0;
			for (int i = 0; i < CurrentLevel.StarScores.Length; i++)
			{
				stars += CurrentScore >= CurrentLevel.StarScores[i] ? 1 : 0;
			}
			return stars;
		}
	}

	#region MONOBEHAVIOUR
	private void OnEnable()
	{
		base.OnEnable();

		EnemyManager.EventDeactivatedElement += EnemyDeactivated;
	}

	private void OnDisable()
	{
		base.OnDisable();

		EnemyManager.EventDeactivatedElement -= EnemyDeactivated;
	}

	private void Awake()
	{
		base.Awake();

		//Setting game mode
		GameMode = EGAME_MODE.LEVEL;

		CurrentState = new LevelState(this);
		ExtraBosses = new List<BossEnemy>();
		MissedEnemies = new List<MissedEnemy>();
		ContinueEnemies = new List<MissedEnemy>();
		ContinueInfo = new int[Enum.GetValues(typeof(EENEMY_TYPE)).Length];
	}

	void Start()
	{
		Loader.Instance.AddCoroutine(PoolManager.Instance.LoadLevel(TestLevel));
		TestLevel = null;
	}

	void Update()
	{
		if (!IsPlaying()) return;

		GameplayTimer += Time.deltaTime;

		base.Update();

		// The level steps its wave stack once the first waves are out.
		if (CurrentLevel.WasFirstWaveActivated)
		{
			CurrentLevel.UpdateLevel();
		}
	}
	#endregion

	public static LevelManager GetInstance()
	{
		return GameManager.Instance as LevelManager;
	}

	public override void ResetData()
	{
		base.ResetData();

		EnemyComboLength = CurrentLevel.comboSlots;
		EnemiesLeft = TotalEnemies;
		ExtraEnemies = 0;
		ContinuesUsed = 0;
		IsBossSlowMotion = false;
		ExtraBosses.Clear();
		MissedEnemies.Clear();
		ContinueEnemies.Clear();
	}

	#region STATES MANAGEMENT
	public override bool IsStarting()
	{
		return CurrentState.StateType == ELEVEL_STATE.START;
	}

	public override bool IsPlaying()
	{
		return CurrentState.StateType == ELEVEL_STATE.PLAYING;
	}

	public override bool IsPaused()
	{
		return CurrentState.StateType == ELEVEL_STATE.PAUSE;
	}

	public override bool IsHeroCaught()
	{
		return CurrentState.StateType == ELEVEL_STATE.HERO_CAUGHT;
	}

	public override bool IsGameOver()
	{
		return CurrentState.StateType == ELEVEL_STATE.GAME_OVER;
	}

	public override void StartGame()
	{
		ResetData();

		CurrentState.ChangeState(ELEVEL_STATE.START);
		// The level eases its missions once they restarted on START.
		CurrentLevel.ResetData();
		CurrentState.ChangeState(ELEVEL_STATE.PREPLAY);

		if (PreventStartCountdown)
		{
			CurrentState.ChangeState(ELEVEL_STATE.INITIALIZING);
			PlayNoCountdown();
		}
		else
		{
			Countdown();
		}
	}

	public override void Restart()
	{
		CurrentState.ChangeState(ELEVEL_STATE.START);
	}

	public override void Play()
	{
		base.Play();

		CurrentState.ChangeState(ELEVEL_STATE.PLAYING);
	}

	public override void PlayNoCountdown()
	{
		base.PlayNoCountdown();

		CurrentState.ChangeState(ELEVEL_STATE.PLAYING);
	}

	public override void Pause()
	{
		CurrentState.ChangeState(ELEVEL_STATE.PAUSE);
	}

	public override void Countdown()
	{
		CurrentState.ChangeState(ELEVEL_STATE.COUNTDOWN);
	}

	public override void HeroCaught()
	{
		CurrentState.ChangeState(ELEVEL_STATE.HERO_CAUGHT);
	}

	public override void HeroSaved(bool incrementCost)
	{
		base.HeroSaved(incrementCost);

		// The hero breaks free with its power, then play resumes after a countdown.
		if (EventSmashTime != null)
		{
			EventSmashTime();
		}

		CurrentState.ChangeState(ELEVEL_STATE.COUNTDOWN);
	}

	public override void HeroNotSaved()
	{
		CurrentState.ChangeState(ELEVEL_STATE.GAME_OVER);
	}

	public override void PlayerSmashedAnimal(Animal animal)
	{
		base.PlayerSmashedAnimal(animal);

		if (PreventAnimalGameOver) return;

		CurrentState.ChangeState(ELEVEL_STATE.GAME_OVER);
	}

	public override void ResumeWaveStack(bool showCountdown)
	{
		CurrentLevel.ResumeWaveStack();

		base.ResumeWaveStack(showCountdown);
	}

	public void GameOver()
	{
		CurrentState.ChangeState(ELEVEL_STATE.GAME_OVER);
	}

	// The level is clear; it is won if every mission is met.
	public void LevelSucceeded()
	{
		if (!IsPlaying()) return;

		bool missionFailed = false;
		for (int i = 0; i < CurrentLevel.Missions.Count; i++)
		{
			CurrentLevel.Missions[i].LevelClear();
			missionFailed |= CurrentLevel.Missions[i].IsFailed;
		}

		if (missionFailed)
		{
			MissionFailed();
		}
		else
		{
			CurrentState.ChangeState(ELEVEL_STATE.SUCCESS);
		}
	}

	public void MissionFailed()
	{
		if (!IsPlaying()) return;

		for (int i = 0; i < CurrentLevel.Missions.Count; i++)
		{
			CurrentLevel.Missions[i].SetContinueInfo();
		}
		CurrentLevel.ContinueInfo();

		CurrentState.ChangeState(ELEVEL_STATE.MISSION_FAIL);
	}

	public void Continue()
	{
		ContinuesUsed++;

		if (EventContinueLevel != null)
		{
			EventContinueLevel();
		}

		CurrentState.ChangeState(ELEVEL_STATE.PLAYING);
	}

	public void NotContinue()
	{
		CurrentState.ChangeState(ELEVEL_STATE.GAME_OVER);
	}

	public void StateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
	{
		//Setting time scale
		Time.timeScale = (newState == ELEVEL_STATE.PLAYING) ? TimeScale : 1;

		//Sending new game state status
		if (EventNewLevelState != null)
		{
			EventNewLevelState(previousState, newState);
		}

		if (newState == ELEVEL_STATE.SUCCESS || newState == ELEVEL_STATE.GAME_OVER)
		{
			AddAbilitiesBonus();
		}
	}
	#endregion

	// Enemies on the field first (a smashed one by what it turns into), then the level's enemy
	// types; a reset combo takes them in order, a following combo at random.
	public override List<EENEMY_TYPE> SetComboEnemies(bool wasComboReset, Enemy smashedEnemy)
	{
		List<EENEMY_TYPE> availableEnemies = new List<EENEMY_TYPE>();
		for (int i = 0; i < ActiveEnemies.Count; i++)
		{
			Enemy enemy = ActiveEnemies[i];
			if (!enemy.HasEnteredField || !enemy.CanAppearInCombo()) continue;

			if (enemy == smashedEnemy)
			{
				if (EnemyData.DEVOLUTION_ENEMY_TYPES[enemy.EnemyType].Count > 0)
					availableEnemies.Add(EnemyData.DEVOLUTION_ENEMY_TYPES[enemy.EnemyType][0]);
			}
			else if (enemy.CurrentState.StateType != EENEMY_STATE.SMASHED)
			{
				availableEnemies.Add(enemy.EnemyType);
			}
		}

		List<EENEMY_TYPE> comboEnemies = new List<EENEMY_TYPE>();
		for (int i = 0; i < EnemyComboLength; i++)
		{
			if (availableEnemies.Count == 0)
			{
				availableEnemies.AddRange(PoolManager.Instance.LoadEnemies);
			}

			int enemyIndex = wasComboReset ? 0 : UnityEngine.Random.Range(0, availableEnemies.Count);
			comboEnemies.Add(availableEnemies[enemyIndex]);
			availableEnemies.RemoveAt(enemyIndex);
		}

		return comboEnemies;
	}

	private void EnemyDeactivated(EWAVE_ELEMENT_TYPE elementType, UnityEngine.Object element)
	{
		Enemy enemy = (Enemy)element;
		if (enemy.MissedEnemy)
		{
			MissedEnemies.Add(new MissedEnemy { enemyType = enemy.EnemyType, splitChance = enemy.BehaviorsData.EnemySplitChance });
		}
	}
}
