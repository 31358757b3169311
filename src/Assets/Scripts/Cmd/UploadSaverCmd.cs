/*
 * Uploads the save data to server config 3 and produces a code for it. It first records the device
 * in the profile's upload history, then generates a code. The save bytes go up as a file, and a
 * SaveData record is created holding the file URI, the code, the device ids and used set to false.
 * Every ending sends MSG_UPLOAD_SAVER_DONE. Only the record-creation callback attaches the code,
 * which is null if that write failed.
 */
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class UploadSaverCmd : SimpleCommand
{
    /// <summary>
    /// The code and the Parse instances are static, so the chain of callbacks shares them.
    /// </summary>
    protected static string m_code;

    protected static ParseInstance m_parseInstance;
    protected static ParseInstance m_saveInstance;

    protected int m_serverId;

    public override void Execute(INotification notification)
    {
        var saveDataProxy = Facade.RetrieveProxy(SaveDataProxy.NAME) as SaveDataProxy;
        var saverTransferProxy = Facade.RetrieveProxy(SaverTransferProxy.NAME) as SaverTransferProxy;
        var profileProxy = (ProfileProxy)GameFacade.Instance.RetrieveProxy("proxy_profile");
        // The device, gem and time lists are created together, so they stay parallel.
        if (profileProxy.PROFILE_VO.m_uploadSaverDevices == null)
        {
            profileProxy.PROFILE_VO.m_uploadSaverDevices = new System.Collections.Generic.List<string>();
            profileProxy.PROFILE_VO.m_uploadSaverGems = new System.Collections.Generic.List<float>();
            profileProxy.PROFILE_VO.m_uploadSaverTime = new System.Collections.Generic.List<System.DateTime>();
        }
        var devices = profileProxy.PROFILE_VO.m_uploadSaverDevices;
        // An entry is added only when the last recorded device differs from this one: with history
        // [A], device A adds nothing and device B gives [A, B].
        if (devices.Count == 0 || (devices.Count > 0 && devices[devices.Count - 1] != SystemInfo.deviceUniqueIdentifier))
        {
            profileProxy.PROFILE_VO.m_uploadSaverDevices.Add(SystemInfo.deviceUniqueIdentifier);
            // Each history entry also keeps the current gem count and the UTC time.
            profileProxy.PROFILE_VO.m_uploadSaverGems.Add(profileProxy.PROFILE_VO.getGemNum(false));
            profileProxy.PROFILE_VO.m_uploadSaverTime.Add(DateTime.UtcNow);
        }
        var savedata = saveDataProxy.SyncSavedata();

        m_code = generateCode();
        m_serverId = 3;

        // Unlike the avatar upload, config is reset to 0 afterwards rather than restored to its
        // earlier value.
        UniParse.Instance.curConfig = m_serverId;
        uploadFileToServer(savedata, m_code);
        UniParse.Instance.curConfig = 0;

    }

    protected string generateCode()
    {
        string[] chars =
        {
            "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "a", "b", "c", "d", "e", "f",
            "g", "h", "i", "v", "j", "k", "l", "m", "n", "o", "p", "q", "r", "s", "t",
            "u", "v", "w", "x", "y", "z"
        };
        // Format "N" gives 32 hex digits without hyphens; the first 12 are kept and one random
        // table character is appended, so the code has 13 characters.
        string t = Guid.NewGuid().ToString("N");
        t = t.Substring(0, 12) + chars[UnityEngine.Random.Range(0, chars.Length)];
        // Each Replace swaps every occurrence of the letter for a single randomly drawn character,
        // so the length stays 13.
        t = t.Replace("l", chars[UnityEngine.Random.Range(0, chars.Length)]);
        t = t.Replace("o", chars[UnityEngine.Random.Range(0, chars.Length)]);
        t = t.Replace("O", chars[UnityEngine.Random.Range(0, chars.Length)]);
        t = t.Replace("I", chars[UnityEngine.Random.Range(0, chars.Length)]);

        return t;
    }

    protected void uploadFileToServer(byte[] savedata, string code)
    {
        try
        {
            m_saveInstance = ParseClass.files.New();
            // The file is stored under the generated code as its name.
            m_saveInstance.Set(m_code, savedata);
            m_saveInstance.Create(onUploadDone);

            Debug.Log("Upload savedata file: "+m_code);
        }
        catch(Exception)
        {
			UniParse.Instance.curConfig = 0;
            SendNotification(MsgEnums.MSG_UPLOAD_SAVER_DONE);
        }
    }

    protected void onUploadDone()
    {
        // A missing instance or URI counts as a failed upload and ends the flow without a code.
        if (m_saveInstance == null || m_saveInstance.uri == null)
        {
            SendNotification(MsgEnums.MSG_UPLOAD_SAVER_DONE);
            return;
        }

        Debug.Log("savedata url: " + m_saveInstance.uri);
        try
        {
            var profileProxy = Facade.RetrieveProxy(ProfileProxy.NAME) as ProfileProxy;

            UniParse.Instance.curConfig = m_serverId;
            ParseClass parseClass = new ParseClass("/classes/SaveData");
            m_parseInstance = parseClass.New();
            m_parseInstance.Set("content", m_saveInstance.uri);
            // used is stored as false when the record is created.
            m_parseInstance.Set("used", false);
            m_parseInstance.Set("code", m_code);
            m_parseInstance.Set("deviceID", profileProxy.PROFILE_VO.m_deviceID);
            m_parseInstance.Set("deviceUniqueId", SystemInfo.deviceUniqueIdentifier);
            m_parseInstance.Create(onCreateDone);

            UniParse.Instance.curConfig = 0;
        }
        catch(Exception )
        {
            UniParse.Instance.curConfig = 0;
            SendNotification(MsgEnums.MSG_UPLOAD_SAVER_DONE);
        }
    }

    protected void onCreateDone()
    {   
        // A failed record write clears the code, so listeners and the analytics event get null.
        if (!string.IsNullOrEmpty(m_parseInstance.error))
        {
            m_code = null;
        }
        UniParse.Instance.curConfig = 0;
        // The code is handed to Login only when UPLOAD_SAVER is set.
        if (SaveDataProxy.UPLOAD_SAVER)
            Login.Instance.SetSaverUploadCode(m_code);
        SendNotification(MsgEnums.MSG_UPLOAD_SAVER_DONE, null, m_code);
        SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo(GameDefines.EVENT_NAME_UPLOAD_SAVE, m_code));
    }

}
