/*
 * Runs three scripted tutorial sets (1, 3 and 4) from the notifications this mediator listens for.
 * It shows one hint widget at a time and sends a "17-01" notification with an EventsInfo label for
 * each step. HandleNotification sends each notification to tutorial1, tutorial3 or tutorial4 by
 * m_curTutorialSet. While that field is 0, it picks the first set that isTutorialDone reports
 * unfinished, checked in the order 1, 4, 3. Each set method waits for its trigger notification,
 * then sets the active set and bumps that set's slot in PROFILE_VO.m_tutorialSetFinish, which
 * later cases also use to gate one-time steps. endTutorial writes 100 into that slot, saves, and
 * sets the active set back to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
public class TutorialMediator : BaseMediator
{
	/// <summary>
	/// Active set number; 0 means none is active, and HandleNotification then picks the next
	/// unfinished set on every notification.
	/// </summary>
	protected int m_curTutorialSet;
	/// <summary>
	/// Name of the widget currently enabled by showTutorial, or empty after hideTutorial and after
	/// registration.
	/// </summary>
	protected string m_curTutorial;

	/// <summary>
	/// Step number used only in the "17-01" event labels; reset to 1 when a set starts, then
	/// increased on every later notification the set method receives, whether or not a case matches
	/// it.
	/// </summary>
	private int m_tutorialIndex;

	public TutorialMediator(GameObject viewComponent) : base("TutorialUI", viewComponent)
	{
		m_viewObject = viewComponent;
	}

	/// <summary>
	/// Only these names reach HandleNotification, so a new step keyed on another notification must
	/// also be added here or its case never runs.
	/// </summary>
	public override IList<string> ListNotificationInterests() {
		List<string> ret = new List<string>();		
		ret.Add("11-28");
		ret.Add("11-15");
		ret.Add("11-01");
		ret.Add("11-13");
		ret.Add("11-27");
		ret.Add("11-09");
		ret.Add("11-38");
		ret.Add("11-66");
		ret.Add("11-86");
		ret.Add("11-87");
		ret.Add("04-02");
		ret.Add("04-01");
		ret.Add("07-02");
		ret.Add("06-02");
		ret.Add("02-07");
		ret.Add("05-04");
		ret.Add("09-05");
		ret.Add("18-09");
		ret.Add("22-05");
		ret.Add("09-12");
		ret.Add("13-10");
		ret.Add("13-11");
		ret.Add("13-09");
		ret.Add("13-07");
		ret.Add("13-05");
		ret.Add("13-06");
		ret.Add("16-01");
		ret.Add("16-02");
		ret.Add("16-03");
		ret.Add("16-04");
		ret.Add("16-05");
		ret.Add("16-06");
		ret.Add("16-07");
		ret.Add("16-08");
		ret.Add("16-09");
		ret.Add("16-10");
		ret.Add("16-11");
		ret.Add("13-03");
		ret.Add("13-04");
		return ret;
	}

	public override void HandleNotification(INotification notification) {
		// A set number other than 0, 1, 3 or 4 matches no case, so no tutorial step runs.
		switch (m_curTutorialSet) {
		case 1:
			tutorial1(notification);
			break;
		case 3:
			tutorial3(notification);
			break;
		case 4:
			tutorial4(notification);
			break;
		// isTutorialDone treats any progress above 0 as done, so a set is skipped here once it has
		// started; for example tutorial4 bumps slot 4 without activating the set when an avatar
		// doctor name already exists, and the next notification falls through to tutorial3.
		case 0:
			if (!isTutorialDone(1)) {
				tutorial1(notification);
			} else if (!isTutorialDone(4)) {
				tutorial4(notification);
			} else if (!isTutorialDone(3)) {
				tutorial3(notification);
			}
			break;
		}



		// Runs after the tutorial dispatch whichever set is active, so these two names toggle the
		// full-screen blocker in every state.
		if (notification.Name == "13-03") {
			m_ui.GetWidget("disable_screen").SetEnable(true);
		} else if (notification.Name == "13-04") {
			m_ui.GetWidget("disable_screen").SetEnable(false);
		}
	}

	/// <summary>
	/// Hides every widget of the panel and clears the current widget and set, so routing starts
	/// again from the first unfinished set.
	/// </summary>
	public override void OnRegister() {		
		initUI(true, true);
		initProxy("proxy_save_data", "proxy_profile", "proxy_hospital", "proxy_recruit", "proxy_notification", "proxy_mission");
		m_ui.GetComponent<BaseAutoPanel>().SetAllWidgetsEnable(false);
		m_curTutorial = string.Empty;
		m_curTutorialSet = 0;
	}

	/// <summary>
	/// Pads the progress list before indexing it: an empty list gets seven zeros, and a list
	/// shorter than six gets zeros up to six entries. Any value above 0 returns true, so both a
	/// started count such as 1 and the finished value 100 read as done. Example: [100] becomes
	/// [100,0,0,0,0,0], and isTutorialDone(1) returns false.
	/// </summary>
	protected bool isTutorialDone(int tutorialSet) {
		if (m_pxProfile.PROFILE_VO.m_tutorialSetFinish.Count == 0) {
			m_pxProfile.PROFILE_VO.m_tutorialSetFinish.AddRange(new List<int>() {0, 0, 0, 0, 0, 0, 0});
		} else if (m_pxProfile.PROFILE_VO.m_tutorialSetFinish.Count < 6) {
			int count = 6 - m_pxProfile.PROFILE_VO.m_tutorialSetFinish.Count;
			for (int i = 0; i < count; i++) {
				m_pxProfile.PROFILE_VO.m_tutorialSetFinish.Add(0);
			}
		}
		return m_pxProfile.PROFILE_VO.m_tutorialSetFinish[tutorialSet] > 0;
	}

	/// <summary>
	/// The argument is only logged; the slot written is m_curTutorialSet, so the 100 must be stored
	/// before that field is reset to 0 below. Saving right after marking persists the finished
	/// state before routing returns to automatic selection.
	/// </summary>
	protected void endTutorial(int tutorial) {
		Debug.Log("[TutorialMediator]: endTutorial -> " + tutorial);
		hideTutorial();
		m_pxProfile.PROFILE_VO.m_tutorialSetFinish[m_curTutorialSet] = 100;
		m_pxSave.Save();
		m_curTutorialSet = 0;
		m_pxBridge.IN_TUTORIAL = false;
		m_pxBridge.IN_LAOGE = false;
		SendNotification("13-02");
	}

	/// <summary>
	/// Disables the previous widget before enabling the new one and records the new name, keeping
	/// one hint widget shown as tracked by m_curTutorial.
	/// </summary>
	protected void showTutorial(string tutorial) {
		m_ui.GetWidget(m_curTutorial).SetEnable(false);
		m_ui.GetWidget(tutorial).SetEnable(true);
		m_curTutorial = tutorial;
	}

	protected void hideTutorial() {
		m_ui.GetWidget(m_curTutorial).SetEnable(false);
		m_curTutorial = string.Empty;
	}

	protected void tutorial1(INotification notification) {
		// While no set is active, m_curTutorialSet is 0, so this reads slot 0. Only "04-01" starts
		// the set; every other notification returns here without changing the step number.
		if (m_pxProfile.PROFILE_VO.m_tutorialSetFinish[m_curTutorialSet] == 0) {
			if (notification.Name == "04-01") {
				SendNotification("13-01");
				m_curTutorialSet = 1;
				m_pxBridge.IN_TUTORIAL = true;
				// Progress 1 marks the set as started; the "13-05" and "13-09" cases later step it
				// to 2 and 3, so their one-time branches run once.
				m_pxProfile.PROFILE_VO.m_tutorialSetFinish[m_curTutorialSet]++;
				showTutorial("clk_talk_1");	
				m_tutorialIndex = 1;

				SendNotification(
					"17-01", 
					new EventsInfo(
						"Tutorial",
						"1-" + m_tutorialIndex + " CLK_TALK_1"
					)
				);
			}
			return;
		}

		m_tutorialIndex++;
		switch (notification.Name) {
		case "16-01":
			AudioMgr.SharedInstance.PlayButtonClickSE();
			showTutorial("clk_talk_2");
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " CLK_TALK_2"
				)
			);
			break;

		case "16-02":
			AudioMgr.SharedInstance.PlayButtonClickSE();
			showTutorial("clk_talk_3");
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " CLK_TALK_3"
				)
			);
			break;

		case "16-03":
			AudioMgr.SharedInstance.PlayButtonClickSE();
			showTutorial("clk_to_scan");
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " CLK_TO_SCAN"
				)
			);
			break;

		case "11-01":
			showTutorial("clk_scan");
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " CLK_SCAN"
				)
			);
			break;

		case "13-06":
			hideTutorial();
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " SCAN_SICK"
				)
			);
			break;

		case "07-02":
			showTutorial("clk_get_reward");
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " GET_REWARD"
				)
			);
			break;

		case "13-05":
			// The first "13-05" at progress 1 grants 650 coins via UpdateCoin, shows the
			// first-patient hint and advances to 2; any later "13-05" takes the else branch and
			// points at the sickroom instead.
			if (m_pxProfile.PROFILE_VO.m_tutorialSetFinish[m_curTutorialSet] == 1) {
				hideTutorial();
				m_pxProfile.UpdateCoin(650.0f);
				showTutorial("clk_first_patient");
				m_pxProfile.PROFILE_VO.m_tutorialSetFinish[m_curTutorialSet]++;
			} else {
				SendNotification("02-04", null, "Sickroom1");
				showTutorial("clk_first_sickroom");
			}
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " CLK"
				)
			);
			break;

		case "05-04":
			showTutorial("clk_build_sickroom");
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " BUILD_SICKROOM"
				)
			);
			break;

		case "06-02":
			hideTutorial();
			m_ui.GetWidget("disable_screen").SetEnable(true);
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " DISABLE_SCREEN"
				)
			);
			break;

		case "11-13":
			m_ui.GetWidget("disable_screen").SetEnable(false);
			showTutorial("clk_get_reward");
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " GET_REWARD"
				)
			);
			break;

		case "16-04":
			AudioMgr.SharedInstance.PlayButtonClickSE();
			showTutorial("clk_dispatch_doctor");
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " CLK_DISPATCH"
				)
			);
			break;

		case "13-09":
			// Advances from 2 to 3 only once; the event below is sent on every "13-09", even when
			// the hint is not shown.
			if (m_pxProfile.PROFILE_VO.m_tutorialSetFinish[m_curTutorialSet] == 2) {
				showTutorial("clk_talk_4");
				m_pxProfile.PROFILE_VO.m_tutorialSetFinish[m_curTutorialSet]++;
			}
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " CLK_TALK_4"
				)
			);
			break;

		case "11-09":
			showTutorial("clk_choose_doctor");
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " CLK_CHOOSE_DOCTOR"
				)
			);
			break;

		case "13-07":
			showTutorial("clk_send_doctor");
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " CLK_SEND_DOCTOR"
				)
			);
			break;

		case "09-05":
			showTutorial("clk_talk_5");
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " CLK_TALK_5"
				)
			);
			break;

		case "16-05":
			AudioMgr.SharedInstance.PlayButtonClickSE();
			// Sends the position of static item 21 from the hospital proxy before the mission
			// board hint is shown.
			SendNotification("02-10", m_pxHospital.GetStaticItemPosition(21));
			showTutorial("clk_mission_board");
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " CLK_MISSION_BOARD"
				)
			);
			break;

		case "11-66":
			AudioMgr.SharedInstance.PlayButtonClickSE();
			// endTutorial clears the widget and the active set but not m_tutorialIndex, so the
			// finish event below still carries the step number.
			endTutorial(1);
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"1-" + m_tutorialIndex + " FINISH_TUTORIAL_1"
				)
			);
			break;
		}

	}

	protected void tutorial3(INotification notification) {
		// Sets the IN_LAOGE flag on every call, including calls that are still waiting for the
		// trigger.
		m_pxBridge.IN_LAOGE = true;
		// Reads slot 3 directly rather than through m_curTutorialSet. Only "18-09" starts the set,
		// and no widget is shown until the next "13-05".
		if (m_pxProfile.PROFILE_VO.m_tutorialSetFinish[3] == 0) {
			if (notification.Name == "18-09") {
				SendNotification("13-01");
				m_curTutorialSet = 3;
				m_pxProfile.PROFILE_VO.m_tutorialSetFinish[3]++;
				m_tutorialIndex = 1;
				SendNotification(
					"17-01", 
					new EventsInfo(
						"Tutorial",
						"3-" + m_tutorialIndex + " START_TUTORIAL_BEGGAR"
					)
				);
			}
			return;
		}
		m_tutorialIndex++;
		switch (notification.Name) {
		case "13-05":
				SendNotification("02-10", m_pxHospital.GetStaticItemPosition(18));
				showTutorial("clk_talk_6");
				m_pxBridge.IN_TUTORIAL = true;
				SendNotification(
					"17-01", 
					new EventsInfo(
						"Tutorial",
						"3-" + m_tutorialIndex + " CLK_TALK_6"
					)
				);
			break;

		case "16-06":
			// Slot 3 gates the steps in order: "16-06" at 1, "16-07" at 2, "11-38" at 3 and
			// "13-10" at 4, each advancing by one. A repeated or early notification only sends the
			// event.
			if (m_pxProfile.PROFILE_VO.m_tutorialSetFinish[3] == 1) {
				showTutorial("clk_talk_7");
				m_pxProfile.PROFILE_VO.m_tutorialSetFinish[3]++;
				AudioMgr.SharedInstance.PlayButtonClickSE();
			}
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"3-" + m_tutorialIndex + " CLK_TALK_7"
				)
			);
			break;

		case "16-07":
			if (m_pxProfile.PROFILE_VO.m_tutorialSetFinish[3] == 2) {
				showTutorial("clk_boss_room");
				m_pxBridge.IN_TUTORIAL = false;
				m_pxProfile.PROFILE_VO.m_tutorialSetFinish[3]++;
				AudioMgr.SharedInstance.PlayButtonClickSE();
				// Stores this item id in the VIP entry of m_dealIds, indexed by the enum value
				// cast to int.
				m_pxProfile.PROFILE_VO.m_dealIds[(int)ActivityVO.WATCH_DEAL_TYPE.VIP] = "BeggerItem12";
			}
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"3-" + m_tutorialIndex + " CLK_BOSS_ROOM"
				)
			);
			break;

		case "11-38":
			if (m_pxProfile.PROFILE_VO.m_tutorialSetFinish[3] == 3) {
				showTutorial("clk_choose_deal");
				m_pxBridge.IN_TUTORIAL = true;
				m_pxProfile.PROFILE_VO.m_tutorialSetFinish[3]++;
			}
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"3-" + m_tutorialIndex + " CLK_CHOOSE_DEAL"
				)
			);
			break;

		case "13-10":
			if (m_pxProfile.PROFILE_VO.m_tutorialSetFinish[3] == 4) {
				// The notification Type string picks the reply: exactly "true" shows talk 8,
				// anything else shows talk 9. Progress stays at 4, and no event is sent for
				// "13-10" outside that state.
				if (notification.Type == "true") {
					showTutorial("clk_talk_8");
					SendNotification(
						"17-01", 
						new EventsInfo(
							"Tutorial",
							"3-" + m_tutorialIndex + " CLK_TALK_8"
						)
					);
				} else {
					showTutorial("clk_talk_9");
					SendNotification(
						"17-01", 
						new EventsInfo(
							"Tutorial",
							"3-" + m_tutorialIndex + " CLK_TALK_9"
						)
					);
				}
			}
			break;

		case "16-08":
			showTutorial("clk_talk_9");
			AudioMgr.SharedInstance.PlayButtonClickSE();
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"3-" + m_tutorialIndex + " CLK_TALK_9"
				)
			);
			break;

		case "16-09":
			endTutorial(3);
			AudioMgr.SharedInstance.PlayButtonClickSE();
			// Calls Regist on the notification proxy after the set has been ended and saved.
			m_pxNotify.Regist();
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"3-" + m_tutorialIndex + " FINISH_TUTORIAL_BEGGAR"
				)
			);
			break;
		}
	}

	protected void tutorial4(INotification notification) {
		// Reads slot m_curTutorialSet, which is 0 while idle. The set starts only on a "22-05"
		// whose body is a mission id string.
		if (m_pxProfile.PROFILE_VO.m_tutorialSetFinish[m_curTutorialSet] == 0) {
			if (notification.Name == "22-05") {
				// "as string" yields null for a body that is not a string. If the proxy returns no
				// mission, the call ends with nothing changed.
				MissionBoardVO vo = m_pxMission.GetMissionById(notification.Body as string);
				if (vo == null) {
					return;
				}

				bool isFirstDoctor = false;

				// Scans the mission's types for FIRST_DOCTOR and stops at the first match.
				foreach (GameEnums missionType in vo.m_missions) {
					if (missionType.m_value == GameEnums.MissionType.FIRST_DOCTOR) {
						isFirstDoctor = true;
						break;
					}
				}

				// With no avatar doctor name, the set becomes active. Otherwise slot 4 is bumped
				// without activating the set, so isTutorialDone(4) turns true and routing moves on
				// to set 3. The start event is sent in both cases.
				if (isFirstDoctor) {
					if (string.IsNullOrEmpty(m_pxProfile.PROFILE_VO.m_avatarDoctor)) {
						SendNotification("13-01");
						m_curTutorialSet = 4;
						m_pxProfile.PROFILE_VO.m_tutorialSetFinish[4]++;
					} else {
						m_pxProfile.PROFILE_VO.m_tutorialSetFinish[4]++;
					}
					m_tutorialIndex = 1;
					SendNotification(
						"17-01", 
						new EventsInfo(
							"Tutorial",
							"4-" + m_tutorialIndex + " START_TUTORIAL_MY_DOCTOR"
						)
					);
				}
			}
			return;
		}

		m_tutorialIndex++;
		switch (notification.Name) {
		case "13-05":
			showTutorial("clk_talk_10");
			m_pxBridge.IN_TUTORIAL = true;
			AudioMgr.SharedInstance.PlayButtonClickSE();
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"4-" + m_tutorialIndex + " CLK_TALK_10"
				)
			);
			break;

		case "16-10":
			showTutorial("clk_menu");
			AudioMgr.SharedInstance.PlayButtonClickSE();
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"4-" + m_tutorialIndex + " CLK_MENU"
				)
			);
			break;

		case "11-28":
			showTutorial("clk_menu_boss_room");
			AudioMgr.SharedInstance.PlayButtonClickSE();
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"4-" + m_tutorialIndex + " CLK_BOSS_ROOM"
				)
			);
			break;

		case "11-15":
			showTutorial("clk_boss_room_avatar_tab");
			AudioMgr.SharedInstance.PlayButtonClickSE();
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"4-" + m_tutorialIndex + " CLK_AVATAR_TAB"
				)
			);
			break;

		case "13-11":
			showTutorial("clk_avatar_name_inputer");
			AudioMgr.SharedInstance.PlayButtonClickSE();
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"4-" + m_tutorialIndex + " CLK_INPUTER"
				)
			);
			break;

		case "11-86":
			hideTutorial();
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"4-" + m_tutorialIndex + " HIDE_TUTPRIAL"
				)
			);
			break;

		case "11-87":
			showTutorial("clk_talk_11");
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"4-" + m_tutorialIndex + " CLK_TALK_11"
				)
			);

			break;

		case "16-11":
			endTutorial(4);
			AudioMgr.SharedInstance.PlayButtonClickSE();
			SendNotification(
				"17-01", 
				new EventsInfo(
					"Tutorial",
					"4-" + m_tutorialIndex + " FINISH_TUTORIAL_MY_DOCTOR"
				)
			);
			break;
		}
	}
}
