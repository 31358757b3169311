/*
 * Save-data record of gift-pack progress; a new save starts with empty fetched and purchased lists
 * and with the map's gift-pack button shown.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 礼包状态（存档数据）
/// </summary>
[Serializable]
public class GiftPackStatusVO
{
	public List<string> m_fetchedGiftPack;
	public List<string> m_purchasedIapPack;
	public int m_subscribe30_count;
	public double m_lastFetchSubscribe30Time;
	public bool m_showHudGiftPackBtn;

	public GiftPackStatusVO()
	{
		m_fetchedGiftPack = new List<string>();
		m_purchasedIapPack = new List<string>();
		m_showHudGiftPackBtn = true;	// 点开一次地图上的礼包入口后隐藏（HospitalMediator）
	}
}
