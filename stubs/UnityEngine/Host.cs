// Stand-in for the Unity engine: the host side that a start program or a test drives (scenes, frames, clicks, taps, labels).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
	public static class Host
	{
		public static Dictionary<string, Type[]> Scenes = new Dictionary<string, Type[]>();

		public static int Frame { get { return Time.frameCount; } }

		public static void LoadScene(string name) { Engine.LoadScene(name); }

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++)
				Engine.Frame();
		}

		// "NAME#N" (or "PATH#N"): the Nth active object so found, top-down, for rows and buttons that share a name.
		public static void Click(string nameOrPath)
		{
			int nth, mark = nameOrPath.LastIndexOf('#');
			if (mark < 1 || !int.TryParse(nameOrPath.Substring(mark + 1), out nth)) nth = 1;
			else nameOrPath = nameOrPath.Substring(0, mark);
			GameObject target = Engine.FindActive(nameOrPath, nth);
			GUI.pendingClick = GUI.hovered = nameOrPath;
			GUI.objectFound = target != null;
			// a disabled collider takes no tap, as the UI camera's ray passes it by
			Collider collider = target == null ? null : target.GetComponent<Collider>();
			if (target == null || collider != null && !collider.enabled) return;
			target.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
		}

		// The keyboard: the text typed into the UIInput of an active object found by name or path.
		public static void Type(string nameOrPath, string text)
		{
			GameObject target = Engine.FindActive(nameOrPath);
			UIInput input = target == null ? null : target.GetComponentInChildren<UIInput>();
			if (input != null) input.value = text;
		}

		public static void Tap(float x, float y)
		{
			Input.pending.Enqueue(new KeyValuePair<Vector2, TouchPhase>(new Vector2(x, y), TouchPhase.Began));
			Input.pending.Enqueue(new KeyValuePair<Vector2, TouchPhase>(new Vector2(x, y), TouchPhase.Ended));
			Engine.Frame();
		}

		// A finger put down at the first point, moved to the second over a few frames and lifted (the lift on the next frame, as a tap's).
		public static void Drag(float x1, float y1, float x2, float y2)
		{
			const int moves = 6;
			Input.pending.Enqueue(new KeyValuePair<Vector2, TouchPhase>(new Vector2(x1, y1), TouchPhase.Began));
			for (int i = 1; i <= moves; i++)
				Input.pending.Enqueue(new KeyValuePair<Vector2, TouchPhase>(new Vector2(x1 + (x2 - x1) * i / moves, y1 + (y2 - y1) * i / moves), TouchPhase.Moved));
			Input.pending.Enqueue(new KeyValuePair<Vector2, TouchPhase>(new Vector2(x2, y2), TouchPhase.Ended));
			Step(moves + 1);
		}

		public static List<string> Labels()
		{
			List<string> labels = new List<string>();
			foreach (Component c in Engine.Behaviours())
			{
				if (c.GetType().Name != "UILabel" || !((Behaviour)c).enabled) continue;
				PropertyInfo property = c.GetType().GetProperty("text");
				object text = property != null ? property.GetValue(c) : c.GetType().GetField("text").GetValue(c);
				labels.Add((string)text);
			}
			labels.AddRange(GUI.shown);
			return labels;
		}
	}
}
