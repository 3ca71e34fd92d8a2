/*
 * Spawns short-lived grass, dust and rock particle sprites where the player taps the background,
 * but only after LevelBackground.HitBackground accepts the tap. Each particle kind keeps a pool
 * list of clones of a template Transform, filled in Awake. A hit takes clones from the front of
 * the list, positions and activates them, and hands each one to a coroutine. The coroutine
 * animates the clone, then appends it back to the same list and deactivates it. An empty list gets
 * one more clone, and clones are never destroyed, so each pool's total size never decreases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[AddComponentMenu("Scripts/LevelBackground/GreenFieldBackground")]
public class GreenFieldBackground : LevelBackground {
	public Transform grass;
	/// <summary>
	/// Idle grass clones. A clone is absent from this list while its coroutine runs and is appended
	/// back when the coroutine ends.
	/// </summary>
	private List<Transform> _grass;

	public Transform dust;
	private List<Transform> _dust;

	public Transform rock;
	private List<Transform> _rock;

    /// <summary>
    /// Sprite names for grass blades, picked uniformly per blade with Random.Range(0, Length).
    /// </summary>
    private readonly string[] _GRASS = new string[] {  
		"Grass_1" , 
		"Grass_2" , 
		"Grass_3" 
	};
    private readonly string[] _DUST = new string[] {  
		"Dust" , 
		"Dust2" , 
		"Dust3" 
	};
    private readonly string[] _ROCK = new string[] {  
		"Rock"
	};
	
	/// <summary>
	/// Calls base.Awake first so EffectAnimator is still assigned. It then pre-creates 20 clones of
	/// each kind under the template's parent, at the template's position, so early hits need no
	/// instantiation.
	/// </summary>
	void Awake () {
		base.Awake();
		Transform t;
		
		_grass = new List<Transform>();
		for(int i=0; i < 20; i++){
			t = ((GameObject)Instantiate(grass.gameObject)).transform;
			t.parent = grass.parent;
			t.position = grass.position;
			_grass.Add(t);
		}
		
		_dust = new List<Transform>();
		for(int i=0; i < 20; i++){
			t = ((GameObject)Instantiate(dust.gameObject)).transform;
			t.parent = dust.parent;
			t.position = dust.position;
			_dust.Add(t);
		}
		
		_rock = new List<Transform>();
		for(int i=0; i < 20; i++){
			t = ((GameObject)Instantiate(rock.gameObject)).transform;
			t.parent = rock.parent;
			t.position = rock.position;
			_rock.Add(t);
		}
	}

    protected override void LoadingComplete(){
		GetComponent<Animation>().Play("GreenField StartEffect");
	}

	/// <summary>
	/// Handles a grass-zone tap. Random.Range(6,8) with int arguments excludes the maximum, so 6 or
	/// 7 blades spawn at the tapped world point. Nothing spawns when HitBackground rejects the tap.
	/// </summary>
	private void HitZone1(tk2dUIItem backgroundItem){
        if (HitBackground(backgroundItem)) {
			int n = UnityEngine.Random.Range(6,8);
			Vector3 pos = _camera.ScreenToWorldPoint(backgroundItem.Touch.position);
			// Keeps the template's depth instead of the z derived from the camera.
			pos.z = grass.position.z;
			for(int i=0; i < n; i++){
				// Grows the pool by one clone when every grass clone is in flight.
				if(_grass.Count == 0){
					Transform t = ((GameObject)Instantiate(grass.gameObject)).transform;
					t.parent = grass.parent;
					t.position = grass.position;
					_grass.Add(t);
				}
				Transform trans = _grass[0];
				trans.gameObject.SetActive(true);
				trans.GetComponent<tk2dSprite>().SetSprite(_GRASS[UnityEngine.Random.Range(0, _GRASS.Length)]);
				trans.position = pos;
				// StartCoroutine runs the coroutine up to its first yield at once, so the clone is
				// already offset and scaled before it leaves the list.
				StartCoroutine(GrassCoroutine(trans));
				// Removing after use keeps index 0 pointing at the next idle clone, and the
				// coroutine appends the clone back at the end.
				_grass.RemoveAt(0);
			}
			SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_LEVEL_SMASH_GRASS, ESOUND_TYPE.FX);
		}
	}

	/// <summary>
	/// Handles a dust-zone tap: 3 or 4 dust puffs plus 2 or 3 rocks, all starting at the tapped
	/// point. The integer Range excludes its upper bound.
	/// </summary>
	private void HitZone2(tk2dUIItem backgroundItem){
        if (HitBackground(backgroundItem)) {
			Vector3 pos = _camera.ScreenToWorldPoint(backgroundItem.Touch.position);
			pos.z = dust.position.z;
			
			int n = UnityEngine.Random.Range(3, 5);
			for(int i=0; i < n; i++){
				if(_dust.Count == 0){
					Transform t = ((GameObject)Instantiate(dust.gameObject)).transform;
					t.parent = dust.parent;
					t.position = dust.position;
					_dust.Add(t);
				}
				Transform trans = _dust[0];
				trans.gameObject.SetActive(true);
				trans.GetComponent<tk2dSprite>().SetSprite(_DUST[UnityEngine.Random.Range(0, _DUST.Length)]);
				trans.position = pos;
				StartCoroutine(DustCoroutine(trans));
				_dust.RemoveAt(0);
			}
			
			n = UnityEngine.Random.Range(2, 4);
			for(int i=0; i < n; i++){
				if(_rock.Count == 0){
					Transform t = ((GameObject)Instantiate(rock.gameObject)).transform;
					t.parent = rock.parent;
					t.position = rock.position;
					_rock.Add(t);
				}
				Transform trans = _rock[0];
				trans.gameObject.SetActive(true);
				trans.GetComponent<tk2dSprite>().SetSprite(_ROCK[UnityEngine.Random.Range(0, _ROCK.Length)]);
				trans.position = pos;
				StartCoroutine(RockCoroutine(trans));
				_rock.RemoveAt(0);
			}
			
			SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_LEVEL_SMASH_DIRT, ESOUND_TYPE.FX);
		}

	}
	
	/// <summary>
	/// Animates one grass blade for 0.3 to 0.4 s, then returns it to _grass and deactivates it.
	/// Example: totalTime 0.35 minus 0.25 gives fadeTime 0.1, so alpha stays 1 until 0.1 s and then
	/// falls linearly to 0 over the last 0.25 s.
	/// </summary>
	private IEnumerator GrassCoroutine(Transform trans){
		tk2dSprite sprite = trans.GetComponent<tk2dSprite>();
		
		
		float startVelocity = UnityEngine.Random.Range(2f, 2.5f);
		float endVelocity = UnityEngine.Random.Range(1f, 1.5f);
		float totalTime = UnityEngine.Random.Range(0.3f, 0.4f);
		float time = 0f;
		float fadeTime = totalTime - UnityEngine.Random.Range(0.2f, 0.3f);
		
		Vector3 startSize = new Vector3(UnityEngine.Random.Range(1.5f, 2f),1f, 1f);
		Vector3 endSize = new Vector3(UnityEngine.Random.Range(0.1f, 1f),1f, 1f);
		
		Color startColor = sprite.color;
		Color endColor = startColor;
		
		Vector3 direction = new Vector3(UnityEngine.Random.Range(-1f, 1f),UnityEngine.Random.Range(-1f, 1f),0f);
		float angularSpeed = UnityEngine.Random.Range(-360f, 360f);
		direction = direction.normalized;
		
		startColor.a = 1f;
		endColor.a = 0f;
		// Copying x into y makes the scale uniform.
		startSize.y = startSize.x;
		endSize.y = endSize.x;
		
		sprite.color = startColor;
		// Makes an initial 0.8-unit jump away from the tap point so the blades start spread around
		// it.
		trans.position += direction*0.8f;
		trans.rotation = Quaternion.Euler(0,0,UnityEngine.Random.Range(0f, 360f));
		trans.localScale = startSize;
		
		while(time < totalTime){
			yield return null;
			time += Time.deltaTime;
			
			if(time > fadeTime){
				sprite.color = Color.Lerp(startColor, endColor, (time-fadeTime)/(totalTime-fadeTime));
			}
			
			// Speed eases from startVelocity toward endVelocity. Lerp clamps its factor, so a last
			// frame that overshoots totalTime stays at endVelocity.
			trans.position += direction*Time.deltaTime*Mathf.Lerp(startVelocity, endVelocity, time / totalTime);
			trans.Rotate(0,0,angularSpeed*Time.deltaTime);
			trans.localScale = Vector3.Lerp(startSize, endSize, time/totalTime);
		}
		_grass.Add(trans);
		trans.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Animates one dust puff for 0.4 to 0.5 s. The direction's y is drawn from -1 to 0.2, so puffs
	/// move mostly sideways or downward.
	/// </summary>
	private IEnumerator DustCoroutine(Transform trans){
		tk2dSprite sprite = trans.GetComponent<tk2dSprite>();
		
		float startVelocity = UnityEngine.Random.Range(1.5f, 2f);
		float endVelocity = UnityEngine.Random.Range(0.2f, 0.6f);
		float totalTime = UnityEngine.Random.Range(0.4f, 0.5f);
		float time = 0f;
		
		Vector3 startSize = new Vector3(UnityEngine.Random.Range(1f, 1.2f),1f, 1f);
		Vector3 endSize = new Vector3(UnityEngine.Random.Range(0.4f, 0.6f),1f, 1f);
		
		Color maxColor = sprite.color;
		Color minColor = maxColor;
		Color color = maxColor;
		
		Vector3 direction = new Vector3(UnityEngine.Random.Range(-1f, 1f),UnityEngine.Random.Range(-1f, 0.2f),0f);
		float angularSpeed = UnityEngine.Random.Range(-360f, 360f);
		direction = direction.normalized;
		
		maxColor.a = UnityEngine.Random.Range(0.6f, 1f);
		minColor.a = UnityEngine.Random.Range(0f, 0.2f);
		startSize.y = startSize.x;
		endSize.y = endSize.x;
		
		color = minColor;
		sprite.color = color;
		trans.position += direction*0.8f;
		trans.rotation = Quaternion.Euler(0,0,UnityEngine.Random.Range(0f, 360f));
		trans.localScale = startSize;
		
		while(time < totalTime){
			yield return null;
			time += Time.deltaTime;
			// The progress passed to SystemManager.EaseOutSine is sin(time·π/totalTime). It is 0
			// at the start, 1 at half of totalTime and 0 again at the end.
			color.a = SystemManager.EaseOutSine(minColor.a, maxColor.a, Mathf.Sin(time*Mathf.PI/totalTime));
			sprite.color = color;
			
			trans.position += direction*Time.deltaTime*Mathf.Lerp(startVelocity, endVelocity, time / totalTime);
			trans.Rotate(0,0,angularSpeed*Time.deltaTime);
			trans.localScale = Vector3.Lerp(startSize, endSize, time/totalTime);
		}
		_dust.Add(trans);
		trans.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Throws one rock on a ballistic arc and fades it out over the last third of its 0.5 to 0.7 s
	/// life.
	/// </summary>
	private IEnumerator RockCoroutine(Transform trans){
		Renderer renderer = trans.GetComponent<Renderer>();
		// Hides the rock for up to 0.05 s so that rocks from one tap appear on slightly different
		// frames.
		renderer.enabled = false;
		
		yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.05f));
		
		renderer.enabled = true;
		
		tk2dSprite sprite = trans.GetComponent<tk2dSprite>();
		
		float velocity = UnityEngine.Random.Range(5f, 6f);
		
		Color startColor = sprite.color;
		Color endColor = startColor;
		
		Vector3 size = new Vector3(UnityEngine.Random.Range(0.6f, 1f), 1f, 1f);
		
		Vector3 direction = new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f),UnityEngine.Random.Range(0.8f, 1.2f) ,0f);
		
		// Spin magnitude is 280 to 360 degrees per second. Range(0,100) < 50 picks the sign with
		// equal odds.
		float angularSpeed = UnityEngine.Random.Range(280f, 360f) * (UnityEngine.Random.Range(0, 100) < 50 ? -1 : 1);
		
		direction = direction.normalized;
		
		startColor.a = 1f;
		endColor.a = 0f;
		size.y = size.x;
		float time = 0f;
		float totalTime =  UnityEngine.Random.Range(0.5f, 0.7f);
		float fadeTime = totalTime - totalTime/3f;
		
		// direction is already normalized, so dividing by its magnitude leaves these values as the
		// horizontal and vertical launch speeds.
		float vCos = velocity*direction.x / direction.magnitude;
		float vSin = velocity*direction.y/direction.magnitude;
		Vector3 startPos = trans.position + direction*0.6f;
		Vector3 pos = startPos;
		sprite.color = startColor;
		trans.position = pos;
		trans.rotation = Quaternion.Euler(0,0,UnityEngine.Random.Range(0f, 360f));
		trans.localScale = size;
		
		
		while(time < totalTime){
			yield return null;
			time += Time.deltaTime;
			
			if(time > fadeTime){
				sprite.color = Color.Lerp(startColor, endColor, (time-fadeTime)/(totalTime-fadeTime));
			}
			
			pos.x = startPos.x + time*vCos;
			// Uses closed-form projectile motion with gravity 16: y = y0 + vSin·t − 8t². Example:
			// a launch straight up at speed 5 peaks at t = 5/16 ≈ 0.31 s, about 0.78 units above
			// startPos.
			pos.y = startPos.y + time*vSin - time*time*16f/2f;
			trans.position = pos;
			trans.Rotate(0,0,angularSpeed*Time.deltaTime);
		}
		// Returns the rock to the idle pool only after its flight ends.
		_rock.Add(trans);
		trans.gameObject.SetActive(false);
	}
}
