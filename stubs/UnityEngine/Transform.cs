// Stand-in for UnityEngine.Transform and RectTransform: a parent/child hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only Self is defined here. Unity's Space also has World, which makes Translate and Rotate
	/// use world axes.
	/// </summary>
	public enum Space { Self = 1 }

	public class Transform : Component
	{
		[NonSerialized] internal Transform parentTf;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		[NonSerialized] Vector3 lp;
		[NonSerialized] Quaternion lr = Quaternion.identity;
		[NonSerialized] Vector3 ls = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position
		{
			get { return parentTf == null ? lp : parentTf.TransformPoint(lp); }
			set { lp = parentTf == null ? value : parentTf.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentTf == null ? lr : parentTf.rotation * lr; }
			set { lr = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentTf == null ? ls : Vector3.Scale(parentTf.lossyScale, ls); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lr * Vector3.Scale(ls, p) + lp;
			return parentTf == null ? v : parentTf.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentTf != null) p = parentTf.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform parent { get { return parentTf; } }
		public Transform root { get { var t = this; while (t.parentTf != null) t = t.parentTf; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// Direct child by name; "a/b" walks down the path.
		public Transform Find(string n)
		{
			Transform cur = this;
			foreach (var part in n.Split('/'))
			{
				Transform next = null;
				foreach (var c in cur.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				cur = next;
			}
			return cur;
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, parentTf)) return;
			Vector3 wp = position, wsc = lossyScale;
			Quaternion wr = rotation;
			bool was = go.activeInHierarchy;
			parentTf?.children.Remove(this);
			parentTf = p;
			p?.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				if (p != null) { Vector3 ps = p.lossyScale; wsc = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z)); }
				ls = wsc;
			}
			if (was != go.activeInHierarchy) Host.SetActiveTree(go, !was);
		}

		public void SetAsFirstSibling()
		{
			// A root transform is left where it is here. Unity moves a root object to the first
			// place among the scene's root objects.
			if (parentTf == null) return;
			parentTf.children.Remove(this);
			parentTf.children.Insert(0, this);
		}

		public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }

		// Moves along its own axes (Space.Self).
		public void Translate(float x, float y, float z) { position = position + rotation * new Vector3(x, y, z); }
		/// <summary>
		/// The relativeTo argument is ignored, so the move is always along the transform's own
		/// axes. In Unity, Space.World moves along world axes.
		/// </summary>
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(x, y, z); }

		// Turns about an axis in its own space.
		public void Rotate(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle, axis); }

		// foreach over a Transform visits its children (a copy, so the loop may reparent them).
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	// UI rect as plain data: rect is sizeDelta centred on the (middle) pivot.
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Rect rect { get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); } }
	}
}
