// Stand-in for the Unity engine: Object, GameObject, Component, Transform and Behaviour (the object tree).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum Space { World, Self }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }

		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// The type is shown by its short name, so a GameObject prints as "name (GameObject)",
		/// unlike Unity, which gives the full name, "name (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

		public static void DestroyObject(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, position, rotation);
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool inScene;
		internal bool keepOnLoad;
		internal bool placeholder;
		Transform transformValue;

		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			transformValue = new Transform();
			Attach(transformValue);
			if (inScene) Engine.roots.Add(transformValue);
		}

		public Transform transform { get { return transformValue; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfValue; } }

		public bool activeInHierarchy
		{
			get { return activeSelfValue && (transformValue.parentValue == null || transformValue.parentValue.gameObject.activeInHierarchy); }
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public Collider collider { get { return GetComponent<Collider>(); } }

		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public Camera camera { get { return GetComponent<Camera>(); } }

		internal void Attach(Component c)
		{
			c.gameObjectValue = this;
			components.Add(c);
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool before = activeInHierarchy;
			activeSelfValue = value;
			if (before != activeInHierarchy) Engine.ActiveChanged(this, !before);
		}

		public void SetActiveRecursively(bool state)
		{
			foreach (Transform child in transformValue.children.ToArray()) child.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public Component AddComponent(Type componentType)
		{
			Component c = Engine.NewComponent(this, componentType);
			Engine.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				for (Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type) return c;
			// On a placeholder object a missing component is answered by Engine.AddPlaceholder
			// with the type found for this name, unlike Unity, which returns null when the object
			// has no such component.
			return placeholder ? Engine.AddPlaceholder(this, Engine.FindType(type)) : null;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			// As in the string overload, a placeholder object does not answer null here, whereas
			// Unity's GetComponent returns null for a component the object lacks.
			return placeholder ? Engine.AddPlaceholder(this, type) : null;
		}

		public T GetComponentInChildren<T>()
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			transformValue.Collect(found, false);
			return found.ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) { return Engine.FindActive(name); }
	}

	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject { get { return gameObjectValue; } }

		public Transform transform { get { return gameObjectValue.transform; } }

		public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }

		public Renderer renderer { get { return gameObjectValue.renderer; } }

		public Collider collider { get { return gameObjectValue.collider; } }

		public Collider2D collider2D { get { return gameObjectValue.collider2D; } }

		public ParticleSystem particleSystem { get { return gameObjectValue.particleSystem; } }

		public Camera camera { get { return gameObjectValue.camera; } }

		public T GetComponent<T>() { return gameObjectValue.GetComponent<T>(); }

		public Component GetComponent(string type) { return gameObjectValue.GetComponent(type); }

		public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }

		public T GetComponentInChildren<T>() { return gameObjectValue.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>() { return gameObjectValue.GetComponentsInChildren<T>(); }

		public Animation animation { get { return GetComponent<Animation>(); } }
	}

	public class Behaviour : Component
	{
		[SerializeField] internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (value == enabledValue) return;
				enabledValue = value;
				if (gameObjectValue != null && gameObjectValue.activeInHierarchy) Engine.EnabledChanged(this, value);
			}
		}

		public bool isActiveAndEnabled { get { return enabledValue && gameObjectValue.activeInHierarchy; } }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentValue;
		internal List<Transform> children = new List<Transform>();
		Vector3 localPositionValue = Vector3.zero;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }

		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; } }

		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }

		public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotationValue = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 lossyScale
		{
			get { return parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue); }
		}

		Transform sceneParent;

		// A placeholder at the top stands for scene content that sits under the scene's own objects (UI root, camera): it answers a blank parent.
		public Transform parent
		{
			// Unity answers null for the parent of a root; here a placeholder root instead gets a
			// blank GameObject, made outside the scene on the first call and kept in sceneParent
			// for later calls.
			get { return parentValue == null && gameObject.placeholder ? sceneParent ?? (sceneParent = new GameObject("parent", false).transform) : parentValue; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return parentValue == null ? this : parentValue.root; } }

		public int childCount { get { return children.Count; } }

		internal void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			bool wasLive = gameObject.inScene && gameObject.activeInHierarchy;
			if (parentValue != null) parentValue.children.Remove(this);
			else Engine.roots.Remove(this);
			parentValue = newParent;
			if (newParent != null) newParent.children.Add(this);
			else if (gameObject.inScene) Engine.roots.Add(this);
			if (newParent != null && newParent.gameObject.inScene != gameObject.inScene) Engine.SetInScene(gameObject, newParent.gameObject.inScene);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
			}
			if (wasLive != (gameObject.inScene && gameObject.activeInHierarchy)) Engine.ActiveChanged(gameObject, !wasLive);
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}

		public Transform Find(string name)
		{
			Transform current = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in current.children)
					if (child.name == part) { next = child; break; }
				// Unity's Find returns null for a missing child; under a placeholder this stub
				// instead reuses a matching placeholder field from the root or builds a new
				// placeholder child of that name, so a path such as "a/b" gets built level by
				// level.
				if (next == null)
				{
					// a copy made at run time ("(Clone)") is never scene content
					if (!current.gameObject.placeholder || part.EndsWith("(Clone)")) return null;
					// a scene field named after its component, the child's name, stands for the same object
					foreach (Transform field in current.root.children)
						if (field != current && field.gameObject.placeholder && string.Equals(field.name, part, StringComparison.OrdinalIgnoreCase)
							&& field.gameObject.components.Exists(c => c.GetType().Name == part)) next = field;
					if (next != null)
					{
						next.SetParent(current, false);
						current = next;
						continue;
					}
					GameObject child = new GameObject(part);
					child.placeholder = true;
					Engine.HideIfHeldHidden(child, current.gameObject);
					child.transform.SetParent(current, false);
					next = child.transform;
				}
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPositionValue + localRotationValue * Vector3.Scale(localScaleValue, point);
			return parentValue == null ? p : parentValue.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentValue == null ? point : parentValue.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRotationValue) * (p - localPositionValue);
			return new Vector3(Div(p.x, localScaleValue.x), Div(p.y, localScaleValue.y), Div(p.z, localScaleValue.z));
		}

		public void Translate(Vector3 translation) { position += rotation * translation; }

		public void Rotate(Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulerAngles);
			if (relativeTo == Space.Self) localRotationValue = localRotationValue * q;
			else rotation = q * rotation;
		}


		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		internal IEnumerable<GameObject> Tree()
		{
			yield return gameObject;
			foreach (Transform child in children.ToArray())
				foreach (GameObject go in child.Tree())
					yield return go;
		}

		internal void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !gameObject.activeInHierarchy) return;
			foreach (Component c in gameObject.components)
				if (c is T) found.Add((T)(object)c);
			foreach (Transform child in children)
				child.Collect(found, includeInactive);
		}

		internal void CopyFrom(Transform source)
		{
			localPositionValue = source.localPositionValue;
			localRotationValue = source.localRotationValue;
			localScaleValue = source.localScaleValue;
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
