// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dClippedSprite,
// tk2dTiledSprite), sprite collections (tk2dSpriteCollectionData, tk2dSpriteDefinition) and
// tk2dSpriteAttachPoint. A sprite comes with its MeshRenderer. Nothing is drawn: a sprite keeps its
// collection, sprite id and name, colour, scale, size and clip rect. A collection that lists no sprite
// definitions (blank art) accepts any name.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name = string.Empty;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Material[] materials = new Material[0];

	// A collection built from blank art lists no sprites, so it knows no names.
	internal bool KnowsNames => spriteDefinitions != null && spriteDefinitions.Length > 0;

	internal int FindSprite(string spriteName)
	{
		if (!KnowsNames)
			return -1;
		for (int i = 0; i < spriteDefinitions.Length; i++)
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == spriteName)
				return i;
		return -1;
	}

	internal tk2dSpriteDefinition Definition(int spriteId) =>
		KnowsNames && spriteId >= 0 && spriteId < spriteDefinitions.Length ? spriteDefinitions[spriteId] : null;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

	[SerializeField] private tk2dSpriteCollectionData collection;
	[SerializeField] private int _spriteId;
	[SerializeField] private string _spriteName;
	[SerializeField] private Color _color = Color.white;
	[SerializeField] private Vector3 _scale = Vector3.one;
	[SerializeField] private int _sortingOrder;

	public tk2dSpriteCollectionData Collection
	{
		get => collection;
		set => collection = value;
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

	public int SortingOrder
	{
		get => _sortingOrder;
		set
		{
			_sortingOrder = value;
			Renderer spriteRenderer = GetComponent<Renderer>();
			if (spriteRenderer != null)
				spriteRenderer.sortingOrder = value;
		}
	}

	// The definition of the shown sprite; with blank art, one that carries the name last set.
	public tk2dSpriteDefinition CurrentSprite =>
		(collection != null ? collection.Definition(_spriteId) : null) ?? new tk2dSpriteDefinition { name = _spriteName ?? string.Empty };

	public bool SetSprite(string spriteName) => SetSprite(collection, spriteName);

	// A name the collection does not list is kept (and reported false) unless the collection knows no names.
	public bool SetSprite(tk2dSpriteCollectionData newCollection, string spriteName)
	{
		collection = newCollection;
		_spriteName = spriteName;
		_spriteId = newCollection != null ? newCollection.FindSprite(spriteName) : -1;
		return _spriteId >= 0 || newCollection == null || !newCollection.KnowsNames;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int spriteId)
	{
		collection = newCollection;
		_spriteId = spriteId;
		tk2dSpriteDefinition definition = newCollection != null ? newCollection.Definition(spriteId) : null;
		_spriteName = definition != null ? definition.name : null;
	}

	// Mesh building has nothing to do without a renderer.
	public void Build() { }

	public void MakePixelPerfect() { }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] private Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions
	{
		get => _dimensions;
		set => _dimensions = value;
	}
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	[SerializeField] private Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions
	{
		get => _dimensions;
		set => _dimensions = value;
	}
}

// The clip region is kept in the sprite's 0..1 space: bottom-left and top-right corners.
public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] private Vector2 _clipBottomLeft = Vector2.zero;
	[SerializeField] private Vector2 _clipTopRight = Vector2.one;

	public Vector2 clipBottomLeft
	{
		get => _clipBottomLeft;
		set => _clipBottomLeft = value;
	}

	public Vector2 clipTopRight
	{
		get => _clipTopRight;
		set => _clipTopRight = value;
	}

	public Rect ClipRect
	{
		get => new Rect(_clipBottomLeft.x, _clipBottomLeft.y, _clipTopRight.x - _clipBottomLeft.x, _clipTopRight.y - _clipBottomLeft.y);
		set
		{
			_clipBottomLeft = new Vector2(value.x, value.y);
			_clipTopRight = new Vector2(value.x + value.width, value.y + value.height);
		}
	}
}

// Marks where attached objects follow a sprite; the game only names the type.
public class tk2dSpriteAttachPoint : MonoBehaviour { }
