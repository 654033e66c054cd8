// Stand-in for Unity's Instantiate: clones a whole GameObject hierarchy with its components and remaps references into the clone.
// Field copy follows Unity's serialization: in the game's own classes public fields are copied
// (others keep the value the constructor gives); in stand-in classes every field
// not marked [NonSerialized]. Values of Object type, and Objects inside arrays, List<T> and
// [Serializable] classes, pointing inside the cloned hierarchy are remapped to the clone; the rest stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		static readonly Assembly stubs = typeof(Object).Assembly;
		static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		internal static Object Clone(Object original, Transform parent, bool worldSpace)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return original.CloneAsset();

			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			GameObject root = CopyTree(source, map, pairs);
			root.name = source.name + "(Clone)";
			foreach (var (from, to) in pairs) CopyFields(from, to, map);

			Transform rt = root.tf, st = source.tf;
			rt.parentTf = parent;
			parent?.children.Add(rt);
			if (worldSpace) { rt.position = st.position; rt.rotation = st.rotation; }

			foreach (var (from, to) in pairs) if (to is MonoBehaviour mb) Host.behaviours.Add(mb);
			if (root.activeInHierarchy) Host.SetActiveTree(root, true);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.name, src.tf is RectTransform);
			go.tag = src.tag;
			go.activeFlag = src.activeFlag;
			map[src] = go;
			map[src.tf] = go.tf;
			go.tf.localPosition = src.tf.localPosition;
			go.tf.localRotation = src.tf.localRotation;
			go.tf.localScale = src.tf.localScale;
			pairs.Add((src.tf, go.tf));
			foreach (var c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)copy).enabledFlag = b.enabledFlag;
				go.Attach(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (var child in src.tf.children)
			{
				if (child.go.destroyed) continue;
				GameObject cg = CopyTree(child.go, map, pairs);
				cg.tf.parentTf = go.tf;
				go.tf.children.Add(cg.tf);
			}
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object) && !engineBases.Contains(t); t = t.BaseType)
			{
				bool stub = t.Assembly == stubs;
				foreach (var f in t.GetFields(Fields))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false) || !Copyable(f.FieldType)) continue;
					// Non-public fields of the game's own classes are skipped here even when
					// marked [SerializeField], although Unity copies those; readonly fields are
					// skipped as in Unity.
					if (!stub && (f.IsInitOnly || !f.IsPublic)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
				}
			}
		}

		static bool Copyable(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Copyable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
			return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null array, List or [Serializable] object stays null in the copy, while Unity's
			// serializer gives the clone an empty array or list or a new instance instead.
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
			if (v is Array a)
			{
				var n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (v is IList list)
			{
				var n = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in list) n.Add(CopyValue(e, map, depth));
				return n;
			}
			if (depth >= 10) return null;
			Type type = v.GetType();
			object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
			CopyFields(v, copy, map, depth + 1);
			return copy;
		}
	}
}
