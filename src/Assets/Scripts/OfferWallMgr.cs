/*
 * Connects the ad SDK's offer wall to game rewards. Awake records the instance and subscribes to
 * wall events. When a wall finishes with a positive amount, the amount is spent on the SDK side if
 * a reward callback is set, and queued if not; assigning FETCH_CAN_CALLBACK then sums and spends
 * the queue. The delivery event hands the spent amount to the callback once and clears it. Update
 * asks the SDK for leftover wall reward on the first frame the wall is ready.
 */
using System.Collections.Generic;
using UnityEngine;
using PELTARO;

public class OfferWallMgr : MonoBehaviour {
	
	protected static OfferWallMgr m_instance;//单例指针
	
	public static OfferWallMgr Instance
	{
		get { return m_instance; }
	}

	protected System.Action<int> m_fetchCreditsCallback;
	public bool IS_WALL_AVAILABLE
	{
		get
		{
            return AdManager.instance.IsWallReady;
		}
	}

	protected List<int> m_pendingOffers;

	/// <summary>
	/// Holds the amount most recently passed to SpendCurrencyWall that has not yet been delivered
	/// to the callback; zero means no spend is outstanding.
	/// </summary>
	protected int m_spendingCount;
	protected bool m_hasCheckedBalance;

	bool m_inited = false;
	void Awake () 
	{
		if (!m_inited) 
		{
			m_fetchCreditsCallback = null;
			m_pendingOffers = new List<int>();
			m_instance = this;

            AdManager.instance.EventWallFinished += onWallFinish;
            AdManager.instance.EventWallLoaded += onWallLoaded;
            AdManager.instance.EventWallRewardDelivered += onWallRewardDelivered;

            m_inited = true;
		}
	}

	// Update is called once per frame
	void Update () 
	{	
		// 检查积分墙开启时是否有残留积分
		if (IS_WALL_AVAILABLE && !m_hasCheckedBalance) 
		{
			m_hasCheckedBalance = true;
			M_Logger.Log("OfferwallMgr check offerwall balance at launch");
            AdManager.instance.GetWallReward();
		}
	}
	
	//显示积分墙
	public void ShowOfferWall()
	{	
        if (AdManager.instance.IsWallReady) AdManager.instance.ShowWall();
	}

	//积分墙奖励处理(回调)
	public System.Action<int> FETCH_CAN_CALLBACK
	{
		set
		{
			m_fetchCreditsCallback = value;

			// 如果之前有待处理积分，则在设置积分回调时处理
			int offerCount = 0;
			// For example, queued amounts of 3 and 5 are summed to 8 and spent in one call, which
			// leaves the queue empty.
			while (m_pendingOffers.Count > 0)
			{
				offerCount += m_pendingOffers[0];
				m_pendingOffers.RemoveAt(0);
			}

			if (offerCount > 0) 
			{
				// A second spend before delivery overwrites this value rather than adding to it.
				m_spendingCount = offerCount;
				AdManager.instance.SpendCurrencyWall(offerCount);
				Debug.Log("[OfferWallMgr]: Spend reward "+offerCount);
			}
		}
	}
	
	/// <summary>
	/// 积分墙加载完成
	/// </summary>
	protected void onWallLoaded(AdLoadResult result)
	{
	}
	
	/// <summary>
	/// 积分墙结束(成功/失败)
	/// </summary>
	protected void onWallFinish(AdFinishResult result)
	{	 
		Debug.Log("OfferWallMgr.onWallFinish called");
		Debug.Log(result.cName + " / " + result.cAmount);
		// result.cAmount为奖励数目，
		if (result.cAmount > 0) 
		{
			if (m_fetchCreditsCallback != null)
			{
				m_spendingCount = result.cAmount;
                AdManager.instance.SpendCurrencyWall(result.cAmount);// 扣除积分
				Debug.Log("[OfferWallMgr]: onWallFinish, get "+result.cAmount);
			}
			else
			{
				// 暂存积分，等拿到回调再发奖励	
				m_pendingOffers.Add(result.cAmount);
			}
		}
	}

	/// 积分墙奖励处理(奖励回调)
	protected void onWallRewardDelivered(bool isSuccessful)
	{
		if (isSuccessful) 
		{
			// 有些游戏二次调用GetWallReward，在二次返回时不重复发奖励，防止刷钱
			if (m_spendingCount == 0) return;

			m_fetchCreditsCallback(m_spendingCount);	
			m_spendingCount = 0;
		}
	}	
	
}
