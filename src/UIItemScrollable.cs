/*
 * A button inside a scrolled list (KineticSlider): dragging the list must not click it, so its
 * tk2dUIItem is switched off once the finger moves away from where it pressed, until the next press.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
public class UIItemScrollable : MonoBehaviour
{
	// Screen pixels.
	private const float _DRAG_DISTANCE = 20f;

	private tk2dUIItem _item;
	private Vector2 _pressPosition;

	protected void OnEnable()
	{
		_item = GetComponent<tk2dUIItem>();
		InputManager.EventPress += Pressed;
		InputManager.EventMove += Moved;
	}

	protected void OnDisable()
	{
		InputManager.EventPress -= Pressed;
		InputManager.EventMove -= Moved;
		_item.enabled = true;
	}

	private void Pressed(PressData data)
	{
		_pressPosition = data.CurrentPos;
		_item.enabled = true;
	}

	private void Moved(MoveData data)
	{
		if (Vector2.Distance(_pressPosition, data.CurrentPos) > _DRAG_DISTANCE)
			_item.enabled = false;
	}
}
