// Stand-in for UnityEngine's Camera, Material, Shader, Renderer, MeshRenderer, SpriteRenderer, Sprite, Texture, RenderTexture, Graphics, AudioSource, Canvas and CanvasRenderer, as plain data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		internal static readonly List<Camera> all = new List<Camera>();
		public float fieldOfView = 60f;

		// The first active, enabled camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				all.RemoveAll(c => c.destroyed);
				foreach (var c in all) if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		// Perspective projection on the vertical field of view; z is the distance along the view axis.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
			float k = Screen.height * 0.5f / ((float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z);
			return new Vector3(Screen.width * 0.5f + v.x * k, Screen.height * 0.5f + v.y * k, v.z);
		}
	}

	public sealed class Shader : Object
	{
		public bool isSupported { get { return true; } }
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }

		public void SetFloat(string name, float value) { floats[name] = value; }
		public void CopyPropertiesFromMaterial(Material mat)
		{
			shader = mat.shader;
			floats.Clear();
			foreach (var kv in mat.floats) floats[kv.Key] = kv.Value;
		}
		internal override Object CloneAsset() { return new Material(this) { name = name + "(Clone)" }; }
	}

	public class Texture : Object { }
	public class RenderTexture : Texture { }
	public sealed class Sprite : Object { }

	public static class Graphics
	{
		// Nothing is drawn, so there is nothing to copy.
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	// material/materials give this renderer its own copies of the shared materials on first use, as in Unity.
	public class Renderer : Component
	{
		public Material[] sharedMaterials = new Material[0];
		[NonSerialized] bool instanced;

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { SetFirst(value); instanced = false; }
		}
		public Material material
		{
			get { var m = materials; return m.Length > 0 ? m[0] : null; }
			set { SetFirst(value); instanced = true; }
		}
		public Material[] materials
		{
			get
			{
				if (!instanced)
				{
					for (int i = 0; i < sharedMaterials.Length; i++)
						if (sharedMaterials[i] != null) sharedMaterials[i] = (Material)sharedMaterials[i].CloneAsset();
					instanced = true;
				}
				return (Material[])sharedMaterials.Clone();
			}
		}
		void SetFirst(Material m)
		{
			if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
			else sharedMaterials = (Material[])sharedMaterials.Clone();
			sharedMaterials[0] = m;
		}
	}

	public class MeshRenderer : Renderer { }
	public sealed class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
	}

	// Play logs "sound <GameObject name>"; a disabled or inactive source does not play, as in Unity.
	public sealed class AudioSource : Behaviour
	{
		public void Play() { if (isActiveAndEnabled) Host.Log("sound " + name); }
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
		public int sortingOrder;
	}

	[RequireComponent(typeof(RectTransform))]
	public sealed class CanvasRenderer : Component
	{
		float alpha = 1f;
		public void SetAlpha(float alpha) { this.alpha = alpha; }
		public float GetAlpha() { return alpha; }
	}
}
