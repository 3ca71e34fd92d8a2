/*
 * Base component for hero skins. Each shown skin fills ability type, per-level extra values and
 * current level in its own Awake, while the default skin only sets IsBaseSkin to true.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroSkin : MonoBehaviour 
{
    #region Public enums
    public enum EHERO_SKIN_ABILITY_TYPE
    {
        EXTRA_SCORE,
        EXTRA_TIME,
        EXTRA_COINS,
        EXTRA_ENERGY,

        NONE
    }

    public enum EHERO_SKIN_ABILITY_MODIFIER
    {
        MULTIPLY,
        PERCENTAGE,
        ADD,
        MINUS
    }

    public enum EHERO_SKIN_LEVEL
    {
        ONE,
        TWO,
        THREE
    }
    #endregion

    #region Public class properties
    public EHERO_SKIN_LEVEL SkinLevel { get; set; }
    public EHERO_SKIN_ABILITY_TYPE SkinAbility { get; protected set; }
    public EHERO_SKIN_ABILITY_MODIFIER SkinModifier { get; protected set; }
    /// <summary>
    /// Keyed by EHERO_SKIN_LEVEL, so SkinLevel can index it directly to get the extra value for the
    /// current level.
    /// </summary>
    public Dictionary<EHERO_SKIN_LEVEL, int> AbilityExtraValue { get; protected set; }
    public bool IsBaseSkin { get; protected set; }
    #endregion
}
