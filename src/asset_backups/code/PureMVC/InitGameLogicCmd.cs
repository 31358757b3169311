/*
 * Runs the game's startup sequence after the loading stage passes in a list of error strings; a
 * non-empty list is logged and nothing else happens. Otherwise it walks a fixed chain of proxy
 * calls and notifications, each in its own try/catch, so the log names the step that failed. Most
 * failures return at once, which skips every later step, the closing 01-03 notification and the
 * SDK setup. Values pass between steps: elapsed time from the profile feeds each sickroom, and the
 * first-play and first-today flags on the bridge proxy drive the starter doctors, the analytics
 * event and the daily gift reset. initSDK runs last and carries on past its own failures.
 */
using PureMVC.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 初始化游戏
/// </summary>
public class InitGameLogicCmd : PureMVC.Patterns.SimpleCommand
{
	public InitGameLogicCmd()
	{ }

	override public void Execute(INotification notification)
	{
		// Every proxy is looked up before any step runs, so all of them are resolved even when the
		// error list ends the command early.
		BridgeProxy bridgeProxy = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
		GameDataProxy gameDataProxy = Facade.RetrieveProxy("proxy_game_data") as GameDataProxy;
		SoundProxy soundProxy = Facade.RetrieveProxy("proxy_sound") as SoundProxy;
		SaveDataProxy saveDataProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
		LeaderboardProxy leaderboardProxy = Facade.RetrieveProxy("proxy_leaderboard") as LeaderboardProxy;
		RemoteConfigProxy remoteConfigProxy = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
		BillboardProxy billboardProxy = Facade.RetrieveProxy("proxy_billboard") as BillboardProxy;
		DiscountProxy discountProxy = Facade.RetrieveProxy("proxy_discount") as DiscountProxy;
		DailyBonusProxy dailyBonusProxy = Facade.RetrieveProxy("proxy_daily_bouns") as DailyBonusProxy;
		SickroomProxy sickroomProxy = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
		ProfileProxy profileProxy = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
		MissionProxy missionProxy = Facade.RetrieveProxy("proxy_mission") as MissionProxy;
		AchievementProxy achievementProxy = Facade.RetrieveProxy("proxy_achievement") as AchievementProxy;
		SettingProxy settingProxy = Facade.RetrieveProxy("proxy_setting") as SettingProxy;
		DoctorProxy doctorProxy = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
		GiftPackProxy giftPackProxy = Facade.RetrieveProxy("proxy_gift_pack") as GiftPackProxy;
		TwoDcodeProxy twoDcodeProxy = Facade.RetrieveProxy("proxy_twodcode") as TwoDcodeProxy;
		WuKongProxy wuKongProxy = Facade.RetrieveProxy("proxy_wukong") as WuKongProxy;
		ChangEProxy changEProxy = Facade.RetrieveProxy("proxy_change") as ChangEProxy;
		AdProxy adProxy = Facade.RetrieveProxy("proxy_ad") as AdProxy;
		NarrativeProxy narrativeProxy = Facade.RetrieveProxy("proxy_narrative") as NarrativeProxy;
		LocalizationProxy localizationProxy = Facade.RetrieveProxy("proxy_localization") as LocalizationProxy;
		PatientGiftProxy patientGiftProxy = Facade.RetrieveProxy("proxy_patient_gift") as PatientGiftProxy;
		EastWorldMissionProxy eastWorldMissionProxy = Facade.RetrieveProxy("proxy_eastworld_mission") as EastWorldMissionProxy;

		// The body must be a list of strings; each entry is logged as an error and the command
		// returns without touching game state.
		var errorList = notification.Body as List<string>;
		if (errorList.Count > 0)
		{
			foreach (var item in errorList)
			{
				UnityEngine.Debug.LogError(item);
			}
			return;
		}

		// PureMVC delivers notifications synchronously, so an exception thrown by a handler of
		// 01-10 lands in this catch and stops startup.
		try
		{
			//InitGameLogicCmd兼容性初始化
			SendNotification("01-10");
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("存档兼容性检测错误", e));

			return;
		}

		// This catch, the narrative-cache catch and the offer-wall catch are the only ones in
		// Execute that log and continue instead of returning.
		try
		{
			// 先加载本地化的缓存
			localizationProxy.LoadCachedText();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("加载本地化文件的缓存", e));

		}

		try
		{
			// 读取文件
			narrativeProxy.LoadCache();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("加载额外笑话和广播的缓存", e));
		}


		try
		{
			// The audio switches are read straight from the loaded save's settings, so the save
			// data must already be in memory when this command runs.
			soundProxy.SetBgmEnable(saveDataProxy.m_allSavedata.m_settingsVO.m_musicOn);
			soundProxy.SetSoundEnable(saveDataProxy.m_allSavedata.m_settingsVO.m_soundOn);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("初始化声音设置错误", e));
			return;
		}

		try
		{
			settingProxy.RefreshLanguage();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("语言设置错误", e));
			return;
		}

		// Holds the elapsed game time returned by UpdateTime; a failure there returns before
		// anything reads it, so the 0 is never used.
		float timeDt = 0;

		try
		{
			profileProxy.InitOfferWall();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("", e));
		}

		try
		{
			// This must run before the sickroom loop below, which advances every sickroom by this
			// value.
			timeDt = profileProxy.UpdateTime();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("更新游戏时间错误", e));
			return;
		}

		try
		{
			// The returned flag is stored on the bridge proxy and read again near the end to reset
			// the daily patient-gift count.
			bridgeProxy.IS_TODAY_FIRST_PLAY = profileProxy.RefreshLoginTime();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("刷新登录时间错误", e));
			return;
		}

		try
		{
			adProxy.Refresh();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("广告逻辑刷新错误", e));
			return;
		}

		try
		{
			if (bridgeProxy.IS_FIRST_PLAY == true)
			{
				// Two starter doctors are added only on a first play, under the fixed IDs
				// InitGiftDoctor1 and InitGiftDoctor2; Chinese picks ClothingGroup7, any other
				// language ClothingGroup9.
				DoctorVO tmpData = GameUtils.CreateRandomDoctor(DoctorRareDegree.NORMAL, "Tendency1", "ClothingGroup" + (LocalizeMgr.SharedInstance.IsChinese == true ? "7" : "9"));
				tmpData.m_uniqueID = "InitGiftDoctor1";
				tmpData.m_firstName = "铁柱";
				tmpData.m_lastName = "李";
				tmpData.m_comeFrom = (int)DoctorVO.COMEFROM.SYSTEM;
				tmpData.m_comeFromID = string.Empty;
				doctorProxy.AddIdleDoctor(tmpData, tmpData.m_uniqueID, true);

				// Same recipe for the second doctor, using Tendency12 and ClothingGroup14 for
				// Chinese or ClothingGroup13 otherwise.
				tmpData = GameUtils.CreateRandomDoctor(DoctorRareDegree.NORMAL, "Tendency12", "ClothingGroup" + (LocalizeMgr.SharedInstance.IsChinese == true ? "14" : "13"));
				tmpData.m_uniqueID = "InitGiftDoctor2";
				tmpData.m_firstName = "铁牛";
				tmpData.m_lastName = "李";
				tmpData.m_comeFrom = (int)DoctorVO.COMEFROM.SYSTEM;
				tmpData.m_comeFromID = string.Empty;
				doctorProxy.AddIdleDoctor(tmpData, tmpData.m_uniqueID, true);
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("创建初始医生错误", e));
			return;
		}

		try
		{
			leaderboardProxy.CreateVirtualPlayers();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("创建排行榜虚拟玩家错误", e));
			return;
		}

		try
		{
			discountProxy.InitDiscountInfo();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("初始化打折信息错误", e));
			return;
		}

		try
		{
			foreach (SickroomVO sickroomInfo in sickroomProxy.SICKROOM_LIST)
			{
				// Every sickroom in SICKROOM_LIST is advanced by the same timeDt, looked up by its
				// m_id.
				sickroomProxy.UpdateTime(sickroomInfo.m_id, timeDt);
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("更新诊室错误", e));
			return;
		}

		try
		{
			doctorProxy.RefreshDoctorStatisticInfos();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("更新医生统计信息错误", e));
			return;
		}

		try
		{
			doctorProxy.SyncFriendsAvatarDoctors();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("同步玩家的专属医生的外表", e));
			return;
		}

		try
		{
			doctorProxy.SyncSelfAvatarDoctor();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("同步自己的专属医生的外表", e));
			return;
		}

		try
		{
			remoteConfigProxy.Fetch();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("拉取所有的远程配置信息错误", e));
			return;
		}

		//刷新限时任务
		try
		{
			missionProxy.RefreshUrgencyMission();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("刷新限时任务错误", e));
			return;
		}

		//初始化成就
		try
		{
			// Both calls share one try, so a failure in InitAchievementStatus skips
			// SyncAchievementsToGC as well.
			achievementProxy.InitAchievementStatus();
			achievementProxy.SyncAchievementsToGC();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("初始化成就错误", e));
			return;
		}

		try
		{
			wuKongProxy.Refresh();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("孙悟空错误", e));
			return;
		}

		try
		{
			changEProxy.Refresh();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("嫦娥错误", e));
			return;
		}

		try
		{
			//医务
			SendNotification("06-25", null, "0");
			// The two notifications share one try: 06-25 goes first with a null body and type "0",
			// then 06-23; an exception from either one stops startup.
			SendNotification("06-23");
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("医闹错误", e));
			return;
		}

		try
		{
			//作弊惩罚
			SendNotification("01-24");
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("作弊惩罚错误", e));
			return;
		}

		//记录版本号
		try
		{
			// The version is written only while it still equals 0.0.0, so a profile keeps the
			// first app version recorded for it.
			if (profileProxy.PROFILE_VO.m_lastVersion == "0.0.0")
			{
				profileProxy.PROFILE_VO.m_lastVersion = UnityEngine.Application.version;
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("记录版本号错误", e));
			return;
		}

		try
		{
			//刷新礼包
			giftPackProxy.RefreshGiftPack();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("刷新礼包错误", e));
			return;
		}

		try
		{
			SendNotification("09-14");
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("MSG_GET_ALL_DOCTOR_INFO错误", e));
			return;
		}

		//发送log记events
		try
		{
			// The same IS_FIRST_PLAY flag that created the starter doctors chooses between a
			// registration event and a login event here.
			sendRegistOrLogin(bridgeProxy.IS_FIRST_PLAY);
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("数据统计错误", e));
			return;
		}

		//患者礼物 每日重置
		try
		{
			if (bridgeProxy.IS_TODAY_FIRST_PLAY)
			{
				// Reset only when RefreshLoginTime reported the first play of the day.
				profileProxy.PROFILE_VO.m_todayGiftnum = 0;
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("患者礼物刷新", e));
			return;
		}

		try
		{
			eastWorldMissionProxy.checkCanNotOutDoctor();
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogException(new Exception("初始化出诊医生", e));
			return;
		}

		// Reached only when none of the returning steps above failed.
		SendNotification("01-03");

		//第一次进入存档
		if (!UnityEngine.PlayerPrefs.HasKey("FirstTimeLoadMapDone"))
		{
			// PlayerPrefs keeps the key across launches, so this event goes out once and later
			// runs skip it.
			PrintGameInfo.SendTempEvent(new EventsInfo("FirstTimeLoadMapDone", string.Empty));//游戏开始时向服务器发送log重要log请临时
			UnityEngine.PlayerPrefs.SetInt("FirstTimeLoadMapDone", 1);
		}

		// initSDK runs after 01-03, and only on this success path.
		initSDK();
	}



	/// <summary>
	/// Sets up purchases, sharing, ads and push notifications, and conditionally removes the KTPlay
	/// component. Each step has its own try, so one failure does not stop the rest; errors go
	/// through Debug.Log and never end startup.
	/// </summary>
	protected void initSDK()
	{
		IAPProxy iapProxy = Facade.RetrieveProxy("proxy_iap") as IAPProxy;
		PromotionProxy promotionProxy = Facade.RetrieveProxy("proxy_promotion") as PromotionProxy;
		NotificationProxy notificationProxy = Facade.RetrieveProxy("proxy_notification") as NotificationProxy;

		try
		{
			iapProxy.Init("cm");
		}
		catch (Exception e)
		{
			Debug.Log(new Exception("初始化内购错误", e));
		}

		try
		{
			promotionProxy.InitShareSdk();
		}
		catch (Exception e)
		{
			Debug.Log(new Exception("初始化分享SDK错误", e));
		}

		try
		{
			AdMgr.SharedInstance.Init();
		}
		catch (Exception e)
		{
			Debug.Log(new Exception("初始化广告AdMgr错误", e));
		}

		try
		{
			notificationProxy.Regist();
		}
		catch (Exception e)
		{
			Debug.Log(new Exception("注册推送错误", e));
		}

		try
		{
			notificationProxy.CleanNotifications();
		}
		catch (Exception e)
		{
			Debug.Log(new Exception("清除旧推送错误", e));
		}

		try
		{
			SaveDataProxy saveDataProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
			RemoteConfigProxy remoteConfigProxy = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;

			// KTPlay is destroyed when the game runs in Chinese and the save's A/B test ID is at
			// most CoconutBBSRange; with a range of 30, ID 12 destroys it and ID 31 keeps it. The
			// default passed is -1, which only IDs of -1 or below satisfy.
			if (LocalizeMgr.SharedInstance.IsChinese && saveDataProxy.m_allSavedata.m_abTestID <= remoteConfigProxy.GetNumParam1ToInt("CoconutBBSRange", -1))
			{
				UnityEngine.Object.Destroy(GameObject.Find("KTPlay").GetComponent<KTPlay>());
			}
		}
		catch (Exception e)
		{
			Debug.Log(new Exception("清除ktplay", e));
		}
	}

	/// <summary>
	/// Sends one analytics event through 17-01: a Regist event with device, screen, time-zone and
	/// language details on first play, otherwise a Login event. Afterwards it sends 01-07 with a
	/// DelayActionInfo that wraps the GameStart event and 0.1.
	/// </summary>
	protected void sendRegistOrLogin(bool isFirstPlay)
	{
		if (isFirstPlay)
		{
			EventsInfo registEvents = new EventsInfo("Regist", GameChannelMgr.SharedInstance.ChannelName);
			registEvents.m_param["Device"] = SystemInfo.deviceModel;
			registEvents.m_param["Screen"] = string.Format("{0}x{1}", Screen.width, Screen.height);
			// Local time minus UTC in hours: on a UTC+8 device this is about 8. The two clocks are
			// read a moment apart, so the string may carry extra decimals.
			registEvents.m_param["TimeZone"] = (DateTime.Now - DateTime.UtcNow).TotalHours.ToString();
			registEvents.m_param["GameLanguage"] = Localization.language;
			registEvents.m_param["SystemLanguage"] = Application.systemLanguage.ToString();
			registEvents.m_param["deviceUniqueID"] = SystemInfo.deviceUniqueIdentifier;
			SendNotification("17-01", registEvents);
		}
		else
		{
			// LocalArea is reported only for ReachableViaLocalAreaNetwork; carrier data and no
			// connection both report CarrierData.
			SendNotification("17-01", new EventsInfo("Login", Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ? "LocalArea" : "CarrierData"));
		}

		SendNotification("01-07", new DelayActionInfo(() =>
		{
			PrintGameInfo.SendTempEvent(new EventsInfo("GameStart", string.Empty));
		}, 0.1f));
	}
}
