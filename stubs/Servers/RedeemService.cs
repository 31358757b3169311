// Stand-in for the redeem-code service (the cloud function "redeem" beside the object store) that RedeemTool calls:
// it looks a code up in a table of the store ("SaveData": the transfer codes UploadSaverCmd stored; "Redeem": gift
// codes) and, when asked to use it, marks it used. A code works once; a device uses one code of a group.
// Request {"table", "code", "deviceId", "use"}; answer {"result": {"used": used before, "content"}} or an error.
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class RedeemService : IServer
{
	public const string GIFT_TABLE = "Redeem";
	const string TRANSFER_TABLE = "SaveData";
	readonly ParseServer m_store;

	public RedeemService(ParseServer store) { m_store = store; }

	public int Answer(string address, string path, byte[] body, out byte[] answer) {
		JToken result;
		int status = body == null || path != string.Empty
			? ParseServer.Error(404, 141, "redeem takes a POST", out result)
			: Redeem((JObject)ParseServer.ParseJson(Encoding.UTF8.GetString(body)), out result);
		answer = Encoding.UTF8.GetBytes(result.ToString(Formatting.None));
		return status;
	}

	int Redeem(JObject request, out JToken result) {
		string table = (string)request["table"];
		string code = (string)request["code"];
		string deviceId = (string)request["deviceId"];
		if (table != GIFT_TABLE && table != TRANSFER_TABLE) return ParseServer.Error(400, 141, "error: invalid tableName", out result);
		if (string.IsNullOrWhiteSpace(code)) return ParseServer.Error(400, 141, "error: invalid code", out result);
		JObject row = m_store.Find(table, "code", code);
		if (row == null) return ParseServer.Error(400, 141, "error: code not found", out result);
		bool used = (bool?)row["used"] ?? false;
		if (!used && (bool?)request["use"] == true) {
			string group = (string)row["group"];
			if (group != null && deviceId != null
				&& m_store.Rows(table).Any(r => r != row && (string)r["group"] == group && (string)r["usedBy"] == deviceId))
				return ParseServer.Error(400, 141, "error: used code in same group", out result);
			row["used"] = true;
			row["usedBy"] = deviceId;
			row["updatedAt"] = ParseServer.Now();
			m_store.Save();
		}
		result = new JObject { { "result", new JObject { { "used", used }, { "content", row["content"] } } } };
		return 200;
	}
}
