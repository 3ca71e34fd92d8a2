// Stand-in for the UnityEngine.iOS namespace (Unity engine): some files import it and use nothing
// from it, so it only has to exist.

namespace UnityEngine.iOS
{
	internal static class Placeholder { }
}
