/*
 * Tracks when the Christmas stocking may show and where it sits. IsChristmasSockAppear needs the
 * remote switch on and the profile's appear time passed. RestartSock sets a new appear time and
 * frees the spot that GetRandomSpot claimed. LoadSaveData must run first.
 */
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Patterns;


public class ChristmasSockProxy : Proxy
{
	protected List<WaittingArea> m_appearSpot;
	protected WaittingArea m_area;
	protected float createTime;
	protected ProfileVO m_profileVO;

    public ChristmasSockProxy() : base("proxy_christmas_sock", "proxy_profile")
	{
		m_appearSpot = new List<WaittingArea>();
	}


	public void LoadSaveData(AllSaveData saveData)
	{
		m_profileVO = saveData.m_profileVO;
	}

	public bool IsChristmasSockAppear()
	{
        //本地开关控制
        RemoteConfigProxy rp = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;

        if (!rp.IsEnable("ChristmasStocking"))
            return false;

		return m_profileVO.m_christmasSockAppearTime < m_profileVO.m_time;
	}

	public override void OnRegister() { }

	public void RestartSock ()
	{
		// The next appearance lands 3400 to 3599 later on the profile clock, since the integer
		// Random.Range excludes its upper bound.
		m_profileVO.m_christmasSockAppearTime = m_profileVO.m_time + Random.Range (3400, 3600);
		if (m_area != null)
		{
			m_area._inUse = false;
			m_area = null;
		}
	}

	public void AddSpot(WaittingArea wa)
	{
		m_appearSpot.Add(wa);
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
