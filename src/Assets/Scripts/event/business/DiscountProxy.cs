/*
 * Runs a rotating in-game discount offer. OnRegister builds the discount items from settings
 * entries of type 2 and indexes them by id. LoadSaveData then binds the saved status, profile and
 * creation time that every other method reads and writes, so it must run before them.
 * InitDiscountInfo decides whether to show an offer, using a growing random appearance rate or
 * fixed day-count rules. RefreshDiscountInfo is fed elapsed time, expires an offer 3600
 * profile-time units after it appears, and schedules the special offers "s1" and "s2".
 * PurchaseDone grants the bought item's gems and clears the current offer.
 */
using System;
using System.Collections.Generic;
using Boomlagoon.JSON;
using DataTable;
using PureMVC.Patterns;
using UnityEngine;

public class DiscountProxy : Proxy
{
    /// <summary>
    /// Discount items in settings-file order; m_discountStatus.m_curDiscountIndex indexes into this
    /// list.
    /// </summary>
    protected List<DiscountVO> m_itemList;
    protected DiscountStatusVO m_discountStatus;
    protected ProfileVO m_profileVO;
    /// <summary>
    /// Dictionary.Add throws on a repeated key, so discount ids in the settings file must be
    /// unique.
    /// </summary>
    protected Dictionary<string, DiscountVO> m_itemDic;
    /// <summary>
    /// Seconds after GameDefines.STANDARD_TIME; InitDiscountInfo turns it into whole days since
    /// creation.
    /// </summary>
    protected double m_createTime;

    public DiscountProxy() : base("proxy_discount")
    {
    }

    public override void OnRegister()
    {
        List<IapItemVO> tempList = GameUtils.DeserializeJsonFile<List<IapItemVO>>("Settings/" + GameChannelMgr.SharedInstance.IapItemFileName, false);
        m_itemList = new List<DiscountVO>();
        foreach(IapItemVO iapItem in tempList)
        {
            // Only entries whose m_type is 2 become discount items.
            if(iapItem.m_type == 2)
            {
                DiscountVO discountVO = new DiscountVO(iapItem.m_discountID, iapItem.m_paramInt, iapItem.m_sku, iapItem.m_discountPram);
                m_itemList.Add(discountVO);
            }
        }
        m_itemDic=new Dictionary<string, DiscountVO>();
        foreach(DiscountVO item in m_itemList)
        {
            m_itemDic.Add(item.m_id, item);
        }
    }

    public void LoadSaveData(AllSaveData saveData)
    {
        m_profileVO = saveData.m_profileVO;
        m_createTime = saveData.m_createTime;
        // Saves without discount status get a fresh one, stored back into saveData so the proxy
        // and the save object share the same instance.
        if(saveData.m_discountStatus==null)
        {
            saveData.m_discountStatus = new DiscountStatusVO();
        }
        m_discountStatus = saveData.m_discountStatus;
    }

    public bool HasDiscountItem()
    {
        if(!GameChannelMgr.SharedInstance.AllowPopUp)
        {
            return false;
        }
        // Both null and empty mean no active offer.
        return m_discountStatus.m_curDiscountId != null && m_discountStatus.m_curDiscountId != string.Empty;
    }

    public bool IS_NEW_INFO
    {
        get
        {
            return m_discountStatus.m_isNew;
        }
        set
        {
            m_discountStatus.m_isNew = value;
        }
    }

    public void InitDiscountInfo()
    {
        DateTime createTime = GameDefines.STANDARD_TIME.AddSeconds(m_createTime);
        DateTime currentTime = System.DateTime.Now;
        TimeSpan ts = currentTime - createTime;
        // During special time nothing else is offered until two full days have passed since
        // creation; for example, 1 day 23 hours still returns here.
        if(m_discountStatus.m_inSpecialTime)
        {
            if (ts.Days >= 2)
            {
                m_discountStatus.m_inSpecialTime = false;
            }
            else
            {
                return;
            }
        }
        // No new draw happens when GameUtils.IsToday accepts the last appearance time plus 3600.
        if (GameUtils.IsToday(m_discountStatus.m_discountAppearTime + 3600))
        {
            return;
        }
        float randomValue = UnityEngine.Random.value;
        BridgeProxy bridgeProxy = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
        // Only on the day's first play. Day 8 always forces the tiered offer, and day 9 forces it
        // only on a Sunday. After day 9, a Sunday sets randomValue to 0, which passes the rate
        // check below whenever the rate is not negative.
        if(bridgeProxy.IS_TODAY_FIRST_PLAY)
        {
            if (ts.Days == 8)
            {
                setNineTenDiscountItem();
                return;
            }
            else if (ts.Days == 9)
            {
                if (currentTime.DayOfWeek == DayOfWeek.Sunday)
                {
                    setNineTenDiscountItem();
                    return;
                }
            }
            else if (ts.Days > 9)
            {
                if (currentTime.DayOfWeek == DayOfWeek.Sunday)
                {
                    randomValue = 0f;
                }
            }
        }
        if (GameChannelMgr.SharedInstance.AllowPopUp && randomValue <= m_discountStatus.m_appearRate)
        {
            m_discountStatus.m_discountAppearTime = m_profileVO.m_time;
            // The offer shown comes from the rotating index, not from the random draw.
            m_discountStatus.m_curDiscountId = m_itemList[m_discountStatus.m_curDiscountIndex].m_id;
            m_discountStatus.m_isNew = true;
            refreshNextDiscountItem();
            SendNotification("10-19");
            SendNotification("17-01", new EventsInfo("StartDiscount", m_discountStatus.m_curDiscountId));
        }
        else
        {
            ProfileProxy profileProxy = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
            // A failed draw raises the rate by 0.0025 plus sqrt(payDesire)/2000, with that second
            // part capped at 0.025. For example, payDesire 400 gives 20/2000 = 0.01, so the rate
            // grows by 0.0125; the result is clamped to 1.
            float payRate = Mathf.Sqrt(profileProxy.PROFILE_VO.m_payDesire) / 2000f;
            if (payRate > 0.025f)
            {
                payRate = 0.025f;
            }
            m_discountStatus.m_appearRate += 0.0025f + payRate;
            if (m_discountStatus.m_appearRate > 1f)
            {
                m_discountStatus.m_appearRate = 1f;
            }
        }
        // While pop-ups are disallowed, the rate is zeroed on every call, so growth never
        // accumulates.
        if(!GameChannelMgr.SharedInstance.AllowPopUp)
        {
            m_discountStatus.m_appearRate = 0f;
        }
    }

    public void RefreshDiscountInfo(float elapsed)
    {
        // The id is cleared before the end event is sent, so tmpId keeps it for that event.
        if(HasDiscountItem() && m_profileVO.m_time - m_discountStatus.m_discountAppearTime >= 3600)
        {
            string tmpId = m_discountStatus.m_curDiscountId;
            m_discountStatus.m_curDiscountId = null;
            SendNotification("10-19");
            // Once both special offers have appeared, expiry ends special time instead of
            // advancing the rotation.
            if (m_discountStatus.m_inSpecialTime && m_discountStatus.m_specialAppear1 && m_discountStatus.m_specialAppear2)
            {
                m_discountStatus.m_inSpecialTime = false;
            }
            else
            {
                refreshNextDiscountItem();
            }
            ProfileProxy profileProxy = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
            // Letting an offer expire unbought adds GameDefines.PAY_DESIRE_MISS_DISCOUNT to pay
            // desire.
            profileProxy.AddPayDesire(GameDefines.PAY_DESIRE_MISS_DISCOUNT);
            SendNotification("17-01", new EventsInfo("EndDiscount", tmpId));
        }

        if(m_discountStatus.m_inSpecialTime)
        {
            // s1 appears after 1200 of accumulated elapsed time. s2 then waits for the same
            // IsToday rule as InitDiscountInfo and a further 600; the counter resets to 0 after
            // each appearance.
            if (m_discountStatus.m_specialAppear1 == false)
            {
                m_discountStatus.m_specialPreAppearTime += elapsed;
                if(m_discountStatus.m_specialPreAppearTime >= 1200f)
                {
                    m_discountStatus.m_curDiscountId = "s1";
                    m_discountStatus.m_isNew = true;
                    m_discountStatus.m_discountAppearTime = m_profileVO.m_time;
                    m_discountStatus.m_specialAppear1 = true;
                    m_discountStatus.m_specialPreAppearTime = 0f;
                    SendNotification("10-19");
                }
            }
            else if (m_discountStatus.m_specialAppear2 == false)
            {
                if (GameUtils.IsToday(m_discountStatus.m_discountAppearTime + 3600))
                {
                    return;
                }
                m_discountStatus.m_specialPreAppearTime += elapsed;
                if (m_discountStatus.m_specialPreAppearTime >= 600)
                {
                    m_discountStatus.m_curDiscountId = "s2";
                    m_discountStatus.m_isNew = true;
                    m_discountStatus.m_discountAppearTime = m_profileVO.m_time;
                    m_discountStatus.m_specialAppear2 = true;
                    m_discountStatus.m_specialPreAppearTime = 0f;
                    SendNotification("10-19");
                }
            }
        }
    }

    #region property
    public DiscountVO CURRENT_DISCOUNT_ITEM
    {
        get
        {
            // Looking up a null or unknown id throws, so callers should check HasDiscountItem
            // first.
            return m_itemDic[m_discountStatus.m_curDiscountId];
        }
    }

    public double DISCOUNT_APPEAR_TIME
    {
        get
        {
            return m_discountStatus.m_discountAppearTime;
        }
    }
    #endregion

    #region public function
    public void PurchaseDone(IapItemVO item)
    {
        // Buying either special SKU ends special time; any other purchase advances the rotation.
        if(item.m_sku == "com.peltaro.ch.timelimited_day1" || item.m_sku == "com.peltaro.ch.timelimited_day2")
        {
            m_discountStatus.m_inSpecialTime = false;
        }
        else
        {
            refreshNextDiscountItem();
        }
        
        DiscountVO curDiscountVO = null;
        foreach(DiscountVO discountVO in m_itemList)
        {
            if(discountVO.m_iapSku == item.m_sku)
            {
                curDiscountVO = discountVO;
                break;
            }
        }
        // Grants the matched item's ServerGemCount as a type 3 reward. It also adds the count to
        // m_purchaseGemCount, which setNineTenDiscountItem later reads to pick a tier.
        RewardVO[] rewards = { new RewardVO() };
        rewards[0].m_rewardType = 3;
        rewards[0].m_count = curDiscountVO.ServerGemCount;
        m_profileVO.m_purchaseGemCount += rewards[0].m_count;
        SendNotification("07-02", rewards, "Discount");
        SendNotification("22-01", new MissionTriggerVO((int)Mission.Content.BUY_IAP_ITEM, item.m_paramInt));
        SendNotification("17-01", new EventsInfo("AddGem", curDiscountVO.ServerGemCount.ToString(), curDiscountVO.ServerGemCount));
        ProfileProxy profileProxy = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
        // A purchase lowers pay desire by 10000, which shrinks the sqrt term in later rate growth.
        profileProxy.AddPayDesire(-10000);
        m_discountStatus.m_curDiscountId = null;
        SendNotification("10-19");
    }
    #endregion

    /// <summary>
    /// Resets the rate to 0.01 and advances the index, wrapping from 6 back to 2. After the first
    /// pass the cycle is 2, 3, 4, 5, so indices 0 and 1 are used only once.
    /// </summary>
    protected void refreshNextDiscountItem()
    {
        m_discountStatus.m_appearRate = 0.01f;
        m_discountStatus.m_curDiscountIndex++;
        if (m_discountStatus.m_curDiscountIndex > 5)
        {
            m_discountStatus.m_curDiscountIndex = 2;
        }
    }

    protected void setNineTenDiscountItem()
    {
        m_discountStatus.m_discountAppearTime = m_profileVO.m_time;
        // The tier comes from total purchased gems: 300 or more gives d3, 1 to 299 gives d2, and
        // none gives d1.
        if (m_profileVO.m_purchaseGemCount >= 300)
        {
            m_discountStatus.m_curDiscountId = "d3";
        }
        else if (m_profileVO.m_purchaseGemCount >= 1)
        {
            m_discountStatus.m_curDiscountId = "d2";
        }
        else
        {
            m_discountStatus.m_curDiscountId = "d1";
        }
        m_discountStatus.m_isNew = true;
        refreshNextDiscountItem();
        SendNotification("10-19");
    }
}
