/*
 * Opens the leaderboard on 11-36: it updates the satisfaction value in the leaderboard proxy, then
 * fills in the sick rank, the satisfaction rank and the top nine names. The reward button stays
 * enabled while either ranking has a reward; fetching takes both rewards and redraws. Closing goes
 * through returnUI with 11-37, which MSG_TURN_BACK also triggers while the panel is shown and not
 * hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// 排行榜：病房排名与满意度排名，前9名，领取排名奖励
/// </summary>
public class LeaderboardMediator : BaseMediator
{
	public LeaderboardMediator(GameObject viewComponent) : base("LeaderboardUI", viewComponent)
	{
		m_viewObject = viewComponent;
	}

	public override IList<string> ListNotificationInterests()
	{
		return new List<string>()
		{
			"11-36",
			MsgEnums.MSG_TURN_BACK,
		};
	}

	public override void HandleNotification(INotification notification)
	{
		switch (notification.Name)
		{
			case "11-36":
				showUI(true, true);
				// Updated before refreshUI so that the displayed satisfaction rank uses the
				// current value.
				m_pxLeaderboard.UpdateSatisfaction(m_pxLeaderboard.SATISFACTION_RANK_VAL);
				refreshUI();
				m_ui.GetWidget("btnClose").SetButtonCallback(onReturn);
				m_ui.GetWidget("btnReward").SetButtonCallback(onFetchReward);
				break;

			case MsgEnums.MSG_TURN_BACK:
				if (m_isShow && !m_isHide)
				{
					onReturn();
				}
				break;
		}
	}

	public override void OnRegister()
	{
		initUI();
		initProxy("proxy_leaderboard", "proxy_profile");
	}

	protected void refreshUI()
	{
		int sickCount = m_pxLeaderboard.SICK_RANK_VAL_FOR_VIRTUAL;
		int rank = m_pxLeaderboard.GetSickRank(sickCount);
		m_ui.GetWidget("txtRank").SetValue(rank.ToString());
		m_ui.GetWidget("txtSatisfactionRank").SetValue(m_pxLeaderboard.GetDisplaySatisfactionRank().ToString());

		// 前9名，玩家自己的名次显示医院名
		List<string> top = m_pxLeaderboard.GetTop9InSickRank(sickCount);
		for (int i = 0; i < top.Count; i++)
		{
			// The slot whose 1-based position equals the player's rank shows the hospital name: a
			// rank of 3 replaces top[2], and a rank above 9 replaces none.
			string name = (i + 1 == rank) ? m_pxProfile.PROFILE_VO.m_hospitalName : top[i];
			m_ui.GetWidget("txtName" + (i + 1)).SetValue(name);
		}
		m_ui.GetWidget("btnReward").SetEnable(m_pxLeaderboard.HasSickRankReward(sickCount) || m_pxLeaderboard.HasSatisfactionReward());
	}

	protected void onFetchReward()
	{
		AudioMgr.SharedInstance.PlayButtonClickSE();
		m_pxLeaderboard.FetchSickReward(m_pxLeaderboard.SICK_RANK_VAL_FOR_VIRTUAL);
		m_pxLeaderboard.FetchSatisfactionReward();
		refreshUI();
	}

	protected void onReturn()
	{
		returnUI("11-37", true);
	}
}
