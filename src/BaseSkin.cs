/*
 * Default hero skin: its Awake sets the flag only and loads no ability or level data.
 */
using UnityEngine;

public class BaseSkin : HeroSkin
{
    #region Private methods
    void Awake () 
    {
        IsBaseSkin = true;
    }
    #endregion
}
