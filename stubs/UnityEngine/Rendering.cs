// Stand-in for Unity's art and rendering types. Nothing is drawn: art is a blank placeholder of the asked type,
// renderers and animators keep the state the scripts set.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	static class Placeholder
	{
		internal static bool IsArt(Type t) { return typeof(Texture).IsAssignableFrom(t) || t == typeof(Sprite) || t == typeof(Material) || t == typeof(AudioClip); }
		internal static Object Make(Type t, string path) {
			Object o = (Object)Activator.CreateInstance(t, true);
			o.name = System.IO.Path.GetFileName(path);
			return o;
		}
	}

	/// <summary>Layer names: Unity's built-in ones, then each project layer gets the next free number on first use.</summary>
	public struct LayerMask
	{
		static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		public static int NameToLayer(string layerName) {
			int i = s_names.IndexOf(layerName);
			if (i >= 0) return i;
			if (s_names.Count >= 32) return -1;
			s_names.Add(layerName);
			return s_names.Count - 1;
		}
		public static string LayerToName(int layer) { return layer >= 0 && layer < s_names.Count ? s_names[layer] : ""; }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 4;
		public virtual int height { get; set; } = 4;
	}
	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }

	/// <summary>Nothing is rendered, so a texture read from the screen stays blank.</summary>
	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}
	public class Sprite : Object { public Vector2 pivot { get; set; } }
	public class Shader : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, object> m_values = new Dictionary<string, object>();
		public Texture mainTexture { get; set; }
		public Shader shader { get; set; } = new Shader { name = "Sprites/Default" };
		public Vector2 GetTextureOffset(string property) { return m_values.TryGetValue(property + "_ST_offset", out object v) ? (Vector2)v : Vector2.zero; }
		public void SetTextureOffset(string property, Vector2 offset) { m_values[property + "_ST_offset"] = offset; }
		public Vector2 GetTextureScale(string property) { return m_values.TryGetValue(property + "_ST_scale", out object v) ? (Vector2)v : Vector2.one; }
		public void SetFloat(string property, float value) { m_values[property] = value; }
		public void SetTexture(string property, Texture value) { m_values[property] = value; }
		public float GetFloat(string property) { return m_values.TryGetValue(property, out object v) ? (float)v : 0f; }
		public void SetVector(string property, Vector4 value) { m_values[property] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material material { get; set; } = new Material();
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
	public class RuntimeAnimatorController : Object { }

	/// <summary>A tween's easing curve (art): nothing is drawn, so a tween ends at its end value whatever the shape.</summary>
	[Serializable] public class AnimationCurve { }

	/// <summary>A particle emitter: particles are only drawn, so nothing is emitted.</summary>
	public class ParticleSystem : Component
	{
		public void Emit(int count) { }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
		public AnimatorCullingMode cullingMode { get; set; }
		/// <summary>The animator's controller: art, so a blank placeholder.</summary>
		public RuntimeAnimatorController runtimeAnimatorController { get; set; } = new RuntimeAnimatorController();
		/// <summary>The state last played.</summary>
		public string CurrentState { get; private set; }
		public void Play(string stateName) { CurrentState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { CurrentState = stateName; }
		public void SetBool(string name, bool value) { m_params[name] = value; }
		public bool GetBool(string name) { return m_params.TryGetValue(name, out object v) && (bool)v; }
		public void SetInteger(string name, int value) { m_params[name] = value; }
		public int GetInteger(string name) { return m_params.TryGetValue(name, out object v) ? (int)v : 0; }
	}
}
