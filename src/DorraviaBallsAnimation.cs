/*
 * Plays the title emblem's entrance: each enable resets the animator, then slides and rotates the
 * emblem in from the left after a delay, and turns the animator back on when the slide ends. While
 * spawning runs, every 0.1 s it pulls one to three pooled balls. Each ball flies a curved path
 * while growing and goes back to the pool when the path ends. Spawning only starts once
 * PlayerData.MaxLevel is above zero.
 */
using System.Collections;
using UnityEngine;

public class DorraviaBallsAnimation : MonoBehaviour
{
	private const float _ANIMATION_DELAY_TIME = 0.8f;

	private const float _ANIMATION_OFFSET_X = -12f;

	private const float _ANIMATION_OFFSET_Y = 0f;

	private const float _ANIMATION_INIT_ANGLE = -15f;

	private const float _BALLS_SPAWN_TIME = 0.1f;

	private const float _BALLS_ANIMATION_TIME = 1.5f;

	private const float _OFFSET_PATH_RADIUS = 10f;

	private const float _BALLS_ANIMATION_SCALE = 2.5f;

	private const int _UNLOCK_ANIMATION_LEVEL = 0;

	private Animator _animator;

	private IEnumerator _spawnCoroutine;

	private void Awake()
	{
		_animator = GetComponent<Animator>();
	}

	private void OnEnable()
	{
		_animator.enabled = true;
		// Rebind restores the animator's default pose. The animator is switched off two frames
		// later so the tweens alone drive the transform until StartAnimation enables it again.
		_animator.Rebind();
		base.transform.localRotation = Quaternion.identity;
		// MoveFrom jumps to local x -12, then returns to the current position over 0.4 s after the
		// 0.8 s delay.
		iTween.MoveFrom(base.gameObject, iTween.Hash("x", _ANIMATION_OFFSET_X, "y", _ANIMATION_OFFSET_Y, "time", 0.4f, "delay", _ANIMATION_DELAY_TIME, "easetype", iTween.EaseType.easeOutCirc, "oncomplete", "StartAnimation", "islocal", true));
		iTween.RotateFrom(base.gameObject, iTween.Hash("z", _ANIMATION_INIT_ANGLE, "time", 0.8f, "delay", _ANIMATION_DELAY_TIME, "easetype", iTween.EaseType.easeOutCirc, "islocal", true));
		SystemManager.Instance.NextFramesExecution(2, delegate
		{
			_animator.enabled = false;
		});
	}

	private void StartAnimation()
	{
		_animator.enabled = true;
	}

	private void SpawnBalls()
	{
		_spawnCoroutine = SpawnBalls_Coroutine();
		if (PlayerData.MaxLevel > _UNLOCK_ANIMATION_LEVEL)
		{
			StartCoroutine(_spawnCoroutine);
		}
	}

	private IEnumerator SpawnBalls_Coroutine()
	{
		while (true)
		{
			// The upper bound is exclusive, so each round spawns 1 to 3 balls.
			int newBalls = UnityEngine.Random.Range(1, 4);
			for (int i = 0; i < newBalls; i++)
			{
				Object origBall = PoolManager.Instance.PullObject(EPOOL_TYPE.BALL);
				GameObject ball = (origBall as MonoBehaviour).gameObject;
				ball.GetComponent<Ball>().FillRandom();
				SystemManager.SetLayerRecursive(ball.transform, LayerMask.NameToLayer("UI"));
				ball.transform.parent = base.transform;
				ball.transform.localPosition = Vector3.zero;
				// The angle lies between 45° and 135°, so the first point is above the emblem. The
				// second point negates the angle at double radius. For example, 90° gives (0, 10)
				// then (0, -20).
				float randomAngle = UnityEngine.Random.Range(0f, 1f) * Mathf.PI / 2f + Mathf.PI / 4f;
				Vector3 randomPoint = ball.transform.position + new Vector3(Mathf.Cos(randomAngle) * _OFFSET_PATH_RADIUS, Mathf.Sin(randomAngle) * _OFFSET_PATH_RADIUS, -0.03f);
				Vector3 randomPoint2 = ball.transform.position + new Vector3(Mathf.Cos(0f - randomAngle) * _OFFSET_PATH_RADIUS * 2f, Mathf.Sin(0f - randomAngle) * _OFFSET_PATH_RADIUS * 2f, -0.05f);
				Vector3[] path = new Vector3[3]
				{
					ball.transform.position,
					randomPoint,
					randomPoint2
				};
				// The pooled object is passed back so that DestroyBall on this emblem can return
				// it.
				iTween.MoveTo(ball.gameObject, iTween.Hash("path", path, "time", _BALLS_ANIMATION_TIME, "easetype", iTween.EaseType.linear, "oncomplete", "DestroyBall", "oncompleteparams", origBall, "oncompletetarget", base.gameObject));
				iTween.ScaleTo(ball.gameObject, iTween.Hash("x", _BALLS_ANIMATION_SCALE, "y", _BALLS_ANIMATION_SCALE, "time", _BALLS_ANIMATION_TIME, "easetype", iTween.EaseType.easeOutSine));
			}
			yield return new WaitForSeconds(_BALLS_SPAWN_TIME);
		}
	}

	private void DestroyBall(Object pooledBall)
	{
		MonoBehaviour ball = pooledBall as MonoBehaviour;
		// Scale and layer are reset before the push, so a reused ball starts at normal size
		// outside the UI layer.
		ball.transform.localScale = Vector3.one;
		iTween.Stop(ball.gameObject);
		SystemManager.SetLayerRecursive(ball.transform, LayerMask.NameToLayer("Default"));
		PoolManager.Instance.PushObject(EPOOL_TYPE.BALL, pooledBall);
	}

	private void StopSpawn()
	{
		StopCoroutine(_spawnCoroutine);
	}
}
