/*
 * Bigodes, the cat on the world map: sits by the player's furthest level (PlayerData.CatLevel),
 * offset by EXTRA_POS from that level's spot.
 */
using UnityEngine;

public class BigodesMap : MonoBehaviour
{
	public Vector3 EXTRA_POS;

	public void SetCat()
	{
		LevelMap[] levels = MenuManager.Instance.mapMenu.Levels;
		PlayerData.CatLevel = Mathf.Min(PlayerData.MaxLevel, levels.Length);
		if (levels[PlayerData.CatLevel - 1] != null)
			transform.position = levels[PlayerData.CatLevel - 1].transform.position + EXTRA_POS;
	}
}
