// Stand-in for Unity's Camera: nothing is rendered; a camera keeps the view settings that the scripts set.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }

		/// <summary>The first enabled camera tagged "MainCamera" in the scene.</summary>
		public static Camera main {
			get {
				foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}
	}
}
