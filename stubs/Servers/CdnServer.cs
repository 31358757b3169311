// Stand-in for the game's CDN ("https://gamecdn.example/<path>": the channel remote config that RemoteConfigProxy
// fetches, and the files it names): serves the files in a folder, else those shipped beside the program (the
// channel's RemoteConfig/GooglePlay.cfg); a missing file is a 404.
using System;
using System.IO;

public class CdnServer : IServer
{
	readonly string[] m_folders;

	public CdnServer(params string[] folders) { m_folders = Array.ConvertAll(folders, Path.GetFullPath); }

	public int Answer(string address, string path, byte[] body, out byte[] answer) {
		int q = path.IndexOf('?');
		answer = new byte[0];
		foreach (string folder in m_folders) {
			string file = Path.GetFullPath(Path.Combine(folder, Uri.UnescapeDataString(q < 0 ? path : path.Substring(0, q)).TrimStart('/')));
			if (file.StartsWith(folder + Path.DirectorySeparatorChar) && File.Exists(file)) {
				answer = File.ReadAllBytes(file);
				return 200;
			}
		}
		return 404;
	}
}
