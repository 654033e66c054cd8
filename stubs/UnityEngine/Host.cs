// Stand-in for the Unity player loop: the host's own API (Load, Step, Run, SetPointer, SendApplicationPause, Logs)
// and the lifecycle behind it (Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/OnDisable/OnDestroy by name).
//
// Step order: Start for new components, FixedUpdate, trigger messages, WaitForFixedUpdate coroutines
// (these three are skipped while timeScale is 0, as Unity runs no fixed step then), Start for
// components added since, Update, coroutines (yield null, WaitForSeconds, Coroutine), LateUpdate,
// end-of-frame destroys, then a pending SceneManager.LoadScene.
//
// Prefabs: a GameObject under an inactive parent is never awake, takes no messages and is not
// found by Find/FindObjectOfType, so keeping prefab originals under an inactive holder makes them
// behave like assets; Instantiate copies the original's own activeSelf.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public static readonly List<string> Logs = new List<string>();
		public static bool Echo = true;

		static Action builder;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
		static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
		internal static string pendingScene;
		internal static string sceneName = "Main";

		// Registers the builder, drops every object without messages, resets Time and the pointer, runs the builder.
		public static void Load(Action sceneBuilder)
		{
			builder = sceneBuilder;
			foreach (var go in objects)
			{
				go.destroyed = true;
				foreach (var c in go.components) c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingStart.Clear();
			pendingDestroy.Clear();
			Triggers.Reset();
			Camera.all.Clear();
			Time.Reset();
			Input.Reset();
			pendingScene = null;
			sceneName = "Main";
			builder();
		}

		public static void Step()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			RunStarts();
			if (Time.deltaTime > 0f)
			{
				Broadcast(0);
				Triggers.Step();
				ResumeCoroutines(true);
			}
			RunStarts();
			Broadcast(1);
			ResumeCoroutines(false);
			Broadcast(2);
			RunDestroys();
			if (pendingScene != null) ReloadScene();
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(o => o.destroyed);
			coroutines.RemoveAll(c => c.done);
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / Time.Frame);
			for (int i = 0; i < frames; i++) Step();
		}

		public static void SetPointer(bool held, Vector3 position)
		{
			Input.held = held;
			Input.mousePosition = position;
		}

		public static void SendApplicationPause(bool paused)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, "OnApplicationPause", paused);
		}

		internal static void Log(string line)
		{
			Logs.Add(line);
			if (Echo) Console.WriteLine(line);
		}

		internal static void LogException(Exception e, MonoBehaviour where, string message)
		{
			var frame = new System.Diagnostics.StackTrace(e, false).GetFrame(0)?.GetMethod();
			string at = frame != null ? " at " + frame.DeclaringType?.Name + "." + frame.Name : "";
			Log("Error: " + e.GetType().Name + ": " + e.Message + " (" + where?.GetType().Name + "." + message + at + ")");
		}

		// ---- messages ----

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// The most derived declaration of a message, public or private; MethodInfo.Invoke dispatches overrides.
		static MethodInfo Find(Type type, string name, int argc)
		{
			if (methods.TryGetValue((type, name, argc), out var found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { found = m; break; }
			methods[(type, name, argc)] = found;
			return found;
		}

		// Calls the message if the component has it; an exception is logged and the frame goes on.
		internal static void Send(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = Find(mb.GetType(), name, args.Length);
			if (m != null) Call(mb, m, name, args);
		}

		static void Call(MonoBehaviour mb, MethodInfo m, string name, object[] args)
		{
			try
			{
				object r = m.Invoke(mb, args.Length == 0 ? null : args);
				if (r is System.Collections.IEnumerator routine && name == "Start") mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException ?? e, mb, name); }
		}

		static readonly string[] loopMessages = { "FixedUpdate", "Update", "LateUpdate" };

		// The message on every started, enabled component of an active GameObject, in order of creation.
		static void Broadcast(int which)
		{
			var none = new object[0];
			foreach (var mb in behaviours.ToArray())
			{
				if (!mb.started || mb.destroyed) continue;
				if (mb.loop == null) mb.loop = Array.ConvertAll(loopMessages, n => Find(mb.GetType(), n, 0));
				MethodInfo m = mb.loop[which];
				if (m != null && mb.isActiveAndEnabled) Call(mb, m, loopMessages[which], none);
			}
		}

		static void RunStarts()
		{
			var list = pendingStart.ToArray();
			pendingStart.Clear();
			var keep = new List<MonoBehaviour>();
			foreach (var mb in list)
			{
				if (mb.destroyed) continue;
				if (!mb.isActiveAndEnabled) { keep.Add(mb); continue; }
				mb.started = true;
				Send(mb, "Start");
			}
			pendingStart.InsertRange(0, keep);
		}

		static void ResumeCoroutines(bool fixedPhase)
		{
			foreach (var c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) { c.done = true; continue; }
				if (c.Ready(fixedPhase)) c.Advance();
			}
		}

		// ---- lifecycle ----

		internal static void ComponentAdded(Component c)
		{
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (c.go.activeInHierarchy) Activate(c);
		}

		static void Activate(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.destroyed || !mb.go.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
				pendingStart.Add(mb);
			}
			if (mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy) Send(mb, "OnEnable");
		}

		static void Deactivate(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.destroyed) return;
			foreach (var co in coroutines) if (ReferenceEquals(co.owner, mb)) co.done = true;
			if (mb.awoken && mb.enabledFlag) Send(mb, "OnDisable");
		}

		// go's active-in-hierarchy state just changed to `active`: walk it and the descendants that follow it.
		internal static void SetActiveTree(GameObject go, bool active)
		{
			foreach (var c in go.components.ToArray())
				if (active) Activate(c); else Deactivate(c);
			foreach (var child in go.tf.children.ToArray())
				if (child.go.activeFlag && !child.go.destroyed) SetActiveTree(child.go, active);
		}

		// ---- destroy and scene load ----

		internal static void ScheduleDestroy(Object obj, float delay) { pendingDestroy.Add((obj, Time.time + delay)); }

		static void RunDestroys()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				float now = Time.time + 1e-4f;
				var due = pendingDestroy.FindAll(d => d.at <= now);
				if (due.Count == 0) return;
				pendingDestroy.RemoveAll(d => d.at <= now);
				foreach (var d in due) DestroyNow(d.obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go) DestroyGameObject(go);
			else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
			else if (obj is Component c)
			{
				if (c.go.activeInHierarchy) Deactivate(c);
				if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
				c.go.components.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}

		// OnDisable for the active part, then OnDestroy on every component that was awake, children included.
		static void DestroyGameObject(GameObject go)
		{
			if (go.activeInHierarchy) SetActiveTree(go, false);
			var tree = new List<GameObject>();
			Collect(go, tree);
			foreach (var g in tree)
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
			foreach (var g in tree)
			{
				g.destroyed = true;
				foreach (var c in g.components) c.destroyed = true;
			}
			foreach (var co in coroutines) if (co.owner.destroyed) co.done = true;
			go.tf.parentTf?.children.Remove(go.tf);
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (var child in go.tf.children) Collect(child.go, into);
		}

		// Destroys every root not kept by DontDestroyOnLoad, then runs the scene builder again.
		static void ReloadScene()
		{
			sceneName = pendingScene;
			pendingScene = null;
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.tf.parentTf == null && !go.keepOnLoad) DestroyNow(go);
			builder?.Invoke();
		}
	}
}
