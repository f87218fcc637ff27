// Stand-in for the Unity engine's namespaces UnityEngine.SceneManagement and UnityEngine.Networking: src only names them in a using.
namespace UnityEngine.SceneManagement
{
	internal static class NamespacePlaceholder
	{
	}
}

namespace UnityEngine.Networking
{
	internal static class NamespacePlaceholder
	{
	}
}
