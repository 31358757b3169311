/*
 * Downloads a save file from the URL in the notification type, checks its game version, then
 * imports it either directly or through an optional redeem code from the body. The URL, code and
 * downloaded bytes live in static fields because the download coroutine and the later callbacks
 * run after Execute has returned. A second Execute before the first finishes overwrites those
 * fields. Without a code the file is treated as BZip2 compressed and is decompressed before
 * saving; with a code the bytes are saved as they are. Each branch in the code shown ends by
 * sending "11-45", and failure branches also show a message box.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PELTARO;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using File = System.IO.File;
using Directory = System.IO.Directory;
using Path = System.IO.Path;
using Regex = System.Text.RegularExpressions.Regex;

public class ApplyDownloadSaverCmd : SimpleCommand
{
	protected static string m_savedataUrl;
	protected static string m_redeemCode;
	protected static byte[] m_saver;

	public override void Execute (INotification notification)
	{
		// Type carries the download URL and Body the optional redeem code; a Body that is not a
		// string also gives null through the as cast.
		m_savedataUrl = notification.Type as string;
		if (notification.Body != null) {
			m_redeemCode = notification.Body as string;
		}
		else {
			m_redeemCode = null;
		}
		(Facade as GameFacade).StartCoroutine(download());
	}


	protected IEnumerator download() {
		WWW www = new WWW(m_savedataUrl);
		yield return www;
		if(string.IsNullOrEmpty(www.error)) {
			m_saver = www.bytes;
			SaveDataProxy saveDataProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
			RemoteConfigProxy remoteConfigProxy = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
			bool canDownload = true;
			string saverGameVersion = null;
			// The version has to be read from decompressed bytes when there is no redeem code,
			// because isCompressed ties compression only to the absence of a code.
			if(isCompressed()) {
				saverGameVersion = saveDataProxy.GetSaverGameVersion(BZip2CompressTool.Decompress(m_saver));
			}
			else {
				saverGameVersion = saveDataProxy.GetSaverGameVersion(m_saver);
			}
			// 高版本不允许导入低版本存档
			if(!remoteConfigProxy.IsEnable("SaverTransferHighToLow", false)) {
				// Unless the remote flag allows it, the import is refused when
				// IsVersionSmaller(appVersion, saverGameVersion) holds; a save with no readable
				// version skips this check but fails the next one.
				string appVersion = Application.version;
				if(!String.IsNullOrEmpty(saverGameVersion) && GameUtils.IsVersionSmaller(appVersion, saverGameVersion)) {
					UniParse.Instance.curConfig = 0;
					SendNotification("11-45");
					SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_658"), null, null, false));
					// The two checks run independently, so a save that fails both shows two
					// message boxes and sends "11-45" twice.
					canDownload = false;
				}
			}
			// 低版本不允许导入高版本存档
			string minSaverTransferVersion = remoteConfigProxy.GetRemoteText("MinSaverTransferVersion", "1.0.7");
			if(String.IsNullOrEmpty(saverGameVersion) || GameUtils.IsVersionSmaller(saverGameVersion, minSaverTransferVersion)) {
				UniParse.Instance.curConfig = 0;
				SendNotification("11-45");
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_676"), null, null, false));
				canDownload = false;
			}
			if(canDownload) {
				if(String.IsNullOrEmpty(m_redeemCode)) {
					onDownloadSuccess(true);
				}
				else {
					// curConfig is set to 3 while a redeem step is pending and back to 0 on each
					// completion or failure.
					UniParse.Instance.curConfig = 3;
					// Logged-in players must confirm that the import overwrites the bound
					// account's save. Confirming pauses cloud sync, checks the raw bytes with
					// SaveVerify, and uploads them compressed at level 4 together with the
					// verified serial and device id.
					if(PELTARO.LoginManager.instance.IsLogin()) {
						SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_188"), Localization.Get("login_20", "使用存档迁移功能会覆盖已绑定账号的存档，是否继续？"),
						delegate(){
							Debug.Log("强制覆盖存档上传");
							SaverSyncProxy cloudSaverProxy = GameFacade.Instance.RetrieveProxy("proxy_saver_sync") as SaverSyncProxy;
							cloudSaverProxy.SyncPause = true;
							SaveVerify saveVerify = new SaveVerify(m_saver);
							if(saveVerify.isPorcessed) {
								AccountMgr.Inst.UploadProfile(PELTARO.LoginManager.instance.AccountID, BZip2CompressTool.Compress(m_saver, 4), saveVerify.serial, saveVerify.deviceId, ApplyRedeeomCodeSaveForceOverrideCallback, true);
							}
							else {
								Debug.Log("redeem code 处理失败");
								UniParse.Instance.curConfig = 0;
								SendNotification("11-45");
								SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_183"), Localization.Get("leo_288"), null, null, false));
							}
						},
						delegate() {
							UniParse.Instance.curConfig = 0;
							SendNotification("11-45");
						}, false));
					}
					else {
						// Logged-out players mark the code as used first, and onDownloadSuccess
						// receives whether that succeeded.
						PELTARO.RedeemTool.instance.MakeAsUsed("SaveData", m_redeemCode, onDownloadSuccess);
					}
				}
			}
		}
		else {
			UniParse.Instance.curConfig = 0;
			SendNotification("11-45");
			SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_183"), Localization.Get("leo_288"), null, null, false));
		}
	}

	// redeemCode && login
	private void ApplyRedeeomCodeSaveForceOverrideCallback(string error, string info){
		if (error == "success") {
			UniParse.Instance.curConfig = 3;
			PELTARO.RedeemTool.instance.MakeAsUsed("SaveData", m_redeemCode, delegate(bool succeed) {
				if(succeed) {
					Debug.Log("redeemCode use succeed");
				}
				else {
					Debug.Log("redeemCode use failed");
					PlayerPrefs.SetString("RedeeomCodeUse", m_redeemCode);
				}
				ProfileProxy profileProxy = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
				SaveDataProxy saveDataProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
				SaverSyncProxy cloudSaverProxy = Facade.RetrieveProxy("proxy_saver_sync") as SaverSyncProxy;
				string lastDeviceId = profileProxy.PROFILE_VO.m_deviceID;
				string curDeviceId = saveDataProxy.m_allSavedata.m_deviceId;
				// This callback is reached only on the redeem path, so with m_redeemCode still set
				// the cloud copy is cleaned and the raw bytes are saved.
				if(String.IsNullOrEmpty(m_redeemCode)) {
					saveDataProxy.Save(BZip2CompressTool.Decompress(m_saver));
				}
				else {
					cloudSaverProxy.Clean();
					saveDataProxy.Save(m_saver);
				}
				saveDataProxy.SAVE_DISABLE = true;
				SendNotification("01-16");
				if(!String.IsNullOrEmpty(m_redeemCode)) {
					SendNotification("17-01", new EventsInfo("FinishDownloadSave", String.Format("[{0}]{1}=>{2}", m_redeemCode, lastDeviceId, curDeviceId)));
				}
				SendNotification("11-45");
			});
		}
		else {
			Debug.Log("redeemCode 覆盖存档上传失败:" + error);
			UniParse.Instance.curConfig = 0;
			SendNotification("11-45");
			SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_183"), Localization.Get("leo_288"), null, null, false));
			SaverSyncProxy cloudSaverProxy = GameFacade.Instance.RetrieveProxy("proxy_saver_sync") as SaverSyncProxy;
			// After a failed upload, cloud sync stays paused.
			cloudSaverProxy.SyncPause = true;
		}
	}

	/// <summary>
	/// Applies the downloaded save only when success is true. When it is false, nothing is saved,
	/// but "11-45" is still sent.
	/// </summary>
	protected void onDownloadSuccess(bool success) {
		UniParse.Instance.curConfig = 0;
		if(success) {
			ProfileProxy profileProxy = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
			SaveDataProxy saveDataProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
			SaverSyncProxy cloudSaverProxy = Facade.RetrieveProxy("proxy_saver_sync") as SaverSyncProxy;
			string lastDeviceId = profileProxy.PROFILE_VO.m_deviceID;
			string curDeviceId = saveDataProxy.m_allSavedata.m_deviceId;
			// No code means a compressed file, which is decompressed before Save; with a code the
			// cloud save is cleaned first and the raw bytes are saved.
			if(String.IsNullOrEmpty(m_redeemCode)) {
				saveDataProxy.Save(BZip2CompressTool.Decompress(m_saver));
			}
			else {
				cloudSaverProxy.Clean();
				saveDataProxy.Save(m_saver);
			}
			saveDataProxy.SAVE_DISABLE = true;
			SendNotification("01-16");
			if(!String.IsNullOrEmpty(m_redeemCode)) {
				// The analytics value has the form "[code]previousDevice=>saveDevice", built from
				// the profile device id and the loaded save's device id.
				SendNotification("17-01", new EventsInfo("FinishDownloadSave", String.Format("[{0}]{1}=>{2}", m_redeemCode, lastDeviceId, curDeviceId)));
			}
		}
		SendNotification("11-45");
	}

	/// <summary>
	/// Compression is inferred only from the redeem code being null or empty, not from the bytes
	/// themselves.
	/// </summary>
	private static bool isCompressed(){
		return string.IsNullOrEmpty(m_redeemCode);
	}
}
