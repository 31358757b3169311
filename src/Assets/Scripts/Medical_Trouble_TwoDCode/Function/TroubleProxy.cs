/*
 * Decides when a trouble event appears, from the profile's misdiagnosis count, probabilities read
 * from remote config, and timestamps stored in the profile. LoadSaveData must run first, because
 * it caches the profile and looks up the remote-config and mission proxies. A successful
 * CheckTroubleAppear resets the count, sets haveappear and stamps the disappearance time with the
 * current time. cooldownCheck measures against that stamp with a one-hour window. GetRandomSpot
 * claims a waiting area. RestartTrouble releases that area and schedules the next allowed
 * appearance time.
 */
using System;
using System.Collections.Generic;
using HospitalMap;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

/// <summary>
/// 医闹管理器
/// </summary>
public class TroubleProxy : Proxy
{
    /// <summary>
    /// Candidate areas, registered through AddSpot.
    /// </summary>
    protected List<WaittingArea> m_appearSpot;
    /// <summary>
    /// The area claimed last, released again by RestartTrouble.
    /// </summary>
    protected WaittingArea m_area;
    protected ProfileVO m_profileVO;

    protected RemoteConfigProxy m_pxRemoteConfig;
    protected MissionProxy m_pxMission;

    protected int misdiagnoseNum;

    public bool haveappear;

    public new const string NAME = "proxy_trouble";
    public TroubleProxy() : base("proxy_trouble")
    {
        m_appearSpot = new List<WaittingArea>();
    }

    public void AddSpot(WaittingArea wa)
    {
        m_appearSpot.Add(wa);
    }

    public void LoadSaveData(AllSaveData saveData)
    {
        m_profileVO = saveData.m_profileVO;
        m_pxRemoteConfig = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
        m_pxMission = Facade.RetrieveProxy("proxy_mission") as MissionProxy;
        haveappear = false;
    }

    public bool cooldownCheck(bool ischange = true)
    {
        double cooldown = GameDefines.SECONDS_PER_HOUR;
        if(!haveappear)
        {
            // While no appearance is flagged, returns true within one hour of the disappearance
            // stamp, and sets the flag unless ischange is false. Once the flag is set it returns
            // false, and after the hour has passed it sends the notification on every call.
            if (m_profileVO.m_time - m_profileVO.m_troubleDisAppearTime <= cooldown)
            {
                if(ischange)
                {
                    haveappear = true;
                }
                return true;
            }
            return false;
        }
        else
        {
            if(m_profileVO.m_time - m_profileVO.m_troubleDisAppearTime > cooldown)
            {
                SendNotification("06-24");
            }
            return false;
        }
    }

    public bool CheckTroubleAppear()
    {
        var keys = new List<int>();
        var values = new List<float>();

        // 骗药任务执行中,出现医闹概率*2
        var isMedicationTheftMissioning = m_pxMission.hasUnfinishedMissionOfType(MissionTaskStepType.SpotlightMedicationTheft);
        
        // The config holds comma-separated count_probability pairs. The default maps counts 50
        // through 500 to probability 0. An active medication-theft mission doubles every
        // probability.
        var configStr = m_pxRemoteConfig.GetRemoteText("MedicalTroubleProbability", "50_0,100_0,150_0,200_0,250_0,300_0,350_0,400_0,450_0,500_0");

        var configArr = FastSplit.StringSplit(configStr, ",");
        foreach (var item in configArr)
        {
            var itemArr = FastSplit.StringSplit(item, "_");
            keys.Add(int.Parse(itemArr[0]));
            var probability = float.Parse(itemArr[1]);
            if (isMedicationTheftMissioning)
            {
                probability *= 2;
            }
            values.Add(probability);
        }

        var num = (int)m_profileVO.m_misdiagnoseNum;
        // Only an exact key match counts. For example, a count of 75 against the default keys
        // falls to the else branch.
        var index = keys.IndexOf(num);

        if (index != -1)
        {
            // 该数值可在数组中找到
            if (UnityEngine.Random.value <= values[index])
            {
                // The roll succeeded but the scheduled appearance time is still ahead, so the
                // count is reset and false is returned.
                if (m_profileVO.m_troubleAppearTime <= m_profileVO.m_time)
                {
                    m_profileVO.m_misdiagnoseNum = 0;
                    this.haveappear = true;
                    m_profileVO.m_troubleDisAppearTime = m_profileVO.m_time;
                    return true;
                }
                m_profileVO.m_misdiagnoseNum = 0;
                return false;
            }
            return false;
        }
        else
        {
            // 该数值无法在数组中找到，说明当前误诊数大于最大值
            var lastIndex = keys.Count - 1;
            // Past the last key, the check fires only on multiples of 50 at or above that key,
            // using the last probability. With the default keys, 550 qualifies and 560 does not.
            // The appearance-time check is not applied here.
            if (m_profileVO.m_misdiagnoseNum >= keys[lastIndex] && m_profileVO.m_misdiagnoseNum % 50 == 0 && UnityEngine.Random.value <= values[lastIndex])
            {
                m_profileVO.m_misdiagnoseNum = 0;
                this.haveappear = true;
                m_profileVO.m_troubleDisAppearTime = m_profileVO.m_time;
                return true;
            }

            return false;
        }
    }

    public void GetRandomSpot(out int x, out int y)
    {
        // Marks the chosen area as in use and remembers it so RestartTrouble can free it.
        int index = GameUtils.GetRandomIdleWaittingArea(m_appearSpot);
        m_area = m_appearSpot[index];
        m_area._inUse = true;
        x = m_area._x;
        y = m_area._y;
    }

    /// <summary>
    /// 清除医闹状态
    /// </summary>
    /// <param name="immediately">是否立即出医闹</param>
    public void RestartTrouble(bool immediately = false)
    {
        haveappear = false;
        // MinValue puts the elapsed time far above the hour, so cooldownCheck returns false until
        // a new appearance is stamped.
        m_profileVO.m_troubleDisAppearTime = double.MinValue;
        if (immediately)
        {
            m_profileVO.m_troubleAppearTime = m_profileVO.m_time;
        }
        else
        {
            // 下次出医闹的冷却时间
            int longestTime = m_pxRemoteConfig.GetNumParam1ToInt("MedicalTroubleCooldown", 72000);
            // The default delay is 72000 seconds, which is 20 hours after the current time.
            m_profileVO.m_troubleAppearTime = m_profileVO.m_time + longestTime;
        }
        if(m_area != null)
            m_area._inUse = false;
    }
}
