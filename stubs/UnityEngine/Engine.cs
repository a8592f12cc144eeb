// Stand-in for the Unity player loop: the scene, the life cycle of scripts, messages, Invoke, Instantiate and Destroy.
// The player (player/) and the tests drive it with Load() and Frame().
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly object NoArg = new object();
		internal static List<GameObject> roots = new List<GameObject>();
		static int loading;
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static List<Action> nextFrame = new List<Action>();
		static List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static float fixedAccumulator;

		/// <summary>Length of one frame in seconds of real time.</summary>
		public static float frameTime = 1f / 30f;
		/// <summary>Exceptions thrown by scripts (Unity logs them and goes on).</summary>
		public static List<Exception> exceptions = new List<Exception>();

		/// <summary>Empties the scene and every engine state: a new start.</summary>
		public static void Reset()
		{
			roots.Clear();
			destroyQueue.Clear();
			nextFrame.Clear();
			invokes.Clear();
			exceptions.Clear();
			fixedAccumulator = 0f;
			loading = 0;
			Time.Reset();
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
			Resources.Reset();
			Application.Reset();
			AndroidJavaObject.Reset();
			AudioListener.pause = false;
		}

		/// <summary>Scene loading: scripts get no Awake until EndLoad, as their fields are set first.</summary>
		public static void BeginLoad() { loading++; }
		public static void EndLoad()
		{
			loading--;
			foreach (GameObject go in roots.ToArray()) Refresh(go);
		}

		/// <summary>Runs an action at the start of the next frame (answers of the stand-in phone).</summary>
		public static void Later(Action action) { nextFrame.Add(action); }

		internal static IEnumerable<GameObject> AllLive()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in roots.ToArray())
				if (go.inScene) Walk(go.transform, list);
			return list;
		}
		static void Walk(Transform t, List<GameObject> list)
		{
			if (t.go.destroyed || !t.go.active) return;
			list.Add(t.go);
			foreach (Transform c in t.children.ToArray()) Walk(c, list);
		}

		static List<Component> LiveComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in AllLive())
				foreach (Component c in go.components.ToArray())
					if (!c.destroyed && c.IsEnabled) list.Add(c);
			return list;
		}

		internal static void Refresh(GameObject go)
		{
			if (loading > 0 || go.destroyed) return;
			List<Transform> ts = new List<Transform>();
			Subtree(go.transform, ts);
			foreach (Transform t in ts)
			{
				bool live = t.go.IsLive;
				foreach (Component c in t.go.components.ToArray())
				{
					if (c.destroyed || !(c is MonoBehaviour)) continue;
					if (live && !c.awoken) { c.awoken = true; Call(c, "Awake", NoArg); }
					bool on = live && c.IsEnabled && !c.destroyed;
					if (on && !c.enabledCalled) { c.enabledCalled = true; Call(c, "OnEnable", NoArg); }
					else if (!on && c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable", NoArg); }
				}
			}
		}
		static void Subtree(Transform t, List<Transform> list)
		{
			list.Add(t);
			foreach (Transform c in t.children.ToArray()) Subtree(c, list);
		}

		static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + "." + name;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = type; t != null && m == null; t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
				methods[key] = m;
			}
			return m;
		}

		internal static bool Call(Component c, string name, object arg)
		{
			MethodInfo m = Method(c.GetType(), name);
			// Unity calls no static method: not for its messages, SendMessage or Invoke.
			if (m == null || m.IsStatic) return false;
			object[] args = m.GetParameters().Length == 0 ? new object[0] : new object[] { arg == NoArg ? null : arg };
			try
			{
				m.Invoke(c, args);
			}
			catch (TargetInvocationException e)
			{
				exceptions.Add(e.InnerException);
				Debug.LogError(e.InnerException.ToString());
			}
			return true;
		}

		internal static void Send(GameObject go, string name, object arg)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
				if (!c.destroyed && c is MonoBehaviour) Call(c, name, arg);
		}

		internal static void QueueInvoke(MonoBehaviour b, string name, float delay)
		{
			invokes.Add(Tuple.Create(b, name, Time.time + delay));
		}

		internal static void QueueDestroy(Object o, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go != null)
			{
				List<Transform> ts = new List<Transform>();
				Subtree(go.transform, ts);
				foreach (Transform t in ts) t.go.destroyed = true;
				foreach (Transform t in ts)
					foreach (Component c in t.go.components) EndComponent(c);
				if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
				roots.Remove(go);
				return;
			}
			Component comp = o as Component;
			if (comp != null)
			{
				EndComponent(comp);
				comp.go.components.Remove(comp);
				return;
			}
			o.destroyed = true;
		}
		static void EndComponent(Component c)
		{
			if (c.destroyed && !(c.go.destroyed)) return;
			c.destroyed = true;
			if (c.enabledCalled) { c.enabledCalled = false; Call(c, "OnDisable", NoArg); }
			if (c.awoken) Call(c, "OnDestroy", NoArg);
		}

		/// <summary>Copies a prefab or scene object with its hierarchy; references inside it point at the copies.</summary>
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject src = original as GameObject;
			if (src == null && original is Component) src = ((Component)original).go;
			if (src == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			loading++;
			GameObject copy = CloneTree(src, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			copy.name = src.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			copy.inScene = true;
			roots.Add(copy);
			loading--;
			Refresh(copy);
			return original is Component ? map[original] : copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			roots.Remove(go);
			go.inScene = false;
			go.tag = src.tag;
			go.active = src.active;
			Transform st = src.transform, t = go.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			map[src] = go;
			map[st] = t;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in st.children)
			{
				GameObject cc = CloneTree(child.go, map);
				cc.transform.parentTransform = t;
				t.children.Add(cc.transform);
			}
			return go;
		}

		/// <summary>
		/// Values are copied as they stand, so a field that holds a List or another non-Object
		/// reference points at the same object in the copy. Only arrays of Object or a subtype such
		/// as GameObject[] are cloned, with elements inside the copied tree swapped for their
		/// copies. Unity instead serializes the original, so a copied script gets its own list, and
		/// a public field marked NonSerialized or of a type Unity cannot serialize is not copied
		/// there but is copied here.
		/// </summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engine = from.GetType().Assembly == typeof(Engine).Assembly;
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
				{
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					object v = f.GetValue(from);
					Object o = v as Object;
					if (!ReferenceEquals(o, null) && map.ContainsKey(o)) v = map[o];
					else if (v is Object[])
					{
						Array a = (Array)((Array)v).Clone();
						for (int i = 0; i < a.Length; i++)
						{
							Object e = a.GetValue(i) as Object;
							if (!ReferenceEquals(e, null) && map.ContainsKey(e)) a.SetValue(map[e], i);
						}
						v = a;
					}
					f.SetValue(to, v);
				}
			if (from is Behaviour) ((Behaviour)to).enabledRaw = ((Behaviour)from).enabled;
		}

		/// <summary>Runs one frame: messages, Start, fixed steps with physics, Invoke, Update, LateUpdate, OnGUI, then Destroy.</summary>
		public static void Frame()
		{
			// Each frame moves game time on by exactly frameTime times timeScale, whatever real
			// time passed. In Unity, deltaTime is the measured length of the last frame, so here a
			// run repeats frame for frame.
			Time.BeginFrame(frameTime);
			List<Action> actions = nextFrame;
			nextFrame = new List<Action>();
			foreach (Action a in actions) a();

			foreach (Component c in LiveComponents())
				if (c is MonoBehaviour && !c.started && !c.destroyed && c.go.IsLive && c.IsEnabled) { c.started = true; Call(c, "Start", NoArg); }

			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime && Time.timeScale > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixed = true;
				foreach (Component c in LiveComponents())
					if (c.started && !c.destroyed && c.IsEnabled) Call(c, "FixedUpdate", NoArg);
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixed = false;
			}

			foreach (Tuple<MonoBehaviour, string, float> inv in invokes.ToArray())
				if (inv.Item3 <= Time.time)
				{
					invokes.Remove(inv);
					if (!inv.Item1.destroyed) Call(inv.Item1, inv.Item2, NoArg);
				}

			foreach (string phase in new[] { "Update", "LateUpdate" })
				foreach (Component c in LiveComponents())
					if (c.started && !c.destroyed && c.IsEnabled && c.go.IsLive) Call(c, phase, NoArg);

			GUI.RunEvents(() =>
			{
				foreach (Component c in LiveComponents())
					if (c is MonoBehaviour && !c.destroyed && c.IsEnabled && c.go.IsLive)
					{
						GUI.BeginScript();
						Call(c, "OnGUI", NoArg);
					}
			});
			Input.EndFrame();

			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
				if (d.Value <= Time.time)
				{
					destroyQueue.Remove(d);
					DestroyNow(d.Key);
				}
		}

		/// <summary>Sends OnApplicationPause to the scripts of the active objects, as the phone does when the app goes to the background or comes back.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (Component c in LiveComponents())
				if (c is MonoBehaviour) Call(c, "OnApplicationPause", paused);
		}
	}
}
