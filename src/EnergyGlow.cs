/*
 * Fades a sprite's alpha in or out over a given time through a single tracked coroutine. A new
 * fade stops the running one, and disabling stops it and leaves the sprite fully transparent.
 */
using UnityEngine;
using System.Collections;

public class EnergyGlow : MonoBehaviour
{
	private IEnumerator _coroutine;
	private tk2dSprite _sprite;

	void Awake()
	{
		_sprite = GetComponent<tk2dSprite>();
	}

	void OnDisable()
	{
		if(_coroutine != null)
		{
			StopCoroutine(_coroutine);
			_coroutine = null;
		}

		Color color = _sprite.color;
		color.a = 0;
		_sprite.color = color;
	}

	public void FadeIn(float time)
	{
		if(_coroutine != null)
			StopCoroutine(_coroutine);
		_coroutine = FadeCoroutine(true, time);
		StartCoroutine(_coroutine);
	}

	public void FadeOut(float time)
	{
		if(_coroutine != null)
			StopCoroutine(_coroutine);
		_coroutine = FadeCoroutine(false, time);
		StartCoroutine(_coroutine);
	}

	private IEnumerator FadeCoroutine(bool fadeIn, float totalTime)
	{
		tk2dSprite sprite = (_sprite == null) ? GetComponent<tk2dSprite>() : _sprite;

		Color startColor = sprite.color;
		Color goalColor = startColor;
		Color color = startColor;
		float time = 0;

		// The fade always starts from alpha 0 or 1, whatever the current alpha is.
		startColor.a = fadeIn ? 0 : 1;
		goalColor.a = fadeIn ? 1 : 0;
		sprite.color = color;

		// With totalTime of 0 or less the loop is skipped and the goal alpha is set at once. The
		// last frame's fraction can pass 1, and the goal color after the loop then settles it.
		while(time < totalTime)
		{
			yield return null;
			time += Time.deltaTime;
			color.a = SystemManager.Linear(startColor.a, goalColor.a, time/totalTime);
			sprite.color = color;
		}

		sprite.color = goalColor;
		_coroutine = null;
	}
}
