/*
 * Holds the gift-pack catalogue and the player's claim state, and works out each pack's numeric
 * status from profile and save data. SetGiftPackData must run first because it creates the lists
 * and dictionary that RefreshGiftPackData refills from the raw rows, keeping only enabled,
 * remotely switched-on packs. LoadSaveData must run before any status query, since
 * GetGiftPackStatus reads the profile, the saved status object and the fetched-id set it builds.
 * PurchaseDone and FetchGiftPack write into the saved status object shared with the save data,
 * then notify listeners so views re-read statuses.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using DataTable;

public class GiftPackProxy : Proxy
{
	/// <summary>
	/// Unfiltered rows given to SetGiftPackData; every RefreshGiftPackData rebuilds the page lists
	/// and dictionary from it.
	/// </summary>
	protected List<GiftpackVO> m_giftPackRawList;
	protected List<GiftpackVO> m_giftPack0List;
	protected List<GiftpackVO> m_giftPack1List;

	protected ProfileVO m_profileVO;
	protected GiftPackStatusVO m_giftPackStatus;
	/// <summary>
	/// Only packs that passed the enable and remote-switch filters, keyed by m_id; every per-id
	/// lookup below goes through it, so an id outside it throws KeyNotFoundException.
	/// </summary>
	protected Dictionary<string, GiftpackVO> m_giftPackDic;
	/// <summary>
	/// In-memory copy of the saved fetched-id list for fast Contains checks; FetchGiftPack keeps
	/// both in step.
	/// </summary>
	protected HashSet<string> m_fetchedGiftPackSet;
	/// <summary>
	/// Last count of packs with status 2 that RefreshGiftPack reported; a change triggers its
	/// notification.
	/// </summary>
	protected int m_unfetchedPackCount;

	public GiftPackProxy() : base("proxy_gift_pack")
    {
    }

    public void SetGiftPackData(List<GiftpackVO> data)
    {
        m_giftPackRawList = data;
        m_giftPack0List = new List<GiftpackVO>();
        m_giftPack1List = new List<GiftpackVO>();
        m_giftPackDic = new Dictionary<string, GiftpackVO>();

        // 游戏启动时刷新
        RefreshGiftPackData();
    }

    /// <summary>
    /// 当远程配置更新时调用
    /// </summary>
    public void RefreshGiftPackData()
    {
        // Clearing first lets this run again after a remote config update without duplicating
        // entries.
        m_giftPack0List.Clear();
        m_giftPack1List.Clear();
        m_giftPackDic.Clear();

        RemoteConfigProxy proxy = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
        foreach (GiftpackVO vo in m_giftPackRawList)
        {
            if (!vo.m_enable)
            {
                continue;
            }

            // An empty switch name means the pack does not depend on remote config.
            if (!string.IsNullOrEmpty(vo.m_remoteSwitch))
            {
                if (!proxy.IsEnable(vo.m_remoteSwitch))
                {
                    continue;
                }
            }

            // Packs with any other page value are left off both page lists but still go into the
            // dictionary.
            if (vo.m_page == 0)
            {
                m_giftPack0List.Add(vo);
            }
            else if (vo.m_page == 1)
            {
                m_giftPack1List.Add(vo);
            }

			// Ids must be unique among kept packs, because Dictionary.Add throws on a duplicate
			// key.
			m_giftPackDic.Add(vo.m_id, vo);
		}
    }

	/// <summary>
	/// 加载数据时初始化
	/// </summary>
	public void LoadSaveData(AllSaveData saveData)
	{
		m_profileVO = saveData.m_profileVO;
		// Creating the status object on the save data itself means later writes through
		// m_giftPackStatus are kept in saveData.
		if (saveData.m_giftPackStatus == null)
		{
			saveData.m_giftPackStatus = new GiftPackStatusVO();
		}
		m_giftPackStatus = saveData.m_giftPackStatus;

		// 初始化领取记录HashSet
		m_fetchedGiftPackSet = new HashSet<string>();
		foreach (string id in m_giftPackStatus.m_fetchedGiftPack)
		{
			m_fetchedGiftPackSet.Add(id);
		}

        // Reset to 0, so the first RefreshGiftPack that finds any claimable pack sends the change
        // notification.
        m_unfetchedPackCount = 0;
    }

	public void RefreshGiftPack()
	{
		int unfetchedPackCount = 0;
		foreach (string id in m_giftPackDic.Keys)
		{
			GiftpackVO vo = m_giftPackDic[id];
			if (!vo.m_enable)
			{
				continue;
			}

			int status = this.GetGiftPackStatus(id);
			if (status == 2)
			{
				unfetchedPackCount++;
			}
		}

		// Notifies only on a change; with 3 claimable packs against a stored 3, nothing is sent.
		if (m_unfetchedPackCount != unfetchedPackCount)
		{
			m_unfetchedPackCount = unfetchedPackCount;
			SendNotification("10-18");
		}
	}

    /// <summary>
    /// 根据宣传广告开关获取列表
    /// </summary>
    public List<GiftpackVO> GIFT_PACK_0
    {
        get
        {
            // 关闭广告时，去掉广告
            List<GiftpackVO> list = null;
            // With video ads off, a new list is built that leaves out type 7 entries.
            if (!GameChannelMgr.SharedInstance.AllowVideoAD)
            {
                List<GiftpackVO> tempList = new List<GiftpackVO>();
                for (int i = 0; i < m_giftPack0List.Count; ++i)
                {
                    if (m_giftPack0List[i].m_type.m_value != 7)
                    {
                        tempList.Add(m_giftPack0List[i]);
                    }
                }
                list = tempList;
            }
            else
            {
                // With ads on, the internal list itself is returned, so a caller that changes it
                // changes the proxy's page.
                list = m_giftPack0List;
            }

            return list;
        }
    }

    /// <summary>
    /// 根据宣传广告开关获取列表
    /// </summary>
    public List<GiftpackVO> GIFT_PACK_1
    {
        get
        {
            // 关闭广告时，去掉广告
            List<GiftpackVO> list = null;
            // Same filtering as GIFT_PACK_0, applied to page 1.
            if (!GameChannelMgr.SharedInstance.AllowVideoAD)
            {
                List<GiftpackVO> tempList = new List<GiftpackVO>();
                for (int i = 0; i < m_giftPack1List.Count; ++i)
                {
                    if (m_giftPack1List[i].m_type.m_value != 7)
                    {
                        tempList.Add(m_giftPack1List[i]);
                    }
                }
                list = tempList;
            }
            else
            {
                list = m_giftPack1List;
            }

            return list;
        }
    }

	/// <summary>
	/// 是否有未领取的礼包
	/// </summary>
	public bool HasUnclaimedGiftPack()
	{
		foreach (string id in m_giftPackDic.Keys)
		{
			GiftpackVO vo = m_giftPackDic[id];
			if (!vo.m_enable)
			{
				continue;
			}

			int status = this.GetGiftPackStatus(id);
			if (status == 2)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 获取所有未领取的IAP礼包id列表
	/// </summary>
	public List<string> UnclaimedIAPGiftPack()
	{
		List<string> list = new List<string>();
		foreach (string id in m_giftPackDic.Keys)
		{
			GiftpackVO vo = m_giftPackDic[id];
			if (!vo.m_enable)
			{
				continue;
			}

			// Only type 1 packs count here; they reach status 2 once their id is in the purchased
			// list.
			if (vo.m_type.m_value == 1)
			{
				int status = GetGiftPackStatus(id);
				if (status == 2)
				{
					list.Add(id);
				}
			}
		}
		return list;
	}

	public bool SHOW_GIFT_PACK_BUTTON
	{
		get
		{
			// Reads the saved status object, so LoadSaveData must have run.
			return m_giftPackStatus.m_showHudGiftPackBtn;
		}
		set
		{
			m_giftPackStatus.m_showHudGiftPackBtn = value;
		}
	}

	public GiftpackVO GetGiftPackById(string id)
	{
		return m_giftPackDic[id];
	}

	/// <summary>
	/// 获取礼包状态（对应GiftPackStatus）
	/// </summary>
	public int GetGiftPackStatus(string id)
	{
		GiftpackVO vo = m_giftPackDic[id];

		// 一次性礼包，已经领取
		if (!vo.m_reusable && m_fetchedGiftPackSet.Contains(id))
		{
			return 3;
		}

        switch (vo.m_type.m_value)
		{
            // 首充礼包：已经购买至少1个gem时
			case 2:
				if (m_profileVO.m_purchaseGemCount > 0)
				{
					return 2;
				}
				break;
            // 次充礼包：消耗gem>=N
			case 6:
				// For example, with m_param 100, a gem use of 120 gives 2, while 80 falls through
				// to the final 0.
				if (m_profileVO.m_useGemCount >= vo.m_param)
				{
					return 2;
				}
				break;
            // IAP礼包：购买后
			case 1:
			{
				if (m_giftPackStatus.m_purchasedIapPack.Contains(vo.m_id))
				{
					return 2;
				}
				else
				{
					return 1;
				}
			}
            // 免费礼包：总是打开
			case 0:
			{
				return 2;
			}
            // 累计充值：指定充值金额
			case 5:
				if (m_profileVO.m_purchaseGemCount >= vo.m_param)
				{
					return 2;
				}
				break;
			// 月卡：购买之后，每天开放，领取次数>0，且今天未领取
			case 4:
				// A monthly card with fetches left gives 4 if it was already fetched today,
				// otherwise 2; with none left it gives 1.
				if (m_giftPackStatus.m_subscribe30_count > 0)
				{
					if (GameUtils.IsToday(m_giftPackStatus.m_lastFetchSubscribe30Time))
					{
						return 4;
					}
					else
					{
						return 2;
					}
				}
				else
				{
					return 1;
				}
            case 7:
                {
                    //达到指定存根数量
                    if(m_profileVO.m_ticketStub >= vo.m_param)
                    {
                        return 2;
                    }
                    else
                    {
                        return 5;
                    }
                }
           case 8:
                {
                    //达到指定袜子数量
                    if(m_profileVO.m_christmasSock >= vo.m_param)
                    {
                        return 2;
                    }
                    else
                    {
                        return 5;
                    }
                }
        }
		// Reached by types 2, 5 and 6 when their thresholds are not met, and by any type value not
		// listed.
		return 0;
	}

	/// <summary>
	/// 礼包额外状态
	/// </summary>
	public int GetGiftPackExtraStatus(string id)
	{
		GiftpackVO vo = this.GetGiftPackById(id);
		if (vo.m_type.m_value == 4)
		{
			// For type 4 the extra status is the number of fetches left; every other type gives 0.
			return m_giftPackStatus.m_subscribe30_count;
		}
		return 0;
	}

	/// <summary>
	/// 礼包的购买成功
	/// </summary>
	public void PurchaseDone(IapItemVO item, bool isRestore = false)
	{
		GiftpackVO vo = null;
		// Takes the first pack in dictionary order whose IAP id matches the sku.
		foreach (var pair in m_giftPackDic)
		{
			if (pair.Value.m_idIAP == item.m_sku)
			{
				vo = pair.Value;
				break;
			}
		}

		switch (vo.m_type.m_value)
		{
			case 1: 
                // Recording the id is what moves a type 1 pack from status 1 to status 2.
                m_giftPackStatus.m_purchasedIapPack.Add(vo.m_id); 
                break;
			case 4:
                // Buying or restoring the card sets 30 fetches and clears the last-fetch time,
                // whatever was left before.
                m_giftPackStatus.m_subscribe30_count = 30;
				m_giftPackStatus.m_lastFetchSubscribe30Time = 0;
				if (isRestore)
				{
					SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_649")));
				}
				break;
        }

        SendNotification("10-18");
        SendNotification("17-01", new EventsInfo("FetchGiftPack", vo.m_id));

		int gemCount = 0;
		// Sums reward counts of reward type 3; rewards of 50 and 20 give an event with 70.
		for (int i = 0; i < vo.m_rewards.Length; i++)
		{
			if (vo.m_rewards[i].m_rewardType == 3)
			{
				gemCount += vo.m_rewards[i].m_count;
			}
		}
		if (gemCount > 0)
		{
			SendNotification("17-01", new EventsInfo("AddGem", gemCount.ToString(), gemCount));
		}
	}

	/// <summary>
	/// 领取一个礼包
	/// </summary>
	public void FetchGiftPack(string id)
	{
		GiftpackVO vo = GetGiftPackById(id);

        // 月卡礼包：减少次数，并更新上次领取时间
        if (vo.m_type.m_value == 4)
		{
			// Monthly card fetches are not added to the fetched set; storing the profile time is
			// what makes GetGiftPackStatus give 4 for the rest of that day.
			m_giftPackStatus.m_subscribe30_count--;
			m_giftPackStatus.m_lastFetchSubscribe30Time = m_profileVO.m_time;
		}
        //存根商店礼包：减少存根
        else if (vo.m_type.m_value == 7)
        {
            // Types 7 and 8 subtract m_param from the player's balance each time they are fetched,
            // but record the id only once.
            m_profileVO.m_ticketStub -= vo.m_param;
            if (!m_giftPackStatus.m_fetchedGiftPack.Contains(id))
            {
                m_giftPackStatus.m_fetchedGiftPack.Add(id);
                m_fetchedGiftPackSet.Add(id);
            }
            // Sends the negative amount, so a cost of 50 goes out as -50.
            SendNotification("10-24",-vo.m_param);
        }
        else if (vo.m_type.m_value == 8)
        {
            m_profileVO.m_christmasSock -= vo.m_param;
            if (!m_giftPackStatus.m_fetchedGiftPack.Contains(id))
            {
                m_giftPackStatus.m_fetchedGiftPack.Add(id);
                m_fetchedGiftPackSet.Add(id);
            }
        }
        else
        {
            // 添加到领取记录中
            m_giftPackStatus.m_fetchedGiftPack.Add(id);
			// For all other types the id goes into both the saved list and the set, so a one-time
			// pack then reports 3.
			m_fetchedGiftPackSet.Add(id);
		}

		SendNotification("10-18");
	}
}
