// Stand-in for the Unity engine (UnityEngine): GameObject (activation, tags, Find, components, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		readonly Transform transformValue;
		internal bool activeSelfValue = true;
		internal bool asset;     // a prefab (Driver.Prefab) and everything below it: not in the scene
		internal bool wasActive; // the activation state the components were last told about
		string tagValue = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { wasActive = true; }
		internal GameObject(string name, Transform parent)
		{
			this.name = name;
			transformValue = new Transform { go = this };
			components.Add(transformValue);
			Driver.objects.Add(this);
			if (parent != null) transformValue.Attach(parent);
		}

		public Transform transform { get { return transformValue; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any string is stored, including a tag that Unity has not defined, and null is stored as
		/// "Untagged"; Unity throws a UnityException when asked to set an undefined tag.
		/// </summary>
		public string tag { get { return tagValue; } set { tagValue = value ?? "Untagged"; } }
		/// <summary>
		/// Any int is stored in this stub, while Unity only accepts layers 0 to 31 and logs an
		/// error for any other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// A tag Unity has not defined simply gives false here, where Unity logs an error that the
		/// tag is not defined.
		/// </summary>
		public bool CompareTag(string tag) { return tagValue == tag; }

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return !destroyed && ActiveChain && !IsAsset; } }
		internal bool ActiveChain
		{
			get { for (Transform t = transformValue; t != null; t = t.parentValue) if (!t.go.activeSelfValue) return false; return true; }
		}
		internal bool IsAsset
		{
			get { for (Transform t = transformValue; t != null; t = t.parentValue) if (t.go.asset) return true; return false; }
		}
		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Driver.Refresh(this);
		}
		[Obsolete("Use activeInHierarchy or SetActive.")] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		[Obsolete("Use SetActive.")] public void SetActiveRecursively(bool state)
		{
			SetAll(transformValue, state);
			Driver.Refresh(this);
		}
		static void SetAll(Transform t, bool state)
		{
			t.go.activeSelfValue = state;
			foreach (Transform c in t.children) SetAll(c, state);
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			int slash = name.Length > 1 ? name.IndexOf('/', 1) : -1;
			bool rootOnly = name.StartsWith("/");
			string first = slash < 0 ? name.TrimStart('/') : name.Substring(rootOnly ? 1 : 0, slash - (rootOnly ? 1 : 0));
			foreach (GameObject go in Driver.objects)
			{
				if (go.destroyed || go.name != first || !go.activeInHierarchy || (rootOnly && go.transform.parent != null)) continue;
				if (slash < 0) return go;
				Transform t = go.transform.Find(name.Substring(slash + 1));
				if (t != null && t.go.activeInHierarchy) return t.go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// Here and in FindGameObjectsWithTag, a tag Unity has not defined just finds nothing (null
		/// or an empty array), whereas Unity throws a UnityException.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Driver.objects) if (!go.destroyed && go.tagValue == tag && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var found = new List<GameObject>();
			foreach (GameObject go in Driver.objects) if (!go.destroyed && go.tagValue == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform) || componentType.IsAbstract || !typeof(Component).IsAssignableFrom(componentType))
				throw new ArgumentException("AddComponent: cannot add a " + componentType.Name);
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && wasActive) Driver.Activate(mb);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
		public Component[] GetComponents(Type type)
		{
			var found = new List<Component>();
			Collect(type, found, false, false);
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			var found = new List<Component>();
			Collect(type, found, true, false);
			return found.Count > 0 ? found[0] : null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			var found = new List<Component>();
			Collect(type, found, true, includeInactive);
			return found.ToArray();
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transformValue; t != null; t = t.parentValue)
			{
				if (!t.go.ActiveChain) continue;
				Component c = t.go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		void Collect(Type type, List<Component> found, bool children, bool includeInactive)
		{
			if (children && !includeInactive && !ActiveChain) return;
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			if (children) foreach (Transform t in transformValue.children) t.go.Collect(type, found, true, includeInactive);
		}
		static T[] Cast<T>(Component[] all) { var r = new T[all.Length]; for (int i = 0; i < all.Length; i++) r[i] = (T)(object)all[i]; return r; }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Driver.Send(this, methodName, value, false) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Driver.Send(this, methodName, value, true) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
	}
}
