/*
 * Runs the mission-departure screens for one city in the expedition feature, driven by
 * notifications. The notification 32-03 calls Init, which loads the mission status, city and
 * mission records and shows the overview (window 0). btnOk moves to the team screen (window 1),
 * where initChose wires up the car and doctor slots. A doctor slot opens a picker, or slot four
 * opens the special-doctor screen (both window 2). OnReturn steps back one window at a time. Every
 * screen reads and writes the same n_missionStatus object, so Init must run before any other
 * method. departMission spends the prices that refreshChoseCar last stored, then marks the mission
 * as started.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Gets its widgets through m_ui and its proxies through the m_px fields that the base class sets
/// up from the names passed to initProxy.
/// </summary>
public class EastWorldMissionMediator : BaseMediator
{
	/// <summary>
	/// Which screen is showing: 0 is the overview, 1 is the team and car screen, 2 is the doctor
	/// picker or the special-doctor screen. OnReturn reads it to decide how far to step back.
	/// </summary>
	protected int n_window;
	/// <summary>
	/// Set by Init. The screens write the chosen doctor ids, the special doctor and the car data
	/// straight into this object, so changes show up in the proxy's saved state before the player
	/// departs.
	/// </summary>
	protected EastWorldMissionStatusVO n_missionStatus;
	protected CityInfoVO n_cityInfo;
	protected EastWorldMissionVO n_mission;
	/// <summary>
	/// Car level, from 1 to 3. It selects the branch in refreshChoseCar and refreshBtnGo; any other
	/// value leaves the prices and the Go check as they were.
	/// </summary>
	protected int n_carType;

	/// <summary>
	/// Sort keys that the btnSortL and btnSortR buttons cycle through. m_currentSortType indexes
	/// into this list, so it must stay between 0 and Count - 1.
	/// </summary>
	protected readonly List<int> m_sortType = new List<int>{ 10, 11, 12, 9, 8 };
	/// <summary>
	/// Ids of the doctors listed in the picker. The Loader index passed to onSetDoctor is an index
	/// into this list.
	/// </summary>
	protected List<string> n_tempDoctorVOLis;

	/// <summary>
	/// Set only by onScanDoctorFromQRCode. The 01-23 handler acts on a reply only while this flag
	/// is true, then clears it.
	/// </summary>
	protected bool m_inPreScan = false;
	/// <summary>
	/// Time taken from the 01-23 body and later forwarded with the 18-04 request in processQrCode.
	/// </summary>
	protected DateTime m_netTime;

	protected int m_currentSortType;

	/// <summary>
	/// Zero-based slot index last passed to showSuccessRate with a value other than -1.
	/// </summary>
	private int n_doctorPos;
	/// <summary>
	/// Doctor last clicked in the picker. choseDoctor(int) resets it to null each time the picker
	/// opens, and the picker's OK button treats null as "clear the slot".
	/// </summary>
	protected DoctorVO n_choseDoctor;
	/// <summary>
	/// Doctor already in the slot being edited. refreshDoctors keeps this doctor in the list even
	/// though it is assigned, onSetDoctor marks its card, and clicking it again sets the button to
	/// the unassign label.
	/// </summary>
	protected DoctorVO n_preDoctor;

	/// <summary>
	/// The three car prices are rebuilt on every refreshChoseCar call. spendMoney and the departure
	/// log read them, so a car must have been refreshed before departMission runs; initChose always
	/// does this.
	/// </summary>
	private Price coin_car;
	private Price butter_car;
	private Price gem_car;

	/// <summary>
	/// Registers under the name EastWorldMissionUI and keeps the view object for the base class.
	/// </summary>
	public EastWorldMissionMediator( GameObject viewComponent ) : base( "EastWorldMissionUI", viewComponent )
	{
		m_viewObject = viewComponent;
	}

	/// <summary>
	/// Only notifications with these names reach HandleNotification.
	/// </summary>
	public override IList<string> ListNotificationInterests()
	{
		return new List<string>() { 
			"32-03",
			"01-08",
			"01-23",
			"18-12",
			"11-43",
			"33-16",
			"01-09"
		};
	}

	public override void OnRegister()
	{
		// The two arguments pass through to the base class. The proxy names listed here provide
		// the m_px fields used throughout this class.
		initUI(false, true);
		initProxy(new string[] { 
			"proxy_save_data",
			"proxy_eastworld_mission",
			"proxy_sick",
			"proxy_profile",
			"proxy_doctor",
			"proxy_sickroom",
			"proxy_ad" });

		// Resets the flag so a scan left unfinished from an earlier registration does not act on a
		// later 01-23 reply.
		m_inPreScan = false;
	}

	public override void HandleNotification( PureMVC.Interfaces.INotification notification )
	{
		switch (notification.Name)
		{
		
		// The notification Type carries the city name. rotateSuccess runs after showUI so that the
		// visible success label matches the current orientation.
		case "32-03":
			Init(notification.Type);
			showUI(true, true);
			rotateSuccess();
			break;
		case "01-09":
			rotateSuccess();
			break;
			
		// Handles the reply to a scan request. Body must be a DateTime or the cast throws.
		// m_netTime is stored even when no scan was started here.
		case "01-23":
			if (m_isShow)
			{
				SendNotification("11-45");
				bool success = notification.Type == "true";
				m_netTime = (DateTime)notification.Body;
				// The flag is cleared before branching, so a second reply is ignored. On success
				// the UI hides and sends 11-42. On failure it shows message text_644.
				if (m_inPreScan)
				{
					m_inPreScan = false;
					if (success)
					{
						hideUI();
						SendNotification("11-42");
					}
					else
					{
						SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_644")));
					}
				}
			}
            break;
		// Body is a DoctorVO. If isDoctorCanScan already reports the id, message ew_31 is shown
		// and nothing changes. Otherwise the id is recorded, the doctor becomes the mission's
		// special doctor, and the screen steps back one window.
		case "33-16":
			if (m_isShow)
			{
				DoctorVO npcDoctor = notification.Body as DoctorVO;
				if (m_pxEastWorldMissionProxy.isDoctorCanScan(npcDoctor.m_id))
				{
					SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("ew_31")));
				}
				else
				{
					m_pxEastWorldMissionProxy.AddDoctorCanScan(npcDoctor.m_id);
					n_missionStatus.m_npcDoctor = npcDoctor;
					refreshChoseDoctor();
					OnReturn();
					SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("ew_42"), npcDoctor.GetDisplayName())));
				}
			}
            break;
		case "11-43":
            // Only runs after the UI was hidden, as on the successful scan path. It resumes the
            // view and then hands the last scanned text to processQrCode.
            if (m_isShow && m_isHide)
            {
                resumeUI();
                processQrCode(m_pxBridge.LAST_QR_TEXT);
            }
			break;
         case "01-08":
            // Works like the back button while the UI is visible and not hidden.
            if (m_isShow && !m_isHide)
            {
                OnReturn();
            }
            break;
        default:
			break;
		}
	}

	#region function

	/// <summary>
	/// Steps back one screen. From window 0 it leaves the UI through returnUI("32-04"). Unless isgo
	/// is true, it first clears the three doctor slots so an abandoned selection is not kept in the
	/// mission status. departMission passes true so the chosen team survives.
	/// </summary>
	protected void OnReturn(bool isgo = false)
	{
		if (m_isShow)
		{
			if (n_window == 0)
			{
				if (!isgo)
				{
					// Writes indexes 0 to 2, which needs the slot list that Init creates with
					// three entries.
					for (int i = 0; i < 3; i++)
						n_missionStatus.m_doctorInfoStr[i] = null;
				}
				returnUI("32-04");
			}
			else if (n_window == 1)
			{
				m_ui.GetWidget("missionMain").SetEnable(true);
				m_ui.GetWidget("missionChose").SetEnable(false);
				m_ui.GetWidget("missionDoctor").SetEnable(false);
                m_ui.GetWidget("missionSPDoctor").SetEnable(false);
                n_window = 0;
			}
			else if (n_window == 2)
			{
				m_ui.GetWidget("missionMain").SetEnable(false);
				m_ui.GetWidget("missionChose").SetEnable(true);
				m_ui.GetWidget("missionDoctor").SetEnable(false);
                m_ui.GetWidget("missionSPDoctor").SetEnable(false);
                n_window = 1;
			}
		}
	}

	/// <summary>
	/// Fills the overview for the named city and must run before any other screen method, since
	/// they all dereference n_missionStatus, n_cityInfo and n_mission. The city and mission records
	/// are looked up from ids stored on the status.
	/// </summary>
	protected void Init(string _cityname)
	{
		m_ui.GetWidget("missionMain").SetEnable(true);
		m_ui.GetWidget("missionChose").SetEnable(false);
		m_ui.GetWidget("missionDoctor").SetEnable(false);
		m_ui.GetWidget("missionSPDoctor").SetEnable(false);
		n_window = 0;

		n_missionStatus = m_pxEastWorldMissionProxy.GetMissionStatusByCity(_cityname);
		n_cityInfo = m_pxEastWorldMissionProxy.GetCityById(n_missionStatus.m_cityId);
		n_mission = m_pxEastWorldMissionProxy.GetMissionInfoById(n_missionStatus.m_missionId);

		m_ui.GetWidget("Title").SetValue(string.Format(Localization.Get("ew_124"), n_cityInfo.m_Name));
		// Type "1" fills the description with one of three labels chosen by m_missionPara "1" to
		// "3"; any other value leaves the label empty. Type "2" treats m_missionPara as a sick id
		// and uses that sick's display name. Type "3" shows the description unformatted.
		if (n_missionStatus.m_missionType == "1")
		{
			string task = string.Empty;
			if (n_missionStatus.m_missionPara == "1")
			{
				task = Localization.Get("text_28");
			}
			else if (n_missionStatus.m_missionPara == "2")
			{
				task = Localization.Get("text_29");
			}
			else if (n_missionStatus.m_missionPara == "3")
			{
				task = Localization.Get("text_30");
			}
			m_ui.GetWidget("Description").SetValue(string.Format((string)n_mission.m_Description, n_cityInfo.m_Name, task));
		}
		else if (n_missionStatus.m_missionType == "2")
		{
			string task = (string)m_pxSick.GetSickById(n_missionStatus.m_missionPara).m_displayName;
			m_ui.GetWidget("Description").SetValue(string.Format((string)n_mission.m_Description, n_cityInfo.m_Name, task));
		}
		else if (n_missionStatus.m_missionType == "3")
		{
			m_ui.GetWidget("Description").SetValue((string)n_mission.m_Description);
		}

		m_ui.GetWidget("Tips").SetValue("[FFE100]" + Localization.Get("text_225") + ":[-]" + (string)n_mission.m_Tips);

		m_ui.GetWidget<UISprite>("CityIcon").spriteName = n_cityInfo.m_Image;
		m_ui.GetWidget<UISprite>("CityIcon").MakePixelPerfect();

		// Missions whose id starts with "5" show one fifth of the time. For example, m_cureTime 2
		// gives 3600 / 5 = 720 seconds, which is 0 h 12 min 0 s.
		float freshmanTimeDivisor = 1;
		if (n_missionStatus.m_missionId.Substring(0, 1) == "5")
			freshmanTimeDivisor = 5;
		int hours = 0, minutes = 0, seconds = 0;
		// An m_cureTime outside 0 to 5 matches no case, so the label is built from hours, minutes
		// and seconds all left at 0.
		switch (n_missionStatus.m_cureTime)
		{
		case 0: //15mins
			GameUtils.SecondToTimeFormat(900 / freshmanTimeDivisor, out hours, out minutes, out seconds);
			break;
		case 1: //30mins
			GameUtils.SecondToTimeFormat(1800 / freshmanTimeDivisor, out hours, out minutes, out seconds);
			break;
		case 2: //1h
			GameUtils.SecondToTimeFormat(3600 / freshmanTimeDivisor, out hours, out minutes, out seconds);
			break;
		case 3: //2h
			GameUtils.SecondToTimeFormat(7200 / freshmanTimeDivisor, out hours, out minutes, out seconds);
			break;
		case 4: //4h
			GameUtils.SecondToTimeFormat(14400 / freshmanTimeDivisor, out hours, out minutes, out seconds);
			break;
		case 5: //6h
			GameUtils.SecondToTimeFormat(21600 / freshmanTimeDivisor, out hours, out minutes, out seconds);
			break;
		}
		m_ui.GetWidget("distanceTxt").SetValue(GameUtils.GetTimeString(seconds, minutes, hours));

		// Reward types 1 and 2 fill the money and butter labels. departMission logs the same two
		// values.
		m_ui.GetWidget("moneyTxt").SetValue(ChineseNumberConvert.ToNumber(m_pxEastWorldMissionProxy.GetRewardNum(n_missionStatus, 1, true), 0));
		m_ui.GetWidget("butterTxt").SetValue(ChineseNumberConvert.ToNumber(m_pxEastWorldMissionProxy.GetRewardNum(n_missionStatus, 2, true), 0));
		// Moves from the overview to the team screen and builds that screen fresh each time.
		m_ui.GetWidget("btnOk").SetButtonCallback(() =>
		{
			m_ui.GetWidget("missionMain").SetEnable(false);
			m_ui.GetWidget("missionChose").SetEnable(true);
			m_ui.GetWidget("missionDoctor").SetEnable(false);
			m_ui.GetWidget("missionSPDoctor").SetEnable(false);
			n_window = 1;

			initChose();
		});

		// record
		SendNotification("33-17", null, "1");

		// Makes sure there are exactly three null slots when the list is missing or empty. A list
		// that already has entries is kept as it is, so picks saved by departMission, or left
		// uncleared, reappear.
		if (n_missionStatus.m_doctorInfoStr == null || n_missionStatus.m_doctorInfoStr.Count == 0)
		{
			// init doctor info
			n_missionStatus.m_doctorInfoStr = new List<string>();
			n_missionStatus.m_doctorInfoStr.Clear();
			for (int i = 0; i < 3; i++)
				n_missionStatus.m_doctorInfoStr.Add(null);
		}
	}

	/// <summary>
	/// Sets up the team screen. m_doctorNum 0, 1 or 2 shows one, two or three doctor slots; other
	/// values leave the slot widgets unchanged. Then it wires the car, slot, special-doctor, Go and
	/// Cancel buttons and picks the default car.
	/// </summary>
	protected void initChose()
	{
		m_ui.GetWidget("ChoseTitle").SetValue(string.Format(Localization.Get("ew_124"), n_cityInfo.m_Name));
		switch (n_missionStatus.m_doctorNum)
		{
		case 0:
			m_ui.GetWidget("doctor1").SetEnable(true);
			m_ui.GetWidget("doctor2").SetEnable(false);
			m_ui.GetWidget("doctor3").SetEnable(false);
			break;
		case 1:
			m_ui.GetWidget("doctor1").SetEnable(true);
			m_ui.GetWidget("doctor2").SetEnable(true);
			m_ui.GetWidget("doctor3").SetEnable(false);
			break;
		case 2:
			m_ui.GetWidget("doctor1").SetEnable(true);
			m_ui.GetWidget("doctor2").SetEnable(true);
			m_ui.GetWidget("doctor3").SetEnable(true);
			break;
		}

		for (int i = 1; i <= 3; i++)
		{
			// Each lambda captures its own copy. A C# for loop shares one variable, so capturing i
			// directly would give every callback the value 4.
			int tempi = i;
			m_ui.GetWidget("car" + tempi).SetTriggerCallback(() =>
			{
				n_carType = tempi;
				refreshChoseCar();
			});
		}

		for (int i = 1; i <= 3; i++)
		{
			int tempi = i;
			m_ui.GetWidget("doctor" + tempi).SetTriggerCallback(() =>
			{
				choseDoctor(tempi);
			});
		}

		m_ui.GetWidget("doctor4").SetTriggerCallback(() =>
		{
			choseDoctor();
		});

		refreshChoseDoctor();

		// The free high-level car is preselected when available; otherwise the cheapest car is.
		if (m_pxEastWorldMissionProxy.isFreeHighLevelCar())
		{
			n_carType = 3;
		}
		else
		{
			n_carType = 1;
		}
		refreshChoseCar();
		m_ui.GetWidget("btnOk2").SetButtonCallback(() =>
		{
			// Checks whether any chosen doctor has m_workingStatues 2. If so, a confirmation runs
			// doctorOffWork and then departMission; declining does nothing. If none do, the
			// mission departs straight away.
			bool allWorking = true;
			for (int i = 0; i <= 2; i++)
			{
				if (n_missionStatus.m_doctorInfoStr[i] != null && m_pxDoctor.GetDoctorById(n_missionStatus.m_doctorInfoStr[i]).m_workingStatues == 2)
				{
					allWorking = false;
					break;
				}
			}
			if (allWorking)
			{
				departMission();
			}
			else
			{
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("ew_7"), delegate
				{
					doctorOffWork();
					departMission();
				}, delegate
				{
					// nothing
				}).SetButtonsText(Localization.Get("lzl_go2"), Localization.Get("lzl_notgo2")));
			}
		});

		// Goes back to the overview. OnReturn there also clears the doctor slots.
		m_ui.GetWidget("btnCanel2").SetButtonCallback(() =>
		{
			OnReturn();
		});

		// record
		SendNotification("33-17", null, "2");
	}

	// ------------- 消费
	protected void spendMoney()
	{
		// 消费
		m_pxProfile.SpendMoney(coin_car);
		// Butter goes through UpdateButter with the raw value, while coin and gem go through
		// SpendMoney.
		m_pxProfile.UpdateButter(butter_car._value);
		m_pxProfile.SpendMoney(gem_car);

		// The free high-level car is used up only when level 3 actually departs.
		if (n_carType == 3)
		{
			if (m_pxEastWorldMissionProxy.isFreeHighLevelCar())
			{
				m_pxEastWorldMissionProxy.setFreeHighLevelCar(false);
			}
		}
	}

	// ------------ 科室医生下班
	protected void doctorOffWork()
	{
		// For each chosen doctor that refreshes a sickroom, it sends 09-05 with that room id as
		// the notification type. Empty slots and doctors without a room are skipped.
		foreach (string doctorId in n_missionStatus.m_doctorInfoStr)
		{
			if (doctorId != null)
			{
				string roomId = m_pxSickroom.GetSickroomWithDoctor(doctorId);
				if (roomId != null)
				{
					SendNotification("09-05", null, roomId);
				}
			}
		}
	}

	// ------------ 出发
	protected void departMission()
	{
		// 消费
		spendMoney();

		// 写入任务状态
		n_missionStatus.m_status = 2;
		// The start time comes from the profile's stored time, not from m_netTime.
		n_missionStatus.m_startTime = m_pxProfile.PROFILE_VO.m_time;
		n_missionStatus.m_cityIcon = n_cityInfo.m_Image;

		// Marks every chosen doctor with working status 1. A later team screen reads these
		// statuses when it checks for status 2.
		foreach (string doctorId in n_missionStatus.m_doctorInfoStr)
		{
			if (doctorId != null)
			{
				m_pxDoctor.GetDoctorById(doctorId).m_workingStatues = 1;
			}
		}

		// Hands the updated status to whatever handles 33-03, before the UI closes.
		SendNotification("33-03", n_missionStatus);

		// Setting window 0 first makes OnReturn leave the whole UI from any screen. Passing true
		// keeps the chosen doctor slots.
		n_window = 0;
		OnReturn(true);

		// 远征医院Log
		EventsInfo e = new EventsInfo("EastMission", n_missionStatus.m_missionId);
		// The log records mission ids, recomputed rewards, the mission level, the car prices and
		// the car time stored by the last refreshChoseCar, and the special doctor id or the text
		// "null".
		e.m_param["cityId"] = n_missionStatus.m_cityId;
		e.m_param["missionId"] = n_missionStatus.m_missionId;
		e.m_param["cureTime"] = n_missionStatus.m_cureTime.ToString();

		e.m_param["getCoin"] = m_pxEastWorldMissionProxy.GetRewardNum(n_missionStatus, 1, true).ToString();
		e.m_param["getButter"] = m_pxEastWorldMissionProxy.GetRewardNum(n_missionStatus, 2, true).ToString();

		e.m_param["missionLevel"] = n_missionStatus.m_missionLevel;

		e.m_param["carCoin"] = coin_car._value.ToString();
		e.m_param["carButter"] = butter_car._value.ToString();
		e.m_param["carGem"] = gem_car._value.ToString();
		e.m_param["carTime"] = n_missionStatus.m_carTime.ToString();

		if (n_missionStatus.m_npcDoctor == null)
		{
			e.m_param["NPC"] = "null";
		}
		else
		{
			e.m_param["NPC"] = n_missionStatus.m_npcDoctor.m_id;
		}

		SendNotification("17-01", e);
	}

	/// <summary>
	/// GetDoctorValue fills a per-slot success list and a group rate. Each filled slot shows an
	/// avatar and a face: 90 or more is face1, 75 to 89 face2, 60 to 74 face3, and below 60 face4
	/// (82 gives face2). The group rate is red below 60, yellow from 60 to 79 and green from 80 up
	/// (75 is yellow). It finishes by re-checking the Go button.
	/// </summary>
	protected void refreshChoseDoctor()
	{
		List<int> success;
		int groupSuccessRate;
		m_pxEastWorldMissionProxy.GetDoctorValue(n_missionStatus, out success, out groupSuccessRate);

		// Widget names count from 1 while the list counts from 0. The success list is indexed by
		// slot, so it needs an entry for every slot position.
		for (int i = 1; i <= n_missionStatus.m_doctorInfoStr.Count; i++)
		{
			if (n_missionStatus.m_doctorInfoStr[i - 1] == null)
			{
				m_ui.GetWidget("nullIcon" + i).SetEnable(true);
				m_ui.GetWidget("UI2DSpriteDoctor" + i).SetEnable(false);
				m_ui.GetWidget("face" + i).SetEnable(false);
			}
			else
			{
				m_ui.GetWidget("nullIcon" + i).SetEnable(false);
				m_ui.GetWidget("UI2DSpriteDoctor" + i).SetEnable(true);
				m_ui.GetWidget<DoctorUI>("UI2DSpriteDoctor" + i).SetAvatar(m_pxDoctor.GetDoctorById(n_missionStatus.m_doctorInfoStr[i - 1]));
				m_ui.GetWidget("face" + i).SetEnable(true);
				if (success[i - 1] >= 90)
				{
					m_ui.GetWidget<UISprite>("face" + i).spriteName = "face1";
				}
				else if (success[i - 1] >= 75 && success[i - 1] < 90)
				{
					m_ui.GetWidget<UISprite>("face" + i).spriteName = "face2";
				}
				else if (success[i - 1] >= 60 && success[i - 1] < 75)
				{
					m_ui.GetWidget<UISprite>("face" + i).spriteName = "face3";
				}
				else if (success[i - 1] < 60)
				{
					m_ui.GetWidget<UISprite>("face" + i).spriteName = "face4";
				}
			}
		}

		// Slot four always shows the special doctor. It gets an avatar, but no face sprite is
		// chosen for it.
		if (n_missionStatus.m_npcDoctor == null)
		{
			m_ui.GetWidget("nullIcon" + 4).SetEnable(true);
			m_ui.GetWidget("UI2DSpriteDoctor" + 4).SetEnable(false);
			m_ui.GetWidget("face" + 4).SetEnable(false);
		}
		else
		{
			m_ui.GetWidget("nullIcon" + 4).SetEnable(false);
			m_ui.GetWidget("UI2DSpriteDoctor" + 4).SetEnable(true);
			m_ui.GetWidget<DoctorUI>("UI2DSpriteDoctor" + 4).SetAvatar(n_missionStatus.m_npcDoctor);
			m_ui.GetWidget("face" + 4).SetEnable(true);
		}

		m_ui.GetWidget("successNumTxt").SetValue(groupSuccessRate + "%");
		if (groupSuccessRate < 60)
		{
			m_ui.GetWidget<UILabel>("successNumTxt").color = Color.red;
		}
		else if (groupSuccessRate < 80)
		{
			m_ui.GetWidget<UILabel>("successNumTxt").color = Color.yellow;
		}
		else
		{
			m_ui.GetWidget<UILabel>("successNumTxt").color = Color.green;
		}

		refreshBtnGo();
	}

	/// <summary>
	/// Opens the picker for slot doctori (1 to 3). On OK, if nothing was clicked, or the clicked
	/// doctor is already in this slot, the slot is cleared; otherwise the clicked doctor's id is
	/// stored. The screen then refreshes and steps back to window 1.
	/// </summary>
	protected void choseDoctor(int doctori)
	{
		n_window = 2;
		m_ui.GetWidget("missionMain").SetEnable(false);
		m_ui.GetWidget("missionChose").SetEnable(false);
		m_ui.GetWidget("missionDoctor").SetEnable(true);
		m_ui.GetWidget("missionSPDoctor").SetEnable(false);

        // The slot id may be null when the slot is empty. Whatever this lookup returns becomes
        // n_preDoctor for refreshDoctors and onSetDoctor.
        n_preDoctor = m_pxDoctor.GetDoctorById(n_missionStatus.m_doctorInfoStr[doctori - 1]);

		refreshDoctors();

		// Clears the earlier pick, so pressing OK without clicking a card empties the slot.
		n_choseDoctor = null;
		m_ui.GetWidget("txtButton3").SetValue(Localization.Get("text_324"));

		m_ui.GetWidget("btnOk3").SetButtonCallback(() =>
		{
			if (n_choseDoctor != null)
			{
				if (n_missionStatus.m_doctorInfoStr[doctori - 1] != null && n_choseDoctor.m_id == n_missionStatus.m_doctorInfoStr[doctori - 1])
				{
					n_missionStatus.m_doctorInfoStr[doctori - 1] = null;
				}
				else
				{
					n_missionStatus.m_doctorInfoStr[doctori - 1] = n_choseDoctor.m_id;
				}
			}
			else
			{
				n_missionStatus.m_doctorInfoStr[doctori - 1] = null;
			}

			refreshChoseDoctor();
			OnReturn();
		});
		m_ui.GetWidget("btnCanel3").SetButtonCallback(() =>
		{
			OnReturn();
		});

		// The sort buttons wrap around, so left from index 0 goes to 4 and right from 4 goes back
		// to 0.
		m_ui.GetWidget("btnSortL").SetButtonCallback(() =>
		{
			m_currentSortType--;
			if (m_currentSortType < 0)
			{
				m_currentSortType = m_sortType.Count - 1;
			}
			refreshDoctors();
		});

		m_ui.GetWidget("btnSortR").SetButtonCallback(() =>
		{
			m_currentSortType++;
			if (m_currentSortType >= m_sortType.Count)
			{
				m_currentSortType = 0;
			}
			refreshDoctors();
		});


		// Builds the same description text as Init, followed by the tip on a new paragraph. It is
		// written into two labels, one for each screen orientation.
		string str = string.Empty;
		if (n_missionStatus.m_missionType == "1")
		{
			string temp = string.Empty;
			if (n_missionStatus.m_missionPara == "1")
				temp = Localization.Get("text_28");
			else if (n_missionStatus.m_missionPara == "2")
				temp = Localization.Get("text_29");
			else if (n_missionStatus.m_missionPara == "3")
				temp = Localization.Get("text_30");
			str = string.Format((string)n_mission.m_Description, n_cityInfo.m_Name, temp);
		}
		else if (n_missionStatus.m_missionType == "2")
		{
			string temp = (string)m_pxSick.GetSickById(n_missionStatus.m_missionPara).m_displayName;
			str = string.Format((string)n_mission.m_Description, n_cityInfo.m_Name, temp);
		}
		else if (n_missionStatus.m_missionType == "3")
			str = (string)n_mission.m_Description;

		str += "\n\n[FFE100]" + Localization.Get("text_225") + ":[-]" + (string)n_mission.m_Tips;
		m_ui.GetWidget("Ltips1").SetValue(str);
		m_ui.GetWidget("Rtips1").SetValue(str);

		showSuccessRate(doctori - 1);
	}

	/// <summary>
	/// The default -1 keeps the stored slot index. Without a pick it shows ew_5. With a pick, the
	/// doctor's single rate feeds GetDoctorSuccessRateGroup, and the resulting group rate is shown
	/// in both orientation labels.
	/// </summary>
	protected void showSuccessRate(int doctorPos = -1)
	{
		if (doctorPos != -1)
			n_doctorPos = doctorPos;
		
		string str = string.Empty;
		if (n_choseDoctor == null)
		{
			str = Localization.Get("ew_5");
		}
		else
		{
			int singleRate = m_pxEastWorldMissionProxy.GetDoctorSuccessRateSingleByDoctorId(n_missionStatus, string.Empty, n_choseDoctor);
			int groupRate = m_pxEastWorldMissionProxy.GetDoctorSuccessRateGroup(n_missionStatus, singleRate);
			str = string.Format(Localization.Get("ew_141"), groupRate);
		}
		m_ui.GetWidget("Label2").SetValue(str);
		m_ui.GetWidget("Rabel2").SetValue(str);
	}

	protected void rotateSuccess()
	{
		// Orientation 1 shows Label2 and 0 shows Rabel2. Any other value leaves both labels as
		// they were.
		int _orientation = GameFacade.Instance.SCREEN_ORIENTATION;
		if (_orientation == 1)
		{
			m_ui.GetWidget("Label2").SetEnable(true);
			m_ui.GetWidget("Rabel2").SetEnable(false);
		}
		else if (_orientation == 0)
		{
			m_ui.GetWidget("Rabel2").SetEnable(true);
			m_ui.GetWidget("Label2").SetEnable(false);
		}
		
	}
	
	// --------- 刷新医生
	protected void refreshDoctors()
	{
		switch (m_sortType[m_currentSortType])
		{
		case 10:
			m_pxDoctor.SortDoctors(10, string.Empty);
			m_ui.GetWidget("txtSortType").SetValue(Localization.Get("text_28"));
			break;
		case 11:
			m_pxDoctor.SortDoctors(11, string.Empty);
			m_ui.GetWidget("txtSortType").SetValue(Localization.Get("text_29"));
			break;
		case 12:
			m_pxDoctor.SortDoctors(12, string.Empty);
			m_ui.GetWidget("txtSortType").SetValue(Localization.Get("text_30"));
			break;
		case 9:
			m_ui.GetWidget("txtSortType").SetValue(Localization.Get("text_174"));
			if (n_missionStatus.m_missionType == "2")
				m_pxDoctor.SortDoctors(9, n_missionStatus.m_missionPara);
			else
				m_pxDoctor.SortDoctors(9, string.Empty);
			break;
		case 8:
			m_ui.GetWidget("txtSortType").SetValue(Localization.Get("ew_148"));
			if (n_missionStatus.m_missionType == "3")
				m_pxDoctor.SortDoctors(8, n_missionStatus.m_missionId);
			else
				m_pxDoctor.SortDoctors(8, string.Empty);
			break;
		}

		// The list is created once and cleared on each refresh, so indexes from an earlier load do
		// not carry over.
		if (n_tempDoctorVOLis == null)
		{
			n_tempDoctorVOLis = new List<string>();
		}

		n_tempDoctorVOLis.Clear();
		foreach (string id in m_pxDoctor.HIRED_DOCTORS)
		{
			bool have = false;
			// Goes through every saved mission status, including this one, so a doctor in another
			// slot of this mission is hidden as well. Only n_preDoctor is exempt, so the current
			// occupant stays visible and can be unassigned.
			foreach (EastWorldMissionStatusVO _status in m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_missionStauts)
			{
				foreach (string doctorid in _status.m_doctorInfoStr)
				{
					if (doctorid != null && doctorid == id)
					{
						have = true;
                        if (n_preDoctor != null && n_preDoctor.m_id == id)
                        {
                            have = false;
                        }
						break;
					}
				}
			}

			if (!have)
			{
				n_tempDoctorVOLis.Add(id);
			}
		}

        int allCount = n_tempDoctorVOLis.Count;
		Loader ld = m_ui.GetWidget<Loader>("Container");
		// The Loader calls onSetDoctor once for each index from 0 to allCount - 1.
		ld.Load(allCount, onSetDoctor);
	}

	// ---------- 特殊医生获取
	protected void choseDoctor()
	{
		n_window = 2;
		m_ui.GetWidget("missionMain").SetEnable(false);
		m_ui.GetWidget("missionChose").SetEnable(false);
		m_ui.GetWidget("missionDoctor").SetEnable(false);
		m_ui.GetWidget("missionSPDoctor").SetEnable(true);

		m_ui.GetWidget("Plus1").SetEnable(n_missionStatus.m_npcDoctor != null && n_missionStatus.m_npcDoctor.m_id == "NpcDoctor1");
		m_ui.GetWidget("Plus2").SetEnable(n_missionStatus.m_npcDoctor != null && n_missionStatus.m_npcDoctor.m_id == "NpcDoctor2");
		m_ui.GetWidget("Plus3").SetEnable(n_missionStatus.m_npcDoctor != null && n_missionStatus.m_npcDoctor.m_id == "NpcDoctor3");

		m_ui.GetWidget("btnCanel4").SetButtonCallback(() =>
		{
			OnReturn();
		});

		for (int i = 1; i <= 3; i++)
		{
			int tempi = i;
			m_ui.GetWidget("btnSpDoctor" + tempi).SetButtonEnable(true);
			m_ui.GetWidget("btnSpDoctor" + tempi).SetButtonCallback(() =>
			{
				// Clicking the level already held does nothing. Any other level, or none held yet,
				// goes to the paid path.
				if (n_missionStatus.m_npcDoctor != null && n_missionStatus.m_npcDoctor.m_id != "NpcDoctor" + tempi)
					createSpDoctor(tempi, true);
				else if (n_missionStatus.m_npcDoctor == null)
					createSpDoctor(tempi, true);
			});
		}

		// 判断钞票够不够
		if (m_pxProfile.PROFILE_VO.getGemNum(false) < 6)
		{
			// The gem thresholds match the costs in createSpDoctor, which are 6, 14 and 30. For
			// example, 10 gems enables only level 1 and 20 gems enables levels 1 and 2.
			m_ui.GetWidget("btnSpDoctor1").SetButtonEnable(false);
			m_ui.GetWidget("btnSpDoctor2").SetButtonEnable(false);
			m_ui.GetWidget("btnSpDoctor3").SetButtonEnable(false);
		}
		else if (m_pxProfile.PROFILE_VO.getGemNum(false) < 14)
		{
			m_ui.GetWidget("btnSpDoctor2").SetButtonEnable(false);
			m_ui.GetWidget("btnSpDoctor3").SetButtonEnable(false);
		}
		else if (m_pxProfile.PROFILE_VO.getGemNum(false) < 30)
		{
			m_ui.GetWidget("btnSpDoctor3").SetButtonEnable(false);
		}

		// 初始化志愿者券
		for (int i = 1; i <= 3; i++)
		{
			// A positive ticket count enables that level's button even when gems are short, and
			// swaps the coin icon for the ticket count.
			int count = 0;
			switch (i)
			{
			case 1:
				count = m_pxProfile.PROFILE_VO.m_volunteerTicketSmall;
				if (count > 0)
				{
					m_ui.GetWidget("btnSpDoctor1").SetButtonEnable(true);
					m_ui.GetWidget("Ticket" + i).SetEnable(true);
					m_ui.GetWidget("iconCoin" + i).SetEnable(false);
				}
				else
				{
					m_ui.GetWidget("Ticket" + i).SetEnable(false);
					m_ui.GetWidget("iconCoin" + i).SetEnable(true);
				}
				break;
			case 2:
				count = m_pxProfile.PROFILE_VO.m_volunteerTicketMiddle;
				if (count > 0)
				{
					m_ui.GetWidget("btnSpDoctor2").SetButtonEnable(true);
					m_ui.GetWidget("Ticket" + i).SetEnable(true);
					m_ui.GetWidget("iconCoin" + i).SetEnable(false);
				}
				else
				{
					m_ui.GetWidget("Ticket" + i).SetEnable(false);
					m_ui.GetWidget("iconCoin" + i).SetEnable(true);
				}
				break;
			case 3:
				count = m_pxProfile.PROFILE_VO.m_volunteerTicketBig;
				if (count > 0)
				{
					m_ui.GetWidget("btnSpDoctor3").SetButtonEnable(true);
					m_ui.GetWidget("Ticket" + i).SetEnable(true);
					m_ui.GetWidget("iconCoin" + i).SetEnable(false);
				}
				else
				{
					m_ui.GetWidget("Ticket" + i).SetEnable(false);
					m_ui.GetWidget("iconCoin" + i).SetEnable(true);
				}
				break;
			}
			m_ui.GetWidget("Ticket" + i).SetValue(count.ToString());
		}

		// 抽志愿者
		m_ui.GetWidget("btnRandom").SetEnable(GameChannelMgr.SharedInstance.AllowVideoAD);
		m_ui.GetWidget("btnRandom").SetButtonEnable(m_pxAd.CanWatchVideoAd(0, true, "EwAdDoctor"));
		m_ui.GetWidget("btnRandom").SetButtonCallback(() =>
		{
			m_pxAd.ShowVideoAd(delegate()
			{
				int random = UnityEngine.Random.Range(1, 101);
				if (random <= 90)
				{
					createSpDoctor(1);
				}
				else if (random <= 99)
				{
					createSpDoctor(2);
				}
				else
				{
					createSpDoctor(3);
				}
			});
		});

		// 扫描招募
		m_ui.GetWidget("btnQRScan").SetButtonCallback(() =>
		{
			// When canScanDocotr refuses, message ew_30 is shown and no scan starts.
			if (m_pxEastWorldMissionProxy.canScanDocotr())
			{
				onScanDoctorFromQRCode();
			}
			else
			{
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("ew_30")));
			}
		});
	}

	/// <summary>
	/// Raises the flag that lets the 01-23 reply act. The reply then hides the UI, and 11-43 later
	/// brings it back with the scanned text.
	/// </summary>
	protected void onScanDoctorFromQRCode()
	{
		m_inPreScan = true;
		SendNotification("11-44");
		SendNotification("01-22");
	}

	/// <summary>
	/// With useMoney, a matching ticket is tried first and creates the doctor at once. Without a
	/// ticket, a confirmation offers the gem cost (6, 14 or 30). If a special doctor is already
	/// held, an ew_32 box comes first and the cost box opens only from its OK button. Without
	/// useMoney, only the replacement confirmation applies.
	/// </summary>
	protected void createSpDoctor(int level, bool useMoney = false)
	{
		if (useMoney)
		{
			int gem = 0;
			switch (level)
			{
			case 1:
				gem = 6;
				break;
			case 2:
				gem = 14;
				break;
			case 3:
				gem = 30;
				break;
			}

			if (n_missionStatus.m_npcDoctor != null)
			{
				if (!useTicket(level))
				{
					SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("ew_32"), delegate
					{
						SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("ew_33"), gem), delegate
						{
							m_pxProfile.SpendMoney(new Price(gem, Price.PriceType.GEM));
							createSpDoctorAvatar(level);
						}, delegate()
						{
							// nothing
						}).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
					}, delegate()
					{
						// nothing
					}).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
				}
			}
			else
			{
				if (!useTicket(level))
				{
					SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("ew_33"), gem), delegate
					{
						m_pxProfile.SpendMoney(new Price(gem, Price.PriceType.GEM));
						createSpDoctorAvatar(level);
					}, delegate()
					{
						// nothing
					}).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
				}
			}
		}
		else
		{
			if (n_missionStatus.m_npcDoctor != null)
			{
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("ew_32"), delegate
				{
					createSpDoctorAvatar(level);
				}, delegate()
				{
					// nothing
				}).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
			}
			else
			{
				createSpDoctorAvatar(level);
			}
		}
	}

	/// <summary>
	/// Uses one ticket of the matching size and creates the doctor. It returns false, and changes
	/// nothing, when the count is 0 or the level is outside 1 to 3.
	/// </summary>
	protected bool useTicket(int level)
	{
		if (level == 1)
		{
			if (m_pxProfile.PROFILE_VO.m_volunteerTicketSmall > 0)
			{
				m_pxProfile.PROFILE_VO.m_volunteerTicketSmall--;
				createSpDoctorAvatar(level);
				return true;
			}
		}
		else if (level == 2)
		{
			if (m_pxProfile.PROFILE_VO.m_volunteerTicketMiddle > 0)
			{
				m_pxProfile.PROFILE_VO.m_volunteerTicketMiddle--;
				createSpDoctorAvatar(level);
				return true;
			}
		}
		else if (level == 3)
		{
			if (m_pxProfile.PROFILE_VO.m_volunteerTicketBig > 0)
			{
				m_pxProfile.PROFILE_VO.m_volunteerTicketBig--;
				createSpDoctorAvatar(level);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The random doctor's id is replaced with NpcDoctor plus the level, and that is the id the
	/// Plus markers and btnSpDoctor checks compare against. OnReturn then steps back from window 2
	/// to the team screen.
	/// </summary>
	protected void createSpDoctorAvatar(int level)
	{
		DoctorVO doctorVO = GameUtils.CreateRandomDoctor(4, string.Empty, string.Empty);
		doctorVO.m_id = "NpcDoctor" + level;
		n_missionStatus.m_npcDoctor = doctorVO;
		refreshChoseDoctor();

		refreshChoseCar();
		OnReturn();
	}

	/// <summary>
	/// Fills the card for n_tempDoctorVOLis[index]. The click handler is cleared before it is
	/// added, so the card keeps exactly one handler. The skill line shown depends on the current
	/// sort key.
	/// </summary>
	protected void onSetDoctor(UnityEngine.GameObject go, int index)
	{
		DoctorCardItem dci = go.GetComponent<DoctorCardItem>();
		UIToggle toggle = go.GetComponent<UIToggle>();

		UIEventTrigger evt = go.GetComponent<UIEventTrigger>();
		evt.onClick.Clear();
		evt.onClick.Add(new EventDelegate(delegate()
		{
			dci.m_detailObj.SetActive(false);
            // The click reads the doctor through the captured index. Clicking the slot's current
            // occupant switches the OK label to text_324, meaning OK will clear the slot.
            n_choseDoctor = m_pxDoctor.GetDoctorById(n_tempDoctorVOLis[index]);
            if (n_preDoctor != null && n_choseDoctor.m_id == n_preDoctor.m_id)
            {
                m_ui.GetWidget("txtButton3").SetValue(Localization.Get("text_324"));
            }
            else
            {
                m_ui.GetWidget("txtButton3").SetValue(Localization.Get("lzl_go3"));
            }
            showSuccessRate();
			AudioMgr.SharedInstance.PlayButtonClickSE();
		}));

		string did = n_tempDoctorVOLis[index];
		DoctorVO doctorVO = m_pxDoctor.GetDoctorById(did);
		dci.SetDoctor(doctorVO);

		switch (m_sortType[m_currentSortType])
		{
		case 10:
			dci.SetSkillExp(Localization.Get("text_28") + ":" + doctorVO.m_popular);
			break;
		case 11:
			dci.SetSkillExp(Localization.Get("text_29") + ":" + doctorVO.m_intellect);
			break;
		case 12:
			dci.SetSkillExp(Localization.Get("text_30") + ":" + doctorVO.m_strength);
			break;
		case 9:
			// For type "2" missions, if the doctor has experience with the mission's sick, that
			// experience is shown. Otherwise the card shows the sick with the highest experience.
			if (n_missionStatus.m_missionType == "2")
			{
				string id = n_missionStatus.m_missionPara;
				if (doctorVO.m_sickExp.ContainsKey(id))
					dci.SetSkillExp(true, doctorVO.m_sickExp[id], m_pxSick.GetSickById(id), doctorVO.m_skilledSick.Count > 0);
				else
				{
					string newid = string.Empty;
					int exp = 0;
					// Because the comparison is >=, the last of several tied entries in
					// enumeration order wins. If every value is 0, or there are none, exp stays 0
					// and the card shows no sick.
					foreach (KeyValuePair<string, int> pair in doctorVO.m_sickExp)
					{
						if (pair.Value >= exp)
						{
							newid = pair.Key;
							exp = pair.Value;
						}
					}
					if (exp != 0)
						dci.SetSkillExp(true, doctorVO.m_sickExp[newid], m_pxSick.GetSickById(newid), doctorVO.m_skilledSick.Count > 0);
					else
						dci.SetSkillExp(true, 0, null, doctorVO.m_skilledSick.Count > 0);
				}
			}
			else
			{
				string newid = string.Empty;
				int exp = 0;
				foreach (KeyValuePair<string, int> pair in doctorVO.m_sickExp)
				{
					if (pair.Value >= exp)
					{
						newid = pair.Key;
						exp = pair.Value;
					}
				}
				if (exp != 0)
					dci.SetSkillExp(true, doctorVO.m_sickExp[newid], m_pxSick.GetSickById(newid), doctorVO.m_skilledSick.Count > 0);
				else
					dci.SetSkillExp(true, 0, null, doctorVO.m_skilledSick.Count > 0);
			}
			break;
		case 8:
			dci.SetSkillExp((string)m_pxDoctor.GetConstellationById(doctorVO.m_constellation).m_displayName);
			break;
		}
		dci.SetTraining(false, null);

        // Marks the card of the doctor already in this slot.
        if (n_preDoctor != null && did == n_preDoctor.m_id)
        {
            dci.m_choseDoctorObj.SetActive(true);
        }
        else
        {
            dci.m_choseDoctorObj.SetActive(false);
        }

		toggle.Set(false, true);
	}

	/// <summary>
	/// Applies the selected car. Level 1 takes the full m_RunTime, level 2 80 % of it truncated,
	/// and level 3 half of it; a run time of 3600 gives 3600, 2880 and 1800 seconds. Unaffordable
	/// costs turn red, and the chosen car's sprite takes the "b" variant. The prices, car name,
	/// level and time are stored for departure.
	/// </summary>
	protected void refreshChoseCar()
	{
		int time = 0;
		switch (n_carType)
		{
		case 1:
			m_ui.GetWidget("carmoneyTxt").SetEnable(true);
			m_ui.GetWidget("carmoneyTxt").SetValue("-" + ChineseNumberConvert.ToNumber(n_cityInfo.m_RunLowCoin, 0));
			m_ui.GetWidget("carbutterTxt").SetEnable(true);
			m_ui.GetWidget("carbutterTxt").SetValue("-" + ChineseNumberConvert.ToNumber(n_cityInfo.m_RunLowButter, 0));
			m_ui.GetWidget("carcanTxt").SetEnable(false);
			time = n_cityInfo.m_RunTime;
			m_ui.GetWidget<UISprite>("car1").spriteName = "c1b";
			m_ui.GetWidget<UISprite>("car2").spriteName = "c2";
			m_ui.GetWidget<UISprite>("car3").spriteName = "c3";
			if (n_cityInfo.m_RunLowCoin <= m_pxProfile.PROFILE_VO.m_coin)
			{
				m_ui.GetWidget<UILabel>("carmoneyTxt").color = Color.white;
			}
			else
			{
				m_ui.GetWidget<UILabel>("carmoneyTxt").color = Color.red;
			}
			if (n_cityInfo.m_RunLowButter <= m_pxProfile.PROFILE_VO.m_researchPoint)
			{
				m_ui.GetWidget<UILabel>("carbutterTxt").color = Color.white;
			}
			else
			{
				m_ui.GetWidget<UILabel>("carbutterTxt").color = Color.red;
			}

			coin_car = new Price(n_cityInfo.m_RunLowCoin, 0);
			butter_car = new Price(n_cityInfo.m_RunLowButter, Price.PriceType.BUTTER);
			gem_car = new Price(0f, Price.PriceType.GEM);
			break;
		case 2:
			m_ui.GetWidget("carmoneyTxt").SetEnable(true);
			m_ui.GetWidget("carmoneyTxt").SetValue("-" + ChineseNumberConvert.ToNumber(n_cityInfo.m_RunMidCoin, 0));
			m_ui.GetWidget("carbutterTxt").SetEnable(true);
			m_ui.GetWidget("carbutterTxt").SetValue("-" + ChineseNumberConvert.ToNumber(n_cityInfo.m_RunMidButter, 0));
			m_ui.GetWidget("carcanTxt").SetEnable(false);
			time = (int)(n_cityInfo.m_RunTime * 0.8f);
			m_ui.GetWidget<UISprite>("car1").spriteName = "c1";
			m_ui.GetWidget<UISprite>("car2").spriteName = "c2b";
			m_ui.GetWidget<UISprite>("car3").spriteName = "c3";
			if (n_cityInfo.m_RunMidCoin <= m_pxProfile.PROFILE_VO.m_coin)
			{
				m_ui.GetWidget<UILabel>("carmoneyTxt").color = Color.white;
			}
			else
			{
				m_ui.GetWidget<UILabel>("carmoneyTxt").color = Color.red;
			}
			if (n_cityInfo.m_RunMidButter <= m_pxProfile.PROFILE_VO.m_researchPoint)
			{
				m_ui.GetWidget<UILabel>("carbutterTxt").color = Color.white;
			}
			else
			{
				m_ui.GetWidget<UILabel>("carbutterTxt").color = Color.red;
			}

			coin_car = new Price(n_cityInfo.m_RunMidCoin, 0);
			butter_car = new Price(n_cityInfo.m_RunMidButter, Price.PriceType.BUTTER);
			gem_car = new Price(0f, Price.PriceType.GEM);
			break;
		case 3:
			m_ui.GetWidget("carmoneyTxt").SetEnable(false);
			m_ui.GetWidget("carbutterTxt").SetEnable(false);
			m_ui.GetWidget("carcanTxt").SetEnable(true);
			// With the free high-level car, the label shows text_352 instead of a gem cost, stays
			// white, and the gem price becomes 0.
			m_ui.GetWidget("carcanTxt").SetValue(m_pxEastWorldMissionProxy.isFreeHighLevelCar() ? Localization.Get("text_352") : "-" + ChineseNumberConvert.ToNumber(n_cityInfo.m_Gem, 0));
			time = (int)(n_cityInfo.m_RunTime * 0.5f);
			m_ui.GetWidget<UISprite>("car1").spriteName = "c1";
			m_ui.GetWidget<UISprite>("car2").spriteName = "c2";
			m_ui.GetWidget<UISprite>("car3").spriteName = "c3b";
			if (n_cityInfo.m_Gem <= m_pxProfile.PROFILE_VO.getGemNum(false))
			{
				m_ui.GetWidget<UILabel>("carcanTxt").color = Color.white;
			}
			else
			{
				m_ui.GetWidget<UILabel>("carcanTxt").color = Color.red;
			}
			if (m_pxEastWorldMissionProxy.isFreeHighLevelCar())
			{
				m_ui.GetWidget<UILabel>("carcanTxt").color = Color.white;
			}

			coin_car = new Price(0f, 0);
			butter_car = new Price(0f, Price.PriceType.BUTTER);
			gem_car = new Price(m_pxEastWorldMissionProxy.isFreeHighLevelCar() ? 0 : n_cityInfo.m_Gem, Price.PriceType.GEM);
			break;
		}
		// A car name is drawn at random on every refresh, so selecting the same level again can
		// change the name.
		n_missionStatus.m_carName = m_pxEastWorldMissionProxy.GetRandomCarByLevel(n_carType);
		n_missionStatus.m_carLevel = n_carType;
		n_missionStatus.m_carTime = time;
		int hours, minutes, seconds;
		GameUtils.SecondToTimeFormat(time, out hours, out minutes, out seconds);
		string	strTime = GameUtils.GetTimeString(seconds, minutes, hours);
		m_ui.GetWidget("cartimeTxt").SetValue(string.Format(strTime));

		refreshBtnGo();

		// The ad button exists only for level 3. It shows when video ads are allowed and no free
		// car is held yet, and a completed ad starts freeCar.
		m_ui.GetWidget("btnSpeed").SetEnable(false);
		if (n_carType == 3)
		{
			m_ui.GetWidget("btnSpeed").SetEnable(GameChannelMgr.SharedInstance.AllowVideoAD && !m_pxEastWorldMissionProxy.isFreeHighLevelCar());
			m_ui.GetWidget("btnSpeed").SetButtonEnable(m_pxAd.CanWatchVideoAd(0, true, "EaAdCar"));
			m_ui.GetWidget("btnSpeed").SetButtonCallback(() =>
			{
				m_pxAd.ShowVideoAd(delegate()
				{
					GameFacade.Instance.StartCoroutine(freeCar());
				});
			});
		}
	}

	/// <summary>
	/// Yields one frame before setting the free-car flag. It then reapplies level 3, so the gem
	/// price becomes 0, and logs the ad reward.
	/// </summary>
	IEnumerator freeCar()
	{
		yield return null;
		m_pxEastWorldMissionProxy.setFreeHighLevelCar(true);
		n_carType = 3;
		refreshChoseCar();
		SendNotification("17-01", new EventsInfo("AD=>EastWorld", "highLevelCar"));
	}

	/// <summary>
	/// Go is enabled only when at least one regular doctor slot is filled (the special doctor does
	/// not count) and the car's costs fit the profile. These are the same comparisons that turn
	/// cost labels red.
	/// </summary>
	protected void refreshBtnGo()
	{
		bool choose = false;
		for (int i = 1; i <= n_missionStatus.m_doctorInfoStr.Count; i++)
		{
			if (n_missionStatus.m_doctorInfoStr[i - 1] != null)
			{
				choose = true;
				break;
			}
		}

		bool money = true;
		switch (n_carType)
		{
		case 1:
			if (n_cityInfo.m_RunLowCoin > m_pxProfile.PROFILE_VO.m_coin)
			{
				money = false;
			}
			if (n_cityInfo.m_RunLowButter > m_pxProfile.PROFILE_VO.m_researchPoint)
			{
				money = false;
			}
			break;
		case 2:
			if (n_cityInfo.m_RunMidCoin > m_pxProfile.PROFILE_VO.m_coin)
			{
				money = false;
			}
			if (n_cityInfo.m_RunMidButter > m_pxProfile.PROFILE_VO.m_researchPoint)
			{
				money = false;
			}
			break;
		case 3:
			if (!m_pxEastWorldMissionProxy.isFreeHighLevelCar())
			{
				if (n_cityInfo.m_Gem > m_pxProfile.PROFILE_VO.getGemNum(false))
				{
					money = false;
				}
			}
			break;
		}
		m_ui.GetWidget("btnOk2").SetButtonEnable(choose && money);
	}

	#endregion

	#region callback

	/// <summary>
	/// Empty text is ignored, and "ERR" shows message text_342. Text that GameUtils.IsDoctorCode
	/// accepts is sent with 18-04 together with m_netTime; any other text is dropped without a
	/// message.
	/// </summary>
	protected void processQrCode(string code)
	{
		if (string.IsNullOrEmpty(code))
		{
			return;
		}
		
		if (code == "ERR") //error
		{
			SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_342")));
		}
		else
		{
			if (GameUtils.IsDoctorCode(code))
			{
				SendNotification("18-04", m_netTime, m_pxBridge.LAST_QR_TEXT);
			}
		}
	}

	#endregion
}
