/*
 * Collects watch-related rewards and unlock state. OnRegister loads the watch, map region, bridge
 * and sickroom proxies that the helpers read. WatchHarvest adds coin and can amounts from message
 * dictionaries into running totals, and ShowHarvestMsg sends those totals as one reward list on
 * "07-02" and then clears them. The totals reach the player only when ShowHarvestMsg runs after
 * one or more WatchHarvest calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class WatchMediator : BaseMediator
{
    public WatchMediator() : base("mediator_watch")
    {

    }

    /// <summary>
    /// Names this mediator receives from the PureMVC facade.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        return new List<string>
            {
                "04-01",
                "10-04",
                "01-21",
                "11-88",
                "01-05",
                "31-01",
                "13-02",
                "13-01",
                "01-16"
            };
    }
    private bool m_isShowUnlockWatchRoom;

    /// <summary>
    /// Tells WatchHarvest whether the totals below hold a pending amount to add to, or should be
    /// replaced.
    /// </summary>
    private bool m_hasHarvest = false;
    private int m_harvestCoin = 0;
    private int m_harvestCan = 0;

    private bool m_intutorial = false;

    private bool m_isOnRequest = false;

    private WatchMsgVO m_requsetVO;

    public override void HandleNotification(INotification notification)
    {

    }


    public override void OnRegister()
    {
        initProxy("proxy_watch", "proxy_map_region", "proxy_bridge", "proxy_sickroom");
    }

    protected void watchPluginInit()
    {
        m_pxWatch.FirstInit();
        return;
    }

    protected void WatchUnlockRoom()
    {
        Debug.Log("current region " + m_pxMapRegion.CUR_MAX_REGION);
        // Sets the flag only when the watch proxy reports an unlock for the highest region
        // reached; a false result leaves an earlier true value in place.
        if (m_pxWatch.UnlockedWatchHospital(m_pxMapRegion.CUR_MAX_REGION))
        {
            m_isShowUnlockWatchRoom = true;
        }
        return;
    }

    public void DebugWatchUnlockRoom()
    {
        m_isShowUnlockWatchRoom = true;
        return;
    }

    private void ShowMsgboxUnlockWatchRoom()
    {
        SendNotification("11-17", new MsgBoxInfo(
                    Localization.Get("w_001"),
                    Localization.Get("w_002")));
        return;
    }

    private void WatchHarvest(Dictionary<string, object> msgdata)
    {
        Debug.Log("watch 请求开始");

        int newHarvestCoin = 0, newHarvestCan = 0;

        // Values go through ToString and int.Parse, so a value that is not integer text throws
        // FormatException; a missing key counts as 0.
        if (msgdata.ContainsKey("coin"))
        {
            newHarvestCoin = int.Parse(msgdata["coin"].ToString());
        }

        if (msgdata.ContainsKey("can"))
        {
            newHarvestCan = int.Parse(msgdata["can"].ToString());
        }

        // A message with both amounts 0 returns without touching state. Example: coin 5, then coin
        // 3 with can 2, leaves totals of coin 8 and can 2.
        if (newHarvestCoin == 0 && newHarvestCan == 0)
        {
            return;
        }

        if (m_hasHarvest)
        {
            m_harvestCan += newHarvestCan;
            m_harvestCoin += newHarvestCoin;
        }
        else
        {
            m_harvestCan = newHarvestCan;
            m_harvestCoin = newHarvestCoin;
            m_hasHarvest = true;
        }
    }

    private void ShowHarvestMsg()
    {
        List<RewardVO> rewards = new List<RewardVO>();

        string headInfo = Localization.Get("w_010");

        // The header entry always comes first; a total of zero is left out of the list.
        rewards.Add(new RewardVO(RewardType.UNLOCK_DIALOG, 0, headInfo));

        if (m_harvestCan != 0)
        {
            rewards.Add(new RewardVO(RewardType.REWARD_BUTTER, m_harvestCan));
        }

        if (m_harvestCoin != 0)
        {
            rewards.Add(new RewardVO(RewardType.REWARD_COIN, m_harvestCoin));
        }

        SendNotification("07-02", rewards.ToArray());
        m_harvestCan = 0;
        m_harvestCoin = 0;
        m_hasHarvest = false;
    }

}
