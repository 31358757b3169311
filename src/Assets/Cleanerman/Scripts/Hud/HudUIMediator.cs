/*
 * Drives the game's heads-up display as a PureMVC-style mediator. Incoming notification names map
 * through a lazily built table to case numbers, and each case re-reads proxy data and updates NGUI
 * widgets, buttons, flashes, labels and tweens. A scrolling ticker runs on the same loop:
 * moveAllBroadcastMessage advances it on each "01-05", SendComplainOrMission picks the next text
 * and sends it as "17-04", and that comes back here as addBroadcastMessage. The file also switches
 * the HUD and cameras between hospital and east-world modes with screenshot-based transitions, and
 * runs the hold-progress and photo-capture coroutines. Init must run, on "01-03", before the
 * buttons have callbacks.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HudUIMediator : BaseMediator {
	/// <summary>
	/// Ticker scroll rate in local UI units per second of deltaTime. With the deltaTime of 1 that
	/// case 10 passes, each step slides every message 100 units left.
	/// </summary>
	protected const float m_messageMoveSpeed = 100f;
	/// <summary>
	/// Gap kept between the tail of one ticker message and the next message. The same gap is added
	/// when testing whether a message has scrolled past posLeft or cleared posRight.
	/// </summary>
	protected const float m_messageSpace = 200f;
	/// <summary>
	/// Built lazily in NEXT_COMPLAIN, sized from the narrative broadcast counts at that first use.
	/// It is not rebuilt if those lists change later.
	/// </summary>
	protected RandomCardStack m_complainStack;
	/// <summary>
	/// Built on the first new complaint message. Its NextValue plus 10 forms the two-digit suffix
	/// of a broadcast voice clip name.
	/// </summary>
	protected RandomCardStack m_recordStack;
	/// <summary>
	/// Cached number of sickrooms in HARVEST status, set by refreshSleepSickroomCount.
	/// refreshButtonGroup reads it, and 2 or more enables the auto-harvest button.
	/// </summary>
	protected int m_sleepSickroomCount;
	/// <summary>
	/// Set while ShowCameraButton is sliding the button in and out, so a second call during that
	/// window does nothing.
	/// </summary>
	private bool m_cameraButtonShown;
	/// <summary>
	/// Last captured photo texture. It is destroyed immediately before the next capture replaces
	/// it, so the mediator owns one photo at a time.
	/// </summary>
	protected Texture2D m_screenShot;
	/// <summary>
	/// Set for the whole of CameraScreenShot, so clicks during a capture are ignored.
	/// </summary>
	private bool m_takingScreenShot;
	/// <summary>
	/// Hold-progress widget position in UI-camera local space, computed by checkBuildTime and
	/// applied by startCheckTime.
	/// </summary>
	protected Vector3 m_holdProgressPos;
	/// <summary>
	/// East-world mission whose car is shown on the info board. It is set by case 26 and cleared by
	/// case 27, the menu button and the return button. refreshCarInfo does nothing while it is
	/// null.
	/// </summary>
	protected EastWorldMissionStatusVO n_focasMission;
	/// <summary>
	/// Car prefab instance under carParent. Every ctrlCarInfo call destroys it first, so at most
	/// one car is shown.
	/// </summary>
	protected GameObject n_focasCar;
	/// <summary>
	/// Live ticker labels in left-to-right order. The last entry is the rightmost and is the anchor
	/// for placing the next message.
	/// </summary>
	protected List<GameObject> m_broadcastMessages = new List<GameObject>();
	/// <summary>
	/// Forecast last shown. Starting at -1 means the first forecast that isn't exactly -1 updates
	/// the label.
	/// </summary>
	protected float m_lastRefreshIncome = -1f;
	/// <summary>
	/// Consulted in SendComplainOrMission: a mission line is shown only when its NextValue is 0;
	/// otherwise a complaint is shown.
	/// </summary>
	protected RandomCardStack m_sendComplainStack = new RandomCardStack(1, 2);
	/// <summary>
	/// Sub-mission index (0–2) shown most recently, or -1 if none yet. It is used to avoid showing
	/// the same sub-mission twice in a row.
	/// </summary>
	protected int m_lastShowMissionID = -1;
	/// <summary>
	/// Read by the startCheckTime loop on every step. StopCheckTime clears it to end the hold
	/// early.
	/// </summary>
	protected bool m_holding = true;

	/// <summary>
	/// Registers under the name "HudUI". Cases 4 and 5 compare notification.Type against this same
	/// string.
	/// </summary>
	public HudUIMediator(GameObject viewComponent) : base("HudUI", viewComponent) {
        m_viewObject = viewComponent;
    }

    /// <summary>
    /// Every name here also has an entry in s_notificationCases (42 each). A name added here
    /// without a table entry is received but silently ignored.
    /// </summary>
    public override System.Collections.Generic.IList<string> ListNotificationInterests() {
        return new List<string> {
			"01-03",
			"10-01",
			"10-02",
			"10-13",
			"06-01",
			"10-04",
			"11-01",
			"11-02",
			"10-11",
			"01-05",
			"17-04",
			"17-05",
			"11-99",
			"11-98",
			"10-14",
			"10-03",
			"10-19",
			"10-20",
			"01-09",
			"18-11",
			"06-21",
			"22-02",
			"22-03",
			"24-01",
			"22-05",
			"22-06",
			"10-18",
			"01-19",
			"11-67",
			"10-15",
			"06-25",
			"04-03",
			"04-04",
			"32-01",
			"33-04",
			"33-05",
			"33-15",
			"30-06",
			"30-07",
			"06-02",
			"33-19",
			"01-18",
        };
    }

    /// <summary>
    /// Shared by all instances and built on the first notification. Several names share a case:
    /// five lead to refreshUI (case 3), five to refreshButtonGroup (case 8), and two more cases
    /// also end in refreshButtonGroup.
    /// </summary>
    private static Dictionary<string, int> s_notificationCases;
    public override void HandleNotification(PureMVC.Interfaces.INotification notification) {
        string notificationName = notification.Name;
        if (notificationName != null) {
            if (s_notificationCases == null) {
                s_notificationCases = new Dictionary<string, int>(42)
                {
                    {
                        "01-03",
                        0
                    },
                    {
                        "10-01",
                        1
                    },
                    {
                        "10-02",
                        2
                    },
                    {
                        "10-04",
                        3
                    },
                    {
                        "11-02",
                        3
                    },
                    {
                        "06-02",
                        3
                    },
                    {
                        "06-01",
                        3
                    },
                    {
                        "33-19",
                        3
                    },
                    {
                        "11-99",
                        4
                    },
                    {
                        "11-98",
                        5
                    },
                    {
                        "11-01",
                        6
                    },
                    {
                        "10-03",
                        7
                    },
                    {
                        "10-11",
                        8
                    },
                    {
                        "10-19",
                        8
                    },
                    {
                        "10-20",
                        8
                    },
                    {
                        "10-18",
                        8
                    },
                    {
                        "18-11",
                        8
                    },
                    {
                        "10-13",
                        9
                    },
                    {
                        "01-05",
                        10
                    },
                    {
                        "17-04",
                        11
                    },
                    {
                        "17-05",
                        12
                    },
                    {
                        "10-14",
                        13
                    },
                    {
                        "06-21",
                        14
                    },
                    {
                        "01-09",
                        15
                    },
                    {
                        "22-02",
                        16
                    },
                    {
                        "22-03",
                        17
                    },
                    {
                        "22-05",
                        17
                    },
                    {
                        "22-06",
                        18
                    },
                    {
                        "11-67",
                        18
                    },
                    {
                        "24-01",
                        19
                    },
                    {
                        "01-19",
                        20
                    },
                    {
                        "10-15",
                        21
                    },
                    {
                        "06-25",
                        22
                    },
                    {
                        "04-03",
                        23
                    },
                    {
                        "04-04",
                        24
                    },
                    {
                        "32-01",
                        25
                    },
                    {
                        "33-04",
                        26
                    },
                    {
                        "33-05",
                        27
                    },
                    {
                        "33-15",
                        28
                    },
                    {
                        "30-06",
                        29
                    },
                    {
                        "30-07",
                        30
                    },
                    {
                        "01-18",
                        31
                    },
                };
            }
            // Names missing from the table fall through with no effect.
            int caseIndex;
            if (s_notificationCases.TryGetValue(notificationName, out caseIndex)) {
                switch (caseIndex) {
                    // Order matters here. Init wires the buttons and puts the HUD into hospital
                    // mode, and the sickroom count must be refreshed before refreshUI, because
                    // refreshUI → refreshButtonGroup reads m_sleepSickroomCount.
                    case 0: {
                        showUI(true, true);
						Init();
                        refreshSleepSickroomCount();
                        refreshUI();
                        break;
                    }
					
                    case 1: {
                        rollToNewCoinAndRP();
                        break;
                    }
					
                    // The research progress bar and life-tree flash are updated before the coin
                    // and gem labels start their roll.
                    case 2: {
						refreshButterButton();
						rollToNewCoinAndRP();
                        break;
                    }
					
					case 3: {
						refreshUI();
                        break;
                    }
					
					// Cases 4 and 5 act only when the notification targets this mediator by name
					// and the HUD is currently shown; other Types are ignored.
					case 4: {
						if(notification.Type == "HudUI" && m_isShow) {
							m_ui.SetEnable(false);
						}
						break;
                    }

					case 5: {
						if(notification.Type == "HudUI" && m_isShow) {
							m_ui.SetEnable(true);
						}
						break;
                    }
					
					case 6: {
						m_ui.GetWidget("btnLifeTreeFlash").SetEnable(false);
						break;
					}
					
					// The button group is rebuilt only when the HARVEST count changed, e.g. going
					// from 1 to 2 enables auto harvest.
					case 7: {
						int oldSickroomCount = m_sleepSickroomCount;
						refreshSleepSickroomCount();
						if(oldSickroomCount!=m_sleepSickroomCount) {
							refreshButtonGroup();
						}
						break;
					}
					
					case 8: {
						refreshButtonGroup();
						break;
					}

					case 9: {
						flashLeaderboardBtn(true);
						break;
					}
					
					// Per-tick refresh. deltaTime 1f means each tick moves the ticker one second's
					// worth, 100 units, using a one-second tween.
					case 10: {
						refreshPartolBar();
						refreshIncomeInfo();
						moveAllBroadcastMessage(1f);
						refreshTroubleBar();
						refreshCarInfo();
						refreshMissionPoint();
						refreshMissionInfoNum();
						break;
					}
					
					// Cases 11 and 12 differ only in importance. Important messages skip the
					// three-message cap in addBroadcastMessage.
					case 11: {
						addBroadcastMessage(notification.Type, false);
						break;
					}
					
					case 12: {
						addBroadcastMessage(notification.Type, true);
						break;
					}

					case 13: {
						refreshNewNotation();
						break;
					}

					case 14: {
						m_ui.GetWidget("btnAutoHarvest").SetEnable(false);
						break;
					}

					// The group is stacked now and again after 0.25, with the ticker Y snap at
					// 0.1, each handed to the "01-07" handler inside a DelayActionInfo.
					case 15: {
						refreshGroup();

                        SendNotification("01-07", new DelayActionInfo(RefreshBroadcastMsgYAxis, 0.1f));
                        SendNotification("01-07", new DelayActionInfo(refreshGroup, 0.25f));
						break;
					}

					// Type carries the sub-mission index as text, and int.Parse throws if it isn't
					// numeric. A Body of another type becomes null through the as cast.
					case 16: {
						onFinishBoardMission(notification.Body as MissionBoardVO, int.Parse(notification.Type));
						refreshButtonGroup();
						break;
					}
					
					case 17: {
						refreshButtonGroup();
						break;
					}

					case 18: {
						refreshButtonGroup();
						break;
					}

					// Body must be a boxed int, or the unboxing casts throw. The analytics event
					// is always sent, but the banner opens only if it isn't already on screen, so
					// an achievement arriving mid-banner gets no banner of its own.
					case 19: {
						this.SendNotification("17-01", new EventsInfo ("AchievementFinish", ((int)notification.Body).ToString ()));
						Transform newAchieveMent = m_ui.GetWidget<Transform> ("GetNewAchievement");
						GameObject newAchieveMentObj = newAchieveMent.gameObject;
						if (!newAchieveMentObj.activeInHierarchy) {
							onGetNewAchievement ((int)notification.Body);
						}
						break;
					}

					// Click listeners are cleared before adding, so the button captures only the
					// most recent waiting area and name. The button is then shown for 2 seconds.
					case 20: {
						UIButton btn = m_ui.GetWidget<UIButton> ("CameraBtn");
						btn.onClick.Clear ();
						btn.onClick.Add (new EventDelegate (() => {
							GameFacade.Instance.StartCoroutine (CameraScreenShot (notification.Body as WaittingArea, notification.Type.ToString()));
						}));
						GameFacade.Instance.StartCoroutine (ShowCameraButton (2));
						break;
					}

					// The shop discount icon is refreshed only while the HUD is shown. Every
					// ThemeStaticItem and SwitchActive in the scene is told about the config
					// update either way.
					case 21: {
						if (m_isShow) {
							refreshShopDiscount ();
						}
						foreach (ThemeStaticItem item in GameObject.FindObjectsOfType<ThemeStaticItem>()) {
							item.RemoteConfigUpdate ();
						}
						foreach (SwitchActive item in GameObject.FindObjectsOfType<SwitchActive>()) {
							item.RemoteConfigUpdate ();
						}
						break;
                    }

					// A Type of exactly "1" shows the medical trouble bar; any other value hides
					// it.
					case 22: {
						Transform trans = m_ui.GetWidget<Transform> ("barMedicalTrouble");
						trans.gameObject.SetActive (notification.Type == "1");
						break;
					}

					// Body must be a boxed Vector3 world position, or the cast throws. Case 24
					// cancels the hold started here.
					case 23: {
						checkBuildTime ((Vector3)notification.Body);
					break;
				}

				case 24: {
					StopCheckTime ();
					break;
				}

				// The transition coroutine runs on GameFacade.Instance, so StopCheckTime's
				// m_ui.StopAllCoroutines does not interrupt it.
				case 25: {
					GameFacade.Instance.StartCoroutine (ToEastWorld ());
					break;
					}

				// The focused mission is set before ctrlCarInfo runs, because ctrlCarInfo fills
				// the board only when n_focasMission is non-null.
				case 26: {
					n_focasMission = notification.Body as EastWorldMissionStatusVO;
					ctrlCarInfo(true);
					break;
					}
				case 27: {
					n_focasMission = null;
					ctrlCarInfo(false);
					break;
					}
				case 28: {
					BackHospital();
					break;
					}
				case 29: {
					PlayUploadAnimation(true);
					break;
					}
				case 30: {
					PlayUploadAnimation(false);
					break;
					}
				case 31: {
					refreshIncomeInfo();
					break;
					}
				}
            }
        }
    }

    /// <summary>
    /// Also ends in ToHospital(false), so each "01-03" resets the HUD to hospital mode with cameras
    /// switched directly, with no transition.
    /// </summary>
    private void Init() {
		m_ui.GetWidget("btnLifeTree").SetButtonCallback(delegate() {
			SendNotification("11-01");
		});

		// Clears the focused car and slides its board away before opening the menu, so the board
		// is not left showing a stale mission.
		m_ui.GetWidget("btnMenu").SetButtonCallback(delegate() {
			n_focasMission = null;
			ctrlCarInfo(false);
			SendNotification("11-28");
			SendNotification("25-02", "active");
		});
		
		m_ui.GetWidget("btnShop").SetButtonCallback(delegate() {
			SendNotification("11-34", null, "TabShop");
		});

		m_ui.GetWidget("btnGift").SetButtonCallback(delegate() {
			SendNotification("11-34", null, "TabGift");
		});

		// The target depends on which world the HUD is in. The flash is turned off in both
		// branches.
		m_ui.GetWidget("btnLeaderboard").SetButtonCallback(delegate() {
			if (!m_pxEastWorldMissionProxy.m_isInEastWorld) {
				SendNotification("11-36");
				flashLeaderboardBtn(false);
			} else {
				SendNotification("32-05");
				flashLeaderboardBtn(false);
			}
		});

		m_ui.GetWidget("btnAutoHarvest").SetButtonCallback(onAutoHarvest);

		m_ui.GetWidget("btnGiftPack").SetButtonCallback(delegate() {
			SendNotification("11-54", null, "true");
		});

		m_ui.GetWidget("btnDiscount").SetButtonCallback(delegate() {
			SendNotification("11-58");
		});

		m_ui.GetWidget("btnBillboard").SetButtonCallback(delegate() {
			SendNotification("11-60");
		});

		m_ui.GetWidget("btnMission").SetButtonCallback(delegate() {
			SendNotification("11-66");
		});

		// The camera button starts hidden at StartPos. ShowCameraButton slides it from there to
		// EndPos.
		m_ui.GetWidget<Transform>("CameraBtn").localPosition = m_ui.GetWidget<Transform>("StartPos").localPosition;
		m_ui.GetWidget<UIButton>("CameraBtn").gameObject.SetActive(false);
		m_ui.GetWidget<UISprite> ("CameraFlash").gameObject.SetActive (false);

		m_ui.GetWidget("btnBigMap").SetButtonCallback(delegate() {
			SendNotification("32-01");
		});

		ToHospital (false);
	}

	/// <summary>
	/// initUI runs before the proxies are requested. Every refresh method reads the m_px fields, so
	/// they assume this registration has already happened.
	/// </summary>
	public override void OnRegister() {
        initUI(false, false);
		initProxy("proxy_profile",
            "proxy_sickroom",
            "proxy_map_region",
            "proxy_daily_bouns",
            "proxy_leaderboard",
            "proxy_doctor",
            "proxy_timeline",
            "proxy_secretary",
            "proxy_gift_pack",
            "proxy_discount",
            "proxy_billboard",
            "proxy_ad",
            "proxy_mission",
			"proxy_achievement",
			"proxy_gift_pack",
			"proxy_discount",
			"proxy_billboard",
			"proxy_ad",
			"proxy_mission",
			"proxy_save_data",
			"proxy_sick",
            "proxy_hospital",
			"proxy_remote_config",
            "proxy_narrative",
			"proxy_patient_gift",
			"proxy_eastworld_mission"
		);
    }

    /// <summary>
    /// These return world-space positions rather than local ones. The RP position is taken from the
    /// life-tree button.
    /// </summary>
    public Vector3 GetCoinIconWorldPosition() {
        return m_ui.GetWidget<Transform>("iconCoin").position;
    }

    public Vector3 GetRPIconWorldPosition()
    {
        return m_ui.GetWidget<Transform>("btnLifeTree").position;
    }

    public Vector3 GetMenuWorldPosition()
    {
        return m_ui.GetWidget<Transform>("btnMenu").position;
    }

    /// <summary>
    /// Stacks the visible children of btnGroup top to bottom, skipping inactive ones so gaps close.
    /// Child i moves to y = 7.8 − 148.3·i with a 0.25·i s delay, e.g. the third visible child (i=2)
    /// goes to y = −288.8 starting after 0.5 s.
    /// </summary>
    protected void refreshGroup() {
        List<GameObject> list = new List<GameObject>();
        Transform group = m_ui.GetWidget<Transform>("btnGroup");
        
        for (int i = 0; i < group.childCount; ++i) {
            Transform child = group.GetChild(i);
            if(child.gameObject.activeInHierarchy) {
                list.Add(child.gameObject);
            }
        }
        
        for(int i=0; i<list.Count; ++i) {
			TweenPosition tp = TweenPosition.Begin(list[i], 0.25f, new Vector3(0 , 7.8f - 148.3f * i, 0));
            tp.delay = 0.25f * i;
        }
    }
		
		/// <summary>
		/// Leaderboard flash state saved when entering the east world and restored by ToHospital.
		/// It is false until the first ToEastWorld, so Init's ToHospital turns the flash off.
		/// </summary>
		private bool isHospitalFlash;


    /// <summary>
    /// Does nothing until the Sickroom1 mediator exists. The label tween and pig jump run only when
    /// the forecast changes, and a jump already playing is not restarted.
    /// </summary>
    protected void refreshIncomeInfo() {
        if(Facade.HasMediator("mediator_sickroom_" + "Sickroom1") == false) {
            return;
        }
        
		float forecast = m_pxSickroom.GetHospitalForecastIncome();
		if(m_lastRefreshIncome != forecast) {
			m_lastRefreshIncome = forecast;
            string formater;
            // The Chinese format inserts "{0}" plus the coin name and "/" into the localized
            // "timeset_m" pattern; other languages use "{0} $/m". The value is rounded, so 12.6
            // shows as 13.
            if (LocalizeMgr.SharedInstance.IsChinese) {
				formater = string.Format(Localization.Get("timeset_m"), "{0}" + GameDefines.COIN_NAME + "/");
			}
			else {
				formater = "{0} $/m";
			}
			TweenNumberLabel.Begin(m_ui.GetWidget<Transform>("txtForecasts").gameObject, 0.5f, Mathf.RoundToInt(forecast)).formater = formater;
			UITweener tweener = m_ui.GetWidget<UITweener>("pigJumper");
			if(!tweener.enabled) {
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}
		}
    }
	
	/// <summary>
	/// Shown only in auto-harvest mode. The remaining time is m_autoHavestTime minus the profile
	/// time, and only hours and minutes are displayed, with seconds passed as 0.
	/// </summary>
	private void refreshPartolBar() {
		if(m_pxProfile.InAutoHarvestMode(0)) {
			m_ui.GetWidget("barPatrol").SetEnable(true);
			float autoHarvestTime = m_pxProfile.PROFILE_VO.m_autoHavestTime - (float)m_pxProfile.PROFILE_VO.m_time;
			int hour, min;
			GameUtils.SecondToTimeFormat(autoHarvestTime, out hour, out min);
            string timeString = GameUtils.GetTimeString(0f, min, hour, 0);
			m_ui.GetWidget("barPatrol").SetValue(Localization.Get("text_300") + " " + timeString);
		}
		else {
			m_ui.GetWidget("barPatrol").SetEnable(false);
		}
	}
	/// <summary>
	/// Counts down one SECONDS_PER_HOUR window from m_troubleDisAppearTime. Once that window has
	/// passed, the method returns and leaves the label and position untouched.
	/// </summary>
	private void refreshTroubleBar() {
		float troubleTime = GameDefines.SECONDS_PER_HOUR - ((float)m_pxProfile.PROFILE_VO.m_time - (float)m_pxProfile.PROFILE_VO.m_troubleDisAppearTime);
		if(troubleTime<0) {
			return;
		}
		int hour;
		int min; 
		int sec;
		GameUtils.SecondToTimeFormat(troubleTime, out hour, out min, out sec);
        string timeString = GameUtils.GetTimeString(sec, min, hour);
		m_ui.GetWidget("barMedicalTrouble").SetValue(Localization.Get("lzl_ynsj") + " " + timeString);
		// If the patrol bar is visible and the trouble bar sits on the same Y, the trouble bar
		// slides 100 units below it. If the patrol bar is hidden, the trouble bar slides into the
		// patrol slot.
		if(m_ui.GetWidget<Transform>("barPatrol").gameObject.activeSelf) {
			if(m_ui.GetWidget<Transform>("barMedicalTrouble").localPosition.y == m_ui.GetWidget<Transform>("barPatrol").localPosition.y) {
				TweenPosition.Begin(m_ui.GetWidget<Transform>("barMedicalTrouble").gameObject, 0.2f, m_ui.GetWidget<Transform>("barPatrol").localPosition - new Vector3(0, 100, 0));
			}
		}
		else {
			TweenPosition.Begin(m_ui.GetWidget<Transform>("barMedicalTrouble").gameObject, 0.2f, m_ui.GetWidget<Transform>("barPatrol").localPosition);
		}
	}

    /// <summary>
    /// Coin is rounded and gems floored, both formatted with "N0", which adds the culture's group
    /// separator.
    /// </summary>
    protected void refreshUI() {
		m_ui.GetWidget("txtCoin").SetValue(((int)System.Math.Round(m_pxProfile.PROFILE_VO.m_coin)).ToString("N0"));
		// In the east world the rank comes from the east-world proxy; otherwise it comes from the
		// leaderboard.
		int rank = (m_pxEastWorldMissionProxy.m_isInEastWorld)?(m_pxEastWorldMissionProxy.CurEastRank):(m_pxLeaderboard.GetSickRank(m_pxLeaderboard.SICK_RANK_VAL_FOR_VIRTUAL));
		m_ui.GetWidget("txtSickRank").SetValue(rank.ToString());
		m_ui.GetWidget("txtGem").SetValue(Mathf.FloorToInt(m_pxProfile.PROFILE_VO.getGemNum(true)).ToString("N0"));
        UILabel label = m_ui.GetWidget<Transform>("txtGem").GetComponent<UILabel>();
		// Four or more characters switches the gem label to shrink within width 214. With a group
		// separator this happens from 1000 ("1,000" has 5 characters), while 999 stays at free
		// resize.
		if(label.text.Length >= 4) {
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.width = 214;
		}
		else {
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
		}

        // The sub-refreshes run after the currency labels. refreshButtonGroup re-stacks the button
        // column at its end.
        refreshButterButton();
        refreshButtonGroup();
		refreshShopDiscount();
		refreshNewNotation();

		// 大地圖
		m_ui.GetWidget("btnBigMap").SetEnable(m_pxEastWorldMissionProxy.isOpen());
    }
	
	/// <summary>
	/// Each DiscountGempack0–5 value counts only when strictly between 0 and 100. A missing key
	/// reads as the default 0, which means no discount, and any one valid pack lights the icon.
	/// </summary>
	protected void refreshShopDiscount() {
		bool isGemPackDiscount = false;
		if(((m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGempack0", 0) > 0) && (m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGempack0", 0) < 100)) ||
			((m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGempack1", 0) > 0) && (m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGempack1", 0) < 100)) ||
			((m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGempack2", 0) > 0) && (m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGempack2", 0) < 100)) ||
            ((m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGempack3", 0) > 0) && (m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGempack3", 0) < 100)) ||
            ((m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGempack4", 0) > 0) && (m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGempack4", 0) < 100)) ||
			((m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGempack5", 0) > 0) && (m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGempack5", 0) < 100))) {
			isGemPackDiscount = true;
		}
		
		m_ui.GetWidget ("iconShopInDiscount").SetEnable (isGemPackDiscount);
	}

    /// <summary>
    /// Recomputed from scratch each call rather than adjusted, so repeated calls are harmless.
    /// </summary>
    protected void refreshSleepSickroomCount() {
        int sleepCount = 0;
        List<SickroomStatusVO> list = m_pxSickroom.SICKROOM_STATUS_LIST;
        foreach (SickroomStatusVO sickroomStatusVO in list) {
            if (sickroomStatusVO.m_status == SickroomStatusVO.HARVEST) {
                sleepCount++;
            }
        }
        m_sleepSickroomCount = sleepCount;
    }

    /// <summary>
    /// The daily gift button is shown only until today's bonus has been fetched.
    /// </summary>
    protected void refreshButtonGroup() {
        if(m_pxDailyBonus.TodayFetched()) {
            m_ui.GetWidget("btnGift").SetEnable(false);
        }
        else {
            m_ui.GetWidget("btnGift").SetEnable(true);
        }

		if(m_sleepSickroomCount >= 2) {
			m_ui.GetWidget("btnAutoHarvest").SetEnable(true);
		}
		else {
			m_ui.GetWidget("btnAutoHarvest").SetEnable(false);
		}

		// Gift packs 2, 3 and 6 count as discounted when their remote discount is strictly between
		// 0 and 100 and the pack status is BUY.
		bool hasGiftpackDiscount = false;
		if(m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGiftpack2", 0) > 0
			&& m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGiftpack2", 0) < 100 
			&& m_pxGiftPack.GetGiftPackStatus("GiftpackVO2") == GiftpackStatus.BUY)
		{
			hasGiftpackDiscount = true;
		}
		
		if(m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGiftpack3", 0) > 0
			&& m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGiftpack3", 0) < 100 
			&& m_pxGiftPack.GetGiftPackStatus("GiftpackVO3") == GiftpackStatus.BUY)
		{
			hasGiftpackDiscount = true;
		}

		if(m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGiftpack6", 0) > 0
			&& m_pxRemoteConfig.GetNumParam1ToInt ("DiscountGiftpack6", 0) < 100 
			&& m_pxGiftPack.GetGiftPackStatus("GiftpackVO6") == GiftpackStatus.BUY)
		{
			hasGiftpackDiscount = true;
		}
		
		// The gift pack button needs channel permission plus a discount, an unclaimed pack or the
		// proxy's show flag. Its flash marks only unclaimed packs, and the discount badge is
		// updated only while the button is shown.
		bool allowGiftpack = GameChannelMgr.SharedInstance.AllowGiftpack;
		bool hasUnclaimedGiftPack = m_pxGiftPack.HasUnclaimedGiftPack ();
		if (allowGiftpack && (hasGiftpackDiscount || hasUnclaimedGiftPack || m_pxGiftPack.SHOW_GIFT_PACK_BUTTON)) {
			m_ui.GetWidget("btnGiftPack").SetEnable(true);
			if(hasUnclaimedGiftPack) {
				m_ui.GetWidget("btnGiftPackFlash").SetEnable(true);
			}
			else {
				m_ui.GetWidget("btnGiftPackFlash").SetEnable(false);
			}
			m_ui.GetWidget ("iconKFCInDiscount").SetEnable (hasGiftpackDiscount);
		} else {
			m_ui.GetWidget("btnGiftPack").SetEnable(false);
		}

		// The percentage label is chosen by SKU prefix. If no prefix matches, the label keeps
		// whatever text it had before while the button is still enabled.
		if(m_pxDiscount.HasDiscountItem()) {	
			DiscountVO discountVO = m_pxDiscount.CURRENT_DISCOUNT_ITEM;

			if(discountVO.m_iapSku.StartsWith("com.peltaro.ch.timelimited_day1") || discountVO.m_iapSku.StartsWith("com.peltaro.ch.timelimited_day1")) {
				m_ui.GetWidget ("txtDiscount").SetValue ("-50%");
			}
			else if(discountVO.m_iapSku.StartsWith("com.peltaro.ch.timelimited_12")) {
				m_ui.GetWidget ("txtDiscount").SetValue ("-30%");
			}
			else if(discountVO.m_iapSku.StartsWith("com.peltaro.ch.timelimited_25")) {
				m_ui.GetWidget ("txtDiscount").SetValue ("-35%");
			}
			else if(discountVO.m_iapSku.StartsWith("com.peltaro.ch.timelimited_50")) {
				m_ui.GetWidget ("txtDiscount").SetValue ("-40%");
			}
			else if(discountVO.m_iapSku.StartsWith("com.peltaro.ch.timelimited_100")) {
				m_ui.GetWidget ("txtDiscount").SetValue ("-45%");
			}
			m_ui.GetWidget ("btnDiscount").SetEnable (true);
		} else {
			m_ui.GetWidget ("btnDiscount").SetEnable (false);
		}

		// The billboard button needs channel permission and a new announcement.
		if(GameChannelMgr.SharedInstance.AllowAnnc) {
			m_ui.GetWidget ("btnBillboard").SetEnable (m_pxBillboard.HasNewAnnouncement ());
		}
		else{
			m_ui.GetWidget ("btnBillboard").SetEnable (false);
		}
		// The mission button is hidden during the first four main-line missions NewMainMB1-1 to
		// NewMainMB1-4.
		bool buttonMission = true;
		if(m_pxMission.CUR_MAINLINE_MISSION == "NewMainMB1-1" || 
			m_pxMission.CUR_MAINLINE_MISSION == "NewMainMB1-2" ||
			m_pxMission.CUR_MAINLINE_MISSION == "NewMainMB1-3" ||
			m_pxMission.CUR_MAINLINE_MISSION == "NewMainMB1-4")
		{
			buttonMission = false;
		}
		
		m_ui.GetWidget ("btnMission").SetEnable(buttonMission);
		if(buttonMission) {
			// The main-line mission takes precedence over the urgency one. With neither set, the
			// lookup is made with an empty id.
			string missionIDString = String.Empty;
			
			if(!String.IsNullOrEmpty(m_pxMission.CUR_MAINLINE_MISSION)) {
				missionIDString = m_pxMission.CUR_MAINLINE_MISSION;
			}
			else if(!String.IsNullOrEmpty(m_pxMission.CUR_URGENCY_MISSION)) {
				missionIDString = m_pxMission.CUR_URGENCY_MISSION;
			}
			
			var mbv = m_pxMission.GetMissionById(missionIDString);
			// With no mission found, all three sub-mission masks and the flash are hidden.
			if(mbv == null) {
				m_ui.GetWidget("missionMask1").SetEnable(false);
				m_ui.GetWidget("missionMask2").SetEnable(false);
				m_ui.GetWidget("missionMask3").SetEnable(false);
				m_ui.GetWidget("missionFlash").SetEnable(false);
			}
			else {
				m_ui.GetWidget("missionMask1").SetEnable(m_pxMission.IsSubMissionFinish(mbv, 0));
				m_ui.GetWidget("missionMask2").SetEnable(m_pxMission.IsSubMissionFinish(mbv, 1));
				m_ui.GetWidget("missionMask3").SetEnable(m_pxMission.IsSubMissionFinish(mbv, 2));
				//任務都完成就閃
				m_ui.GetWidget("missionFlash").SetEnable (m_pxMission.IsSubMissionFinish(mbv, 0) && m_pxMission.IsSubMissionFinish(mbv, 1) && m_pxMission.IsSubMissionFinish(mbv, 2));
			}
		}
		
		// Must come after the SetEnable calls above, because refreshGroup stacks only children
		// that are active at that moment.
		refreshGroup();
    }

    /// <summary>
    /// The research bar tweens to RESEARCH_PROGRESS over 0.35 s. The life-tree flash needs a region
    /// below 11, progress at or above 1, and the next scannable sick open.
    /// </summary>
    protected void refreshButterButton() {
        float researchProgress = m_pxMapRegion.RESEARCH_PROGRESS; 
        TweenProgressBar.Begin(m_ui.GetWidget<Transform>("progressRP").gameObject, 0.35f, researchProgress);
        if(m_pxMapRegion.CUR_MAX_REGION < 11 && researchProgress >= 1f) {
            if(m_pxMapRegion.IsNextScannableSickOpen()) {
                m_ui.GetWidget("btnLifeTreeFlash").SetEnable(true);
            }
            else {
                m_ui.GetWidget("btnLifeTreeFlash").SetEnable(false);
            }
        }
        else {
            m_ui.GetWidget("btnLifeTreeFlash").SetEnable(false);
        }
    }

	/// <summary>
	/// Any one source of new content switches the menu board to the "New" animation. The
	/// app-version check counts only on channels that allow rating, and compares the stored
	/// m_lastVersion with Application.version.
	/// </summary>
	protected void refreshNewNotation() {
		bool isNewAppVerion = false;
		if (GameChannelMgr.SharedInstance.AllowRating) {
			string appVersion = Application.version;
			isNewAppVerion = m_pxProfile.PROFILE_VO.m_lastVersion != appVersion;
		}
		bool isNew = m_pxSickroom.HasNewSickroom() || m_pxDoctor.HasNewDoctor() || m_pxTimeline.HasNewStoryNode() || 
			m_pxDoctor.HANDBOOK_NEWDOCTORS.Count>0 || m_pxAchievement.CheckIfCanGetGem() || isNewAppVerion || m_pxPatientGift.isNew() || m_pxEastWorldMissionProxy.GetPuzzleHasGift();
		m_ui.GetWidget("MenuBoard").PlayAnimation(isNew ? "New" : "Idle");
	}

    /// <summary>
    /// The 0.5 s tweens use (int) casts, which truncate, so a coin value of 12.9 rolls to 12. The
    /// gem label then gets the same 4-character overflow rule as in refreshUI.
    /// </summary>
    protected void rollToNewCoinAndRP() {
        TweenNumberLabel.Begin(m_ui.GetWidget<Transform>("txtCoin").gameObject, 0.5f, (int)m_pxProfile.PROFILE_VO.m_coin).str_format = "N0";        
        TweenNumberLabel.Begin(m_ui.GetWidget<Transform>("txtGem").gameObject, 0.5f, (int)m_pxProfile.PROFILE_VO.getGemNum(true)).str_format = "N0";
		UILabel label = m_ui.GetWidget<Transform>("txtGem").GetComponent<UILabel>();
		if(label.text.Length >= 4) {
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.width = 214;
		}
		else {
			label.overflowMethod = UILabel.Overflow.ResizeFreely;
		}
    }

	/// <summary>
	/// Toggles the child named "flash" under the leaderboard button.
	/// </summary>
	protected void flashLeaderboardBtn(bool flash) {
		Transform flashTrans = m_ui.GetWidget<Transform>("btnLeaderboard").FindChild("flash");
		flashTrans.gameObject.SetActive(flash);			
	}

	/// <summary>
	/// Normal messages are dropped once 3 or more are queued; any message is dropped once more than
	/// 5 are queued. With 4 queued, a normal message is skipped but an important one is added,
	/// making 5.
	/// </summary>
	protected void addBroadcastMessage(string message, bool isImportant) {
		if(!isImportant && m_broadcastMessages.Count >= 3) {
			return;
		}
		
		if(m_broadcastMessages.Count > 5) {
			return;
		}

		Vector3 left = m_ui.GetWidget<Transform>("posLeft").localPosition;
		Vector3 right = m_ui.GetWidget<Transform>("posRight").localPosition;
		
		// Pooled label objects are used. Parent, scale and rotation are reset, and any tween left
		// running from earlier use is disabled, so it won't fight the placement below.
		GameObject parent = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/" + (isImportant ? "txtBoardcastImportant" : "txtBoardcast"), "GameUI");
		parent.transform.parent = m_ui.GetWidget<Transform>("posLeft").parent; // Canvas or GameUI or ...
		parent.transform.localScale = Vector3.one;
		parent.transform.localRotation = Quaternion.identity;
		TweenPosition tweenPos = parent.GetComponent<TweenPosition>();
		if(tweenPos!=null&&tweenPos.enabled) {
			tweenPos.enabled = false;
		}
		
        
		string msg = string.Format(Localization.Get((isImportant ? "text_377" : "text_378")), message);
		parent.GetComponent<UILabel>().text = msg;
		
		// The first message starts at posRight's X. Later ones start a gap after the last
		// message's tail, but never left of posRight. E.g. the last at x=300 with width 400 gives
		// 900; if posRight is 640, x=900 is used.
		if(m_broadcastMessages.Count == 0) {
			parent.transform.localPosition = new Vector3(right.x , left.y, left.z);
		}
		else {
			GameObject lastMessage = m_broadcastMessages[m_broadcastMessages.Count - 1];
			UILabel label = lastMessage.GetComponent<UILabel>();
            float newMessagePosX = lastMessage.transform.localPosition.x + label.width + m_messageSpace;
			parent.transform.localPosition = new Vector3(Mathf.Max( newMessagePosX, right.x), left.y, left.z);
		}
		
		m_broadcastMessages.Add(parent);
	}

    /// <summary>
    /// Re-reads the anchors, then snaps the Y of the current position and both tween endpoints to
    /// posLeft's Y. Only messages with an active tween are adjusted.
    /// </summary>
    protected void RefreshBroadcastMsgYAxis() {
        UIWidget leftWidget = m_ui.GetWidget<UIWidget>("posLeft");
        UIWidget rightWidget = m_ui.GetWidget<UIWidget>("posRight");
        leftWidget.ResetAndUpdateAnchors();
        rightWidget.ResetAndUpdateAnchors();
		
		float messageYAxis = leftWidget.transform.localPosition.y;
        m_broadcastMessages.ForEach(delegate(GameObject label) {
            TweenPosition tweenPos = label.GetComponent<TweenPosition>();
            if (tweenPos != null && tweenPos.enabled) {
                Vector3 temp = tweenPos.from;
                temp.y = messageYAxis;
                tweenPos.from = temp;
                temp = tweenPos.to;
                temp.y = messageYAxis;
                tweenPos.to = temp;
                temp = label.transform.localPosition;
                temp.y = messageYAxis;
                label.transform.localPosition = temp;
            }
        });
    }

    /// <summary>
    /// Returns an empty string when both narrative lists are empty. Otherwise it draws one index
    /// over both lists combined.
    /// </summary>
    protected string NEXT_COMPLAIN {
		get {
			if (m_pxNarrative.BOARDCAST.Count == 0 && m_pxNarrative.EX_BOARDCAST.Count == 0) {
				return String.Empty;
			}

			if (m_complainStack == null) {
				m_complainStack = new RandomCardStack (m_pxNarrative.BOARDCAST.Count + m_pxNarrative.EX_BOARDCAST.Count - 1, 3);
			}

			int index = m_complainStack.NextValue;
			// Indices below the BOARDCAST count map to BOARDCAST, and the next EX_BOARDCAST count
			// map into EX_BOARDCAST. E.g. with 5 and 3 entries, index 6 returns EX_BOARDCAST[1];
			// anything past the combined range falls back to BOARDCAST[0].
			if (index < m_pxNarrative.BOARDCAST.Count) {
				return m_pxNarrative.BOARDCAST [index];
			} else if (index >= m_pxNarrative.BOARDCAST.Count && index < m_pxNarrative.BOARDCAST.Count + m_pxNarrative.EX_BOARDCAST.Count) {
				return (string)m_pxNarrative.EX_BOARDCAST [index - m_pxNarrative.BOARDCAST.Count];
			} else {
				return m_pxNarrative.BOARDCAST [0];
			}
		}
    }

	protected void onAutoHarvest() {
		SendNotification("06-19", null, "true");
	}

	/// <summary>
	/// Anchors are updated first so posLeft and posRight reflect the current screen. A message is
	/// removed once its tail plus gap lies left of posLeft; every other message tweens left by
	/// speed·deltaTime over deltaTime.
	/// </summary>
	protected void moveAllBroadcastMessage(float deltaTime) {
		UIWidget leftWidget = m_ui.GetWidget<UIWidget>("posLeft");
		leftWidget.UpdateAnchors();
		UIWidget rightWidget = m_ui.GetWidget<UIWidget>("posRight");
		rightWidget.UpdateAnchors();

		Vector3 left = leftWidget.transform.localPosition;
		Vector3 right = rightWidget.transform.localPosition;
		
		List<GameObject> needDestory = new List<GameObject>();
		m_broadcastMessages.ForEach(delegate(GameObject label) {
			Vector3 origin = label.transform.localPosition;
			if(origin.x + label.GetComponent<UILabel>().width + m_messageSpace < left.x) {
				needDestory.Add(label);
			}
			else {
				Vector3 goal = new Vector3(origin.x - m_messageMoveSpeed * deltaTime, right.y, right.z);
				TweenPosition tp = TweenPosition.Begin(label, deltaTime, goal);
				tp.from = new Vector3(origin.x, right.y, right.z);
			}
		});
		
		// Removal happens in a second pass, because m_broadcastMessages can't be modified while
		// ForEach is iterating over it. Pooled labels go back to ObjectPool rather than being
		// destroyed.
		needDestory.ForEach(delegate(GameObject label) {
			m_broadcastMessages.Remove(label);
			ObjectPool.SharedInstance.DestroyGO(label, String.Empty);
		});
		
		needDestory.Clear();
		// A new message is requested when the ticker is empty or the last message's tail plus gap
		// has passed posRight. E.g. last at x=500 with width 300 reaches 1000; with posRight at
		// 640, four more steps of 100 bring it to 600 and trigger the request.
		bool newMessage = false;
		if(m_broadcastMessages.Count == 0) {
			newMessage = SendComplainOrMission ();
		}
		else {
			GameObject lastMessage = m_broadcastMessages[m_broadcastMessages.Count - 1];
			UILabel lastLabel = lastMessage.GetComponent<UILabel>();
			if(lastMessage.transform.localPosition.x + lastLabel.width + m_messageSpace < right.x) {
					newMessage = SendComplainOrMission ();
			}
		}
		
		// Only complaint messages return true here. Those have a 10% chance (Random.Range 0–99
		// below 10) of playing a voice clip.
		if(newMessage) {
			
			if(m_recordStack == null) {
				m_recordStack = new RandomCardStack(6, 3);
			}
			
			if (UnityEngine.Random.Range(0, 100) < 10)
			{
				AudioMgr.SharedInstance.PlayRecord(ResourceCache.Load<AudioClip>("Sounds/Record/boardcast_" +
						(m_recordStack.NextValue + 10).ToString("00")));
			}
		}
	}

	/// <summary>
	/// Shows the finish banner with three check icons, slides it to the origin over 0.5 s, then
	/// after a 2 s pause slides it to y=236 and deactivates it. Clearing onFinished before adding
	/// stops callbacks from earlier showings piling up on the reused tween.
	/// </summary>
	protected void onFinishBoardMission(MissionBoardVO mission, int index) {
		GameObject finishMeassge = m_ui.GetWidget<Transform>("FinishMission").gameObject;
		finishMeassge.SetActive(true);
		string name = m_pxMission.GetSubMissionName(mission, index);
		m_ui.GetWidget("txtFinishMission").SetValue(Localization.Get("leo_154") + name);
		m_ui.GetWidget("iconGetMission1").SetEnable(m_pxMission.IsSubMissionFinish(mission, 0));
		m_ui.GetWidget("iconGetMission2").SetEnable(m_pxMission.IsSubMissionFinish(mission, 1));
		m_ui.GetWidget("iconGetMission3").SetEnable(m_pxMission.IsSubMissionFinish(mission, 2));
		
		TweenPosition tp = TweenPosition.Begin(finishMeassge, 0.5f, Vector3.zero);
		tp.delay = 0;
		tp.onFinished.Clear();
		tp.onFinished.Add(new EventDelegate(delegate() {
			TweenPosition tp1 = TweenPosition.Begin(finishMeassge, 0.5f, new Vector3(0, 236, 0));
			tp1.delay = 2;
			tp1.onFinished.Clear();
			tp1.onFinished.Add(new EventDelegate(delegate() {
				finishMeassge.SetActive(false);
			}));
		}));
	}

	/// <summary>
	/// Same two-stage banner as onFinishBoardMission. The name comes from the achievement's current
	/// status level.
	/// </summary>
	protected void onGetNewAchievement(int type) {
		GameObject newAchievementGetObj = m_ui.GetWidget<Transform> ("GetNewAchievement").gameObject;
		newAchievementGetObj.SetActive (true);
		int level = m_pxAchievement.GetAchievementStatusLevel (type);
		string achievementName = m_pxAchievement.GetCurrentLevelAchievementName (type, level);
		m_ui.GetWidget ("txtGetNewReward").SetValue (string.Format (Localization.Get ("text_612"), achievementName));
		TweenPosition tp = TweenPosition.Begin (newAchievementGetObj, 0.5f, Vector3.zero);
		tp.delay = 0;
		tp.onFinished.Clear ();
		tp.onFinished.Add (new EventDelegate (delegate() {
			TweenPosition tp1 = TweenPosition.Begin (newAchievementGetObj, 0.5f, new Vector3 (0, 236, 0));
			tp1.delay = 2;
			tp1.onFinished.Clear ();
			tp1.onFinished.Add (new EventDelegate (delegate() {
				newAchievementGetObj.SetActive (false);
			}));
		}));
	}

	/// <summary>
	/// The mission id falls back to the urgency mission. Short-circuiting means the card stack
	/// advances only when there is an unfinished mission to show.
	/// </summary>
	protected bool SendComplainOrMission() {
		string missionId = m_pxMission.CUR_MAINLINE_MISSION;
		if (String.IsNullOrEmpty(missionId))
			missionId = m_pxMission.CUR_URGENCY_MISSION;

		if (!String.IsNullOrEmpty(missionId) && !m_pxMission.IsMissionFinish (missionId) && m_sendComplainStack.NextValue == 0) {
			MissionBoardVO mbv = m_pxMission.GetMissionById (missionId);

			// Collects the unfinished sub-missions among indices 0–2 and drops the one shown last
			// if another remains. E.g. unfinished {0,2} with last 0 leaves {2}.
			List<int> unfinishedSubMissions = new List<int>();
			for (int i = 0; i < 3; i++) {
				if (!m_pxMission.IsSubMissionFinish (mbv, i)) {
					unfinishedSubMissions.Add(i);
				}
			}

			if (unfinishedSubMissions.Count > 1 && unfinishedSubMissions.Contains (m_lastShowMissionID)) {
				unfinishedSubMissions.Remove (m_lastShowMissionID);
			}
			int subMissionIndex = unfinishedSubMissions [UnityEngine.Random.Range (0, unfinishedSubMissions.Count)];

			// A boolean sub-mission shows "(0/1)"; others show "(now/goal)", such as "(3/5)".
			string missionName = string.Empty;
			if (m_pxMission.IsBoolSubMission (mbv, subMissionIndex)) {
				missionName = "(0/1)";
			} else {
				int goal = m_pxMission.GetProgressMissionAim (mbv, subMissionIndex);
				int now = m_pxMission.GetSubMissionProgress (mbv, subMissionIndex);
				missionName = String.Format ("({0}/{1})", now, goal);
			}

			m_lastShowMissionID = subMissionIndex;
			string name = m_pxMission.GetSubMissionName (mbv, subMissionIndex);
            // Sent as "17-04", which this mediator handles as a normal ticker message. Returning
            // false keeps the voice clip from playing for mission lines.
            SendNotification("17-04", null, String.Format(Localization.Get("leo_146"), name) + missionName);

			return false;
		} else {
			// The complaint is treated as a localization key when one exists, and shown as raw
			// text otherwise.
			string complain = NEXT_COMPLAIN;
			if (Localization.Exists (complain)) {
				SendNotification ("17-04", null, Localization.Get (complain));
			} else {
				SendNotification ("17-04", null, complain);
			}
			return true;
		}
	}

	/// <summary>
	/// Map mode 2 sends "02-05" before switching. The flag, mission counts and HUD panels change
	/// immediately, while the camera swap waits for the transition below.
	/// </summary>
	protected IEnumerator ToEastWorld() {
		if (m_pxHospital.MAP_MODE == 2) {
			SendNotification ("02-05");
		}
		m_pxEastWorldMissionProxy.m_isInEastWorld = true;
		refreshMissionInfoNum();
		m_ui.GetWidget ("HospitalHudUI").SetEnable (false);
		m_ui.GetWidget ("EastWorldHudUI").SetEnable (true);
		// The return button puts the menu, return button and car board back in place directly,
		// then starts the animated trip home.
		m_ui.GetWidget ("btnReturn").SetButtonCallback (delegate() {
			n_focasMission = null;
			TweenPosition.Begin(m_ui.GetWidget<Transform>("btnMenu").gameObject, 0.2f, new Vector3(130, 129, 0));
			m_ui.GetWidget<Transform>("btnReturn").localPosition = new Vector3(-130,129,0);
			m_ui.GetWidget<Transform>("carInfoBoard").localPosition = new Vector3(0,-165,0);
			BackHospital();
		});
		m_ui.GetWidget ("btnEastShop").SetButtonCallback (() => SendNotification ("32-27"));
		UISprite spBtnL = m_ui.GetWidget<UISprite> ("btnLeaderboard");
		spBtnL.atlas = Resources.Load<UIAtlas> ("Atlas/EastWorldAtlas");
		spBtnL.spriteName = "top_2";
		UIButton btnL = m_ui.GetWidget<UIButton> ("btnLeaderboard");
		btnL.normalSprite = "top_2";
		int Rank = m_pxEastWorldMissionProxy.CurEastRank;
		UILabel label = m_ui.GetWidget<UILabel> ("txtSickRank");
		label.text = Rank.ToString ();
		label.color = new Color (0f, 0.16f, 0.664f);
		// The hospital flash state is saved before being replaced by the east-world rank-reward
		// flag, so ToHospital can restore it.
		isHospitalFlash = m_ui.GetWidget<Transform> ("btnLeaderboard").FindChild ("flash").gameObject.activeSelf;
		flashLeaderboardBtn (m_pxEastWorldMissionProxy.HasRankReward ());
		
		// The shorter side is fixed at 1024 and the longer side scaled to the screen aspect. E.g.
		// at 1920×1080 the texture is ceil(1024·1920/1080) = 1821 wide by 1024 high.
		RenderTexture rt;
		if (Screen.width > Screen.height) {
			rt = new RenderTexture(Mathf.CeilToInt(1024f * Screen.width / Screen.height), 1024, 16);
		} else {
			rt = new RenderTexture(1024, Mathf.CeilToInt(1024f * Screen.height / Screen.width), 16);
		}
		
		
		// The hospital is captured first. The east camera is then enabled below the hospital
		// camera's depth and captured after another frame end. Both captures reuse the same render
		// texture, because ReadPixels copies into a separate Texture2D.
		yield return new WaitForEndOfFrame();
		GameFacade.Instance.m_hospitalCamera.targetTexture = rt;
		Texture2D hospitalCamTex = TakeCameraScreenShot(GameFacade.Instance.m_hospitalCamera);
		GameFacade.Instance.m_hospitalCamera.targetTexture = null;
		
		GameFacade.Instance.m_hospitalCamera.depth = 0.5f;
		GameFacade.Instance.m_eastworldCamera.depth = 0;
		GameFacade.Instance.m_eastworldCamera.enabled = true;
		yield return new WaitForEndOfFrame();
		GameFacade.Instance.m_eastworldCamera.targetTexture = rt;
		Texture2D eastWorldCamTex = TakeCameraScreenShot(GameFacade.Instance.m_eastworldCamera);
		GameFacade.Instance.m_eastworldCamera.targetTexture = null;
		
        UITexture transTexture = m_ui.GetWidget<UITexture>("SceneTrans");
        Material material = transTexture.material;
		material.SetTexture("_BaseTex", hospitalCamTex);
		material.SetTexture("_TargetTex", eastWorldCamTex);
		material.SetTexture("_MainTex", ResourceCache.Load<Texture2D>("Images/Transitions/Trans-left"));
		
		// Progress starts at 10% (0.04 of 0.4 s) and runs to 1. After every _Trans change the
		// widget is toggled off and on; keep that pairing if this loop changes.
		float timeMax = 0.4f;
		float time = timeMax * 0.1f;
		material.SetFloat("_Trans", Mathf.Lerp(0f, 1f, time / timeMax));
		transTexture.gameObject.SetActive(false);
		transTexture.gameObject.SetActive(true);
		
		yield return new WaitForEndOfFrame();
		while(time < timeMax) {
			yield return null;
			time += Time.deltaTime;
			time = Mathf.Min(time, timeMax);
			material.SetFloat("_Trans", Mathf.Lerp(0f, 1f, time / timeMax));
			transTexture.gameObject.SetActive(false);
			transTexture.gameObject.SetActive(true);
		}
		
		material.SetFloat("_Trans", 1f);
		transTexture.gameObject.SetActive(false);
		transTexture.gameObject.SetActive(true);
        yield return null;
        transTexture.gameObject.SetActive(false);

		// Once the wipe is done, the east camera takes input and the higher depth, and the
		// hospital camera is disabled.
		GameFacade.Instance.m_hospitalCamera.enabled = false;
		GameFacade.Instance.m_hospitalCamera.GetComponent<UICamera> ().enabled = false;
		GameFacade.Instance.m_hospitalCamera.depth = 0;
		GameFacade.Instance.m_eastworldCamera.enabled = true;
		GameFacade.Instance.m_eastworldCamera.GetComponent<UICamera> ().enabled = true;
		GameFacade.Instance.m_eastworldCamera.depth = 0.5f;
		
		// The material slots are cleared before the captured textures and render texture are
		// destroyed, so the material keeps no reference to them.
		material.SetTexture("_BaseTex", null);
		material.SetTexture("_TargetTex", null);
		material.SetTexture("_MainTex", null);
		GameObject.Destroy(hospitalCamTex);
		GameObject.Destroy(eastWorldCamTex);
		GameObject.Destroy(rt);
	}
	
	/// <summary>
	/// The camera must already have a targetTexture. RenderTexture.active is switched for the read
	/// and then restored, and the caller owns the returned RGB24 texture and must Destroy it.
	/// </summary>
	private Texture2D TakeCameraScreenShot(Camera camera) {
		Camera cam = camera;
		RenderTexture oldRT = RenderTexture.active;
		RenderTexture.active = cam.targetTexture;

		cam.Render();
		Texture2D shot = new Texture2D(cam.targetTexture.width, cam.targetTexture.height, TextureFormat.RGB24, false);
		shot.ReadPixels( new Rect(0, 0, cam.targetTexture.width, cam.targetTexture.height), 0, 0);
		shot.Apply();

		RenderTexture.active = oldRT;
		return shot;
	}
	
	/// <summary>
	/// Mirror of ToEastWorld's transition, in the opposite direction with the right-hand wipe.
	/// "33-01" is sent after the first transition frame instead of at the start.
	/// </summary>
	protected IEnumerator TransToHospital() {
		RenderTexture rt;
		if (Screen.width > Screen.height) {
			rt = new RenderTexture(Mathf.CeilToInt(1024f * Screen.width / Screen.height), 1024, 16);
		} else {
			rt = new RenderTexture(1024, Mathf.CeilToInt(1024f * Screen.height / Screen.width), 16);
		}
		
		yield return new WaitForEndOfFrame();
		GameFacade.Instance.m_eastworldCamera.targetTexture = rt;
		Texture2D eastWorldCamTex = TakeCameraScreenShot(GameFacade.Instance.m_eastworldCamera);
		GameFacade.Instance.m_eastworldCamera.targetTexture = null;
		GameFacade.Instance.m_hospitalCamera.depth = 0;
		GameFacade.Instance.m_eastworldCamera.depth = 0.5f;
		
		GameFacade.Instance.m_hospitalCamera.enabled = true;
		yield return new WaitForEndOfFrame();
		GameFacade.Instance.m_hospitalCamera.targetTexture = rt;
		Texture2D hospitalCamTex = TakeCameraScreenShot(GameFacade.Instance.m_hospitalCamera);
		GameFacade.Instance.m_hospitalCamera.targetTexture = null;
		
        UITexture transTexture = m_ui.GetWidget<UITexture>("SceneTrans");
        Material material = transTexture.material;
		material.SetTexture("_BaseTex", eastWorldCamTex);
		material.SetTexture("_TargetTex", hospitalCamTex);
		material.SetTexture("_MainTex", ResourceCache.Load<Texture2D>("Images/Transitions/Trans-right"));
		
		float timeMax = 0.4f;
		float time = timeMax * 0.1f;
		material.SetFloat("_Trans", Mathf.Lerp(0f, 1f, time / timeMax));
		transTexture.gameObject.SetActive(false);
		transTexture.gameObject.SetActive(true);
		
		yield return new WaitForEndOfFrame();
		SendNotification("33-01");
		while(time < timeMax) {
			yield return null;
			time += Time.deltaTime;
			time = Mathf.Min(time, timeMax);
			material.SetFloat("_Trans", Mathf.Lerp(0f, 1f, time / timeMax));
			transTexture.gameObject.SetActive(false);
			transTexture.gameObject.SetActive(true);
		}
		material.SetFloat("_Trans", 1f);
		transTexture.gameObject.SetActive(false);
		transTexture.gameObject.SetActive(true);
        yield return null;
        transTexture.gameObject.SetActive(false);
        //調整Camera狀態
        GameFacade.Instance.m_hospitalCamera.enabled = true;
        GameFacade.Instance.m_hospitalCamera.GetComponent<UICamera>().enabled = true;
        GameFacade.Instance.m_hospitalCamera.depth = 0;
        GameFacade.Instance.m_eastworldCamera.enabled = false;
        GameFacade.Instance.m_eastworldCamera.GetComponent<UICamera>().enabled = false; 
        GameFacade.Instance.m_eastworldCamera.depth = 0.5f;

        material.SetTexture("_BaseTex", null);
		material.SetTexture("_TargetTex", null);
		material.SetTexture("_MainTex", null);
		GameObject.Destroy(hospitalCamTex);
		GameObject.Destroy(eastWorldCamTex);
		GameObject.Destroy(rt);
	}

	/// <summary>
	/// Restores the hospital panel, leaderboard sprite, white rank and saved flash, and rebuilds
	/// the button group. Without trans, cameras switch at once and "33-01" is sent now; with trans,
	/// TransToHospital does both later.
	/// </summary>
	private void ToHospital(bool trans = false) {
		m_pxEastWorldMissionProxy.m_isInEastWorld = false;
		

		m_ui.GetWidget ("HospitalHudUI").SetEnable (true);
		m_ui.GetWidget ("EastWorldHudUI").SetEnable (false);
		UISprite spBtnL = m_ui.GetWidget<UISprite> ("btnLeaderboard");
		spBtnL.atlas = Resources.Load<UIAtlas> ("Atlas/UIAtlas");
		spBtnL.spriteName = "top";
		UIButton btnL = m_ui.GetWidget<UIButton> ("btnLeaderboard");
		btnL.normalSprite = "top";
		int Rank = m_pxLeaderboard.GetSickRank(m_pxLeaderboard.SICK_RANK_VAL_FOR_VIRTUAL);
		UILabel label = m_ui.GetWidget<UILabel> ("txtSickRank");
		label.text = Rank.ToString ();
		label.color = Color.white;
		flashLeaderboardBtn (isHospitalFlash);
		refreshButtonGroup ();

		if(trans){
			GameFacade.Instance.StartCoroutine(TransToHospital());
		}
		else{
			GameFacade.Instance.m_hospitalCamera.enabled = true;
			GameFacade.Instance.m_hospitalCamera.GetComponent<UICamera>().enabled = true;
			GameFacade.Instance.m_hospitalCamera.depth = 0;
			GameFacade.Instance.m_eastworldCamera.enabled = false;
			GameFacade.Instance.m_eastworldCamera.GetComponent<UICamera>().enabled = false; 
			GameFacade.Instance.m_eastworldCamera.depth = 0.5f;
			SendNotification("33-01");
		}
	}
	
	protected void BackHospital() {
		ToHospital (true);
	}

	/// <summary>
	/// Does nothing if a showing is already in progress. Otherwise the button slides from StartPos
	/// to EndPos in 0.2 s, stays for time seconds, then slides back; it remains active afterwards.
	/// </summary>
	private IEnumerator ShowCameraButton(float time) {
		if(m_cameraButtonShown) {
			yield return null;
		}
		else {
			m_cameraButtonShown = true;
			m_ui.GetWidget<Transform>("CameraBtn").localPosition = m_ui.GetWidget<Transform>("StartPos").localPosition;
			m_ui.GetWidget<UIButton> ("CameraBtn").gameObject.SetActive (true);
			TweenPosition.Begin (m_ui.GetWidget<Transform>("CameraBtn").gameObject, 0.2f, m_ui.GetWidget<Transform>("EndPos").localPosition);
			yield return new WaitForSeconds (time);
			TweenPosition.Begin (m_ui.GetWidget<Transform>("CameraBtn").gameObject, 0.2f, m_ui.GetWidget<Transform>("StartPos").localPosition);
			m_cameraButtonShown = false;
		}
	}
	
	/// <summary>
	/// Ignores a request while another capture runs. The passed area's _x is raised and _y lowered
	/// by one before it is sent, and the map camera is zoomed in by 1.2 orthographic units.
	/// </summary>
	private IEnumerator CameraScreenShot(WaittingArea wa, string name) {
		if(m_takingScreenShot) {
			yield return null;
		}
		else {
			m_takingScreenShot = true;
			wa._x ++;
			wa._y --;
			SendNotification ("02-10", wa);
			SendNotification ("02-03", m_pxHospital.MAP_CAMERA.orthographicSize - 1.2f, true.ToString ());
			// Waits 0.2 s, one frame and a frame end, so the moved and zoomed view is on screen
			// before ReadPixels reads it.
			yield return new WaitForSeconds (0.2f);
			yield return null;
			yield return new WaitForEndOfFrame ();
			
			Vector3 startpos = GameObject.Find ("UICamera").GetComponent<Camera> ().WorldToScreenPoint (m_ui.GetWidget<UITexture> ("shotStart").transform.position);
			Vector3 endpos = GameObject.Find ("UICamera").GetComponent<Camera> ().WorldToScreenPoint (m_ui.GetWidget<UITexture> ("shotEnd").transform.position);
			// The capture rectangle spans the screen points of shotStart and shotEnd, e.g.
			// (100,200) to (500,600) gives a 400×400 shot at (100,200).
			Rect rect = new Rect (startpos.x, startpos.y, endpos.x - startpos.x, endpos.y - startpos.y);
			GameObject.DestroyImmediate (m_screenShot);
			m_screenShot = new Texture2D ((int)rect.width, (int)rect.height, TextureFormat.ARGB32, false);
			m_screenShot.ReadPixels (rect, 0, 0);
			m_screenShot.Apply ();
			
			AudioMgr.SharedInstance.PlaySound (ResourceCache.Load<AudioClip> ("Sounds/Shutter"), 0.8f);
			m_ui.GetWidget<UISprite> ("CameraFlash").gameObject.SetActive (true);
			m_ui.GetWidget<UISprite> ("CameraFlash").alpha = 1f;
			// The flash fades 0.08 per 0.03 s step for 18 steps: 1.44 of alpha removed over about
			// 0.54 s, more than the starting 1.
			for(int i = 0; i <18; i++){
				m_ui.GetWidget<UISprite> ("CameraFlash").alpha -= 0.08f;
				yield return new WaitForSeconds(0.03f);
			}
			m_ui.GetWidget<UISprite> ("CameraFlash").gameObject.SetActive (false);

			SendNotification ("17-01", new EventsInfo ("SharePhotoStart", name));
			SendNotification ("11-80", m_screenShot);
			m_takingScreenShot = false;
		}
	}
	
	/// <summary>
	/// The world point goes through the map camera to screen space with depth zeroed, then through
	/// the UI camera back to world space and into that camera's local space. Only v.x and v.y are
	/// used.
	/// </summary>
	protected void checkBuildTime(Vector3 v) {
		Vector3 pos = m_pxHospital.MAP_CAMERA.WorldToScreenPoint(new Vector3 (v.x, v.y));
		pos = new Vector3 (pos.x, pos.y, 0f); 
		Vector3 pos2 = m_pxBridge.UI_CAMERA.ScreenToWorldPoint(pos);
		m_holdProgressPos = m_pxBridge.UI_CAMERA.transform.InverseTransformPoint(pos2);
		m_holding = true;
		m_ui.StartCoroutine (startCheckTime ());
	}
	
	/// <summary>
	/// The 0.2 s wait comes first, so a quick release, where StopCheckTime stops m_ui's coroutines,
	/// never shows the bar.
	/// </summary>
	private IEnumerator startCheckTime() {
		yield return new WaitForSeconds (0.2f);
		m_holding = true;
		
		TweenAlpha t = TweenAlpha.Begin(m_ui.GetWidget<Transform>("HoldProgress").gameObject, 0.01f, 0f);
		t.onFinished.Clear();
		yield return new WaitForSeconds (0.01f);
		m_ui.GetWidget<Transform>("HoldProgress").gameObject.SetActive(true);
		t = TweenAlpha.Begin(m_ui.GetWidget<Transform>("HoldProgress").gameObject, 0.2f, 1f);
		t.from = 0;
		t.onFinished.Clear();
		m_ui.GetWidget<Transform>("HoldProgress").localPosition = m_holdProgressPos;
		m_ui.GetWidget<UISlider>("holdProgressBar").value = 0;
		// 41 iterations (0 through 40), each adding 1/40 and waiting 1/40 s, so the bar fills in
		// about one second and the last step brings value to 1.025.
		float alltime = 1f;
		float steptime = 40f;
		float value = 0;
		for(int l = 0; l <= steptime; l++) {
			if(m_holding) {
				value += 1 / steptime;
				m_ui.GetWidget<UISlider>("holdProgressBar").value = value;
				yield return new WaitForSeconds(alltime/steptime);
			}
			else{
				break;
			}
		}
		
		// Completing the hold sends "11-94" unless map mode is 3. Either way the bar is faded out.
		if (m_holding) {
			if (m_pxHospital.MAP_MODE != 3) {
				SendNotification ("11-94");
			}

		}
		StopCheckTime ();
	}

	/// <summary>
	/// Stops every coroutine running on m_ui, not only the hold timer. The world transitions and
	/// camera coroutines run on GameFacade and are unaffected.
	/// </summary>
	protected void StopCheckTime() {
		m_holding = false;
		m_ui.StopAllCoroutines();
		// Fades out from full alpha over 0.2 s, then disables the widget; onFinished is cleared
		// first so only this callback fires.
		TweenAlpha t = TweenAlpha.Begin(m_ui.GetWidget<Transform>("HoldProgress").gameObject, 0.2f, 0f);
		t.from = 1;
		t.onFinished.Clear();
		t.onFinished.Add(new EventDelegate(delegate() {
			m_ui.GetWidget("HoldProgress").SetEnable(false);
		}));
	}

	/// <summary>
	/// Showing plays a click, then fills the board only if a mission is focused. The board slides
	/// in even without one.
	/// </summary>
	protected void ctrlCarInfo(bool _isshow) {
		if(n_focasCar!=null) {
			GameObject.Destroy(n_focasCar);
		}
		if (_isshow) {//顯示控制條
			AudioMgr.SharedInstance.PlayButtonClickSE ();
			if (n_focasMission != null) {//車行動中要設定資訊
				m_ui.GetWidget<UISprite> ("carAddress").spriteName = n_focasMission.m_cityIcon;
				m_ui.GetWidget<UISprite> ("carAddress").MakePixelPerfect ();
				n_focasCar = GameObject.Instantiate(Resources.Load("Prefabs/EastWorld/Car/" + n_focasMission.m_carName)) as GameObject;
                n_focasCar.transform.parent = m_ui.GetWidget<Transform>("carParent");
				n_focasCar.transform.localPosition = Vector3.zero;
				n_focasCar.transform.localScale = Vector3.one;
				SetLayer(n_focasCar.transform, 10);
				// Progress is the elapsed part of the trip, e.g. started 30 s ago on a 120 s trip
				// gives 0.25.
				m_ui.GetWidget<UISlider> ("carInfoProcess").value = (float)(m_pxProfile.PROFILE_VO.m_time - n_focasMission.m_startTime) / n_focasMission.m_carTime;
				refreshCarInfo();
			}
			// Shown: menu and return buttons rise to y=459 and the board to y=165. Hidden: they
			// return to 129 and −165.
			TweenPosition.Begin(m_ui.GetWidget<Transform>("btnMenu").gameObject, 0.2f, new Vector3(130, 459, 0));
			TweenPosition.Begin(m_ui.GetWidget<Transform>("btnReturn").gameObject, 0.2f, new Vector3(-130, 459, 0));
			TweenPosition.Begin(m_ui.GetWidget<Transform>("carInfoBoard").gameObject, 0.2f, new Vector3(0, 165, 0));
		} else {
			TweenPosition.Begin (m_ui.GetWidget<Transform>("btnMenu").gameObject, 0.2f, new Vector3(130, 129, 0));
			TweenPosition.Begin (m_ui.GetWidget<Transform>("btnReturn").gameObject, 0.2f, new Vector3(-130, 129, 0));
			TweenPosition.Begin (m_ui.GetWidget<Transform>("carInfoBoard").gameObject, 0.2f, new Vector3(0, -165, 0));
		}
	}

	/// <summary>
	/// Remaining time is carTime minus elapsed, e.g. 120 − 90 = 30 s. At or below zero it sends
	/// "33-05", which case 27 handles here by clearing the mission and hiding the board, so later
	/// ticks stop updating it.
	/// </summary>
	protected void refreshCarInfo() {
		if(n_focasMission == null) {
			return;
		}
		float time = (float)(n_focasMission.m_carTime - (m_pxProfile.PROFILE_VO.m_time - n_focasMission.m_startTime));
		int hour, min, sec;
		GameUtils.SecondToTimeFormat(time, out hour, out min, out sec);
        string str_time = GameUtils.GetTimeString(sec, min, hour);
		m_ui.GetWidget("carTime").SetValue(str_time);
		TweenProgress.Begin(m_ui.GetWidget<Transform>("carInfoProcess").gameObject, 1, (float)(m_pxProfile.PROFILE_VO.m_time - n_focasMission.m_startTime) / n_focasMission.m_carTime);
		if (time <= 0) {//車子結束啦 結束
			SendNotification ("33-05");
		}
	}
	protected void refreshMissionPoint() {
		m_ui.GetWidget ("BigMapFlash").SetEnable (m_pxEastWorldMissionProxy.isNewMission ());
	}
	/// <summary>
	/// Works only in the east world. Zero-count rows are hidden but still positioned.
	/// </summary>
	protected void refreshMissionInfoNum() {
		if(m_pxEastWorldMissionProxy.m_isInEastWorld) {
			int initmission = 0;
			int compelemission = 0;
			int specialpatient = 0;
			m_pxEastWorldMissionProxy.GetMissionInfoNum(out initmission,out compelemission,out specialpatient);
			m_ui.GetWidget("initmissionLabel").SetValue(initmission.ToString());
			m_ui.GetWidget("compelemissionLabel").SetValue(compelemission.ToString());
			m_ui.GetWidget("specialpatientLabel").SetValue(specialpatient.ToString());
			m_ui.GetWidget("specialeventLabel").SetValue(string.Empty);
			// Each non-empty row pushes every row below it down 114 from start (69,−269). E.g.
			// counts 2, 0, 1 give y1=−114, y2=−114, y3=−228, so specialevent sits at y −497.
			int y1 = 0;
			int y2 = 0;
			int y3 = 0;
			Vector3 start = new Vector3(69f,-269f,0f);
			if(initmission == 0) {
				m_ui.GetWidget("initmission").SetEnable(false);
			}else {
				y1 -= 114;
				y2 -= 114;
				y3 -= 114;
				m_ui.GetWidget("initmission").SetEnable(true);
			}
			if(compelemission == 0) {
				m_ui.GetWidget("compelemission").SetEnable(false);
			}else {
				y2 -= 114;
				y3 -= 114;
				m_ui.GetWidget("compelemission").SetEnable(true);
			}
			if(specialpatient == 0) {
				m_ui.GetWidget("specialpatient").SetEnable(false);
			}else {
				y3 -= 114;
				m_ui.GetWidget("specialpatient").SetEnable(true);
			}
			//特殊事件喵
			m_ui.GetWidget("specialevent").SetEnable(m_pxEastWorldMissionProxy.IsSpecialEventAppear(m_pxProfile.PROFILE_VO.m_time));
			m_ui.GetWidget<Transform>("initmission").localPosition = start;
			m_ui.GetWidget<Transform>("compelemission").localPosition = start+new Vector3(0,y1,0);
			m_ui.GetWidget<Transform>("specialpatient").localPosition = start+new Vector3(0,y2,0);
			m_ui.GetWidget<Transform>("specialevent").localPosition = start+new Vector3(0,y3,0);
		}
	}

	/// <summary>
	/// Applies the layer to the whole hierarchy depth-first. ctrlCarInfo uses it with 10 so the car
	/// prefab renders with the HUD.
	/// </summary>
	protected void SetLayer(Transform parent, int layerID) {
		parent.gameObject.layer = layerID;
		foreach(Transform child in parent) {
			SetLayer(child, layerID);
		}
	}

	/// <summary>
	/// Cases 29 and 30 drive this: the menu button's Animator plays "Connecting" on start and
	/// "Idle" on end.
	/// </summary>
	protected void PlayUploadAnimation(bool enable) {
		m_ui.GetWidget<Animator>("btnMenu").Play (enable ? "Connecting" : "Idle");
	}
}
