// Stand-in for Unity's WWW: no network. A request to an address that Servers routes to a server stand-in gets that
// server's answer in the next frame, as over a network; any other address ends with a network error (its host
// can't be reached). A file:// address reads the local file, as on a device.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		readonly byte[] m_bytes = new byte[0];
		readonly string m_error;
		readonly int m_doneFrame = -1;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData) {
			if (url != null && url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
				string path = "/" + url.Substring("file://".Length).TrimStart('/');
				if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
				else m_error = "Couldn't open file " + path;
			} else if (url != null && Servers.Answer(url, postData, out m_bytes, out m_error)) {
				m_doneFrame = Player.frameCount + 1;
			} else {
				m_error = "Cannot resolve destination host";
			}
		}

		public string error { get { return isDone ? m_error : null; } }
		public bool isDone { get { return Player.frameCount >= m_doneFrame; } }
		public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		/// <summary>Art is a blank placeholder here.</summary>
		public Texture2D texture { get { return new Texture2D(); } }
		public override bool keepWaiting { get { return !isDone; } }

		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
	}
}
