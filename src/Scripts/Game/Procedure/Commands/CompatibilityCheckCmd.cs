/*
 * Brings a loaded save up to the current data layout and then repairs it. Execute first looks up
 * the shared save, doctor, sickroom and sick proxies. For saves whose version is below 71 it runs
 * a chain of version-gated fixes in ascending order, so an older save passes through every later
 * fix too. It then always runs saveDataErrorFix, which cleans up doctor and sickroom links, fills
 * null lists, records the device id, runs cheat checks and releases doctors assigned to more than
 * one room. Most fixes read and write proxy state directly and raise notifications for reward or
 * room changes.
 */
using UnityEngine;
using PureMVC.Patterns;
using PureMVC.Interfaces;
using System.IO;
using System;
using HospitalMap;
using RobinTheilade.UnityFramework;
using System.Collections.Generic;

/// <summary>
/// A PureMVC command. All repair methods use the proxy fields that Execute sets, so none of them
/// may run before Execute.
/// </summary>
public class CompatibilityCheckCmd : SimpleCommand 
{
	/// <summary>
	/// 应该使用的变量
	/// </summary>
	protected SaveDataProxy m_pxSave;
	/// <summary>
	/// Set in Execute together with the other proxy fields. Read by the doctor-related fixes and by
	/// saveDataErrorFix.
	/// </summary>
	protected DoctorProxy m_pxDoctor;
	protected SickroomProxy m_pxSickroom;
	protected SickProxy m_pxSick;
	/// <summary>
	/// Lazily filled cache of packed tile keys (x * 100000 + y) for static map items of type 24. It
	/// stays null until IsStaticItemEditableGarnish first runs.
	/// </summary>
	private List<int> m_garnishTileIDs;
	
	/// <summary>
	/// 默认构造函数
	/// </summary>
	public CompatibilityCheckCmd() { }
	
	/// <summary>
	/// 开始执行命令，根据存档版本执行兼容修复
	/// </summary>
	/// <param name="notification"></param>
	public override void Execute (INotification notification)
	{
		// The proxies must be looked up before any fix runs, because the fix methods read these
		// fields instead of fetching the proxies again.
		m_pxSave = (SaveDataProxy)Facade.RetrieveProxy("proxy_save_data");
		m_pxDoctor = (DoctorProxy)Facade.RetrieveProxy ("proxy_doctor");
		m_pxSickroom = (SickroomProxy)Facade.RetrieveProxy ("proxy_sickroom");
		m_pxSick = (SickProxy)Facade.RetrieveProxy ("proxy_sick");
		
		// The gates are cumulative rather than exclusive. A save at version 5 skips the blocks up
		// to v < 5 and runs every block from v < 5.1 onward, in file order. Later fixes can
		// therefore rely on data that earlier fixes created. A save at 71 or higher skips straight
		// to saveDataErrorFix.
		if(m_pxSave.m_allSavedata.m_version < 71) {
			// v is a float, so the thresholds written as float literals compare exactly. A save
			// stored as 6.2f fails v < 6.2f and skips fixTrainingMode, but it still runs
			// fixAudioSetting (v < 6.3f).
			float v = m_pxSave.m_allSavedata.m_version;
			if(v < 1)
			{
				fixBugSkilledSick ();
				fixBugMisdiagnosisRate ();
				fixOldDataDoctorSkilledSick ();
			}
			if(v < 3)
			{
				fixBugDoctorRare ();
			}
			if(v < 4)
			{
				fixOldDataSpyDog();
			}
			// The fractional gates sit between the whole-number gates. A save at version 4.5 runs
			// this block but skipped the v < 4 block before it.
			if(v < 4.6f)
			{
				fixSickroomMisdiagnosisRate ();
			}
			if(v < 5.1f)
			{
				fixDoctorNameWithSymbol ();
				// Saves below 5.1 reach this conditional unlock and also reach the unconditional
				// fixHireType under v < 6.1, so both hire types end up unlocked either way.
				fixUnlockHireType ();
			}
			if(v < 5.4f)
			{
				fixDeviceID ();
			}
			if(v < 6.1f)
			{
				fixHireType ();
			}
			if(v < 6.2f)
			{
				fixTrainingMode ();
			}
			if(v < 6.3f)
			{
				fixAudioSetting();
			}
			if(v < 7)
			{
				// Creates the map region status that fixMissedSickrooms reads much later under v <
				// 70.
				fixMapRegionData();
			}
			if (v < 9) 
			{
				// fixAchievementData is called again under v < 13, v < 15 and v < 19. A save older
				// than 9 therefore runs the story-node achievement fix four times.
				fixAchievementData();
			}
			if (v < 9.1f)
			{
				fixDoctorLastName();
			}
			if (v < 13f) 
			{
				fixMissionAboutSickroom29();
				fixAchievementData();
			}
			if (v < 14f)
			{
				fixMissionChange();
			}
			
			if (v < 15f)
			{
				fixMissionChange2();
				fixAchievementData();
			}
			if (v < 16f)
			{
				fixLanguageBug();	
			}
			
			if (v < 19f)
			{
				fixScanStoryNodeBug();
				fixAchievementData();
			}
			
			if (v < 21f)
			{
				fixRegion6OpenMission();
			}
			
			if (v < 22f)
			{
				deleteTempFile();
			}
			
			if (v < 23f)
			{
				upgradeBeggarDealData();
			}
			
			if (v < 24f)
			{
				fixOldMissionFinishInfo();
				fixFoundMissionMapEntry();
			}
			
			if (v < 25f)
			{
				fixRegion7OpenMission();
			}
			
			if (v < 26f)
			{
				// A client id is generated here for saves below 26, so saveDataErrorFix later has
				// a value to write to PlayerPrefs.
				fixClientId();
			}
			
			if (v < 27f)
			{
				// Initialises the safety-belt value from the current gem count before CheatTest in
				// saveDataErrorFix compares the two. Without this step an older save would be
				// compared against a belt value it never had.
				fixSafetyBelt();
			}
			
			if (v < 28f)
			{
				giftForOldPlayer1();
			}
			
			if (v < 29f)
			{
				fixSpDoctorConstellation();
			}
			
			if (v < 30f)
			{
				keepDailyBonusInfo();
			}
			// v is a float compared with a double literal here. v is widened to double first, so a
			// stored 30.4f (about 30.3999996) still counts as below 30.4.
			if (v < 30.4)
			{
				fixNewMissionID();	
			}
			if (v < 31)
			{
				fixNewGiftPack();
			}
			
			if (v < 32)
			{
				fixMissingAvatar();
			}
			
			if (v < 34)
			{
				// Ensures the three upload lists exist before CheatTest reads them. CheatTest also
				// guards the device list against null on its own.
				fixNewList();
			}
			
			if (v < 35f)
			{
				fixSaveDataCreateTime();	
				fixRegion8OpenMission();
			}
			
			if (v < 36)
			{
				fixMissionSickroom();
			}
			
			if (v < 37)
			{
				fixMission17();
			}
			
			if (v < 38)
			{
				// Runs after fixMissionSickroom, so rooms that fix already moved out of Closed are
				// left alone here.
				fixMissSickroom();
			}
			
			if (v < 39)
			{
				fixSecretaryTicket();
			}
			
			if (v < 40)
			{
				fixDailyBonus();
			}
			
			if (v < 41)
			{
				// Runs after fixMissionSickroom (v < 36). Sickroom35 may already have been moved
				// to Closing there, and this fix then moves it on to Expanding.
				fixMissionSickroom2();
			}
			
			if (v < 42)
			{
				fixRegion9OpenMission();
			}
			
			if (v < 43)
			{
				fixMisdiagnosisRate();
			}
			
			if(v < 45)
			{
				addClothingTicket();
			}
			
			if (v < 47)
			{
				addGiftID();	
			}

			if (v < 48)
			{
				addWatchSave();
			}

			if (v < 49)
			{
				fixOldItem();
			}
			
			if (v < 50)
			{
				fixTendency16();
			}
			
			if (v < 51)
			{
				fixTendency19();
			}
			
			if (v < 52)
			{
				fixRegion10OpenMission();
			}
			
			if (v < 53)
			{
				fixABTestID();
			}

			if (v < 55) {
				fixDoctorComeFrom ();
			}
			
			if (v < 56)
			{
				fixDoctorWatchSickSkill();
			}

			if (v < 57)
			{
				fixRegion11OpenMission();
			}

			if(v < 59)
			{
				fixDoctorWorkingStatues();
			}

			if(v < 66)
			{
				fixDoctorWorkingInfoToStr();
				
			}
						
			if(v < 67)
			{
				fixFreshmanAdd();
			}
			if(v < 68)
			{
				fixFreshmanMission();
			}
			if (v < 69)
			{
				fixDoctorSkillMaxError();
			}
			if (v < 70)
			{
				// The build-offset migration applies only to saves stored at 69 or above and below
				// 70. Older saves get only the missed-sickroom fix from this block.
				if( v >= 69 )
				{
					fixNewMapBuildOffset();
				}


				fixMissedSickrooms();
			}
			if ( v < 71 )
			{
				fixTuituDoctor();
			}
		}
		// Runs for every save, including current ones. These repairs do not depend on the version.
		saveDataErrorFix ();
	}
	
	// New : 以后每次版本更新后都可能有一些误判，可以在这里继续补充
	protected void saveDataErrorFix(){

		// The hired-doctor ids that no longer resolve are collected first and removed in a second
		// loop, so the list being enumerated is not changed while the loop runs.
		List<string> doctorList = m_pxDoctor.HIRED_DOCTORS;
		List<string> errorArray = new List<string> ();
		foreach (string docID in m_pxDoctor.HIRED_DOCTORS) {
			if (!m_pxDoctor.HasHiredDoctor (docID)) {
				errorArray.Add(docID);
			}
		}	
		foreach (string errorDocID in errorArray) {
			m_pxDoctor.RemoveDoctor(errorDocID);
		}
		
		errorArray.Clear ();
		// Clears the doctor from any room whose assigned doctor is no longer hired, so the room
		// does not keep a dangling reference.
		foreach (SickroomStatusVO sickroomStatus in m_pxSickroom.SICKROOM_STATUS_LIST) {
			if(!string.IsNullOrEmpty(sickroomStatus.m_doctor) && !m_pxDoctor.HasHiredDoctor(sickroomStatus.m_doctor))
			{
				sickroomStatus.m_doctor = null;
			}
		}

		foreach (string doctorClientID in doctorList) {
			DoctorVO doctor = m_pxDoctor.GetDoctorById (doctorClientID);
			if (doctor == null) {
				continue;
			}
			// A doctor with a null skilled list gets an empty one. Otherwise every skilled sick
			// name is given an experience entry of 0 if it has none, so later indexer reads such
			// as in fixDoctorSkillMaxError find a key.
			if (doctor.m_skilledSick == null) {
				doctor.m_skilledSick = new List<string> ();
			} else {
				if (doctor.m_sickExp == null) {
					doctor.m_sickExp = new SerializableDictionary<string, int> ();
				}
				foreach (string sickname in doctor.m_skilledSick) {
					if (!doctor.m_sickExp.ContainsKey (sickname)) {
						doctor.m_sickExp.Add (sickname, 0);
					}
				}
			}
			doctor.CheckDoctorProperty();
			doctor.CheckDoctorClothing();
			
		}
		// Mission and language fields can be null or empty in a save, so they get defaults here.
		// The language default is the "LANG_SYS" value that fixLanguageBug also accepts.
		if (m_pxSave.m_allSavedata.m_missionStatus.m_finishedMainlineMission == null) {
			m_pxSave.m_allSavedata.m_missionStatus.m_finishedMainlineMission = new List<string>();
		}

		if (string.IsNullOrEmpty(m_pxSave.m_allSavedata.m_settingsVO.m_language)) {
			m_pxSave.m_allSavedata.m_settingsVO.m_language = "LANG_SYS";
		}

		//检测作弊情况
		CheatTest();

		//保留最后一次登录的设备id
		ProfileProxy profileProxy=(ProfileProxy)GameFacade.Instance.RetrieveProxy("proxy_profile");
		Debug.Log ("LastLoginDeviceID:"+profileProxy.PROFILE_VO.m_clientId);
		// Stores the client id from the profile, which fixClientId fills when it is missing on
		// saves below 26.
		PlayerPrefs.SetString ("LastLoginDeviceID",profileProxy.PROFILE_VO.m_clientId);


		//有时忘记设置渠道号
		
		m_pxSave.m_allSavedata.m_subChannel= GameChannelMgr.SharedInstance.CurrentSubChannelID;

		#region DoctorRoom's Doctor only one
		SickroomProxy sickroomProxy = (SickroomProxy)Facade.RetrieveProxy ("proxy_sickroom");
		DoctorProxy doctorProxy = (DoctorProxy)Facade.RetrieveProxy ("proxy_doctor");
		
		// The first room seen with a given doctor keeps that doctor. Each later room naming the
		// same doctor raises "09-05" with its room id. If the doctor no longer exists, that room's
		// doctor is cleared and "06-09" is sent. If the doctor exists and is Idle, the doctor is
		// set to Office.
		HashSet<string> doctorRoomDoctorList = new HashSet<string> ();
		foreach (SickroomStatusVO sickroomStatus in sickroomProxy.SICKROOM_STATUS_LIST) {
			if(string.IsNullOrEmpty(sickroomStatus.m_doctor))
				continue;
			if(doctorRoomDoctorList.Contains(sickroomStatus.m_doctor))
			{
				// More than one doctor
				SendNotification("09-05", null, sickroomStatus.m_id);
				DoctorVO d = doctorProxy.GetDoctorById(sickroomStatus.m_doctor);
				if(d == null)
				{
					// Doctor deleted
					sickroomStatus.m_doctor = string.Empty;
					SendNotification("06-09", null, sickroomStatus.m_id);
				}
				else if(d.m_workingStatues == DoctorStates.Idle)
				{
					d.m_workingStatues = DoctorStates.Office;
				}
			}
			else
			{
				doctorRoomDoctorList.Add(sickroomStatus.m_doctor);
			}
		}
		#endregion	
	}
	
	/// <summary>
	/// Runs once per Execute from saveDataErrorFix. The safety-belt check stands alone. After it,
	/// isCheater makes the remaining checks stop at the first match, so at most one further reason
	/// is reported.
	/// </summary>
	private void CheatTest() {
		ProfileProxy profileProxy=(ProfileProxy)GameFacade.Instance.RetrieveProxy("proxy_profile");

		//safetybelt不对 不对 不对 不对 不对
		if (m_pxSave.m_allSavedata.m_profileVO.m_gem>m_pxSave.m_allSavedata.m_profileVO.m_safetyBelt/1.375642f+1f) {
			m_pxSave.m_allSavedata.m_profileVO.m_gem=Mathf.CeilToInt(m_pxSave.m_allSavedata.m_profileVO.m_safetyBelt);
			profileProxy.SetAsCheater ("WrongSafetyBelt");	
		}
		
		bool isCheater = false;
		if (!isCheater && profileProxy.PROFILE_VO.getGemNum(false) >= 100000f) {
			isCheater = true;
			profileProxy.SetAsCheater("WrongGem");
		}
			
		if(!isCheater && profileProxy.PROFILE_VO.m_coin >= 1.9e9) {
			isCheater = true;
			profileProxy.SetAsCheater("WrongCoin");
		}
		
		if(!isCheater && profileProxy.PROFILE_VO.m_researchPoint >= 1.9e9f) {
			isCheater = true;
			profileProxy.SetAsCheater("WrongButter");
		}
		
		// 满足如下不合法情况：已消费宝石超过充值值，且多出超过90000
		if(!isCheater && profileProxy.PROFILE_VO.getGemNum(false)+profileProxy.PROFILE_VO.m_useGemCount-profileProxy.PROFILE_VO.m_purchaseGemCount > 89999f) {
			isCheater = true;
			profileProxy.SetAsCheater("WrongPurchaseGemCount");
		}

		List<string> uploadDevices =profileProxy.PROFILE_VO.m_uploadSaverDevices;
		// Applies only when the last recorded upload came from a different device. The gem and
		// time lists are indexed at their last element, so they must be at least as long as the
		// device list, as fixNewList keeps them.
		if (!isCheater && uploadDevices != null && uploadDevices.Count > 0 && uploadDevices[uploadDevices.Count-1] != SystemInfo.deviceUniqueIdentifier) {
			string deviceId = uploadDevices[uploadDevices.Count-1];
			float uploadBeforeGem = profileProxy.PROFILE_VO.m_uploadSaverGems[profileProxy.PROFILE_VO.m_uploadSaverGems.Count-1];
			DateTime uploadTime = profileProxy.PROFILE_VO.m_uploadSaverTime[profileProxy.PROFILE_VO.m_uploadSaverTime.Count-1];
			// Tiers of elapsed time since that upload against gems gained. Within 1 hour the limit
			// is 10000 gems, within 2 hours 20000, within 4 hours 40000. For example, 30 minutes
			// and 12000 gems is flagged. 90 minutes and 15000 gems is not: it is past 1 hour and
			// under 20000.
			if((DateTime.UtcNow-uploadTime).TotalHours <= 1 && profileProxy.PROFILE_VO.getGemNum(false)-uploadBeforeGem >= 10000f) {
				isCheater = true;
				profileProxy.SetAsCheater("UploadSave");
			} else if((DateTime.UtcNow-uploadTime).TotalHours <= 2 && profileProxy.PROFILE_VO.getGemNum(false)-uploadBeforeGem >= 20000f) {
				isCheater = true;
				profileProxy.SetAsCheater("UploadSave");
			} else if((DateTime.UtcNow-uploadTime).TotalHours <= 4 && profileProxy.PROFILE_VO.getGemNum(false)-uploadBeforeGem >= 40000f) {
				isCheater = true;
				profileProxy.SetAsCheater("UploadSave");
			}
		}
		
		if(!isCheater) {
			// Flags the profile when any single ticket type reaches 4999 or more.
			if(profileProxy.PROFILE_VO.m_recruitTicket >= 4999 || profileProxy.PROFILE_VO.m_beggarTicket >= 4999
			   || profileProxy.PROFILE_VO.m_shortSleepTicket >= 4999 || profileProxy.PROFILE_VO.m_longSleepTicket >= 4999
			   || profileProxy.PROFILE_VO.m_shortHarvestTicket >= 4999 || profileProxy.PROFILE_VO.m_longHarvestTicket >= 4999
			   || profileProxy.PROFILE_VO.m_expandDoctorLimitTicket >= 4999 || profileProxy.PROFILE_VO.m_resetDoctorTiekct >= 4999 || profileProxy.PROFILE_VO.m_renameDoctorTicket >= 4999) {
				isCheater = true;
				profileProxy.SetAsCheater("WrongTicketCount");
			}
		}
	}
	
	#region fixes
	/// <summary>
	/// Removes repeated skilled sick entries from each doctor. The set and removal list are reused
	/// and cleared for each doctor. A name seen three times is queued twice, and List.Remove drops
	/// the first occurrence each time, so exactly one copy remains.
	/// </summary>
	protected void fixBugSkilledSick ()
	{
		HashSet<string> set = new HashSet<string>();
		List<string> remove = new List<string>();

		foreach (DoctorVO doctor in m_pxDoctor.DOCTOR_LIST) {
			set.Clear();
			remove.Clear();
			foreach (string skilledSick in doctor.m_skilledSick) {
				if(set.Contains(skilledSick))
				{
					remove.Add(skilledSick);
				}
				else
				{
					set.Add(skilledSick);
				}
			}
			foreach (string re in remove) {
				doctor.m_skilledSick.Remove(re);
			}
		}
	}

	protected void fixBugMisdiagnosisRate ()
	{
		// Recomputes the misdiagnosis rate only for rooms that are not Closed and have a doctor.
		// Other rooms keep their stored rate.
		foreach (var sickroom in m_pxSickroom.SICKROOM_LIST) {
			SickroomStatusVO status = m_pxSickroom.GetSickroomStatusById(sickroom.m_id);
			if(status.m_status == SickroomStatus.Closed || string.IsNullOrEmpty(status.m_doctor))
			{
				continue;
			}
			else
			{
				status.m_misdiagnosisRate = DispatchDoctorCmd.CalculateMisdiagnosisRate(status.m_doctor, sickroom.m_sickName);
			}
		}
	}
	
	protected void fixOldDataDoctorSkilledSick ()
	{
		// Gives each staffed, non-closed room's doctor an experience entry of 0 for that room's
		// sickness if the doctor has none.
		foreach (var sickroom in m_pxSickroom.SICKROOM_STATUS_LIST) {
			if(sickroom.m_status == SickroomStatus.Closed)
			{
				continue;
			}
			SickroomVO sickInfo = m_pxSickroom.GetSickroomById(sickroom.m_id);
			
			if(!string.IsNullOrEmpty(sickroom.m_doctor))
			{
				var doctor =m_pxDoctor.GetDoctorById(sickroom.m_doctor);
				if(!doctor.m_sickExp.ContainsKey(sickInfo.m_sickName))
				{
					doctor.m_sickExp.Add(sickInfo.m_sickName, 0);
				}
			}
		}
	}
	
	protected void fixBugDoctorRare ()
	{
		// Rebuilds each doctor's maturity and stationary values for popularity, strength and
		// intellect. Each value is the tendency table entry for the doctor's rarity, times
		// PropertyMultiple, times a random factor in 0.95–1, rounded. The results therefore differ
		// between runs. After each pair is rebuilt, the current stat is lowered to its final value
		// if it now exceeds it.
		foreach (var doctor in m_pxDoctor.DOCTOR_LIST) {
			TendencyVO tendency = m_pxDoctor.GetTendencyById(doctor.m_tendency);
			
			doctor.m_popularMaturity = Mathf.RoundToInt(tendency.m_popularityMaturity[doctor.m_rare]*doctor.PropertyMultiple*UnityEngine.Random.Range(0.95f, 1f));
			doctor.m_popularSlationary = Mathf.RoundToInt(tendency.m_popularitySlationary[doctor.m_rare]*doctor.PropertyMultiple*UnityEngine.Random.Range(0.95f, 1f));
			if(doctor.m_popular > doctor.GetFinalPopular())
			{
				doctor.m_popular = doctor.GetFinalPopular();
			}
			doctor.m_strengthMaturity = Mathf.RoundToInt(tendency.m_strengthMaturity[doctor.m_rare]*doctor.PropertyMultiple*UnityEngine.Random.Range(0.95f, 1f));
			doctor.m_strengthSlationary = Mathf.RoundToInt(tendency.m_strengthSlationary[doctor.m_rare]*doctor.PropertyMultiple*UnityEngine.Random.Range(0.95f, 1f));
			if(doctor.m_strength > doctor.GetFinalStrength())
			{
				doctor.m_strength = doctor.GetFinalStrength();
			}
			doctor.m_intellectMaturity = Mathf.RoundToInt(tendency.m_intellectMaturity[doctor.m_rare]*doctor.PropertyMultiple*UnityEngine.Random.Range(0.95f, 1f));
			doctor.m_intellectSlationary = Mathf.RoundToInt(tendency.m_intellectSlationary[doctor.m_rare]*doctor.PropertyMultiple*UnityEngine.Random.Range(0.95f, 1f));
			if(doctor.m_intellect > doctor.GetFinalIntellect())
			{
				doctor.m_intellect = doctor.GetFinalIntellect();
			}
		}
	}
	
	protected void fixOldDataSpyDog () {
		// Unlocks the spy dog and restarts it, passing false as RestartSpyDog's only argument.
		SpyProxy spyProxy = (SpyProxy)Facade.RetrieveProxy("proxy_spy");
		spyProxy.UnlockSpyDog();
		spyProxy.RestartSpyDog(false);
	}
	
	protected void fixSickroomMisdiagnosisRate () {
		// Unlike fixBugMisdiagnosisRate, this recomputes the rate for every room status, including
		// closed rooms and rooms without a doctor.
		m_pxSickroom.SICKROOM_STATUS_LIST.ForEach(delegate(SickroomStatusVO ssv) {
			ssv.m_misdiagnosisRate = DispatchDoctorCmd.CalculateMisdiagnosisRate(ssv.m_doctor, m_pxSickroom.GetSickroomById(ssv.m_id).m_sickName);	
		});
	}
	
	/// <summary>
	/// 医生名字错误的处理
	/// </summary>
	protected void fixDoctorNameWithSymbol () {
		// char.IsSymbol matches Unicode symbol categories such as math, currency and modifier
		// symbols, but not punctuation or letters. A name containing any such character is
		// replaced by a random name from the name proxy.
		NameProxy nameProxy = (NameProxy)GameFacade.Instance.RetrieveProxy("proxy_name");
		foreach (DoctorVO doctor in m_pxDoctor.DOCTOR_LIST) {
			char[] array = doctor.m_name.ToCharArray();
			bool isWrong = false;
			foreach (char c in array) {
				if (char.IsSymbol(c)) {
					isWrong = true;
					break;
				}
			}
			
			if (isWrong) {
				doctor.m_name = nameProxy.GetRandomName();
			}
		}
	}
	
	protected void fixUnlockHireType ()
	{
		RecruitProxy recruitProxy = (RecruitProxy)GameFacade.Instance.RetrieveProxy("proxy_recruit");
		SickroomProxy sickroomProxy = (SickroomProxy)GameFacade.Instance.RetrieveProxy("proxy_sickroom");
		// A room status of Trained or Deceased unlocks the related hire type: Sickroom6 unlocks
		// HireType2 and Sickroom12 unlocks HireType3.
		if(sickroomProxy.GetSickroomStatusById("Sickroom6").m_status == SickroomStatus.Trained 
		   || sickroomProxy.GetSickroomStatusById("Sickroom6").m_status == SickroomStatus.Deceased)
		{
			recruitProxy.UnlockHireType("HireType2");
		}
		if(sickroomProxy.GetSickroomStatusById("Sickroom12").m_status == SickroomStatus.Trained 
		   || sickroomProxy.GetSickroomStatusById("Sickroom12").m_status == SickroomStatus.Deceased)
		{
			recruitProxy.UnlockHireType("HireType3");
		}
	}
	
	protected void fixDeviceID()
	{
		ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy ("proxy_profile") as ProfileProxy;
		// Only an empty device id is replaced. The new id joins a base-62 conversion of a UTC
		// timestamp in "MMyyddHHmmssf" form, parsed as a long, with a base-62 conversion of a
		// random number from 0 to 238326.
		if(string.IsNullOrEmpty(profileProxy.PROFILE_VO.m_deviceID))
		{
			System.Random r = new System.Random ();
			profileProxy.PROFILE_VO.m_deviceID = NumberConvert.ConvertTo62(long.Parse (System.DateTime.UtcNow.ToString ("MMyyddHHmmssf")), 7) + NumberConvert.ConvertTo62(r.Next(238327), 3);
		}
	}
	
	protected void farewell()
	{
		SendNotification ("01-07", new DelayActionInfo (delegate {
			SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225", null), Localization.Get("leo_064", null), delegate {
				ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy ("proxy_profile") as ProfileProxy;
				profileProxy.AddGem(500f, "FAREWELL");
			}, null, false));
		}, 1.0f));
	}

	protected void fixRegion6OpenMission()
	{
		MissionProxy missionProxy=(MissionProxy)Facade.RetrieveProxy("proxy_mission");
		// Assigns the mission only when there is no current mainline mission and
		// MainMissionBoard8-i has not been finished, so an active mission is never overwritten.
		if(string.IsNullOrEmpty(missionProxy.CUR_MAINLINE_MISSION))
		{
			if(!missionProxy.isMainlineMissionFinish("MainMissionBoard8-i"))
			{
				missionProxy.SetNewMainlineMission("MainMissionBoard8-i");
			}	
		}
	}
	
	protected void fixHireType() {
		RecruitProxy recruitProxy = (RecruitProxy)GameFacade.Instance.RetrieveProxy("proxy_recruit");
		recruitProxy.UnlockHireType ("HireType2");
		recruitProxy.UnlockHireType ("HireType3");
	}
	
	protected void fixTrainingMode() {
		m_pxDoctor.UnlockTraining ("Training23");
	}

	protected void fixAudioSetting() {
		SettingsVO setting = m_pxSave.m_allSavedata.m_settingsVO;
		// Copies the saved music and sound flags into PlayerPrefs as 1 or 0. Save writes them out
		// right away.
		PlayerPrefs.SetInt ("MusicSetting", setting.m_musicOn ? 1 : 0);
		PlayerPrefs.SetInt ("SoundSetting", setting.m_soundOn ? 1 : 0);
		PlayerPrefs.Save ();
	}

	protected void fixMapRegionData()
	{
		// Replaces any region status with a fresh object, seeded from the profile's flower index
		// (max region) and leaf index (max sick in region).
		m_pxSave.m_allSavedata.m_mapRegionStatus = new MapRegionStatusVO ();
		m_pxSave.m_allSavedata.m_mapRegionStatus.m_maxRegion = m_pxSave.m_allSavedata.m_profileVO.m_curFlowerIndex;
		m_pxSave.m_allSavedata.m_mapRegionStatus.m_maxSickInRegion = m_pxSave.m_allSavedata.m_profileVO.m_curLeafIndex;
	}

	protected void fixAchievementData()
	{
		AchievementProxy achievementProxy =(AchievementProxy) Facade.RetrieveProxy("proxy_achievement");
		achievementProxy.FixStroyNodeAchievement ();
	}

	private void fixDoctorLastName()
	{
		ProfileProxy profileProxy=(ProfileProxy) Facade.RetrieveProxy("proxy_profile");

		foreach(var doctor in m_pxDoctor.DOCTOR_LIST)
		{
			string name=doctor.m_name;
			// The avatar doctor keeps the whole name as its last name. Other non-empty names are
			// split after the first character, so "ABC" becomes last name "A" and first name "BC".
			// A one-character name becomes the last name alone. Empty names are left unchanged.
			if (doctor.m_id == profileProxy.PROFILE_VO.m_avatarDoctor) {
				doctor.m_lastName=name;
				doctor.m_firstName=string.Empty;
			} else {
				if (string.IsNullOrEmpty (name)) {
					continue;
				}
			
				//如果本来就只有一位
				if (name.Length == 1) {
					doctor.m_lastName=name;
					doctor.m_firstName=string.Empty;
				} else {
					doctor.m_lastName=name.Substring(0,1);
					doctor.m_firstName=name.Substring(1);
						
				}
			}
		}
	}

	private void fixMissionAboutSickroom29()
	{
		//sickroom5
		SickroomProxy sickroomProxy=(SickroomProxy) Facade.RetrieveProxy("proxy_sickroom");
		MissionProxy missionProxy=(MissionProxy) Facade.RetrieveProxy("proxy_mission");
		SickroomStatusVO status;
		// Each of the five rooms is paired with a mainline mission. When that mission is finished
		// and the room is still Closed, the room moves to Closing.
		status=sickroomProxy.GetSickroomStatusById("Sickroom5");
		if(missionProxy.isMainlineMissionFinish("MainMissionBoard1") && status.m_status == SickroomStatus.Closed)
		{
			sickroomProxy.ChangeSickroomStatus(status.m_id, SickroomStatus.Closing);
		}
		//sickroom11
		status=sickroomProxy.GetSickroomStatusById("Sickroom11");
		if(missionProxy.isMainlineMissionFinish("MainMissionBoard3")  && status.m_status ==SickroomStatus.Closed)
		{
			sickroomProxy.ChangeSickroomStatus(status.m_id, SickroomStatus.Closing);
		}
		//sickroom17
		status=sickroomProxy.GetSickroomStatusById("Sickroom17");
		if(missionProxy.isMainlineMissionFinish("MainMissionBoard5") && status.m_status ==SickroomStatus.Closed)
		{
			sickroomProxy.ChangeSickroomStatus(status.m_id, SickroomStatus.Closing);
		}
		//sickroom23
		status=sickroomProxy.GetSickroomStatusById("Sickroom23");
		if(missionProxy.isMainlineMissionFinish("MainMissionBoard7")  && status.m_status ==SickroomStatus.Closed)
		{
			sickroomProxy.ChangeSickroomStatus(status.m_id, SickroomStatus.Closing);
		}
		//sickroom29
		status=sickroomProxy.GetSickroomStatusById("Sickroom29");
		if(missionProxy.isMainlineMissionFinish("MainMissionBoard8") && status.m_status ==SickroomStatus.Closed)
		{
			sickroomProxy.ChangeSickroomStatus(status.m_id, SickroomStatus.Closing);
		}
	}

	private void fixMissionChange()
	{
		MissionProxy missionProxy=(MissionProxy)Facade.RetrieveProxy("proxy_mission");
		// Moves a save whose current mission is MainMissionBoard1 or MainMissionBoard2 onto the
		// matching "-1" mission id.
		if (!string.IsNullOrEmpty (missionProxy.CUR_MAINLINE_MISSION) 
		    && missionProxy.CUR_MAINLINE_MISSION == "MainMissionBoard1") {
			missionProxy.SetNewMainlineMission("MainMissionBoard1-1");
		}
		
		if (!string.IsNullOrEmpty (missionProxy.CUR_MAINLINE_MISSION) 
		    && missionProxy.CUR_MAINLINE_MISSION == "MainMissionBoard2") {
			missionProxy.SetNewMainlineMission("MainMissionBoard2-1");
		}
	}

	private void fixMissionChange2()
	{
		MissionProxy missionProxy=(MissionProxy)Facade.RetrieveProxy("proxy_mission");
		// Passes the current mission id back through SetNewMainlineMission, so whatever that call
		// sets up is applied again to the same mission.
		if (!string.IsNullOrEmpty (missionProxy.CUR_MAINLINE_MISSION)){
			missionProxy.SetNewMainlineMission(missionProxy.CUR_MAINLINE_MISSION);
		}
	}
	/// <summary>
	/// 对于语言设置错误的情况进行修复
	/// </summary>
	protected void fixLanguageBug()
	{
		SettingProxy settingProxy = (SettingProxy)Facade.RetrieveProxy("proxy_setting");
		// Only "LANG_SYS", "English", "PRC", "ROC" and "JP" are kept. Any other stored value,
		// including null, is replaced by the system language through ChangeLanguage.
		if(settingProxy.SETTINGS_VO.m_language != "LANG_SYS"
		   && settingProxy.SETTINGS_VO.m_language != "English" 
		   && settingProxy.SETTINGS_VO.m_language != "PRC"
		   && settingProxy.SETTINGS_VO.m_language != "ROC"
		   && settingProxy.SETTINGS_VO.m_language != "JP")
		{
			settingProxy.ChangeLanguage(GameUtils.GetSystemLanguage());
		}
	}

	private void fixScanStoryNodeBug()
	{
		MissionProxy missionProxy=(MissionProxy) Facade.RetrieveProxy("proxy_mission");
		TimelineProxy timelineProxy=(TimelineProxy)Facade.RetrieveProxy("proxy_timeline");

		int alreadyHaveStoryNodes;
		// For MainMissionBoard7 and MainMissionBoard8, an unfinished sub-mission 2 gets its
		// progress set to the target minus the story nodes still droppable. For example, a target
		// of 10 with 3 droppable nodes sets progress to 7. No change is made when the droppable
		// count is at or above the target. This expects m_missionParams to have an index 2.
		if (!string.IsNullOrEmpty (missionProxy.CUR_MAINLINE_MISSION) 
		    && missionProxy.CUR_MAINLINE_MISSION == "MainMissionBoard7") {
			MissionBoardVO mainmission_vo=missionProxy.GetMissionById(missionProxy.CUR_MAINLINE_MISSION);
			if(!missionProxy.IsSubMissionFinish(mainmission_vo,2))
			{
				alreadyHaveStoryNodes=timelineProxy.CURRENT_DROPABLE_STORY_NODE.Count;
				if(alreadyHaveStoryNodes < mainmission_vo.m_missionParams[2])
				{
					missionProxy.SetSubMissionProgress(mainmission_vo, 2, mainmission_vo.m_missionParams[2]-timelineProxy.CURRENT_DROPABLE_STORY_NODE.Count);
				}
			}
		}
		
		if (!string.IsNullOrEmpty (missionProxy.CUR_MAINLINE_MISSION) 
		    && missionProxy.CUR_MAINLINE_MISSION == "MainMissionBoard8") {
			MissionBoardVO mainmission_vo=missionProxy.GetMissionById(missionProxy.CUR_MAINLINE_MISSION);
			if(!missionProxy.IsSubMissionFinish(mainmission_vo,2))
			{
				alreadyHaveStoryNodes=timelineProxy.CURRENT_DROPABLE_STORY_NODE.Count;
				if(alreadyHaveStoryNodes < mainmission_vo.m_missionParams[2] )
				{
					missionProxy.SetSubMissionProgress(mainmission_vo, 2, mainmission_vo.m_missionParams[2]-timelineProxy.CURRENT_DROPABLE_STORY_NODE.Count);
				}
			}
		}
	}
	
	protected void upgradeBeggarDealData()
	{
		ProfileProxy profile=(ProfileProxy)Facade.RetrieveProxy("proxy_profile");
		DealProxy deal=(DealProxy)Facade.RetrieveProxy("proxy_deal");
		// The beggar appear and meet times are read before StartNewDeal and written back
		// afterwards, so the new deal keeps the old timings whatever StartNewDeal sets them to.
		if (deal.IsDealAvailable())
		{
			double appearTime=profile.PROFILE_VO.m_beggarAppearTime;
			double meetTime=profile.PROFILE_VO.m_beggarMeetTime;
			deal.StartNewDeal(true);
			profile.PROFILE_VO.m_beggarAppearTime=appearTime;
			profile.PROFILE_VO.m_beggarMeetTime=meetTime;
		}
	}
	
	protected void deleteTempFile()
	{
		string[] array=new string[]{Application.persistentDataPath+"/QRshot.jpg",
			Application.persistentDataPath+"/Camerashot.jpg",
			Application.persistentDataPath+"/downloadurl.jpg",
			Application.persistentDataPath+"/Screenshot.jpg"};
		
		// Each file is checked and deleted inside its own try block, so one failing delete does
		// not stop the rest. Any exception is ignored.
		foreach(var p in array)
		{
			try {
				if (File.Exists(p))
				{
					File.Delete(p);
				}
			} catch (Exception) {
				
			}
		}
	}

	protected void fixFoundMissionMapEntry()
	{
		MissionProxy missionProxy=(MissionProxy)Facade.RetrieveProxy("proxy_mission");
		if (missionProxy.isMainlineMissionFinish ("MainMissionBoard2")) {
			// Set to 4 once MainMissionBoard2 is finished, whatever the counter held before.
			missionProxy.FOUND_MISSION_ENTRY_TIMES=4;
		}
	}

	protected void fixOldMissionFinishInfo()
	{
		MissionProxy missionProxy=(MissionProxy)Facade.RetrieveProxy("proxy_mission");
		// Mainline missions in the order they are completed. Note that 2-3 comes before 2-2 in
		// this order.
		List<string> orderMission=new List<string>{
			"MainMissionBoard1-1",
			"MainMissionBoard1-2",
			"MainMissionBoard1-3",
			"MainMissionBoard2-1",
			"MainMissionBoard2-3",
			"MainMissionBoard2-2",
			"MainMissionBoard3",
			"MainMissionBoard3-i",
			"MainMissionBoard4",
			"MainMissionBoard5",
			"MainMissionBoard5-i",
			"MainMissionBoard6",
			"MainMissionBoard7",
			"MainMissionBoard7-i",
			"MainMissionBoard8",
			"MainMissionBoard8-i"
		};
		
		// Searches from the end for the latest finished mission and then marks it and every
		// earlier entry as finished. For example, if MainMissionBoard5 (index 9) is finished,
		// indexes 9 down to 0 are all marked. The break means only the latest finished entry
		// drives the fill.
		for (int i=orderMission.Count-1; i>=0; i--) {
			if(missionProxy.isMainlineMissionFinish(orderMission[i]))
			{
				for(int j=i;j>=0;j--)
				{
					missionProxy.setMainlineMissionFinish(orderMission[j]);
				}
				break;
			}
		}
	}

	protected void fixRegion7OpenMission()
	{
		MissionProxy missionProxy = (MissionProxy)Facade.RetrieveProxy ("proxy_mission");
		// Assigns MainMissionBoard11-i only when no mainline mission is current and
		// MainMissionBoard11 is finished.
		if (string.IsNullOrEmpty (missionProxy.CUR_MAINLINE_MISSION)) {
			if(missionProxy.isMainlineMissionFinish("MainMissionBoard11"))
			{
				missionProxy.SetNewMainlineMission("MainMissionBoard11-i");
			}	
		}
	}

	protected void fixClientId()
	{
		ProfileProxy profileProxy = (ProfileProxy)Facade.RetrieveProxy ("proxy_profile");
		if (string.IsNullOrEmpty (profileProxy.PROFILE_VO.m_clientId)) {
			// A missing client id gets a new GUID string. Existing ids are kept.
			profileProxy.PROFILE_VO.m_clientId=Guid.NewGuid().ToString();
		}
	}

	protected void fixSafetyBelt()
	{
		SaveDataProxy saveDataProxy = (SaveDataProxy)Facade.RetrieveProxy ("proxy_save_data");
		// Sets the belt to gems times 1.375642, the same factor CheatTest divides by, so the two
		// checks match right after this runs.
		saveDataProxy.m_allSavedata.m_profileVO.m_safetyBelt=saveDataProxy.m_allSavedata.m_profileVO.getGemNum(false)*1.375642f;
	}

	protected void giftForOldPlayer1()
	{
		var r = new RewardVO(RewardType.UNLOCK_DIALOG, 0, Localization.Get("leo_278", null));
		var r1 = new RewardVO(RewardType.RENAME_TICKET, 1);
		var r2 = new RewardVO(RewardType.RESET_TICKET, 3);
		// Sends three rewards under the source tag "giftForOldPlayer1" through notification
		// "07-02": a dialog unlock with localized text, 1 rename ticket and 3 reset tickets.
		SendNotification ("07-02", new RewardVO[]{r,r1,r2}, "giftForOldPlayer1");
	}

	protected void fixSpDoctorConstellation()
	{
		ProfileProxy profileProxy=(ProfileProxy)Facade.RetrieveProxy("proxy_profile");
		foreach(var doctor in m_pxDoctor.DOCTOR_LIST)
		{
			// Only the two listed unique ids get a fixed constellation. All other doctors are
			// unchanged.
			if (doctor.m_uniqueID == "DoctorCreater8_4_2")
			{
				doctor.m_constellation="Constellation6";
			}
			else if(doctor.m_uniqueID == "DoctorCreater6_4_0")
            {
				doctor.m_constellation="Constellation3";
            }
		}
	}

	protected void keepDailyBonusInfo()
	{
		ProfileProxy profileProxy=(ProfileProxy)Facade.RetrieveProxy("proxy_profile");
		// Sets both daily-bonus timestamps to one day before now, stored as ticks.
		profileProxy.PROFILE_VO.m_lastFetchDailyBounsTime= DateTime.UtcNow.AddDays(-1).Ticks;
		profileProxy.PROFILE_VO.m_lastCheckDailyBonusTime=DateTime.UtcNow.AddDays(-1).Ticks;
	}

	protected void fixNewGiftPack(){
		ProfileProxy profileProxy=(ProfileProxy)Facade.RetrieveProxy("proxy_profile");
		GiftPackProxy giftpackProxy=(GiftPackProxy)Facade.RetrieveProxy("proxy_gift_pack");

		// For each pack whose status is STATUS_CANTBUY, its contents are granted. For example, all
		// four ticket packs together add 1 rename ticket and 5 reset tickets. GiftpackVO8 instead
		// adds a random epic doctor as an idle doctor.
		if (giftpackProxy.GetGiftPackStatus("GiftpackVO1") == GiftPackVO.STATUS_CANTBUY) {
			profileProxy.PROFILE_VO.m_renameDoctorTicket+=1;
		}
		if (giftpackProxy.GetGiftPackStatus("GiftpackVO2") == GiftPackVO.STATUS_CANTBUY) {
			profileProxy.PROFILE_VO.m_resetDoctorTiekct+=3;
		}
		if (giftpackProxy.GetGiftPackStatus("GiftpackVO7") == GiftPackVO.STATUS_CANTBUY) {
			profileProxy.PROFILE_VO.m_resetDoctorTiekct+=1;
		}
		if (giftpackProxy.GetGiftPackStatus("GiftpackVO9") == GiftPackVO.STATUS_CANTBUY) {
			profileProxy.PROFILE_VO.m_resetDoctorTiekct+=1;
		}
		if (giftpackProxy.GetGiftPackStatus("GiftpackVO8") == GiftPackVO.STATUS_CANTBUY) {
			DoctorProxy docterProxy=(DoctorProxy)Facade.RetrieveProxy("proxy_doctor");
			DoctorVO doctor=GameUtils.CreateRandomDoctor(DoctorRareDegree.EPIC, string.Empty, string.Empty);
			docterProxy.AddIdleDoctor(doctor,null,true,true);
		}
	}

	protected void fixMissingAvatar(){
		// Adds every face and clothing group priced 0 to the unlocked lists. The Contains checks
		// keep the lists free of duplicates, so a repeat run adds nothing.
		foreach (FaceAvatarVO faceInfo in m_pxDoctor.AVAILABLE_FACE_LIST) {
			if (faceInfo.m_price == 0 && !m_pxDoctor.UNLOCKED_FACE_LIST.Contains (faceInfo.m_id)) {
				m_pxDoctor.UNLOCKED_FACE_LIST.Add(faceInfo.m_id);
			}
		}
		
		foreach (ClothingGroupVO clothingGroupInfo in m_pxDoctor.AVAILABLE_CLOTHING_GROUP_LIST) {
			if (clothingGroupInfo.m_price == 0 && !m_pxDoctor.UNLOCKED_CLOTHING_LIST.Contains (clothingGroupInfo.m_id)) {
				m_pxDoctor.UNLOCKED_CLOTHING_LIST.Add(clothingGroupInfo.m_id);
			}
		}
	}

	protected void fixNewMissionID()
	{
		MissionProxy missionProxy=(MissionProxy)Facade.RetrieveProxy("proxy_mission");
		// A finished MainMissionBoard1-3 marks the four NewMainMB1 missions as finished too.
		if (missionProxy.isMainlineMissionFinish ("MainMissionBoard1-3")) {
			missionProxy.setMainlineMissionFinish("NewMainMB1-1");
			missionProxy.setMainlineMissionFinish("NewMainMB1-2");
			missionProxy.setMainlineMissionFinish("NewMainMB1-3");
			missionProxy.setMainlineMissionFinish("NewMainMB1-4");
		}	
	}

	protected void fixNewList(){
		ProfileProxy profileProxy=(ProfileProxy)Facade.RetrieveProxy("proxy_profile");
		// All three upload lists are replaced together, and only when the device list is null, so
		// they start empty and in step as CheatTest expects.
		if (profileProxy.PROFILE_VO.m_uploadSaverDevices == null) {
			profileProxy.PROFILE_VO.m_uploadSaverDevices=new List<string>();
			profileProxy.PROFILE_VO.m_uploadSaverGems = new List<float>();
			profileProxy.PROFILE_VO.m_uploadSaverTime = new List<DateTime>();
		}
	}

	protected void fixSaveDataCreateTime()
	{
		SaveDataProxy saveDataProxy=(SaveDataProxy) Facade.RetrieveProxy("proxy_save_data");
		// Copies the profile time into the save's creation time, overwriting any value already
		// there.
		saveDataProxy.m_allSavedata.m_createTime=saveDataProxy.m_allSavedata.m_profileVO.m_time;
	}

	protected void fixRegion8OpenMission()
	{
		MissionProxy missionProxy=(MissionProxy)Facade.RetrieveProxy("proxy_mission");
		if (missionProxy.isMainlineMissionFinish ("MainMissionBoard14")) {
			// Starts MainMissionBoard15 only when MainMissionBoard14 is finished,
			// MainMissionBoard15 is not, and no mainline mission is current.
			if(!missionProxy.isMainlineMissionFinish("MainMissionBoard15") && string.IsNullOrEmpty(missionProxy.CUR_MAINLINE_MISSION))
			{
				missionProxy.SetNewMainlineMission("MainMissionBoard15");
			}
		}
	}
	
	protected void fixMissionSickroom()
	{
		SickroomProxy sickroomProxy = (SickroomProxy)Facade.RetrieveProxy ("proxy_sickroom");
		MissionProxy missionProxy = (MissionProxy)Facade.RetrieveProxy ("proxy_mission");
		
		// Each room opens, moving from Closed to Closing, when either of its two listed missions
		// is finished. Each change sends "06-01". Rooms in any other status are not touched.
		if (missionProxy.isMainlineMissionFinish("MainMissionBoard2-1") || missionProxy.isMainlineMissionFinish("MainMissionBoard3")) {
			if(sickroomProxy.GetSickroomStatusById("Sickroom5").m_status==SickroomStatus.Closed)
			{
				sickroomProxy.ChangeSickroomStatus("Sickroom5", SickroomStatus.Closing);
				SendNotification("06-01");
			}
		}
		
		if (missionProxy.isMainlineMissionFinish("MainMissionBoard3") || missionProxy.isMainlineMissionFinish("MainMissionBoard5")) {
			if(sickroomProxy.GetSickroomStatusById("Sickroom11").m_status==SickroomStatus.Closed)
			{
				sickroomProxy.ChangeSickroomStatus("Sickroom11", SickroomStatus.Closing);
				SendNotification("06-01");
			}
		}
		
		if (missionProxy.isMainlineMissionFinish("MainMissionBoard5") || missionProxy.isMainlineMissionFinish("MainMissionBoard7")) {
			if(sickroomProxy.GetSickroomStatusById("Sickroom17").m_status==SickroomStatus.Closed)
			{
				sickroomProxy.ChangeSickroomStatus("Sickroom17", SickroomStatus.Closing);
				SendNotification("06-01");
			}
		}
		
		if (missionProxy.isMainlineMissionFinish("MainMissionBoard7") || missionProxy.isMainlineMissionFinish("MainMissionBoard9")) {
			if(sickroomProxy.GetSickroomStatusById("Sickroom23").m_status==SickroomStatus.Closed)
			{
				sickroomProxy.ChangeSickroomStatus("Sickroom23", SickroomStatus.Closing);
				SendNotification("06-01");
			}
		}
		
		if (missionProxy.isMainlineMissionFinish("MainMissionBoard9") || missionProxy.isMainlineMissionFinish("MainMissionBoard11")) {
			if(sickroomProxy.GetSickroomStatusById("Sickroom29").m_status==SickroomStatus.Closed)
			{
				sickroomProxy.ChangeSickroomStatus("Sickroom29", SickroomStatus.Closing);
				SendNotification("06-01");
			}
		}
		
		// Same rule as the other rooms, written as one combined condition.
		if ((missionProxy.isMainlineMissionFinish("MainMissionBoard11") || missionProxy.isMainlineMissionFinish("MainMissionBoard14")) && sickroomProxy.GetSickroomStatusById("Sickroom35").m_status==SickroomStatus.Closed) {
			sickroomProxy.ChangeSickroomStatus("Sickroom35", SickroomStatus.Closing);
			SendNotification("06-01");
		}
		
		if (missionProxy.isMainlineMissionFinish("MainMissionBoard14") || missionProxy.isMainlineMissionFinish("MainMissionBoard15")) {
			if(sickroomProxy.GetSickroomStatusById("Sickroom41").m_status==SickroomStatus.Closed)
			{
				sickroomProxy.ChangeSickroomStatus("Sickroom41", SickroomStatus.Closing);
				SendNotification("06-01");
			}
		}
	}

	protected void fixMissionSickroom2()
	{
		SickroomProxy sickroomProxy = (SickroomProxy)Facade.RetrieveProxy ("proxy_sickroom");
		MissionProxy missionProxy = (MissionProxy)Facade.RetrieveProxy ("proxy_mission");

		if (missionProxy.isMainlineMissionFinish("MainMissionBoard11")) {
			SickroomStatusVO status=sickroomProxy.GetSickroomStatusById("Sickroom35");
			// Both Closed and Closing move to Expanding once MainMissionBoard11 is finished. This
			// covers rooms that fixMissionSickroom moved to Closing earlier in the same run.
			if(status.m_status==SickroomStatus.Closed || status.m_status==SickroomStatus.Closing)
			{
				sickroomProxy.ChangeSickroomStatus("Sickroom35", SickroomStatus.Expanding);
			}
		}
	}

	protected void fixMission17()
	{
		MissionProxy missionProxy = (MissionProxy)Facade.RetrieveProxy ("proxy_mission");

		if (missionProxy.isMainlineMissionFinish ("MainMissionBoard16")) {
			// Same pattern as the other region-opening fixes: start the next mission only when the
			// previous one is finished, it is not, and no mission is current.
			if(!missionProxy.isMainlineMissionFinish("MainMissionBoard17") && string.IsNullOrEmpty(missionProxy.CUR_MAINLINE_MISSION))
			{
				missionProxy.SetNewMainlineMission("MainMissionBoard17");
			}
		}
	}

	protected void fixMissSickroom()
	{
		SickroomProxy sickroomProxy = (SickroomProxy)Facade.RetrieveProxy ("proxy_sickroom");
		// Once Sickroom43 has left Closed, rooms 37 to 40 are each moved from Closed to Closing,
		// with one "06-01" notification per room changed.
		if (sickroomProxy.GetSickroomStatusById("Sickroom43").m_status != SickroomStatus.Closed) {
			if(sickroomProxy.GetSickroomStatusById("Sickroom37").m_status==SickroomStatus.Closed)
			{
				sickroomProxy.ChangeSickroomStatus("Sickroom37", SickroomStatus.Closing);
				SendNotification("06-01");
			}
			if(sickroomProxy.GetSickroomStatusById("Sickroom38").m_status==SickroomStatus.Closed)
			{
				sickroomProxy.ChangeSickroomStatus("Sickroom38", SickroomStatus.Closing);
				SendNotification("06-01");
			}
			if(sickroomProxy.GetSickroomStatusById("Sickroom39").m_status==SickroomStatus.Closed)
			{
				sickroomProxy.ChangeSickroomStatus("Sickroom39", SickroomStatus.Closing);
				SendNotification("06-01");
			}
			if(sickroomProxy.GetSickroomStatusById("Sickroom40").m_status==SickroomStatus.Closed)
			{
				sickroomProxy.ChangeSickroomStatus("Sickroom40", SickroomStatus.Closing);
				SendNotification("06-01");
			}
		}
	}

	protected void fixSecretaryTicket()
	{
		ProfileProxy profileProxy=(ProfileProxy) GameFacade.Instance.RetrieveProxy("proxy_profile");
		// Copies four entries of the secretary ticket array, indexed by the enum values cast to
		// int, into the four separate ticket fields. The array must be long enough for each index.
		profileProxy.PROFILE_VO.m_shortSleepTicket=profileProxy.PROFILE_VO.m_secretaryTicket[(int) StorageHouseSecretaryType.ShortRest];
		profileProxy.PROFILE_VO.m_longSleepTicket=profileProxy.PROFILE_VO.m_secretaryTicket[(int) StorageHouseSecretaryType.LongRest];
		profileProxy.PROFILE_VO.m_shortHarvestTicket=profileProxy.PROFILE_VO.m_secretaryTicket[(int) StorageHouseSecretaryType.ShortRestore];
		profileProxy.PROFILE_VO.m_longHarvestTicket=profileProxy.PROFILE_VO.m_secretaryTicket[(int) StorageHouseSecretaryType.LongRestore];
	}

	protected void fixDailyBonus()
	{
		// Discards any stored daily-bonus data and starts from a new object.
		m_pxSave.m_allSavedata.m_dailyBonusVO = new DailyBonusVO ();
	}

	protected void fixRegion9OpenMission()
	{
		MissionProxy missionProxy=(MissionProxy)Facade.RetrieveProxy("proxy_mission");
		if (missionProxy.isMainlineMissionFinish ("MainMissionBoard18")) {
			if(!missionProxy.isMainlineMissionFinish("MainMissionBoard19") && string.IsNullOrEmpty(missionProxy.CUR_MAINLINE_MISSION))
			{
				missionProxy.SetNewMainlineMission("MainMissionBoard19");
			}
		}
	}

	protected void fixMisdiagnosisRate()
	{
		SickroomProxy sickroomProxy=(SickroomProxy)Facade.RetrieveProxy("proxy_sickroom");
		// Sets the misdiagnosis factor to 1.0 for saves where Sickroom4 is no longer Closed. Other
		// saves keep their stored factor.
		if (sickroomProxy.GetSickroomStatusById ("Sickroom4").m_status != SickroomStatus.Closed) {
			ProfileProxy profileProxy=(ProfileProxy)Facade.RetrieveProxy("proxy_profile");
			profileProxy.PROFILE_VO.m_misdiagnosisRateFactor=1.0f;
		}
	}

	protected void addClothingTicket()
	{
		ProfileProxy profileProxy=(ProfileProxy)GameFacade.Instance.RetrieveProxy("proxy_profile");
		// Adds 6 to the current clothing ticket count on each run.
		profileProxy.PROFILE_VO.m_clothingDoctorTicket+=6;
	}

	protected void addGiftID() 
	{
		PatientGiftVO gift = m_pxSave.m_allSavedata.m_patientGiftVO;
		// Empties all four gift lists in place, so the gift object itself and its list references
		// are kept.
		gift.m_GiftId.Clear ();
		gift.m_GiftNum.Clear ();
		gift.m_GiftNums.Clear ();
		gift.m_newGiftId.Clear ();
	}

	protected void addWatchSave()
	{
		// Replaces any stored watch data with a new object.
		m_pxSave.m_allSavedata.m_watchSaveVO = new WatchSaveVO ();
	}

	protected void fixOldItem()
	{
		BuildVO buildInfo = m_pxSave.m_allSavedata.m_buildVO;
		// Clears the six "new" counters. Then every corridor, road, lawn, gate and map item
		// unlocked at or below the current build level is appended to m_oldItemId. Existing
		// entries are not checked, so ids already in the list are added again.
		buildInfo.newcorridor = 0;
		buildInfo.newroad = 0;
		buildInfo.newlawn = 0;
		buildInfo.newgate = 0;
		buildInfo.newitem = 0;
		buildInfo.newsn = 0;
		HospitalProxy hospitalProxy = (HospitalProxy)GameFacade.Instance.RetrieveProxy ("proxy_hospital");
		foreach (ReplaceableGarnishVO vo in hospitalProxy.AvailableCorridor) {
			if(vo.m_unlockLevel <= buildInfo.m_buildLevel)
			{
				buildInfo.m_oldItemId.Add(vo.m_id);
			}
		}
		foreach (ReplaceableGarnishVO vo in hospitalProxy.AvailableRoad) {
			if(vo.m_unlockLevel <= buildInfo.m_buildLevel)
			{
				buildInfo.m_oldItemId.Add(vo.m_id);
			}
		}
		foreach (ReplaceableGarnishVO vo in hospitalProxy.AvailableLawn) {
			if(vo.m_unlockLevel <= buildInfo.m_buildLevel)
			{
				buildInfo.m_oldItemId.Add(vo.m_id);
			}
		}
		foreach (ItemGarnishVO vo in hospitalProxy.AvailableGate) {
			if(vo.m_unlockLevel <= buildInfo.m_buildLevel)
			{
				buildInfo.m_oldItemId.Add(vo.m_id);
			}
		}
		foreach (ItemGarnishVO vo in hospitalProxy.AvailableMapItem) {
			if(vo.m_unlockLevel <= buildInfo.m_buildLevel)
			{
				buildInfo.m_oldItemId.Add(vo.m_id);
			}
		}
	}

	protected void fixTendency16()
	{
		foreach (var doctor in m_pxDoctor.DOCTOR_LIST) {
			TendencyVO tendency = m_pxDoctor.GetTendencyById(doctor.m_tendency);
			
			// Only Tendency16 doctors are changed. The cap is 184, or 224 for HERO and 264 for
			// EPIC. The add cap is round(cap * 1.15): 212, 258 and 304 in turn.
			if(tendency.m_id != "Tendency16")
			{
				continue;
			}
			
			int maxP = 184;
			if(doctor.m_rare == DoctorRareDegree.HERO)
			{
				maxP = 224;
			}
			else if(doctor.m_rare == DoctorRareDegree.EPIC)
			{
				maxP = 264;
			}
			int maxAdd = Mathf.RoundToInt(maxP * 1.15f);
			
			// Each stat is handled on its own. Only when a stationary value is over the cap is it
			// lowered, its add value capped, and the current value clamped to the final value. A
			// stat within the cap keeps its add value even if that value is over maxAdd.
			if(doctor.m_popularSlationary > maxP)
			{
				doctor.m_popularSlationary = maxP;
				if(doctor.m_popularAdd > maxAdd)
				{
					doctor.m_popularAdd = maxAdd;
				}
				if(doctor.m_popular > doctor.GetFinalPopular())
				{
					doctor.m_popular = doctor.GetFinalPopular();
				}
			}
			if(doctor.m_intellectSlationary > maxP)
			{
				doctor.m_intellectSlationary = maxP;
				if(doctor.m_intellectAdd > maxAdd)
				{
					doctor.m_intellectAdd = maxAdd;
				}
				if(doctor.m_intellect > doctor.GetFinalIntellect())
				{
					doctor.m_intellect = doctor.GetFinalIntellect();
				}
			}
			if(doctor.m_strengthSlationary > maxP)
			{
				doctor.m_strengthSlationary = maxP;
				if(doctor.m_strengthAdd > maxAdd)
				{
					doctor.m_strengthAdd = maxAdd;
				}
				if(doctor.m_strength > doctor.GetFinalStrength())
				{
					doctor.m_strength = doctor.GetFinalStrength();
				}
			}
		}
	}

	protected void fixTendency19()
	{
		foreach (var doctor in m_pxDoctor.DOCTOR_LIST) {
			TendencyVO tendency = m_pxDoctor.GetTendencyById(doctor.m_tendency);
			
			// Only Tendency19 doctors are changed. The cap is 284, or CeilToInt(227.2) = 228 for
			// HERO, and stays 284 for EPIC. The add caps are round(284 * 1.15) = 327 and round(228
			// * 1.15) = 262.
			if(tendency.m_id != "Tendency19")
			{
				continue;
			}
			
			int maxP = 284;
			if(doctor.m_rare == DoctorRareDegree.HERO)
			{
				maxP = Mathf.CeilToInt(227.2f);
			}
			else if(doctor.m_rare == DoctorRareDegree.EPIC)
			{
				maxP = 284;
			}
			int maxAdd = Mathf.RoundToInt(maxP * 1.15f);
			
			// The per-stat rule matches fixTendency16: the add value is capped and the current
			// value clamped only when that stat's stationary value was over the cap.
			if(doctor.m_popularSlationary > maxP)
			{
				doctor.m_popularSlationary = maxP;
				if(doctor.m_popularAdd > maxAdd)
				{
					doctor.m_popularAdd = maxAdd;
				}
				if(doctor.m_popular > doctor.GetFinalPopular())
				{
					doctor.m_popular = doctor.GetFinalPopular();
				}
			}
			if(doctor.m_intellectSlationary > maxP)
			{
				doctor.m_intellectSlationary = maxP;
				if(doctor.m_intellectAdd > maxAdd)
				{
					doctor.m_intellectAdd = maxAdd;
				}
				if(doctor.m_intellect > doctor.GetFinalIntellect())
				{
					doctor.m_intellect = doctor.GetFinalIntellect();
				}
			}
			if(doctor.m_strengthSlationary > maxP)
			{
				doctor.m_strengthSlationary = maxP;
				if(doctor.m_strengthAdd > maxAdd)
				{
					doctor.m_strengthAdd = maxAdd;
				}
				if(doctor.m_strength > doctor.GetFinalStrength())
				{
					doctor.m_strength = doctor.GetFinalStrength();
				}
			}
		}
	}

	protected void fixRegion10OpenMission()
	{
		MissionProxy missionProxy=(MissionProxy)Facade.RetrieveProxy("proxy_mission");
		// Starts MainMissionBoard23 when MainMissionBoard22 is finished, MainMissionBoard23 is
		// not, and no mainline mission is current.
		if (missionProxy.isMainlineMissionFinish ("MainMissionBoard22")) {
			if(!missionProxy.isMainlineMissionFinish("MainMissionBoard23") && string.IsNullOrEmpty(missionProxy.CUR_MAINLINE_MISSION))
			{
				missionProxy.SetNewMainlineMission("MainMissionBoard23");
			}
		}
	}

	protected void fixABTestID()
	{
		// The int overload of Random.Range excludes its upper bound, so the id falls in 1 to 100.
		m_pxSave.m_allSavedata.m_abTestID = UnityEngine.Random.Range(1, 101);
	}

	protected void fixDoctorComeFrom()
	{
		ProfileProxy profileProxy=(ProfileProxy)Facade.RetrieveProxy("proxy_profile");
		foreach (var doctor in m_pxDoctor.DOCTOR_LIST) {
			// Every doctor is first reset to SYSTEM with no source id. The avatar doctor becomes
			// AVATAR. A doctor with a device value becomes FRIEND. All others are looked up in the
			// setting files.
			doctor.m_comeFrom=(int)DoctorVO.COMEFROM.SYSTEM;
			doctor.m_comeFromID=string.Empty;
			
			if (profileProxy.PROFILE_VO.m_avatarDoctor == doctor.m_id) {
				doctor.m_comeFrom=(int)DoctorVO.COMEFROM.AVATAR;
			}
			else if( !string.IsNullOrEmpty(doctor.m_device))
			{
				doctor.m_comeFrom=(int)DoctorVO.COMEFROM.FRIEND;
			}
			else
			{
				GameDataProxy gameDateProxy = (GameDataProxy)Facade.RetrieveProxy ("proxy_game_data");
				// The setting files are loaded again for each doctor that reaches this branch. A
				// match in the special file gives PAIDORFREE.
				List<DoctorVO> tempArray = gameDateProxy.LoadSettingFile ("Settings/DefaultDoctors_Sprcial", typeof(List<DoctorVO>)) as List<DoctorVO>;
				foreach(var d in tempArray)
				{
					if(d.m_uniqueID == doctor.m_uniqueID)
					{
						doctor.m_comeFrom= (int)DoctorVO.COMEFROM.PAIDORFREE;
						if(doctor.m_rare == DoctorRareDegree.EPIC)
						{
							doctor.m_isLock = true;
						}
						break;
					}
				}
				
				// The hire-type files are checked after the special file, and a later match
				// overwrites an earlier one. A doctor listed in both ends as HIRETYPE. A doctor in
				// several hire-type files keeps the last one in this array. In every case an EPIC
				// match also sets m_isLock.
				string[] comeFromList = new string[]{"HireType1","HireType2","HireType3","HireType6","HireType7","HireType8","HireType9","HireType10"};
				foreach(var comeFrom in comeFromList)
				{
					tempArray = gameDateProxy.LoadSettingFile ("Settings/DefaultDoctors_" + comeFrom, typeof(List<DoctorVO>)) as List<DoctorVO>;
					foreach(var d in tempArray)
					{
						if(d.m_uniqueID == doctor.m_uniqueID)
						{
							doctor.m_comeFrom=(int)DoctorVO.COMEFROM.HIRETYPE;
							doctor.m_comeFromID=comeFrom;
							if(doctor.m_rare == DoctorRareDegree.EPIC)
							{
								doctor.m_isLock = true;
							}
							break;
						}
					}
				}
			}
		}
	}
	
	protected void fixDoctorWatchSickSkill()
	{
		SickProxy sickProxy=(SickProxy)Facade.RetrieveProxy("proxy_sick");
		foreach (var doctor in m_pxDoctor.DOCTOR_LIST) {
			// A doctor is handled once, on its first skilled sick id that starts with "Watch". The
			// break stops any second call to createDoctorSickSkill for the same doctor.
			for (int i=0; i<doctor.m_skilledSick.Count; i++) {
				if(doctor.m_skilledSick[i].StartsWith("Watch"))
				{
					GameUtils.createDoctorSickSkill(sickProxy,doctor);
					break;
				}
			}
		}
	}

	protected void fixRegion11OpenMission()
	{
		MissionProxy missionProxy=(MissionProxy)Facade.RetrieveProxy("proxy_mission");
		if (missionProxy.isMainlineMissionFinish ("MainMissionBoard26")) {
			if(!missionProxy.isMainlineMissionFinish("MainMissionBoard27") && string.IsNullOrEmpty(missionProxy.CUR_MAINLINE_MISSION))
			{
				missionProxy.SetNewMainlineMission("MainMissionBoard27");
			}
		}
	}

	protected void fixDoctorWorkingStatues()
	{
		EastWorldMissionProxy eastMissionProxy = (EastWorldMissionProxy)Facade.RetrieveProxy ("proxy_eastworld_mission");

		List<string> officeDoctorIds=new List<string>();
		// Collects the doctors that are hired and assigned to a room that is not Closed.
		// Duplicates do not matter because the list is only used for Contains.
		foreach(var sickroom in m_pxSickroom.SICKROOM_STATUS_LIST)
		{
			if(sickroom.m_status != SickroomStatus.Closed && 
				!string.IsNullOrEmpty(sickroom.m_doctor) 
				&& m_pxDoctor.HasHiredDoctor(sickroom.m_doctor)) {
					officeDoctorIds.Add(sickroom.m_doctor);
			}
		}
		
		foreach (var doctor in m_pxDoctor.DOCTOR_LIST) {
			// Out-work takes priority over a room assignment. Every other doctor becomes Office if
			// listed above, and Idle otherwise.
			if(eastMissionProxy.isOutWorkInEast(doctor.m_id))
			{
				doctor.m_workingStatues=DoctorStates.OutWork;
				continue;
			}
		
			if(officeDoctorIds.Contains(doctor.m_id))
			{
				doctor.m_workingStatues=DoctorStates.Office;
			}
			else
			{
				doctor.m_workingStatues=DoctorStates.Idle;
			}
		}
		officeDoctorIds.Clear ();
	}

	protected void fixDoctorWorkingInfoToStr()
	{
		EastWorldMissionProxy eastMissionProxy = (EastWorldMissionProxy)Facade.RetrieveProxy ("proxy_eastworld_mission");
		if (eastMissionProxy.EASTWORLDSAVE == null || eastMissionProxy.EASTWORLDSAVE.m_missionStauts == null) {
			return;
		}

		foreach(var missionInfo in eastMissionProxy.EASTWORLDSAVE.m_missionStauts)
		{
			// Each mission gets a new three-slot list of doctor ids. Slots with no doctor entry,
			// or a null one, stay null. For example, two doctor entries give [id0, id1, null]. A
			// fourth entry, if present, becomes the NPC doctor; otherwise the NPC doctor is null.
			missionInfo.m_doctorInfoStr=new List<string>();
			missionInfo.m_doctorInfoStr.Clear();
			for(int i=0;i<3;i++)
			{
				missionInfo.m_doctorInfoStr.Add(null);
			}

			for(int i=0;i<3;i++)
			{
				if(missionInfo.m_doctorInfo.Count >i )
				{
					if(missionInfo.m_doctorInfo[i]==null)
					{
						missionInfo.m_doctorInfoStr[i]=null;
					}
					else
					{
						missionInfo.m_doctorInfoStr[i]=missionInfo.m_doctorInfo[i].m_id;
					}
				}
			}
			missionInfo.m_npcDoctor = missionInfo.m_doctorInfo.Count >=4? missionInfo.m_doctorInfo[3]:null;
		}
	}	

	protected void fixFreshmanAdd()
	{
		EastWorldMissionProxy eastMissionProxy = (EastWorldMissionProxy)Facade.RetrieveProxy ("proxy_eastworld_mission");
		// Does nothing when there is no east-world save. Otherwise it calls addDoctor once.
		if (eastMissionProxy.EASTWORLDSAVE == null) {
			return;
		}
		eastMissionProxy.addDoctor ();
	}

	protected void fixFreshmanMission()
	{
		EastWorldMissionProxy eastMissionProxy = (EastWorldMissionProxy)Facade.RetrieveProxy ("proxy_eastworld_mission");
		// Requires both the east-world save and its mission list before changing freshman ids.
		if (eastMissionProxy.EASTWORLDSAVE == null || eastMissionProxy.EASTWORLDSAVE.m_missionStauts == null) {
			return;
		}
		eastMissionProxy.changeFreshmanId ();
	}
	
	protected void fixDoctorSkillMaxError()
	{
		// Snaps each skilled experience down to the highest threshold it has reached. For example,
		// with adept at 100 and specialist at 300, 250 becomes 100 and 300 or more becomes 300. A
		// value below adept is set to the familiar threshold, which can raise it. Each skilled
		// sick id must already have an m_sickExp entry.
		foreach (var doctor in m_pxDoctor.DOCTOR_LIST) {
			foreach(var skilledSick in doctor.m_skilledSick)
			{
				var sickInfo=m_pxSick.GetSickById(skilledSick);
				if(doctor.m_sickExp[skilledSick] >= sickInfo.m_skillExpSpecialist)
				{
					doctor.m_sickExp[skilledSick] = sickInfo.m_skillExpSpecialist;
				}
				else if(doctor.m_sickExp[skilledSick] >= sickInfo.m_skillExpAdept)
				{
					doctor.m_sickExp[skilledSick] = sickInfo.m_skillExpAdept;
				}
				else
				{
					doctor.m_sickExp[skilledSick] = sickInfo.m_skillExpFamiliar;
				}
			}
		}
	}
	
	protected void fixNewMapBuildOffset()
	{
		BuildVO buildInfo = m_pxSave.m_allSavedata.m_buildVO;
		int lostItemCount = 0;

		// Moves each stored item 14 rows down, to y + 14, and keeps the moved copy only if it
		// lands on a garnish tile. Positions are packed as x * 100000 + y, which stays unique
		// while y is below 100000.
		Dictionary<int, GridItemVO> oldItem = new Dictionary<int, GridItemVO> ();
		foreach (GridItemVO item in buildInfo.m_item) {
			int xx = item.x;
			int yy = item.y + 14;
			if( !IsStaticItemEditableGarnish(xx,yy) ){
				continue;
			}

			GridItemVO newItem = new GridItemVO ();
			newItem.x = xx;
			newItem.y = yy;
			newItem.name = item.name;
			newItem.prename = item.prename;
			oldItem[newItem.x * 100000 + newItem.y] = newItem;
		}

		Dictionary<int, GridItemVO> currentItems = new Dictionary<int, GridItemVO> ();
		foreach (GridItemVO item in buildInfo.m_item) {
			currentItems [item.x * 100000 + item.y] = item;
		}

		List<int> shiftedKeys = new List<int> (oldItem.Keys);
		foreach (int key in shiftedKeys) {
			// A current item that is not "NULL" at a shifted position wins over the moved copy. If
			// the moved copy was also not "NULL", it is counted as lost.
			if( currentItems.ContainsKey(key) && currentItems[key].name != "NULL"  ){
				if( oldItem[key].name != "NULL" ){
					lostItemCount++;
				}
				oldItem[key].name = currentItems[key].name;
				oldItem[key].prename = currentItems[key].prename;
			}
		}

		List<int> currentKeys = new List<int> (currentItems.Keys);
		foreach (int key in currentKeys) {
			GridItemVO itemVO = currentItems[key];
			// Current items on garnish tiles that no moved copy reached are kept as they are.
			if( !oldItem.ContainsKey(key) && IsStaticItemEditableGarnish (itemVO.x, itemVO.y) ){
				oldItem[key] = itemVO;
			}
		}

		// The item list is rebuilt from the merged map, keeping only entries on garnish tiles.
		buildInfo.m_item.Clear ();
		foreach (GridItemVO item in oldItem.Values) {
			if( IsStaticItemEditableGarnish(item.x,item.y) ){
				buildInfo.m_item.Add (item);
			} else {
				lostItemCount++;
			}
		}
		// Each lost item pays 100000 coins and 1 gem, with gems capped at 30. For example, 3 lost
		// items give 300000 coins and 3 gems, and 40 lost give 4000000 coins and 30 gems.
		int coinCompensation = lostItemCount * 100000;
		int gemCompensation = lostItemCount;
		if (gemCompensation > 30) {
			gemCompensation = 30;
		}
		
		oldItem.Clear ();
		currentItems.Clear ();
		ProfileProxy profileProxy = (ProfileProxy)GameFacade.Instance.RetrieveProxy ("proxy_profile");
		if (coinCompensation > 0) {
			profileProxy.UpdateCoin (coinCompensation);
		}
		if (gemCompensation > 0) {
			profileProxy.AddGem (gemCompensation, "fixNewMapBuildOffset");
		}
	}

	private bool IsStaticItemEditableGarnish(int x, int y)
	{
		// The static-item scan runs once per command instance. Later calls only search the cached
		// list, which is a linear Contains.
		if(m_garnishTileIDs == null)
		{
			m_garnishTileIDs = new List<int>();
			GameDataProxy dataProxy = (GameDataProxy)Facade.RetrieveProxy ("proxy_game_data");
			List<StaticItemVO> items = dataProxy.TILE_MAP_DATA.m_staticItems;
			foreach(StaticItemVO sItem in items)
			{
				if( sItem.m_type == 24 )
				{
					m_garnishTileIDs.Add(sItem.m_x * 100000 + sItem.m_y);
				}	
			}
		}
		return m_garnishTileIDs.Contains(x * 100000 + y);
	}
	
	
	protected void fixMissedSickrooms()
	{
		MissionProxy missionProxy = (MissionProxy)Facade.RetrieveProxy("proxy_mission");
		SickroomProxy sickroomProxy = m_pxSickroom;
		MapRegionStatusVO mapRegion = m_pxSave.m_allSavedata.m_mapRegionStatus;
		// Checks regions 10, 9 and 8 in that order with their mission and room ids, and only the
		// first match applies. When the region is the latest one, its sick index is 4, its room is
		// still Closed and its mission is finished, the sick index returns to 0.
		if( missionProxy.isMainlineMissionFinish("MainMissionBoard27") && mapRegion.m_maxRegion == 10 && mapRegion.m_maxSickInRegion == 4 && sickroomProxy.GetSickroomStatusById("Sickroom61").m_status == SickroomStatus.Closed){
			mapRegion.m_maxSickInRegion = 0;
		}else if( missionProxy.isMainlineMissionFinish("MainMissionBoard23") && mapRegion.m_maxRegion == 9 && mapRegion.m_maxSickInRegion == 4 && sickroomProxy.GetSickroomStatusById("Sickroom55").m_status == SickroomStatus.Closed){
			mapRegion.m_maxSickInRegion = 0;
		}else if( missionProxy.isMainlineMissionFinish("MainMissionBoard19") && mapRegion.m_maxRegion == 8 && mapRegion.m_maxSickInRegion == 4 && sickroomProxy.GetSickroomStatusById("Sickroom49").m_status == SickroomStatus.Closed){
			mapRegion.m_maxSickInRegion = 0;
		}
	}
	
	protected void fixTuituDoctor()
	{
		EastWorldMissionProxy eastProxy=(EastWorldMissionProxy)Facade.RetrieveProxy("proxy_eastworld_mission");
		// For east rank 46 or lower, a player who does not have DoctorTuiTu1_0_0 is sent it as a
		// single-doctor reward through "07-02". A player who already has it gets nothing.
		if( eastProxy.CurEastRank <= 46){
			DoctorProxy dp = (DoctorProxy)Facade.RetrieveProxy("proxy_doctor");
			if( dp.GetDoctorById("DoctorTuiTu1_0_0") == null){
				RewardVO[] rewards = new RewardVO[]{new RewardVO(RewardType.DOCTOR, 1, "DoctorTuiTu1_0_0")};
				SendNotification("07-02", rewards);
			}
		}
	}
	#endregion
}
