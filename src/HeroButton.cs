/*
 * Scrollable button for one hero. SetHero picks its portrait and greys it while the hero's skin 0
 * is locked. SetScale enlarges the active button. Clicked selects the hero or opens the heroes buy
 * menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroButton : UIItemScrollable
{
    public tk2dSprite heroSprite;

    public EHERO_TYPE CurrentHero { get; private set; }

    private readonly Vector3 _SCALE = new Vector3(.8f, .8f, 1f);
    private readonly Color _OFF_COLOR = new Color(150f/255f, 155f/255f, 170f/255f);

    /// <summary>
    /// A hero without an entry here makes SetHero throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<EHERO_TYPE, string> _HERO_SPRITES = new Dictionary<EHERO_TYPE, string>()
    {
        { EHERO_TYPE.AGNES, "hudheroes_agnes" },
        { EHERO_TYPE.HAKA, "hudheroes_haka" },
        { EHERO_TYPE.ANIKI_BOBO, "hudheroes_anikibobo" },
        { EHERO_TYPE.TUCCA, "hudheroes_tucca" },
        { EHERO_TYPE.SEBASTIAN, "hudheroes_sebastian" },
        { EHERO_TYPE.ZOE, "hudheroes_zoe" },
        { EHERO_TYPE.HOGAR, "hudheroes_hogar" },
        { EHERO_TYPE.CATRINA, "hudheroes_catrina" },
    };

    private void Clicked()
    {
        // Selection depends on the hero's current skin being unlocked, not skin 0.
        if (PlayerData.GetUnlockedSkin(CurrentHero, PlayerData.GetCurrentSkin(CurrentHero)))
        {
            PlayerData.CurrentHero = CurrentHero;
        }
        else
        {
            MenuManager.Instance.mapMenu.heroesMenu.BuyMenu(CurrentHero);
        }
        SoundManager.Instance.Play(ResourceData.SOUND_PATH[HeroData.HERO_SELECTED_SOUNDS[CurrentHero]], ESOUND_TYPE.FX);
    }

    public void SetHero(EHERO_TYPE hero)
    {
        CurrentHero = hero;
        heroSprite.SetSprite(_HERO_SPRITES[hero]);
        heroSprite.color = PlayerData.GetUnlockedSkin(hero, 0) ? Color.white : _OFF_COLOR;
    }

    public void SetScale(bool active) 
    {
        heroSprite.transform.localScale = active ? Vector3.one : _SCALE;
        // The active button is always drawn white, even when locked.
        heroSprite.color = active || PlayerData.GetUnlockedSkin(CurrentHero, 0) ? Color.white : _OFF_COLOR;
    }
}
