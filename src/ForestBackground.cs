/*
 * Plays the "Forest StartEffect" animation once LevelBackground signals that loading is complete.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LevelBackground/ForestBackground")]
public class ForestBackground : LevelBackground{
	protected override void LoadingComplete(){
		GetComponent<Animation>().Play("Forest StartEffect");
    }
}
