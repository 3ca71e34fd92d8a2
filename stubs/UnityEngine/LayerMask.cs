// Stand-in for UnityEngine.LayerMask (Unity engine): layer name to index for Unity's built-in layers.
namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		// -1 for a name that is not a layer, as Unity answers.
		public static int NameToLayer(string layerName) => System.Array.IndexOf(Layers, layerName);
	}
}
