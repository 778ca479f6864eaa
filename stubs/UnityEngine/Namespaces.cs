// Stand-in for the Unity engine: the namespaces that files name in a using and take no type from (GameManager.9, WorldMapFadeObject, SoundManager, UnitObject.2, GameManager.6). A namespace reaches another assembly only through a type, so each holds an empty internal one.
namespace UnityEngine.SceneManagement
{
	internal static class NamespaceMark
	{
	}
}

namespace UnityEngine.UI
{
	internal static class NamespaceMark
	{
	}
}

namespace UnityEngine.Audio
{
	internal static class NamespaceMark
	{
	}
}

namespace UnityEngine.SocialPlatforms
{
	internal static class NamespaceMark
	{
	}
}
