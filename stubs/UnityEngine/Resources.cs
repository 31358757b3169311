// Stand-in for Unity's Resources: reads src/Assets/Resources as copied beside the build output.
// A TextAsset is the file's content; a GameObject is built from a view file (Views.cs); art (textures, sprites, sounds, materials, fonts, atlases) is a blank placeholder.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset(byte[] bytes) { m_bytes = bytes; }
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return new System.Text.UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF'); } }
		public override string ToString() { return text; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		/// <summary>The folder that Resources.Load reads.</summary>
		public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type) {
			if (type == typeof(TextAsset) || type == typeof(Object)) {
				string file = Find(path);
				if (file != null && !file.EndsWith(".prefab")) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			if (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type)) {
				GameObject view = Views.Load(path);
				if (view != null) return type == typeof(GameObject) || type == typeof(Object) ? view : view.GetComponent(type);
			}
			// Art types give a blank placeholder even when no file exists at the path, where Unity
			// returns null.
			if (Placeholder.IsArt(type)) return Placeholder.Make(type, path);
			return null;
		}
		/// <summary>
		/// Loads the asset at once, before the request is returned, unlike Unity, which loads it
		/// over later frames.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type) }; }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static void UnloadAsset(Object assetToUnload) { }

		internal static string Find(string path) {
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(path);
			return Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name)
				.OrderBy(f => f).FirstOrDefault();
		}
	}
}
