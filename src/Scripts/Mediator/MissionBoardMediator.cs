/*
 * Runs the mission board panel on top of MissionProxy. 11-66 opens it and wires the buttons, and
 * 22-01 triggers reach the proxy whether or not the board is shown. Progress, completion,
 * new-mission and 10-21 notifications redraw it only while it is shown. Each time tick, while the
 * board is shown and not hidden, first lets the proxy expire or start urgency missions and then
 * redraws the urgency part. The fetch buttons pass the current ids to FetchMissionReward, and the
 * start button sends 22-04.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// 任务板：主线任务和限时任务的子任务进度，领取奖励，花钻石让下一个限时任务立刻出现（22-04）
/// </summary>
public class MissionBoardMediator : BaseMediator
{
	/// <summary>
	/// The panel has three sub-mission rows per mission; rows past a mission's sub-missions are
	/// blanked, and any sub-missions beyond three are not shown.
	/// </summary>
	protected const int MAX_SUB_MISSION = 3;

	public MissionBoardMediator(GameObject viewComponent) : base("MissionBoardUI", viewComponent)
	{
		m_viewObject = viewComponent;
	}

	public override IList<string> ListNotificationInterests()
	{
		return new List<string>()
		{
			"11-66",
			"22-01",
			"22-02",
			"22-03",
			"22-05",
			"10-21",
			MsgEnums.MSG_TIME_TICK,
			MsgEnums.MSG_TURN_BACK,
		};
	}

	public override void HandleNotification(INotification notification)
	{
		switch (notification.Name)
		{
			case "11-66":
				showUI(true, true);
				m_ui.GetWidget("btnClose").SetButtonCallback(onReturn);
				// The lambdas read the current id at click time, so after a mainline fetch the
				// button refers to the next mission.
				m_ui.GetWidget("btnFetchMain").SetButtonCallback(() => onFetch(m_pxMission.CUR_MAINLINE_MISSION));
				m_ui.GetWidget("btnFetchUrgency").SetButtonCallback(() => onFetch(m_pxMission.CUR_URGENCY_MISSION));
				m_ui.GetWidget("btnStartUrgency").SetButtonCallback(onStartUrgency);
				refreshUI();
				break;

			// 任务触发：累计子任务进度
			case "22-01":
				m_pxMission.ProcessMissionTrigger(notification.Body as MissionTriggerVO);
				break;

			case "22-02":
			case "22-03":
			case "22-05":
			case "10-21":
				if (m_isShow)
				{
					refreshUI();
				}
				break;

			case MsgEnums.MSG_TIME_TICK:
				if (m_isShow && !m_isHide)
				{
					m_pxMission.RefreshUrgencyMission();
					refreshUrgency();
				}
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
		MissionBoardVO main = m_pxMission.GetMissionById(m_pxMission.CUR_MAINLINE_MISSION);
		m_ui.GetWidget("txtMainName").SetValue(main == null ? string.Empty : (string)main.m_displayName);
		setSubMissions(main, "");
		m_ui.GetWidget("btnFetchMain").SetEnable(main != null && m_pxMission.IsMissionFinish(main.m_id));
		refreshUrgency();
	}

	// 限时任务：进行中显示进度，否则显示下一个任务出现的倒计时
	protected void refreshUrgency()
	{
		MissionBoardVO urgency = m_pxMission.GetMissionById(m_pxMission.CUR_URGENCY_MISSION);
		// Waiting means no urgency mission is running but one is scheduled; only then is the start
		// button enabled and the countdown shown.
		bool waiting = urgency == null && !string.IsNullOrEmpty(m_pxMission.NEXT_URGENCY_MISSION);
		m_ui.GetWidget("txtUrgencyName").SetValue(urgency == null ? string.Empty : (string)urgency.m_displayName);
		setSubMissions(urgency, "Urgency");
		m_ui.GetWidget("btnFetchUrgency").SetEnable(urgency != null && m_pxMission.IsMissionFinish(urgency.m_id));
		m_ui.GetWidget("btnStartUrgency").SetEnable(waiting);
		int hour, min, sec;
		GameUtils.SecondToTimeFormat(m_pxMission.GetNextUrgencyMissionRestTime(), out hour, out min, out sec);
		m_ui.GetWidget("txtUrgencyTime").SetValue(waiting ? GameUtils.GetTimeString(sec, min, hour) : string.Empty);
	}

	protected void setSubMissions(MissionBoardVO vo, string prefix)
	{
		for (int i = 0; i < MAX_SUB_MISSION; i++)
		{
			bool has = vo != null && i < vo.m_missions.Length;
			// Widget names are built from the prefix, so the mainline rows are txtSub0 to txtSub2
			// and the urgency rows are txtUrgencySub0 to txtUrgencySub2.
			m_ui.GetWidget("txt" + prefix + "Sub" + i).SetValue(has ? m_pxMission.GetSubMissionName(vo, i) : string.Empty);
			m_ui.GetWidget("txt" + prefix + "Progress" + i).SetValue(has ? m_pxMission.GetSubMissionProgress(vo, i) + "/" + m_pxMission.GetProgressMissionAim(vo, i) : string.Empty);
		}
	}

	protected void onFetch(string id)
	{
		AudioMgr.SharedInstance.PlayButtonClickSE();
		m_pxMission.FetchMissionReward(id);
		refreshUI();
	}

	protected void onStartUrgency()
	{
		AudioMgr.SharedInstance.PlayButtonClickSE();
		SendNotification("22-04");
		refreshUI();
	}

	protected void onReturn()
	{
		returnUI("11-67", true);
	}
}
