/*
 * Holds hire-type definitions and the recruit state saved in AllSaveData, and decides which hire
 * types and doctors are still locked. SetHireTypeData must run before LoadSaveData, because
 * loading builds m_lockingDoctors from the configured m_lockDoctors minus the saved
 * m_unlockedDoctors. Recruit state is read and changed in place on the saved RecruitStatusVO.
 * Unlocks go both to the saved lists and to the in-memory sets used for lookups.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;

public class RecruitProxy : Proxy
{
	protected List<HireTypeVO> m_hireTypeList;
	protected RecruitStatusVO m_recruitStatusVO;
	protected Dictionary<string, HireTypeVO> m_hireTypeDic;
	protected HashSet<string> m_unlockedHireType;
	protected List<string> m_lockDoctors;
	protected List<string> m_unlockedDoctors;
	protected HashSet<string> m_lockingDoctors;
	protected Dictionary<string, string> m_dicDoctorSystemHire;
    public new const string NAME = "proxy_recruit";
    public RecruitProxy() : base("proxy_recruit")
	{
		
	}

	public void SetHireTypeData(List<HireTypeVO> hireTypeData, List<string> doctorLockedList)
	{
		m_hireTypeList = hireTypeData;
		m_hireTypeDic = new Dictionary<string, HireTypeVO>();
		foreach (HireTypeVO hireType in m_hireTypeList) {
			// Add throws if two hire types share an m_id.
			m_hireTypeDic.Add(hireType.m_id, hireType);
		}
		m_lockDoctors = doctorLockedList;
	}

	public void LoadSaveData(AllSaveData saveData)
	{
		if (saveData.m_recruitStatus == null) {
			saveData.m_recruitStatus = new RecruitStatusVO();
		}
		m_recruitStatusVO = saveData.m_recruitStatus;
		m_unlockedHireType = new HashSet<string>();
		foreach (string unlockedHireType in m_recruitStatusVO.m_unlockedRecruitType) {
			m_unlockedHireType.Add(unlockedHireType);
		}
		m_unlockedDoctors = saveData.m_unlockedDoctors;
		m_lockingDoctors = new HashSet<string>();
		// Locking set is the configured locked ids minus the saved unlocked ids; [A, B, C] locked
		// with [B] unlocked leaves A and C.
		foreach (string lockedDoctor in m_lockDoctors) {
			m_lockingDoctors.Add(lockedDoctor);
		}
		foreach (string unlockedDoctor in m_unlockedDoctors) {
			m_lockingDoctors.Remove(unlockedDoctor);
		}

		m_dicDoctorSystemHire = new Dictionary<string , string> ();
		// Fixed doctor-id to hire-id mapping read by GetDoctorSystemHireID.
		m_dicDoctorSystemHire.Add ("DoctorTuiTu1_0_0", "ew_107");
		m_dicDoctorSystemHire.Add ("DoctorTuiTu1_0_1", "ew_101");
		m_dicDoctorSystemHire.Add ("DoctorTuiTu1_0_2", "ew_107");
		m_dicDoctorSystemHire.Add ("DoctorTuiTu1_0_3", "ew_101");
	}

	public RecruitStatusVO RECRUIT_STATUS {
		get {
			return m_recruitStatusVO;
		}
	}

	public bool UseRecruitTicket {
		get {
			return m_recruitStatusVO.m_useRecruitTicket;
		}
		set {
			m_recruitStatusVO.m_useRecruitTicket = value;
		}
	}

	public List<DoctorVO> APPLICANT 
	{
		get {
			return m_recruitStatusVO.m_applicant;
		}
	}

	public bool InRecruit()
	{
		ProfileProxy pp = Facade.RetrieveProxy ("proxy_profile") as ProfileProxy;
		// In recruit while profile time is at most start + 1800; a start of 1000 stays in recruit
		// through time 2800.
		return pp.PROFILE_VO.m_time <= m_recruitStatusVO.m_recruitStartTime + 1800;
	} 

	public bool IsFirstTimeRecruit()
	{
		// Reads then clears the saved flag, so only the first call after it is set returns true.
		bool first = m_recruitStatusVO.m_firstTimeHire;
		m_recruitStatusVO.m_firstTimeHire = false;
		return first;
	}

	public HireTypeVO GetHireTypeVoById(string id)
	{
		// Throws KeyNotFoundException for an id not given to SetHireTypeData.
		return m_hireTypeDic[id];
	}

	public bool IsLockedRecruit(string id)
	{
		if (m_unlockedHireType.Contains(id))
		{
			return false;
		}
		HireTypeVO hireVo = GetHireTypeVoById(id);
		// Value 0 never locks. Values 2 to 7 open Monday to Saturday and 8 opens Sunday, by local
		// DateTime.Now; any other value stays locked. Example: 3 is open on Tuesday only.
		if (hireVo.m_unlockFunction.m_value == 0)
		{
			return false;
		}
		DateTime currTimeData = DateTime.Now;
		if (hireVo.m_unlockFunction.m_value == 8)
		{
			return currTimeData.DayOfWeek != DayOfWeek.Sunday;
		}
		else if (hireVo.m_unlockFunction.m_value == 2)
		{
			return currTimeData.DayOfWeek != DayOfWeek.Monday;
		}
		else if (hireVo.m_unlockFunction.m_value == 3)
		{
			return currTimeData.DayOfWeek != DayOfWeek.Tuesday;
		}
		else if (hireVo.m_unlockFunction.m_value == 4)
		{
			return currTimeData.DayOfWeek != DayOfWeek.Wednesday;
		}
		else if (hireVo.m_unlockFunction.m_value == 5)
		{
			return currTimeData.DayOfWeek != DayOfWeek.Thursday;
		}
		else if (hireVo.m_unlockFunction.m_value == 6)
		{
			return currTimeData.DayOfWeek != DayOfWeek.Friday;
		}
		else if (hireVo.m_unlockFunction.m_value == 7)
		{
			return currTimeData.DayOfWeek != DayOfWeek.Saturday;
		}

		return true;
	}

    public bool UnlockHireType(string hireTypeId)
	{
		// Only known ids unlock; repeating a call appends the id to the saved list again while the
		// set keeps one copy.
		if (m_hireTypeDic.ContainsKey(hireTypeId))
		{
			m_recruitStatusVO.m_unlockedRecruitType.Add(hireTypeId);
			m_unlockedHireType.Add(hireTypeId);
			return true;
		}
		return false;
	}

	public List<HireTypeVO> RECRUIT_TYPE {
		get {
			return m_hireTypeList;
		}
	}

	public void StartRecruit(string recruitType, double time, List<DoctorVO> applicant)
	{
		m_recruitStatusVO.m_curRecruitId = recruitType;
		m_recruitStatusVO.m_recruitStartTime = time;
		// Replaces the saved applicant list by reference.
		m_recruitStatusVO.m_applicant = applicant;
	}

	public HashSet<string> LockingDoctors
	{
		get {
			return m_lockingDoctors;
		}
	}

	public string UnlockDoctor(int unlockDoctorIndex)
	{
		// 1-based index: 1 maps to m_lockDoctors[0]; 0 or a value past the count throws
		// ArgumentOutOfRangeException.
		string doctorId = m_lockDoctors [unlockDoctorIndex - 1];
		if (!m_unlockedDoctors.Contains (doctorId)) {
			m_unlockedDoctors.Add (doctorId);
		}
		if (m_lockingDoctors.Contains (doctorId)) {
			m_lockingDoctors.Remove (doctorId);
		}
		return doctorId;
	}

	public bool IsDoctorLocked(DoctorVO drVO)
	{
		return m_lockingDoctors.Contains (drVO.m_uniqueID);
	}

	public string GetDoctorSystemHireID(DoctorVO drVO) {
		// A null doctor or an id outside the fixed mapping gives null.
		if (drVO == null)
			return null;
		if (m_dicDoctorSystemHire.ContainsKey (drVO.m_uniqueID)) {
			return m_dicDoctorSystemHire [drVO.m_uniqueID];
		}
		return null;
	}
}
