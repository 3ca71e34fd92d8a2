// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset; built from Resources JSON
// (see Resources.cs) or as a blank instance; Awake/OnEnable are sent when it is created there.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
