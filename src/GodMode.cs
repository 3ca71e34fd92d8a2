/*
 * A mystic that smashes through the hero only while ToggleGodMode has switched it on.
 */
using UnityEngine;

public class GodMode : Mystic
{
    private bool _isActive;

    public GodMode() : base(EMYSTIC_TYPE.GOD_MODE)
    {
        _isActive = false;
        // Replaces the randomly chosen evolution from the base constructor with THIRD. EnergySlots
        // and MysticLevel keep the values the base constructor set.
        CurrentEvolution = EMYSTIC_EVOLUTION.THIRD;
    }

    public static float GOD_MODE_DURATION = 4.0f;
    public static float GOD_MODE_FADE_TIME = 0.5f;
    public static float GOD_MODE_HERO_ALPHA = 0.5f;

    public override bool Use(Enemy enemy)
    {
        if (!_isActive)
        {
            return false;
        }

        GameManager.Instance.Hero.SmashAllEnemys(enemy.OriginalLife);

        return true;
    }

    public void ToggleGodMode(bool isActive)
    {
        _isActive = isActive;
    }
}
