/*
 * Keeps a persisted sync record (freeze and lock flags, upload tick, last upload time) in
 * ObscuredPrefs and drives the login, bind, account switch, unbind and upload flows that move the
 * local save to and from the account's remote profile. OnRegister loads the record and freezes it
 * if the last session stopped while a lock flag was set. InitLogin then converts legacy account
 * data, runs forced platform verification and primes the tick so that the next SyncSaver call
 * uploads. UI entry points start asynchronous LoginManager or AccountMgr calls; their callbacks
 * show dialogs through notifications and end by reloading, starting a new game or hiding the
 * connecting UI. Many failure paths, including ERR_RELOGIN in the bind, upload and unbind
 * callbacks, call freezeAndRelogin, which blocks periodic uploads until Clean replaces the record.
 * The define makes the conditional Log calls in this file compile in.
 */
#define LOGIN_DEBUG

using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Policy;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using PELTARO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Notification = PureMVC.Patterns.Notification;
using Proxy = PureMVC.Patterns.Proxy;
using UnityEngine;

/// <summary>
/// 存档同步代理
/// </summary>
public class SaverSyncProxy : Proxy
{
	
	/// <summary>
	/// Base ObscuredPrefs key for the serialized record; Save and OnRegister append "_guest" in
	/// guest mode, so guest and signed-in players each keep a separate record.
	/// </summary>
	public const string SYNC_SAVER_KEY = "sync_saver_key";

	/// <summary>
	/// Persisted sync record. It is replaced wholesale by Clean, so code must read this field again
	/// after Clean rather than keep an older reference.
	/// </summary>
	protected SaverSyncInfoVO m_saver;

	/// <summary>
	/// Bracketed tag telling which path froze the record, e.g. "[1]" from OnRegister or "[5]" from
	/// a kicked upload. It is held in memory only and is not part of the saved record.
	/// </summary>
	protected string m_freezeInfo = string.Empty;

	public string FREEZE_INFO
	{
		get
		{
			return m_freezeInfo;
		}
	}

	/// <summary>
	/// True while a login or account switch started from BindClickImpl is in flight; SyncSaver
	/// refuses to upload while it is set, so a partly set up account is not overwritten.
	/// </summary>
	protected bool m_inSignup = false;


	/// <summary>
	/// True between finding an empty remote profile and the first upload of the local save
	/// succeeding; exposed as FirstSignUpFlag.
	/// </summary>
	private bool m_checkProfileFlag;

	/// <summary>
	/// Set from outside to suspend periodic uploads; SyncSaver returns false without advancing the
	/// tick while it is true.
	/// </summary>
	public bool SyncPause;

	public bool FirstSignUpFlag
	{
		get
		{
			return m_checkProfileFlag;
		}
	}



	/// <summary>
	/// Registers under the name "proxy_saver_sync"; the save data proxy is looked up separately
	/// with Facade.RetrieveProxy("proxy_save_data").
	/// </summary>
	public SaverSyncProxy() : base("proxy_saver_sync", "proxy_save_data") { }

	public override void OnRegister()
    {
		// The guest suffix is chosen from the current guest mode, so this must run after that mode
		// is settled, or the wrong slot is read.
		string str = ObscuredPrefs.GetString(SYNC_SAVER_KEY + (LoginMgr.isGuestMode ? "_guest" : ""),string.Empty);
		if (string.IsNullOrEmpty(str))
        {
			m_saver = new SaverSyncInfoVO();
		}
		else
        {
			m_saver = JsonTool.Deserialize<SaverSyncInfoVO>(str);
			Debug.Log(str+"反序列号 "+m_saver.m_freeze);
		}
		// m_forceGetProfile is only still true here if an account switch was interrupted before
		// its remote save was applied; the local save may then belong to another account, so the
		// record is frozen with tag "[1]" and saved at once.
		if (m_saver.m_forceGetProfile)
		{
			m_saver.m_forceGetProfile = false;
			m_freezeInfo = "[1]";

			m_saver.m_freeze = true;
			Save();
		}
		// Same rule for m_processLock, which FirstUpload sets while the player chooses between the
		// local and the remote save; an interrupted choice freezes with tag "[2]".
		if (m_saver.m_processLock)
		{
			m_saver.m_processLock = false;
			m_freezeInfo = "[2]";

			m_saver.m_freeze = true;
			Save();
		}
		// The exit and switch-account handlers are added without removal here; each removes itself
		// only when the player confirms its dialog.
		LoginManager.instance.SDKexit += onSDKExit;
		LoginManager.instance.SDKswitchAccount += onSDKSwitchAccount;
		LoginManager.instance.SetReloadGameAction(() => { SendNotification(MsgEnums.MSG_RELOAD_GAME); });
		// Removing before adding keeps a single subscription for these two events if OnRegister
		// runs again.
		LoginManager.instance.SDKquery -= onSDKquery;
		LoginManager.instance.SDKquery += onSDKquery;
		LoginManager.instance.SDKtip -= onSDKtip;
		LoginManager.instance.SDKtip += onSDKtip;
	}

    /// <summary>
    /// Raised by the SDK when the account is signed out; after the player confirms, it logs out
    /// with true and reloads the game.
    /// </summary>
    private void onSDKExit() {
		SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX,new MsgBoxInfo(Localization.Get("text_225"), "当前账号已注销", () => {
			LoginManager.instance.SDKexit -= onSDKExit;
			Debug.Log("账号注销,重新加载游戏");
			LoginManager.instance.Logout(true);
			SendNotification(MsgEnums.MSG_RELOAD_GAME);
		}));
	}

    /// <summary>
    /// Shows an SDK message and runs the SDK's callback only after the player confirms the dialog.
    /// </summary>
    private void onSDKtip(LoginSDKInfo sdkinfo, string info, Action callback)
    {
		SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), info, action: () =>
		{
			Debug.Log("Display sdktip:" + info);
			Debug.Log("callback +" + callback);
			callback.Invoke();
		}));
	}

    private void onSDKSwitchAccount()
    {
		SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), "当前账号发生更改，重新加载游戏", () => {
			LoginManager.instance.SDKswitchAccount -= onSDKSwitchAccount;
			Debug.Log("账号切换,重新加载游戏");
			LoginManager.instance.Logout(true);
			SendNotification(MsgEnums.MSG_RELOAD_GAME);
		}));
	}



    /// <summary>
    /// Turns an SDK yes/no question into a two-button dialog; confirm passes true to the callback
    /// and cancel passes false.
    /// </summary>
    private void onSDKquery(string info,Action<bool>callback)
    {
		Debug.Log("SDK Query");
		SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), info, () =>
		{
			callback.Invoke(true);
		}, ()=>
		{
			callback.Invoke(false);
		}));
    }


	/// <summary>
	/// Call once login is done: legacy conversion and forced verification start first, then the
	/// tick is set to 10000, above the default 180 interval, so the next SyncSaver call passes the
	/// interval check and uploads right away.
	/// </summary>
	public void InitLogin()
	{
		ConvertAccount();
		PlatformVerify();
		m_saver.m_syncTick = 10000;
	}

	#region

	private void ConvertAccount()
	{
		// Runs only for a record that still holds a legacy m_accountId and is not frozen. The
		// legacy fields are cleared and saved before the account answer arrives, so the conversion
		// is tried once even if the app closes mid-call.
		if (!string.IsNullOrEmpty(m_saver.m_accountId) && !m_saver.m_freeze)
		{
			Debug.Log("兼容性处理");
			string id = m_saver.m_accountId;
			LoginManager.instance.OnGetAccount += onConvertAccount;
			LoginManager.instance.GetAccount(id);
			Debug.Log("清除无效数据");
			m_saver.m_accountId = string.Empty;
			m_saver.m_profileToken = string.Empty;
			m_saver.m_phoneAccountName = string.Empty;
			Save();
		}
	}

	private void onConvertAccount(string info, Hashtable data)
	{
		// Unsubscribes first, so a later GetAccount made for another purpose does not run this
		// handler again.
		LoginManager.instance.OnGetAccount -= onConvertAccount;
		if (info == LoginInfoCode.SUCCESS)
		{
			Debug.Log("旧登陆信息验证成功");
			// On success the account id now known to LoginManager becomes the owner of the local
			// save, and any stored profile token is cleared.
			AccountMgr.Inst.SetSaveAccountId(LoginManager.instance.AccountID);
			AccountMgr.Inst.SetProfileToken(string.Empty);
		}
		else
		{
			Debug.Log("旧登陆信息验证失败:" + info);
			//存档验证不成功
			freezeAndRelogin("[3]");
		}
	}
	#endregion

	#region 平台强验证
	private void PlatformVerify()
	{
		// Only SDKs whose info has ForceVerify set check the remote profile here; an unknown SDK
		// or one without that flag returns at once.
		LoginSDKInfo sdkInfo = LoginManager.instance.GetSDKInfo(LoginMgr.instance.loginSDK);
		if (sdkInfo == null)
		{
			return;
		}
		if (!sdkInfo.ForceVerify)
		{
			return;
		}
		AccountMgr.Inst.GetProfile(LoginManager.instance.AccountID, onPlatformVerifyCallback);
	}

	private void onPlatformVerifyCallback(bool succeed, string info, _profileDBTable_ profile, string errorDetail)
	{
		if (succeed)
		{
			// A successful fetch with no profile means the account has no cloud save yet, so the
			// local save is compressed with BZip2 and uploaded as its first copy.
			if (profile == null)
			{
				m_checkProfileFlag = true;
				var saveProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
				AccountMgr.Inst.UploadProfile(LoginManager.instance.AccountID, BZip2CompressTool.Compress(saveProxy.SyncSavedata()), saveProxy.m_allSavedata.m_deviceId, saveProxy.m_allSavedata.m_profileVO.m_deviceID, (returnInfo, uInfo) =>
				{
					if (returnInfo == LoginInfoCode.SUCCESS)
					{
						// Success clears the first-signup flag, stamps the upload time and saves
						// the record.
						m_checkProfileFlag = false;
						Log("存档第一次上传成功");
						GameFacade.Instance.SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
						SetUploadTime();
						Save();
						m_checkProfileFlag = false;
					}
					else
					{
						// A non-relogin upload failure schedules PlatformVerify again after 60
						// seconds through the game timer; this repeats until an upload works or
						// the account is kicked.
						if (!ProcessRelogin(returnInfo))
						{
							Log("上传存档失败");
							SendNotification(Protocal.GameTimerTrigger, new DelayActionInfo(PlatformVerify, 60.0f));
						}
					}
				});
			}
			else
			{
				m_checkProfileFlag = false;
			}
		}
		else
		{
			// A failed fetch with ERR_RELOGIN freezes with the default tag "[0]"; any other
			// failure retries after 60 seconds.
			if (info == LoginInfoCode.ERR_RELOGIN)
			{
				Log("第一次上传时被踢出");
				freezeAndRelogin();
			}
			else
			{
				SendNotification(Protocal.GameTimerTrigger, new DelayActionInfo(PlatformVerify, 60.0f));
			}
		}
	}

	#endregion



	#region 登陆 

	/// <summary>
	/// Called after a successful login from the bind screen. It decides between uploading the local
	/// save to an empty account and asking the player to replace the local save with the existing
	/// remote one.
	/// </summary>
	private void FirstUpload()
	{
		Log("检测账号第一次上传");
		AccountMgr.Inst.GetProfile(LoginManager.instance.AccountID, (succeed, info, profile, errordetail) =>
		{
			Log("获取存档结果:" + succeed + " " + info);
			if (succeed)
			{
				// 获取远程存档成功
				if (profile == null)
				{
					// Empty remote profile: sign-up ends here and the local save becomes the
					// account's first cloud copy.
					m_inSignup = false;
					m_checkProfileFlag = true;
					var saveProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
					SendNotification("30-06");
					AccountMgr.Inst.UploadProfile(LoginManager.instance.AccountID, BZip2CompressTool.Compress(saveProxy.SyncSavedata()), saveProxy.m_allSavedata.m_deviceId, saveProxy.m_allSavedata.m_profileVO.m_deviceID, (returnInfo, uInfo) =>
					{
						SendNotification("30-07");
						if (returnInfo == LoginInfoCode.SUCCESS)
						{
							m_checkProfileFlag = false;
							Log("存档第一次上传成功");
							GameFacade.Instance.SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
							SetUploadTime();
							Save();
							SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("login_07")));

							SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
						}
						else
						{
							// Failure still shows the same localized message and refreshes account
							// info as success; only the success path records an upload time.
							Log("存档第一次上传失败");
							SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
							SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("login_07")));
							SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
						}
					});
				}
				else
				{
					Log("存档不为空");
					// For SDKs that force verification, PlatformVerify has already dealt with this
					// account before play, so only the sign-up flag is cleared.
					if (LoginManager.instance.GetSDKInfo(LoginMgr.instance.loginSDK).ForceVerify)
					{
						Log("未进游戏未进游戏前已经验证过");
						m_inSignup = false;
					}
					else
					{
						// The lock is saved before the dialog so that closing the app during the
						// choice or the download makes OnRegister freeze the record with tag
						// "[2]".
						m_saver.m_processLock = true;
						Save();
						GameFacade.Instance.SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_672"), () =>
						{
							m_checkProfileFlag = false;
							// Confirm downloads the remote save through ApplyProfile; m_inSignup
							// stays set until ApplyProfile finishes or the game reloads.
							AccountMgr.Inst.GetProfile(LoginManager.instance.AccountID, ApplyProfile);
						}, () =>
						{
							// Cancel keeps the local save but drops the binding: it unlocks, then
							// BindFailedAndClear wipes the record and logs out.
							m_saver.m_processLock = false;
							Save();
							BindFailedAndClear();
							SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
							SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
							m_inSignup = false;
						}));
					}
				}
			}
			else
			{
				// Any failed fetch lands here, not just ERR_RELOGIN: a known error code is shown
				// as text, then the record is frozen with the default tag.
				Log("第一次上传时被踢出");
				string smsInfo = null;
				if (getErrorInfo(info, errordetail, out smsInfo))
				{
					SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), smsInfo));
				}
				freezeAndRelogin();
				SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
			}
		});
	}

    /// <summary>
    /// Replaces the record with a new empty one, tells the player the binding failed and logs out;
    /// callers that later touch m_saver are writing to the new record.
    /// </summary>
    public void BindFailedAndClear()
    {
		Clean();
		Save();
        SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_192"), Localization.Get("login_01")));
		LoginManager.instance.Logout();
	}

	private void ApplyProfile(bool succeed, string info, _profileDBTable_ profile, string errorDetail)
	{
		if (succeed)
		{
			// Downloads the profile's S3_Uni_URL. A null save with no error means nothing is
			// stored remotely, so a new game starts under the current account id.
			AccountMgr.Inst.DownloadSave(profile.S3_Uni_URL, (url, error, save) =>
			{
				if (string.IsNullOrEmpty(error))
				{
					if (save == null)
					{
						m_saver.m_processLock = false;
						Save();
						AccountMgr.Inst.SetSaveAccountId(LoginManager.instance.AccountID);
						AccountMgr.Inst.SetProfileToken(string.Empty);
						SendNotification(MsgEnums.MSG_START_NEW_GAME);
					}
					else
					{
						string smsInfo;
						// The downloaded bytes are applied only if VerifySaveValid accepts them;
						// the reload is sent with body "false".
						if (AccountMgr.Inst.VerifySaveValid(save, out smsInfo))
						{
							AccountMgr.Inst.ApplySave(save, LoginManager.instance.AccountID);
							AccountMgr.Inst.SetProfileToken(string.Empty);
							m_saver.m_processLock = false;
							Save();
							SendNotification(MsgEnums.MSG_RELOAD_GAME, null, "false");
							Log("下载存档成功 重开游戏");
						}
						else
						{
							if (!string.IsNullOrEmpty(smsInfo))
							{
								SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_183"), smsInfo));
							}
							// A rejected save unbinds through BindFailedAndClear before the lock
							// is cleared, so the cleared lock and the Save act on the fresh
							// record.
							BindFailedAndClear();
							m_saver.m_processLock = false;
							Save();
							SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
							SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
							m_inSignup = false;
						}

					}
				}
				else
				{
					// Download errors and profile fetch failures below end the same way: message,
					// unbind and clear, unlock, and sign-up flag cleared.
					Debug.Log("存档下载失败");
					SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_621")));
					BindFailedAndClear();
					SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
					SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
					m_saver.m_processLock = false;
					Save();
					m_inSignup = false;
				}
			});
		}
		else
		{
			Log("获取存档失败 " + info);
			SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_621")));
			BindFailedAndClear();
			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
			SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
			m_saver.m_processLock = false;
			Save();
			m_inSignup = false;
		}
	}

	#endregion


	/// <summary>
	/// Stores the current UTC time in ticks and sends notification "30-10" about 0.1 seconds later
	/// through the game timer. It does not persist; each caller shown calls Save right after.
	/// </summary>
	public void SetUploadTime()
    {
		m_saver.m_lastUploadTime = System.DateTime.UtcNow.Ticks;
		SendNotification(Protocal.GameTimerTrigger, new DelayActionInfo(()=> 
		{
			SendNotification("30-10");
		},0.1f));
	}

	/// <summary>
	/// Writes the whole record as JSON to ObscuredPrefs; the guest suffix is read at write time, so
	/// the slot follows the current guest mode.
	/// </summary>
	public void Save()
	{
		string str = JsonTool.Serialize(m_saver);
		Debug.Log("<color=yellow>保存"+ (LoginMgr.isGuestMode?"游客":"") + "存档</color>");
		ObscuredPrefs.SetString(SYNC_SAVER_KEY + (LoginMgr.isGuestMode ? "_guest" : ""), str);
	}



	/// <summary>
	/// Resetting to a new record also clears m_freeze, m_processLock and m_forceGetProfile, which
	/// is how frozen flows unfreeze.
	/// </summary>
	public void Clean()
	{
		m_saver = new SaverSyncInfoVO();
		Save();
	}


	/// <summary>
	/// True once freezeAndRelogin or OnRegister has frozen the record; SyncSaver and ConvertAccount
	/// both stop while it is set.
	/// </summary>
	public bool IS_FREEZE
	{
		get
		{
			return m_saver.m_freeze;
		}
	}

	public string LAST_UPLOADING_TIME
	{
		get
		{
			// Zero means no upload was ever recorded, and the property returns null.
			if (m_saver.m_lastUploadTime != 0)
			{
				System.DateTime dt = new System.DateTime(m_saver.m_lastUploadTime, System.DateTimeKind.Utc);
				// The local offset is the gap between local and UTC now, rounded to whole hours.
				// Example: at UTC+8, diff is 8, so a stored 02:30 UTC shows as 10:30; a half-hour
				// zone is shifted by a whole rounded hour.
				int diff = Mathf.RoundToInt((float)(System.DateTime.Now - System.DateTime.UtcNow).TotalHours);
				dt = dt.AddHours(diff);
				return dt.ToString("yyyy/MM/dd HH:mm");
			}
			else
			{
				return null;
			}
		}
	}



	/// <summary>
	/// tick是一个时间单位 可自定义 随游戏帧频进行变化 最后通过计算取得可理解的时间数  频繁同步存档会导致不同步问题
	/// </summary>
	public bool SyncSaver(int tick = 1)
	{
		// Not being logged in is the only guard that also sends the upload-failed notification;
		// the later guards return false silently.
		if (!LoginManager.instance.IsLogin())
		{
			SendNotification(MsgEnums.MSG_UPLOADING_SAVER_FAIL);
			return false;
		}
		if (m_saver.m_freeze)
			return false;

		if (m_saver.m_forceGetProfile)
			return false;
		if (m_inSignup)
			return false;

		if (SyncPause)
			return false;
		// Uploads only when the local save is unowned or owned by the logged-in account, so one
		// account's save is not pushed to another.
		if (!string.IsNullOrEmpty(AccountMgr.Inst.SaveAccountId))
		{
			if (AccountMgr.Inst.SaveAccountId != LoginManager.instance.AccountID)
			{
				Debug.Log("存档id和账号id不一致 " + AccountMgr.Inst.SaveAccountId + "|" + LoginManager.instance.AccountID);
				return false;
			}

		}

		if (!Facade.HasProxy(RemoteConfigProxy.NAME))
		{
			return false;
		}

		RemoteConfigProxy configProxy = Facade.RetrieveProxy(RemoteConfigProxy.NAME) as RemoteConfigProxy;

		// The tick advances only after every guard passes, so time spent frozen, paused or signing
		// up does not count toward the interval.
		m_saver.m_syncTick += tick;

		// Interval comes from remote config, default 180. With tick 1 per call an upload starts on
		// every 180th passing call; after InitLogin the 10000 start passes on the first call.
		int syncInterval = configProxy.GetNumParam1ToInt(RemoteConfigParam.SaverSyncInterval, 180);
		if (m_saver.m_syncTick >= syncInterval)
		{
			Log("开始同步");
			// The counter is reset before the asynchronous upload, so a failed upload waits a full
			// interval before the next try.
			m_saver.m_syncTick = 0;
			var saveProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
			SendNotification("30-06");
			AccountMgr.Inst.UploadProfile(LoginManager.instance.AccountID, BZip2CompressTool.Compress(saveProxy.SyncSavedata()), saveProxy.m_allSavedata.m_deviceId, saveProxy.m_allSavedata.m_profileVO.m_deviceID, (returnInfo, uInfo) =>
			{
				SendNotification("30-07");
				if (returnInfo == LoginInfoCode.SUCCESS)
				{
					Log("同步存档成功");
					SetUploadTime();
					Save();
					SendNotification("30-10");
				}
				else
				{
					if (returnInfo == LoginInfoCode.ERR_RELOGIN)
					{
						Log("存档同步时被踢出");
						// A kicked upload freezes with "[5]", which stops further periodic uploads
						// until the record is cleared.
						freezeAndRelogin("[5]");
						Log("同步存档失败");
						SendNotification(MsgEnums.MSG_UPLOADING_SAVER_FAIL);
					}
					else
					{
						Log("存档同步:" + returnInfo);
						Log("同步存档失败");
						SendNotification(MsgEnums.MSG_UPLOADING_SAVER_FAIL);
					}
				}
			});
			// True means an upload was started, not that it succeeded; the result arrives later
			// through the callback and its notifications.
			return true;
		}
		return false;
	}

    #region 绑定操作界面

    /// <summary>
    /// Routes a click on an SDK button. Force-login platforms, or callers passing true, either
    /// confirm logout for the current SDK or bind or transfer to another one. Other platforms log
    /// in when signed out, switch account when this SDK is already authed, or bind it otherwise.
    /// </summary>
    public void BindClickImpl(LoginSDKEnum sdk, bool? setForceLogin = null)
	{
		bool isForceLogin = false;
		if (setForceLogin.HasValue)
		{
			isForceLogin = setForceLogin.Value;
		}
		if (LoginMgr.isForceLoginPlatform || isForceLogin)
		{
			//强登平台
			if (sdk == LoginMgr.instance.loginSDK)
			{
				SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX,new MsgBoxInfo(Localization.Get("text_225"), "确定要注销当前的账号登录吗？", ()=> {
					LoginManager.instance.Logout();
					SendNotification(MsgEnums.MSG_RELOAD_GAME); 
					Log("强登平台 退出登陆");
				},()=> {
					
				}));
			}
			else
			{
				LoginManager.instance.OnBindOrTransfer += onBindOrTransferCallback;
				// If BindOrTransfer cannot start, the failure is reported through onBindCallback
				// as ERR_SDKERR.
				if (!LoginManager.instance.BindOrTransfer(sdk, LoginMgr.instance.loginSDK))
				{
					onBindCallback(LoginInfoCode.ERR_SDKERR);
				}
			}
		}
		else
		{
			if (!LoginManager.instance.IsLogin())
			{
				Log("非强登平台登录");
				LoginManager.instance.OnLogin += onLoginCallback;

				// Set before Login so SyncSaver cannot upload while the new account is resolved;
				// onLoginCallback clears it on failure and FirstUpload on its finishing paths.
				m_inSignup = true;
				if (!LoginManager.instance.Login(sdk))
				{
					onLoginCallback(LoginInfoCode.ERR_SDKERR);
				}

			}
			else
			{
				if (LoginManager.instance.GetLoginData().IsSDKauthed(sdk))
				{
					//切换账号
					Log("非强登平台切换账号");
					GameFacade.Instance.SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_672"), () =>
					 {
						 // Set only after the player confirms the switch; onLoginSwitchCallback
						 // clears it whatever the result.
						 m_inSignup = true;
						 LoginManager.instance.OnSwitch += onLoginSwitchCallback;
						 if (!LoginManager.instance.Switch(sdk))
						 {
							 onLoginSwitchCallback(LoginInfoCode.ERR_SDKERR);
						 }
					 }, () =>
					 {
						 Debug.Log("切换账号取消");
					 }));
				}
				else
				{
					//绑定
					Log("非强登平台绑定");
					LoginManager.instance.OnBind += onBindCallback;
					if (!LoginManager.instance.Bind(sdk))
					{
						onBindCallback(LoginInfoCode.ERR_SDKERR);
					}
				}
			}
		}
	}

    public void BindClick(LoginSDKEnum sdk)
	{
		BindClickImpl(sdk, null);
	}



	/// <summary>
	/// After confirmation, builds the list of provider types to unbind from the refreshed account
	/// data, then unbinds them in turn and the SMS provider last.
	/// </summary>
	public void UnbindClick(LoginSDKEnum sdk)
	{
		Debug.Log("Unbind all");
		SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), "解绑手机号会解除该手机号与其[所有关联账号]的绑定，是否继续?", () =>
		{
			List<string> sdkTypeList = new List<string>();
			foreach (var item in LoginManager.instance.GetLoginData().AccountData.ProviderData)
			{
				// On force-login platforms the provider the player logged in with is skipped; for
				// YiJie the match is by channel name, otherwise by the SDK's PTYPE.
				if (LoginMgr.isForceLoginPlatform)
				{
					if (LoginMgr.instance.loginSDK == LoginSDKEnum.YiJieLoginSDKInfo)
					{
						YiJieLoginSDKInfo yiJieLoginSDKInfo = LoginManager.instance.GetSDKInfo(LoginSDKEnum.YiJieLoginSDKInfo) as YiJieLoginSDKInfo;
						string channelName = yiJieLoginSDKInfo.GetChannelName();
						Debug.Log("YiJie Ptye:" + channelName);
						if (item.Key == channelName)
						{
							continue;
						}
					}
					else
					{
						if (item.Key == LoginManager.instance.GetSDKInfo(LoginMgr.instance.loginSDK).PTYPE)
						{
							continue;
						}
					}
				}
				// Providers carrying a OneSDK channel id are unbound by ONESDK_PRIFIX_NAME plus
				// "," plus that id instead of their key.
				if (item.Value.Extra != null && item.Value.Extra.ContainsKey(LoginKey.ONESDK_CHANNEL_ID))
				{
					sdkTypeList.Add(LoginPlatformType.ONESDK_PRIFIX_NAME + "," + item.Value.Extra[LoginKey.ONESDK_CHANNEL_ID]);
				}
				else
				{
					sdkTypeList.Add(item.Key);
				}

			}
			// SMS is taken out of the list because unbindAll unbinds it separately as the last
			// step.
			if (sdkTypeList.Contains(LoginPlatformType.SMS))
			{
				sdkTypeList.Remove(LoginPlatformType.SMS);
			}
			Debug.Log("All unbind SDK:" + string.Join("|", sdkTypeList.ToArray()));
			SendNotification(MsgEnums.MSG_ON_CONNECTING_UI);
			GameFacade.Instance.StartCoroutine(unbindAll(sdkTypeList, LoginSDKEnum.SMSLoginSDKInfo));

		}, () =>
		{

		}));


	}

	/// <summary>
	/// Coroutine: refreshes the account with GetAccount and waits for it frame by frame, unbinds
	/// every type in the list one at a time, then unbinds lastEnum; it stops at the first failure.
	/// </summary>
	private IEnumerator unbindAll(List<string> ptype, LoginSDKEnum lastEnum)
	{

		bool getAccountDone = false;
		bool getAccountSucceed = true;
		// Any failure marks the refresh failed and hides the connecting UI; ERR_RELOGIN also
		// freezes through ProcessRelogin, and other codes show a generic message.
		LoginManager.LoginSDKDel getAccountCallback = (info, data) =>
		{
			if (info != LoginInfoCode.SUCCESS)
			{
				getAccountSucceed = false;
				if (!ProcessRelogin(info))
				{
					SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_671")));
					Log("解绑时GetAccount失败");
				}
				else
				{
					Log("解绑时GetAccount被踢出");
				}
				SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
			}
			getAccountDone = true;
		};
		LoginManager.instance.OnGetAccount += getAccountCallback;
		LoginManager.instance.GetAccount(LoginManager.instance.AccountID);
		while (!getAccountDone)
		{
			yield return new WaitForEndOfFrame();
		}
		// The temporary handler is removed after the wait so later GetAccount results do not reach
		// it.
		LoginManager.instance.OnGetAccount -= getAccountCallback;
		if (!getAccountSucceed)
		{
			yield break;
		}
		bool isFinish = false;
		bool isSuccess = false;
		string unbindInfo = string.Empty;
		GameFacade.Instance.StartCoroutine(unbindAllSDKs(lastEnum, ptype, (succeed, unbindAllInfo) =>
		{
			isFinish = true;
			isSuccess = succeed;
			unbindInfo = unbindAllInfo;
		}));
		while (!isFinish)
		{
			yield return new WaitForEndOfFrame();
		}
		if (isSuccess)
		{
			Debug.Log("解绑其他sdk成功!");
		}
		else
		{
			Debug.Log("解绑其他sdk失败!:" + unbindInfo);
			if (!ProcessRelogin(unbindInfo))
			{
				SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_671")));
				Log("解绑时GetAccount失败");
			}
			else
			{
				Log("解绑时GetAccount被踢出");
			}
			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
			yield break;
		}

		Debug.Log("开始解绑最后一个SDK");
		// OnUnbind is assigned, not added to, so it replaces the handler left by unbindAllSDKs and
		// clears itself when it runs.
		LoginManager.instance.OnUnbind = (info, data) =>
		{
			LoginManager.instance.OnUnbind = null;
			if (info == LoginInfoCode.SUCCESS)
			{
				Log("unbind all succeed");
				SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("login_04")));
				// Only non-force-login platforms log out after a full unbind and drop the save
				// owner id; force-login platforms stay signed in through their own SDK.
				if (!LoginMgr.isForceLoginPlatform)
				{
					LoginManager.instance.Logout();
					AccountMgr.Inst.SetSaveAccountId(string.Empty);
					Debug.Log("非强登平台全部解绑 退出登陆");
				}
			}
			else
			{
				if (!ProcessRelogin(info))
				{
					Log("unbind all failed");
					SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_671")));
				}
			}
			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
			SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
		};
		LoginManager.instance.UnBind(lastEnum);
		yield return null;


	}

	/// <summary>
	/// Coroutine like unbindAll but driven by a LoginData: after the refresh it asks for
	/// confirmation, removes this SDK's lower-case PTYPE from the authed list, unbinds the rest,
	/// then unbinds this SDK and logs out.
	/// </summary>
	private IEnumerator unbindAllSDK(LoginSDKEnum sdk, LoginData ldata)
	{
		

		bool getAccountDone = false;
		bool getAccountSucceed = true;
		LoginManager.LoginSDKDel getAccountCallback = (info, data) =>
		{
			if (info != LoginInfoCode.SUCCESS)
			{
				getAccountSucceed = false;
				if (!ProcessRelogin(info))
				{
					SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_671")));
					Log("解绑时GetAccount失败");
				}
				else
				{
					Log("解绑时GetAccount被踢出");
				}
				SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
			}
			getAccountDone = true;
		};
		LoginManager.instance.OnGetAccount += getAccountCallback;
		LoginManager.instance.GetAccount(LoginManager.instance.AccountID);
		while (!getAccountDone)
		{
			yield return new WaitForEndOfFrame();
		}
		LoginManager.instance.OnGetAccount -= getAccountCallback;
		if (!getAccountSucceed)
		{
			yield break;
		}
		SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("login_03"), () =>
		{
			SendNotification(MsgEnums.MSG_ON_CONNECTING_UI);
			List<string> otherSDK = ldata.GetAllAuthedSDKType();
			// PTYPE is lower-cased before the lookup, so it matches the list only when
			// GetAllAuthedSDKType returns lower-case names.
			string sdkType = LoginManager.instance.GetSDKInfo(sdk).PTYPE.ToLower();
			if (otherSDK.Contains(sdkType))
			{
				otherSDK.Remove(sdkType);
			}
			
			bool otherSDKunbind = false;
			string otherSDKunbindInfo = null;
			GameFacade.Instance.StartCoroutine(unbindAllSDKs(sdk, otherSDK, (succeed, unbindAllInfo) =>
			{
				otherSDKunbind = succeed;
				otherSDKunbindInfo = unbindAllInfo;
				if (otherSDKunbind)
				{
					LoginManager.instance.OnUnbind = (info, data) =>
					{
						LoginManager.instance.OnUnbind = null;
						if (info == LoginInfoCode.SUCCESS)
						{
							Log("unbind all succeed");
							SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("login_04")));
							LoginManager.instance.Logout();
							AccountMgr.Inst.SetSaveAccountId(string.Empty);
							SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
							SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
						}
						else
						{
							if (!ProcessRelogin(info))
							{
								Log("unbind all failed");
								SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_671")));
							}
							SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
							SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
						}
					};
					LoginManager.instance.UnBind(sdk);
				}
				else
				{

					if (!ProcessRelogin(otherSDKunbindInfo))
					{
						Log("解绑第三方sdk 失败");
						SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_671")));
					}
					else
					{
						Log("解绑第三方sdk:relogin");
					}
					SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
					SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
				}
			}));

		}, () =>
		{

		}));
	}

	#endregion
	/// <summary>
	/// 重新登录, 登出AccountId 不变
	/// </summary>
	public
		void FreezeReloginClick()
	{
		// 强登平台直接登出重进
		if (LoginMgr.isForceLoginPlatform)
		{
			// Force-login platforms cannot log in again from here, so the player is logged out,
			// the sync data and token are cleared and the game reloads to go through login again.
			LoginManager.instance.Logout();
			Debug.Log("clear saverSync");
			AccountMgr.Inst.ClearSaverSyncData();
			AccountMgr.Inst.SetProfileToken(string.Empty);
			SendNotification(MsgEnums.MSG_RELOAD_GAME);
			Log("强登平台 退出登陆");
		}
		else
		{
			// 非强登平台重新登录
			LoginManager.instance.OnLogin += onReloginCallback;
			// If Login cannot start, onReloginCallback is called at once with ERR_SDKERR and no
			// data.
			if (!LoginManager.instance.Login(LoginMgr.instance.loginSDK))
			{
				onReloginCallback(LoginInfoCode.ERR_SDKERR, null);
			}
		}
	}

	/// <summary>
	/// 重开游戏, 重设AccountId
	/// </summary>
	public void FreezeStartNewGameClick()
	{

		// Clean drops the frozen record and the profile fields; logging out and clearing the owner
		// id leaves the new game unbound.
		Clean();
		LoginManager.instance.Logout();
		AccountMgr.Inst.SetSaveAccountId(string.Empty);
		AccountMgr.Inst.SetProfileToken(string.Empty);
		SendNotification(MsgEnums.MSG_START_NEW_GAME);
	}

	#region 绑定 本地账号转登陆绑定账号

	private void onBindOrTransferCallback(string info, Hashtable data = null)
	{
		Log("BindOrTransfer callback:" + info);
		LoginManager.instance.OnBindOrTransfer -= onBindOrTransferCallback;
		if (info == LoginInfoCode.SUCCESS)
		{
			// A "token" in the success data means the number already has a save; after
			// confirmation Transfer swaps to it and the local save is discarded, while cancel just
			// hides the connecting UI.
			if (data != null && data.ContainsKey("token"))
			{
				string transferToken = (string)data["token"];
				SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), "该手机号已绑定过存档，是否切换存档?(本地存档会丢失)", () =>
				 {
					 string tokenTemp = transferToken;
					 Log("开始Transfer:" + tokenTemp);
					 Transfer(tokenTemp);


				 }, () =>
				 {
					 Log("绑定失败");
					 SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
				 }));
			}
			else
			{
				Log("绑定成功");
				SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), "绑定成功,你可以通过手机号获取该存档。"));
				SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
				SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
			}

		}
		else if (info == LoginInfoCode.ERR_RELOGIN.ToString())
		{
			freezeAndRelogin("[6]");
			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
		}
		else
		{
			Log("绑定失败:" + info);
			// A transfer conflict names the current login SDK's PNAME in the message; other
			// failures show a generic one.
			if (info == LoginInfoCode.errAccountTransferConflict)
			{
				string sdk = LoginMgr.instance.loginSDKInfo.PNAME;
				SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), string.Format("绑定失败，该手机号已绑定另一个{0}。", sdk)));
			}
			else
			{
				SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_701")));
			}

			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
		}
	}
	#endregion

	#region 
	private void onLoginCallback(string info, Hashtable data = null)
	{

		Log("登录回调");
		LoginManager.instance.OnLogin -= onLoginCallback;
		Log(info);
		if (info == LoginInfoCode.SUCCESS)
		{
			Log("登陆成功");
			// Success is acted on only if LoginManager also reports a logged-in state; the account
			// becomes the save owner before FirstUpload checks its remote profile.
			if (LoginManager.instance.IsLogin())
			{
				AccountMgr.Inst.SetSaveAccountId(LoginManager.instance.AccountID);
				AccountMgr.Inst.SetProfileToken(string.Empty);
				FirstUpload();
				SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
			}
			else
			{
				Debug.LogError("内部错误");
				SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
				SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_701")));
			}
		}
		else
		{
			if (info == LoginInfoCode.ERR_RELOGIN)
			{
				SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
				freezeAndRelogin();
			}
			else if (info == LoginInfoCode.ERR_CANCEL)
			{
				SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
			}
			else
			{
				Log("登陆失败");
				SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
				SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_701")));
			}
			// m_inSignup is cleared only on failures here; on success FirstUpload clears it.
			m_inSignup = false;
		}
	}
	#endregion

	#region 切换账号 只有非强登平台才有切换账号

	private void onLoginSwitchCallback(string info, Hashtable data = null)
	{
		Debug.Log("切换账号");
		m_inSignup = false;
		LoginManager.instance.OnSwitch -= onLoginSwitchCallback;
		if (info == LoginInfoCode.SUCCESS)
		{
			// Saved before the fetch so that if the app closes before the remote save is applied,
			// OnRegister freezes the record with "[1]"; SyncSaver also refuses to upload while it
			// is set.
			m_saver.m_forceGetProfile = true;
			Save();
			AccountMgr.Inst.GetProfile(LoginManager.instance.AccountID, GetProfileForceCallback);
		}
		else
		{
			if (!ProcessRelogin(info))
			{
				if (info == LoginInfoCode.ERR_CANCEL)
				{
					SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
				}
				else
				{
					SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_703")));
					SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
				}
			}
		}
	}

	/// <summary>
	/// Resolves the switched account's save: an empty remote profile starts a new game under that
	/// account, otherwise the save is downloaded through ForceDownloadCallback.
	/// </summary>
	void GetProfileForceCallback(bool succeed, string info, _profileDBTable_ profile, string errorDetail)
	{
		if (succeed)
		{
			if (profile == null)
			{
				m_saver.m_forceGetProfile = false;
				Save();
				AccountMgr.Inst.SetSaveAccountId(LoginManager.instance.AccountID);
				AccountMgr.Inst.SetProfileToken(string.Empty);
				Log("远程无存档 开始新游戏");
				SendNotification(MsgEnums.MSG_START_NEW_GAME);
			}
			else
			{
				Debug.Log("获取远程存档");
				AccountMgr.Inst.DownloadSave(profile.S3_Uni_URL, ForceDownloadCallback);
			}
		}
		else
		{
			if (!ProcessRelogin(info))
			{
				Log("获取存档失败");
				string smsInfo = null;
				if (getErrorInfo(info,errorDetail,out smsInfo))
                {
					SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), smsInfo));
				}
				// A validate-time error freezes with "[7]"; other non-relogin errors offer a retry
				// dialog that calls this method again, with no limit on retries.
				if (info == LoginInfoCode.errValidateTimeError)
				{
					freezeAndRelogin("[7]");
					SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
				}
				else
				{
					SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("login_09"), () =>
					 {
						 AccountMgr.Inst.GetProfile(LoginManager.instance.AccountID, GetProfileForceCallback);
					 }));
				}
			}
		}
	}

	/// <summary>
	/// The force flag is cleared once bytes arrive, before validation; a save that fails
	/// VerifySaveValid freezes the record with "[8]" instead of being applied.
	/// </summary>
	void ForceDownloadCallback(string url, string error, byte[] save)
	{
		if (string.IsNullOrEmpty(error))
		{
			if (save == null)
			{
				m_saver.m_forceGetProfile = false;
				Save();
				AccountMgr.Inst.SetSaveAccountId(LoginManager.instance.AccountID);
				AccountMgr.Inst.SetProfileToken(string.Empty);
				SendNotification(MsgEnums.MSG_START_NEW_GAME);
			}
			else
			{
				m_saver.m_forceGetProfile = false;
				Save();
				string smsInfo;
				if (AccountMgr.Inst.VerifySaveValid(save, out smsInfo))
				{
					AccountMgr.Inst.ApplySave(save, LoginManager.instance.AccountID);
					AccountMgr.Inst.SetProfileToken(string.Empty);
					SendNotification(MsgEnums.MSG_RELOAD_GAME, null, "false");
					Log("下载存档成功 重开游戏");
				}
				else
				{
					if (!string.IsNullOrEmpty(smsInfo))
					{
						SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_183"), smsInfo));
					}
					SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
					Log("存档出错");
					freezeAndRelogin("[8]");
				}
			}
		}
		else
		{
			// Any download error offers a retry with the same url, as many times as the player
			// confirms.
			Log("无限重试下载");
			SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("login_10"), () =>
			{
				AccountMgr.Inst.DownloadSave(url, ForceDownloadCallback);
			}));
		}
	}


	#endregion



	#region 通用平台绑定操作

	/// <summary>
	/// Result of a plain bind: success refreshes account info, a provider already bound elsewhere
	/// gets its own message, and ERR_RELOGIN freezes with "[9]".
	/// </summary>
	private void onBindCallback(string info, Hashtable data = null)
	{
		Log("Bind callback:" + info);
		LoginManager.instance.OnBind -= onBindCallback;
		if (info == LoginInfoCode.SUCCESS)
		{
			Log("绑定成功");
			SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("login_07")));
			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
			SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
		}
		else if (info == LoginInfoCode.ERR_BINDNOTAVAILABLE)
		{
			Log("绑定失败:该平台已绑定其他存档");
			SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("login_6")));
			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
		}
		else if (info == LoginInfoCode.ERR_RELOGIN)
		{
			freezeAndRelogin("[9]");
			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
		}
		else
		{
			Log("绑定失败:" + info);
			SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_701")));
			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
		}
	}

	/// <summary>
	/// The success message depends on whether the player is still logged in after the unbind. Only
	/// success, ERR_RELOGIN and ERR_SDKERR are handled; any other code does nothing.
	/// </summary>
	private void onUnbindCallback(string info, Hashtable data = null)
	{
		LoginManager.instance.OnUnbind -= onUnbindCallback;
		Log("Unbind " + info);
		if (info == LoginInfoCode.SUCCESS)
		{
			Debug.Log("unbind " + LoginManager.instance.IsLogin());
			if(LoginManager.instance.IsLogin())
            {
				SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), "解绑成功！"));
			}
			else
			{
				SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("login_04")));
			}
			
			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
			SendNotification(MsgEnums.MSG_UPDATE_ACCOUNT_INFO);
		}
		else if (info == LoginInfoCode.ERR_RELOGIN)
		{
			// Unlike most handlers, the kicked message is shown before the record is frozen with
			// "[10]".
			SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_702")));
			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
			freezeAndRelogin("[10]");
		}
		else if (info == LoginInfoCode.ERR_SDKERR)
		{
			SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_671")));
			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
		}

	}

	/// <summary>
	/// Unbinds each type in order, waiting frame by frame for each result. The first failure calls
	/// cb with false and that code and stops; if every unbind works, or the list is empty, cb gets
	/// true and SUCCESS. lastSdk is not used here.
	/// </summary>
	IEnumerator unbindAllSDKs(LoginSDKEnum lastSdk, List<string> sdktype, System.Action<bool, string> cb)
	{
		foreach (var sdk in sdktype)
		{
			bool currentFinish = false;
			string currentinfo = string.Empty;
			// Assigning OnUnbind replaces any other handler for the duration of each step.
			LoginManager.instance.OnUnbind = (info, data) =>
			{
				currentinfo = info;
				currentFinish = true;
			};
			LoginManager.instance.UnBind(sdk);
			Debug.Log("解绑" + sdk);
			while (!currentFinish)
			{
				yield return new WaitForEndOfFrame();
			}
			if (currentinfo == LoginInfoCode.SUCCESS)
			{
				Debug.Log("解绑" + sdk + "成功");
				LoginManager.instance.OnUnbind = null;
			}
			else
			{
				Debug.Log("解绑" + sdk + "|" + currentinfo);
				cb(false, currentinfo);
				yield break;
			}
		}
		cb(true, LoginInfoCode.SUCCESS);
		yield return null;
	}
	#endregion

	#region 本地账号登陆
	/// <summary>
	/// Starts the transfer with the token from BindOrTransfer; onTranferCallback removes its own
	/// subscription when the result arrives.
	/// </summary>
	private void Transfer(string token)
	{
		LoginManager.instance.OnTransfer += onTranferCallback;
		LoginManager.instance.Transfer(token);
	}

	private void onTranferCallback(string info, Hashtable data = null)
	{
		LoginManager.instance.OnTransfer -= onTranferCallback;
		if (info == LoginInfoCode.SUCCESS)
		{
			Log("Transfer成功,重新载入游戏");
			SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("login_07")));
			// After a transfer the local save is cleared and the game reloads, so the transferred
			// account's save is loaded on the next start.
			LoginManager.instance.Logout(false);
			AccountMgr.Inst.ClearSave();
			AccountMgr.Inst.SetProfileToken(string.Empty);
			SendNotification(MsgEnums.MSG_RELOAD_GAME);
		}
		else if (info == LoginInfoCode.ERR_RELOGIN)
		{
			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
			freezeAndRelogin("[11]");
		}
		else
		{
			Log("Transfer失败");
			SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_701")));
			SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
		}
	}

	#endregion

	#region 重连
	/// <summary>
	/// Result of FreezeReloginClick on non-force platforms. On success the record is cleaned, which
	/// unfreezes it, and the remote profile decides between reloading with an empty local save and
	/// downloading the remote one.
	/// </summary>
	private void onReloginCallback(string info, Hashtable data)
	{
		LoginManager.instance.OnLogin -= onReloginCallback;
		Log("relogin :" + info);
		if (info == LoginInfoCode.SUCCESS)
		{
			AccountMgr.Inst.GetProfile(LoginManager.instance.AccountID, (succeed, getprofileInfo, profile, errorDetail) =>
			{
				if (succeed)
				{
					if (profile == null)
					{
						Debug.Log("远程拉取存档为空");
						Clean();
						Save();
						AccountMgr.Inst.SetProfileToken(string.Empty);
						AccountMgr.Inst.SetSaveAccountId(LoginManager.instance.AccountID);
						AccountMgr.Inst.ClearSave();
						SendNotification(MsgEnums.MSG_RELOAD_GAME);
					}
					else
					{
						Clean();
						Save();
						AccountMgr.Inst.SetProfileToken(string.Empty);
						AccountMgr.Inst.SetSaveAccountId(LoginManager.instance.AccountID);
						// The remote save is not applied here; its URL goes out with
						// MSG_APPLY_DOWNLOAD_SAVE for another handler to download.
						SendNotification(MsgEnums.MSG_APPLY_DOWNLOAD_SAVE, null, profile.S3_Uni_URL);
					}
				}
				else
				{
					Log("获取存档失败");
					LoginManager.instance.Logout();
					string smsInfo = null;
					if (getErrorInfo(getprofileInfo, errorDetail, out smsInfo))
					{
						SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), smsInfo));
					}
					SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_192")));
					SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
				}
			});
		}
		else
		{
			// A cancelled login returns without any message or UI change.
			if (info == LoginInfoCode.ERR_CANCEL)
			{
				return;
			}
			SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_192")));
		}
	}

	#endregion




	#region Helper

	/// <summary>
	/// Returns true only for ERR_RELOGIN, after freezing with "[12]"; callers use false as the cue
	/// to show their own failure message.
	/// </summary>
	private bool ProcessRelogin(string info)
	{
		if (info == LoginInfoCode.ERR_RELOGIN)
		{
			freezeAndRelogin("[12]");
			return true;
		}
		return false;
	}
	/// <summary>
	/// Records the tag, sets the persisted freeze flag and saves at once. It does not log out; the
	/// flag blocks SyncSaver and ConvertAccount until Clean replaces the record.
	/// </summary>
	protected 
		void freezeAndRelogin(string info = "[0]")
	{
		Debug.Log("Freeze:" + info);
		m_freezeInfo = info;
		m_saver.m_freeze = true;
		Save();
	}

	/// <summary>
	/// Calls to this method, argument building included, compile only where LOGIN_DEBUG is defined,
	/// as the define at the top of this file does.
	/// </summary>
	[System.Diagnostics.Conditional("LOGIN_DEBUG")]
	void Log(string info)
	{
		Debug.Log(info);
	}
	/// <summary>
	/// Maps a login error code to a localized message and returns true only when one was found; a
	/// null or unmapped code leaves msg null and returns false.
	/// </summary>
	protected bool getErrorInfo(string errorCode, string detail, out string msg)
	{
		msg = null;
		if (errorCode != null)
		{
			if (errorCode == LoginInfoCode.errAuthProviderMobSMSPhoneFormat)
			{
				msg = Localization.Get("text_710");
			}
			else if (errorCode == LoginInfoCode.errAuthProviderMobSMSVerifiyCodeWrong)
			{
				msg = Localization.Get("text_713");
			}
			else if (errorCode == LoginInfoCode.errAuthProviderMobSMSVerifiyTooOften)
			{
				msg = Localization.Get("text_712");
			}
			else if (errorCode == LoginInfoCode.errValidateTimeError)
			{
				// With no detail the validate-time message is used without a time; otherwise the
				// detail is used to fill in the ban time.
				if (string.IsNullOrEmpty(detail))
				{
					Debug.Log(detail);
					msg = Localization.Get("text_720");
				}
				else
				{
					string text = Localization.Get("text_720");
					DateTime? banTime = null;
					try
					{
						// Strips the DETAIL_RESPONSE prefix, parses the rest as JSON and reads the
						// value under LoginKey.DETAIL then LoginKey.OP_TIME as DateTime ticks.
						if (detail.StartsWith(LoginKey.DETAIL_RESPONSE))
						{
							detail = detail.Substring(LoginKey.DETAIL_RESPONSE.Length);
						}

						JObject jObject = JsonConvert.DeserializeObject(detail) as JObject;
						detail = jObject[LoginKey.DETAIL][LoginKey.OP_TIME].ToString();
						banTime = new DateTime(long.Parse(detail));
						Debug.Log("time:" + banTime.Value.ToShortDateString() + " " + banTime.Value.ToShortTimeString());
					}
					catch (Exception e)
					{
						// Any parse failure is only logged; banTime stays null, so "[0]" is put
						// into the message in place of the date.
						Debug.Log(e.Message + "|" + e.StackTrace);
					}
					msg = string.Format(text, banTime.HasValue ? (banTime.Value.ToShortDateString() + " " + banTime.Value.ToShortTimeString()) : "[0]");
				}
			}
			else if (errorCode == LoginInfoCode.errSaveProfileFailed)
			{
				msg = Localization.Get("text_722");
			}
		}
		Debug.Log(msg);
		return !string.IsNullOrEmpty(msg);
	}
	#endregion
}
