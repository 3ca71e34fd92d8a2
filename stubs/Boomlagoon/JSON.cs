// Stand-in for the namespace of the Boomlagoon JSON library (Boomlagoon.JSON), which src/ only imports
// (LevelHUD.cs) and uses nothing from: a namespace exists for the compiler only if it holds a type.
namespace Boomlagoon.JSON
{
	internal static class NamespacePlaceholder
	{
	}
}
