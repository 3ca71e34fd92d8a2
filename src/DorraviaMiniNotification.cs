/*
 * Close starts the mascot's exit animation at most once; OpenLevelMenu may open the level menu,
 * then deactivation runs OnDisable, which destroys the notice and records the heroes info as
 * shown.
 */
using UnityEngine;

public class DorraviaMiniNotification : MonoBehaviour
{
    public AnimatedUI dorravia;

    bool _isAnimating;

    void OnDisable()
    {
        Destroy(this.gameObject);
		if( !PlayerData.HeroesInfoShown )
		{
			PlayerData.HeroesInfoShown = true;
		}
    }

    void Close()
    {
        if(!_isAnimating)
        {
            dorravia.AnimatedUIExit(true);
            _isAnimating = true;
        }
    }

	public static bool OpenLevel = false;

    void OpenLevelMenu() 
	{ 
		if(OpenLevel)
		{
			MenuManager.Instance.ActivateLevelMenu();
		}
		gameObject.SetActive(false); 
	}
}
