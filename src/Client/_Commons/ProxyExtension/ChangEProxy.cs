/*
 * Schedules and places a timed character appearance using the saved profile. The game time at
 * which the character next appears is kept in the profile: IsChangEAppear compares it with the
 * current game time behind a remote feature switch, and RestartChangE moves it forward by a random
 * delay and frees the last claimed spot. Spots are registered with AddSpot, and GetRandomSpot
 * claims one idle spot. Red-packet rewards are drawn by weight. LoadSaveData must run before any
 * method that reads the profile.
 */
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Patterns;


public class ChangEProxy : Proxy
{
    protected ProfileVO m_profileVO;
    protected List<RedPacketVO> m_redpackData;
    protected List<WaittingArea> m_appearSpot;
    protected WaittingArea m_area;

    public ChangEProxy() : base("proxy_change")
    {
        m_appearSpot = new List<WaittingArea>();
    }

    public override void OnRegister() { }

    public void SetData(List<RedPacketVO> data)
    {
        m_redpackData = data;
    }

    public void LoadSaveData (AllSaveData saveData)
    {
        m_profileVO = saveData.m_profileVO;
    }

    public void AddSpot(WaittingArea wa)
    {
        m_appearSpot.Add(wa);
    }

    public void Refresh()
    {
        // A negative appearance time counts as unset, so the character is scheduled to appear
        // right away.
        if (m_profileVO.m_changeAppeaTime < 0)
            RestartChangE(true);
    }

    public RewardVO GetRandomRedpack ()
    {
        List<int> weight = new List<int>();
        foreach (RedPacketVO redpack in m_redpackData)
        {
            weight.Add(redpack.m_weight);
        }

        // The weights are built in the same order as m_redpackData, so the returned index picks
        // the matching packet.
        int index = GameUtils.GetRandomIndexByWeights(weight);
        return m_redpackData[index].m_reward;
    }

    public bool IsChangEAppear ()
    {
        //本地开关控制
        RemoteConfigProxy rp = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;

        if (!rp.IsEnable("MidAutumnFestival"))
            return false;
        // True once the game clock reaches the scheduled time; with instant restart the two are
        // equal, so it appears immediately.
        return m_profileVO.m_changeAppeaTime <= m_profileVO.m_time;
    }

    public void RestartChangE(bool instant = false)
    {
        if (instant)
        {
			m_profileVO.m_changeAppeaTime = m_profileVO.m_time;
        }
        else
        {
            // The integer Random.Range excludes its upper bound, so the delay is 900 to 1799; at
            // time 5000 the next appearance falls between 5900 and 6799.
            m_profileVO.m_changeAppeaTime = m_profileVO.m_time + Random.Range(900, 1800);
        }

        // This releases the spot claimed by GetRandomSpot so a later appearance can use it again.
        if (m_area != null)
        {
        m_area._inUse = false;
    }
    }

    public void GetRandomSpot(out int x, out int y)
    {
        int index = GameUtils.GetRandomIdleWaittingArea(m_appearSpot);
        m_area = m_appearSpot[index];
        m_area._inUse = true;
        x = m_area._x;
        y = m_area._y;
    }
}
