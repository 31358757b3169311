/*
 * Base mediator that gives subclasses a shared set of proxy references, a TabPanel and Animator
 * for their view, and open/close bookkeeping. Subclasses call initUI or AssignUI and initProxy
 * from OnRegister, as AnimationMediator does. After that, showUI, returnUI, hideUI and resumeUI
 * use m_ui, and returnUI also uses m_pxBridge. The flags m_isShow, m_isHide and m_freeze gate
 * returnUI, and counting panels keep the static m_openUiCount in step as they open and close.
 */
using PureMVC.Patterns;
using PureMVC.Interfaces;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseMediator : Mediator
{
    /// <summary>
    /// Shared by every mediator and changed here only for panels whose m_countUI is set; for
    /// example, two counting panels open gives 2.
    /// </summary>
    public static int m_openUiCount = 0;

    /// <summary>
    /// The view GameObject; initUI reads the TabPanel and Animator from it, so a subclass or
    /// AssignUI must set it first.
    /// </summary>
    protected GameObject m_viewObject;
    protected TabPanel m_ui;
    protected LocalizationProxy m_pxLocalization;
    protected BridgeProxy m_pxBridge;
    protected DoctorProxy m_pxDoctor;
    protected EventProxy m_pxEvent;
    protected HospitalProxy m_pxHospital;
    protected MapRegionProxy m_pxMapRegion;
    protected NameProxy m_pxName;
    protected NotificationProxy m_pxNotify;
    protected PatientProxy m_pxPatient;
    protected ProfileProxy m_pxProfile;
    protected SaveDataProxy m_pxSave;
    protected SecretaryProxy m_pxSecretary;
    protected SickProxy m_pxSick;
    protected SickroomProxy m_pxSickroom;
    protected TimelineProxy m_pxTimeline;
    protected IAPProxy m_pxIAP;
    protected SoundProxy m_pxSound;
    protected DailyBonusProxy m_pxDailyBonus;
    protected LeaderboardProxy m_pxLeaderboard;
    protected DealProxy m_pxDeal;
    protected SpyProxy m_pxSpy;
    protected AdProxy m_pxAd;
    protected RecruitProxy m_pxRecruit;
    protected RemoteConfigProxy m_pxRemoteConfig;
    protected SaverTransferProxy m_pxSaverTransfer;
    protected GiftPackProxy m_pxGiftPack;
    protected DiscountProxy m_pxDiscount;
    protected BillboardProxy m_pxBillboard;
    protected MissionProxy m_pxMission;
    protected AchievementProxy m_pxAchievement;
    protected PromotionProxy m_pxPromotion;
    protected SettingProxy m_pxSetting;
    protected TwoDcodeProxy m_pxTwoDcode;
    protected WuKongProxy m_pxWuKong;
    protected TroubleProxy m_pxTrouble;
    protected NarrativeProxy m_pxNarrative;
    protected PatientGiftProxy m_pxPatientGift;
    protected AvatarProxy m_pxAvatar;
    protected WatchProxy m_pxWatch;
    protected SaverSyncProxy m_pxSaverSync;
    protected EastWorldMissionProxy m_pxEastWorldMissionProxy;
    protected ChangEProxy m_pxChangE;
    protected ChristmasSockProxy m_pxChristmasSock;
    protected StatueProxy m_pxStatue;
    protected TempDataProxy m_pxTempData;
    protected PillProxy m_pxPill;

    /// <summary>
    /// Null when the view has no Animator; in that case every show and hide method here toggles the
    /// panel directly instead of playing states.
    /// </summary>
    protected Animator m_animator = null;
    /// <summary>
    /// Whether the panel counts as shown; hideUI and resumeUI leave it unchanged.
    /// </summary>
    protected bool m_isShow = false;
	protected bool m_isHide = false;
    /// <summary>
    /// Set by initUI; AssignUI leaves this and the other flags as they are.
    /// </summary>
    protected bool m_countUI = false;
    protected bool m_freeze = false;

	public BaseMediator(string mediatorName)
		: this(mediatorName, null)
	{
	}

    public BaseMediator(string mediatorName, object viewComponent)
    {
        // A null name falls back to the base Mediator NAME.
        m_mediatorName = mediatorName != null ? mediatorName : NAME;
        m_viewComponent = viewComponent;
	    // Only a GameObject view with a TabPanel is told the mediator name; any other view object,
	    // or null, is just stored.
	    GameObject go =  m_viewComponent as GameObject;
	    if (go == null)
		    return;
	    TabPanel comp = go.GetComponent<TabPanel>();
	    if (comp == null)
		    return;
	    comp.SetMediatorName(mediatorName);
    }

    /// <summary>
    /// Binds an existing panel without initUI's enable and flag setup, so m_isShow, m_isHide,
    /// m_freeze and m_countUI keep their current values.
    /// </summary>
    public void AssignUI(TabPanel panel)
    {
        m_viewObject = panel.gameObject;
        m_viewComponent = panel.gameObject;
        m_ui = panel;
        m_animator = m_viewObject.GetComponent<Animator>();
    }

    protected void initUI(bool show = false, bool countUI = true)
    {
        // Replaces any panel set by AssignUI with the TabPanel on m_viewObject.
        m_ui = m_viewObject.GetComponent<TabPanel>();
        // With show false the panel's current enabled state is left alone, and only the flags are
        // reset.
        if (show)
        {
            m_ui.SetEnable(show);
        }
        m_isShow = show;
        m_isHide = false;
        m_freeze = false;
        m_countUI = countUI;
        m_animator = m_viewObject.GetComponent<Animator>();
    }

    protected void initProxy(params string[] proxys)
    {
        // The bridge proxy is always fetched, whether or not it is listed.
        m_pxBridge = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
        for (int i = 0; i < proxys.Length; ++i)
        {
            string proxyName = proxys[i];
            // Each known name fills its one field; a name listed twice is simply fetched again,
            // and the as cast leaves the field null if the registered proxy has another type.
            switch (proxyName)
            {
                case "proxy_profile":
                    m_pxProfile = Facade.RetrieveProxy(proxyName) as ProfileProxy;
                    break;
                case "proxy_save_data":
                    m_pxSave = Facade.RetrieveProxy(proxyName) as SaveDataProxy;
                    break;
                case "proxy_secretary":
                    m_pxSecretary = Facade.RetrieveProxy(proxyName) as SecretaryProxy;
                    break;
                case "proxy_sick":
                    m_pxSick = Facade.RetrieveProxy(proxyName) as SickProxy;
                    break;
                case "proxy_sickroom":
                    m_pxSickroom = Facade.RetrieveProxy(proxyName) as SickroomProxy;
                    break;
                case "proxy_doctor":
                    m_pxDoctor = Facade.RetrieveProxy(proxyName) as DoctorProxy;
                    break;
                case "proxy_event":
                    m_pxEvent = Facade.RetrieveProxy(proxyName) as EventProxy;
                    break;
                case "proxy_hospital":
                    m_pxHospital = Facade.RetrieveProxy(proxyName) as HospitalProxy;
                    break;
                case "proxy_map_region":
                    m_pxMapRegion = Facade.RetrieveProxy(proxyName) as MapRegionProxy;
                    break;
                case "proxy_name":
                    m_pxName = Facade.RetrieveProxy(proxyName) as NameProxy;
                    break;
                case "proxy_notification":
                    m_pxNotify = Facade.RetrieveProxy(proxyName) as NotificationProxy;
                    break;
                case "proxy_patient":
                    m_pxPatient = Facade.RetrieveProxy(proxyName) as PatientProxy;
                    break;
                case "proxy_timeline":
                    m_pxTimeline = Facade.RetrieveProxy(proxyName) as TimelineProxy;
                    break;
                case "proxy_iap":
                    m_pxIAP = Facade.RetrieveProxy(proxyName) as IAPProxy;
                    break;
                case "proxy_sound":
                    m_pxSound = Facade.RetrieveProxy(proxyName) as SoundProxy;
                    break;
                case "proxy_daily_bouns":
                    m_pxDailyBonus = Facade.RetrieveProxy(proxyName) as DailyBonusProxy;
                    break;
                case "proxy_leaderboard":
                    m_pxLeaderboard = Facade.RetrieveProxy(proxyName) as LeaderboardProxy;
                    break;
                case "proxy_deal":
                    m_pxDeal = Facade.RetrieveProxy(proxyName) as DealProxy;
                    break;
                case "proxy_spy":
                    m_pxSpy = Facade.RetrieveProxy(proxyName) as SpyProxy;
                    break;
                case "proxy_trouble":
                    m_pxTrouble = Facade.RetrieveProxy(proxyName) as TroubleProxy;
                    break;
                case "proxy_ad":
                    m_pxAd = Facade.RetrieveProxy(proxyName) as AdProxy;
                    break;
                case "proxy_recruit":
                    m_pxRecruit = Facade.RetrieveProxy(proxyName) as RecruitProxy;
                    break;
                case "proxy_remote_config":
                    m_pxRemoteConfig = Facade.RetrieveProxy(proxyName) as RemoteConfigProxy;
                    break;
                case "proxy_saver_transfer":
                    m_pxSaverTransfer = Facade.RetrieveProxy(proxyName) as SaverTransferProxy;
                    break;
                case "proxy_gift_pack":
                    m_pxGiftPack = Facade.RetrieveProxy(proxyName) as GiftPackProxy;
                    break;
                case "proxy_discount":
                    m_pxDiscount = Facade.RetrieveProxy(proxyName) as DiscountProxy;
                    break;
                case "proxy_billboard":
                    m_pxBillboard = Facade.RetrieveProxy(proxyName) as BillboardProxy;
                    break;
                case "proxy_mission":
                    m_pxMission = Facade.RetrieveProxy(proxyName) as MissionProxy;
                    break;
                case "proxy_achievement":
                    m_pxAchievement = Facade.RetrieveProxy(proxyName) as AchievementProxy;
                    break;
                case "proxy_promotion":
                    m_pxPromotion = Facade.RetrieveProxy(proxyName) as PromotionProxy;
                    break;
                case "proxy_setting":
                    m_pxSetting = Facade.RetrieveProxy(proxyName) as SettingProxy;
                    break;
                case "proxy_twodcode":
                    m_pxTwoDcode = Facade.RetrieveProxy(proxyName) as TwoDcodeProxy;
                    break;
                case "proxy_wukong":
                    m_pxWuKong = Facade.RetrieveProxy(proxyName) as WuKongProxy;
                    break;
                case "proxy_localization":
                    m_pxLocalization = Facade.RetrieveProxy(proxyName) as LocalizationProxy;
                    break;
                    case "proxy_narrative":
                    m_pxNarrative = Facade.RetrieveProxy(proxyName) as NarrativeProxy;
                    break;
                    case "proxy_patient_gift":
                    m_pxPatientGift = Facade.RetrieveProxy(proxyName) as PatientGiftProxy;
                    break;
                    case "proxy_avatar":
                    m_pxAvatar= Facade.RetrieveProxy(proxyName) as AvatarProxy;
                    break;
                    case "proxy_watch":
                    m_pxWatch = Facade.RetrieveProxy(proxyName) as WatchProxy;
                    break;
                    case "proxy_saver_sync":
                    m_pxSaverSync = Facade.RetrieveProxy(proxyName) as SaverSyncProxy;
                    break;
                    case "proxy_eastworld_mission":
                    m_pxEastWorldMissionProxy = Facade.RetrieveProxy(proxyName) as EastWorldMissionProxy;
                    break;
                    case "proxy_change":
                    m_pxChangE = Facade.RetrieveProxy(proxyName) as ChangEProxy;
                    break;
                    case "proxy_christmas_sock":
                    m_pxChristmasSock = Facade.RetrieveProxy(proxyName) as ChristmasSockProxy;
                    break;
                    case "proxy_statue":
                    m_pxStatue = Facade.RetrieveProxy(proxyName) as StatueProxy;
                    break;
                    case "proxy_temp_data":
                    m_pxTempData = Facade.RetrieveProxy(proxyName) as TempDataProxy;
                    break;
                    case "proxy_pill":
                    m_pxPill= Facade.RetrieveProxy(proxyName) as PillProxy;
                    break;
                // Unknown names are ignored without error, so the matching field keeps whatever it
                // held.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 返回主界面
    /// </summary>
    protected void returnUI(string msg, bool playSoundEffect = true)
    {
        // No-op when not shown, hidden by hideUI, or frozen during a panel switch, so a second
        // call cannot decrement the counter or send msg twice.
        if (!m_isShow || m_isHide || m_freeze)
            return;

        if (m_countUI)
        {
            // Pairs with the increment in showUI(true); returnUI clears m_isShow itself, so a
            // later showUI(false) returns early and does not decrement again.
            --m_openUiCount;
        }
        // Input is cut off first so the panel ignores taps while it closes.
        m_ui.SetUiEventEnable(false);
        if (m_animator == null)
        {
            m_ui.SetEnable(false);

        }
        else {
            m_animator.Play("Close");
        }
        m_isShow = false;

        if(playSoundEffect)
            AudioMgr.SharedInstance.PlayButtonCancelSE();
        // msg is sent as a notification name with no body, after the panel state is updated.
        SendNotification(msg);
        // Counts every return that gets past the guard; processTurnBack adds to the same counter
        // without touching the panel.
        m_pxBridge.RETURN_UI_COUNT++;
    }

    /// <summary>
    /// 返回主直接处理，无动画
    /// </summary>
    protected void processTurnBack()
    {
        m_pxBridge.RETURN_UI_COUNT++;
    }

    /// <summary>
    /// Switches the panel to the requested state and keeps m_openUiCount and event input in step;
    /// isani false skips the animator.
    /// </summary>
    protected void showUI(bool show = true, bool isani = true)
    {
        //处理统一显示与关闭后台逻辑
        if (show == m_isShow)
        {
            // Repeated calls with the same state do nothing, which keeps m_openUiCount from
            // drifting; for example, two showUI(true) calls count once.
            return;
        }
        if (m_countUI)
        {
            if (show)
                ++m_openUiCount;
            else
                --m_openUiCount;
        }
        if (m_animator == null)//空动画
        {
            m_ui.SetEnable(show);
        }
        else if (m_ui.gameObject.activeSelf && isani)
        {
            // Animation is played only when the panel's GameObject is already active; otherwise,
            // or when isani is false, the panel is enabled or disabled directly.
            m_animator.Play(show ? "Open" : "Close");
        }
        else
        {
            m_ui.SetEnable(show);
        }
        m_isShow = show;
        // Input follows the new state, so a hidden panel stops receiving events.
        m_ui.SetUiEventEnable(m_isShow);
    }

    /// <summary>
    /// Hides without closing: m_isShow and m_openUiCount are untouched, and the "CloseStay" state
    /// is used instead of "Close"; resumeUI reverses it with "OpenStay".
    /// </summary>
    protected void hideUI()
    {
        m_ui.SetUiEventEnable(false);
        if (m_animator == null)
        {
            m_ui.SetEnable(false);
        }
        else
        {
            m_animator.Play("CloseStay");
        }
        // While m_isHide is set, returnUI does nothing.
        m_isHide = true;
    }

    protected void resumeUI()
    {
        m_ui.SetUiEventEnable(true);
        if (m_animator == null)
        {
            m_ui.SetEnable(true);
        }
        else {
            m_animator.Play("OpenStay");
        }
        m_isHide = false;
    }

    //仅仅用作在切换界面时防止循环调用问题
    protected void freezeUI()
    {
        m_freeze = true;
    }

    protected void unfreezeUI()
    {
        // The flag is cleared only after the next fixed update, so returnUI calls made before then
        // still see the panel frozen.
        GameFacade.Instance.StartCoroutine(delayUnfreezeUI());
    }

    private IEnumerator delayUnfreezeUI()
    {
        yield return new WaitForFixedUpdate();
        m_freeze = false;
    }

    /// <summary>
    /// Coroutines run on the TabPanel, so they stop if the panel's GameObject is deactivated or
    /// destroyed.
    /// </summary>
    protected void startCoroutine(IEnumerator routine)
    {
        m_ui.StartCoroutine(routine);
    }

    /// <summary>
    /// The string overloads start and stop by method name on the TabPanel, so stopCoroutine only
    /// affects routines that were started by name.
    /// </summary>
    protected void startCoroutine(string routine)
    {
        m_ui.StartCoroutine(routine);
    }

    protected void stopCoroutine(string routine)
    {
        m_ui.StopCoroutine(routine);
    }


}
