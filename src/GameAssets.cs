/*
 * Holds shared scene assets and keeps the hero's floating ball, its shadow, the score multiplier
 * pop-ups and the enemies-eating-hero animation in step with game events. OnEnable hooks static
 * GameManager, LevelManager and ArenaManager events, and OnDisable removes the same handlers.
 * SpawnBall pulls a ball and a shadow from the pool, and a coroutine scales them from zero past
 * full size and back. FloatingBall then loops iTween bob and pulse tweens and tells the hero it
 * can shoot. Level and arena state changes pause or resume those tweens and the animator, while
 * multiplier pop-ups are clamped inside the camera's view.
 */
using UnityEngine;
using System.Collections;
using System;		

public class GameAssets : MonoBehaviour 
{
	public tk2dSpriteAnimator enemiesEatingHero;
	public Transform randomWaveFormations;
	public GameObject shadow;
	public GameObject enemyEye;
	public GameObject animalGhost;
	public WavePositions[] enemyWaveSpawns;
	public GameObject[] thunders;
	public Transform[] eyeStars;
	public Transform[] eyes;
	public EnemySplat enemySplat;
	public EnemyDrop enemyDrop;
	public ScoreMultiplier scoreMultiplier;
	public Ball ball;
	public GameFieldEdge leftEdge;
	public GameFieldEdge rightEdge;
	public readonly Vector3 SCORE_MULTIPLIER_HERO_RESET_OFFSET	= new Vector3(3.5f, 2.5f, 0);

	public static Vector3 BALL_SHADOW_SIZE = new Vector3(0.8f, 0.8f);

	public static Vector3 EYE_SHADOW_SIZE = new Vector3(0.8f, 0.8f);
	public static Vector3 EYE_SHADOW_DISPLACMENT = new Vector3(0, -0.35f, 0.1f);

	public static float 	BALL_SHADOW_Z_DEPTH			= 120;
	private const float 	_BALL_GROW_DURATION			= 0.025f;
	private const float 	_BALL_SHRINK_DURATION		= 0.0125f;
	private const float 	_BALL_SPAWN_DELAY			= 0.0125f;
    private const float     _BALL_Z_DEPTH				= -8f;
	private readonly Vector3 _OVERLAY_GAME_POSITION		= new Vector3(0, -1f, -0.1f);
	private readonly Vector3 _BALL_MAX_SCALE			= new Vector3(1.2f, 1.2f, 1f);

	/// <summary>
	/// Holds the running spawn coroutine so a new SpawnBall can stop it first; otherwise two
	/// coroutines would scale the same ball at once.
	/// </summary>
	private IEnumerator			_ballCoroutine;

	public Ball CurrentBall {get; set;}
	public GameObject CurrentBallShadow {get; set;}
	/// <summary>
	/// A triangular table in which row r holds r+1 eyes, filled in Awake from the flat eyes array,
	/// which needs at least ten entries.
	/// </summary>
	public Transform[,] EyesData {get; private set;}

	/// <summary>
	/// When true, ShowScoreMultiplier returns before pulling anything from the pool.
	/// </summary>
	public bool PreventShowMultiplier {get; set;}

	/// <summary>
	/// The handlers are removed again in OnDisable, so the static events don't keep calling a
	/// disabled component.
	/// </summary>
	private void OnEnable() 
	{
		GameManager.EventSmashedEnemy 							+= ShowScoreMultiplier;
		GameManager.EventHeroSaved 								+= PauseEnemiesEating;
		LevelManager.EventNewLevelState 	+= LevelStateChanged;
		ArenaManager.EventNewArenaState 					+= ArenaStateChanged;
	}
	
	private void OnDisable() 
	{
		GameManager.EventSmashedEnemy 							-= ShowScoreMultiplier;
		GameManager.EventHeroSaved 								-= PauseEnemiesEating;
		LevelManager.EventNewLevelState 	-= LevelStateChanged;
		ArenaManager.EventNewArenaState 					-= ArenaStateChanged;
	}

	private void Awake()
	{
		enemiesEatingHero.gameObject.SetActive(false);

		EyesData = new Transform[4, 4];
		EyesData[0, 0] = eyes[0];
		EyesData[1, 0] = eyes[1];
		EyesData[1, 1] = eyes[2];
		EyesData[2, 0] = eyes[3];
		EyesData[2, 1] = eyes[4];
		EyesData[2, 2] = eyes[5];
		EyesData[3, 0] = eyes[6];
		EyesData[3, 1] = eyes[7];
		EyesData[3, 2] = eyes[8];
		EyesData[3, 3] = eyes[9];
	}

	private void Start()
	{
		// With no SystemManager the edge anchors keep whatever camera they already had.
		if (SystemManager.Instance == null) return;

		leftEdge.GetComponent<tk2dCameraAnchor>().AnchorCamera = SystemManager.Instance.mainCamera.GetComponent<Camera>();
		rightEdge.GetComponent<tk2dCameraAnchor>().AnchorCamera = SystemManager.Instance.mainCamera.GetComponent<Camera>();
	}

	public void ShowScoreMultiplier(Enemy enemy)
	{
		if (PreventShowMultiplier) return;

		// Wider numbers push the pop-up farther from the left edge: a multiplier of 12 has 2
		// digits, giving horizontalOffset 0.5 + 1.6 = 2.1.
		int digits = GameManager.Instance.CurrentScoreMultiplier.ToString().Length;
		tk2dCamera cam 		= SystemManager.Instance.mainCamera;
		int verticalOffset 	= 1;
		float horizontalOffset = 0.5f + (0.8f * digits);
		float heroOffset 	= 2.45f;
		float maxY 			= cam.transform.position.y + cam.CameraSettings.orthographicSize - 2;
		// maxX scales maxY by the screen aspect. With the camera at (0,0), orthographic size 7 and
		// a 1080x1920 screen, maxY = 5 and maxX = 5 / 1920 * 1080 = 2.8125. The right limit is
		// then 0.3625 and the left limit -0.7125.
		float maxX 			= cam.transform.position.x + (maxY / Screen.height * Screen.width);

		// Starts 0.8 above the enemy's Collider2D height, so the enemy needs a Collider2D.
		Vector3 position 	= enemy.transform.position + new Vector3 (0, enemy.GetComponent<Collider2D>().bounds.size.y + 0.8f, 0);

		ScoreMultiplier scoreMultiplier = (ScoreMultiplier)PoolManager.Instance.PullObject(EPOOL_TYPE.SCORE_MULTIPLIER);
		bool isGolden = enemy.EnemyType == EENEMY_TYPE.GOLDEN_BOUNCINI;

		// Clamps against the right, left and top limits in that order; nothing limits how low the
		// pop-up can go.
		position.x = (position.x > (maxX - heroOffset) ? (maxX - heroOffset) : position.x);
		position.x = (position.x < -maxX + horizontalOffset ? -maxX + horizontalOffset : position.x);
		position.y = (position.y > maxY - verticalOffset ? (maxY - verticalOffset) : position.y);
		// Places the pop-up at z -9, one unit off the ball's depth of -8.
		position.z = _BALL_Z_DEPTH - 1f;
		scoreMultiplier.transform.position = position;
		scoreMultiplier.SetScore(GameManager.Instance.CurrentScoreMultiplier, isGolden);
	}

	/// <summary>
	/// Uses the same clamping as ShowScoreMultiplier, but with a smaller right margin (1.25) and a
	/// position chosen by the caller. It calls Reset instead of SetScore.
	/// </summary>
	public void ResetScoreMultiplier(int currentMultiplier, Vector3 position)
	{
		int digits = currentMultiplier.ToString().Length;
		tk2dCamera cam 		= SystemManager.Instance.mainCamera;
		int verticalOffset 	= 1;
		float horizontalOffset = 0.5f + (0.8f * digits);
		float heroOffset 	= 1.25f;
		float maxY 			= cam.transform.position.y + cam.CameraSettings.orthographicSize - 2;
		float maxX 			= cam.transform.position.x + (maxY / Screen.height * Screen.width);
		
		ScoreMultiplier scoreMultiplier = (ScoreMultiplier)PoolManager.Instance.PullObject(EPOOL_TYPE.SCORE_MULTIPLIER);
		
		position.x = (position.x > (maxX - heroOffset) ? (maxX - heroOffset) : position.x);
		position.x = (position.x < -maxX + horizontalOffset ? -maxX + horizontalOffset : position.x);
		position.y = (position.y > maxY - verticalOffset ? (maxY - verticalOffset) : position.y);
		position.z = _BALL_Z_DEPTH - 1f;
		scoreMultiplier.transform.position = position;
		scoreMultiplier.Reset(currentMultiplier);
	}

	public void SpawnBall()
	{
		// The shadow is pulled only once and then reused, while a new ball is pulled on every
		// spawn.
		if (CurrentBallShadow == null) CurrentBallShadow = (GameObject)PoolManager.Instance.PullObject(EPOOL_TYPE.SHADOW);
		CurrentBallShadow.transform.localScale = Vector3.zero;
		CurrentBallShadow.transform.position = new Vector3(GameManager.Instance.Hero.FloatingBallShadowPosition.x, GameManager.Instance.Hero.FloatingBallShadowPosition.y, BALL_SHADOW_Z_DEPTH);
		CurrentBallShadow.SetActive(false);

		CurrentBall = (Ball)PoolManager.Instance.PullObject(EPOOL_TYPE.BALL);
		// Stays true until SpawnBallCoroutine finishes growing the ball.
		CurrentBall.IsActivating = true;
		CurrentBall.transform.localScale = Vector3.zero;
		CurrentBall.transform.position = new Vector3(GameManager.Instance.Hero.FloatingBallPosition.x, GameManager.Instance.Hero.FloatingBallPosition.y, _BALL_Z_DEPTH);
		// Random.Range with int arguments excludes the maximum, so the start angle is 1 to 99
		// degrees.
		CurrentBall.sprite.transform.Rotate (Vector3.forward, UnityEngine.Random.Range (1, 100));

		if (_ballCoroutine != null) 
		{
			StopCoroutine(_ballCoroutine);
			_ballCoroutine = null;
		}

		_ballCoroutine = SpawnBallCoroutine();
		StartCoroutine(_ballCoroutine);
	}

	/// <summary>
	/// Waits 0.0125 s, then grows the ball from zero to 1.2 over 0.025 s while spinning it 100
	/// degrees a frame, then settles it to 1 over 0.0125 s. Lerp clamps t, so at about 60 fps the
	/// growth takes two frames (0.8, then 1.2) and the settle takes one.
	/// </summary>
	private IEnumerator SpawnBallCoroutine()
	{
		yield return new WaitForSeconds(_BALL_SPAWN_DELAY);

		float time = 0;
		Vector3 scale = Vector3.zero;

		// Stops any bob or pulse tween from the previous float so it doesn't fight the manual
		// scaling.
		iTween.Stop(CurrentBall.gameObject);
		iTween.Stop(CurrentBallShadow.gameObject);
		CurrentBallShadow.SetActive(true);

		while (time < _BALL_GROW_DURATION)
		{
			yield return null;

			time += Time.deltaTime;
			scale = Vector3.Lerp (Vector3.zero, _BALL_MAX_SCALE, time / _BALL_GROW_DURATION);
			CurrentBallShadow.transform.localScale = scale;
			CurrentBall.transform.localScale = scale;
			CurrentBall.sprite.transform.Rotate (Vector3.forward, 100);
		}

		time = 0;
		while (time < _BALL_SPAWN_DELAY)
		{
			yield return null;
			
			time += Time.deltaTime;
			scale = Vector3.Lerp(_BALL_MAX_SCALE, Vector3.one, time / _BALL_SPAWN_DELAY);
			CurrentBallShadow.transform.localScale = scale;
			CurrentBall.transform.localScale = scale;
		}

		CurrentBall.IsActivating = false;
		// FloatingBall must run before ShootReady so the ball is resting at the hero's float
		// position when shooting is enabled.
		FloatingBall();
		GameManager.Instance.Hero.ShootReady();
	}

	/// <summary>
	/// Snaps the ball to the hero's float position and loops a 0.2 upward ping-pong bob with a
	/// matching shadow pulse toward 0.8, both over 0.4 s. When the game isn't playing, both tweens
	/// are paused at once and resume on the next PLAYING state.
	/// </summary>
	private void FloatingBall()
	{
		CurrentBall.transform.position = new Vector3(GameManager.Instance.Hero.FloatingBallPosition.x, GameManager.Instance.Hero.FloatingBallPosition.y, _BALL_Z_DEPTH);

		if (CurrentBall != null)
		{
			iTween.MoveBy(CurrentBall.gameObject, 
			              iTween.Hash("y", 0.2f, 
			            "time", 0.4f, 
			            "looptype", iTween.LoopType.pingPong, 
			            "easetype", iTween.EaseType.easeInOutQuad));
		}

		CurrentBallShadow.SetActive(true);

		if (CurrentBallShadow != null)
		{
			iTween.ScaleTo(CurrentBallShadow.gameObject, 
			               iTween.Hash("x", 0.8f, 
			            "y", 0.8f, 
			            "time", 0.4f, 
			            "looptype", iTween.LoopType.pingPong, 
			            "easetype", iTween.EaseType.easeInOutQuad));
		}

		if (GameManager.Instance.IsPlaying()) return;
		
		iTween.Pause(CurrentBall.gameObject);
		iTween.Pause(CurrentBallShadow.gameObject);
	}		
	
	public void HeroChanged()
	{
		// Only the ball goes back to the pool; the shadow is kept for the next SpawnBall.
		if (_ballCoroutine != null)
		{
			StopCoroutine(_ballCoroutine);
			_ballCoroutine = null;
		}

		if (CurrentBall != null) PoolManager.Instance.PushObject(EPOOL_TYPE.BALL, CurrentBall);
		CurrentBall = null;
		
		// A new ball appears only when a Loader exists and isn't loading.
		if (Loader.Instance != null && !Loader.Instance.IsLoading) SpawnBall();
	}

	/// <summary>
	/// START hides the overlay and puts it back on the Default layer at its in-game position.
	/// COUNTDOWN, PAUSE, MISSION_FAIL and GAME_OVER freeze it, and PLAYING resumes both it and the
	/// ball tweens.
	/// </summary>
	private void LevelStateChanged(ELEVEL_STATE previousState, ELEVEL_STATE newState)
	{
		switch (newState)
		{
			case ELEVEL_STATE.START :
				enemiesEatingHero.transform.localPosition = _OVERLAY_GAME_POSITION;
				enemiesEatingHero.gameObject.layer = LayerMask.NameToLayer ("Default");
				enemiesEatingHero.gameObject.SetActive(false);
				
				GameManager.Instance.GameAssets.animalGhost.SetActive(false);
				break;
			
			case ELEVEL_STATE.COUNTDOWN:
			case ELEVEL_STATE.PAUSE:
			case ELEVEL_STATE.MISSION_FAIL:
			case ELEVEL_STATE.GAME_OVER:
				enemiesEatingHero.Pause();
				break;
			
			case ELEVEL_STATE.PLAYING:
				if (CurrentBall != null)
				{
					iTween.Resume(CurrentBall.gameObject);
					iTween.Resume(CurrentBallShadow.gameObject);
				}
				
				enemiesEatingHero.Resume();
				break;
		}
		
		// Runs after the switch, so leaving PLAYING pauses the ball tweens whatever the new state
		// is.
		if (previousState == ELEVEL_STATE.PLAYING && CurrentBall != null)
		{
			iTween.Pause(CurrentBall.gameObject);
			iTween.Pause(CurrentBallShadow.gameObject);
		}
	}
	
	/// <summary>
	/// Mirrors LevelStateChanged for arena states, which have no MISSION_FAIL case.
	/// </summary>
	private void ArenaStateChanged(EARENA_STATE previousState, EARENA_STATE newState)
	{
		switch (newState)
		{
			case EARENA_STATE.START :
				enemiesEatingHero.transform.localPosition = _OVERLAY_GAME_POSITION;
				enemiesEatingHero.gameObject.layer = LayerMask.NameToLayer ("Default");
				enemiesEatingHero.gameObject.SetActive(false);
				
				GameManager.Instance.GameAssets.animalGhost.SetActive(false);
				break;
			
			case EARENA_STATE.COUNTDOWN:
			case EARENA_STATE.PAUSE:
			case EARENA_STATE.GAME_OVER:
				enemiesEatingHero.Pause();
				break;
			
			case EARENA_STATE.PLAYING:
				if (CurrentBall != null)
				{
					iTween.Resume(CurrentBall.gameObject);
					iTween.Resume(CurrentBallShadow.gameObject);
				}
				
				enemiesEatingHero.Resume();
				break;
		}
		
		if (previousState == EARENA_STATE.PLAYING && CurrentBall != null)
		{
			iTween.Pause(CurrentBall.gameObject);
			iTween.Pause(CurrentBallShadow.gameObject);
		}
	}

	/// <summary>
	/// Called when the hero is saved; it freezes the eating animation without hiding it.
	/// </summary>
	private void PauseEnemiesEating()
	{
		enemiesEatingHero.Pause();
	}
}
