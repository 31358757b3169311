/*
 * Manages the beggar's three-item deal: SetBeggarData supplies the item table and LoadSaveData the
 * profile, and both must run before any other member. StartNewDeal draws one item for each type 0,
 * 1 and 2 by weighted random and schedules when the beggar appears. Once the beggar is met, he
 * stays for PETER_APPEAR_TIME, after which RefreshDealStatus starts the next deal.
 * RegenerateCurrentDeal redraws the items with the second weights but keeps the timing.
 */
using System.Collections.Generic;
using PureMVC.Patterns;
using UnityEngine;

public class DealProxy : Proxy
{
    /// <summary>
    /// Time the beggar stays after MeetPeter, in the same units as m_time, where an hour is 3600.
    /// </summary>
    public const double PETER_APPEAR_TIME = 300;

    protected List<BeggerItemVO> m_beggarItemList;
    protected ProfileVO m_profileVO;
    protected Dictionary<string, BeggerItemVO> m_beggarItemDic;

    public new const string NAME = "proxy_deal";
    public DealProxy() : base("proxy_deal")
    {
    }

    #region save and load function
    public void SetBeggarData(List<BeggerItemVO> data)
    {
        m_beggarItemList = data;
        m_beggarItemDic = new Dictionary<string, BeggerItemVO>();
        foreach (BeggerItemVO item in m_beggarItemList)
        {
            // Add throws on a duplicate m_id, so item ids must be unique.
            m_beggarItemDic.Add(item.m_id, item);
        }
    }

    public void LoadSaveData(AllSaveData saveData)
    {
        m_profileVO = saveData.m_profileVO;
    }
    #endregion

    public void RefreshDealStatus()
    {
        // A negative meet time, whether unset or the MinValue from StartNewDeal, blocks this. For
        // example, met at 1000 and now 1301: 301 > 300, so a new deal starts.
        if (!IsBeggarAppear() && m_profileVO.m_beggarAppearTime < m_profileVO.m_time && m_profileVO.m_beggarMeetTime > 0 && m_profileVO.m_time - m_profileVO.m_beggarMeetTime > PETER_APPEAR_TIME)
        {
            StartNewDeal();
        }
    }

    public BeggerItemVO GetBeggerItem(string id)
    {
        // The indexer throws for an unknown id.
        return m_beggarItemDic[id];
    }

    #region public function
    public void MeetPeter()
    {
        // Only the first meeting after each new deal records the time, so repeat meetings do not
        // extend the stay.
        if (m_profileVO.m_beggarMeetTime < 0)
        {
            m_profileVO.m_beggarMeetTime = m_profileVO.m_time;
        }
    }

    public void StartNewDeal(bool instant = false)
    {
        m_profileVO.m_dealIds = new List<string>();

        TimelineProxy timelineProxy = GameFacade.Instance.RetrieveProxy("proxy_timeline") as TimelineProxy;
        for (int i = 0; i < 3; i++)
        {
            List<int> weightArray = new List<int>();
            List<BeggerItemVO> availableItemList = new List<BeggerItemVO>();
            foreach (BeggerItemVO beggerItem in m_beggarItemList)
            {
                if (beggerItem.m_type == i)
                {
                    // A zeroed item stays in the list so that weightArray and availableItemList
                    // keep matching indexes for the draw below.
                    if (beggerItem.m_gainMoneyType == 3 && timelineProxy.AVAILABLE_BEGGAR_STORY_NODE.Count == 0)
                    {
                        weightArray.Add(0);
                    }
                    else
                    {
                        weightArray.Add(beggerItem.m_weight);
                    }
                    availableItemList.Add(beggerItem);
                }
            }
            int index = GameUtils.GetRandomIndexByWeights(weightArray);
            m_profileVO.m_dealIds.Add(availableItemList[index].m_id);
        }

        // Marks the new deal as not yet met.
        m_profileVO.m_beggarMeetTime = double.MinValue;
        if (instant)
        {
            m_profileVO.m_beggarAppearTime = m_profileVO.m_time;
        }
        else
        {
            // The int overload of Random.Range excludes 48, so this is 3 to 47 hours. For example,
            // 5 gives m_time + 18000.
            m_profileVO.m_beggarAppearTime = m_profileVO.m_time + Random.Range(3, 48) * 3600;
        }
        
        m_profileVO.m_regenerateDeal = false;
    }

    public bool IsBeggarAppear()
    {
        if (m_profileVO.m_beggarAppearTime > m_profileVO.m_time)
        {
            return false;
        }
        // Hidden once the stay has run out, even before RefreshDealStatus replaces the deal.
        if (m_profileVO.m_beggarMeetTime > 0 && m_profileVO.m_time - m_profileVO.m_beggarMeetTime > PETER_APPEAR_TIME)
        {
            return false;
        }
        return true;
    }

    public bool IsCurrentDealRegenerated()
    {
        return m_profileVO.m_regenerateDeal;
    }

    /// <summary>
    /// Same draw as StartNewDeal but weighted by m_weight2; the appear and meet times are left as
    /// they are.
    /// </summary>
    public void RegenerateCurrentDeal()
    {
        TimelineProxy timelineProxy = GameFacade.Instance.RetrieveProxy("proxy_timeline") as TimelineProxy;

        m_profileVO.m_dealIds = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            List<int> weightArray = new List<int>();
            List<BeggerItemVO> availableItemList = new List<BeggerItemVO>();
            foreach (BeggerItemVO beggerItem in m_beggarItemList)
            {
                if (beggerItem.m_type == i)
                {
                    if (beggerItem.m_gainMoneyType == 3 && timelineProxy.AVAILABLE_BEGGAR_STORY_NODE.Count == 0)
                    {
                        weightArray.Add(0);
                    }
                    else
                    {
                        weightArray.Add(beggerItem.m_weight2);
                    }
                    availableItemList.Add(beggerItem);
                }
            }
            int index = GameUtils.GetRandomIndexByWeights(weightArray);
            m_profileVO.m_dealIds.Add(availableItemList[index].m_id);
        }

        // IsCurrentDealRegenerated reports this until StartNewDeal clears it.
        m_profileVO.m_regenerateDeal = true;
    }

    public void UnlockDeal()
    {
        m_profileVO.m_beggarDealAvailable = true;
        SendNotification("18-09");
    }
    #endregion

    #region property
    public double APPEAR_REST_TIME
    {
        get
        {
            // Turns negative once the appear time has passed.
            return m_profileVO.m_beggarAppearTime - m_profileVO.m_time;
        }
    }

    public int REST_DISAPPEAR_TIME
    {
        get
        {
            if(m_profileVO.m_beggarMeetTime > 0)
            {
                // For example, met at 1000 and now 1100 gives 300 - 100 = 200; this goes negative
                // after expiry.
                return (int)(PETER_APPEAR_TIME - (m_profileVO.m_time - m_profileVO.m_beggarMeetTime));
            }
            else
            {
                return 0;
            }
        }
    }
    #endregion

    #region check
    public bool IsDealAvailable()
    {
        return m_profileVO.m_beggarDealAvailable;
    }
    #endregion
}
