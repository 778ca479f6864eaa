// Stand-in for the Unity engine: the namespaces that files name in a using and take no type from (GameManager.StageUnits, WorldMapFadeObject, SoundManager, UnitObject.StateAndLifecycle, GameManager.CommandsAndWinLoss). A namespace reaches another assembly only through a type, so each holds an empty internal one.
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
