/*
 * Halloween backdrop that flashes a skeleton's eyes for 0.2 seconds whenever an enemy is smashed.
 */
using UnityEngine;

public class HalloweenBackground : LevelBackground
{
    private const float _SKELETON_EYES_TIME = 0.2f;

    public GameObject skeletonEyes;

    /// <summary>
    /// Seconds left before the eyes hide; Update counts it down only while they are visible.
    /// </summary>
    private float _skeletonEyesTime;
    

    private void Awake()
    {
        base.Awake();
        
        _skeletonEyesTime = 0;
        skeletonEyes.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        base.OnEnable();
        // Subscribed only while enabled and removed in OnDisable, so a disabled backdrop no longer
        // reacts to smashes.
        GameManager.EventSmashedEnemy += SmashedEnemy;
    }

    private void OnDisable()
    {
        base.OnDisable();
        GameManager.EventSmashedEnemy -= SmashedEnemy;
    }

    private void Update()
    {
        if (!skeletonEyes.gameObject.activeInHierarchy) return;
        
        _skeletonEyesTime -= Time.deltaTime;

        if (_skeletonEyesTime <= 0)
        {
            skeletonEyes.gameObject.SetActive(false);
        }
    }
    
    protected override void LoadingComplete()
    {
        GetComponent<Animation>().Play("Halloween StartEffect");
    }

    private void SmashedEnemy(Enemy enemy)
    {
        // Each smash restarts the full 0.2 seconds, so rapid smashes keep the eyes lit.
        _skeletonEyesTime = _SKELETON_EYES_TIME;
        
        if (skeletonEyes.gameObject.activeInHierarchy) return;

        skeletonEyes.gameObject.SetActive(true);
    }
}
