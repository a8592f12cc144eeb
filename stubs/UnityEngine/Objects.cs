// Stand-in for Unity's object model: Object, GameObject, Component, Transform, MonoBehaviour, assets, Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Instantiate(original, position, rotation); }
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!ReferenceEquals(obj, null)) Engine.QueueDestroy(obj, t); }
	}

	public class HideInInspector : Attribute { }
	public class SerializeField : Attribute { }

	public sealed class GameObject : Object
	{
		internal bool active = true;
		internal bool inScene;
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			Transform t = new Transform();
			t.go = this;
			components.Add(t);
			inScene = true;
			Engine.roots.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parentTransform)
					if (!t.go.active) return false;
				return true;
			}
		}
		internal bool IsLive { get { return !destroyed && transform.Root.go.inScene && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			Engine.Refresh(this);
			return c;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components)
				if (!c.destroyed && c is T) return c as T;
			return null;
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
		{
			List<T> list = new List<T>();
			Collect(transform, list, includeInactive);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, List<T> list, bool includeInactive) where T : class
		{
			if (t.go.destroyed || (!includeInactive && !t.go.active)) return;
			foreach (Component c in t.go.components)
				if (!c.destroyed && c is T) list.Add(c as T);
			foreach (Transform child in t.children.ToArray()) Collect(child, list, includeInactive);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SendMessage(string methodName) { Engine.Send(this, methodName, Engine.NoArg); }
		public void SendMessage(string methodName, object value) { Engine.Send(this, methodName, value); }

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.AllLive())
				if (go.name == name) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in Engine.AllLive())
				if (go.tag == tag) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.AllLive())
				if (go.tag == tag) list.Add(go);
			return list.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, enabledCalled, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		internal virtual bool IsEnabled { get { return true; } }

		public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponentsInChildren<T>() where T : class { return go.GetComponentsInChildren<T>(); }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Renderer renderer { get { return go.renderer; } }
		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set { if (isEnabled == value) return; isEnabled = value; Engine.Refresh(go); }
		}
		internal override bool IsEnabled { get { return isEnabled; } }
		internal bool enabledRaw { set { isEnabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }
		public void Invoke(string methodName, float time) { Engine.QueueInvoke(this, methodName, time); }
	}

	public enum Space { World, Self }

	public sealed class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform Root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				else Engine.roots.Remove(go);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				else { go.inScene = true; Engine.roots.Add(go); }
				// World position and rotation are restored, but localScale is left as it was,
				// whereas setting parent in Unity also keeps world scale.
				position = p;
				rotation = r;
				Engine.Refresh(go);
			}
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			for (Transform t = this; t != null; t = t.parentTransform)
				p = t.localRotation * Vector3.Scale(t.localScale, p) + t.localPosition;
			return p;
		}
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentTransform != null) p = parentTransform.InverseTransformPoint(p);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.children)
					if (!c.go.destroyed && c.go.name == part) { found = c; break; }
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
		public void LookAt(Transform target) { LookAt(target.position); }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Font : Object { }
	public class AudioClip : Object { }
	public class TextAsset : Object { public string text = string.Empty; }
	public class Material : Object { public Texture mainTexture; }

	public class Renderer : Component
	{
		Material mat;
		public bool enabled = true;
		/// <summary>
		/// On first read this stub hands out a new empty Material; Unity's getter gives an instance
		/// copy of the renderer's shared material.
		/// </summary>
		public Material material { get { if (mat == null) mat = new Material(); return mat; } set { mat = value; } }
	}

	public class YieldInstruction { }
	/// <summary>
	/// Here the seconds are dropped; in Unity, a coroutine that yields this resumes only after that
	/// much scaled time.
	/// </summary>
	public class WaitForSeconds : YieldInstruction { public WaitForSeconds(float seconds) { } }

	public static class Resources
	{
		/// <summary>The folder of text assets (the game's Resources folder, copied beside the program).</summary>
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		/// <summary>Width and height of every blank placeholder texture.</summary>
		public const int placeholderSize = 64;
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static void Reset() { cache.Clear(); }

		/// <summary>Registers a prefab under its path; it leaves the scene and is only copied from.</summary>
		public static void Register(string path, GameObject prefab)
		{
			Engine.roots.Remove(prefab);
			prefab.inScene = false;
			cache[path] = prefab;
		}

		public static Object Load(string path)
		{
			Object o;
			if (cache.TryGetValue(path, out o)) return o;
			foreach (string ext in new[] { ".xml", ".txt", ".bytes", ".json" })
			{
				string file = Path.Combine(root, path + ext);
				if (File.Exists(file))
				{
					o = new TextAsset { name = path, text = File.ReadAllText(file) };
					break;
				}
			}
			// A path with no matching text file becomes a blank placeholder texture here, where
			// Unity's Resources.Load returns null for a missing asset.
			if (o == null) o = new Texture2D(placeholderSize, placeholderSize) { name = path };
			cache[path] = o;
			return o;
		}

		/// <summary>
		/// This is empty here, whereas Unity's frees unreferenced assets and returns an
		/// AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}
}
