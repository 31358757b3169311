using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PELTARO;
using UnityEngine;

/// <summary>
/// Client of the game's Parse-like REST servers (ParseClass, ParseInstance, RedeemTool go through it). curConfig picks
/// the server that the next call goes to: 0 the game's own, 3 the AVOS (LeanCloud) server of save transfer, avatars
/// and cheaters. Each call runs as a coroutine on this object, through WWW.
/// </summary>
public class UniParse : SingletonMonoBehaviourClass<UniParse>
{
	private static readonly Dictionary<int, string> SERVERS = new Dictionary<int, string>
	{
		{ 0, "https://gameserver.example/parse" },
		{ 3, "https://avos.gameserver.example/1.1" },
	};

	public int curConfig;

	public static UniParse Instance
	{
		get { return instance; }
	}

	/// <summary>The address of the server curConfig points at.</summary>
	public string SERVER_URL
	{
		get { return GetServerUrl(curConfig); }
	}

	public string GetServerUrl(int config)
	{
		string url;
		if (!SERVERS.TryGetValue(config, out url))
		{
			throw new InvalidOperationException("UniParse: no server config " + config);
		}
		return url;
	}

	/// <summary>Sends body (a GET when null) to url, then done(answer, null), or done(null, error).</summary>
	public void Call(string url, byte[] body, Action<JObject, string> done)
	{
		StartCoroutine(call(url, body, done));
	}

	private IEnumerator call(string url, byte[] body, Action<JObject, string> done)
	{
		WWW www = body == null ? new WWW(url) : new WWW(url, body);
		yield return www;
		string error = www.error;
		JObject answer = null;
		try
		{
			// dates stay the strings the server sent
			answer = (JObject)JToken.ReadFrom(new JsonTextReader(new StringReader(www.text)) { DateParseHandling = DateParseHandling.None });
		}
		catch (Exception e) when (e is JsonReaderException || e is InvalidCastException)
		{
			if (string.IsNullOrEmpty(error))
			{
				error = "bad answer: " + e.Message;
			}
		}
		if (answer != null && answer["error"] != null)
		{
			error = (string)answer["error"];
		}
		if (string.IsNullOrEmpty(error))
		{
			done(answer, null);
		}
		else
		{
			done(null, error);
		}
	}
}
