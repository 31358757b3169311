/*
 * Keeps the last mission and sub-mission index sent by 22-08. When 11-100 shows the bar, it writes
 * that sub-mission's name and progress over aim through the mission proxy. Tapping the bar closes
 * it and sends 11-66, while 11-102 or MSG_TURN_BACK just close it.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// 任务引导条：显示当前主线任务要做的一步（22-08），点一下打开任务板
/// </summary>
public class MissionBarMediator : BaseMediator
{
	// 22-08 给出的任务和子任务（"-2" 为全部完成）
	protected MissionBoardVO m_mission;
	/// <summary>
	/// Starts at -2, so the bar shows the done text before any 22-08 arrives; any negative index
	/// does the same.
	/// </summary>
	protected int m_subMission = -2;

	public MissionBarMediator(GameObject viewComponent) : base("MissionBarUI", viewComponent)
	{
		m_viewObject = viewComponent;
	}

	public override IList<string> ListNotificationInterests()
	{
		return new List<string>()
		{
			"22-08",
			"11-100",
			"11-102",
			MsgEnums.MSG_TURN_BACK,
		};
	}

	public override void HandleNotification(INotification notification)
	{
		switch (notification.Name)
		{
			case "22-08":
				m_mission = notification.Body as MissionBoardVO;
				// The index arrives as text in Type and is only stored; it appears at the next
				// 11-100.
				m_subMission = int.Parse(notification.Type);
				break;

			case "11-100":
				showUI(true, true);
				refreshUI();
				m_ui.GetWidget("btnBar").SetButtonCallback(onOpenBoard);
				m_ui.GetWidget("btnClose").SetButtonCallback(onReturn);
				break;

			case "11-102":
				onReturn();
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
		initProxy("proxy_mission");
	}

	protected void refreshUI()
	{
		if (m_mission == null || m_subMission < 0)
		{
			m_ui.GetWidget("txtMission").SetValue(Localization.Get("mission_bar_done"));
			m_ui.GetWidget("txtProgress").SetValue(string.Empty);
			return;
		}
		m_ui.GetWidget("txtMission").SetValue(m_pxMission.GetSubMissionName(m_mission, m_subMission));
		m_ui.GetWidget("txtProgress").SetValue(m_pxMission.GetSubMissionProgress(m_mission, m_subMission) + "/" + m_pxMission.GetProgressMissionAim(m_mission, m_subMission));
	}

	protected void onOpenBoard()
	{
		AudioMgr.SharedInstance.PlayButtonClickSE();
		onReturn();
		SendNotification("11-66");
	}

	protected void onReturn()
	{
		returnUI("11-101", true);
	}
}
