/*
 * Immutable record that pairs a numeric ID with text and a two-dimensional size.
 */
using UnityEngine;

public class TextData
{
	public TextData(int id, string text, Vector2 size)
	{
		this.Text = text;
		this.ID = id;
		this.Size = size;
	}

	public int ID { get; private set; }

	public string Text { get; private set; }

	public Vector2 Size { get; private set; }
}
