using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Host
{
	/// <summary>The renderer's stand-in: the labels, images, text inputs and buttons that a tap reaches, each with its object
	/// path; an image with where it stands on the screen (pixels from the lower left corner), its turn (degrees
	/// anticlockwise) and tint when it has them, and the name of the sprite or texture it shows.</summary>
	public static class Screenshot
	{
		static GameObject[] s_roots;     // the scene's roots while Text lists them

		public static string Text() {
			s_roots = Level(null).ToArray();
			try { return List(); } finally { s_roots = null; }
		}

		static string List() {
			StringBuilder sb = new StringBuilder();
			foreach (UILabel label in Object.FindObjectsOfType<UILabel>().Where(l => l.enabled && l.alpha > 0f && l.text.Length > 0 && UICamera.Reaches(l.gameObject)))
				sb.Append("label  ").Append(Path(label.transform)).Append(": ").AppendLine(label.text.Replace("\n", " "));
			foreach (UIWidget image in Object.FindObjectsOfType<UIWidget>().Where(w => w.enabled && w.alpha > 0f && Shown(w) != null && UICamera.Reaches(w.gameObject))) {
				Camera seen = image.GetComponentInParent<Camera>() ?? Camera.main;
				Vector3 at = seen.WorldToScreenPoint(image.transform.position);
				int turn = Mathf.RoundToInt(image.transform.rotation.eulerAngles.z) % 360;
				Color32 c = image.color;
				sb.Append("image  ").Append(Path(image.transform)).Append(" at ").Append(Mathf.RoundToInt(at.x)).Append(",").Append(Mathf.RoundToInt(at.y))
					.Append(turn != 0 ? " turned " + turn : "").Append(c.r < 255 || c.g < 255 || c.b < 255 ? $" tinted {c.r:X2}{c.g:X2}{c.b:X2}" : "")
					.Append(": ").AppendLine(Shown(image));
			}
			foreach (UIInput input in Object.FindObjectsOfType<UIInput>().Where(i => UICamera.Reaches(i.gameObject)))
				sb.Append("input  ").Append(Path(input.transform)).Append(": ").AppendLine(input.value);
			foreach (Component button in Object.FindObjectsOfType<UIButton>().Cast<Component>().Concat(Object.FindObjectsOfType<UIEventTrigger>()).Where(b => UICamera.Reaches(b.gameObject)))
				sb.Append("button ").AppendLine(Path(button.transform));
			return sb.ToString();
		}

		/// <summary>The name of the sprite or texture that the widget shows, or null.</summary>
		static string Shown(UIWidget w) {
			string name = w is UISprite s ? s.spriteName : w is UITexture t ? t.mainTexture?.name : (w as UI2DSprite)?.sprite2D?.name;
			return string.IsNullOrEmpty(name) ? null : name;
		}

		/// <summary>The object's path: a name that earlier active objects beside it also bear gets its place among them
		/// ("Patient(Clone)[2]" is the second).</summary>
		public static string Path(Transform t) {
			int place = Level(t.parent).Where(g => g.name == t.name).ToList().IndexOf(t.gameObject) + 1;
			string name = place > 1 ? t.name + "[" + place + "]" : t.name;
			return t.parent == null ? name : Path(t.parent) + "/" + name;
		}

		/// <summary>The active object at a path as Path writes it, or null.</summary>
		public static GameObject Find(string path) {
			Transform found = null;
			foreach (Match part in Regex.Matches(path, @"([^/]+?)(?:\[(\d+)\])?(?:/|$)")) {
				int place = part.Groups[2].Success ? int.Parse(part.Groups[2].Value) : 1;
				GameObject go = Level(found).Where(g => g.name == part.Groups[1].Value).Skip(place - 1).FirstOrDefault();
				if (go == null) return null;
				found = go.transform;
			}
			return found?.gameObject;
		}

		/// <summary>The active objects below parent (the scene's roots for null), in order.</summary>
		static IEnumerable<GameObject> Level(Transform parent) {
			return parent == null ? s_roots ?? Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject)
				: parent.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeInHierarchy);
		}
	}
}
