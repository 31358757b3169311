/*
 * Keeps the sickroom definitions and the saved status of each room, and moves rooms through their
 * constructing, working, harvest and upgrading states as time passes. SetSickroomData and
 * LoadSaveData must both run before the queries, which read the dictionaries these two build.
 * GetSickroomStatusById creates missing status records and adds them to the list that came from
 * the save data. UpdateTime passes the remaining time to processConstructing, processWorking or
 * processUpgrading until none is left, then notifies. Income and therapy-time formulas mix room
 * values with the assigned doctor's stats.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class SickroomProxy : Proxy {

	protected ProfileVO m_profileVO;

	protected List<SickroomVO> m_sickroomList;
	protected List<SickroomStatusVO> m_sickroomStatusList;

	protected Dictionary<string, SickroomVO> m_sickrooms;
	protected Dictionary<string, SickroomStatusVO> m_sickroomStatusDic;
	protected Dictionary<string, SickroomVO> m_sickToSickroomDic;

	// ------------ System API ------------
	public new const string NAME = "proxy_sickroom";
	public SickroomProxy()
		: base("proxy_sickroom") {	}

	// --------- Public API ---------
	public void SetSickroomData( List<SickroomVO> sickrooms)
	{
		// Rooms whose m_unlockFunction.m_value is 3 are dropped unless the channel allows watch
		// sickrooms. Rooms with an empty id stay in the list but are left out of both
		// dictionaries. Dictionary.Add throws on a duplicate id or a duplicate m_sickName.
		m_sickroomList = new List<SickroomVO>();
		var enableWatch = GameChannelMgr.SharedInstance.AllowWatchSickroom;
		for (int i = 0; i < sickrooms.Count; i++){
			if (!enableWatch && sickrooms[i].m_unlockFunction.m_value == 3)
				continue;
			m_sickroomList.Add(sickrooms[i]);
        }
		m_sickrooms = new Dictionary<string, SickroomVO>();
		m_sickToSickroomDic = new Dictionary<string, SickroomVO>();
		for (int i = 0; i < m_sickroomList.Count; i++){
			var sickroom = m_sickroomList[i];

			if ( string.IsNullOrEmpty(sickroom.m_id)){
				continue;
			}

			m_sickrooms.Add(sickroom.m_id, sickroom);
			m_sickToSickroomDic.Add(sickroom.m_sickName, sickroom);
        }
    }

	// ------------ Base API --------------
	public void LoadSaveData(AllSaveData saveData) {
		// A missing status list is replaced with an empty one that is written back into saveData.
		// Statuses added later by GetSickroomStatusById therefore land in the save data too.
		if (saveData.m_sickroomStatus == null) saveData.m_sickroomStatus = new List<SickroomStatusVO>();
		m_sickroomStatusList = saveData.m_sickroomStatus;
		m_sickroomStatusDic = new Dictionary<string, SickroomStatusVO>();
		m_profileVO = saveData.m_profileVO;
		foreach( var sickroomStatus in saveData.m_sickroomStatus){
			var key = sickroomStatus.m_id;
			// When ids repeat, the first record wins the dictionary slot. The later ones stay in
			// m_sickroomStatusList but are only logged.
			if (m_sickroomStatusDic.ContainsKey(key)){
				Debug.LogWarning("The key already exist: "+key);
				continue;
			}
			m_sickroomStatusDic.Add(key, sickroomStatus);
		}
    }

	// --------- Public API ---------

	public List<SickroomVO> SICKROOM_LIST {
		get{ return m_sickroomList;}
	}
	/// <summary>
	/// Adds up m_satisfaction over every listed room whose status is not DONT_UNLOCK. Reading a
	/// room's status may create a default record for it.
	/// </summary>
	public int ALL_SATISFACTION {
		get {
			int sat = 0;
			foreach (var sickroom in m_sickroomList) {
				var status = GetSickroomStatusById(sickroom.m_id);
				if (status.m_status == SickroomStatusVO.DONT_UNLOCK)
					continue;
				sat += status.m_satisfaction;
			}
			return sat;
		}
	}
	public List<string> UNLOCKED_SICKROOMS {
		get {
			var unlockSickrooms = new List<string>();
			for (int i = 0; i < m_sickroomList.Count; i++) {
				var sickroom = m_sickroomList[i];
				// This also leaves out rooms with m_unlockFunction.m_value 3 even when they are
				// unlocked. Those rooms reach the list only when the channel allows them.
				if (GetSickroomStatusById(sickroom.m_id).m_status != SickroomStatusVO.DONT_UNLOCK && sickroom.m_unlockFunction.m_value != 3)
					unlockSickrooms.Add(sickroom.m_id);
			}
			return unlockSickrooms;
		}
	}
	/// <summary>
	/// Counts unlocked rooms whose status is HARVEST. processWorking uses this to decide whether to
	/// broadcast a new harvest.
	/// </summary>
	protected int HARVEST_SICKROOM_COUNT {
		get {
			int count = 0;
			UNLOCKED_SICKROOMS.ForEach(delegate (string sickroom) 
			{
				if (GetSickroomStatusById(sickroom).m_status == SickroomStatusVO.HARVEST) 
					count ++;
			});
			return count;
		}
	}

	public List<SickroomStatusVO> SICKROOM_STATUS_LIST {
		get { return m_sickroomStatusList; }
	}

	public SickroomVO GetSickroomById(string id) {
		SickroomVO sickroom = null;
		// Returns null for an unknown id instead of throwing, unlike GetSickroomBySickId below.
		if (m_sickrooms.TryGetValue(id, out sickroom)) {
			return sickroom;
		}
		return null;
	}
	public SickroomVO GetSickroomBySickId(string sickId) {
		// Throws KeyNotFoundException when no room is registered for that sick id.
		return m_sickToSickroomDic[sickId];
	}
	public SickroomStatusVO GetSickroomStatusById(string id) {
		// A missing id gets a new SickroomStatusVO added to both the dictionary and the saved
		// list. Every caller therefore gets a non-null record, and the record is stored in the
		// save data.
		SickroomStatusVO sickroomStatus = m_sickroomStatusDic.ContainsKey(id)? m_sickroomStatusDic[id] : null;
		if (sickroomStatus == null) {
			sickroomStatus = new SickroomStatusVO(id);
			m_sickroomStatusDic.Add(id, sickroomStatus);
			m_sickroomStatusList.Add(sickroomStatus);
		}
		return sickroomStatus;
	}
	public float GetSickroomProgress(string id) {
		var status = GetSickroomStatusById(id);
		var sickroom = GetSickroomById(id);

		switch (status.m_status){
			case SickroomStatusVO.WORKING:
				// Each case divides time spent by the phase's total time and passes the result
				// through KeepRange with bounds 0 and 1. For example, 30 out of 120 gives 0.25.
				// Without a doctor, GetTheoryWorkingTime returns 0.
				return GameUtils.KeepRange(status.m_processTime / GetTheoryWorkingTime(id), 0, 1);
			case SickroomStatusVO.CONSTRUCTING:
				return GameUtils.KeepRange(status.m_processTime / sickroom.m_buildingTime, 0, 1);
			case SickroomStatusVO.UPGRADING:
				return GameUtils.KeepRange(status.m_processTime / GetUpgradeTime(sickroom, status), 0, 1);
			default:
				return 0;
		}
	}
	public bool HasDoctor(string sickroomId) {
		var status = GetSickroomStatusById(sickroomId);
		return !string.IsNullOrEmpty(status.m_doctor);
	}
	public bool HasNewSickroom() {
		// Any exception, such as a missing or wrongly typed watch proxy, is swallowed and the
		// method returns false.
		try {
			var watchProxy = GameFacade.Instance.RetrieveProxy("proxy_watch") as WatchProxy;
			if (watchProxy.GetWatchNewBuild()) {
				return true;
			}
			foreach (var pair in m_sickroomStatusDic) {
				if (pair.Value.m_newUnlock)
					return true;
			}
		} catch (System.Exception) {
		}
		return false;
	}
	public void CleanNewSickroomFlag(string sickroomId) {
		GetSickroomStatusById(sickroomId).m_newUnlock = false;
		SendNotification("10-14");
	}
	public void ChangeSickroomStatus(string id, int status) {
		var ssv = GetSickroomStatusById(id);
		changeSickroomStatus(ssv, status);
		// processSickroomStatusChange runs even when the status value did not change, so the
		// notifications and the mission refresh always fire.
		processSickroomStatusChange(GetSickroomStatusById(id));
	}
	public void UpdateTime(string sickroomId, float timeInc) {
		var sickroom = GetSickroomById(sickroomId);
		var status = GetSickroomStatusById(sickroomId);
		var profileProxy = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
		var promotionProxy = Facade.RetrieveProxy("proxy_promotion") as PromotionProxy;
		var oriStatus = status.m_status;

		bool isSickroomStatusChanged = false;
		int harvestSickroomCount = 0;
		// restTime is the time still to be used. Each pass hands it to the handler for the current
		// status, and that handler returns what is left.
		var restTime = timeInc;
		var theoryWorkingTime = GetTheoryWorkingTime(sickroom.m_id);
		var totalFinishPatient = 0;
		var hasMisdiagnose = false;
		// The loop ends once a handler returns 0. UNHARVEST, UPGRADED and any other state fall to
		// default, which stops it.
		while (restTime > 0) {
			float time = restTime;
			switch (status.m_status){
				case SickroomStatusVO.CONSTRUCTING:
					restTime = processConstructing(sickroom, status, restTime);
					break;
				case SickroomStatusVO.WORKING:
					int finishPatient;
					bool outLastMisdiagnose;
					restTime = processWorking(sickroom, status, restTime, theoryWorkingTime, promotionProxy, out finishPatient, out outLastMisdiagnose);
					// The misdiagnosis flag is taken only from a pass that leaves between 0 and 1
					// time units. A pass that consumes all the time leaves the flag false.
					if (restTime <= 1f && restTime > 0) {
						hasMisdiagnose = outLastMisdiagnose;
					}
					totalFinishPatient += finishPatient;

					// Auto-harvest is checked against the negated leftover time. A successful
					// harvest moves the sick men into m_sickmanFinish and keeps the room WORKING.
					if (profileProxy.InAutoHarvestMode(-restTime) && status.m_unharvestSickman > 0)
						harvestSickroomCount += preHarvestSickroom(sickroomId);
					
					break;
				case SickroomStatusVO.UPGRADING:
					restTime = processUpgrading(sickroom, status, restTime);
					break;
				case SickroomStatusVO.HARVEST:

					// preHarvestSickroom switches the status back to WORKING, so the loop keeps
					// spending time. Without auto-harvest the room waits in HARVEST and the rest
					// of the time is dropped.
					if (profileProxy.InAutoHarvestMode(-restTime))
						harvestSickroomCount = preHarvestSickroom(sickroomId);
					else
						restTime = 0;
					break;
				default:
					restTime = 0;
					break;
			}
			// Once set, the flag stays set. A room that leaves its original status and later
			// returns to it still gets processSickroomStatusChange.
			if (status.m_status != oriStatus)
				isSickroomStatusChanged = true;
			// The amount passed is the time this pass actually consumed, time minus restTime.
			promotionProxy.RefreshSickAds(sickroom.m_sickName, time - restTime);
		}
		if (isSickroomStatusChanged) {
			processSickroomStatusChange(status);
		}
		if (harvestSickroomCount > 0) {
			SendNotification("06-05", harvestSickroomCount, sickroomId);
		}
		if (totalFinishPatient > 0) {
			SendNotification("06-22", hasMisdiagnose, sickroom.m_id);
			SendNotification("06-15", null, sickroom.m_id);
		}
	}
	/// <summary>
	/// Harvests right away no matter what the current status is. The result is sent with "06-05"
	/// even when it is 0.
	/// </summary>
	public void HarvestSickroom(string id) {
		var harvestPatient = preHarvestSickroom(id);
		processSickroomStatusChange(GetSickroomStatusById(id));
		SendNotification("06-05", harvestPatient, id);
	}
	public float GetPerPatientOriginalMaxTherapyTime(SickroomVO sv) {
		return sv.m_baseMaxTherapyTime;
	}
	/// <summary>
	/// The rate is 0 below 20% of max satisfaction and 4 above 90%; in between it rises linearly.
	/// For example, with max 100 and satisfaction 50 the rate is 4.4444 × 0.5 ≈ 2.22. At 90 it is
	/// about 4, so the curve has no jump.
	/// </summary>
	public float GetPerPatientGrowMaxTherapyTime(SickroomVO sv, SickroomStatusVO ssv) {
		var minSat = sv.m_maxSatisfaction * 0.2f;
		var maxSat = sv.m_maxSatisfaction * 0.9f;
		float rate = 0f;
		if (ssv.m_satisfaction < minSat) {
			rate = 0;
		} else if (ssv.m_satisfaction > maxSat) {
			rate = 4;
		} else {
			rate = 4.4444f * ((float)ssv.m_satisfaction / (float)sv.m_maxSatisfaction);
		}
		return sv.m_growMaxTherapyTime * rate;
	}

	/// <summary>
	/// Only a doctor skilled in this room's sickness lowers the time. The reduction is 3 at or
	/// above m_skillExpSpecialist, 2 at or above m_skillExpAdept and 1 below that. For example, a
	/// minimum of 10 with a specialist gives 7.
	/// </summary>
	public float GetPerPatientMinTherapyTimeWithDoctor(string sickroomId, string doctorId) {
		SickroomVO sickroom = GetSickroomById(sickroomId);
		var incomeBase = sickroom.m_minTherapyTime;
		if (!string.IsNullOrEmpty(doctorId)) {
			DoctorProxy doctorProxy = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
			DoctorVO doctor = doctorProxy.GetDoctorById(doctorId);
			if (doctor.m_skilledSick.Contains(sickroom.m_sickName)) {
				var exp = doctor.m_sickExp[sickroom.m_sickName];
				SickProxy sickProxy = Facade.RetrieveProxy("proxy_sick") as SickProxy;
				var sickTerm = sickProxy.GetSickById(sickroom.m_sickName).m_skillExpSpecialist;
				if (exp >= sickTerm) {
					incomeBase -= 3;
				} else {
					sickTerm = sickProxy.GetSickById(sickroom.m_sickName).m_skillExpAdept;
					if (exp >= sickTerm) {
						incomeBase -= 2;
					} else {
						incomeBase --;
					}
				}
			}
		}
		return incomeBase;
	}
	public float GetPerPatientMaxTherapyTime(string sickroomId) {
		SickroomVO sickroom = GetSickroomById(sickroomId);
		SickroomStatusVO status = GetSickroomStatusById(sickroomId);
		return getPerPatientMaxTherapyTime(sickroom, status);
	}
	public float GetPerPatientMinTherapyTime(string sickroomId) {
		SickroomStatusVO status = GetSickroomStatusById(sickroomId);
		return GetPerPatientMinTherapyTimeWithDoctor(sickroomId, status.m_doctor);
	}

	/// <summary>
	/// Only WORKING rooms with a doctor count. Each adds income per patient × throughput × (1 −
	/// misdiagnosis rate × profile factor), minus throughput × maintenance cost per patient.
	/// </summary>
	public float GetHospitalForecastIncome() {
		float income = 0;
		foreach (var sickroom in m_sickroomList) {
			var id = sickroom.m_id;
			var ssv = GetSickroomStatusById(id);

			if (ssv.m_status != SickroomStatusVO.WORKING)
				continue;
			if (string.IsNullOrEmpty(ssv.m_doctor))
				continue;

			// Throughput is 60 divided by the midpoint of the minimum and maximum therapy times.
			// For example, a midpoint of 12 gives 5. Then income 10, misdiagnosis 0.1 with factor
			// 1 and maintenance 2 give 10 × 5 × 0.9 − 5 × 2 = 35.
			float perMin = 60 / getAveragePerPatientTherapyTime(id);
			float res = (GetPerPatientIncome(id) * perMin * (1 - ssv.m_misdiagnosisRate * this.m_profileVO.m_misdiagnosisRateFactor) - perMin * ssv.m_perPatientMaintenanceCost);
			income += res;
		}
		return income;
	}
	public float GetTheoryWorkingTimeWithDoctor(string sickroomId, string doctorId) {
		var sickroom = GetSickroomById(sickroomId);
		var theoryWorkingTime = sickroom.m_workingTime;
		if (!string.IsNullOrEmpty(doctorId)) {
			var doctorProxy = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
			var doctor = doctorProxy.GetDoctorById(doctorId);
			// Strength adds a percentage of the base time. For example, a base of 100 with
			// strength 20 gives 120. With no doctor the result is 0.
			theoryWorkingTime = sickroom.m_workingTime + sickroom.m_workingTime * ((float)doctor.m_strength * 0.01f);
		} else 
			theoryWorkingTime = 0;
		return theoryWorkingTime;
	}
	public float GetTheoryWorkingTime(string sickroomId) {
		var status = GetSickroomStatusById(sickroomId);
		return GetTheoryWorkingTimeWithDoctor(sickroomId, status.m_doctor);
	}
	public float GetPerPatientIncomeWithDoctor(string sickroomId, string doctorId) {
		var sickroom = GetSickroomById(sickroomId);
		var income = sickroom.m_sickmanIncomeCoin;
		if (!string.IsNullOrEmpty(doctorId)) {
			var doctorProxy = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
			var doctor = doctorProxy.GetDoctorById(doctorId);
			doctor.CheckDoctorProperty();
			// Each point of m_popular adds 0.05 coin per patient; for example, 40 adds 2.
			// CheckDoctorProperty is called before the stat is read.
			income += doctor.m_popular * 0.05f;
		}
		return income;
	}
	public float GetPerPatientIncome(string sickroomId) {
		var status = GetSickroomStatusById(sickroomId);
		return GetPerPatientIncomeWithDoctor(sickroomId, status.m_doctor);
	}
	public float GetPerPatientButterWithDoctor(string sickroomId, string doctorId) {
		var sickroom = GetSickroomById(sickroomId);
		var income = sickroom.m_sickmanIncomeRP;
		if (!string.IsNullOrEmpty(doctorId)) {
			var doctorProxy = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
			var doctor = doctorProxy.GetDoctorById(doctorId);
			doctor.CheckDoctorProperty();
			// Each point of m_intellect adds 0.005 to the Butter earned per patient.
			income += doctor.m_intellect * 0.005F;
		}
		return income;
	}
	public float GetPerPatientButter(string sickroomId) {
		var status = GetSickroomStatusById(sickroomId);
		return GetPerPatientButterWithDoctor(sickroomId, status.m_doctor);
	}
	public Price GetLevelUpCost(string sickroomId) {
		var sickroom = GetSickroomById(sickroomId);
		var status = GetSickroomStatusById(sickroomId);
		var price = new Price(-1, CoinVO.Coin00);

		// Levels 0 to 3 map to m_upgradeCost1 through m_upgradeCost4. Any other level keeps the
		// value -1 in Coin00.
		if (status.m_level == 0)
			price._value = sickroom.m_upgradeCost1;
		else if (status.m_level == 1)
			price._value = sickroom.m_upgradeCost2;
		else if (status.m_level == 2)
			price._value = sickroom.m_upgradeCost3;
		else if (status.m_level == 3)
			price._value = sickroom.m_upgradeCost4;

		// Only the last upgrade, from level 3, is priced in Coin01.
		if (status.m_level == 3) {
			price._unit = CoinVO.Coin01;
		}

		return price;
	}
	public string GetSickroomWithDoctor(string doctorId) {
		string sickroomId = null;
		// Returns the first status whose m_doctor equals doctorId, or null if none matches. A null
		// doctorId matches the first status that has a null m_doctor.
		foreach (var ssv in m_sickroomStatusList) {
			if (ssv.m_doctor == doctorId) {
				sickroomId = ssv.m_id;
				break;
			}
		}
		return sickroomId;
	}
	public float GetUpgradeTime(SickroomVO sickroom, SickroomStatusVO status) {
		var time = 0f;
		// Uses the current level before it is raised, so processUpgrading reads the time for the
		// step in progress. Levels outside 0 to 3 give 0.
		if (status.m_level == 0)
			time = sickroom.m_upgradeTime1;
		else if (status.m_level == 1)
			time = sickroom.m_upgradeTime2;
		else if (status.m_level == 2)
			time = sickroom.m_upgradeTime3;
		else if (status.m_level == 3)
			time = sickroom.m_upgradeTime4;
		return time;
	}
	public void RefreshSickroomStar(string sickroomId) {
		var status = GetSickroomStatusById(sickroomId);
		// The star count only goes up. It is left alone once it reaches 3, and "10-23" is sent
		// only when it rises.
		if (status.m_star == 3)
			return;
		int star = GetSickroomStar(sickroomId);
		if (status.m_star < star) {
			status.m_star = star;
			SendNotification("10-23", null, sickroomId);
		}
	}
	public int GetSickroomStar(string sickroomId) {
		int star = 0;
		if (IsMissionDone(sickroomId, SickroomMissionVO.TYPE_A))
			star ++;
		if (IsMissionDone(sickroomId, SickroomMissionVO.TYPE_B))
			star ++;
		if (IsMissionDone(sickroomId, SickroomMissionVO.TYPE_C))
			star ++;
		return star;
	}
	/// <summary>
	/// Returns false for an unknown room. Otherwise it reads the mission in the given slot and
	/// checks the status field that matches its m_missionType.
	/// </summary>
	public bool IsMissionDone(string sickroomId, int missionType) {
		var sickroom = GetSickroomById(sickroomId);
		if (sickroom == null) {
			return false;
		}
		var ssv = GetSickroomStatusById(sickroom.m_id);
		SickroomMissionVO mission = null;
		if (missionType == SickroomMissionVO.TYPE_A)
			mission = sickroom.m_missionA;
		else if (missionType == SickroomMissionVO.TYPE_B)
			mission = sickroom.m_missionB;
		else if (missionType == SickroomMissionVO.TYPE_C)
			mission = sickroom.m_missionC;

		switch (mission.m_missionType) {
		case SickroomMissionVO.REQUEST_VIP_DONATION:
			return ssv.m_foundVIP;
		case SickroomMissionVO.SET_DOCTOR:
			return !string.IsNullOrEmpty(ssv.m_doctor);
		// Returns false if the doctor proxy is not registered or the doctor is not skilled in this
		// room's sickness.
		case SickroomMissionVO.SET_GOOD_AT_DOCTOR:
			if (!string.IsNullOrEmpty(ssv.m_doctor)) {
				if (!Facade.HasProxy("proxy_doctor"))
					return false;
				var doctorProxy = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
				var doctor = doctorProxy.GetDoctorById(ssv.m_doctor);

				if (doctor.m_skilledSick != null && doctor.m_skilledSick.Contains(sickroom.m_sickName))
					return true;
			}
			break;
		case SickroomMissionVO.CURE_X_SICKMEN:
			return ssv.m_sickmanFinish >= mission.m_value;
		case SickroomMissionVO.UPGRADE_TO_SPOT_X:
			// Levels start at 0, so level 2 meets a mission value of 3.
			return ssv.m_level + 1 >= mission.m_value;
		}
		return false;
	}

	/// <summary>
	/// Each unlocked room adds 2 and a found VIP adds 1 more, out of a fixed 198. For example, 3
	/// unlocked rooms and one VIP give 7/198.
	/// </summary>
	public float GetCollectPercent() {
		var total = 198f;
		var collected = 0f;
		foreach (var sickroom in UNLOCKED_SICKROOMS) {
			collected += 2;
			if (GetSickroomStatusById(sickroom).m_foundVIP)
				collected ++;
		}
		return collected / total;
	}

	// -----------------------------------------------
	protected void changeSickroomStatus(SickroomStatusVO ssv, int status) {
		// Progress time resets only on a real change, so setting the same status again keeps
		// m_processTime. Entering WORKING clears m_unharvestSickman. Entering UNLOCK records the
		// profile time and raises the new-unlock flag.
		if (ssv.m_status != status) {
			ssv.m_processTime = 0;
		}

		ssv.m_status = status;

		if (ssv.m_status == SickroomStatusVO.WORKING) {
			ssv.m_unharvestSickman = 0;
		} else if (ssv.m_status == SickroomStatusVO.UNLOCK) {
			ssv.m_unlockTime = m_profileVO.m_time;
			ssv.m_newUnlock = true;
         }
	}
	protected void processSickroomStatusChange (SickroomStatusVO ssv) {
		// Sends "10-14" for UNLOCK and refreshes stars for UPGRADED. It always sends "10-03" and
		// asks the mission proxy to refresh.
		if (ssv.m_status == SickroomStatusVO.UNLOCK) {
			SendNotification("10-14");
		} else if (ssv.m_status == SickroomStatusVO.UPGRADED) {
			RefreshSickroomStar(ssv.m_id);
		}
		SendNotification("10-03", null, ssv.m_id);

		var proxyMission = Facade.RetrieveProxy ("proxy_mission") as MissionProxy;
		proxyMission.RefreshMissionStatus();
	}

	/// <summary>
	/// Moves waiting sick men into m_sickmanFinish and returns how many there were. A room that was
	/// not WORKING also drops its current patient timers, while a WORKING room keeps the patient in
	/// progress.
	/// </summary>
	protected int preHarvestSickroom(string id) {
		var status = GetSickroomStatusById(id);
		var unharvestSick = status.m_unharvestSickman;
		if (status.m_status == SickroomStatusVO.HARVEST) {
			status.m_processTime = 0;
		}
		if (status.m_status != SickroomStatusVO.WORKING) {
			status.m_patientNeedTime = 0;
			status.m_patientProcessTime = 0;
		}
         
		status.m_sickmanFinish += status.m_unharvestSickman;
		status.m_unharvestSickman = 0;
		changeSickroomStatus(status, SickroomStatusVO.WORKING);
		return unharvestSick;
	}
	/// <summary>
	/// Base maximum minus the satisfaction-driven reduction from GetPerPatientGrowMaxTherapyTime.
	/// </summary>
	protected float getPerPatientMaxTherapyTime(SickroomVO sv, SickroomStatusVO ssv) {
		return GetPerPatientOriginalMaxTherapyTime(sv) - GetPerPatientGrowMaxTherapyTime(sv, ssv);
	}

	protected float getPerPatientTherapyTime(SickroomVO sickroom, SickroomStatusVO status) {
		float minTime = GetPerPatientMinTherapyTimeWithDoctor(sickroom.m_id, status.m_doctor);
		float maxTime = getPerPatientMaxTherapyTime(sickroom, status);
		// Random.value lies between 0 and 1, so the time falls uniformly between the
		// doctor-adjusted minimum and the maximum.
		return minTime + (maxTime - minTime) * Random.value;
	}
	protected float getAveragePerPatientTherapyTime(string sickroomId) {
		return (GetPerPatientMaxTherapyTime(sickroomId) + GetPerPatientMinTherapyTime(sickroomId)) * 0.5f;
	}
	/// <summary>
	/// Finishes at most one patient per call and returns the time left, so UpdateTime loops until
	/// the time is spent. With no doctor it consumes everything and finishes no one.
	/// </summary>
	protected float processWorking(SickroomVO sickroom, SickroomStatusVO status, float time, float theoryWorkingTime, PromotionProxy pxPromotion, 
		out int finishPatient, out bool outLastMisdiagnose) {
		outLastMisdiagnose = false;
		if (string.IsNullOrEmpty(status.m_doctor)) {
			finishPatient = 0;
			return 0;
		}

		float restTime = time;
		// Once accumulated work time reaches theory time minus the base minimum therapy time, the
		// room switches to HARVEST.
		var optimalWorkingTime = theoryWorkingTime - sickroom.m_minTherapyTime;
		var finishSick = 0;
		bool tmpIsMisDiagnose = false;
		float coinIncome = 0f, butterIncome = 0f;
		int misdiagnoseCount = 0;
		// m_patientNeedTime is 0 when no patient is in progress. The else branch only draws a new
		// therapy time and returns all of the time, so the next pass starts treating that patient.
		if (status.m_patientNeedTime > 0) {
			var workingTime = status.m_patientNeedTime - status.m_patientProcessTime;
			if (workingTime > restTime) {
				status.m_patientProcessTime += restTime;
				status.m_processTime += restTime;
				restTime = 0;
			} else {
				status.m_processTime += workingTime;
				status.m_patientProcessTime = 0;
				status.m_patientNeedTime = getPerPatientTherapyTime(sickroom, status);
				finishSick ++;

				// A misdiagnosed patient still costs maintenance and satisfaction but adds no sick
				// man and no income.
				tmpIsMisDiagnose = Random.value < status.m_misdiagnosisRate * this.m_profileVO.m_misdiagnosisRateFactor;
				if (tmpIsMisDiagnose) {
					misdiagnoseCount ++;
				} else {
					status.m_unharvestSickman ++;
					tmpIsMisDiagnose = false;
				}
				// Satisfaction drops by 1 per patient but never goes below m_minSatisfaction.
				if (status.m_satisfaction > status.m_minSatisfaction) {
					status.m_satisfaction --;
				}
				status.m_maintenanceCost += status.m_perPatientMaintenanceCost;
				
				if (!tmpIsMisDiagnose) {
					coinIncome = GetPerPatientIncome(sickroom.m_id) * pxPromotion.GetBuffRate(sickroom.m_sickName);
					butterIncome = GetPerPatientButter(sickroom.m_id);
					status.m_unharvestCoin += coinIncome;
					status.m_unharvestButter += butterIncome;
				}
				
				restTime -= workingTime;

				if (status.m_processTime >= optimalWorkingTime) {
					// The broadcast always plays while three or fewer rooms are in HARVEST. Beyond
					// that it plays with a 10% chance. The status change happens either way.
					if (status.m_status != SickroomStatusVO.HARVEST && (HARVEST_SICKROOM_COUNT <= 3 || Random.value <= 0.1f)) {
						var proxyBridge = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
						SendNotification("17-05", null, string.Format(Localization.Get("text_171", null),sickroom.m_displayName));
						if (proxyBridge.HOSPITAL_CREATE_DONE) 
							AudioMgr.SharedInstance.PlayRecord(ResourceCache.Load<AudioClip>("Sounds/Record/boardcast_07", true));
					}
					changeSickroomStatus(status, SickroomStatusVO.HARVEST);
				}
			}
		} else {
			status.m_patientNeedTime = getPerPatientTherapyTime(sickroom, status);
		}

		finishPatient = finishSick;
		outLastMisdiagnose = tmpIsMisDiagnose;

		var doctorProxy = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
		var doctor = doctorProxy.GetDoctorById(status.m_doctor);

		// The doctor's daily working info is refreshed when profile time minus the unused time
		// falls on today and the doctor's last update does not.
		if (GameUtils.IsToday(m_profileVO.m_time - restTime)) {
			if (!GameUtils.IsToday(doctor.m_updateWorkingInfoTime)) {
				doctor.RefreshWorkingInfos(m_profileVO.m_time - restTime);
			}
		}

		// The doctor gets only the time this call consumed and the income from the single patient
		// it may have finished.
		doctor.m_accuWorkingTime += time - restTime;
		doctor.m_accuFinishPatient += finishSick;
		doctor.m_accuIncomeCoin += coinIncome;
		doctor.m_accuIncomeButter += butterIncome;
		doctor.m_accuMisdiagnose += misdiagnoseCount;
		if (misdiagnoseCount > 0) {
			var proxyTrouble = Facade.RetrieveProxy("proxy_trouble") as TroubleProxy;
			var proxyRemote = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;

			// Misdiagnoses add to the profile count and send "06-23" only when the trouble proxy
			// shows no current trouble and no cooldown, and the profile time is past
			// m_troubleAppearTime.
			if (!proxyTrouble.haveappear && !proxyTrouble.cooldownCheck(false) && m_profileVO.m_time-m_profileVO.m_troubleAppearTime > 0) {
				m_profileVO.m_misdiagnoseNum += misdiagnoseCount;
				SendNotification ("06-23");
			}
		}

		return restTime;
	}
	/// <summary>
	/// On completion the room becomes UNHARVEST, the surplus time is returned and the
	/// UnlockSickroom event is triggered. Otherwise all of the time is added to progress and 0 is
	/// returned.
	/// </summary>
	protected float processConstructing(SickroomVO sickroom, SickroomStatusVO status, float time) {
		float restTime = 0;
		float workingTime = sickroom.m_buildingTime - status.m_processTime;
		if (time >= workingTime) {
			status.m_processTime = 0;
			changeSickroomStatus(status, SickroomStatusVO.UNHARVEST);
			restTime = time - workingTime;

			var eventProxy = Facade.RetrieveProxy("proxy_event") as EventProxy;
			eventProxy.TriggerEvent(EventCondition.ConditionCategory.UnlockSickroom, sickroom.m_id);
		} else {
			status.m_processTime += time;
		}
		return restTime;
	}

	/// <summary>
	/// The level is raised before the status becomes UPGRADED. The surplus time beyond the upgrade
	/// duration is returned for UpdateTime to use.
	/// </summary>
	protected float processUpgrading(SickroomVO sickroom, SickroomStatusVO status, float time) {
		float restTime = 0;
		var upgradeTime = GetUpgradeTime(sickroom, status);

		float workingTime = upgradeTime - status.m_processTime;
		if (time >= workingTime) {
			status.m_processTime = 0;
			status.m_level ++;
			changeSickroomStatus(status, SickroomStatusVO.UPGRADED);
			restTime = time - workingTime;
		} else {
			status.m_processTime += time;
		}
		return restTime;
	}

	/// <summary>
	/// Scans the room list from the end and returns the last room whose status is not DONT_UNLOCK,
	/// or an empty string if there is none. It indexes m_sickroomStatusDic directly, so every
	/// listed room must already have a status.
	/// </summary>
	public string LAST_UNLOCK_SICKROOM_ID {
		get {
			var allSickroomIds = new List<string>();
			for (int i = 0; i < m_sickroomList.Count; i++) {
				allSickroomIds.Add(m_sickroomList[i].m_id);
			}
			var lastUnlocId = string.Empty;
			for (int i = allSickroomIds.Count - 1; i >= 0; i--) {
				var id = allSickroomIds[i];
				if (m_sickroomStatusDic[id].m_status != SickroomStatusVO.DONT_UNLOCK) {
					lastUnlocId = id;
					break;
				}
            }
			return lastUnlocId;
		}
	}
}
