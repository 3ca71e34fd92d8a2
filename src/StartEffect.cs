/*
 * Plays a scene-opening effect: a background overlay fades out while the main camera's
 * orthographic size eases in, and the shared background's animator plays its start state. The
 * effect runs from Start when no loading is in progress; otherwise it waits for the loader's
 * completion event, which the component listens to only while enabled.
 */
using System.Collections;
using UnityEngine;

public class StartEffect : MonoBehaviour
{
	private const string _EFFECT_STATE = "StartEffect";

	public Renderer background;

	private void Start()
	{
		if (!Loader.Instance.IsLoading)
		{
			AnimationEffect();
		}

		tk2dCameraAnchor[] anchors = GetComponentsInChildren<tk2dCameraAnchor>();
		for (int i = 0; i < anchors.Length; i++)
		{
			anchors[i].AnchorCamera = SystemManager.Instance.uiCamera.ScreenCamera; // This doesn't work on awake! when a prefab is loaded with tk2dCamera prefabs on it
		}
	}

	private void OnEnable()
	{
		Loader.EventLoadingComplete += AnimationEffect;
	}

	private void OnDisable()
	{
		Loader.EventLoadingComplete -= AnimationEffect;
	}

	private void AnimationEffect()
	{
		StartCoroutine(FadeCoroutine());
		StartCoroutine(ZoomCoroutine());

		// The animator state is only played when both the pooled background and its animator
		// exist.
		if (PoolManager.Instance.Background != null && PoolManager.Instance.Background.EffectAnimator != null)
		{
			PoolManager.Instance.Background.EffectAnimator.Play(_EFFECT_STATE);
		}
	}

	#region Private area
	private IEnumerator FadeCoroutine()
	{
		float time = 0.0f;
		float totalTime = 1.6f;
		// Alpha ramps from 1 to 0 over 1.6 seconds, so it is 0.5 at 0.8 seconds, and the overlay
		// is hidden once the loop ends.
		Color color = background.material.color;
		background.gameObject.SetActive(true);

		while (time < totalTime)
		{
			yield return new WaitForEndOfFrame();

			time += Time.deltaTime;
			color.a = SystemManager.Linear(1.0f, 0.0f, time / totalTime);
			background.material.color = color;
		}

		background.gameObject.SetActive(false);
	}

	private IEnumerator ZoomCoroutine()
	{
		float time = 0.0f;
		float totalTime = 2.2f;
		tk2dCameraSettings cam = SystemManager.Instance.mainCamera.CameraSettings;
		// Size jumps to 10.8 at once, then eases to 10.0 over 2.2 seconds, slowing toward the end.
		float start = 10.8f;
		cam.orthographicSize = start;

		while (time < totalTime)
		{
			yield return new WaitForEndOfFrame();

			time += Time.deltaTime;
			cam.orthographicSize = SystemManager.EaseOutQuad(start, 10.0f, time / totalTime);
		}
	}
	#endregion
}
