// Stand-in for the Unity engine (UnityEngine): the Driver that runs frames (the host's part), and the scene it runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine
{
	public static class Driver
	{
		internal const int WaitFrame = 0, WaitSeconds = 1, WaitEndOfFrame = 2, WaitDone = 3, WaitCoroutine = 4;
		const double Eps = 1e-5;

		sealed class Invocation
		{
			internal MonoBehaviour mb;
			internal string name;
			internal double due;
			internal float rate;
			internal int frame;
			internal bool dead;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> live = new List<MonoBehaviour>(); // awoken, in awake order
		static List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, double>> pending = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static readonly Dictionary<Type, PropertyInfo> isDoneProps = new Dictionary<Type, PropertyInfo>();
		static int frame, phase;
		static bool inFrame;

		// Destroys every object, clears registered resources, and resets time, input, screen, ads, keyboard and PlayerPrefs.
		public static void NewScene(string playerPrefsPath = null)
		{
			for (int pass = 0; pass < 5 && objects.Exists(g => !g.destroyed); pass++) // OnDestroy may create objects
				foreach (GameObject go in objects.ToArray()) if (go.transform.parentValue == null) DestroyNow(go);
			objects.Clear(); live.Clear(); startQueue.Clear(); coroutines.Clear(); invokes.Clear(); pending.Clear();
			Resources.registered.Clear(); Resources.loaded.Clear();
			Time.Reset();
			frame = 0;
			Input.Reset();
			Screen.SetSize(1024, 768);
			Advertisement.Reset();
			TouchScreenKeyboard.Reset();
			PlayerPrefs.UseFile(playerPrefsPath);
		}

		/// <summary>
		/// Runs one simulated frame with no FixedUpdate or physics step, unlike Unity, which calls
		/// FixedUpdate every fixedDeltaTime of game time.
		/// </summary>
		public static void Frame(float step = 1f / 30f)
		{
			inFrame = true;
			Time.deltaTime = step * Time.timeScale;
			Time.unscaledDeltaTime = step;
			Input.BeginFrame();
			RunStarts();
			Each("Update");
			Resume(false);
			RunInvokes();
			Each("LateUpdate");
			// OnGUI is called once per frame here, whereas Unity calls it once per GUI event, so
			// several times a frame.
			Each("OnGUI");
			Resume(true);
			RunDestroys();
			live.RemoveAll(m => m.destroyed);
			objects.RemoveAll(g => g.destroyed);
			coroutines.RemoveAll(c => c.done);
			inFrame = false;
			frame++;
			Time.deltaTime = step * Time.timeScale;
			Time.now += Time.deltaTime;
			Time.realNow += step;
		}
		public static void RunFrames(int count, float step = 1f / 30f) { for (int i = 0; i < count; i++) Frame(step); }
		public static void RunSeconds(float seconds, float step = 1f / 30f) { RunFrames((int)Math.Ceiling(seconds / step - 1e-4), step); }

		public static void Register(string path, Object asset) { Resources.registered[path] = asset; }
		// Marks go and its children as an asset: out of the scene; Instantiate(prefab) gives an active scene copy.
		public static GameObject Prefab(GameObject go)
		{
			go.asset = true;
			Refresh(go);
			return go;
		}

		public static void SetScreenSize(int w, int h) { Screen.SetSize(w, h); }
		public static void SetMousePosition(Vector3 p) { Input.SetMousePosition(p); }
		public static void SetMouseButton(int button, bool down) { Input.SetMouseButton(button, down); }
		public static void SetKey(KeyCode key, bool down) { Input.SetKey(key, down); }
		public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
		public static void SetKeyboard(string text, bool done) { TouchScreenKeyboard.SetInput(text, done); }
		public static void SetAd(bool ready, ShowResult result) { Advertisement.SetAd(ready, result); }

		// ---- messages ----

		internal static bool IsCoreType(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(GameObject) || t == typeof(Transform);
		}

		static MethodInfo Method(Type type, string name, int args)
		{
			var key = (type, name, args);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == args) { found = m; break; }
			methods[key] = found;
			return found;
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null); }
			catch (Exception e) { Debug.LogException(e); return null; }
		}

		static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = Method(mb.GetType(), name, 0);
			return m == null ? null : Invoke(mb, m, null);
		}

		static void Each(string message)
		{
			foreach (MonoBehaviour mb in live.ToArray())
				if (mb.started && !mb.destroyed && mb.enabledValue && mb.go.wasActive) Call(mb, message);
		}

		internal static bool Send(GameObject go, string name, object value, bool broadcast)
		{
			if (!go.activeInHierarchy) return true;
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) continue;
				MethodInfo m1 = Method(mb.GetType(), name, 1), m0 = Method(mb.GetType(), name, 0);
				if (m1 != null && (value != null ? m1.GetParameters()[0].ParameterType.IsInstanceOfType(value) : m0 == null))
					Invoke(mb, m1, new object[] { value });
				else if (m0 != null) Invoke(mb, m0, null);
				else continue;
				any = true;
			}
			if (broadcast) foreach (Transform t in go.transform.children.ToArray()) any |= Send(t.go, name, value, true);
			return any;
		}

		// ---- activation ----

		// Tells the components of go and its children about a change of activeInHierarchy.
		internal static void Refresh(GameObject go)
		{
			if (go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (now != go.wasActive)
			{
				go.wasActive = now;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed || go.wasActive != now) continue;
					if (now) Activate(mb); else Deactivate(mb);
				}
			}
			foreach (Transform t in go.transform.children.ToArray()) Refresh(t.go);
		}

		internal static void Activate(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				live.Add(mb);
				startQueue.Add(mb);
				Call(mb, "Awake");
			}
			if (!mb.destroyed && mb.enabledValue && mb.go.wasActive && !mb.onEnableCalled)
			{
				mb.onEnableCalled = true;
				Call(mb, "OnEnable");
			}
		}

		static void Deactivate(MonoBehaviour mb)
		{
			if (mb.onEnableCalled)
			{
				mb.onEnableCalled = false;
				Call(mb, "OnDisable");
			}
			StopAll(mb);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.awoken || mb.destroyed || !mb.go.wasActive) return;
			if (mb.enabledValue && !mb.onEnableCalled) { mb.onEnableCalled = true; Call(mb, "OnEnable"); }
			else if (!mb.enabledValue && mb.onEnableCalled) { mb.onEnableCalled = false; Call(mb, "OnDisable"); }
		}

		static void RunStarts()
		{
			var kept = new List<MonoBehaviour>();
			for (int i = 0; i < startQueue.Count; i++)
			{
				MonoBehaviour mb = startQueue[i];
				if (mb.destroyed || mb.started || DestroyDue(mb)) continue;
				if (!mb.enabledValue || !mb.go.wasActive) { kept.Add(mb); continue; }
				mb.started = true;
				IEnumerator routine = Call(mb, "Start") as IEnumerator;
				if (routine != null) mb.StartCoroutine(routine);
			}
			startQueue = kept;
		}

		// ---- destruction ----

		// As in Unity: a behaviour destroyed (with no delay) before its first frame, or in its tree, gets no Start.
		static bool DestroyDue(MonoBehaviour mb)
		{
			for (Transform t = mb.transform; t != null; t = t.parentValue)
				if (pending.Exists(p => p.Value <= Time.now + Eps && ReferenceEquals(p.Key, t.gameObject))) return true;
			return pending.Exists(p => p.Value <= Time.now + Eps && ReferenceEquals(p.Key, mb));
		}

		internal static void ScheduleDestroy(Object obj, float t) { pending.Add(new KeyValuePair<Object, double>(obj, Time.now + t)); }

		static void RunDestroys()
		{
			var due = new List<Object>();
			pending.RemoveAll(p => { bool d = Time.now >= p.Value - Eps; if (d) due.Add(p.Key); return d; });
			foreach (Object o in due) DestroyNow(o);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				DestroyTree(go);
				if (go.transform.parentValue != null) go.transform.Attach(null);
			}
			else if (c is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (c != null)
			{
				if (c is MonoBehaviour) Teardown((MonoBehaviour)c);
				c.destroyed = true;
				if (c.go != null) c.go.components.RemoveAll(x => ReferenceEquals(x, c));
			}
			else obj.destroyed = true;
		}

		// As in Unity: the tree's behaviours are all disabled, then all destroyed, and its components stay reachable until then.
		static void DestroyTree(GameObject go)
		{
			if (go.destroyed) return;
			MonoBehaviour[] tree = go.GetComponentsInChildren<MonoBehaviour>(true);
			foreach (MonoBehaviour mb in tree) Deactivate(mb);
			foreach (MonoBehaviour mb in tree) Teardown(mb);
			MarkDestroyed(go);
		}

		static void MarkDestroyed(GameObject go)
		{
			foreach (Transform t in go.transform.children.ToArray()) MarkDestroyed(t.go);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			go.wasActive = false;
		}

		static void Teardown(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			Deactivate(mb);
			if (mb.awoken) Call(mb, "OnDestroy");
			CancelInvoke(mb, null);
			StopAll(mb);
		}

		// ---- lookup ----

		// Components (and GameObjects) of a type: active scene objects, or (all) every object including prefabs and the registered assets loaded.
		internal static Object[] Find(Type type, bool all)
		{
			var found = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || (!all && !go.activeInHierarchy) || (all && Resources.Unloaded(go.transform.root.gameObject))) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			if (all)
				foreach (Object o in Resources.registered.Values)
					if (o && !Resources.Unloaded(o) && type.IsInstanceOfType(o) && !found.Exists(x => ReferenceEquals(x, o))) found.Add(o);
			Object[] result = typeof(Object).IsAssignableFrom(type) ? (Object[])Array.CreateInstance(type, found.Count) : new Object[found.Count];
			found.CopyTo(result);
			return result;
		}

		// ---- coroutines ----

		static int YieldFrame { get { return inFrame ? frame : frame - 1; } }

		/// <summary>
		/// Any object with a public bool isDone makes a coroutine wait until it is true, whereas
		/// Unity waits this way only on its own yield types such as AsyncOperation and resumes
		/// after one frame for other objects.
		/// </summary>
		static PropertyInfo IsDone(Type t)
		{
			PropertyInfo p;
			if (!isDoneProps.TryGetValue(t, out p))
			{
				p = t.GetProperty("isDone", BindingFlags.Instance | BindingFlags.Public);
				isDoneProps[t] = p = p != null && p.PropertyType == typeof(bool) ? p : null;
			}
			return p;
		}

		// Runs the coroutine until it yields something to wait for, or ends.
		internal static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator e = co.stack.Peek();
				bool more;
				try { more = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); Stop(co); return; }
				if (co.done) return;
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count > 0) continue;
					co.done = true;
					foreach (Coroutine w in co.waiters.ToArray()) if (!w.done && w.waitOn == co) Step(w);
					co.waiters.Clear();
					return;
				}
				object y = e.Current;
				co.frame = YieldFrame;
				co.waitOn = null;
				co.wait = WaitFrame;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				Coroutine other = y as Coroutine;
				if (other != null)
				{
					if (other.done) continue;
					co.wait = WaitCoroutine;
					co.waitOn = other;
					other.waiters.Add(co);
				}
				else if (y is WaitForSeconds) { co.wait = WaitSeconds; co.until = Time.now + ((WaitForSeconds)y).seconds; }
				else if (y is WaitForEndOfFrame) { co.wait = WaitEndOfFrame; co.frame = phase; }
				else if (y != null && IsDone(y.GetType()) != null) { co.wait = WaitDone; co.waitOn = y; }
				return;
			}
		}

		static void Resume(bool endOfFrame)
		{
			int started = ++phase;
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.owner.destroyed) continue;
				bool run;
				switch (co.wait)
				{
					case WaitFrame: run = !endOfFrame && co.frame < frame; break;
					case WaitSeconds: run = !endOfFrame && co.frame < frame && Time.now >= co.until - Eps; break;
					case WaitDone: run = !endOfFrame && co.frame < frame && (bool)IsDone(co.waitOn.GetType()).GetValue(co.waitOn); break;
					case WaitEndOfFrame: run = endOfFrame && co.frame < started; break;
					default: run = false; break;
				}
				if (run) Step(co);
			}
		}

		internal static void Stop(Coroutine co) { co.done = true; co.waiters.Clear(); }
		internal static void StopAll(MonoBehaviour mb) { foreach (Coroutine co in coroutines) if (co.owner == (object)mb) Stop(co); }

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate)
		{
			invokes.Add(new Invocation { mb = mb, name = name, due = Time.now + time, rate = rate, frame = YieldFrame });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string name)
		{
			foreach (Invocation i in invokes) if (i.mb == (object)mb && (name == null || i.name == name)) i.dead = true;
		}
		internal static bool IsInvoking(MonoBehaviour mb, string name)
		{
			foreach (Invocation i in invokes) if (!i.dead && i.mb == (object)mb && (name == null || i.name == name)) return true;
			return false;
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.dead) continue;
				if (i.mb.destroyed) { i.dead = true; continue; }
				if (i.frame >= frame || Time.now < i.due - Eps) continue;
				if (i.rate > 0f) i.due += i.rate; else i.dead = true;
				MethodInfo m = Method(i.mb.GetType(), i.name, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.name + " couldn't be called.");
				else Invoke(i.mb, m, null);
			}
			invokes.RemoveAll(i => i.dead);
		}
	}
}
