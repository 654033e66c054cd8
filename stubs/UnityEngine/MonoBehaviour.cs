// Stand-in for UnityEngine.MonoBehaviour and its coroutines (yield null, WaitForSeconds, WaitForFixedUpdate, nested IEnumerator, Coroutine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	// Resumes at the first frame whose Time.time reaches the time of the yield plus seconds (scaled time).
	public sealed class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Resumes after the next fixed step.
	public sealed class WaitForFixedUpdate { }

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string methodName;
		internal object wait;
		internal float resumeAt;
		internal int frame;
		internal bool done;

		// Runs the routine until its next yield; a yielded IEnumerator runs nested in place.
		internal void Advance()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { done = true; Host.LogException(e, owner, methodName); return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				wait = y;
				frame = Time.frameCount;
				if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
				return;
			}
		}

		internal bool Ready(bool fixedPhase)
		{
			if (frame >= Time.frameCount) return false;
			if (wait is WaitForFixedUpdate) return fixedPhase;
			if (fixedPhase) return false;
			if (wait is WaitForSeconds) return Time.time + 1e-4f >= resumeAt;
			if (wait is Coroutine c) return c.done;
			return true;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;
		[NonSerialized] internal System.Reflection.MethodInfo[] loop; // FixedUpdate, Update, LateUpdate

		// Like Unity: an inactive GameObject cannot start a coroutine (logged, null returned).
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (go == null || !go.activeInHierarchy || destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this, methodName = MethodName(routine) };
			c.stack.Push(routine);
			Host.coroutines.Add(c);
			c.Advance();
			return c;
		}

		// The iterator's method name, e.g. "GoToMain" for the compiler's "<GoToMain>d__5".
		static string MethodName(IEnumerator routine)
		{
			string n = routine.GetType().Name;
			int open = n.IndexOf('<'), close = n.IndexOf('>');
			return open >= 0 && close > open ? n.Substring(open + 1, close - open - 1) : n;
		}

		public void StopCoroutine(Coroutine routine) { if (routine != null && ReferenceEquals(routine.owner, this)) routine.done = true; }
		public void StopCoroutine(string methodName) { foreach (var c in Host.coroutines) if (ReferenceEquals(c.owner, this) && c.methodName == methodName) c.done = true; }
		public void StopAllCoroutines() { foreach (var c in Host.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true; }
	}
}
