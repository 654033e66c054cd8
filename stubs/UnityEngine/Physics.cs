// Stand-in for UnityEngine's Collider, SphereCollider, Rigidbody and trigger messages: overlapping spheres, one a trigger and one with a Rigidbody on its object or a parent, get OnTriggerEnter/OnTriggerExit.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		[NonSerialized] internal readonly int id = ++Triggers.lastId;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class Rigidbody : Component
	{
	}

	// Run once per fixed step: world centres within the sum of world radii (radius times the largest
	// lossy scale) overlap. As in Unity, a pair counts only if one of its colliders has a Rigidbody on
	// its object or a parent; static triggers that overlap get nothing. A pair whose collider went
	// inactive or destroyed is dropped without OnTriggerExit, as in Unity.
	internal static class Triggers
	{
		internal static int lastId;
		internal static readonly List<Collider> all = new List<Collider>();
		static Dictionary<long, (Collider a, Collider b)> current = new Dictionary<long, (Collider, Collider)>();

		struct Body { public SphereCollider c; public Vector3 p; public float r, key; public bool rb; }

		static bool Live(Collider c) { return !c.destroyed && c.go.activeInHierarchy; }

		static bool HasRigidbody(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
				if (t.go.GetComponent<Rigidbody>() != null) return true;
			return false;
		}

		internal static void Reset() { all.Clear(); current.Clear(); }

		internal static void Step()
		{
			all.RemoveAll(c => c.destroyed);
			var bodies = new List<Body>();
			Vector3 lo = Vector3.one * float.MaxValue, hi = Vector3.one * float.MinValue;
			foreach (var c in all)
			{
				if (!(c is SphereCollider s) || !Live(s)) continue;
				Vector3 sc = s.transform.lossyScale, p = s.transform.position;
				float k = Math.Max(Math.Abs(sc.x), Math.Max(Math.Abs(sc.y), Math.Abs(sc.z)));
				bodies.Add(new Body { c = s, p = p, r = s.radius * k, rb = HasRigidbody(s) });
				lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
				hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
			}
			// Sweep along the axis the bodies spread most on.
			Vector3 spread = hi - lo;
			int axis = spread.x >= spread.y && spread.x >= spread.z ? 0 : spread.y >= spread.z ? 1 : 2;
			for (int i = 0; i < bodies.Count; i++)
			{
				Body b = bodies[i];
				b.key = axis == 0 ? b.p.x : axis == 1 ? b.p.y : b.p.z;
				bodies[i] = b;
			}
			bodies.Sort((u, v) => { int o = (u.key - u.r).CompareTo(v.key - v.r); return o != 0 ? o : u.c.id.CompareTo(v.c.id); });

			var now = new Dictionary<long, (Collider, Collider)>();
			var entered = new List<(Collider, Collider)>();
			for (int i = 0; i < bodies.Count; i++)
			{
				Body a = bodies[i];
				for (int j = i + 1; j < bodies.Count && bodies[j].key - bodies[j].r <= a.key + a.r; j++)
				{
					Body b = bodies[j];
					if ((!a.c.isTrigger && !b.c.isTrigger) || (!a.rb && !b.rb) || ReferenceEquals(a.c.go, b.c.go)) continue;
					float rr = a.r + b.r;
					if ((a.p - b.p).sqrMagnitude > rr * rr) continue;
					var pair = a.c.id < b.c.id ? ((Collider)a.c, (Collider)b.c) : (b.c, a.c);
					long key = ((long)pair.Item1.id << 32) | (uint)pair.Item2.id;
					now[key] = pair;
					if (!current.ContainsKey(key)) entered.Add(pair);
				}
			}
			var exited = new List<(Collider, Collider)>();
			foreach (var kv in current)
				if (!now.ContainsKey(kv.Key) && Live(kv.Value.a) && Live(kv.Value.b)) exited.Add(kv.Value);
			current = now;

			foreach (var (a, b) in exited) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
			foreach (var (a, b) in entered) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
		}

		// Every MonoBehaviour on the collider's GameObject, enabled or not, as in Unity.
		static void Send(Collider to, string message, Collider other)
		{
			if (to.destroyed || !to.go.activeInHierarchy) return;
			foreach (var c in to.go.components.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Host.Send(mb, message, other);
		}
	}
}
