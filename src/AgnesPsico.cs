/*
 * AGNES skin whose Awake reads the ability type and per-level values at skin index 4, plus the
 * player's saved level for that skin.
 */
using UnityEngine;

public class AgnesPsico : HeroSkin
{
    #region Private constants
    private const int _SKIN_INDEX = 4;
    #endregion

    #region Private methods
    void Awake () 
    {
        IsBaseSkin = false;
        var extraData = HeroData.HERO_SKIN_ABILITIES[EHERO_TYPE.AGNES][_SKIN_INDEX];
        SkinAbility = extraData.type;        
        AbilityExtraValue = extraData.levelData;
        // The enum starts at ONE = 0, so a saved level of 2 becomes TWO.
        SkinLevel = (EHERO_SKIN_LEVEL)PlayerData.GetSkinLevel(EHERO_TYPE.AGNES, _SKIN_INDEX) - 1;
    }
    #endregion
}
