/*
 * Shows a gift box for one drop group. 11-112 opens the panel and resets it, taking the group id
 * from the notification Type. The open button draws one reward from the patient-gift proxy and
 * reveals its icon and text. The OK button or the back key (01-08) sends the reward out and closes
 * the panel with 11-113. drawReward and takeReward share m_reward, so leaving before the box is
 * opened still draws and grants a reward.
 */
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;

/// <summary>
/// 病人礼物抽奖：礼物盒用掉一个礼物后打开（11-112，Type为掉落组），点开礼盒抽出奖励，领取后关闭（11-113）
/// </summary>
public class LotteryMediator : BaseMediator
{
    protected string m_groupId;
    protected RewardVO m_reward;

    public LotteryMediator(GameObject viewComponent) :
        base("LotteryUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-112",
            "01-08"
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-112":
                showUI(true, true);
                Init(notification.Type);
                break;
            case "01-08":
                // 礼物已经用掉：返回也领取奖励
                takeReward();
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI();
        initProxy("proxy_patient_gift");
    }

    public void Init(string groupId)
    {
        m_groupId = groupId;
        // Clearing the previous reward lets drawReward draw again for the new group.
        m_reward = null;

        m_ui.GetWidget("btnOpen").SetEnable(true);
        m_ui.GetWidget("RewardIcon").SetEnable(false);
        m_ui.GetWidget("txtReward").SetEnable(false);
        m_ui.GetWidget("btnOk").SetEnable(false);

        m_ui.GetWidget("btnOpen").SetTriggerCallback(() =>
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();
            drawReward();
        });
        m_ui.GetWidget("btnOk").SetButtonCallback(() =>
        {
            takeReward();
        });
    }

    // 开盒：从掉落组抽一个奖励并显示
    protected void drawReward()
    {
        // A second press, or takeReward after the box was opened, keeps the reward already drawn
        // instead of drawing another.
        if (m_reward != null)
        {
            return;
        }
        m_reward = m_pxPatientGift.GetFinalRandomReward(m_groupId);

        m_ui.GetWidget("btnOpen").SetEnable(false);
        m_ui.GetWidget("RewardIcon").SetEnable(true);
        m_ui.GetWidget<RewardIcon>("RewardIcon").SetReward(m_reward);
        m_ui.GetWidget("txtReward").SetEnable(true);
        // The reward's name string is used as a format string, with m_count as its only argument.
        m_ui.GetWidget("txtReward").SetValue(string.Format(m_reward.GetNameString(), m_reward.m_count));
        m_ui.GetWidget("btnOk").SetEnable(true);
    }

    protected void takeReward()
    {
        // OK or back while the panel is hidden grants nothing.
        if (!m_isShow)
        {
            return;
        }
        // Makes sure m_reward is set when the player leaves without opening the box.
        drawReward();
        // The event record goes out before the reward itself and before the panel closes.
        SendNotification("17-01", new EventsInfo(GameDefines.EVENT_NAME_OPEN_PATIENT_GIFT, m_groupId, m_reward.m_rewardType));
        SendNotification("07-02", new RewardVO[] { m_reward });
        returnUI("11-113", true);
    }
}
