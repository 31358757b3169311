// Stand-in for the KTPlay SDK (community/rewards service): its scene component does nothing; KTPlayCallbackParams reads the
// reports its native side sends (mKTplay.onKTPlay), which come only from a test.
using UnityEngine;

public class KTPlay : MonoBehaviour { }

/// <summary>A report of the KTPlay SDK to the game (the message its native side sends): JSON
/// {"event": KTPlayEvent name, "reward": {"items": [{"typeId", "value"}]}, "error": {"code", "description"}}.</summary>
public class KTPlayCallbackParams
{
	public enum KTPlayEvent { EVENT_RESULT_POINT_CREDITED, EVENT_USER_VISIBLE, EVENT_USER_INVISIBLE, EVENT_ERROR }

	public KTPlayEvent KTPlayEventResult;
	public KTPlayRewards reward = new KTPlayRewards();
	public KTError playError = new KTError();

	public KTPlayCallbackParams(string param) {
		Newtonsoft.Json.Linq.JObject json = Newtonsoft.Json.Linq.JObject.Parse(param);
		KTPlayEventResult = (KTPlayEvent)System.Enum.Parse(typeof(KTPlayEvent), (string)json["event"]);
		if (json["reward"] != null)
			foreach (Newtonsoft.Json.Linq.JToken item in json["reward"]["items"])
				reward.items.Add(new KTPlayRewardsItem { typeId = (string)item["typeId"], value = (long)item["value"] });
		if (json["error"] != null) { playError.code = (int)json["error"]["code"]; playError.description = (string)json["error"]["description"]; }
	}
}

public class KTPlayRewards
{
	public System.Collections.ArrayList items = new System.Collections.ArrayList();
}

public class KTPlayRewardsItem
{
	public string typeId;
	public long value;
}

public class KTError
{
	public int code;
	public string description;
}
