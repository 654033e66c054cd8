// Stand-in for UnityEngine.GameObject: components, tags, active flags and GameObject.Find.
// UI objects: a GameObject gets a RectTransform in place of its plain Transform (same parent,
// children and local values) when RectTransform, or a component that requires it (Graphic, Canvas,
// ScrollRect, CanvasRenderer), is added; `new GameObject(name, typeof(RectTransform))` works too.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform tf;
		internal bool activeFlag = true;
		internal bool keepOnLoad;
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (var t in components) AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			this.name = name;
			tf = rect ? new RectTransform() : new Transform();
			tf.go = this;
			components.Add(tf);
			Host.objects.Add(this);
		}

		public Transform transform { get { return tf; } }
		public GameObject gameObject { get { return this; } }
		public string tag { get { return tagName; } set { tagName = value; } }
		public bool CompareTag(string tag) { return tagName == tag; }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy { get { return activeFlag && (tf.parentTf == null || tf.parentTf.go.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			// In this stub a destroyed GameObject silently ignores SetActive, whereas Unity throws
			// a MissingReferenceException on a destroyed object.
			if (destroyed || activeFlag == value) return;
			bool was = activeInHierarchy;
			activeFlag = value;
			if (was != activeInHierarchy) Host.SetActiveTree(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return tf;
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			if (type == typeof(RectTransform)) { UseRectTransform(); return tf; }
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Host.ComponentAdded(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is Collider col) Triggers.all.Add(col);
			if (c is Camera cam) Camera.all.Add(cam);
		}

		// Swaps the plain Transform for a RectTransform, keeping parent, sibling index, children and local values.
		void UseRectTransform()
		{
			if (tf is RectTransform) return;
			Transform old = tf;
			var rt = new RectTransform();
			rt.go = this;
			rt.localPosition = old.localPosition;
			rt.localRotation = old.localRotation;
			rt.localScale = old.localScale;
			rt.parentTf = old.parentTf;
			if (old.parentTf != null) old.parentTf.children[old.parentTf.children.IndexOf(old)] = rt;
			foreach (var child in old.children) { child.parentTf = rt; rt.children.Add(child); }
			old.children.Clear();
			components[components.IndexOf(old)] = rt;
			tf = rt;
			old.destroyed = true;
		}

		public T GetComponent<T>() { foreach (var c in components) if (!c.destroyed && c is T t) return t; return default(T); }
		public Component GetComponent(Type type) { foreach (var c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (!c.destroyed && c is T t) l.Add(t); return l.ToArray(); }

		public T GetComponentInChildren<T>()
		{
			var l = new List<T>();
			Collect(this, false, l, true);
			return l.Count > 0 ? l[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			Collect(this, includeInactive, l, false);
			return l.ToArray();
		}
		static bool Collect<T>(GameObject go, bool includeInactive, List<T> into, bool firstOnly)
		{
			if (!includeInactive && !go.activeInHierarchy) return false;
			foreach (var c in go.components)
				if (!c.destroyed && c is T t) { into.Add(t); if (firstOnly) return true; }
			foreach (var child in go.tf.children)
				if (Collect(child.go, includeInactive, into, firstOnly)) return true;
			return false;
		}

		// An active GameObject by name; "a/b" looks for child b of an active root a.
		public static GameObject Find(string name)
		{
			int slash = name.IndexOf('/');
			foreach (var go in Host.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (slash < 0) { if (go.name == name) return go; continue; }
				if (go.tf.parentTf != null || go.name != name.Substring(0, slash)) continue;
				var t = go.tf.Find(name.Substring(slash + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}
	}
}
