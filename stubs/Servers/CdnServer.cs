// Stand-in for the game's CDN ("https://gamecdn.example/<path>": the channel remote config that RemoteConfigProxy
// fetches, and the files it names): serves the files in a folder; a missing file is a 404.
using System;
using System.IO;

public class CdnServer : IServer
{
	readonly string m_folder;

	public CdnServer(string folder) { m_folder = Path.GetFullPath(folder); }

	public int Answer(string address, string path, byte[] body, out byte[] answer) {
		int q = path.IndexOf('?');
		string file = Path.GetFullPath(Path.Combine(m_folder, Uri.UnescapeDataString(q < 0 ? path : path.Substring(0, q)).TrimStart('/')));
		bool found = file.StartsWith(m_folder + Path.DirectorySeparatorChar) && File.Exists(file);
		answer = found ? File.ReadAllBytes(file) : new byte[0];
		return found ? 200 : 404;
	}
}
