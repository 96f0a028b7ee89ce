// Stand-in for Unity's UnityEngine.UI namespace, which one script imports without using any of it.
namespace UnityEngine.UI
{
	internal static class Namespace { }
}
