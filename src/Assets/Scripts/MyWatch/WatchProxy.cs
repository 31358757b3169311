/*
 * Keeps the save state for a paired watch: the device id, counters, per-room build flags and the
 * list of newly built room indices. BackupSaveVO writes context data received from the watch into
 * the save, then syncs sickroom unlock states through RefreshWatchRoomData. SendWatchMsg stamps
 * outgoing messages with the time and device id. MsgConnect picks between two request types
 * depending on whether pairing data already exists. LoadSaveData must precede the other calls, and
 * SetData supplies the sick configs used by MsgConnect and PackWatchSickConfig.
 */
using System.Collections.Generic;
using System.Linq;
using HospitalMap;
using PureMVC.Patterns;
using UnityEngine;
using Newtonsoft.Json.Linq;
using DataTools;
using System;

public class WatchProxy : Proxy
{
    protected WatchSaveVO m_watchSaveVO;
    protected ProfileVO m_profileVO;
    protected List<WatchSickVO> m_watchSickVO;

    public WatchProxy() : base("proxy_watch", "proxy_save_data"){}

    public void LoadSaveData(AllSaveData saveData)
    {
        if (saveData.m_watchSaveVO == null)
            saveData.m_watchSaveVO = new WatchSaveVO();
        m_watchSaveVO = saveData.m_watchSaveVO;
        m_profileVO = saveData.m_profileVO;
    }

    public void SetData(List<WatchSickVO> watchSickData)
    {
        m_watchSickVO = watchSickData;
    }

    public void FirstInit()
    {
        CheckContextSettings();
        RetriveOfflineMsg();
    }

    public void ReceiveWatchMsg(WatchMsgVO msg)
    {
        
    }

    public void SendWatchMsg(WatchMsgVO msg)
    {
        System.DateTime current = System.DateTime.UtcNow;
        // The timestamp is whole seconds since the Unix epoch in UTC, written as a string.
        TimeSpan timeSpan = current - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        string timeStamp = Convert.ToInt64(timeSpan.TotalSeconds).ToString();
        msg.m_time = timeStamp;

        msg.m_deviceId = m_watchSaveVO.m_watchId;
    }

    private void OnContextUpdate()
    {

    }

    ///<summary>
    /// 读取机器人缓存的离线消息
    ///</summary>
    private void RetriveOfflineMsg()
    {
    }

    /// <summary>
    /// 检查context变量初始化
    /// </summary>
    public void CheckContextSettings()
    {
        Dictionary<string, object> context = new Dictionary<string, object>();

        // With no device id the context carries only an empty DEVICEID. Otherwise it is built from
        // the save plus the sick configs keyed by id.
        if (string.IsNullOrEmpty(m_watchSaveVO.m_watchId))
        {
            context.Add("DEVICEID", string.Empty);
        }
        else
        {
            context = WatchSaveConvertToContext();
            //需发送WatchSickData

            context.Add("SICKVO", PackWatchSickConfig());
        }
    }

    private Dictionary<string, WatchSickVO> PackWatchSickConfig()
    {
        Dictionary<string, WatchSickVO> dict = new Dictionary<string, WatchSickVO>();
        foreach (var vo in m_watchSickVO)
        {
            // Dictionary.Add throws on a duplicate config id.
            dict.Add(vo.m_id, vo);
        }

        return dict;
    }

    /// <summary>
    /// 初始化配对信息
    /// </summary>
    private void InitWatchSaveVO(string watchid, int unlockroom, int roomcout)
    {
        m_watchSaveVO.m_watchId = watchid;
        m_watchSaveVO.m_unlockRoom = unlockroom;
        // Pairing starts the apple count at 5 and sizes the build flags to the room count, all
        // false.
        m_watchSaveVO.m_saveApple = 5;
        m_watchSaveVO.m_roomCount = roomcout;
        m_watchSaveVO.m_roomBuild = new bool[roomcout];
    }

    public Dictionary<string, object> WatchSaveConvertToContext()
    {
        var context = new Dictionary<string, object>()
        {
            {"DEVICEID", m_watchSaveVO.m_watchId},
            {"SAVE_APPLE", m_watchSaveVO.m_saveApple },
            {"SAVE_UNLOCKROOM", m_watchSaveVO.m_unlockRoom },
            {"SAVE_ROOMCOUNT", m_watchSaveVO.m_roomCount },
            {"SAVE_ROOMSAVES", m_watchSaveVO.m_roomSave },
        };

        return context;
    }

    ///<summary>
    /// 更新固有病房的建造状态
    ///</summary>
    public void RefreshWatchRoomData()
    {
        Debug.Log("refresh watch room data");
        var sickroomProxy = GameFacade.Instance.RetrieveProxy("proxy_sickroom") as SickroomProxy;
        if (m_watchSaveVO != null && m_watchSaveVO.m_roomBuild!=null)
        {
            try
            {
                // Room ids are "Watchroom0" plus index+1, so index 0 gives Watchroom01 and index 9
                // gives Watchroom010. Rooms only move from locked to unlocked and are never
                // relocked. The first exception is logged and ends the loop.
                for (int i = 0; i < m_watchSaveVO.m_roomBuild.Length; i++)
                {
                    var build = m_watchSaveVO.m_roomBuild[i];
                    var room = sickroomProxy.GetSickroomStatusById(string.Format("Watchroom0{0}",i+1));
                    var sickstate = room.m_status;
                    if (build && sickstate == SickroomStatusVO.DONT_UNLOCK)
                    {
                        sickroomProxy.ChangeSickroomStatus(string.Format("Watchroom0{0}", i + 1),build ? SickroomStatusVO.UNLOCK : SickroomStatusVO.DONT_UNLOCK);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message + " "+e.StackTrace);
            }
        }
    }

    public void SetWatchBuildRoom(int index,bool build)
    {
        m_watchSaveVO.m_roomBuild[index] = build;
    }

    public void SetWatchBuildRoomNew(int index, bool isnew)
    {
        // Indices at or past the room count are ignored. The array is copied to a list, edited
        // without duplicates, and written back.
        if (index >= m_watchSaveVO.m_roomCount)
            return;

        var list = m_watchSaveVO.m_newBuildList == null ? new List<int>() : new List<int>(m_watchSaveVO.m_newBuildList);
        if (!isnew)
        {
            list.Remove(index);
        }
        else if (!list.Contains(index))
        {
            list.Add(index);
        }
        m_watchSaveVO.m_newBuildList = list.ToArray();
    }

    public bool IsWatchSickBuild(int watchsickindex)
    {
        if (m_watchSaveVO.m_roomBuild == null)
            return false;
        if (m_watchSaveVO.m_roomBuild.Length == 0)
            return false;
        // An index out of range reads as not built.
        if (watchsickindex < m_watchSaveVO.m_roomBuild.Length)
            return m_watchSaveVO.m_roomBuild[watchsickindex];
        return false;
    }

    public int[] GetWatchNewBuildList()
    {
        return m_watchSaveVO.m_newBuildList;
    }

    public bool GetWatchNewBuild()
    {
        if (m_watchSaveVO.m_newBuildList == null)
            return false;
        return m_watchSaveVO.m_newBuildList.Length > 0;
    }

    public bool GetWatchNewBuildRoom(int index)
    {
        if (m_watchSaveVO.m_newBuildList == null)
            return false;
        foreach (var i in m_watchSaveVO.m_newBuildList)
        {
            if (i == index)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 根据手表反馈信息更新存档
    /// </summary>
    public bool BackupSaveVO(Dictionary<string, object> context)
    {
        // SAVE_ROOMSAVES must be present and non-empty. The three counters after it are also
        // required, but a missing one returns false after earlier fields are already written: a
        // missing SAVE_ROOMCOUNT leaves the new room save and apple count stored.
        if (context.ContainsKey("SAVE_ROOMSAVES"))
        {
            var rs = (string)context["SAVE_ROOMSAVES"];
            if (!string.IsNullOrEmpty(rs))
            {
                m_watchSaveVO.m_roomSave = rs;
            }
            else
            {
                Debug.Log(">>> 存档roomsave 为空!");
                return false;
            }
        }
        else
        {
            return false;
        }

        Debug.Log(" watch backup save roomsaves");

        if (context.ContainsKey("SAVE_APPLE"))
            m_watchSaveVO.m_saveApple = Convert.ToInt32(context["SAVE_APPLE"]);
        else
            return false;

        if (context.ContainsKey("SAVE_ROOMCOUNT"))
            m_watchSaveVO.m_roomCount = Convert.ToInt32(context["SAVE_ROOMCOUNT"]);
        else
            return false;

        if (context.ContainsKey("SAVE_UNLOCKROOM"))
            m_watchSaveVO.m_unlockRoom = Convert.ToInt32(context["SAVE_UNLOCKROOM"]);
        else
            return false;

        Debug.Log(" watch backup save roombuild");
        if (context.ContainsKey("SAVE_ROOMBUILD"))
        {
            // Expects a JArray of booleans. An index joins the new-build list when it is true and
            // differs from the stored flag or lies outside the stored array. For example, stored
            // [true,false] with incoming [true,true,true] adds 1 and 2, but only index 1 is
            // written, because the array has length 2.
            var arr = (JArray)context["SAVE_ROOMBUILD"];
            var list = m_watchSaveVO.m_newBuildList == null ? new List<int>() : new List<int>(m_watchSaveVO.m_newBuildList);
            for (int i = 0; i < arr.Count; i++)
            {
                var built = bool.Parse(arr[i].ToString());
                if ((m_watchSaveVO.m_roomBuild == null || i >= m_watchSaveVO.m_roomBuild.Length || built != m_watchSaveVO.m_roomBuild[i]) && built && !list.Contains(i))
                {
                    list.Add(i);
                }
                if (m_watchSaveVO.m_roomBuild != null && i < m_watchSaveVO.m_roomBuild.Length)
                {
                    Debug.Log("watch saveroom build :"+i);
                    m_watchSaveVO.m_roomBuild[i] = built;
                }
                else
                {
                    Debug.Log("watch save vo roombuild null");
                }
            }

            m_watchSaveVO.m_newBuildList = list.ToArray();

            RefreshWatchRoomData();
        }
        
        // True is returned even when SAVE_ROOMBUILD is absent.
        return true;
    }

    public Dictionary<string, object> GetMsgDataDict(WatchMsgVO msgVO)
    {
        // Empty message data gives null instead of an empty dictionary.
        if (string.IsNullOrEmpty(msgVO.m_data))
            return null;
        return JsonTool.Deserialize<Dictionary<string, object>>(msgVO.m_data);
    }

    public void SetMsgData(WatchMsgVO msgVO, Dictionary<string, object> dict)
    {
        msgVO.m_data = JsonTool.Serialize(dict);
    }

    public void MsgConnect(WatchMsgVO msg)
    {

        // A missing device id or room save starts pairing: the save is initialised from the
        // sender's id, the current max region and the sick-config count, and REQ_INITA is sent
        // with an empty payload. Otherwise REQ_INITB carries the device id back.
        if (string.IsNullOrEmpty(m_watchSaveVO.m_watchId) || string.IsNullOrEmpty(m_watchSaveVO.m_roomSave))
        {
            MapRegionProxy mapRegionProxy = GameFacade.Instance.RetrieveProxy("proxy_map_region") as MapRegionProxy;
            InitWatchSaveVO(msg.m_deviceId, mapRegionProxy.CUR_MAX_REGION, m_watchSickVO.Count);
            CheckContextSettings();

            WatchMsgVO resmsg = new WatchMsgVO(WatchMsgType.REQ_INITA);
            Dictionary<string, object> rescontex = new Dictionary<string, object>();
            SetMsgData(resmsg, rescontex);

            SendWatchMsg(resmsg);
        }
        else
        {
            CheckContextSettings();
            var resmsg = new WatchMsgVO(WatchMsgType.REQ_INITB);
            var rescontex = new Dictionary<string, object>();
            rescontex.Add("DEVICEID", msg.m_deviceId);
            
            SetMsgData(resmsg, rescontex);

            SendWatchMsg(resmsg);
        }
    }

    public void SetLock(bool islock)
    {

    }

    public bool UnlockedWatchHospital(int maxregion)
    {
        return false;
    }

    public void BackupWatchSave()
    {

    }
}
