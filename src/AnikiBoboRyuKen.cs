/*
 * ANIKI_BOBO skin that, on Awake, copies the ability type and level values of skin index 3 and the
 * player's saved level.
 */
using UnityEngine;

public class AnikiBoboRyuKen : HeroSkin
{
    #region Private constants
    private const int _SKIN_INDEX = 3;
    #endregion
    
    #region Private methods
    void Awake () 
    {
        IsBaseSkin = false;
        var extraData = HeroData.HERO_SKIN_ABILITIES[EHERO_TYPE.ANIKI_BOBO][_SKIN_INDEX];
        SkinAbility = extraData.type;        
        AbilityExtraValue = extraData.levelData;        
        // The enum counts from zero, so subtracting one maps saved 2 to TWO.
        SkinLevel = (EHERO_SKIN_LEVEL)PlayerData.GetSkinLevel(EHERO_TYPE.ANIKI_BOBO, _SKIN_INDEX) - 1;
    }
    #endregion
}
