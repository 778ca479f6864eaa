// Stand-in for the Unity engine: the immediate-mode GUI; it draws nothing, and a button answers a click the host made on its text or tooltip.
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIContent
	{
		public string text;
		public string tooltip;

		public GUIContent(string text, string tooltip)
		{
			this.text = text;
			this.tooltip = tooltip;
		}
	}

	public class GUISkin : Object
	{
	}

	public static class GUI
	{
		internal static string pendingClick;
		internal static bool clicked;
		internal static bool objectFound;

		public static GUISkin skin;

		public static string tooltip = "";

		public static bool Button(Rect position, GUIContent content)
		{
			if (pendingClick == null || clicked || pendingClick != content.text && pendingClick != content.tooltip) return false;
			clicked = true;
			tooltip = content.tooltip;
			return true;
		}

		public static void Label(Rect position, string text) { }

		internal static void EndFrame()
		{
			if (pendingClick != null && !clicked && !objectFound) Debug.Log("click: nothing named " + pendingClick);
			pendingClick = null;
			clicked = false;
			tooltip = "";
		}
	}
}
