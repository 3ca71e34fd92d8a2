/*
 * Plays a UI sound effect or hero voice line whenever the attached tk2d item is pressed. The press
 * handler is subscribed on enable and removed on disable, so a disabled button stays silent and
 * repeated enable cycles never stack handlers. SetHeroSound lets callers retarget the button's
 * sound at runtime. The static PlaySound maps each EUI_SOUND value to a sound-manager cue, so
 * other code can play the same cues without a button.
 */
using UnityEngine;

/// <summary>
/// Makes Unity add a tk2dUIItem alongside this component, so the GetComponent calls in OnEnable and
/// OnDisable find one.
/// </summary>
[RequireComponent(typeof(tk2dUIItem))]
public class ButtonUISound : MonoBehaviour
{
	/// <summary>
	/// Sound played on each press, set in the inspector or by SetHeroSound; NONE plays nothing.
	/// </summary>
	public EUI_SOUND uiSound;
	
	void OnEnable()
	{
		// Hooking OnDown plays the sound when the press starts rather than when it is released.
		GetComponent<tk2dUIItem>().OnDown += PlaySound;
	}
	
	void OnDisable()
	{
		GetComponent<tk2dUIItem>().OnDown -= PlaySound;
	}
	
	/// <summary>
	/// Any EHERO_TYPE value without a case leaves uiSound unchanged, so the button keeps its
	/// previous sound, such as its inspector value, for that hero.
	/// </summary>
	public void SetHeroSound(EHERO_TYPE hero)
	{
		switch(hero)
		{
		case EHERO_TYPE.AGNES:
			uiSound = EUI_SOUND.AGNES;
			break;
		case EHERO_TYPE.ANIKI_BOBO:
			uiSound = EUI_SOUND.ANIKI_BOBO;
			break;
		case EHERO_TYPE.HAKA:
			uiSound = EUI_SOUND.HAKA;
			break;
		case EHERO_TYPE.HOGAR:
			uiSound = EUI_SOUND.HOGAR;
			break;
		case EHERO_TYPE.SEBASTIAN:
			uiSound = EUI_SOUND.SEBASTIAN;
			break;
		case EHERO_TYPE.ZOE:
			uiSound = EUI_SOUND.ZOE;
			break;
        case EHERO_TYPE.TUCCA:
            uiSound = EUI_SOUND.TUCCA;
            break;
        case EHERO_TYPE.CATRINA:
            uiSound = EUI_SOUND.CATRINA;
            break;
		}
	}
	
	public void PlaySound()
	{
		PlaySound(uiSound);
	}
	
	/// <summary>
	/// Every cue goes on the FX channel, including the hero voice lines. NONE and any value without
	/// a case play nothing.
	/// </summary>
	public static void PlaySound(EUI_SOUND uiSound)
	{
        switch (uiSound)
        {
            case EUI_SOUND.NONE:
                break;
            case EUI_SOUND.CLICK:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_CLICK, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.BACK:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_BACK_CLICK, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.SWIPE:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_SWIPE, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.PLAY:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_PLAY_BUTTON, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.CAT:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_CAT_DORRAVIA, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.STORE:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_STORE_CLICK, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.HEROES:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_HEROES_CLICK, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.ARENA:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_CHAMPIONSHIP_CLICK, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.BLARGH:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_BLARGH_APPEAR, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.BLERGH:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_BLERGH_JUMP, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.BLIRGH:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_ENEMY_BLIRGH_APPEAR, ESOUND_TYPE.FX);
                break;
            // These hero voice cases mirror the SetHeroSound mapping, so adding a hero needs a
            // case in both switches.
            case EUI_SOUND.AGNES:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_AGNES_SELECTED, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.ANIKI_BOBO:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_ANIKIBOBO_SELECTED, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.HAKA:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_HAKA_SELECTED, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.HOGAR:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_HOGAR_SELECTED, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.SEBASTIAN:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_SEBASTIAN_SELECTED, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.ZOE:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_ZOE_SELECTED, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.TUCCA:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_TUCCA_SELECTED, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.CATRINA:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_CATRINA_SELECTED, ESOUND_TYPE.FX);
                break;
            case EUI_SOUND.SKINS:
                SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_SKINS_FRIENDS_CLICK, ESOUND_TYPE.FX);
                break;
        }
	}
}
