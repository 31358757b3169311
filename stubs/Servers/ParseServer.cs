// Stand-in for the game's Parse-like REST object store (the servers UniParse's curConfig points at): objects in
// classes (/classes/<Class>[/<objectId>]: create, get, update, delete, list with a where query) and files
// (/files/<name>). PUT and DELETE come as a POST with "_method", as WWW only GETs and POSTs. It stores what is sent,
// in <folder>/classes.json and <folder>/files/, and answers from it; errors as Parse gives them: {"code", "error"}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ParseServer : IServer
{
	readonly string m_folder;
	readonly Dictionary<string, List<JObject>> m_classes;

	public ParseServer(string folder) {
		m_folder = folder;
		Directory.CreateDirectory(Path.Combine(folder, "files"));
		string file = Path.Combine(folder, "classes.json");
		m_classes = File.Exists(file)
			? ParseJson(File.ReadAllText(file)).ToObject<Dictionary<string, List<JObject>>>()
			: new Dictionary<string, List<JObject>>();
	}

	public int Answer(string address, string path, byte[] body, out byte[] answer) {
		int q = path.IndexOf('?');
		string query = q < 0 ? string.Empty : path.Substring(q + 1);
		string[] parts = (q < 0 ? path : path.Substring(0, q)).Trim('/').Split('/');
		JToken result;
		int status;
		answer = null;
		if (parts.Length == 2 && parts[0] == "files") status = AnswerFile(address, Uri.UnescapeDataString(parts[1]), body, out result, out answer);
		else if (parts.Length >= 2 && parts.Length <= 3 && parts[0] == "classes") {
			JObject request = body == null ? null : (JObject)ParseJson(Encoding.UTF8.GetString(body));
			string method = body == null ? "GET" : (string)request["_method"] ?? "POST";
			if (request != null) request.Remove("_method");
			status = parts.Length == 2 ? AnswerClass(parts[1], method, query, request, out result)
				: AnswerObject(parts[1], parts[2], method, request, out result);
		}
		else status = Error(404, 119, "unknown path " + path, out result);
		if (result != null) answer = Encoding.UTF8.GetBytes(result.ToString(Formatting.None));
		return status;
	}

	int AnswerFile(string address, string name, byte[] body, out JToken result, out byte[] answer) {
		result = null;
		answer = null;
		string file = Path.Combine(m_folder, "files", Path.GetFileName(name));
		if (body != null) {
			string stored = Guid.NewGuid().ToString("N") + "_" + Path.GetFileName(name);
			File.WriteAllBytes(Path.Combine(m_folder, "files", stored), body);
			result = new JObject { { "name", stored }, { "url", address + "/files/" + Uri.EscapeDataString(stored) } };
			return 201;
		}
		if (!File.Exists(file)) return Error(404, 101, "File not found.", out result);
		answer = File.ReadAllBytes(file);
		return 200;
	}

	int AnswerClass(string cls, string method, string query, JObject request, out JToken result) {
		if (method == "POST") {
			JObject row = new JObject(request);
			Add(cls, row);
			result = new JObject { { "objectId", row["objectId"] }, { "createdAt", row["createdAt"] } };
			return 201;
		}
		if (method != "GET") return Error(400, 107, "method " + method + " on a class", out result);
		JObject where = new JObject();
		foreach (string pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)) {
			string[] kv = pair.Split(new[] { '=' }, 2);
			// Only where is taken here; Parse also accepts limit, skip, order, count and keys, and
			// returns at most 100 results by default, whereas this returns every match.
			if (kv[0] != "where") return Error(400, 102, "unsupported query parameter " + kv[0], out result);
			where = (JObject)ParseJson(Uri.UnescapeDataString(kv.Length > 1 ? kv[1] : "{}"));
		}
		List<JObject> rows;
		m_classes.TryGetValue(cls, out rows);
		JArray found = new JArray();
		foreach (JObject row in rows ?? new List<JObject>()) {
			bool match = true;
			foreach (JProperty cond in where.Properties()) {
				JToken value = row[cond.Name];
				if (cond.Value is JObject op) {
					// Only $in is matched here; Parse's other operators, such as $gt, $ne or
					// $exists, get error 102 here but are answered by Parse.
					if (op.Count != 1 || !(op["$in"] is JArray among)) return Error(400, 102, "unsupported query " + op, out result);
					match &= value != null && among.Any(v => JToken.DeepEquals(v, value));
				}
				else match &= value != null && JToken.DeepEquals(cond.Value, value);
			}
			if (match) found.Add(row);
		}
		result = new JObject { { "results", found } };
		return 200;
	}

	int AnswerObject(string cls, string objectId, string method, JObject request, out JToken result) {
		JObject row = Find(cls, "objectId", objectId);
		if (row == null) return Error(404, 101, "Object not found.", out result);
		switch (method) {
		case "GET":
			result = row;
			return 200;
		case "PUT":
			// Values are stored as sent; Parse treats an object with __op, such as Increment, as
			// an operation on the field rather than as its new value.
			foreach (JProperty p in request.Properties())
				if (p.Name != "objectId" && p.Name != "createdAt" && p.Name != "updatedAt") row[p.Name] = p.Value;
			row["updatedAt"] = Now();
			Save();
			result = new JObject { { "updatedAt", row["updatedAt"] } };
			return 200;
		case "DELETE":
			m_classes[cls].Remove(row);
			Save();
			result = new JObject();
			return 200;
		}
		return Error(400, 107, "method " + method + " on an object", out result);
	}

	/// <summary>The first object of cls whose key is value, or null.</summary>
	internal JObject Find(string cls, string key, string value) {
		List<JObject> rows;
		return m_classes.TryGetValue(cls, out rows) ? rows.FirstOrDefault(r => (string)r[key] == value) : null;
	}

	internal IEnumerable<JObject> Rows(string cls) {
		List<JObject> rows;
		return m_classes.TryGetValue(cls, out rows) ? rows : Enumerable.Empty<JObject>();
	}

	/// <summary>Stores row as a new object of cls (objectId, createdAt and updatedAt are the store's).</summary>
	internal void Add(string cls, JObject row) {
		row["objectId"] = Guid.NewGuid().ToString("N").Substring(0, 10);
		row["createdAt"] = row["updatedAt"] = Now();
		if (!m_classes.ContainsKey(cls)) m_classes[cls] = new List<JObject>();
		m_classes[cls].Add(row);
		Save();
	}

	internal void Save() { File.WriteAllText(Path.Combine(m_folder, "classes.json"), JsonConvert.SerializeObject(m_classes)); }

	internal static string Now() { return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture); }

	/// <summary>JSON as sent: date strings stay strings.</summary>
	internal static JToken ParseJson(string json) {
		return JToken.ReadFrom(new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None });
	}

	internal static int Error(int status, int code, string message, out JToken result) {
		result = new JObject { { "code", code }, { "error", message } };
		return status;
	}
}
