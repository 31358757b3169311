using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>The renderer's stand-in: the active UI's labels and buttons as text, each with its object path.</summary>
	public static class Screenshot
	{
		public static string Text() {
			StringBuilder sb = new StringBuilder();
			foreach (UILabel label in Object.FindObjectsOfType<UILabel>().Where(l => l.enabled && l.alpha > 0f && l.text.Length > 0))
				sb.Append("label  ").Append(Path(label.transform)).Append(": ").AppendLine(label.text.Replace("\n", " "));
			foreach (Component button in Object.FindObjectsOfType<UIButton>().Cast<Component>().Concat(Object.FindObjectsOfType<UIEventTrigger>()))
				sb.Append("button ").AppendLine(Path(button.transform));
			return sb.ToString();
		}

		public static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }
	}
}
