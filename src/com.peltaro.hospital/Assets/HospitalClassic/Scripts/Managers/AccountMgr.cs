using System;
using System.Collections;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json.Linq;
using PELTARO;
using UnityEngine;

/// <summary>
/// Cloud save of the signed-in account: which account the local save belongs to, the profile token of the last upload,
/// and the profile and save calls to the game server (ClientProtocolHelper.serverUrl). The server answers JSON
/// {"code": "success" or an error code, "detail", "profile", "token"}. Without network each call reports the failure
/// (the WWW error) through its callback.
/// </summary>
public class AccountMgr : SingletonMonoBehaviourClass<AccountMgr>
{
	private const string SAVE_ACCOUNT_KEY = "save_account_id";
	private const string PROFILE_TOKEN_KEY = "profile_token";
	private const string SAVE_DATA_KEY = "save_data";

	public static AccountMgr Inst
	{
		get { return instance; }
	}

	/// <summary>The account the local save belongs to ("" if none).</summary>
	public string SaveAccountId
	{
		get { return ObscuredPrefs.GetString(SAVE_ACCOUNT_KEY, string.Empty); }
	}

	/// <summary>The server's token of the last upload ("" if none): an upload with an old token is refused.</summary>
	public string ProfileToken
	{
		get { return ObscuredPrefs.GetString(PROFILE_TOKEN_KEY, string.Empty); }
	}

	/// <summary>True once the local save was moved to a (third-party) account.</summary>
	public bool IsThirdPartUpgraded
	{
		get { return !string.IsNullOrEmpty(SaveAccountId); }
	}

	public void SetSaveAccountId(string accountId)
	{
		ObscuredPrefs.SetString(SAVE_ACCOUNT_KEY, accountId);
		ObscuredPrefs.Save();
	}

	public void SetProfileToken(string token)
	{
		ObscuredPrefs.SetString(PROFILE_TOKEN_KEY, token);
		ObscuredPrefs.Save();
	}

	/// <summary>Deletes the local save.</summary>
	public void ClearSave()
	{
		ObscuredPrefs.DeleteKey(SAVE_DATA_KEY);
		ObscuredPrefs.Save();
	}

	/// <summary>Deletes the save-sync record (SaverSyncProxy), so a frozen account starts over.</summary>
	public void ClearSaverSyncData()
	{
		ObscuredPrefs.DeleteKey(SaverSyncProxy.SYNC_SAVER_KEY + (LoginMgr.isGuestMode ? "_guest" : ""));
		ObscuredPrefs.Save();
	}

	/// <summary>Forgets the local save and everything about its account.</summary>
	public void Clean()
	{
		ClearSave();
		ClearSaverSyncData();
		SetSaveAccountId(string.Empty);
		SetProfileToken(string.Empty);
	}

	/// <summary>Makes a downloaded save the local save of that account.</summary>
	public void ApplySave(byte[] save, string accountId)
	{
		ObscuredPrefs.SetByteArray(SAVE_DATA_KEY, save);
		SetSaveAccountId(accountId);
	}

	/// <summary>False if the save cannot be read or needs a newer game; info then says why (or is null).</summary>
	public bool VerifySaveValid(byte[] save, out string info)
	{
		info = null;
		SaveVerify verify = new SaveVerify(save);
		if (!verify.isPorcessed)
		{
			return false;
		}
		if (GameUtils.IsVersionSmaller(Application.version, verify.gameVersion))
		{
			info = string.Format(Localization.Get("login_19", "客户端版本过低，无法使用该存档存档。请将游戏版本号升级至{0}"), verify.gameVersion);
			return false;
		}
		return true;
	}

	/// <summary>The account's profile on the server: callback(succeed, info, profile or null if it has none, error detail).</summary>
	public void GetProfile(string accountId, Action<bool, string, _profileDBTable_, string> callback)
	{
		JObject request = new JObject { { "appId", ClientProtocolHelper.appId }, { "accountId", accountId } };
		StartCoroutine(call(ClientProtocolHelper.serverUrl + "/profile/get", request, www =>
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				callback(false, www.error, null, null);
				return;
			}
			JObject answer = JObject.Parse(www.text);
			if ((string)answer["code"] == LoginInfoCode.SUCCESS)
			{
				JToken profile = answer["profile"];
				callback(true, LoginInfoCode.SUCCESS, profile == null || profile.Type == JTokenType.Null ? null : profile.ToObject<_profileDBTable_>(), null);
			}
			else
			{
				callback(false, infoOf(answer), null, (string)answer["detail"]);
			}
		}));
	}

	/// <summary>
	/// Uploads the (compressed) save as the account's profile: callback(info, detail), info "success" once stored.
	/// force overwrites a profile uploaded from elsewhere since our token.
	/// </summary>
	public void UploadProfile(string accountId, byte[] save, string serial, string deviceId, Action<string, string> callback, bool force = false)
	{
		JObject request = new JObject
		{
			{ "appId", ClientProtocolHelper.appId }, { "accountId", accountId }, { "serial", serial }, { "deviceId", deviceId },
			{ "token", ProfileToken }, { "force", force }, { "data", Convert.ToBase64String(save) }
		};
		StartCoroutine(call(ClientProtocolHelper.serverUrl + "/profile/upload", request, www =>
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				callback(www.error, null);
				return;
			}
			JObject answer = JObject.Parse(www.text);
			if ((string)answer["code"] == LoginInfoCode.SUCCESS)
			{
				SetProfileToken((string)answer["token"]);
				callback(LoginInfoCode.SUCCESS, (string)answer["detail"]);
			}
			else
			{
				callback(infoOf(answer), (string)answer["detail"]);
			}
		}));
	}

	/// <summary>Downloads a profile's (compressed) save: callback(url, error, save uncompressed, or null if empty).</summary>
	public void DownloadSave(string url, Action<string, string, byte[]> callback)
	{
		StartCoroutine(call(url, null, www =>
		{
			if (!string.IsNullOrEmpty(www.error))
			{
				callback(url, www.error, null);
			}
			else
			{
				callback(url, null, www.bytes.Length == 0 ? null : BZip2CompressTool.Decompress(www.bytes));
			}
		}));
	}

	/// <summary>Error code of an answer, the server's relogin code as LoginInfoCode.ERR_RELOGIN.</summary>
	private static string infoOf(JObject answer)
	{
		string code = (string)answer["code"];
		return code == ReturnCode.ER_PleaseRelogin.ToString() ? LoginInfoCode.ERR_RELOGIN : code;
	}

	/// <summary>The one network call: posts request as JSON to url (a GET when null), then done(www).</summary>
	private IEnumerator call(string url, JObject request, Action<WWW> done)
	{
		WWW www = request == null ? new WWW(url) : new WWW(url, Encoding.UTF8.GetBytes(request.ToString()));
		yield return www;
		done(www);
	}
}
