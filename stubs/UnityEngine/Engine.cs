// Stand-in for the Unity engine: the headless frame loop (life cycle, coroutines, Invoke, Destroy, Instantiate, scene placeholders).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal class Invocation
		{
			internal MonoBehaviour owner;
			internal string methodName;
			internal float due;
		}

		internal static List<Transform> roots = new List<Transform>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		internal static List<Component> managers = new List<Component>();
		internal static string pendingScene;
		internal static string sceneName = "";
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void Frame()
		{
			Time.frameCount++;
			// Each frame advances time by a fixed sixtieth of a second times timeScale, while
			// Unity measures the real time between frames.
			Time.deltaTime = Time.timeScale / 60f;
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour b in live)
			{
				if (b.started || !b.isActiveAndEnabled || b.destroyed) continue;
				b.started = true;
				object result = Call(b, "Start", null);
				if (result is IEnumerator) StartCoroutine(b, (IEnumerator)result, "Start");
			}
			foreach (MonoBehaviour b in live)
				if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "Update", null);
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.due > Time.time || !invokes.Contains(i)) continue;
				invokes.Remove(i);
				if (!i.owner.destroyed) Call(i.owner, i.methodName, null);
			}
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && c.lastFrame < Time.frameCount && c.Ready) Resume(c);
			coroutines.RemoveAll(c => c.done);
			foreach (MonoBehaviour b in live)
				if (b.started && b.isActiveAndEnabled && !b.destroyed) Call(b, "LateUpdate", null);
			// OnGUI runs once per frame over a fresh behaviour list, whereas Unity may call it
			// several times a frame, once per GUI event.
			foreach (MonoBehaviour b in Behaviours())
				if (b.isActiveAndEnabled && !b.destroyed) Call(b, "OnGUI", null);
			GUI.EndFrame();
			EndFrame();
		}

		internal static void EndFrame()
		{
			foreach (KeyValuePair<Object, float> d in destroys.ToArray())
			{
				if (d.Value > Time.time) continue;
				destroys.Remove(d);
				DestroyNow(d.Key);
			}
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				LoadScene(scene);
			}
		}

		internal static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach (Transform root in roots.ToArray())
				root.Collect(found, false);
			return found;
		}

		internal static List<T> Colliders<T>() where T : Behaviour
		{
			List<T> found = new List<T>();
			foreach (Transform root in roots.ToArray())
				root.Collect(found, false);
			return found.FindAll(c => c.enabled);
		}

		internal static MethodInfo FindMethod(Type type, string name, int parameters)
		{
			string key = type.FullName + ":" + name + ":" + parameters;
			MethodInfo method;
			if (methods.TryGetValue(key, out method)) return method;
			for (Type t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
				method = t.GetMethods(Members).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= parameters && !m.IsGenericMethod);
			methods[key] = method;
			return method;
		}

		internal static object Call(Component c, string name, object value)
		{
			MethodInfo method = FindMethod(c.GetType(), name, value == null ? 0 : 1);
			if (method == null) return null;
			ParameterInfo[] parameters = method.GetParameters();
			object[] args = null;
			if (parameters.Length == 1)
			{
				Type p = parameters[0].ParameterType;
				args = new object[] { value == null && p.IsValueType ? Activator.CreateInstance(p) : value };
			}
			try
			{
				return method.Invoke(c, args);
			}
			catch (Exception e)
			{
				Report(e is TargetInvocationException ? e.InnerException : e);
				return null;
			}
		}

		internal static void Report(Exception e)
		{
			string[] frames = (e.StackTrace ?? "").Split('\n');
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + (frames.FirstOrDefault(f => f.Contains(" in ")) ?? frames[0]).Trim());
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool found = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed || FindMethod(c.GetType(), name, value == null ? 0 : 1) == null) continue;
				found = true;
				object result = Call(c, name, value);
				if (result is IEnumerator) StartCoroutine((MonoBehaviour)c, (IEnumerator)result, name);
			}
			return found;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy || !owner.gameObject.inScene)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, methodName = name };
			c.stack.Push(routine);
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			try
			{
				c.Step();
			}
			catch (Exception e)
			{
				c.done = true;
				Report(e);
			}
		}

		internal static void Wake(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.destroyed || !b.gameObject.inScene || !b.gameObject.activeInHierarchy) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Call(b, "Awake", null);
			}
			if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null);
		}

		internal static void ActiveChanged(GameObject go, bool active)
		{
			if (!go.inScene) return;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null) continue;
				if (active) Wake(b);
				else
				{
					StopCoroutines(b);
					if (b.enabled && b.awoken) Call(b, "OnDisable", null);
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) ActiveChanged(child.gameObject, active);
		}

		internal static void EnabledChanged(Behaviour behaviour, bool enabled)
		{
			MonoBehaviour b = behaviour as MonoBehaviour;
			if (b == null || !b.gameObject.inScene) return;
			if (enabled) Wake(b);
			else if (b.awoken) Call(b, "OnDisable", null);
		}

		static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == b) c.done = true;
		}

		internal static void SetInScene(GameObject go, bool inScene)
		{
			foreach (GameObject g in go.transform.Tree())
				g.inScene = inScene;
		}

		internal static Type FindType(string name)
		{
			Type type;
			if (types.TryGetValue(name, out type)) return type;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] all;
				try { all = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
				type = all.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
				if (type != null) break;
			}
			types[name] = type;
			return type;
		}

		internal static GameObject FindActive(string nameOrPath, int nth = 1)
		{
			string path = nameOrPath.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (Transform root in roots.ToArray())
				foreach (GameObject go in root.Tree())
				{
					if (go.name != first || !go.activeInHierarchy) continue;
					if (slash < 0) { if (--nth == 0) return go; continue; }
					Transform t = go.transform.Find(path.Substring(slash + 1));
					if (t != null && t.gameObject.activeInHierarchy && --nth == 0) return t.gameObject;
				}
			return null;
		}

		internal static Component NewComponent(GameObject go, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(r.requiredType) == null) Wake(NewComponent(go, r.requiredType));
			Component c = (Component)Activator.CreateInstance(type, true);
			go.Attach(c);
			return c;
		}

		internal static Component AddPlaceholder(GameObject go, Type type)
		{
			if (type == typeof(Renderer)) type = typeof(SpriteRenderer);
			else if (type == typeof(Collider)) type = typeof(BoxCollider);
			else if (type == typeof(Collider2D)) type = typeof(BoxCollider2D);
			if (type == null || type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) return null;
			Component c = Blank(NewComponent(go, type));
			List<Component> created = new List<Component> { c };
			Fill(c, new List<Component>(), created);
			foreach (Component x in created)
				Wake(x);
			return c;
		}

		internal static void Destroy(Object obj, float t)
		{
			if (obj != null) destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			// Destroying a Transform here destroys its whole object; Unity refuses that and logs
			// an error instead.
			if (component is Transform) go = component.gameObject;
			if (go == null && component == null)
			{
				obj.destroyed = true;
				return;
			}
			List<Component> gone = new List<Component>();
			if (go != null)
				foreach (GameObject g in go.transform.Tree())
					gone.AddRange(g.components);
			else gone.Add(component);
			bool live = (go ?? component.gameObject).inScene && (go ?? component.gameObject).activeInHierarchy;
			foreach (MonoBehaviour b in gone.OfType<MonoBehaviour>().ToArray())
				if (live && b.enabled && b.awoken && !b.destroyed) Call(b, "OnDisable", null);
			foreach (MonoBehaviour b in gone.OfType<MonoBehaviour>().ToArray())
				if (b.awoken && !b.destroyed) Call(b, "OnDestroy", null);
			foreach (Component c in gone)
			{
				c.destroyed = true;
				coroutines.ForEach(co => { if (co.owner == c) co.done = true; });
				invokes.RemoveAll(i => i.owner == c);
			}
			if (go == null)
			{
				component.gameObject.components.Remove(component);
				return;
			}
			foreach (GameObject g in go.transform.Tree())
				g.destroyed = true;
			if (go.transform.parentValue != null) go.transform.parentValue.children.Remove(go.transform);
			else roots.Remove(go.transform);
		}

		internal static void LoadScene(string name)
		{
			foreach (Transform root in roots.ToArray())
				if (!root.gameObject.keepOnLoad) DestroyNow(root.gameObject);
			destroys.RemoveAll(d => d.Key == null);
			sceneName = name;
			Console.WriteLine("scene: " + name);
			Type[] sceneTypes;
			// A scene is built from its type list in Host.Scenes, with one placeholder object per
			// type, not loaded from a scene file as in Unity. An unknown name logs an error only
			// after the old roots are already destroyed.
			if (!StandIn.Host.Scenes.TryGetValue(name, out sceneTypes))
			{
				Debug.LogError("scene " + name + " is not in Host.Scenes");
				return;
			}
			List<Component> created = new List<Component>();
			foreach (Type type in sceneTypes)
			{
				GameObject go = new GameObject(type.Name);
				go.placeholder = true;
				Component c = NewComponent(go, type);
				created.Add(c);
				managers.Add(c);
			}
			foreach (Component c in created.ToArray())
				Fill(c, new List<Component>(), created);
			foreach (Component c in created)
				Wake(c);
		}

		static bool Serialized(FieldInfo f)
		{
			return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
				&& (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Members))
					if (Serialized(f)) yield return f;
		}

		/// <summary>
		/// Serialized reference fields that the code leaves null or as empty lists get a matching
		/// object from the chain or the scene's managers, or else new placeholders. In Unity, such
		/// fields hold only what the scene assigned, and stay null if it assigned nothing.
		/// </summary>
		internal static void Fill(Component c, List<Component> chain, List<Component> created)
		{
			if (!(c is MonoBehaviour)) return;
			chain.Add(c);
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				// an empty list that the code starts with stands for the scene's list, which the scene fills
				object current = f.GetValue(c);
				bool emptyEngineList = current is IList initial && initial.Count == 0 && f.FieldType.IsGenericType;
				if (f.DeclaringType.Assembly == typeof(Engine).Assembly || current != null && !emptyEngineList) continue;
				Type t = f.FieldType;
				bool isList = t.IsGenericType;
				Type element = t.IsArray ? t.GetElementType() : isList ? t.GetGenericArguments()[0] : t;
				if (element != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(element) || element.IsAbstract)) continue;
				managers.RemoveAll(m => m == null);
				object found = chain.Concat(managers).FirstOrDefault(element.IsInstanceOfType);
				if (found == null && StandIn.Host.Scenes.Values.Any(sceneTypes => sceneTypes.Any(element.IsAssignableFrom))) continue;
				bool many = t.IsArray || isList;
				int count = found != null || !many ? 1 : PlaceholderListLength;
				IList values = Array.CreateInstance(element, count);
				for (int i = 0; i < count; i++)
					values[i] = found ?? NewPlaceholder(many ? f.Name + "[" + i + "]" : f.Name, element, c, chain, created);
				object value = values[0];
				if (t.IsArray) value = values;
				else if (isList)
				{
					IList list = (IList)Activator.CreateInstance(t);
					foreach (object v in values) list.Add(v);
					value = list;
				}
				f.SetValue(c, value);
			}
			chain.Remove(c);
		}

		// A list or array that the scene would fill gets this many placeholders: as many as the scenes' code indexes.
		const int PlaceholderListLength = 10;

		// Objects that the scene or prefab holds hidden and that a job stops on while shown, by their owner's class and
		// name: the battle's result window (the battle waits until it hides; an exchange that pays no experience never
		// opens it) and the chapter plate's ButtonEffect (the detail button's tap lock).
		static readonly string[] HiddenAtStart = { "GameManager/uiBattleResultWindow", "QuestSelectChapterInfoWindow2/ButtonEffect" };

		internal static void HideIfHeldHidden(GameObject go, GameObject owner)
		{
			if (owner.components.Exists(c => Array.IndexOf(HiddenAtStart, c.GetType().Name + "/" + go.name) >= 0)) go.SetActive(false);
		}

		static object NewPlaceholder(string name, Type element, Component owner, List<Component> chain, List<Component> created)
		{
			GameObject go = new GameObject(name);
			go.placeholder = true;
			HideIfHeldHidden(go, owner.gameObject);
			go.transform.SetParent(owner.transform, false);
			if (element == typeof(GameObject)) return go;
			if (element == typeof(Transform)) return go.transform;
			Component added = Blank(NewComponent(go, element));
			created.Add(added);
			Fill(added, chain, created);
			return added;
		}

		// A placeholder sprite renderer stands for one that the scene gave a sprite.
		static Component Blank(Component c)
		{
			SpriteRenderer renderer = c as SpriteRenderer;
			if (renderer != null && renderer.sprite == null) renderer.sprite = new Sprite();
			return c;
		}

		internal static Object Clone(Object original)
		{
			Component component = original as Component;
			GameObject go = original as GameObject ?? (component == null ? null : component.gameObject);
			if (go == null)
			{
				// Assets that are neither objects nor components get a shallow member copy, so
				// their reference-type fields stay shared with the original; Unity's Instantiate
				// copies their serialized data.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			return Clone(original, go.transform.position, go.transform.rotation);
		}

		internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			Component component = original as Component;
			GameObject source = original as GameObject ?? component.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			copy.transform.localScale = source.transform.localScale;
			SetInScene(copy, true);
			roots.Add(copy.transform);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			if (copy.activeSelf) ActiveChanged(copy, true);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, false);
			copy.activeSelfValue = source.activeSelfValue;
			copy.layer = source.layer;
			copy.placeholder = source.placeholder;
			copy.transform.CopyFrom(source.transform);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = NewComponentCopy(copy, c.GetType());
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CopyTree(child.gameObject, map);
				childCopy.transform.parentValue = copy.transform;
				copy.transform.children.Add(childCopy.transform);
			}
			return copy;
		}

		static Component NewComponentCopy(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			go.Attach(c);
			return c;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
				f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			Object o = value as Object;
			if (o != null)
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			if (value is Array)
			{
				Array source = (Array)value;
				Array array = Array.CreateInstance(value.GetType().GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) array.SetValue(CopyValue(source.GetValue(i), map, depth), i);
				return array;
			}
			if (value is IList)
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth));
				return list;
			}
			if (depth > 7) return null;
			object copy = Activator.CreateInstance(value.GetType(), true);
			foreach (FieldInfo f in SerializedFields(value.GetType()))
				f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
			return copy;
		}
	}
}
