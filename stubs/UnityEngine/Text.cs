// Stand-in for Unity's fonts and text meshes: nothing is drawn; they keep the font and text that the scripts set.
namespace UnityEngine
{
	public class Font : Object
	{
		public Material material { get; set; } = new Material();
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class TextMesh : Component
	{
		public Font font { get; set; }
		public string text { get; set; }
		public int fontSize { get; set; }
	}

	public class MeshRenderer : Renderer
	{
		public string sortingLayerName { get; set; } = "Default";
	}
}
