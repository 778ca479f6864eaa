// Stand-in for the Unity engine: the immediate-mode GUI; it draws nothing, a button answers a click the host made on its text or tooltip
// (the pointer then stays over it, so its tooltip is shown), and a label keeps its text for the host's labels.
using System.Collections.Generic;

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
		internal static string hovered;
		internal static List<string> labels = new List<string>(), shown = new List<string>();

		public static GUISkin skin;

		public static string tooltip = "";

		public static bool Button(Rect position, GUIContent content)
		{
			if (hovered == content.text || hovered == content.tooltip) tooltip = content.tooltip;
			if (pendingClick == null || clicked || pendingClick != content.text && pendingClick != content.tooltip) return false;
			clicked = true;
			return true;
		}

		public static void Label(Rect position, string text) { labels.Add(text); }

		internal static void EndFrame()
		{
			if (pendingClick != null && !clicked && !objectFound) Debug.Log("click: nothing named " + pendingClick);
			pendingClick = null;
			clicked = false;
			tooltip = "";
			shown = labels;
			labels = new List<string>();
		}
	}
}
