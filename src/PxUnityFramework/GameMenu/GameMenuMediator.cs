/*
 * Drives the main menu: "11-28" shows it, binds every button and fills the "new" badges and
 * promoted-sickness rows. Most buttons hide the menu or close it with returnUI, then send a
 * notification that opens another screen. The second group of notifications resumes a hidden menu
 * after a short delay and refreshes its badges. "01-08" closes a visible menu with "11-29", and
 * "10-22" refreshes the status rows. The badges and rows read the proxies loaded in OnRegister, so
 * initProxy has to run before any refresh.
 */
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections;

/// <summary>
/// Menu界面的Mediator
/// </summary>
public class GameMenuMediator : BaseMediator
{
    // 构造函数
    public GameMenuMediator(GameObject viewComponent):
        base("GameMenu", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-28",
        "11-24",
        "11-20",
        "11-31",
        "11-47",
        "11-61",
        "11-63",
        "11-73",
        "11-111",
        "32-119",
        "01-08",
        "10-22"
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-28":    // 需要显示菜单界面
                showUI(true, true);
                refreshUI();
                break;
            case "11-31":
            case "11-20":
            case "11-24":
            case "11-47":
            case "11-61":
            case "11-73":
            case "11-63":
		case "11-111":
		case "32-119":
                // Acts only while m_isHide is set. Resuming the menu and refreshing its badges are
                // queued through "01-07" with a 0.01 second DelayActionInfo instead of running at
                // once.
                if (m_isHide)
                {
                    SendNotification("01-07", new DelayActionInfo(() =>
                    {
                        resumeUI();
                        refreshNewFlag();
                    }, 0.01f));
                }
                break;
            // Runs only while the menu is not hidden. The btnBBS callback also sends this
            // notification, so that button ends by closing the menu.
            case "01-08":
                if (!m_isHide)
                {
                    returnUI("11-29", true);
                }
                break;
            case "10-22":
                refreshShareAdStatus();
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI();
        initProxy("proxy_sickroom", "proxy_doctor", "proxy_timeline", "proxy_billboard", "proxy_save_data", "proxy_profile", "proxy_sick", "proxy_promotion", "proxy_billboard", "proxy_remote_config", "proxy_achievement", "proxy_patient_gift", "proxy_eastworld_mission");

    }

    /// <summary>
    /// Binds every button again each time the menu is shown. It then turns optional buttons on or
    /// off and re-lays out the grid, so it must run after showUI.
    /// </summary>
    protected void refreshUI()
    {
        // 游戏病历btn
        m_ui.GetWidget("btnSickHistory").SetButtonCallback(() =>
        {
            hideUI();
            SendNotification("11-30");
        });

        // The boss office and job fair buttons close the menu with returnUI(…, false) instead of
        // hideUI. The job fair button passes "[TabLibrary]" as the notification type.
        m_ui.GetWidget("btnBossOffice").SetButtonCallback(() =>
        {
            returnUI("11-29", false);
            SendNotification("02-07");
        });

        m_ui.GetWidget("btnJobFair").SetButtonCallback(() =>
        {
            returnUI("11-29", false);
		SendNotification("02-09", null, "[TabLibrary]");
        });

        // 游戏时间线btn
        m_ui.GetWidget("btnTimeline").SetButtonCallback(() =>
        {
            hideUI();
            SendNotification("11-23");
        });

        // 设置btn
        m_ui.GetWidget("btnSettings").SetButtonCallback(() =>
        {
            hideUI();
            SendNotification("11-19");
        });

        // 游戏病房btn
        m_ui.GetWidget("btnSickroom").SetButtonCallback(() =>
        {
            hideUI();
            SendNotification("11-46");
        });

        // 游戏医生馆btn
        m_ui.GetWidget("btnDoctorHandbook").SetButtonCallback(() =>
        {
            hideUI();
            SendNotification("11-62");
        });

        // 游戏论坛btn
        m_ui.GetWidget("btnBBS").SetButtonCallback(() =>
        {
            // The external forum opens only for a Chinese locale when the save's A/B test ID is at
            // or below the remote "CoconutBBSRange" value. For example, with a range of 30, ID 12
            // opens the URL and ID 45 sends "25-01".
            if (LocalizeMgr.SharedInstance.IsChinese && m_pxSave.m_allSavedata.m_abTestID <= m_pxRemoteConfig.GetNumParam1ToInt("CoconutBBSRange", -1))
            {
                Application.OpenURL(m_pxRemoteConfig.GetRemoteText("CoconutBBsURL", "http://www.game-forum.example/"));
            }
            else
            {
                SendNotification("25-01");
            }
            SendNotification("01-08");
        });

        // 游戏成就btn
        m_ui.GetWidget("btnAchievement").SetButtonCallback(() =>
        {
            hideUI();
            SendNotification("11-72");
        });
        m_ui.GetWidget("btnGiftBox").SetButtonCallback(() =>
        {
            hideUI();
            SendNotification("11-110");
        });
	m_ui.GetWidget("btnPuzzle").SetButtonCallback (()=>
	{
		hideUI();
		SendNotification("32-118");
	});

        // google play
        m_ui.GetWidget("btnGooglePlay").SetButtonCallback(() =>
        {
            GameServiceMgr.Instance.ShowGameServiceUI();
        });

        // The BBS button follows the channel's AllowKTPlay flag. The Google Play button is always
        // turned off here.
        m_ui.GetWidget("btnBBS").SetEnable(GameChannelMgr.SharedInstance.AllowKTPlay);
        m_ui.GetWidget("btnGooglePlay").SetEnable(false);

	// The puzzle button appears only when at least one puzzle has been collected.
	m_ui.GetWidget("btnPuzzle").SetEnable(m_pxEastWorldMissionProxy.IsAnyPuzzleCollected());

        // repositionNow makes the NGUI grid lay out its children again after buttons are turned on
        // or off.
        m_ui.GetWidget<UIGrid>("menuGrid").repositionNow = true;

        refreshNewFlag();
        refreshShareAdStatus();
    }

    /// <summary>
    /// Each badge reflects one proxy query. flagNewSet is first cleared, then, if the channel
    /// allows rating, shown when the profile's last version differs from Application.version.
    /// </summary>
    protected void refreshNewFlag()
    {
        m_ui.GetWidget("flagNewSickroom").SetEnable(m_pxSickroom.HasNewSickroom());
        m_ui.GetWidget("flagNewDoctor").SetEnable(m_pxDoctor.HasNewDoctor());
        m_ui.GetWidget("flagNewStoryNode").SetEnable(m_pxTimeline.HasNewStoryNode());
        m_ui.GetWidget("flagNewInfo").SetEnable(m_pxBillboard.HasNewAnnouncement());
        m_ui.GetWidget("flagNewHandbook").SetEnable(m_pxDoctor.HANDBOOK_NEWDOCTORS.Count > 0);
        m_ui.GetWidget("flagNewAchievement").SetEnable(m_pxAchievement.CheckIfCanGetGem());
        m_ui.GetWidget("flagNewSet").SetEnable(false);
        m_ui.GetWidget("flagNewGiftBox").SetEnable(m_pxPatientGift.isNew());
	m_ui.GetWidget("flagNewPuzzle").SetEnable(m_pxEastWorldMissionProxy.GetPuzzleHasGift());

        if (GameChannelMgr.SharedInstance.AllowRating)
        {
            string curVer = Application.version;
            m_ui.GetWidget("flagNewSet").SetEnable((m_pxProfile.PROFILE_VO.m_lastVersion != curVer));
        }
    }

    protected void refreshShareAdStatus()
    {
        List<SickAdVO> sv = m_pxPromotion.CUR_SICK_ADS;

        // There are always three status slots. With two current ads, slots 0 and 1 show the
        // sickness name and count, and slot 2 is hidden.
        for (int i = 0; i < 3; i++)
        {
            if (i < sv.Count)
            {
                m_ui.GetWidget("status" + i).SetEnable(true);
                SickVO sr = m_pxSick.GetSickById(sv[i].m_sickId);
                m_ui.GetWidget("statustxt" + i).SetValue(sr.m_displayName);
                // The count is rounded before it is formatted into "leo_191"; for example, 2.6
                // shows as 3.
                m_ui.GetWidget("statusCountTxt" + i).SetValue(string.Format(Localization.Get("leo_191"), Mathf.RoundToInt(sv[i].m_count)));
            }
            else
            {
                m_ui.GetWidget("status" + i).SetEnable(false);
            }
        }
    }
}
