// Stand-in for Unity's Camera: nothing is rendered; a camera keeps the view settings that the scripts set.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public float depth { get; set; }
		public RenderTexture targetTexture { get; set; }
		/// <summary>Nothing is drawn.</summary>
		public void Render() { }

		/// <summary>An orthographic view: the screen's height spans 2 * orthographicSize world units around the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float unit = 2f * orthographicSize / Screen.height;
			return transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			float unit = 2f * orthographicSize / Screen.height;
			Vector3 d = p - transform.position;
			return new Vector3(d.x / unit + Screen.width / 2f, d.y / unit + Screen.height / 2f, d.z);
		}

		/// <summary>The first enabled camera tagged "MainCamera" in the scene.</summary>
		public static Camera main {
			get {
				foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}
	}
}
