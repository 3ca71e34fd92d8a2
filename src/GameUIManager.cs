/*
 * Base of the in-game UI managers (LevelUIManager, ArenaUIManager), one of which each game scene
 * holds with its HUD and game camera. It brings in the UI shared by both modes (the CommonGameUI
 * prefab: fingerprint, hero danger, pause menu, mystics effect and clock, countdown), makes the
 * game camera the UI camera, starts the game once the scene has loaded, runs the countdown before
 * play and answers the menus' buttons (restart, resume, back to the map).
 */
using UnityEngine;
using System.Collections;

public class GameUIManager : MonoBehaviour
{
	private const int _COUNTDOWN_SECONDS = 3;
	private const float _FINGER_FADE_TIME = 0.5f;

	public GameHUD hud;
	public tk2dCamera gameCamera;

	public tk2dSprite finger { get; private set; }
	public HeroDanger heroDanger { get; private set; }
	public PauseMenu pauseMenu { get; private set; }
	public MysticsEffect mysticsEffect { get; private set; }
	public MysticsClock mysticsClock { get; private set; }

	public bool FingerPrintEnabled { get; set; }
	public bool PreventPause { get; set; }

	private tk2dTextMesh _countdown;
	private IEnumerator _countdownCoroutine;
	private IEnumerator _fingerCoroutine;

	private static GameUIManager _instance;
	public static GameUIManager Instance
	{
		get
		{
			_instance = _instance == null ? FindObjectOfType(typeof(GameUIManager)) as GameUIManager : _instance;
			return _instance;
		}
	}

	#region MONOBEHAVIOUR
	protected void Awake()
	{
		CommonGameUI commonUI = Instantiate(Resources.Load<CommonGameUI>(ResourceData.GAME_UI_PREFAB));
		commonUI.transform.parent = transform;

		finger = commonUI.finger;
		heroDanger = commonUI.heroDanger;
		pauseMenu = commonUI.pauseMenu;
		mysticsEffect = commonUI.mysticsEffect;
		mysticsClock = commonUI.mysticsClock;
		_countdown = commonUI.countdown;

		heroDanger.gameObject.SetActive(false);
		pauseMenu.gameObject.SetActive(false);
		_countdown.gameObject.SetActive(false);

		FingerPrintEnabled = true;

		SystemManager.Instance.uiCamera = gameCamera;
	}

	protected void OnEnable()
	{
		Loader.EventLoadingComplete += StartGame;
		LevelManager.EventNewLevelState += LevelStateChanged;
		ArenaManager.EventNewArenaState += ArenaStateChanged;
	}

	protected void OnDisable()
	{
		Loader.EventLoadingComplete -= StartGame;
		LevelManager.EventNewLevelState -= LevelStateChanged;
		ArenaManager.EventNewArenaState -= ArenaStateChanged;
	}

	// Leaving the app pauses the game.
	protected void OnApplicationFocus(bool hasFocus)
	{
		if (!hasFocus && !PreventPause && GameManager.Instance.IsPlaying())
		{
			GameManager.Instance.Pause();
		}
	}
	#endregion

	#region IGAMEUIMANAGER
	public virtual void StartGame()
	{
		GameManager.Instance.StartGame();

		hud.SetHud();
		MainHUD.Instance.Hide();
	}

	public virtual void Restart()
	{
		GameManager.Instance.Restart();
	}

	// Sent by the pause menu when it closes with "play".
	public void Resume()
	{
		pauseMenu.gameObject.SetActive(false);

		GameManager.Instance.Countdown();
	}

	public void OpenMap()
	{
		Loader.Instance.LoadMenu();
	}
	#endregion

	#region COUNTDOWN
	private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
	{
		if (newState == ELEVEL_STATE.COUNTDOWN)
		{
			StartCountdown();
		}
	}

	private void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState)
	{
		if (newState == EARENA_STATE.COUNTDOWN)
		{
			StartCountdown();
		}
	}

	private void StartCountdown()
	{
		StopCountdown();

		_countdownCoroutine = CountdownCoroutine();
		StartCoroutine(_countdownCoroutine);
	}

	public void StopCountdown()
	{
		if (_countdownCoroutine != null)
		{
			StopCoroutine(_countdownCoroutine);
			_countdownCoroutine = null;
		}

		_countdown.gameObject.SetActive(false);
	}

	private IEnumerator CountdownCoroutine()
	{
		_countdown.gameObject.SetActive(true);

		for (int i = _COUNTDOWN_SECONDS; i > 0; i--)
		{
			_countdown.text = i.ToString();
			yield return new WaitForSeconds(1f);
		}

		_countdown.gameObject.SetActive(false);
		_countdownCoroutine = null;

		GameManager.Instance.Play();
	}
	#endregion

	#region FINGERPRINT
	// Shows the fingerprint where the background was touched and fades it out.
	public void FingerPressed(tk2dUIItem backgroundItem)
	{
		Vector3 position = gameCamera.ScreenCamera.ScreenToWorldPoint(backgroundItem.Touch.position);
		position.z = finger.transform.position.z;
		finger.transform.position = position;

		if (_fingerCoroutine != null)
		{
			StopCoroutine(_fingerCoroutine);
		}

		_fingerCoroutine = FingerCoroutine();
		StartCoroutine(_fingerCoroutine);
	}

	private IEnumerator FingerCoroutine()
	{
		Color color = finger.color;
		float time = 0f;

		while (time < _FINGER_FADE_TIME)
		{
			color.a = SystemManager.Linear(1f, 0f, time / _FINGER_FADE_TIME);
			finger.color = color;

			yield return null;
			time += Time.deltaTime;
		}

		color.a = 0f;
		finger.color = color;
		_fingerCoroutine = null;
	}
	#endregion
}
