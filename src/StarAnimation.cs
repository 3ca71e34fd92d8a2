/*
 * Plays a one-shot star reward. PlayAnimation pulls the object slightly forward, pops the star to
 * double scale and back to 1 or 0, spins and tints the rays, and may show the key with a burst.
 * OnEnable restores the depth recorded in Awake and hides the rays and key for the next play.
 */
using UnityEngine;

public class StarAnimation : MonoBehaviour 
{
	public const float TWEEN_TIME = 0.5f;

	private const float _TWEEN_SCALE = 2f;
	private const float _TWEEN_ROTATION = 1f;
	private const float _Z_OFFSET = 0.001f;
	private readonly Color _RAYS_COLOR = new Color(247/255f, 231/255f, 94/255f, 1);
	
	public tk2dSprite star;
	public AnimatedUI lights;	
	public GameObject keyContainer;
	public Animation prizeExplosion;

	/// <summary>
	/// Resting local z, read once in Awake and restored by OnEnable.
	/// </summary>
	private float _originalZ;
	private MeshRenderer _lightsRenderer;

	/// <summary>
	/// Burst clip length, used as the delay before DisableExplosion hides the burst.
	/// </summary>
	private float _explosionAnimTime;

	void Awake()
	{
		_originalZ = transform.localPosition.z;

		if(prizeExplosion != null)
			_explosionAnimTime = prizeExplosion.clip.length;
	}

	void OnEnable()
	{
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _originalZ);

		if( lights != null )
			lights.gameObject.SetActive( false );

		if( keyContainer != null )
			keyContainer.SetActive( false );
	}

	public void PlayAnimation( bool scale = false, bool animateKey = true )
	{
		// the raiser the star is, the later it will animate (background)
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, _originalZ - _Z_OFFSET);
		
		iTween.ScaleTo(star.gameObject, iTween.Hash("x", _TWEEN_SCALE, "y", _TWEEN_SCALE, "time", 0.25f, "easetype", iTween.EaseType.linear));
		// Waits for the first 0.25 s tween, so the star grows to 2 and then ends at 1, or at 0
		// when scale is true.
		iTween.ScaleTo(star.gameObject, iTween.Hash("x", (scale ? 0 : 1), "y",(scale ? 0 : 1), "time", 0.25f, "delay", 0.25f, "easetype", iTween.EaseType.linear));
		
		if( lights != null )
			iTween.RotateBy(lights.gameObject, iTween.Hash("z", _TWEEN_ROTATION, "time", TWEEN_TIME, "easetype", iTween.EaseType.linear ));
		
		if(lights != null && gameObject.activeInHierarchy)
		{
			lights.gameObject.SetActive(true);
			lights.SetColors(Color.white, true);
			lights.ResetData();
			
			lights.SetColors(_RAYS_COLOR, true);
			lights.AnimatedUIStart(true);
		}

		if( keyContainer != null && animateKey)
		{
			keyContainer.SetActive( true );
			if(prizeExplosion != null)
			{
				prizeExplosion.gameObject.SetActive(true);
				prizeExplosion.Play();
			}
		}

		if(prizeExplosion != null)
		{
			// Invoke finds the method by name, so renaming DisableExplosion stops the burst from
			// hiding.
			Invoke("DisableExplosion",_explosionAnimTime);
		}
	}

	private void DisableLights()
	{
		lights.gameObject.SetActive(false);
	}

	private void DisableExplosion()
	{
		prizeExplosion.gameObject.SetActive(false);
	}
}
