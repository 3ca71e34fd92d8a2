/*
 * The GameUIManager of the LEVEL scene. It shows the menus of a story level as the level state
 * changes: the hero danger ("save me") menu when the hero is caught, the continue menu when a
 * mission failed, the game over menu, the win menu (opened by the hero's victory), the pause menu
 * and, on restart, the level menu to pay for another try.
 */
using UnityEngine;

public class LevelUIManager : GameUIManager
{
	// Time for the hero's end animation before the end menus open.
	private const float _END_MENU_DELAY = 2f;

	//Menus
	public LevelMenu levelMenu = null;
	public WinMenu winMenu = null;
	public GameOverMenu gameOverMenu = null;
	public ContinueMenu continueMenu = null;

	#region MONOBEHAVIOUR
	private void Awake()
	{
		base.Awake();

		//Loading prefabs
		levelMenu = Object.Instantiate(Resources.Load<GameObject>(ResourceData.LEVEL_MENU_PREFAB)).GetComponent<LevelMenu>();
	}

	private void OnEnable()
	{
		base.OnEnable();

		LevelManager.EventNewLevelState += LevelStateChanged;
		AnimalManager.EventAnimalSmashed += AnimalSmashed;
	}

	private void OnDisable()
	{
		base.OnDisable();

		LevelManager.EventNewLevelState -= LevelStateChanged;
		AnimalManager.EventAnimalSmashed -= AnimalSmashed;
	}
	#endregion

	#region SINGLETON
	public static LevelUIManager GetInstance()
	{
		return (LevelUIManager)GameUIManager.Instance;
	}
	#endregion

	#region IGAMEUIMANAGER
	public override void StartGame()
	{
		base.StartGame();

		levelMenu.gameObject.SetActive(false);
	}

	public override void Restart()
	{
		base.Restart();

		winMenu.gameObject.SetActive(false);
		gameOverMenu.gameObject.SetActive(false);
		levelMenu.gameObject.SetActive(true);
	}
	#endregion

	#region EVENTS
	private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
	{
		//Change state
		switch (newState)
		{
			case ELEVEL_STATE.START:

				pauseMenu.gameObject.SetActive(false);
				heroDanger.gameObject.SetActive(false);

				if (previousState == ELEVEL_STATE.INITIALIZING)
				{
					finger.gameObject.SetActive(true);
				}
				else
				{
					hud.Hide();
					MainHUD.Instance.Show();
				}
				break;

			case ELEVEL_STATE.COUNTDOWN:
				pauseMenu.gameObject.SetActive(false);
				break;

			case ELEVEL_STATE.PLAYING:
				finger.gameObject.SetActive(true);

				hud.Show();
				hud.MoveUp();
				break;

			case ELEVEL_STATE.PAUSE:

				if (previousState == ELEVEL_STATE.COUNTDOWN)
				{
					StopCountdown();
				}

				pauseMenu.gameObject.SetActive(true);
				break;

			case ELEVEL_STATE.HERO_CAUGHT:

				heroDanger.gameObject.SetActive(true);

				MainHUD.Instance.Show();
				hud.MoveDown();
				break;

			case ELEVEL_STATE.MISSION_FAIL:

				finger.gameObject.SetActive(false);
				SystemManager.Instance.TimeExecution(_END_MENU_DELAY, () => continueMenu.gameObject.SetActive(true));
				break;

			case ELEVEL_STATE.GAME_OVER:

				heroDanger.gameObject.SetActive(false);
				continueMenu.gameObject.SetActive(false);
				finger.gameObject.SetActive(false);

				//Showing final menu
				if (previousState == ELEVEL_STATE.HERO_CAUGHT)
				{
					ActivateGameOverMenu();
				}
				else
				{
					SystemManager.Instance.TimeExecution(_END_MENU_DELAY, ActivateGameOverMenu);
				}
				break;

			case ELEVEL_STATE.SUCCESS:
				finger.gameObject.SetActive(false);
				break;
		}
	}

	// The game over menu tells a smashed animal apart from a lost level.
	private void AnimalSmashed(Animal animal, EGAME_MODE gameMode)
	{
		if (!LevelManager.GetInstance().PreventAnimalGameOver)
		{
			gameOverMenu.SetSmashedAnimal(animal);
		}
	}
	#endregion

	#region CONTROLS
	// Opened by the hero once its victory animation is over.
	public void ActivateWinMenu()
	{
		ShowResults(winMenu.gameObject);
	}

	public void ActivateGameOverMenu()
	{
		ShowResults(gameOverMenu.gameObject);
	}

	private void ShowResults(GameObject menu)
	{
		menu.SetActive(true);

		hud.Hide();
		MainHUD.Instance.Show();

		LevelManager.GetInstance().CurrentState.ChangeState(ELEVEL_STATE.RESULTS);
	}
	#endregion
}
