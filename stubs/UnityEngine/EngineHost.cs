// The stand-in's host loop (not a Unity type): it owns the scene's objects, sends the messages by reflection, runs the
// coroutines and the end-of-frame destroys, and steps frames for the player (stubs/Player) and the tests.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal sealed class Routine
		{
			internal MonoBehaviour owner;
			internal IEnumerator root;
			internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			internal readonly Coroutine handle = new Coroutine();
			internal int readyFrame;
			internal float resumeAt;
			internal Coroutine waitFor;
			internal AsyncOperation waitOp;
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		static readonly ConcurrentQueue<Action> mainThreadQueue = new ConcurrentQueue<Action>();
		static readonly ConcurrentDictionary<(Type, string), MethodInfo[]> methodCache = new ConcurrentDictionary<(Type, string), MethodInfo[]>();
		static readonly HashSet<Component> awoken = new HashSet<Component>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly Stopwatch realClock = Stopwatch.StartNew();
		static double lastRealStep = -1;
		static int mainThreadId = Thread.CurrentThread.ManagedThreadId;

		/// <summary>The machine's proxy setting for WWW and UnityWebRequest (an http:// URL; null sends directly).</summary>
		public static string Proxy { get; set; }

		/// <summary>What OnGUI drew in the last frame, one line per control.</summary>
		public static string GuiText { get; private set; } = "";

		public static GameObject[] AllGameObjects => objects.Where(o => !o.destroyed).ToArray();
		internal static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == mainThreadId;

		internal static void Register(GameObject go) => objects.Add(go);
		internal static void Unregister(GameObject go) => objects.Remove(go);

		/// <summary>Runs an action on the main loop at the start of the next frame.</summary>
		public static void Post(Action action) => mainThreadQueue.Enqueue(action);

		/// <summary>Presses the button, toggle or grid cell with this label the next time OnGUI draws it.</summary>
		public static void Click(string label) => Recorder.Click(label);

		/// <summary>Types the text into the Nth text field (from 1, in drawing order) the next time OnGUI draws it.</summary>
		public static void Type(int field, string text) => Recorder.Type(field, text);

		/// <summary>Adds a component with its serialized fields set by init before Awake, as a scene load does.</summary>
		public static Component AddComponent(GameObject go, Type type, Action<Component> init)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
				throw new ArgumentException("AddComponent: " + type + " is not a concrete Component");
			var c = (Component)Activator.CreateInstance(type, nonPublic: true);
			c.gameObject = go;
			go.Components.Add(c);
			init?.Invoke(c);
			if (go.activeInHierarchy) Wake(c);
			return c;
		}

		static void Wake(Component c)
		{
			if (!awoken.Add(c)) return;
			Send(c, "Awake", null);
			if (c is Behaviour b && b.enabled && !c.destroyed) SendEnable(b);
		}

		internal static void SendEnable(Behaviour b)
		{
			if (!awoken.Contains(b)) { Wake(b); return; }
			Send(b, "OnEnable", null);
		}

		internal static void SendDisable(Behaviour b)
		{
			if (awoken.Contains(b)) Send(b, "OnDisable", null);
			if (!b.gameObject.activeInHierarchy) StopAllCoroutines(b as MonoBehaviour);
		}

		internal static void ActivateChanged(GameObject go, bool active)
		{
			foreach (Component c in go.Components.ToArray())
			{
				if (active && !awoken.Contains(c)) Wake(c);
				else if (c is Behaviour b && b.enabled)
				{
					if (active) SendEnable(b);
					else SendDisable(b);
				}
			}
		}

		// ---- messages ----

		static MethodInfo[] Methods(Type type, string name) => methodCache.GetOrAdd((type, name), key =>
		{
			for (Type t = key.Item1; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo[] found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == key.Item2 && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition).ToArray();
				if (found.Length > 0) return found;
			}
			return new MethodInfo[0];
		});

		static MethodInfo Pick(MethodInfo[] candidates, object arg)
		{
			if (arg != null)
				foreach (MethodInfo m in candidates)
					if (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) return m;
			return candidates.FirstOrDefault(m => m.GetParameters().Length == 0) ?? (arg == null ? candidates.FirstOrDefault() : null);
		}

		/// <summary>Calls a message method of any access level (a returned IEnumerator runs as a coroutine); false when there is none.</summary>
		internal static bool Invoke(Component c, string name, object arg)
		{
			MethodInfo m = Pick(Methods(c.GetType(), name), arg);
			if (m == null) return false;
			object result = null;
			try { result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine);
			return true;
		}

		static void Send(Component c, string name, object arg)
		{
			if (c is MonoBehaviour) Invoke(c, name, arg);
		}

		/// <summary>Sends a message to every script on an active object (OnApplicationPause, OnApplicationQuit...).</summary>
		internal static void Broadcast(string name, object arg)
		{
			foreach (GameObject go in AllGameObjects)
				if (go.activeInHierarchy)
					foreach (Component c in go.Components.ToArray())
						if (!c.destroyed && c is Behaviour b && b.enabled) Send(c, name, arg);
		}

		public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

		internal static void CopyFields(Component from, Component to)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
						f.SetValue(to, f.GetValue(from));
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			var r = new Routine { owner = owner, root = routine };
			r.stack.Push(routine);
			routines.Add(r);
			Advance(r);
			return r.handle;
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine) =>
			Finish(routines.FirstOrDefault(r => r.owner == (object)owner && r.root == routine));

		internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine) =>
			Finish(routines.FirstOrDefault(r => r.owner == (object)owner && r.handle == routine));

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Routine r in routines.Where(r => r.owner == (object)owner).ToArray()) Finish(r);
		}

		static void Finish(Routine r)
		{
			if (r == null) return;
			routines.Remove(r);
			r.handle.done = true;
			r.stack.Clear();
		}

		static void Advance(Routine r)
		{
			r.waitFor = null;
			r.waitOp = null;
			r.resumeAt = 0f;
			while (r.stack.Count > 0)
			{
				if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) break;
				IEnumerator top = r.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					break;
				}
				if (r.handle.done) return; // stopped from inside itself
				if (!moved)
				{
					r.stack.Pop();
					continue;
				}
				switch (top.Current)
				{
					case Coroutine c when c.done:
						continue;
					case Coroutine c:
						r.waitFor = c;
						return;
					case WaitForSeconds w:
						r.resumeAt = Time.time + w.seconds;
						return;
					case AsyncOperation op:
						r.waitOp = op;
						return;
					case IEnumerator nested:
						r.stack.Push(nested);
						continue;
					default:
						r.readyFrame = Time.frameCount + 1;
						return;
				}
			}
			Finish(r);
		}

		static bool Ready(Routine r) =>
			r.waitFor != null ? r.waitFor.done
			: r.waitOp != null ? r.waitOp.isDone
			: r.resumeAt > 0f ? Time.time >= r.resumeAt
			: Time.frameCount >= r.readyFrame;

		// ---- destroy ----

		internal static void ScheduleDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.time + delay));

		internal static void DestroyNow(Object obj)
		{
			switch (obj)
			{
				case GameObject go:
					foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
					foreach (Component c in go.Components.ToArray().Reverse()) DestroyComponent(c);
					go.transform.parent = null;
					go.destroyed = true;
					objects.Remove(go);
					break;
				case Transform t:
					DestroyNow(t.gameObject);
					break;
				case Component c:
					DestroyComponent(c);
					c.gameObject.Components.Remove(c);
					break;
				default:
					obj.destroyed = true;
					break;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (awoken.Contains(c))
			{
				if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Send(c, "OnDisable", null);
				Send(c, "OnDestroy", null);
			}
			c.destroyed = true;
			awoken.Remove(c);
			started.Remove(c);
			if (c is MonoBehaviour mb) StopAllCoroutines(mb);
		}

		// ---- the loop ----

		static Behaviour[] Running() =>
			AllGameObjects.Where(go => go.activeInHierarchy)
				.SelectMany(go => go.Components.ToArray())
				.OfType<Behaviour>()
				.Where(b => b.enabled && !b.destroyed && awoken.Contains(b))
				.ToArray();

		/// <summary>Runs one frame; dt &lt; 0 takes the real time since the last frame.</summary>
		public static void Step(float dt = -1f)
		{
			mainThreadId = Thread.CurrentThread.ManagedThreadId;
			double now = realClock.Elapsed.TotalSeconds;
			if (dt < 0f) dt = lastRealStep < 0 ? 1f / 60f : (float)(now - lastRealStep);
			lastRealStep = now;
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;

			while (mainThreadQueue.TryDequeue(out Action action))
			{
				try { action(); }
				catch (Exception e) { Debug.LogException(e); }
			}

			Behaviour[] running = Running();
			foreach (Behaviour b in running)
				if (!b.destroyed && started.Add(b)) Send(b, "Start", null);
			foreach (Behaviour b in running)
				if (!b.destroyed && b.enabled) Send(b, "Update", null);
			foreach (Routine r in routines.ToArray())
				if (routines.Contains(r) && Ready(r)) Advance(r);
			foreach (Behaviour b in Running())
				if (started.Contains(b)) Send(b, "LateUpdate", null);

			Recorder.BeginFrame();
			foreach (Behaviour b in Running())
				if (started.Contains(b)) Send(b, "OnGUI", null);
			GuiText = Recorder.EndFrame();

			foreach (var entry in destroyQueue.ToArray())
				if (entry.at <= Time.time)
				{
					destroyQueue.Remove(entry);
					if (!entry.obj.destroyed) DestroyNow(entry.obj);
				}
		}

		public static void Run(int frames, float dt = -1f)
		{
			for (int i = 0; i < frames; i++) Step(dt);
		}

		/// <summary>Runs frames in real time (about 60 a second) until the condition holds or the timeout passes.</summary>
		public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
		{
			var watch = Stopwatch.StartNew();
			while (!condition())
			{
				if (watch.Elapsed.TotalSeconds > timeoutSeconds || Application.QuitRequested) return false;
				Thread.Sleep(15);
				Step();
			}
			return true;
		}

		public static void RunFor(float seconds) => RunUntil(() => false, seconds);

		/// <summary>Destroys every object and clears the loop, the clock and the engine's static state.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
				try { DestroyNow(go); } catch (Exception e) { Console.WriteLine(e); }
			objects.Clear();
			routines.Clear();
			destroyQueue.Clear();
			awoken.Clear();
			started.Clear();
			while (mainThreadQueue.TryDequeue(out _)) { }
			Recorder.Reset();
			GuiText = "";
			Time.time = 0f;
			Time.deltaTime = 0f;
			Time.frameCount = 0;
			lastRealStep = -1;
			Proxy = null;
			mainThreadId = Thread.CurrentThread.ManagedThreadId;
			Application.Reset();
			NativeCalls.All.Clear();
			SceneManagement.SceneManager.Reset();
		}
	}
}
