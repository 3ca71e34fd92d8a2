/*
 * Hides a menu at start when asked and lets its sound effects play only once it is set up. Awake
 * either marks it ready or moves it off screen and flags the first enable; OnEnable, run next on
 * an active object, then marks it ready and switches it off.
 */
using UnityEngine;

public class AnimatedMenu : MonoBehaviour
{

    public bool DisableAfterAwake = false;
    protected bool _firstEnable = false;

    private bool _hasInitialized = false;

    protected virtual void Awake()
    {
        if (DisableAfterAwake)
        {
            _firstEnable = true;
            // Pushes the menu 9999 units right so it stays out of view until it is switched off.
            transform.position = transform.position + (Vector3.right * 9999.0f);
        }
        else
        {
            _hasInitialized = true;
        }
    }

    protected virtual void OnEnable()
    {
        if (_firstEnable)
        {
            _firstEnable = false;
            _hasInitialized = true;
            // Later enables skip this block, because the flag was cleared above.
            gameObject.SetActive(false);
        }
    }

    private void PlaySound(ESOUND sound)
    {
        if (_hasInitialized)
        {
            if (!DisableAfterAwake || (DisableAfterAwake && !_firstEnable))
            {
                SmashTime_SoundManager.GetInstance().Play(sound, ESOUND_TYPE.FX);
            }
        }
    }

    private void PlayFlyInSound()
    {
        if (_hasInitialized)
        {
            if (!DisableAfterAwake || (DisableAfterAwake && !_firstEnable))
            {
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_MENU_FLYIN, ESOUND_TYPE.FX);
            }
        }
    }

    private void PlayFlyOutSound()
    {
        if (_hasInitialized)
        {
            if (!DisableAfterAwake || (DisableAfterAwake && !_firstEnable))
            {
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_MENU_FLYOUT, ESOUND_TYPE.FX);
            }
        }
    }
}
