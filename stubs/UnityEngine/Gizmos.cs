// Stand-in for UnityEngine.Gizmos (Unity editor scene-view drawing): nothing is drawn; the colour is kept.
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to) { }
	}
}
