// Stand-in for UnityEngine.Mesh and UnityEngine.MeshFilter (Unity engine). Nothing is drawn: a mesh
// keeps its vertices, per-vertex colours and UVs (colors and colors32 are two views of the same data).
namespace UnityEngine
{
	public class Mesh : Object
	{
		[SerializeField] private Vector3[] _vertices = new Vector3[0];
		[SerializeField] private Color[] _colors = new Color[0];
		[SerializeField] private Vector2[] _uv = new Vector2[0];

		public Vector3[] vertices
		{
			get => (Vector3[])(_vertices ?? new Vector3[0]).Clone();
			set => _vertices = (Vector3[])value?.Clone();
		}

		public int vertexCount => _vertices?.Length ?? 0;

		public Color[] colors
		{
			get => (Color[])(_colors ?? new Color[0]).Clone();
			set => _colors = (Color[])value?.Clone();
		}

		public Color32[] colors32
		{
			get => System.Array.ConvertAll(_colors ?? new Color[0], c => (Color32)c);
			set => _colors = value == null ? null : System.Array.ConvertAll(value, c => (Color)c);
		}

		public Vector2[] uv
		{
			get => (Vector2[])(_uv ?? new Vector2[0]).Clone();
			set => _uv = (Vector2[])value?.Clone();
		}
	}

	public class MeshFilter : Component
	{
		[SerializeField] private Mesh _mesh;

		// As in Unity, reading mesh gives the filter a mesh of its own (a blank one if none is set).
		public Mesh mesh
		{
			get => _mesh ?? (_mesh = new Mesh { name = "Mesh" });
			set => _mesh = value;
		}
	}
}
