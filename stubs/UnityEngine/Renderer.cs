// Stand-in for UnityEngine.Renderer, MeshRenderer, LineRenderer and TrailRenderer (Unity engine).
// Nothing is drawn: renderers keep their settings (enabled, materials, sorting order, line points).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] private bool _enabled = true;
		[SerializeField] private Material _sharedMaterial;
		[SerializeField] private int _sortingOrder;
		[System.NonSerialized] private bool _ownMaterial;

		public bool enabled
		{
			get => _enabled;
			set => _enabled = value;
		}

		public Material sharedMaterial
		{
			get => _sharedMaterial;
			set
			{
				_sharedMaterial = value;
				_ownMaterial = false;
			}
		}

		// As in Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!_ownMaterial)
				{
					_sharedMaterial = _sharedMaterial != null ? new Material(_sharedMaterial) : new Material(Shader.Find("Default"));
					_ownMaterial = true;
				}
				return _sharedMaterial;
			}
			set
			{
				_sharedMaterial = value;
				_ownMaterial = true;
			}
		}

		public int sortingOrder
		{
			get => _sortingOrder;
			set => _sortingOrder = value;
		}
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		[SerializeField] private List<Vector3> _positions;

		public void SetPosition(int index, Vector3 position)
		{
			_positions ??= new List<Vector3>();
			while (_positions.Count <= index) _positions.Add(Vector3.zero);
			_positions[index] = position;
		}
	}
}
