// Stand-in for the namespace of the Master Audio asset (DarkTonic.MasterAudio), which src/ only imports
// (MenuManager.cs) and uses nothing from: a namespace exists for the compiler only if it holds a type.
namespace DarkTonic.MasterAudio
{
	internal static class NamespacePlaceholder
	{
	}
}
