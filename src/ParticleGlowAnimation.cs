/*
 * Plays named clips on this object's Animation after a delay, and keeps child EnergyGlow fades in
 * step with the sprite's alpha. Init caches the child glows, the Animation and the sprite once; it
 * runs from OnEnable and lazily from Sprite. GlowsFadeOut dims the sprite to half alpha and fades
 * every glow over the clip's length. GlowsFadeInCompleted restores full alpha and pops the scale
 * from 0 to 1. The latest coroutine is kept in _coroutine so that OnDisable can stop it and reset
 * the scale.
 */
using System.Collections;
using UnityEngine;

public class ParticleGlowAnimation : MonoBehaviour {
	// Constants
	public const string REFILL_ANIMATION = "EnergyRefill";
	public const string WASTE_ANIMATION = "EnergyWaste";
	public const float DELAY_TIME = 0.2f;

	// Properties
	private EnergyGlow[] _glows;
	private IEnumerator _coroutine;
	private Animation _animation;
	/// <summary>
	/// Returns null when the object has no tk2dSprite, because Init then leaves _sprite null; the
	/// fade methods check for that.
	/// </summary>
	public tk2dSprite Sprite {
		get {
			if (_sprite == null) {
				Init();
			}
			return _sprite;
		}
	}
	private tk2dSprite _sprite;

	// Init Properties
	private bool _init;

	private void OnEnable() {
		Init();
	}

	private void OnDisable() {
		if (_coroutine == null) {
			return;
		}
		StopCoroutine(_coroutine);
		_coroutine = null;
		transform.localScale = Vector3.one;
	}

	// INTERFACE ---------------------------------------
	public void PlayAnimation(string animation, float delay) {
		_coroutine = AnimationCoroutine(animation, delay);
		StartCoroutine(_coroutine);
	}

	public void GlowsFadeIn(AnimationClip clip) {
		for (int i = 0; i < _glows.Length; ++i) {
			_glows[i].FadeIn(clip.length);
		}
	}

	public void GlowsFadeOut(AnimationClip clip) {
		if (Sprite != null) {
			var color = Sprite.color;
			color.a = 0.5f;
			Sprite.color = color;
		}

		for (int i = 0; i < _glows.Length; ++i) {
			_glows[i].FadeOut(clip.length);
		}
	}

	public void GlowsFadeInCompleted() {
		if (Sprite != null) {
			var color = Sprite.color;
			color.a = 1.0f;
			Sprite.color = color;
		}

		_coroutine = ScaleCoroutine();
		StartCoroutine(_coroutine);
	}

	// PRIVATE -----------------------------------------
	private void Init() {
		// Only init once
		if (_init) {
			return;
		}

		// Passing true includes inactive children, so glows hidden at enable time still fade.
		_glows = GetComponentsInChildren<EnergyGlow>(true);
		_animation = GetComponent<Animation>();
		_sprite = GetComponent<tk2dSprite>();
		_init = true;
	}

	#region Animation Coroutines 
	IEnumerator AnimationCoroutine(string animation, float delay) {
		yield return new WaitForSeconds(delay);
		_animation.Play(animation);
	}
	
	IEnumerator ScaleCoroutine() {
		Transform cacheTransform = transform;
		Vector3 startScale = Vector3.zero;
		Vector3 goalScale = Vector3.one;
		Vector3 scale = startScale;
		float time = 0;
		float totalTime = 0.3f;
		// z stays at 1 while x and y grow from 0.
		scale.z = 1.0f;
		cacheTransform.localScale = scale;

		while (time < totalTime) {
			yield return null;
			time += Time.deltaTime;
			// y copies x so the pop stays uniform; EaseOutBack is given time / 0.3.
			scale.x = SystemManager.EaseOutBack(startScale.x, goalScale.x, time / totalTime);
			scale.y = scale.x;
			cacheTransform.localScale = scale;
		}

		// Snaps to exactly 1 in case the last frame left the scale off target.
		scale.x = goalScale.x;
		scale.y = goalScale.y;
		cacheTransform.localScale = scale;
		_coroutine = null;
	}
	#endregion
}
