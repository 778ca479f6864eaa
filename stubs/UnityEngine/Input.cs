// Stand-in for the Unity engine: pointer input set by the host, colliders, and point tests against the colliders' boxes.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static Queue<KeyValuePair<Vector2, TouchPhase>> pending = new Queue<KeyValuePair<Vector2, TouchPhase>>();
		static Touch touch;
		static bool touching;

		internal static void BeginFrame()
		{
			touching = pending.Count > 0;
			if (!touching) return;
			KeyValuePair<Vector2, TouchPhase> next = pending.Dequeue();
			touch = new Touch { position = next.Key, phase = next.Value };
		}

		public static Vector3 mousePosition { get { return touch.position; } }

		public static int touchCount { get { return touching ? 1 : 0; } }

		public static Touch GetTouch(int index) { return touch; }

		/// <summary>
		/// Only button 0 reads as pressed here and below, unlike Unity, where 1 and 2 are the right
		/// and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return touching && button == 0 && touch.phase != TouchPhase.Ended; }

		public static bool GetMouseButtonDown(int button) { return touching && button == 0 && touch.phase == TouchPhase.Began; }

		public static bool GetMouseButtonUp(int button) { return touching && button == 0 && touch.phase == TouchPhase.Ended; }
	}

	public struct LayerMask
	{
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

		public static int NameToLayer(string layerName)
		{
			// An unknown name is added and gets a new index, unlike Unity, which gives -1 for an
			// undefined layer.
			if (!names.Contains(layerName)) names.Add(layerName);
			return names.IndexOf(layerName);
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point)
		{
			Collider2D found = null;
			foreach (BoxCollider2D box in Engine.Colliders<BoxCollider2D>())
			{
				Vector3 local = box.transform.InverseTransformPoint(point) - (Vector3)box.center;
				if (Mathf.Abs(local.x) > box.size.x / 2f || Mathf.Abs(local.y) > box.size.y / 2f) continue;
				if (found == null || box.transform.position.z < found.transform.position.z) found = box;
			}
			return found;
		}
	}

	public abstract class Collider : Component
	{
		[SerializeField] internal bool enabledValue = true;

		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public abstract class Collider2D : Behaviour
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 center = Vector2.zero;
		public Vector2 size = Vector2.one;
	}
}
