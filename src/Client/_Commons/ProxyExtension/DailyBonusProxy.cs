/*
 * Tracks a seven-day daily bonus cycle in the profile. Timestamps are stored as UTC ticks and
 * compared by the device's local calendar date. RefreshDailyBonus does its work at most once per
 * local day, guarded by the last-check time. Based on when the bonus was last fetched, it moves
 * the bonus day forward, leaves it unchanged or resets it to 1. MakeFetched stamps a fetch and
 * TodayFetched reports it. FetchBonus only sends notification "17-03".
 */
using System;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class DailyBonusProxy : Proxy
{
    protected ProfileVO m_profileVO;

    public new const string NAME = "proxy_daily_bouns";
    public DailyBonusProxy() : base("proxy_daily_bouns") { }

	public void LoadSaveData (AllSaveData saveData)
	{
		m_profileVO = saveData.m_profileVO;
	}

    /// <summary>
    /// 今日的领取完了
    /// </summary>
    /// <returns><c>true</c> if this instance is today fetched; otherwise, <c>false</c>.</returns>
    public bool TodayFetched()
    {
        // Ticks are saved in UTC and converted to local time, so the day boundary follows the
        // player's time zone.
        var lastDate = new DateTime(m_profileVO.m_lastFetchDailyBounsTime, DateTimeKind.Utc).ToLocalTime();
        var currentDate = DateTime.Now;

        return lastDate.Date == currentDate.Date;
    }

    public int GetCurDay()
    {
		return m_profileVO.m_bonusDay;
    }

    public void FetchBonus()
    {
		SendNotification ("17-03");
    }

    public void MakeFetched()
    {
        m_profileVO.m_lastFetchDailyBounsTime = DateTime.UtcNow.Ticks;
    }

    public void RefreshDailyBonus()
    {
	    var lastDate = new DateTime(m_profileVO.m_lastCheckDailyBonusTime, DateTimeKind.Utc).ToLocalTime();
        if (lastDate.Date != DateTime.Now.Date)
        {
            var currentDate = DateTime.Now.Date;
            var fetchDate = new DateTime(m_profileVO.m_lastFetchDailyBounsTime, DateTimeKind.Utc).ToLocalTime().Date;
            var yesterday = currentDate.AddDays(-1).Date;

            // If the bonus was already fetched today, the method returns before stamping the check
            // time, so later calls repeat this comparison.
            if (fetchDate == currentDate)
            {
                // 今天已经领过了
                return;
            }
            else if (fetchDate == yesterday)
			{
				// A fetch yesterday continues the streak, for example day 3 becomes day 4. A fetch
				// two or more days ago resets the cycle to day 1.
				m_profileVO.m_bonusDay++;
            }
            else if (fetchDate != currentDate)
            {
                m_profileVO.m_bonusDay = 1;
            }

            // The cycle wraps after seven days: day 7 fetched yesterday becomes 8, which is set
            // back to 1.
            if (m_profileVO.m_bonusDay > 7)
			{
				m_profileVO.m_bonusDay = 1;
            }

            m_profileVO.m_lastCheckDailyBonusTime = DateTime.UtcNow.Ticks;
        }
    }
}
