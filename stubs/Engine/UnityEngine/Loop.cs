// Stand-in for the Unity engine: the player loop (lifecycle messages, Invoke, coroutines, destroy), Time, Debug and the EngineHost API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal IEnumerator root;
		internal string methodName;
		internal double wake;
		internal Coroutine waitFor;
		internal bool done;
		internal int lastFrame;
	}

	public static class Time
	{
		internal static double now;
		static Stopwatch clock = Stopwatch.StartNew();
		public static float time => (float)now;
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
		public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
	}

	public static class Debug
	{
		/// <summary>
		/// Log writes to standard error in this stub, where Unity writes to its own console and
		/// player log; the warning and error calls differ from Log only by a text prefix here.
		/// </summary>
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
	}

	public static class EngineHost
	{
		public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

		// Destroys every object at once and clears time, scene, invokes, coroutines and the Resources cache.
		public static void Reset()
		{
			for (int pass = 0; pass < 3; pass++)
				foreach (GameObject go in Runtime.objects.ToArray()) if (go.transform.parentT == null) Runtime.DestroyNow(go);
			foreach (GameObject go in Runtime.objects.ToArray()) Runtime.MarkDestroyed(go);
			Runtime.behaviours.Clear();
			Runtime.colliders.Clear();
			Runtime.invokes.Clear();
			Runtime.coroutines.Clear();
			Runtime.pending.Clear();
			Physics.pairs.Clear();
			Time.now = 0;
			Time.frameCount = 0;
			Time.deltaTime = 0;
			Time.timeScale = 1f;
			SceneManagement.SceneManager.active = "";
			Resources.cache.Clear();
		}

		public static void Frame() => Runtime.Frame();
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Runtime.Frame(); }
		public static List<GameObject> AllObjects() => Runtime.objects.FindAll(go => !go.destroyed);

		public static void ApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused, true);
		public static void ApplicationQuit() => Broadcast("OnApplicationQuit", null, false);

		// An application message goes to every live, enabled behaviour.
		static void Broadcast(string message, object arg, bool hasArg)
		{
			foreach (MonoBehaviour mb in Runtime.behaviours.ToArray())
				if (!mb.destroyed && mb.onEnabled) Runtime.Call(mb, message, arg, hasArg);
		}
	}

	internal static class Runtime
	{
		internal class InvokeEntry { public MonoBehaviour mb; public string method; public double time; public float rate; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Collider> colliders = new List<Collider>();
		internal static List<InvokeEntry> invokes = new List<InvokeEntry>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, double>> pending = new List<KeyValuePair<Object, double>>();
		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// ---- scene membership and activation ----
		internal static void Register(GameObject go)
		{
			go.inScene = true;
			objects.Add(go);
			foreach (Component c in go.comps) RegisterComp(c);
		}
		static void RegisterComp(Component c)
		{
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			else if (c is Collider col) colliders.Add(col);
		}
		internal static void Added(Component c)
		{
			RegisterComp(c);
			Wake(c);
		}

		// Puts template trees (built or copied) into the scene, then wakes the active ones.
		internal static void Spawn(IList<GameObject> roots)
		{
			foreach (GameObject r in roots) RegisterTree(r);
			foreach (GameObject r in roots) if (r.activeInHierarchy) Propagate(r, true, true);
		}
		static void RegisterTree(GameObject go)
		{
			Register(go);
			foreach (Transform t in go.transform.children) RegisterTree(t.go);
		}

		internal static void Propagate(GameObject go, bool on, bool top)
		{
			if (!top && !go.activeSelfValue) return;
			foreach (Component c in go.comps.ToArray()) if (on) Wake(c); else Sleep(c);
			foreach (Transform t in go.transform.children.ToArray()) Propagate(t.go, on, false);
		}
		static void Wake(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.go.inScene || !mb.go.activeInHierarchy) return;
			if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null, false); }
			if (mb.enabledValue && !mb.onEnabled && !mb.destroyed && mb.go.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable", null, false); }
		}
		static void Sleep(Component c)
		{
			if (!(c is MonoBehaviour mb)) return;
			foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
			if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable", null, false); }
		}
		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.go == null || !mb.go.inScene || mb.destroyed || !mb.go.activeInHierarchy) return;
			if (mb.enabledValue) Wake(mb);
			else if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable", null, false); }
		}

		// ---- messages ----
		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo any = null;
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == argc) { found = m; break; }
					if (n <= 1 && any == null) any = m;
				}
				found ??= any;
				if (found != null) break;
			}
			methods[key] = found;
			return found;
		}

		// Calls a message by name (private too); returns whether the method exists. Exceptions are logged.
		internal static bool Call(MonoBehaviour mb, string name, object arg, bool hasArg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, hasArg ? 1 : 0);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new object[] { arg == null && pt.IsValueType ? Activator.CreateInstance(pt) : arg };
			}
			try
			{
				if (m.Invoke(mb, args) is IEnumerator e && mb.go != null && !mb.destroyed) StartCoroutine(mb, e, null);
			}
			catch (TargetInvocationException ex) { Debug.LogError(ex.InnerException); }
			catch (ArgumentException ex) { Debug.LogError(name + ": " + ex.Message); }
			return true;
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
		{
			invokes.Add(new InvokeEntry { mb = mb, method = method, time = Time.now + time, rate = rate });
		}
		static void RunInvokes()
		{
			var due = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(invokes.FindAll(i => i.time <= Time.now + 1e-5), i => i.time));
			foreach (InvokeEntry e in due)
			{
				if (!invokes.Contains(e)) continue;
				if (e.mb.destroyed) { invokes.Remove(e); continue; }
				if (e.rate < 0) invokes.Remove(e); else e.time += Math.Max(e.rate, 1e-4);
				if (!Call(e.mb, e.method, null, false))
					Debug.LogError("Trying to Invoke method: " + e.mb.GetType().Name + "." + e.method + " couldn't be called.");
			}
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator e, string name)
		{
			if (e == null) return null;
			if (mb.go == null || !mb.go.inScene || !mb.go.activeInHierarchy || mb.destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = mb, root = e, methodName = name };
			c.stack.Push(e);
			coroutines.Add(c);
			Step(c);
			return c;
		}
		static void Step(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			c.wake = 0;
			while (!c.done)
			{
				IEnumerator top = c.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception ex) { Debug.LogError(ex); c.done = true; return; }
				if (c.done) return;
				if (!more)
				{
					c.stack.Pop();
					if (c.stack.Count == 0) c.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
				if (y is Coroutine other) { if (other.done) continue; c.waitFor = other; return; }
				if (y is WaitForSeconds w) c.wake = Time.now + w.seconds - 1e-5;
				return;
			}
		}
		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				if (c.lastFrame == Time.frameCount || Time.now < c.wake) continue;
				if (c.waitFor != null) { if (!c.waitFor.done) continue; c.waitFor = null; }
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- destroy ----
		internal static void Destroy(Object obj, float t)
		{
			if (Object.IsNull(obj)) return;
			pending.Add(new KeyValuePair<Object, double>(obj, Time.now + t));
		}
		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			GameObject owner = obj is Component oc ? oc.go : obj as GameObject;
			if (owner != null && !owner.inScene) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
			if (obj is GameObject go)
			{
				if (go.inScene) Notify(go);
				if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
				go.transform.parentT = null;
				MarkDestroyed(go);
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
			else if (obj is Component c)
			{
				if (c.go != null && c.go.inScene) { Sleep(c); if (c is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy", null, false); }
				c.go?.comps.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}
		static void Notify(GameObject go)
		{
			foreach (Component c in go.comps.ToArray())
			{
				Sleep(c);
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy", null, false);
			}
			foreach (Transform t in go.transform.children.ToArray()) Notify(t.go);
		}
		internal static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			foreach (Component c in go.comps) c.destroyed = true;
			foreach (Transform t in go.transform.children) MarkDestroyed(t.go);
		}
		static void RunDestroys()
		{
			var due = pending.FindAll(p => p.Value <= Time.now + 1e-5);
			pending.RemoveAll(p => p.Value <= Time.now + 1e-5);
			foreach (var p in due) DestroyNow(p.Key);
			invokes.RemoveAll(i => i.mb.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			colliders.RemoveAll(c => c.destroyed);
		}

		// ---- the frame ----
		static void Pass(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.onEnabled && mb.started) Call(mb, message, null, false);
		}
		static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.onEnabled && !mb.started) { mb.started = true; Call(mb, "Start", null, false); }
		}

		internal static void Frame()
		{
			Time.frameCount++;
			// Every frame advances time by a fixed 0.02 seconds times timeScale, unlike Unity,
			// where deltaTime is the measured time of the last frame. fixedDeltaTime is never read
			// here, so setting it changes nothing, while in Unity it sets the physics step.
			// Example: with timeScale 0.5, deltaTime is 0.01, and ten frames move Time.time by
			// 0.1.
			Time.deltaTime = 0.02f * Time.timeScale;
			Time.now += Time.deltaTime;
			RunStarts();
			if (Time.timeScale > 0)
			{
				// FixedUpdate and the trigger pass run exactly once per frame while timeScale is
				// above zero. Unity instead runs FixedUpdate zero or more times per frame, in
				// fixedDeltaTime steps, to keep up with elapsed time.
				Pass("FixedUpdate");
				Physics.TriggerPass();
			}
			RunStarts();
			Pass("Update");
			RunInvokes();
			RunCoroutines();
			RunStarts();
			Pass("LateUpdate");
			RunDestroys();
		}
	}
}
