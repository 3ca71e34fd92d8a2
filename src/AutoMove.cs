/*
 * Shows a text on a mesh and slides a linked marker sideways by a fixed step per character,
 * tweening only when the text length changes.
 */
using UnityEngine;

public class AutoMove : MonoBehaviour
{
	private const float _CHAR_SPACING = 0.4f;

	private const float _TWEEN_TIME = 0.3f;

	public tk2dTextMesh text;

	public Transform movableObject;

	public bool reverse;

	private int _numChars;

	private Vector2 _initialPos;

	private bool _awoken;

	public void Awake()
	{
		_numChars = 0;
		_initialPos = (Vector2)movableObject.localPosition;
	}

	public void UpdateText(string newText)
	{
		// Drops one leading space, but only when more characters follow it.
		if (newText.Length > 1 && newText[0] == ' ')
		{
			newText = newText.Substring(1, newText.Length - 1);
		}
		text.text = newText;
		if (_numChars != newText.Length)
		{
			_numChars = newText.Length;
			iTween.Stop(base.gameObject);
			// The target is measured from the start position. For example, three characters with
			// reverse off give x = start + 0.4 × 3 = start + 1.2, reached in 0.3 s.
			iTween.MoveTo(movableObject.gameObject, iTween.Hash("x", _initialPos.x + _CHAR_SPACING * _numChars * ((!reverse) ? 1 : (-1)), "time", _TWEEN_TIME, "islocal", true, "easetype", iTween.EaseType.linear));
		}
	}
}
