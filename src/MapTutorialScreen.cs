/*
 * The map's tutorial overlay (RuntimePrefabs/Tutorial/MapTutorialScreen), made for one tutorial:
 * the energy one (first energy popup), the arena one (arena unlocked; it leads to the arena menus
 * one, shown by ArenaListMenu). Its button or the back key closes it.
 */
using UnityEngine;

public class MapTutorialScreen : MonoBehaviour
{
	public GameObject energyTutorial;
	public GameObject arenaTutorial;
	public GameObject arenaMenusTutorial;

	public void ActivateEnergyTutorial()
	{
		PlayerData.ShowEnergyTutorial = false;
		Activate(energyTutorial);
	}

	public void ActivateArenaTutorial()
	{
		PlayerData.ShowArenaTutorial = false;
		PlayerData.ShowArenaMenusTutorial = true;
		Activate(arenaTutorial);
	}

	public void ActivateArenaMenusTutorial()
	{
		Activate(arenaMenusTutorial);
	}

	private void Activate(GameObject tutorial)
	{
		InputManager.EventAndroidBack += Close;
		tutorial.SetActive(true);
	}

	private void Close()
	{
		InputManager.EventAndroidBack -= Close;
		Destroy(gameObject);
	}
}
