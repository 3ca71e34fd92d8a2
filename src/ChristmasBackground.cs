/*
 * Plays the "Christmas StartEffect" animation once LevelBackground reports that level loading has
 * finished.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LevelBackground/ChristmasBackground")]
public class ChristmasBackground : LevelBackground
{
	protected override void LoadingComplete()
    {
        GetComponent<Animation>().Play("Christmas StartEffect");
    }
}
