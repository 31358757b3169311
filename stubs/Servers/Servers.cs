// Stand-in for the network between the game and its servers: a routing table from server addresses to the
// in-process server stand-ins, filled by host/ and tests/ at start. WWW hands a request to the server its address is
// routed to; an address with no route stays offline. No real network call is ever made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;

/// <summary>A server stand-in: answers one request (a GET when body is null, else a POST) with an HTTP status.</summary>
public interface IServer
{
	/// <param name="address">the routed address the request reached</param>
	/// <param name="path">the rest of the URL after the address ("/classes/X?where=..."), "" for the address itself</param>
	int Answer(string address, string path, byte[] body, out byte[] answer);
}

public static class Servers
{
	static readonly Dictionary<string, IServer> s_routes = new Dictionary<string, IServer>();
	static ParseServer s_parse;

	/// <summary>Requests to address and below it go to server.</summary>
	public static void Route(string address, IServer server) { s_routes[address.TrimEnd('/')] = server; }

	/// <summary>
	/// Routes every server address the game's code names to a stand-in; their state is kept under
	/// dataFolder/servers, so a second start sees it. The CDN serves the files in dataFolder/servers/cdn, else those in
	/// Servers/cdn beside the program.
	/// Gift codes come from Servers/RedeemCodes.json beside the program, if there, and from AddRedeemCode.
	/// </summary>
	public static void InstallAll(string dataFolder) {
		s_routes.Clear();
		string folder = Path.Combine(Path.GetFullPath(dataFolder), "servers");
		// UniParse's configs 0 (the game's own) and 3 (save transfer, avatars, LeanCloud codes): one store serves both.
		s_parse = new ParseServer(Path.Combine(folder, "parse"));
		RedeemService redeem = new RedeemService(s_parse);
		foreach (string address in new[] { "https://gameserver.example/parse", "https://avos.gameserver.example/1.1" }) {
			Route(address, s_parse);
			Route(address + "/functions/redeem", redeem);
		}
		Route("https://gameserver.example/cloudcode/gettime", new TimeServer());
		Route("https://gamecdn.example", new CdnServer(Path.Combine(folder, "cdn"), Path.Combine(AppContext.BaseDirectory, "Servers", "cdn")));
		string codes = Path.Combine(AppContext.BaseDirectory, "Servers", "RedeemCodes.json");
		if (File.Exists(codes))
			foreach (JObject row in JArray.Parse(File.ReadAllText(codes)).Cast<JObject>())
				AddRedeemCode((string)row["code"], (string)row["content"], (string)row["group"]);
	}

	/// <summary>Removes every route: the device is offline again.</summary>
	public static void Clear() { s_routes.Clear(); s_parse = null; }

	/// <summary>Adds a gift code (content: the rewards as RewardVO[] JSON) unless the store has it; it works once.</summary>
	public static void AddRedeemCode(string code, string content, string group = null) {
		if (s_parse == null) throw new InvalidOperationException("Servers.InstallAll first");
		if (s_parse.Find(RedeemService.GIFT_TABLE, "code", code) != null) return;
		JObject row = new JObject { { "code", code }, { "content", content }, { "used", false } };
		if (group != null) row["group"] = group;
		s_parse.Add(RedeemService.GIFT_TABLE, row);
	}

	/// <summary>The answer of the server that url is routed to; false (offline) if none is.</summary>
	internal static bool Answer(string url, byte[] body, out byte[] answer, out string error) {
		string address = s_routes.Keys.Where(a => url == a || url.StartsWith(a + "/") || url.StartsWith(a + "?"))
			.OrderByDescending(a => a.Length).FirstOrDefault();
		answer = new byte[0];
		error = null;
		if (address == null) return false;
		int status = s_routes[address].Answer(address, url.Substring(address.Length), body, out answer);
		answer = answer ?? new byte[0];
		if (status >= 400) error = status + " " + new HttpResponseMessage((HttpStatusCode)status).ReasonPhrase;
		return true;
	}
}
