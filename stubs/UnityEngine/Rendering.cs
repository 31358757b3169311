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
	public enum FilterMode { Point = 0, Bilinear = 1 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	/// <summary>Keeps its pixels (row 0 at the bottom, as Unity). Nothing is rendered, so a texture read from the screen stays blank.</summary>
	public class Texture2D : Texture
	{
		protected Color32[] m_pixels;
		public FilterMode filterMode { get; set; }
		public TextureWrapMode wrapMode { get; set; }
		public Texture2D() : this(4, 4) { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; m_pixels = new Color32[width * height]; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply() { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		/// <summary>Reads bytes as EncodeToPNG writes them (RGBA, square); other bytes are no picture and leave it as it is.</summary>
		public bool LoadImage(byte[] data) {
			int side = (int)Math.Sqrt(data.Length / 4);
			if (side == 0 || side * side * 4 != data.Length) return false;
			width = height = side;
			m_pixels = new Color32[side * side];
			for (int i = 0; i < m_pixels.Length; i++) m_pixels[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
			return true;
		}
		public Color32[] GetPixels32() { return (Color32[])m_pixels.Clone(); }
		public void SetPixels32(Color32[] colors) {
			if (colors.Length != width * height) throw new ArgumentException("SetPixels32 called with invalid number of pixels in the array");
			m_pixels = (Color32[])colors.Clone();
		}
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					block[j * blockWidth + i] = m_pixels[(y + j) * width + x + i];
			return block;
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) {
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					m_pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
		}
		/// <summary>The raw pixels as bytes (RGBA), standing in for the JPG/PNG encoders.</summary>
		public byte[] EncodeToJPG() { return EncodeToPNG(); }
		public byte[] EncodeToPNG() {
			byte[] bytes = new byte[m_pixels.Length * 4];
			for (int i = 0; i < m_pixels.Length; i++) { bytes[i * 4] = m_pixels[i].r; bytes[i * 4 + 1] = m_pixels[i].g; bytes[i * 4 + 2] = m_pixels[i].b; bytes[i * 4 + 3] = m_pixels[i].a; }
			return bytes;
		}
	}

	public struct WebCamDevice
	{
		public string name { get; set; }
		public bool isFrontFacing { get; set; }
	}

	/// <summary>The device camera: one back camera, whose picture is what host/ or a test holds in front of it
	/// (<see cref="ShowToCamera"/>, not a Unity API); until then it sees a dark 640x480 frame.</summary>
	public class WebCamTexture : Texture
	{
		static Color32[] s_frame = new Color32[640 * 480];
		static int s_width = 640, s_height = 480;
		public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Camera 0" } }; } }
		public static void ShowToCamera(Color32[] pixels, int width, int height) { s_frame = (Color32[])pixels.Clone(); s_width = width; s_height = height; }

		public string deviceName { get; private set; }
		public bool isPlaying { get; private set; }
		public WebCamTexture(string deviceName, int requestedWidth, int requestedHeight, int requestedFPS) { this.deviceName = deviceName; }
		public override int width { get { return s_width; } set { } }
		public override int height { get { return s_height; } set { } }
		public int videoRotationAngle { get { return 0; } }
		public bool videoVerticallyMirrored { get { return false; } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public Color32[] GetPixels32() { return (Color32[])s_frame.Clone(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight) {
			Color[] block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					block[j * blockWidth + i] = s_frame[(y + j) * s_width + x + i];
			return block;
		}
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
		/// <summary>Not Unity's: the states whose clip ends with the object hidden, as the view's controller has them.</summary>
		public string[] m_hidingStates = new string[0];
		/// <summary>The state last played.</summary>
		public string CurrentState { get; private set; }
		public void Play(string stateName) {
			CurrentState = stateName;
			if (Array.IndexOf(m_hidingStates, stateName) >= 0) gameObject.SetActive(false);
		}
		public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
		public void SetBool(string name, bool value) { m_params[name] = value; }
		public bool GetBool(string name) { return m_params.TryGetValue(name, out object v) && (bool)v; }
		public void SetInteger(string name, int value) { m_params[name] = value; }
		public int GetInteger(string name) { return m_params.TryGetValue(name, out object v) ? (int)v : 0; }
	}
}
