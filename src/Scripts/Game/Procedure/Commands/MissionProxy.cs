/*
 * Keeps the mainline and urgency mission definitions, looked up by id in one dictionary, and
 * drives the saved MissionStatusVO: the current mainline mission, the current or scheduled urgency
 * mission, and one progress list for each. SetMissionData has to run before LoadSaveData, which
 * reads m_mainlineData. Progress comes either from triggers added up in ProcessMissionTrigger or
 * from counts read off the doctor and sickroom proxies in RefreshMissionStatus. Both paths go
 * through SetSubMissionProgress, which caps the value at the aim and sends notifications as
 * sub-missions and then missions finish. FetchMissionReward moves mainline on along m_nextMission
 * or schedules the next urgency mission, and RefreshUrgencyMission expires or starts urgency
 * missions by game time.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;

/// <summary>
/// 任务: 主线任务(按 m_nextMission 顺序), 限时任务, 子任务进度, 领取奖励
/// </summary>
public class MissionProxy : Proxy
{
	public new const string NAME = "proxy_mission";
	// 限时任务结束后到下一个限时任务出现的时间(秒)
	protected const double URGENCY_MISSION_INTERVAL = 7200;

	protected List<MissionBoardVO> m_mainlineData;
	protected List<MissionBoardVO> m_urgencyData;
	/// <summary>
	/// Holds both lists; an id that appears twice keeps the entry added last, so an urgency mission
	/// would replace a mainline one with the same id.
	/// </summary>
	protected Dictionary<string, MissionBoardVO> m_missionDic;
	protected MissionStatusVO m_status;
	protected ProfileVO m_profileVO;

	// 任务引导上次提示的任务和子任务
	public string m_lastMission;
	public int m_lastSubMission;

	public MissionProxy() : base(NAME)
	{
		m_missionDic = new Dictionary<string, MissionBoardVO>();
	}

	public void SetMissionData(List<MissionBoardVO> mainline, List<MissionBoardVO> urgency)
	{
		m_mainlineData = mainline;
		m_urgencyData = urgency;
		// Cleared first so that reloading the data drops ids that are no longer in either list.
		m_missionDic.Clear();
		foreach (MissionBoardVO vo in mainline)
			m_missionDic[vo.m_id] = vo;
		foreach (MissionBoardVO vo in urgency)
			m_missionDic[vo.m_id] = vo;
	}

	public void LoadSaveData(AllSaveData saveData)
	{
		m_status = saveData.m_missionStatus;
		m_profileVO = saveData.m_profileVO;
		// 新游戏从第一个主线任务开始
		if (string.IsNullOrEmpty(m_status.m_curMainlineMission) && m_status.m_finishedMainlineMission.Count == 0 && m_mainlineData.Count > 0)
		{
			// The finished-list check keeps a save whose mainline chain is complete, with its
			// current id left empty after the last m_nextMission, from starting over at the first
			// mission.
			m_status.m_curMainlineMission = m_mainlineData[0].m_id;
			resetStatus(m_status.m_mainlineMissionStatus, m_mainlineData[0]);
		}
	}

	/// <summary>
	/// These read m_status directly, so they only work after LoadSaveData.
	/// </summary>
	public string CUR_MAINLINE_MISSION { get { return m_status.m_curMainlineMission; } }
	public string CUR_URGENCY_MISSION { get { return m_status.m_curUrgencyMission; } }
	public string NEXT_URGENCY_MISSION { get { return m_status.m_nextUrgencyMissionId; } }

	public string CUR_ONLY_MISSION
	{
		get { return m_status.m_onlyMisson; }
		set { m_status.m_onlyMisson = value; }
	}

	public int FOUND_MISSION_ENTRY_TIMES
	{
		get { return m_status.m_foundMissionEntryTimes; }
		set { m_status.m_foundMissionEntryTimes = value; }
	}

	public MissionBoardVO GetMissionById(string id)
	{
		MissionBoardVO vo;
		// An empty id, such as no current urgency mission, returns null rather than being looked
		// up.
		if (string.IsNullOrEmpty(id) || !m_missionDic.TryGetValue(id, out vo))
			return null;
		return vo;
	}

	// ------------ 主线任务 ------------
	public bool isMainlineMissionFinish(string id)
	{
		return m_status.m_finishedMainlineMission.Contains(id);
	}

	public void setMainlineMissionFinish(string id)
	{
		if (!m_status.m_finishedMainlineMission.Contains(id))
			m_status.m_finishedMainlineMission.Add(id);
	}

	public void SetNewMainlineMission(string id)
	{
		m_status.m_curMainlineMission = id;
		// Cleared before the lookup, so an empty or unknown id at the end of the chain leaves no
		// stale progress behind.
		m_status.m_mainlineMissionStatus.Clear();
		MissionBoardVO vo = GetMissionById(id);
		if (vo == null)
			return;     // 主线已全部完成
		resetStatus(m_status.m_mainlineMissionStatus, vo);
		SendNotification("22-05", id);
		// Status-type sub-missions that the player already meets, such as doctors hired earlier,
		// count at once for the new mission.
		RefreshMissionStatus();
	}

	// 领取已完成任务的奖励, 主线接着下一个任务, 限时任务等待下一个
	public void FetchMissionReward(string id)
	{
		MissionBoardVO vo = GetMissionById(id);
		bool mainline = id == m_status.m_curMainlineMission;
		// Only the current mainline or current urgency mission pays out, and only when every
		// sub-mission is finished; otherwise nothing changes and no reward is sent.
		if (vo == null || !IsMissionFinish(id) || (!mainline && id != m_status.m_curUrgencyMission))
			return;
		if (mainline)
		{
			setMainlineMissionFinish(id);
			SetNewMainlineMission(vo.m_nextMission);
		}
		else
		{
			// This clears the current urgency mission and picks a random next one, which may be
			// the same, due URGENCY_MISSION_INTERVAL seconds later.
			scheduleNextUrgencyMission();
		}
		SendNotification("07-02", vo.m_rewards);
	}

	// ------------ 子任务 ------------
	public bool IsMissionFinish(string id)
	{
		MissionBoardVO vo = GetMissionById(id);
		if (vo == null)
			return false;
		// A mission that exists but has no sub-missions counts as finished.
		for (int i = 0; i < vo.m_missions.Length; i++)
		{
			if (!IsSubMissionFinish(vo, i))
				return false;
		}
		return true;
	}

	// 不存在的子任务(下标超出)视为已完成
	public bool IsSubMissionFinish(MissionBoardVO vo, int index)
	{
		if (vo == null)
			return false;
		// Once a mainline id is in the finished list, every index reports finished whatever the
		// progress list holds, because that list now belongs to the next mission.
		if (index >= vo.m_missions.Length || isMainlineMissionFinish(vo.m_id))
			return true;
		return GetSubMissionProgress(vo, index) >= GetProgressMissionAim(vo, index);
	}

	public bool IsBoolSubMission(MissionBoardVO vo, int index)
	{
		// An aim of 1 or less makes a yes/no sub-mission.
		return GetProgressMissionAim(vo, index) <= 1;
	}

	public int GetProgressMissionAim(MissionBoardVO vo, int index)
	{
		// A parameter of 0 or below is treated as an aim of 1.
		return Math.Max(1, vo.m_missionParams[index]);
	}

	public int GetSubMissionProgress(MissionBoardVO vo, int index)
	{
		// Only the current mainline and urgency missions have a progress list; any other mission
		// reads 0.
		List<SubMissionStatusVO> list = getStatusList(vo);
		if (list == null || index >= list.Count)
			return 0;
		return list[index].m_progress;
	}

	public void SetSubMissionProgress(MissionBoardVO vo, int index, int progress)
	{
		List<SubMissionStatusVO> list = getStatusList(vo);
		// Finished sub-missions are frozen, so no further writes or repeated notifications happen.
		if (list == null || index >= list.Count || IsSubMissionFinish(vo, index))
			return;
		// Capped at the aim: with an aim of 5, progress 3 plus a trigger of 4 stores 5.
		list[index].m_progress = Math.Min(progress, GetProgressMissionAim(vo, index));
		if (!IsSubMissionFinish(vo, index))
			return;
		// 22-02 carries the mission and the index as its type text; 22-03 follows only if this
		// sub-mission was the last one left.
		SendNotification("22-02", vo, index.ToString());
		if (IsMissionFinish(vo.m_id))
			SendNotification("22-03", vo.m_id);
	}

	public string GetSubMissionName(MissionBoardVO vo, int index)
	{
		// The localization key is built from the type value and formatted with the mission
		// parameter.
		return string.Format(Localization.Get("mission_type_" + vo.m_missions[index].m_value), vo.m_missionParams[index]);
	}

	// 22-01 任务触发: 同类型的子任务累加进度
	public void ProcessMissionTrigger(MissionTriggerVO trigger)
	{
		foreach (MissionBoardVO vo in currentMissions())
		{
			for (int i = 0; i < vo.m_missions.Length; i++)
			{
				if (vo.m_missions[i].m_value == trigger.m_type)
					SetSubMissionProgress(vo, i, GetSubMissionProgress(vo, i) + Math.Max(1, trigger.m_intParam));
			}
		}
	}

	// 医生、病房等状态变化后, 状态类子任务按当前数据刷新进度
	public void RefreshMissionStatus()
	{
		foreach (MissionBoardVO vo in currentMissions())
		{
			for (int i = 0; i < vo.m_missions.Length; i++)
			{
				// Types that only count triggers return -1, which never exceeds progress, so only
				// the status types change here.
				int value = getStatusValue(vo.m_missions[i].m_value);
				// Progress only rises here, so a drop in the count, such as fewer hired doctors,
				// does not lower it.
				if (value > GetSubMissionProgress(vo, i))
					SetSubMissionProgress(vo, i, value);
			}
		}
	}

	public bool IsInHireHintMode()
	{
		// True while any current mission has an unfinished FIRST_DOCTOR sub-mission.
		return hasUnfinishedMissionOfType(GameEnums.MissionType.FIRST_DOCTOR);
	}

	// 当前任务里有未完成的该类型子任务
	public bool hasUnfinishedMissionOfType(int type)
	{
		foreach (MissionBoardVO vo in currentMissions())
		{
			for (int i = 0; i < vo.m_missions.Length; i++)
			{
				if (vo.m_missions[i].m_value == type && !IsSubMissionFinish(vo, i))
					return true;
			}
		}
		return false;
	}

	// ------------ 限时任务 ------------
	public void UnlockUrgencyMission()
	{
		// Urgency missions only appear once this count is above zero.
		m_status.m_unlockedMissionCount++;
		RefreshUrgencyMission();
	}

	public void RefreshUrgencyMission()
	{
		if (m_status.m_unlockedMissionCount <= 0 || m_urgencyData.Count == 0)
			return;
		MissionBoardVO cur = GetMissionById(m_status.m_curUrgencyMission);
		if (cur != null)
		{
			// 超时未完成: 任务作废
			if (cur.m_timeLimit > 0 && !IsMissionFinish(cur.m_id)
				&& m_profileVO.m_time >= m_status.m_curUrgencyMissionStartTime + cur.m_timeLimit)
			{
				// An unfinished timed mission expires once game time reaches start plus limit;
				// with a start of 1000 and a limit of 600, it is dropped at 1600 and the next is
				// due at 8800. A finished mission waits for its reward.
				scheduleNextUrgencyMission();
				SendNotification("10-21");
			}
		}
		else if (string.IsNullOrEmpty(m_status.m_nextUrgencyMissionId))
		{
			// Nothing current and nothing scheduled, as at the first unlock: schedule one without
			// starting it.
			scheduleNextUrgencyMission();
		}
		else if (m_profileVO.m_time >= m_status.m_nextUrgencyMissionTime)
		{
			StartNextUrgencyMission();
			SendNotification("10-21");
		}
	}

	public long GetNextUrgencyMissionRestTime()
	{
		// Rounded up, then clamped, so 12.3 seconds left shows 13 and a past time shows 0.
		return (long)Math.Max(0, Math.Ceiling(m_status.m_nextUrgencyMissionTime - m_profileVO.m_time));
	}

	public void StartNextUrgencyMission()
	{
		if (string.IsNullOrEmpty(m_status.m_nextUrgencyMissionId))
			scheduleNextUrgencyMission();
		StartUrgencyMission(m_status.m_nextUrgencyMissionId);
	}

	public void StartUrgencyMission(string id)
	{
		m_status.m_curUrgencyMission = id;
		// The start time anchors the time limit, and clearing the next id lets
		// RefreshUrgencyMission see a running mission.
		m_status.m_curUrgencyMissionStartTime = m_profileVO.m_time;
		m_status.m_nextUrgencyMissionId = null;
		resetStatus(m_status.m_urgencyMissionStatus, GetMissionById(id));
		SendNotification("22-05", id);
		RefreshMissionStatus();
	}

	// ------------ 内部 ------------
	protected void scheduleNextUrgencyMission()
	{
		m_status.m_curUrgencyMission = null;
		m_status.m_urgencyMissionStatus.Clear();
		// Random.Range with ints excludes its maximum, so any index from 0 to Count-1 can come up.
		m_status.m_nextUrgencyMissionId = m_urgencyData[UnityEngine.Random.Range(0, m_urgencyData.Count)].m_id;
		m_status.m_nextUrgencyMissionTime = m_profileVO.m_time + URGENCY_MISSION_INTERVAL;
	}

	protected void resetStatus(List<SubMissionStatusVO> list, MissionBoardVO vo)
	{
		list.Clear();
		// One fresh entry per sub-mission, so list indexes match m_missions indexes.
		for (int i = 0; i < vo.m_missions.Length; i++)
			list.Add(new SubMissionStatusVO());
	}

	protected List<SubMissionStatusVO> getStatusList(MissionBoardVO vo)
	{
		if (vo.m_id == m_status.m_curMainlineMission)
			return m_status.m_mainlineMissionStatus;
		if (vo.m_id == m_status.m_curUrgencyMission)
			return m_status.m_urgencyMissionStatus;
		return null;
	}

	protected List<MissionBoardVO> currentMissions()
	{
		// A new list on each call, mainline first, then urgency.
		List<MissionBoardVO> list = new List<MissionBoardVO>();
		MissionBoardVO vo = GetMissionById(m_status.m_curMainlineMission);
		if (vo != null)
			list.Add(vo);
		vo = GetMissionById(m_status.m_curUrgencyMission);
		if (vo != null)
			list.Add(vo);
		return list;
	}

	// 状态类子任务的当前值 (第一个医生: 已雇用医生数; 建病房: 已建病房数), 其它类型只由 22-01 累计, 返回 -1
	protected int getStatusValue(int type)
	{
		if (type == GameEnums.MissionType.FIRST_DOCTOR)
			return (Facade.RetrieveProxy("proxy_doctor") as DoctorProxy).HIRED_DOCTORS.Count;
		if (type == GameEnums.MissionType.BUILD_SICKROOM)
			return (Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy).SICKROOM_STATUS_LIST.FindAll(s => s.m_status >= SickroomStatusVO.CONSTRUCTING).Count;
		return -1;
	}
}
