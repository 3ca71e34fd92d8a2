// Stand-in for 2D Toolkit's runtime namespaces tk2dRuntime and tk2dRuntime.TileMap, which the game
// only imports (Hero.cs); nothing in them is used, so each holds one internal marker type.
namespace tk2dRuntime
{
	internal static class Namespace { }
}

namespace tk2dRuntime.TileMap
{
	internal static class Namespace { }
}
