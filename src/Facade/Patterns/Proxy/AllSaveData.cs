/*
 * Root of the saved game: one object holds each proxy's part. The parts are grouped as save info,
 * profile and settings, doctors, missions and story, shop and rewards, building and watch, the
 * east world, and loose key:value strings. The constructor fills in a new game: it stamps the
 * creation time and an A/B group and creates some of the parts up front, while the others stay
 * null.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 全部存档数据，SaveDataProxy 用 XmlSerializer 读写；各 Proxy 在 LoadSaveData 中取用自己的部分
/// 为 null 的部分由对应的 Proxy 在读档时创建
/// </summary>
[Serializable]
public class AllSaveData
{
	// 存档信息
	public float m_version;
	public string m_gameVersion;
	public string m_deviceId;
	public string m_subChannel;
	public double m_createTime;
	public int m_abTestID;

	// 玩家与设置
	public ProfileVO m_profileVO;
	public SettingsVO m_settingsVO;
	public MapRegionStatusVO m_mapRegionStatus;
	public List<SickroomStatusVO> m_sickroomStatus;

	// 医生
	public List<DoctorVO> m_doctors;
	public List<string> m_storedDoctors;
	public List<string> m_workdingDoctors;
	public List<string> m_unlockedTraining;
	public List<string> m_newTraining;
	public List<string> m_doctorHaveSee;
	public List<string> m_handbookDoctors;
	public List<string> m_handbookNewDoctors;
	public List<string> m_handbookDisDoctors;
	public List<string> m_faceihave;
	public List<string> m_bodyihave;
	public List<string> m_haveSeeClothingGroupsId;
	public List<string> m_haveSeeFaceAvatarsId;
	public RecruitStatusVO m_recruitStatus;
	public List<string> m_unlockedDoctors;

	// 任务、成就、事件、剧情
	public MissionStatusVO m_missionStatus;
	public List<AchievementVO> m_achievementStatus;
	public bool m_newAchievement;
	public List<EventStatusVO> m_eventStatus;
	public List<string> m_unlockedStoryNode;
	public List<string> m_newStoryNode;
	public List<string> m_fetchedTimeline;
	public LeaderboardVO m_leaderboard;

	// 商店、礼包、广告、奖励
	public GiftPackStatusVO m_giftPackStatus;
	public DiscountStatusVO m_discountStatus;
	public SickAdStatusVO m_sickADStatus;
	public DailyBonusVO m_dailyBonusVO;
	public PatientGiftVO m_patientGiftVO;
	public PillStatuesVO m_pillStatuesVO;
	public int m_newstAnnoucementNum;

	// 装修、手表
	public BuildVO m_buildVO;
	public WatchSaveVO m_watchSaveVO;

	// 东方世界
	public EastWorldStatusVO m_eastWorldStatusVO;
	public List<PuzzleGetedVO> m_puzzleGetedVO;
	public List<int> m_eastLeaderboardRanks;
	public EastStatueDroppedVO m_eastStatueDroppedVO;
	public EastStatuesBuildVO m_eastStatuesBuildVO;

	// 临时数据 "key:value"
	public List<string> m_tmpSavedData;

	public AllSaveData()
	{
		// 新游戏：当前存档版本，不需要 CompatibilityCheckCmd 的旧存档修正
		m_version = GameDefines.SAVE_DATA_VERSION;
		// Stored as seconds elapsed since GameDefines.STANDARD_TIME on the local clock; a game
		// made one day after that time stores 86400.
		m_createTime = DateTime.Now.Subtract(GameDefines.STANDARD_TIME).TotalSeconds;
		// Random.Range on ints excludes the upper bound, so the A/B group is 1 to 100, never 0 or
		// 101.
		m_abTestID = UnityEngine.Random.Range(1, 101);

		// Lists such as m_doctors and m_sickroomStatus, and parts such as m_watchSaveVO, are not
		// created here and start as null.
		m_profileVO = new ProfileVO();
		m_settingsVO = new SettingsVO();
		m_haveSeeClothingGroupsId = new List<string>();
		m_haveSeeFaceAvatarsId = new List<string>();
		m_unlockedDoctors = new List<string>();
		m_missionStatus = new MissionStatusVO();
		m_achievementStatus = new List<AchievementVO>();
		// DailyBonusVO's own constructor fills in the seven default daily rewards.
		m_dailyBonusVO = new DailyBonusVO();
		m_patientGiftVO = new PatientGiftVO();
		m_pillStatuesVO = new PillStatuesVO();
		m_buildVO = new BuildVO();
		m_eastWorldStatusVO = new EastWorldStatusVO();
		m_puzzleGetedVO = new List<PuzzleGetedVO>();
		m_tmpSavedData = new List<string>();
	}
}
