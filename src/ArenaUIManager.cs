/*
 * Drives the arena menus and HUD from arena state changes. Awake instantiates the arena menu and
 * arena list menu from Resources prefabs; OnEnable subscribes ArenaStateChanged to
 * ArenaManager.EventNewArenaState and OnDisable removes it, so the handler runs only while this
 * component is enabled. ArenaStateChanged switches panels by the new state and uses the previous
 * state to pick between variants.
 */
using UnityEngine;

public class ArenaUIManager : GameUIManager
{
	//Menus
	public ArenaMenu arenaMenu = null;
	public ArenaListMenu arenaListMenu = null;
	public ArenaEndMenu endMenu = null;

	public bool ShowHighscore { get; private set; }

	#region MONOBEHAVIOUR
	private void Awake()
	{
		base.Awake();

		//Loading prefabs
		arenaMenu = Object.Instantiate(Resources.Load<GameObject>("RuntimePrefabs/UI/ArenaMenu")).GetComponent<ArenaMenu>();
		arenaListMenu = Object.Instantiate(Resources.Load<GameObject>("RuntimePrefabs/UI/ArenaListMenu")).GetComponent<ArenaListMenu>();
	}

	private void OnEnable()
	{
		base.OnEnable();

		ArenaManager.EventNewArenaState += ArenaStateChanged;   
	}

	private void OnDisable()
	{
		base.OnDisable();

		ArenaManager.EventNewArenaState -= ArenaStateChanged;
	}
	#endregion

	#region SINGLETON
	public static ArenaUIManager GetInstance()
	{
		return (ArenaUIManager)GameUIManager.Instance;
	}
	#endregion

	#region IGAMEUIMANAGER
	public override void StartGame()
	{
		base.StartGame();

		arenaMenu.gameObject.SetActive(false);
	}

	public override void Restart()
	{
		base.Restart();

		arenaMenu.gameObject.SetActive(true);
	}
	#endregion

	#region EVENTS
	private void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState)
	{
		//Change state
		switch (newState)
		{
			case EARENA_STATE.GAME_OVER:

				heroDanger.gameObject.SetActive(false);

				//Showing final menu
				if (previousState == EARENA_STATE.HERO_CAUGHT)				
				{
					ActivateEndMenu();
				}
				else
				{
					if(ArenaManager.GetInstance().TimeOutTimer > 0)
					{
						SystemManager.Instance.TimeExecution(2f, ActivateEndMenu);
					}
				}

				finger.gameObject.SetActive(false);
				break;

			case EARENA_STATE.HERO_CAUGHT:

				heroDanger.gameObject.SetActive(true);

				MainHUD.Instance.Show();
				hud.MoveDown();
				break;

			case EARENA_STATE.START:

				pauseMenu.gameObject.SetActive(false);

				// On the first start (previous NONE) only the finger is shown; on a restart the
				// game HUD is hidden and the main HUD shown.
				if(previousState == EARENA_STATE.NONE)
				{
					finger.gameObject.SetActive(true);
				}
				else
				{
					hud.Hide();
					MainHUD.Instance.Show();
				}
				break;

			case EARENA_STATE.PAUSE:

				// Pausing during a countdown stops the countdown before showing the pause menu.
				if (previousState == EARENA_STATE.COUNTDOWN)
				{
					StopCountdown();
				}

				pauseMenu.gameObject.SetActive(true);
				break;

			case EARENA_STATE.COUNTDOWN:
				pauseMenu.gameObject.SetActive(false);
				break;

			case EARENA_STATE.PLAYING:
				finger.gameObject.SetActive(true);

				hud.Show();
				hud.MoveUp();
				break;
		}
	}
	#endregion

	#region CONTROLS
	//Activating final menu
	public void ActivateEndMenu()
	{
		endMenu.gameObject.SetActive(true);

		hud.Hide();
		MainHUD.Instance.Show();
	}

	public void ActivateArenaListMenu()
	{
		arenaMenu.gameObject.SetActive(false);
		arenaListMenu.gameObject.SetActive(true);
	}

	public void ActivateArenaMenu()
	{
		arenaListMenu.gameObject.SetActive(false);
		arenaMenu.gameObject.SetActive(true);
	}
	#endregion
}
