using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Scripts/LevelBackground/LevelBackground")]
[RequireComponent(typeof(Animator))]
public class LevelBackground : MonoBehaviour
{
    public Animator EffectAnimator { get; private set; }

    public GameObject assets;

    public Animal animalType1;
    public Animal animalType2;

    protected Camera _camera;

    private IEnumerator _smashZoom;

	public const float MAX_ZOOM = 0.95f;
	
	/// <summary>  
	/// Initialize this instance.  
	/// </summary>
    protected void Awake()
    {
        EffectAnimator = GetComponent<Animator>();
    }
	
	/// <summary>  
	/// Start of the frame when it is attached to active object  
	/// </summary>  
	protected void Start()
    {
        if(!Loader.Instance.IsLoading)
            LoadingComplete();

        _camera = SystemManager.Instance.mainCamera.ScreenCamera;
    }
	
	/// <summary>  
	/// This function is called when the object is enabled and active.  
	/// </summary>
	protected void OnEnable()
	{
		Loader.EventStartLoading += StartLoading;
		Loader.EventLoadingComplete += LoadingComplete;
	}
	
	/// <summary>  
	/// This function is called when the behaviour becomes disabled or inactive.  
	/// </summary>
    protected void OnDisable()
	{
		Loader.EventStartLoading -= StartLoading;
		Loader.EventLoadingComplete -= LoadingComplete;
	}

    public bool HitBackground(tk2dUIItem backgroundItem) {
        if(GameManager.Instance.PlayerHitBackground(backgroundItem) && GameUIManager.Instance.FingerPrintEnabled) {
            GameUIManager.Instance.FingerPressed(backgroundItem);
            return true;
        }

        return false;
    }


    protected virtual void LoadingComplete() {
	}

    private void StartLoading() {
		assets.gameObject.SetActive(false);
	}
}
