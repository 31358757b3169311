using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Host
{
	/// <summary>The renderer's stand-in: the labels, text inputs and buttons that a tap reaches, each with its object path.</summary>
	public static class Screenshot
	{
		public static string Text() {
			StringBuilder sb = new StringBuilder();
			foreach (UILabel label in Object.FindObjectsOfType<UILabel>().Where(l => l.enabled && l.alpha > 0f && l.text.Length > 0 && UICamera.Reaches(l.gameObject)))
				sb.Append("label  ").Append(Path(label.transform)).Append(": ").AppendLine(label.text.Replace("\n", " "));
			foreach (UIInput input in Object.FindObjectsOfType<UIInput>().Where(i => UICamera.Reaches(i.gameObject)))
				sb.Append("input  ").Append(Path(input.transform)).Append(": ").AppendLine(input.value);
			foreach (Component button in Object.FindObjectsOfType<UIButton>().Cast<Component>().Concat(Object.FindObjectsOfType<UIEventTrigger>()).Where(b => UICamera.Reaches(b.gameObject)))
				sb.Append("button ").AppendLine(Path(button.transform));
			return sb.ToString();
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
			return parent == null ? Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject)
				: parent.Cast<Transform>().Select(t => t.gameObject).Where(g => g.activeInHierarchy);
		}
	}
}
