/*
 * Drives the sickroom operation panel. It listens for a fixed set of notifications, and when the
 * panel is shown or the current sickroom changes it reads that room's status, definition and
 * mission data through the proxies. From that data it toggles buttons, labels, progress bars and
 * star lights to match. Button callbacks are bound once, on first show, guarded by m_initCallback,
 * and each callback turns a click into a notification that usually carries the current sickroom
 * id. m_hasVedioAd is re-queried before refreshUI runs, because refreshUI uses it for the free
 * speed-up flag. Each refresh reads CURRENT_SICKROOM at call time, so nothing here caches which
 * room is on screen.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class OperateSickroomMediator : BaseMediator
	{
		/// <summary>
		/// Set once setEventCalbacks has bound the buttons, so repeated shows do not bind them
		/// again; OnRegister resets it to false.
		/// </summary>
		protected bool m_initCallback;
		/// <summary>
		/// Cached result of CanWatchVideoAd, read by refreshUI to show txtFreeSpeedUpFlag; it only
		/// changes on the "11-27" and "18-11" notifications.
		/// </summary>
		protected bool m_hasVedioAd;

		private System.DateTime m_lastCacheVideoAdTime = new System.DateTime(1000,1,1);

		public OperateSickroomMediator(GameObject viewComponent)
			: base("OperateSickroomUI", viewComponent)
		{
			// Kept in m_viewObject as well as being handed to the base constructor.
			m_viewObject = viewComponent;
		}

		public override IList<string> ListNotificationInterests()
		{
			// Only these six names reach HandleNotification; any name handled there must also be
			// listed here.
			return new List<string>{
				"11-27",
				"10-03",
				"06-09",
				"01-05",
				"02-05",
				"18-11",
			};
		}

		public override void HandleNotification(INotification notification)
		{
			switch (notification.Name)
			{
				case "11-27":
				{
					// The panel opens only outside the east-world mode; otherwise the notification
					// is ignored and the panel stays as it was.
					if (!m_pxEastWorldMissionProxy.m_isInEastWorld)
					{
						showUI (true);

						// Callbacks are bound before the refreshes so the buttons are live as soon
						// as they are enabled.
						setEventCalbacks ();
						// The ad check must come before refreshUI, which reads m_hasVedioAd for
						// the free speed-up flag.
						m_hasVedioAd = m_pxAd.CanWatchVideoAd (1,true,"OperateSpeedUp");
						refreshUI ();
						// Passing true also tweens the sickroom name, which the other cases skip
						// by passing false.
						refreshPanelInfo(true);
						refreshStarHintInfo();
						m_pxMission.RefreshMissionStatus ();
					}
				}
					break;
				case "10-03":
				{
					// The notification Type carries the sickroom id; the refresh runs only when
					// MAP_MODE is 2 and that id is the room currently shown, so updates for other
					// rooms are ignored.
					string sickroomId = (string)notification.Type;
					if (m_pxHospital.MAP_MODE == 2 && sickroomId == m_pxHospital.CURRENT_SICKROOM)
					{
						refreshUI();
						refreshPanelInfo(false);
						refreshStarHintInfo();
					}
				}
					break;
				case "06-09":
				{
					if (m_isShow)
					{
						refreshPanelInfo(false);
					}
				}
					break;
				case "01-05":
				{
					if (m_isShow && m_pxHospital.MAP_MODE == 2)
					{
						refreshUI();
						refreshPanelInfo(false);
					}
				}
				break;
				case "02-05":
					// The panel hides itself here; onSendAd sends this same name before opening
					// its own UI.
					if (m_isShow)
					{
						showUI (false);
					}
					break;
				case "18-11":
					if (m_isShow)
					{
						// Ad availability is re-queried and refreshUI is rerun, so the free
						// speed-up flag follows the new state.
						m_hasVedioAd = m_pxAd.CanWatchVideoAd (1,true,"OperateSpeedUp");
						refreshUI ();
					}
					break;
				default:
					break;
			}
		}

		public override void OnRegister()
		{
			// Setup runs when the mediator is registered, before any notification arrives.
			initUI(false, false);
			initProxy("proxy_profile", "proxy_sickroom", "proxy_hospital", "proxy_ad", "proxy_sick", "proxy_doctor", "proxy_promotion", "proxy_mission", "proxy_eastworld_mission");

			// Reset so the first "11-27" binds the button callbacks.
			m_initCallback = false;
		}

		protected void setEventCalbacks()
		{
			// Binding happens once per registration; later calls return at once.
			if (m_initCallback)
			{
				return;
			}

			m_ui.GetWidget("btnLeft").SetButtonCallback(onLeftSickroom);
			m_ui.GetWidget("btnRight").SetButtonCallback(onRightSickroom);
			m_ui.GetWidget("btnSpeedUp").SetButtonCallback(onSpeedCurrentSickroom);
			m_ui.GetWidget("btnSickroomOption").SetButtonCallback(onOptionCurrentSickroom);
			m_ui.GetWidget("btnBuilding").SetButtonCallback(onBuildingSickroom);
			m_ui.GetWidget("btnDispatchDoctor").SetButtonCallback(onDispatchDoctor);
			m_ui.GetWidget("btnGotoRecruit").SetButtonCallback(onGotoRecruit);
			m_ui.GetWidget("btnSendAd").SetButtonCallback(onSendAd);
			m_initCallback = true;

		}

		/// <summary>
		/// Fills the star hint area, with one light, one description and one optional slider per
		/// mission (A, B, C as indices 0, 1, 2), plus a time line that depends on the room status.
		/// </summary>
		protected void refreshStarHintInfo()
		{
			m_ui.GetWidget("starHintLight1").SetEnable(m_pxSickroom.IsMissionDone(m_pxHospital.CURRENT_SICKROOM,0));
			m_ui.GetWidget("starHintLight2").SetEnable(m_pxSickroom.IsMissionDone(m_pxHospital.CURRENT_SICKROOM,1));
			m_ui.GetWidget("starHintLight3").SetEnable(m_pxSickroom.IsMissionDone(m_pxHospital.CURRENT_SICKROOM,2));

			SickroomVO sickroom = m_pxSickroom.GetSickroomById (m_pxHospital.CURRENT_SICKROOM);
			setMissionLabel (sickroom.m_missionA, "txtStarHintDesc1");
			setMissionLabel (sickroom.m_missionB, "txtStarHintDesc2");
			setMissionLabel (sickroom.m_missionC, "txtStarHintDesc3");

			SickroomStatusVO sickroomStatus = m_pxSickroom.GetSickroomStatusById (m_pxHospital.CURRENT_SICKROOM);
			// A slider is shown only for a mission of type 4 that is not yet done; it fills with
			// m_sickmanFinish over the mission value, e.g. 3 finished of 10 gives 0.3 and the text
			// "3/10" after ChineseNumberConvert.
			if (sickroom.m_missionA.m_missionType == 4 && !m_pxSickroom.IsMissionDone(m_pxHospital.CURRENT_SICKROOM,0))
			{
				m_ui.GetWidget ("Slide1").SetEnable (true);
				float value = (float)sickroomStatus.m_sickmanFinish / sickroom.m_missionA.m_value;
				m_ui.GetWidget<UISlider> ("Slide1").value = value;
				m_ui.GetWidget ("txtCount1").SetValue (ChineseNumberConvert.Convert (sickroomStatus.m_sickmanFinish) + "/" + ChineseNumberConvert.Convert (sickroom.m_missionA.m_value));
			} 
			else
				m_ui.GetWidget ("Slide1").SetEnable (false);
			// Same rule as mission A, using index 1 and mission B's value; all three sliders share
			// the one m_sickmanFinish count.
			if (sickroom.m_missionB.m_missionType == 4 && !m_pxSickroom.IsMissionDone(m_pxHospital.CURRENT_SICKROOM,1))
			{
				m_ui.GetWidget ("Slide2").SetEnable (true);
				float value = (float)sickroomStatus.m_sickmanFinish / sickroom.m_missionB.m_value;
				m_ui.GetWidget<UISlider> ("Slide2").value = value;
				m_ui.GetWidget ("txtCount2").SetValue (ChineseNumberConvert.Convert (sickroomStatus.m_sickmanFinish) + "/" + ChineseNumberConvert.Convert (sickroom.m_missionB.m_value));
			}
			else
				m_ui.GetWidget ("Slide2").SetEnable (false);
			// Same rule again, for mission C at index 2.
			if (sickroom.m_missionC.m_missionType == 4 && !m_pxSickroom.IsMissionDone(m_pxHospital.CURRENT_SICKROOM,2))
			{
				m_ui.GetWidget ("Slide3").SetEnable (true);
				float value = (float)sickroomStatus.m_sickmanFinish / sickroom.m_missionC.m_value;
				m_ui.GetWidget<UISlider> ("Slide3").value = value;
				m_ui.GetWidget ("txtCount3").SetValue (ChineseNumberConvert.Convert (sickroomStatus.m_sickmanFinish) + "/" + ChineseNumberConvert.Convert (sickroom.m_missionC.m_value));
			}
			else
				m_ui.GetWidget ("Slide3").SetEnable (false);

			if (sickroomStatus.m_status == SickroomStatusVO.WORKING)
			{
				// Without an assigned doctor, both the working and the harvest states show the
				// same text_365 message.
				if (!string.IsNullOrEmpty (sickroomStatus.m_doctor)) {
					// Remaining time is the theory working time minus the time already processed,
					// split into hours and minutes for the localized template.
					float remainingTime = m_pxSickroom.GetTheoryWorkingTime (m_pxHospital.CURRENT_SICKROOM) - sickroomStatus.m_processTime;
					int hour;
					int minute;
					GameUtils.SecondToTimeFormat (remainingTime, out hour, out minute);
					string timeText = GameUtils.GetTimeString (0, minute, hour);
					m_ui.GetWidget ("txtStarHintTime").SetValue (string.Format (Localization.Get ("text_360"), timeText));
				} else {
					m_ui.GetWidget ("txtStarHintTime").SetValue (Localization.Get ("text_365"));
				}
			} else if (sickroomStatus.m_status == SickroomStatusVO.HARVEST) {
				if (!string.IsNullOrEmpty (sickroomStatus.m_doctor)) {
					m_ui.GetWidget ("txtStarHintTime").SetValue (Localization.Get ("text_361"));
				} else {
					m_ui.GetWidget ("txtStarHintTime").SetValue (Localization.Get ("text_365"));
				}
			}

			else if (sickroomStatus.m_status == SickroomStatusVO.CONSTRUCTING|| sickroomStatus.m_status == SickroomStatusVO.UPGRADING)
			{
				
				// Remaining time while constructing or upgrading is scaled from the elapsed time:
				// if m_processTime covers a fraction progress, the rest takes
				// m_processTime*(1-progress)/progress. For example, progress 0.25 and 600 s give
				// 1800 s. At progress 0 the raw m_processTime is used instead, which avoids
				// dividing by zero.
				float progress=m_pxSickroom.GetSickroomProgress(sickroomStatus.m_id);
				
				float theoryWorkingTime=sickroomStatus.m_processTime;
				if (progress > 0)
				{
					theoryWorkingTime = (1f - progress) *sickroomStatus.m_processTime  / progress;
				}
				
				// Each unit is floored from the total seconds, not from the remainder, so lower
				// units are found by subtracting the larger unit below. For 7500 s this gives
				// tempHour 2, temMinute 125, shown as "2h 5m".
				int tempDay=Mathf.FloorToInt(theoryWorkingTime/86400);

				int tempHour = Mathf.FloorToInt(theoryWorkingTime/3600);

				int temMinute = Mathf.FloorToInt(theoryWorkingTime/60);

				int tempSecond = Mathf.FloorToInt(theoryWorkingTime);
					

				string finalString = string.Empty;
				// Days are shown only above one whole day; from 86400 to 172799 s tempDay is 1, so
				// the hours branch is used, e.g. "30h 0m".
				if (tempDay > 1)
				{
					finalString = tempDay.ToString() +" days";
				}
				else if (tempHour > 0)
				{
					finalString = string.Format("{0}h {1}m", tempHour, temMinute-tempHour*60);
				}
				else if (temMinute > 0)
				{
					finalString =  string.Format("{0}m {1}s", temMinute,tempSecond-temMinute*60);
				}else
				{
					finalString =  string.Format("{0}s", tempSecond);
				}
			
					// The same duration text goes into text_362 when constructing and into
					// text_363 when upgrading.
					m_ui.GetWidget ("txtStarHintTime").SetValue (string.Format(Localization.Get (sickroomStatus.m_status ==SickroomStatusVO.CONSTRUCTING? "text_362":"text_363"), finalString));
			}
			else if (sickroomStatus.m_status == SickroomStatusVO.UNHARVEST || sickroomStatus.m_status == SickroomStatusVO.UPGRADED)
			{
				m_ui.GetWidget ("txtStarHintTime").SetValue (Localization.Get ("leo_032"));
			}
			else
			{
				m_ui.GetWidget ("txtStarHintTime").SetValue (Localization.Get ("text_364"));
			}
		}

		/// <summary>
		/// Sets which action buttons and flags are visible for the current room's status, updates
		/// the doctor button text and the ad-buff button, and then re-lays out the button table.
		/// </summary>
		protected void refreshUI()
		{
			SickroomStatusVO sickstatus = m_pxSickroom.GetSickroomStatusById(m_pxHospital.CURRENT_SICKROOM);
			// The recruit button appears only when the room is working or ready to harvest but has
			// no doctor; its flash depends on the mission proxy's hire-hint mode.
			if ((sickstatus.m_status == SickroomStatusVO.WORKING || sickstatus.m_status == SickroomStatusVO.HARVEST) && string.IsNullOrEmpty(sickstatus.m_doctor))
			{
				m_ui.GetWidget("btnGotoRecruit").SetEnable (true);
				m_ui.GetWidget("flashGotoRecruit").SetEnable(m_pxMission.IsInHireHintMode());
			}
			else
			{
				m_ui.GetWidget("btnGotoRecruit").SetEnable (false);
			}


			if (sickstatus.m_status == SickroomStatusVO.UNLOCK)
			{
				m_ui.GetWidget("btnBuilding").SetEnable(true);
			}
			else
			{
				m_ui.GetWidget("btnBuilding").SetEnable(false);
			}

			// The speed-up rules match onSpeedCurrentSickroom, which acts only in the
			// constructing, working and upgrading states. Working requires a doctor, and upgrading
			// requires m_level below 4.
			if (sickstatus.m_status == SickroomStatusVO.CONSTRUCTING)
			{
				m_ui.GetWidget("btnSpeedUp").SetEnable(true);
			}
			else if (sickstatus.m_status == SickroomStatusVO.WORKING)
			{
				m_ui.GetWidget("btnSpeedUp").SetEnable(!string.IsNullOrEmpty(sickstatus.m_doctor));
			}
			else if(sickstatus.m_status == SickroomStatusVO.UPGRADING)
			{	
				m_ui.GetWidget("btnSpeedUp").SetEnable(sickstatus.m_level<4);
			}
			else
			{
				m_ui.GetWidget("btnSpeedUp").SetEnable(false);
			}

			// The free speed-up flag is limited to the same three states as speed-up and also
			// needs m_hasVedioAd.
			if (sickstatus.m_status == SickroomStatusVO.WORKING || sickstatus.m_status == SickroomStatusVO.CONSTRUCTING|| sickstatus.m_status == SickroomStatusVO.UPGRADING)
			{
				m_ui.GetWidget ("txtFreeSpeedUpFlag").SetEnable (m_hasVedioAd);
			} else
			{
				m_ui.GetWidget ("txtFreeSpeedUpFlag").SetEnable (false);
			}

			if (sickstatus.m_status == SickroomStatusVO.WORKING || sickstatus.m_status == SickroomStatusVO.HARVEST)
			{
				m_ui.GetWidget("btnSickroomOption").SetEnable(true);
			}
			else
			{
				m_ui.GetWidget("btnSickroomOption").SetEnable(false);
			}

			if (sickstatus.m_status == SickroomStatusVO.WORKING || sickstatus.m_status == SickroomStatusVO.HARVEST)
			{
				m_ui.GetWidget("btnDispatchDoctor").SetEnable(true);
			}
			else
			{
				m_ui.GetWidget("btnDispatchDoctor").SetEnable(false);
			}

			// Sending an ad is blocked in these four states and allowed in every other state.
			if (sickstatus.m_status == SickroomStatusVO.DONT_UNLOCK || sickstatus.m_status == SickroomStatusVO.UNLOCK || sickstatus.m_status == SickroomStatusVO.CONSTRUCTING || sickstatus.m_status == SickroomStatusVO.UNHARVEST)
			{
				m_ui.GetWidget("btnSendAd").SetEnable(false);
			}
			else
			{
				m_ui.GetWidget("btnSendAd").SetEnable(true);
			}

			SickroomVO sickroom = m_pxSickroom.GetSickroomById(m_pxHospital.CURRENT_SICKROOM);
			SickVO sickdata = m_pxSick.GetSickById(sickroom.m_sickName);

			// The double-buff flag is keyed by the sick id of the current room's definition.
			m_ui.GetWidget("txtDoubleBuffFlag").SetEnable(m_pxPromotion.IsFirstAd(sickdata.m_id));

			// Outside working and harvest, the doctor flash and text are left as the previous
			// refresh set them, since the button is hidden then.
			if (sickstatus.m_status == SickroomStatusVO.WORKING || sickstatus.m_status == SickroomStatusVO.HARVEST)
			{
				if (string.IsNullOrEmpty(sickstatus.m_doctor))
				{
					m_ui.GetWidget ("btnDispatchDoctorFlash").SetEnable (true);
					m_ui.GetWidget ("txtDispatchDoctor").SetValue (Localization.Get ("text_67"));
				} else
				{
					m_ui.GetWidget ("btnDispatchDoctorFlash").SetEnable (false);
					m_ui.GetWidget ("txtDispatchDoctor").SetValue (Localization.Get ("text_68"));
				}
			}

			string sickroomSickId = m_pxSickroom.GetSickroomById (m_pxHospital.CURRENT_SICKROOM).m_sickName;
			bool hasADBuff = false;
			// The ad-buff button shows if any current sick ad matches this room's sick id; the
			// loop stops at the first match.
			foreach (SickAdVO sickVO in m_pxPromotion.CUR_SICK_ADS)
			{
				if (sickVO.m_sickId == sickroomSickId)
				{
					hasADBuff = true;
					break;
				}
			}
			m_ui.GetWidget("btnADBuff").SetEnable(hasADBuff);
			// Setting repositionNow makes the NGUI table lay out its children again, so hidden
			// buttons leave no gaps.
			m_ui.GetWidget<UITable> ("btnTable").repositionNow = true;

			// The three-star tutorial hint appears only once "Sickroom3" is past DONT_UNLOCK. The
			// hold handler, set again on each refresh, marks the tutorial as learnt the first time
			// the star hint is shown.
			if (m_pxSickroom.GetSickroomStatusById ("Sickroom3").m_status != SickroomStatusVO.DONT_UNLOCK)
			{
				m_ui.GetWidget ("First3StarHint").SetEnable (!m_pxProfile.PROFILE_VO.m_learnt3StarTutorial);
				m_ui.GetWidget<UIButtonHold> ("btnStarHint").SetShowEvent (() =>
					{
						if (m_pxProfile.PROFILE_VO.m_learnt3StarTutorial == false)
						{
							m_pxProfile.PROFILE_VO.m_learnt3StarTutorial = true;
						}
					});
			} else
			{
				m_ui.GetWidget ("First3StarHint").SetEnable (false);
			}
		}

		/// <summary>
		/// Lights the three stars from mission completion indices 0 to 2; refreshPanelInfo calls it
		/// at the end of every panel refresh.
		/// </summary>
		protected void refreshStars()
		{
			m_ui.GetWidget("starLight1").SetEnable(m_pxSickroom.IsMissionDone(m_pxHospital.CURRENT_SICKROOM,0));
			m_ui.GetWidget("starLight2").SetEnable(m_pxSickroom.IsMissionDone(m_pxHospital.CURRENT_SICKROOM,1));
			m_ui.GetWidget ("starLight3").SetEnable (m_pxSickroom.IsMissionDone (m_pxHospital.CURRENT_SICKROOM, 2));
		}

		/// <summary>
		/// Updates the work-time bar and text for the current room; init also tweens the room
		/// title.
		/// </summary>
		protected void refreshPanelInfo(bool init)
		{
			SickroomStatusVO sickstatus = m_pxSickroom.GetSickroomStatusById(m_pxHospital.CURRENT_SICKROOM);

			if (sickstatus.m_status == SickroomStatusVO.WORKING  && !string.IsNullOrEmpty(sickstatus.m_doctor))
			{
				m_ui.GetWidget("progressWorkTime").SetEnable(true);
				float theoryWorkingTime = m_pxSickroom.GetTheoryWorkingTime(m_pxHospital.CURRENT_SICKROOM);
				int hour;
				int minute;
				// The remaining time can go negative when the processed time passes the theory
				// time, so hour and minute are clamped to 0 below.
				GameUtils.SecondToTimeFormat(theoryWorkingTime-sickstatus.m_processTime, out hour, out minute);

				if (hour < 0)
				{
					hour = 0;
				}

				if (minute < 0)
				{
					minute = 0;
				}
				
				string timeText = GameUtils.GetTimeString(0, minute, hour);
				m_ui.GetWidget("txtWorkTime").SetValue(timeText);

				// The bar tweens over 0.25 s to the fraction of theory time already processed.
				TweenProgress.Begin(m_ui.GetWidget<Transform>("progressWorkTime").gameObject, 0.25f, sickstatus.m_processTime / theoryWorkingTime);
			}
			else if (sickstatus.m_status == SickroomStatusVO.HARVEST)
			{
				m_ui.GetWidget ("progressWorkTime").SetEnable (true);
				m_ui.GetWidget("txtWorkTime").SetValue(Localization.Get ("text_316"));

				// Harvest shows a full bar with the text_316 label.
				TweenProgress.Begin(m_ui.GetWidget<Transform>("progressWorkTime").gameObject, 0.25f, 1.0f);
			}else if (sickstatus.m_status == SickroomStatusVO.CONSTRUCTING || sickstatus.m_status == SickroomStatusVO.UPGRADING)
			{
				m_ui.GetWidget("progressWorkTime").SetEnable(true);

				float progress=m_pxSickroom.GetSickroomProgress(sickstatus.m_id);

				float theoryWorkingTime=sickstatus.m_processTime;
				if (progress > 0)
				{
					// Same extrapolation as refreshStarHintInfo, but here the bar tweens to the
					// raw progress fraction.
					theoryWorkingTime = (1f - progress) * sickstatus.m_processTime / progress;
				}

				int day, hour, min;
				GameUtils.SecondToTimeFormat (theoryWorkingTime, out hour, out min);
				// The whole hours are split into days, e.g. 50 hours become day 2 and hour 2.
				day = hour / 24;
				hour = hour - day * 24;
				string sickRoomprocessTime = GameUtils.GetTimeString(0, min, hour,day);
				m_ui.GetWidget("txtWorkTime").SetValue(sickRoomprocessTime);

				TweenProgress.Begin(m_ui.GetWidget<Transform>("progressWorkTime").gameObject, 0.25f, progress);
			}
			else
			{
				m_ui.GetWidget("progressWorkTime").SetEnable(false);
			}

			// init
			if (init == true)
			{
				SickroomVO sickroom = m_pxSickroom.GetSickroomById(m_pxHospital.CURRENT_SICKROOM);
				// The number comes from the id after its eighth character, e.g. "Sickroom3" gives
				// 3. The level in the leo_343 template is shown as m_level+1.
				m_ui.GetWidget("txtSickroomName").TweenText(string.Format("{0}.{1} {2}", int.Parse(sickroom.m_id.Substring(8)), sickroom.m_displayName, string.Format(Localization.Get("leo_343"), sickstatus.m_level+1)), 0.25f);
			}

			// star
			refreshStars();
		}

		protected void setMissionLabel(SickroomMissionVO mission, string label)
		{
			// Picks a localized description by mission type; types 3 and 4 insert m_value. Any
			// other type leaves the label unchanged.
			switch (mission.m_missionType)
			{
				case 2:
					m_ui.GetWidget(label).SetValue(Localization.Get("text_106"));
					break;
				case 0:
					m_ui.GetWidget(label).SetValue(Localization.Get("text_107"));
					break;
				case 1:
					m_ui.GetWidget(label).SetValue(Localization.Get("text_108"));
					break;
				case 4:
					m_ui.GetWidget(label).SetValue(string.Format(Localization.Get("text_109"), mission.m_value));
					break;
				case 3:
					m_ui.GetWidget(label).SetValue(string.Format(Localization.Get("text_110"), mission.m_value));
					break;
				default:
					break;
			}
		}

        protected void onLeftSickroom() 
		{
			List<string> sickrooms = m_pxSickroom.UNLOCKED_SICKROOMS;
			// Moves to the previous unlocked room and wraps to the last one. If the current room
			// is not in the list, IndexOf gives -1, and -2 also wraps to the last room.
			int index = sickrooms.IndexOf(m_pxHospital.CURRENT_SICKROOM);
			index--;
			if (index < 0)
			{
				index = sickrooms.Count - 1;
			}
			// The chosen room id travels as the notification Type; this method does not change
			// CURRENT_SICKROOM itself.
			SendNotification("02-01", null, sickrooms[index]);
        }

        protected void onRightSickroom()
        {
			List<string> sickrooms = m_pxSickroom.UNLOCKED_SICKROOMS;
			// Moves to the next unlocked room and wraps to the first. If the current room is
			// missing from the list, -1 becomes 0, the first room.
			int index = sickrooms.IndexOf(m_pxHospital.CURRENT_SICKROOM);
			index++;
			if (index >= sickrooms.Count)
			{
				index = 0;
			}
			SendNotification("02-01", null, sickrooms[index]);
        }

        protected void onSpeedCurrentSickroom()
        {
			// Each status that refreshUI allows speed-up for has its own notification; other
			// statuses do nothing.
			SickroomStatusVO sickstatus = m_pxSickroom.GetSickroomStatusById(m_pxHospital.CURRENT_SICKROOM);
			if (sickstatus.m_status == SickroomStatusVO.CONSTRUCTING)
			{
				SendNotification("06-03", null, m_pxHospital.CURRENT_SICKROOM);
			}
			else if (sickstatus.m_status == SickroomStatusVO.WORKING)
			{
				SendNotification("06-04", null, m_pxHospital.CURRENT_SICKROOM);
			}
			else if (sickstatus.m_status == SickroomStatusVO.UPGRADING)
			{
				SendNotification("06-14", null, m_pxHospital.CURRENT_SICKROOM);
			}
        }

        protected void onOptionCurrentSickroom() 
		{
			SendNotification("11-07", null, m_pxHospital.CURRENT_SICKROOM);
        }

        protected void onBuildingSickroom()
        {
			SickroomVO sv = m_pxSickroom.GetSickroomById(m_pxHospital.CURRENT_SICKROOM);
			// Opens a confirm box showing the rounded building cost and the sick display name.
			// Only the confirm action sends "06-02" with the captured room id; cancel does
			// nothing.
			SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_216"), string.Format(Localization.Get("text_217"), Mathf.RoundToInt(sv.m_buildingCoin), GameDefines.COIN_NAME, m_pxSick.GetSickById(sv.m_sickName).m_displayName),()=> {
				SendNotification("06-02", null, sv.m_id);
			}, ()=> {
			}, false).SetButtonsText(Localization.Get("text_218"), Localization.Get("text_62")));
        }

		protected void onDispatchDoctor()
		{
			SickroomStatusVO sickstatus = m_pxSickroom.GetSickroomStatusById(m_pxHospital.CURRENT_SICKROOM);

			// Without a doctor the room id is sent; with one, the doctor object is sent, with this
			// mediator's registration name as the Type.
			if (string.IsNullOrEmpty(sickstatus.m_doctor))
			{
				SendNotification("11-09", null, m_pxHospital.CURRENT_SICKROOM);
			}
			else
			{
				SendNotification("11-56", m_pxDoctor.GetDoctorById(sickstatus.m_doctor), "OperateSickroomUI");
			}
		}

		protected void onGotoRecruit()
		{
			// The flag is set before the notification so whatever handles "02-09" can read it.
			m_pxBridge.SHOW_RECRUIT_TAB_FIRST = true;
			SendNotification("02-09");
		}

        void onSendAd()
		{
			// Sending "02-05" first makes this mediator hide the panel through its own handler
			// before the ad UI opens.
			SendNotification ("02-05");

			// show ad ui
			SickroomVO sickroom = m_pxSickroom.GetSickroomById(m_pxHospital.CURRENT_SICKROOM);
			SickVO sickdata = m_pxSick.GetSickById(sickroom.m_sickName);
			// The ad UI receives the sick data behind the current room, the same record refreshUI
			// uses for the double-buff flag.
			SendNotification("23-01",sickdata);

			SendNotification("11-68");
		}



	}
