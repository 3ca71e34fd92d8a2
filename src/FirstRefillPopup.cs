/*
 * Shows a popup offering a free energy refill for the current hero, with the hero's current skin
 * drawn in a happy and a sad version that swap every two seconds. OnEnable loads both skin
 * collections and hides the happy art. RefillEnergy plays the exit animations, and Close destroys
 * the popup and then frees memory at the end of the frame. The Android back button is hooked only
 * while the popup is enabled, and it closes the popup.
 */
using UnityEngine;
using System;

public class FirstRefillPopup : MonoBehaviour
{
    private const float _UPDATE_TIME = 2f;

    public tk2dSprite heroHappy;
    public tk2dSprite heroSad;
    public AnimatedUI dorravia;
    public AnimatedUI ballon;
    public AnimatedUI button;
    public tk2dTextMesh energyCost;

    private float _time;

    void OnEnable()
    {
        InputManager.EventAndroidBack += AndroidBackButton;
        SmashTime_SoundManager.GetInstance().Play(ESOUND.VO_DORRAVIA_HEY, ESOUND_TYPE.FX);
        // Both collections are chosen by the current hero and then given the same sprite name from
        // HERO_SKIN_TEXTURE, so the happy and sad collections must use matching sprite names for
        // each skin.
        tk2dSpriteCollectionData data = Resources.Load(HeroData.HERO_SKIN_COLLECTION[PlayerData.CurrentHero], typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        tk2dSpriteCollectionData data2 = Resources.Load(HeroData.HERO_SKIN_SAD_COLLECTION[PlayerData.CurrentHero], typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;

        heroHappy.SetSprite(data, HeroData.HERO_SKIN_TEXTURE[PlayerData.CurrentHero][PlayerData.GetCurrentSkin(PlayerData.CurrentHero)]);
        heroSad.SetSprite(data2, HeroData.HERO_SKIN_TEXTURE[PlayerData.CurrentHero][PlayerData.GetCurrentSkin(PlayerData.CurrentHero)]);
        _time = 0f;
        heroHappy.transform.parent.gameObject.SetActive(false);
        energyCost.text = "x" + PlayerData.GetHeroMaxEnergy(PlayerData.CurrentHero);
    }

    void OnDisable()
    {
        InputManager.EventAndroidBack -= AndroidBackButton;
    }

    void Update()
    {
        _time += Time.deltaTime;
        if (_time > _UPDATE_TIME)
        {
            // Each toggle flips both art parents, so they alternate only while exactly one of them
            // is active.
            heroSad.transform.parent.gameObject.SetActive(!heroSad.transform.parent.gameObject.activeInHierarchy);
            heroHappy.transform.parent.gameObject.SetActive(!heroHappy.transform.parent.gameObject.activeInHierarchy);
            _time = 0f;
        }
    }

    void RefillEnergy()
    {
        SmashTime_SoundManager.GetInstance().Play(ESOUND.FX_UI_ENERGY_FULL_REFILL, ESOUND_TYPE.FX);
        PlayerData.SetHeroEnergy(PlayerData.CurrentHero, 0, true);
        dorravia.AnimatedUIExit(true);
        ballon.AnimatedUIExit(false);
        button.AnimatedUIExit(false);
    }

    void Close()
    {
        Destroy(gameObject);
        SystemManager.Instance.EndFrameExecution(() =>
        {
            GC.Collect();
            Resources.UnloadUnusedAssets();
        });
    }

    void AndroidBackButton()
    {
        Close();
    }
}
