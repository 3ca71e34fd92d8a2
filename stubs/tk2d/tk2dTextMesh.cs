// Stand-in for 2D Toolkit's tk2dTextMesh and tk2dFontData. Nothing is drawn: a text mesh keeps its text,
// colour, scale and font; Commit has no mesh to rebuild; the bounds of a string are estimated from its
// length and line count.
using UnityEngine;

public class tk2dFontData : MonoBehaviour { }

public class tk2dTextMesh : MonoBehaviour
{
	// Plain glyph metrics for the estimate, in local units at scale 1.
	private const float _CHAR_WIDTH = 0.5f;
	private const float _LINE_HEIGHT = 1f;

	[SerializeField] private string _text = string.Empty;
	[SerializeField] private Color _color = Color.white;
	[SerializeField] private Vector3 _scale = Vector3.one;
	[SerializeField] private tk2dFontData _font;

	public string text
	{
		get => _text;
		set => _text = value;
	}

	public Color color
	{
		get => _color;
		set => _color = value;
	}

	public Vector3 scale
	{
		get => _scale;
		set => _scale = value;
	}

	public tk2dFontData font
	{
		get => _font;
		set => _font = value;
	}

	public void Commit() { }

	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		string[] lines = (str ?? string.Empty).Split('\n');
		int longest = 0;
		foreach (string line in lines)
			longest = Mathf.Max(longest, line.Length);
		Vector3 size = new Vector3(longest * _CHAR_WIDTH * _scale.x, lines.Length * _LINE_HEIGHT * _scale.y, 0f);
		return new Bounds(Vector3.zero, size);
	}
}
