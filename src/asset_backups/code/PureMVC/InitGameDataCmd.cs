/*
 * Loads static game tables and the player's save at startup, then spreads both across every
 * registered proxy. Execute fetches the data, save and localization proxies, calls Read on the
 * first two and loads a string table. It then calls initing, which logs start-up events and calls
 * Load on the data and save proxies. initing hands each proxy its static tables first and then its
 * part of the shared save collection. It finishes by picking the next step from the lock state and
 * the upload flag.
 */
using PureMVC.Interfaces;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 加载游戏数据
/// </summary>
public class InitGameDataCmd : PureMVC.Patterns.SimpleCommand
{
	/// <summary>
	/// Sent unchanged as the body of the "01-02" notification; nothing shown here adds to it.
	/// </summary>
	List<string> m_excaption = new List<string>();

	public InitGameDataCmd()
	{ }

	override public void Execute(INotification notification)
	{
		AudioMgr audioMgr = AudioMgr.SharedInstance;

		// Proxies are looked up by string key and cast with `as`, so an unregistered key or a
		// wrong type gives null, and the first call on it throws NullReferenceException.
		GameDataProxy gameDataProxy = Facade.RetrieveProxy("proxy_game_data") as GameDataProxy;
		SaveDataProxy saveDataProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
		LocalizationProxy localizationProxy = Facade.RetrieveProxy("proxy_localization") as LocalizationProxy;

		// Read runs here for both proxies, before initing calls Load on them, so this order holds
		// on every start-up.
		gameDataProxy.Read();
		saveDataProxy.Read();

		//加载字符串表
		if (!localizationProxy.LoadCachedStringTable())
		{
			// Fallback when no cached table could be loaded; null is passed because no cached
			// source exists.
			StringTable.Load(null);
		}

		initing();
	}

	protected void initing()
	{
		// Sent on every launch, before any proxy is loaded.
		PrintGameInfo.SendTempEvent(new EventsInfo("GameStartInit", string.Empty)); //游戏开始时向服务器发送log重要log请临时

		// 区分是被同学诅咒给玩坏游戏以及第一次安装游戏，没区别，反正就是第一次打开游戏
		if (!PlayerPrefs.HasKey("FirstTimeOpenGame"))
		{
			PrintGameInfo.SendTempEvent(new EventsInfo("FirstTimeOpenGame", string.Empty));//游戏开始时向服务器发送log重要log请临时
			// The key is written only after the first-open event, so that event fires once for as
			// long as PlayerPrefs keeps the key.
			PlayerPrefs.SetInt("FirstTimeOpenGame", 1);

		}

		// These are fetched again rather than passed in from Execute; both lookups use the same
		// keys.
		GameDataProxy gameDataProxy = Facade.RetrieveProxy("proxy_game_data") as GameDataProxy;
		SaveDataProxy saveDataProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
		SickroomProxy sickroomProxy = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
		SickProxy sickProxy = Facade.RetrieveProxy("proxy_sick") as SickProxy;
		MapRegionProxy mapRegionProxy = Facade.RetrieveProxy("proxy_map_region") as MapRegionProxy;
		ProfileProxy profileProxy = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
		DoctorProxy doctorProxy = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
		NameProxy nameProxy = Facade.RetrieveProxy("proxy_name") as NameProxy;
		PatientProxy patientProxy = Facade.RetrieveProxy("proxy_patient") as PatientProxy;
		EventProxy eventProxy = Facade.RetrieveProxy("proxy_event") as EventProxy;
		NotificationProxy notificationProxy = Facade.RetrieveProxy("proxy_notification") as NotificationProxy;
		TimelineProxy timelineProxy = Facade.RetrieveProxy("proxy_timeline") as TimelineProxy;
		BridgeProxy bridgeProxy = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
		SoundProxy soundProxy = Facade.RetrieveProxy("proxy_sound") as SoundProxy;
		DailyBonusProxy dailyBonusProxy = Facade.RetrieveProxy("proxy_daily_bouns") as DailyBonusProxy;
		LeaderboardProxy leaderboardProxy = Facade.RetrieveProxy("proxy_leaderboard") as LeaderboardProxy;
		DealProxy dealProxy = Facade.RetrieveProxy("proxy_deal") as DealProxy;
		SpyProxy spyProxy = Facade.RetrieveProxy("proxy_spy") as SpyProxy;
		TroubleProxy troubleProxy = Facade.RetrieveProxy("proxy_trouble") as TroubleProxy;
		AdProxy adProxy = Facade.RetrieveProxy("proxy_ad") as AdProxy;
		RecruitProxy recruitProxy = Facade.RetrieveProxy("proxy_recruit") as RecruitProxy;
		SaverTransferProxy saverTransferProxy = Facade.RetrieveProxy("proxy_saver_transfer") as SaverTransferProxy;
		GiftPackProxy giftPackProxy = Facade.RetrieveProxy("proxy_gift_pack") as GiftPackProxy;
		DiscountProxy discountProxy = Facade.RetrieveProxy("proxy_discount") as DiscountProxy;
		BillboardProxy billboardProxy = Facade.RetrieveProxy("proxy_billboard") as BillboardProxy;
		MissionProxy missionProxy = Facade.RetrieveProxy("proxy_mission") as MissionProxy;
		AchievementProxy achievementProxy = Facade.RetrieveProxy("proxy_achievement") as AchievementProxy;
		PromotionProxy promotionProxy = Facade.RetrieveProxy("proxy_promotion") as PromotionProxy;
		SettingProxy settingProxy = Facade.RetrieveProxy("proxy_setting") as SettingProxy;
		TwoDcodeProxy twoDcodeProxy = Facade.RetrieveProxy("proxy_twodcode") as TwoDcodeProxy;
		WuKongProxy wuKongProxy = Facade.RetrieveProxy("proxy_wukong") as WuKongProxy;
		RemoteConfigProxy remoteConfigProxy = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
		IAPProxy iapProxy = Facade.RetrieveProxy("proxy_iap") as IAPProxy;

		HospitalProxy hospitalProxy = Facade.RetrieveProxy("proxy_hospital") as HospitalProxy;
		NarrativeProxy narrativeProxy = Facade.RetrieveProxy("proxy_narrative") as NarrativeProxy;
		PatientGiftProxy patientGiftProxy = Facade.RetrieveProxy("proxy_patient_gift") as PatientGiftProxy;


		WatchProxy watchProxy = Facade.RetrieveProxy("proxy_watch") as WatchProxy;
		ChangEProxy changEProxy = Facade.RetrieveProxy("proxy_change") as ChangEProxy;

		EastWorldMissionProxy eastWorldMissionProxy = Facade.RetrieveProxy("proxy_eastworld_mission") as EastWorldMissionProxy;
		ChristmasSockProxy christmasSockProxy = Facade.RetrieveProxy("proxy_christmas_sock") as ChristmasSockProxy;
		StatueProxy statueProxy = Facade.RetrieveProxy("proxy_statue") as StatueProxy;
		TempDataProxy tempDataProxy = Facade.RetrieveProxy("proxy_temp_data") as TempDataProxy;

		PillProxy pillProxy = Facade.RetrieveProxy("proxy_pill") as PillProxy;

		// 为什么分开两部分是为了，方便公共的数据不用读多次。	
		gameDataProxy.Load();

		// A false result from Load marks the session as a first play; true means a save was
		// restored.
		bridgeProxy.IS_FIRST_PLAY = !saveDataProxy.Load();

		// 设置数据
		profileProxy.SetData(gameDataProxy.TIME_COST_DATA);
		sickroomProxy.SetSickroomData(gameDataProxy.SICKROOMS_DATA);
		sickProxy.SetSickData(gameDataProxy.SICKS_DATA, gameDataProxy.SICK_CLASSIFY_DATA);
		mapRegionProxy.SetMapRegion(gameDataProxy.FLOWERS_DATA, gameDataProxy.LEAFS_DATA);
		// Eight separate appearance and trait tables make up the doctor data; the argument order
		// must match SetDoctorDatas.
		doctorProxy.SetDoctorDatas(
			gameDataProxy.CONSTELLATIONS,
			gameDataProxy.TENDENCIVES,
			gameDataProxy.TRAININGS,
			gameDataProxy.CAT_PATTERN_DATA,
			gameDataProxy.COLOR_GROUP_DATA,
			gameDataProxy.CLOTHING_GROUP_DATA,
			gameDataProxy.FACE_AVATAR_DATA,
			gameDataProxy.DESIGNER_DATA);
		// The forbidden-name table goes in with the first and last name tables.
		nameProxy.SetNameData(gameDataProxy.FIRST_NAME_DATA, gameDataProxy.LAST_NAME_DATA, gameDataProxy.FORBID_NAME_DATA);
		patientProxy.SetPatients(gameDataProxy.PATIENT_DATA);
		eventProxy.SetEvents(gameDataProxy.EVENT_DATA);
		// Story nodes and the timeline table are set together.
		timelineProxy.SetStoryNodeData(gameDataProxy.STORY_NODE_DATA, gameDataProxy.STORY_TIME_LINE_DATA);
		leaderboardProxy.SetSickLeaderboard(gameDataProxy.SICK_LEADERBOARD_DATA, gameDataProxy.SATISFACTION_LEADERBOARD_DATA);
		dealProxy.SetBeggarData(gameDataProxy.BEGGAR_DATA);
		recruitProxy.SetHireTypeData(gameDataProxy.HIRE_TYPE_DATA, gameDataProxy.DOCTOR_LOCKED_DATA);
		giftPackProxy.SetGiftPackData(gameDataProxy.GIFT_PACK_DATA);
		missionProxy.SetMissionData(gameDataProxy.MAINLINE_MISSION_DATA, gameDataProxy.URGENCY_MISSION_DATA);
		achievementProxy.SetAchievementSettingInfo(gameDataProxy.ACHIEVEMENT_DATA);
		// Both this proxy and the next one receive the same REDPACK_DATA table.
		wuKongProxy.SetData(gameDataProxy.REDPACK_DATA);
		changEProxy.SetData(gameDataProxy.REDPACK_DATA);

		// Corridor, road and lawn replacement tables, plus gate and item tables, all go to the
		// hospital proxy in one call.
		hospitalProxy.SetReplaceDatas(gameDataProxy.REPLACE_CORRIDOR, gameDataProxy.REPLACE_ROAD, gameDataProxy.REPLACE_LAWN,
			gameDataProxy.ITEM_GATE, gameDataProxy.ITEM_ITEM);

		narrativeProxy.SetData(gameDataProxy.SICK_JOKE_DATA, gameDataProxy.PATIENT_COMPLAIN);
		patientGiftProxy.SetData(gameDataProxy.COLLECTIBLE_GIFT_DATA, gameDataProxy.DROPPED_GROUP_DATA, gameDataProxy.DROPPED_ITEM_DATA);

		// Puzzle data is set on this proxy in a separate call before its main SetData.
		eastWorldMissionProxy.SetPuzzleData(gameDataProxy.PUZZLE_DATA);
		eastWorldMissionProxy.SetData(gameDataProxy.EASTWORLD_MISSION_DATA, gameDataProxy.CITY_INFO_DATA, gameDataProxy.NPC_HOSPITAL_NAME,
			gameDataProxy.EAST_LEADERBOARD_DATA, gameDataProxy.CAR_INFO_DATA, gameDataProxy.CURE_ITEM_DATA, gameDataProxy.EAST_MISSION_RESULT_DATA,
			gameDataProxy.AI_PATH_DATA, gameDataProxy.EAST_SHOP_DATA);

		// Only the watch-sick table is given here; the proxy's saved state comes later.
		watchProxy.SetData(gameDataProxy.WATCH_SICK_DATA);
		statueProxy.SetData(gameDataProxy.STATUE_DATA, gameDataProxy.PEDESTAL_DATA, gameDataProxy.PLANTS_DATA);

        // Three pill tables go in one call, in this order: pills, patients, diseases.
        pillProxy.SetPillData(gameDataProxy.PILL_DATA, gameDataProxy.PILL_PATIENT_DATA, gameDataProxy.PILL_DISEASE_DATA);

        // 载入存档
        profileProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		// Each proxy below reads its own part from the same shared m_allSavedata collection.
		mapRegionProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		doctorProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		giftPackProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		eventProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		timelineProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		sickroomProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		soundProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		dailyBonusProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		leaderboardProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		dealProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		spyProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		troubleProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		adProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		recruitProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		saverTransferProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		discountProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		billboardProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		missionProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		achievementProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		promotionProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		settingProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		twoDcodeProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		wuKongProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		remoteConfigProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		iapProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		watchProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		changEProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		eastWorldMissionProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		christmasSockProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		statueProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		tempDataProxy.LoadSaveData(saveDataProxy.m_allSavedata);
		// The pill proxy is the last one to receive saved state.
		pillProxy.LoadSaveData(saveDataProxy.m_allSavedata);

        // Logged only after all static data and saves have been applied.
        PrintGameInfo.SendTempEvent(new EventsInfo("GameFinishInit", string.Empty));

		// Both conditions are needed: if the game is locked but no Login instance exists, control
		// falls through to the other two branches.
		if (Login.Instance != null && saverTransferProxy.IS_GAME_LOCKED == true)
		{
			// The profile's cloud save code is handed to the login screen, and neither
			// notification is sent.
			Login.Instance.SetSaverUploadCode(profileProxy.PROFILE_VO.m_cloudSaverCode);
		}
		else if (SaveDataProxy.UPLOAD_SAVER)
		{
			// Taken when the static UPLOAD_SAVER flag is set and the first branch was not taken.
			SendNotification("20-01");
		}
		else
		{          			
			// The default path sends "01-02" with the list as its body.
			SendNotification("01-02", m_excaption);
		}
	}
}
