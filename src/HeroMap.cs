/*
 * Shows the hero marker only while the player's max level is at most Level, and then moves the
 * parent onto that level's spot, read from the zero-based Levels array.
 */
using UnityEngine;

public class HeroMap : MonoBehaviour {
	public int Level;
	MeshRenderer meshRenderer;

	void Awake () {
		meshRenderer = GetComponent<MeshRenderer>();
	}

	void OnEnable () {
		SetPosition();
	}

	public void SetPosition () {
		meshRenderer.enabled = PlayerData.MaxLevel <= this.Level;
		if (meshRenderer.enabled && MenuManager.Instance.mapMenu.Levels != null && MenuManager.Instance.mapMenu.Levels.Length > 0 && MenuManager.Instance.mapMenu.Levels[this.Level - 1] != null) {
			transform.parent.position = MenuManager.Instance.mapMenu.Levels[this.Level - 1].transform.position;
		} 
	}
}
