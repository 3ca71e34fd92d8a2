/*
 * Fades the mesh's material alpha over totalTime seconds, and can start it fully transparent.
 */
using UnityEngine;
using System.Collections;

public class FadeMaterial : MonoBehaviour {
	public float totalTime = 1.5f;
	public bool startTransparent;
	
	private Renderer _renderer;
	private float _originalAlpha;
	
	void Awake() {
		_renderer = GetComponent<MeshRenderer>();
		// The authored alpha is stored before any zeroing, so the fades run between it and 0.
		_originalAlpha = _renderer.material.color.a;
		
		if(startTransparent) {
			Color color = _renderer.material.color;
			color.a = 0.0f;
			_renderer.material.color = color;
		}
	}
	
	/// <summary>
	/// Each pass waits for the frame's end, adds deltaTime and hands time/totalTime to
	/// SystemManager.Linear. The last pass can give a ratio slightly above 1.
	/// </summary>
	private IEnumerator FadeCoroutine(bool fadeIn = true) {
		float time = 0.0f;
		
		Color color = _renderer.material.color;
		
		while(time < totalTime) {
			yield return new WaitForEndOfFrame();
			time+=Time.deltaTime;
			color.a = SystemManager.Linear(fadeIn?_originalAlpha:0,fadeIn?0:_originalAlpha,time/totalTime);
			_renderer.material.color = color;
		}
	}
	
	public void FadeIn() {
		StartCoroutine(FadeCoroutine());
	}
	
	public void FadeOut() {
		StartCoroutine(FadeCoroutine(false));
	}
}
