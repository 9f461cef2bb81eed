// Unity engine stand-in: the post-processing namespace. The game only imports it; a namespace without a type
// does not exist for the compiler, so one empty type keeps it.

namespace UnityEngine.Rendering.PostProcessing
{
	internal static class Namespace { }
}
