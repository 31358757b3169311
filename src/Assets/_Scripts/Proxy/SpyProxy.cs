/*
 * Manages when the spy dog appears and where: its next appear time lives in the loaded profile,
 * and its position comes from the registered waiting areas. GetRandomSpot marks the area it
 * returns as in use, and RestartSpyDog frees that same area while scheduling the next appearance.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;

public class SpyProxy : Proxy {

	protected ProfileVO m_profileVO;
	protected List<WaittingArea> m_appearSpot;
	protected WaittingArea m_area;
	
	// ------------ System API ------------
	public SpyProxy()
		: base("proxy_spy") {
		m_appearSpot = new List<WaittingArea>();
	}

	public void AddSpot(WaittingArea wa) {
		m_appearSpot.Add(wa);
	}

	// ------------ Base API --------------
	public void LoadSaveData(AllSaveData saveData) {
		m_profileVO = saveData.m_profileVO;
	}

	// --------- Public API ---------
	public bool IS_SPY_AVAILABLE { get { return m_profileVO.m_spyDogAvailable; } }
	public bool IsSpyDogAppear() {
		// The dog counts as present once profile time reaches the scheduled appear time.
		return m_profileVO.m_dogAppearTime <= m_profileVO.m_time;
	}

	/// <summary>
	/// Needs at least one spot added through AddSpot. The chosen area is remembered in m_area so
	/// RestartSpyDog can release it.
	/// </summary>
	public void GetRandomSpot(out int x, out int y) {
		var idleWaittingAreaIndex = GameUtils.GetRandomIdleWaittingArea(m_appearSpot);
        m_area = m_appearSpot[idleWaittingAreaIndex];
		m_area._inUse = true;
		x = m_area._x;
		y = m_area._y;
	}

	public void RestartSpyDog(bool immediately = false) {
		if (immediately) {
			m_profileVO.m_dogAppearTime = m_profileVO.m_time;
		} else {
			// Unity's integer Random.Range excludes its upper bound, so the delay is a whole
			// number from 180 to 1799 added to the profile time.
			m_profileVO.m_dogAppearTime = m_profileVO.m_time + UnityEngine.Random.Range(3 * 60, 30 * 60);
		}

		if (m_area != null)
			m_area._inUse = false;
	}

	public void UnlockSpyDog() {
		m_profileVO.m_spyDogAvailable = true;
	}
}
