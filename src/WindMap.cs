/*
 * Sweeps this object across the map in an endless loop and triggers a wind animation on each
 * collider it touches whose Animator has a Wind state. Each cycle waits 2 to 3 seconds, moves the
 * local x from -15 to 30 over 5 to 8 seconds, then snaps back to -15.
 */
using UnityEngine;
using System.Collections;

public class WindMap : MonoBehaviour
{
    #region PRIVATE_MEMBERS
    private Transform _cacheTransform;
    #endregion

    #region UNITY_CALLS
    void Awake()
    {
        _cacheTransform = transform;
    }

    void Start()
    {
        StartCoroutine(WindCoroutine());
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        Animator anim = collider.GetComponent<Animator>();
        // State is looked up by hash on layer 0, so the trigger is only set on animators that can
        // play it.
        if (anim != null && anim.HasState(0, Animator.StringToHash("Wind")))
        {
            anim.SetTrigger("wind");
        }
    }
    #endregion

    #region WIND_MANAGER
    IEnumerator WindCoroutine()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(2.0f, 3.0f));

            float time = 0;
            float totalTime = Random.Range(5.0f, 8.0f);
            while (time < totalTime)
            {
                yield return null;

                time += Time.deltaTime;
                // Mathf.Lerp clamps its factor to the range 0 to 1, so overshooting time on the
                // last frame stops at x = 30.
                _cacheTransform.localPosition = new Vector3(Mathf.Lerp(-15, 30, time / totalTime), 0, 0);
            }
            _cacheTransform.localPosition = new Vector3(-15, 0, 0);
        }
    }
    #endregion
}
