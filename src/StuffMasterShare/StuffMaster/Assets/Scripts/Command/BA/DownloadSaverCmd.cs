/*
 * Redeems a save-data code, which arrives as the notification type, through RedeemTool. UniParse
 * is switched to config 3 while the request is made. The callback turns the outcome into
 * notifications: error text for a failed request, a warning for a code that was already used, and
 * "20-05" carrying the downloaded content on success.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using Parse;
using System;

public class DownloadSaverCmd : SimpleCommand {
  private string m_redeemCode = string.Empty;
  /// <summary>
  /// While this is true, onDownload treats every code as unused.
  /// </summary>
  public static bool m_forceDownloadSaver = false;

  public DownloadSaverCmd() {
  }

  public override void Execute(INotification notification) {
    var redeemCode = notification.Type;
    // The code is kept in a field because onDownload does not receive it.
    m_redeemCode = redeemCode;
    downloadFileFromAVOS(redeemCode);
  }

  /// <summary>
  /// The earlier config is put back once downloadFileFromParse returns.
  /// </summary>
  protected void downloadFileFromAVOS(string code) {
	int saveCfg = UniParse.Instance.curConfig;
    UniParse.Instance.curConfig = 3;
    downloadFileFromParse(code);
    UniParse.Instance.curConfig = saveCfg;
  }

  protected void downloadFileFromParse(string code) {
    try {
    	PELTARO.RedeemTool.instance.RawRedeem("SaveData", code, onDownload);
    }
    catch (System.Exception) {
      UniParse.Instance.curConfig = 0;
      SendNotification("20-04", null, Localization.Get("text_621"));
    }
  }

  protected void onDownload(bool used, string content, string error) {
  	if (m_forceDownloadSaver) used = false;
    if(!string.IsNullOrEmpty(error)){
        SendNotification("11-45");
        // These two error strings show text_660, and every other error shows text_621.
        if(error == "error: code not found" || error == "error: invalid code"){
          SendNotification("20-04", null, Localization.Get("text_660"));
        }else{
          SendNotification("20-04", null, Localization.Get("text_621"));
        }
    }else if (used){
      SendNotification("11-45");
      SendNotification("20-04", null, Localization.Get("text_504"));
    }else{
      // On success, "20-05" carries the redeem code as its body and the downloaded content as its
      // type, and "11-45" is not sent.
      SendNotification("20-05", m_redeemCode, content);
    }
  }

}
