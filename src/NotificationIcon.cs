/*
 * Both methods write one tk2d label; SetText leaves _count unchanged, so later counts continue
 * from it.
 */
using UnityEngine;

public class NotificationIcon : MonoBehaviour
{
	public tk2dTextMesh label;

	private int _count = 0;

	public void SetText(string text)
	{
		label.text = text;
	}

	public void SetCount()
	{
		// Also restarts at 1 when a parent object is inactive.
		_count = (gameObject.activeInHierarchy) ? _count + 1 : 1;
		label.text = _count.ToString();
		gameObject.SetActive(true);
	}
}
