/*
 * Runs the settings screen as a PureMVC mediator: HandleNotification opens, hides, resumes or
 * refreshes the view in response to the notifications it registers for. On opening, if
 * m_needRebuild is set, the setSettingPanel coroutine fills the item grid with sub-panel prefabs
 * chosen by channel and platform flags, then wires callbacks and refreshes; otherwise it only
 * wires and refreshes. refreshUI copies settings-proxy values into the widgets and calls the
 * smaller refresh methods, while handlers such as onToggleChanged and the ad-option arrows write
 * the user's choices back into SETTINGS_VO. Cloud-save status text and login-SDK rows are kept by
 * refreshSaverConnectUI, whose status argument picks a full refresh or a single text change. A
 * player-info tab shows summed statistics and a tappable doctor head that plays random animations
 * or grants a reward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTARO;
using DG.Tweening;
using PureMVC.Interfaces;
using RealYou;
using UnityEngine;


/// <summary>
/// Mediator for the view registered under "SettingsUI", tagged with a MacroDependencyAttribute
/// naming "SMSLOGIN_ON".
/// </summary>
[MacroDependencyAttribute("SMSLOGIN_ON")]
public class SettingsMediator : BaseMediator
{
    /// <summary>
    /// Starts true, so the first open builds the grid. Set again by the "04-01" notification, and
    /// by "10-04" when CUR_MAX_REGION is 1. setSettingPanel clears it.
    /// </summary>
    protected bool m_needRebuild = true;
    /// <summary>
    /// Set only by the redeem input trigger and cleared by refreshUI, so onRedeem sends a code only
    /// after new input since the last refresh.
    /// </summary>
    protected bool m_inputed;
    /// <summary>
    /// Login-SDK rows cloned from a template, keyed by SDK. When this is null or empty,
    /// refreshSaverConnectUI(0) rebuilds it.
    /// </summary>
    private System.Collections.Generic.Dictionary<PELTARO.LoginSDKEnum, LoginSDKItem> m_loginSDKitems;

    //变态医生
    private int m_doctorTapsLeft;

    /// <summary>
    /// Hides the base NAME. It matches the literal passed to the base constructor and the Type
    /// checked for "11-99" and "11-98".
    /// </summary>
    public new const string NAME = "SettingsUI";
    public SettingsMediator(GameObject viewComponent) : base("SettingsUI", viewComponent) { m_viewObject = viewComponent; }

    /// <summary>
    /// Every name listed here reaches HandleNotification. A case added to that switch is never hit
    /// unless its name is also added here.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-19",
            "11-49",
            "04-01",
            "10-04",
            "11-91",
            "30-02",
            "11-119",
            "30-03",
            "30-04",
            "30-05",
            "01-18",
            "30-10",
            "30-11",
            "01-08",
            "11-99",
            "11-98",
        };
    }

    /// <summary>
    /// Dispatches on notification.Name, and for some cases also on Type. "30-03" and "30-04" are
    /// registered but do nothing.
    /// </summary>
    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "04-01":
                // Only marks the grid for a rebuild; the rebuild happens the next time "11-19"
                // opens the screen.
                m_needRebuild = true;
                break;

            case "10-04":
                // A rebuild is requested only when CUR_MAX_REGION equals exactly 1.
                if(m_pxMapRegion.CUR_MAX_REGION == 1) 
                    m_needRebuild = true;
                break;

            case "11-19":
                // Shows the view and switches to the "ui" tab before any rebuild, so the grid is
                // filled while the view is visible.
                showUI();
                m_ui.ShowTab("ui");

                if(m_needRebuild)
                {
                    // setSettingPanel yields frames, so it runs as a coroutine on
                    // GameFacade.Instance. It calls setEventCallbacks and refreshUI itself when it
                    // finishes.
                    GameFacade.Instance.StartCoroutine(setSettingPanel());
                }
                else
                {
                    // Without a rebuild the existing widgets are reused, but callbacks are wired
                    // again and all values are re-read from the proxies.
                    setEventCallbacks();
                    refreshUI();
                }
            break;
            case "11-49":
            case "11-91":
            case "11-119":
                // Resumes only when the screen is both open and currently hidden, so these
                // notifications have no effect on a closed screen.
                if(m_isShow && m_isHide)
                {
                    resumeUI();
                }
            break;

            case "30-02":
            case "01-18":
                // Status 0 is the full refresh, which may also rebuild the login-SDK rows if none
                // exist yet.
                if (m_isShow)
                    refreshSaverConnectUI(0);
                break;

            case "30-03":
                break;

            case "30-04":
                break;

            case "30-10":
                // "30-10" and "30-11" change only the last-update text, through statuses 2 and 3.
                if (m_isShow) refreshSaverConnectUI(2);
                break;
            case "30-11":
                if (m_isShow) refreshSaverConnectUI(3);
                break;

            case "30-05":
                // The notification Type carries the string handed to onSwitchingAccount; an empty
                // or null Type leads to a message box instead.
                onSwitchingAccount(notification.Type);
                break;

            case "01-08":
                // Leaves the screen through returnUI with "11-20".
                returnUI("11-20");
                break;

            case "11-99":
                // Hide and resume requests apply only when Type names this screen, and only when
                // the hidden state would actually change.
                if(notification.Type == "SettingsUI" && !m_isHide) hideUI();
            break;
            case "11-98":
                if(notification.Type == "SettingsUI" && m_isHide) resumeUI();
            break;
        } // end switch
    }

    /// <summary>
    /// Sets up the view with initUI(false) and requests the listed proxies by key through
    /// initProxy.
    /// </summary>
    public override void OnRegister()
    {
        initUI(false);
        initProxy(new string[] { "proxy_sound", "proxy_iap", "proxy_profile",
                    "proxy_setting", "proxy_save_data", "proxy_map_region",
                    "proxy_notification", "proxy_secretary", "proxy_hospital",
                    "proxy_sickroom", "proxy_sick", "proxy_doctor",
                    "proxy_saver_sync", "proxy_remote_config" });
    }

    /// <summary>
    /// Builds the scrollable grid, one prefab path per sub-panel. Order in the list is the display
    /// order, and optional panels appear only when their channel or platform check passes.
    /// </summary>
    protected IEnumerator setSettingPanel()
    {
        // Cleared before the first yield, so a second "11-19" arriving mid-build takes the
        // non-rebuild path instead of starting a second coroutine.
        m_needRebuild = false;
        List<string> items = new List<string>();

        items.Add("Prefabs/UI/SettingUI/SubBgSound");
        // The push panel is added only when the notification proxy reports it available. Without
        // it, the push switchers wired later have no panel to live in.
        if(m_pxNotify.IsIosNotificationAvailable())
            items.Add("Prefabs/UI/SettingUI/SubBgPush");

        if(GameChannelMgr.SharedInstance.AllowVideoAD)
            items.Add("Prefabs/UI/SettingUI/SubBgAdSpeed");

        if(GameChannelMgr.SharedInstance.AllowRating)
            items.Add("Prefabs/UI/SettingUI/SubBgRating");

        items.Add("Prefabs/UI/SettingUI/SubBgReload");
        items.Add("Prefabs/UI/SettingUI/SubBgLanguage");

        if ( GameChannelMgr.SharedInstance.AllowMoreGameBtn )
            items.Add("Prefabs/UI/SettingUI/SubBgMoreGame");

        items.Add("Prefabs/UI/SettingUI/SubBgInfo");

        // 游客模式下不显示退出登录
        if ( GameChannelMgr.SharedInstance.LoginType != LoginType.None || LoginMgr.isForceLoginPlatform )
            items.Add("Prefabs/UI/SettingUI/SubBgSignout");

        if ( GameChannelMgr.SharedInstance.AllowCodeRedeem )
            items.Add("Prefabs/UI/SettingUI/SubBgRedeem");        

        // Load receives every path at once. The grid then gets one frame before Reset and
        // ConnectWidgets, so the panel's widgets are connected against the new rows.
        m_ui.GetWidget<ItemGrid>("settingItems").Load(items);

        // Waits one frame after Load before the grid is reset.
        yield return null;

        m_ui.GetWidget<ItemGrid>("settingItems").Reset();

        (m_ui.GetPanel("ui") as BaseAutoPanel).ConnectWidgets();

        yield return null;

        // After a second frame, the parent UIScrollView is moved back to its start position for
        // the rebuilt content.
        m_ui.GetWidget<Transform>("settingItems").parent.GetComponent<UIScrollView>().ResetPosition();
        
        // Emptying the rows makes the next refreshSaverConnectUI(0) rebuild them and re-lay out
        // the update-time widgets for the new grid.
        if(m_loginSDKitems != null)
            m_loginSDKitems.Clear();
        

        // Runs only once the grid is built, because the callbacks look up widgets that live inside
        // the loaded prefabs.
        setEventCallbacks();
        refreshUI();
    }
    
    /// <summary>
    /// Binds every widget callback. It runs on each open, so each lambda and its captured state is
    /// replaced every time.
    /// </summary>
    protected void setEventCallbacks()
    {
        // Besides sending the rating notification, it stores the current app version as
        // m_lastVersion, which hides the new-version flag on later refreshes (see refreshUI).
        m_ui.GetWidget("btnRating").SetButtonCallback( ()=> 
        {
            SendNotification("17-02", null, ".^_^.");

            m_pxProfile.PROFILE_VO.m_lastVersion = Application.version;
            m_ui.GetWidget("flagNewSet").SetEnable(false);
            SendNotification("10-14");
        });

        m_ui.GetWidget("btnTransferSave").SetButtonCallback(onTranserSave);

        m_ui.GetWidget("btnAboutInfo").SetButtonCallback(onAboutInfo);

        m_ui.GetWidget("btnMoreGame").SetButtonCallback(onMoreGame);

        // All eleven switchers share onToggleChanged, so any single toggle re-reads every switch.
        m_ui.GetWidget("switcherMusic").SetTriggerCallback(onToggleChanged);
        m_ui.GetWidget("switcherSound").SetTriggerCallback(onToggleChanged);
        m_ui.GetWidget("switcherPushFirstRoom").SetTriggerCallback(onToggleChanged);
        m_ui.GetWidget("switcherPushAllRoom").SetTriggerCallback(onToggleChanged);
        m_ui.GetWidget("switcherPushAutoDone").SetTriggerCallback(onToggleChanged);
        m_ui.GetWidget("switcherPushBuildingDone").SetTriggerCallback(onToggleChanged);
        m_ui.GetWidget("switcherOldPeterAppear").SetTriggerCallback(onToggleChanged);
        m_ui.GetWidget("switcherPushUpgradeDone").SetTriggerCallback(onToggleChanged);
        m_ui.GetWidget("switcherPushMissionStart").SetTriggerCallback(onToggleChanged);
        m_ui.GetWidget("switcherPushMissionEnd").SetTriggerCallback(onToggleChanged);
        m_ui.GetWidget("switcherPushEastWorld").SetTriggerCallback(onToggleChanged);

        // The two arrows step m_adSpeedupOption down or up through 0..2 with wrap-around.
        m_ui.GetWidget("btnAdSettingLeft").SetButtonCallback(onLeftAdOption);
        m_ui.GetWidget("btnAdSettingRight").SetButtonCallback(onRightAdOption);

        m_ui.GetWidget("btnCutscene").SetButtonCallback(onShowCutscene);

        // Each button passes the code that refreshLanguageBtns later compares against CUR_LANGUAGE
        // to disable the current language's button.
        m_ui.GetWidget("btnLangSystem").SetButtonCallback(()=> { onChangeLanguage( "LANG_SYS" ); });
        m_ui.GetWidget("btnLangPRC").SetButtonCallback(()=> { onChangeLanguage( "PRC" ); });
        m_ui.GetWidget("btnLangROC").SetButtonCallback(()=> { onChangeLanguage( "ROC" ); });
        m_ui.GetWidget("btnLangFR").SetButtonCallback(()=> { onChangeLanguage( "FR" ); });
        m_ui.GetWidget("btnLangENG").SetButtonCallback(()=> { onChangeLanguage( "English" ); });
        m_ui.GetWidget("btnLangJP").SetButtonCallback(()=> { onChangeLanguage( "JP" ); });
        m_ui.GetWidget("btnLangKR").SetButtonCallback(()=> { onChangeLanguage( "KR" ); });
        m_ui.GetWidget("btnLangDE").SetButtonCallback(()=> { onChangeLanguage( "DE" ); });
        m_ui.GetWidget("btnLangES").SetButtonCallback(()=> { onChangeLanguage( "ES" ); });
        m_ui.GetWidget("btnLangRU").SetButtonCallback(()=> { onChangeLanguage( "RU" ); });
        m_ui.GetWidget("btnLangPTBR").SetButtonCallback(()=> { onChangeLanguage( "PTBR" ); });

        m_ui.GetWidget("btnRedeem").SetButtonCallback(onRedeem);
        // Focusing the input sends it out with "11-86" and marks that input happened, which
        // onRedeem requires.
        m_ui.GetWidget("RedeemInputer").SetTriggerCallback(()=> 
        {
            SendNotification("11-86", m_ui.GetWidget<UIInput>("txtRedeemCode"), "false");
            m_inputed = true;
        });

        // Starts a sync and shows status 1 text right away. Later "30-10" or "30-11" notifications
        // replace that text.
        m_ui.GetWidget("btnUpdateNow").SetButtonCallback(()=> {
            m_pxSaverSync.SyncSaver(100000);

            refreshSaverConnectUI(1);

        });

        // Passes the SDK that LoginMgr currently holds to BindClick on the save-sync proxy.
        m_ui.GetWidget("btnSignout").SetButtonCallback(()=> 
        {
            m_pxSaverSync.BindClick(PELTARO.SingletonMonoBehaviourClass<LoginMgr>.instance.loginSDK);
        });

        //有关个人信息的按钮
        m_ui.GetWidget("btnPInfo").SetButtonCallback(() =>
        {
            m_ui.ShowTab("playerinfo");
            refreshMainInfo();
        });

        //个人信息界面的返回按钮
        m_ui.GetWidget("btnpReturn").SetButtonCallback(() =>
        {
            m_ui.ShowTab("ui");
        });

        // Captured by the doctor lambda, so it keeps alternating across taps. It is reset to false
        // only when setEventCallbacks runs again.
        bool switchtag = false;
        //医生点击按钮
        m_ui.GetWidget("doctorbtn").SetTriggerCallback(() =>
        {
            // The random branch runs only on a tap made while the counter is exactly zero; that
            // tap also decrements it below zero and returns.
            if (m_doctorTapsLeft == 0)
            {
                // Random.Range with int bounds excludes the upper bound, so 0, 1 and 2 each have
                // one chance in three. Case 2 sends a text unlock plus coins through "07-02".
                switch (UnityEngine.Random.Range(0, 3))
                {
                    case 0:
                        m_ui.GetWidget<Animator>("doctorHead").Play("TwistHead3");
                        break;
                    case 1:
                        m_ui.GetWidget<Animator>("doctorHead").Play("TwistHead4");
                        break;
                    case 2:
                        RewardVO textReward = new RewardVO();
                        textReward.m_rewardType = RewardType.UNLOCK_DIALOG;
                        textReward.m_target = Localization.Get("lzl_doctorcd");

                        RewardVO coinReward = new RewardVO();
                        coinReward.m_rewardType = RewardType.REWARD_COIN;
                        // Integer range 1..9 coins, as the upper bound 10 is excluded.
                        coinReward.m_count = UnityEngine.Random.Range(1, 10);

                        SendNotification("07-02", new RewardVO[] { textReward, coinReward }, "Setting");

                        break;
                }
            }
            // Trace with 3 taps left: tap one makes it 2 and plays TwistHead2, tap two makes it 1
            // and plays TwistHead1, tap three makes it 0 and returns.
            m_doctorTapsLeft--;

            if (m_doctorTapsLeft <= 0)
                return;

            // While taps remain, the two twist animations alternate, starting with TwistHead2
            // after each setEventCallbacks.
            if (switchtag == true)
            {
                m_ui.GetWidget<Animator>("doctorHead").Play("TwistHead1");
            }
            else
            {
                m_ui.GetWidget<Animator>("doctorHead").Play("TwistHead2");
            }
            switchtag = !switchtag;
        });
    }

    /// <summary>
    /// Re-reads all settings into the widgets. It also clears m_inputed, so a redeem code typed
    /// before this refresh is not sent until new input.
    /// </summary>
    protected void refreshUI()
    {
        m_inputed = false;
        m_ui.GetWidget("switcherMusic").SetValue(m_pxSetting.SETTINGS_VO.m_musicOn);
        m_ui.GetWidget("switcherSound").SetValue(m_pxSetting.SETTINGS_VO.m_soundOn);
        m_ui.GetWidget("switcherPushFirstRoom").SetValue(m_pxSetting.SETTINGS_VO.m_pushFirstRoomOn);
        m_ui.GetWidget("switcherPushAllRoom").SetValue(m_pxSetting.SETTINGS_VO.m_pushAllRoomOn);
        m_ui.GetWidget("switcherPushAutoDone").SetValue(m_pxSetting.SETTINGS_VO.m_pushAutoDoneOn);
        m_ui.GetWidget("switcherOldPeterAppear").SetValue(m_pxSetting.SETTINGS_VO.m_pushOldPeterAppearOn);
        m_ui.GetWidget("switcherPushBuildingDone").SetValue(m_pxSetting.SETTINGS_VO.m_pushBuildingDoneOn);
        m_ui.GetWidget("switcherPushUpgradeDone").SetValue(m_pxSetting.SETTINGS_VO.m_pushUpgradeDoneOn);
        m_ui.GetWidget("switcherPushMissionStart").SetValue(m_pxSetting.SETTINGS_VO.m_pushUrgencyMissionStartOn);
        m_ui.GetWidget("switcherPushMissionEnd").SetValue(m_pxSetting.SETTINGS_VO.m_pushUrgencyMissionExpireOn);
        m_ui.GetWidget("switcherPushEastWorld").SetValue(m_pxSetting.SETTINGS_VO.m_pushEastWorld);

        refreshAdOption();

        m_ui.GetWidget("flagNewSet").SetEnable(false);

        // The flag is hidden first and shown again only on rating-enabled channels, when the
        // stored m_lastVersion differs from Application.version.
        if ( GameChannelMgr.SharedInstance.AllowRating )
        {
            string currentVersion = UnityEngine.Application.version;
            m_ui.GetWidget("flagNewSet").SetEnable( m_pxProfile.PROFILE_VO.m_lastVersion != currentVersion );
        }

        refreshCreditsUI();
        refreshLanguageBtns();
        refreshSaverConnectUI();

        // The "Guest" sprite is set only when LoginType is neither None nor NeedNonSDKGuest.
        // Otherwise the icon is left as it was.
        if ( GameChannelMgr.SharedInstance.LoginType != LoginType.None && GameChannelMgr.SharedInstance.LoginType != LoginType.NeedNonSDKGuest ) {
            m_ui.GetWidget<UISprite>("loginIcon").spriteName = "Guest";
        }

        // Runs last, so its account text reflects the login state at the end of the refresh.
        refreshLoginSDKUI();
    }

    /// <summary>
    /// Writes the SDK display name and account id when logged in. Guest mode then overwrites that
    /// text, because its check comes second.
    /// </summary>
    private void refreshLoginSDKUI()
    {
        if ( PELTARO.SingletonMonoBehaviourClass<PELTARO.LoginManager>.instance.IsLogin() )
        {
            string sdkName = PELTARO.SingletonMonoBehaviourClass<PELTARO.LoginManager>.instance.GetSDKInfo( PELTARO.SingletonMonoBehaviourClass<LoginMgr>.instance.loginSDK ).PNAME;
            Debug.Log(">>>>>>"+LoginMgr.isGuestMode);
            m_ui.GetWidget("txtSDKaccount").SetValue( sdkName + " " + PELTARO.SingletonMonoBehaviourClass<PELTARO.LoginManager>.instance.AccountID );
        }

        // Checked independently of IsLogin, so guest mode wins even while a login is reported.
        if(LoginMgr.isGuestMode)
        {
            m_ui.GetWidget("txtSDKaccount").SetValue( "游客账号" );
        }
    }

    /// <summary>
    /// Status 0 rebuilds the SDK rows if needed and derives the update text from the last upload
    /// time. 1, 2 and 3 set only the text. Widget visibility is always recomputed afterwards from
    /// the login state.
    /// </summary>
    private void refreshSaverConnectUI(int uploadSaveStatues = 0)
    {
        switch ( uploadSaveStatues )
        {
            case 0:
                // The remote-config flag defaults to true when the key is absent, per the second
                // argument.
                bool SMS_tag = m_pxRemoteConfig.IsEnable("AllowSMSLogin5", true);
                // Rows are built only once per empty or null list; later status-0 calls only
                // refresh the existing rows.
                if ( m_loginSDKitems == null || m_loginSDKitems.Count == 0 )
                {
                    // 初始化列表

                    m_loginSDKitems = new System.Collections.Generic.Dictionary<PELTARO.LoginSDKEnum, LoginSDKItem>();

                    BaseAutoWidget SDKitemParent = m_ui.GetWidget("LoginSDK") as BaseAutoWidget;
                    LoginSDKItem originLoginSDKItem = SDKitemParent.GetComponent<LoginSDKItem>();
                    ListEx<PELTARO.LoginSDKEnum> enables = PELTARO.SingletonMonoBehaviourClass<LoginMgr>.instance.avaiableLoginSDK;
                    int localIndex = 0;
                    foreach ( PELTARO.LoginSDKEnum sdk in enables )
                    {
                        // Only the SMS login SDK gets a row, and only when its flag is on. Any
                        // other available SDK is skipped, so the list has zero or one entry.
                        if (sdk != PELTARO.LoginSDKEnum.SMSLoginSDKInfo || SMS_tag == false)
                        {
                            continue;
                        }

                        GameObject itemGO = GameObject.Instantiate( originLoginSDKItem.gameObject ) as GameObject;
                        LoginSDKItem item = itemGO.GetComponent<LoginSDKItem>();
                        // localIndex counts only rows actually created, so positions stay
                        // contiguous when SDKs are skipped.
                        item.InitDisplay( originLoginSDKItem, sdk, localIndex );
                        item.SetButtonCallback( sdk, m_pxSaverSync.BindClick, m_pxSaverSync.UnbindClick );
                        m_loginSDKitems.Add( sdk, item );
                        localIndex++;
                    }
                    // The template itself is hidden after cloning, so only the clones are visible.
                    originLoginSDKItem.gameObject.SetActive( false );

                    // 移动显示联系时间的ui

                    BaseAutoWidget txtLastUpdateTime = m_ui.GetWidget<BaseAutoWidget>("txtLastUpdateTime");
                    BaseAutoWidget btnUpdateNow = m_ui.GetWidget<BaseAutoWidget>("btnUpdateNow");

                    // Offsets the widgets down by 240 units per row. With one row the offset is 20
                    // - 240 = -220; with none it is +20.
                    txtLastUpdateTime.transform.localPosition = m_ui.GetWidget<BaseAutoWidget>("posUpdateTime").transform.localPosition + new Vector3( 0, 20 - 240 * m_loginSDKitems.Count );
                    btnUpdateNow.transform.localPosition = m_ui.GetWidget<BaseAutoWidget>("posUpdateNow").transform.localPosition + new Vector3( 0, 20 - 240 * m_loginSDKitems.Count );

                    // 重定义

                    if ( m_loginSDKitems.Count == 0 )
                    {                        
                        // The info panel height depends on whether any row exists (240 with none,
                        // 490 with one). The grid is then reset so later items move to match.
                        m_ui.GetWidget<BaseAutoWidget>("SubBgInfo(Clone)").GetComponent<UISprite>().height = 240;
                        m_ui.GetWidget<ItemGrid>("settingItems").Reset();
                    }
                    else
                    {
                        m_ui.GetWidget<BaseAutoWidget>("SubBgInfo(Clone)").GetComponent<UISprite>().height = 490;
                        m_ui.GetWidget<ItemGrid>("settingItems").Reset();
                    }
                }

                // Each row refreshes its own display for its SDK key.
                foreach ( KeyValuePair<PELTARO.LoginSDKEnum, LoginSDKItem> pair in m_loginSDKitems )
                    pair.Value.Refresh( pair.Key );

                // Without a login the text is left untouched here; the block below hides it
                // anyway.
                if ( PELTARO.SingletonMonoBehaviourClass<PELTARO.LoginManager>.instance.IsLogin() )
                {
                    // 显示更新时间文本

                    string str = string.Empty;
                    if ( m_pxSaverSync != null )
                    {
                        // Without a recorded upload time the text is "text_722" alone; otherwise
                        // "text_723" followed by the time. If the proxy is null the text stays
                        // empty.
                        str = string.IsNullOrEmpty( m_pxSaverSync.LAST_UPLOADING_TIME )
                            ? Localization.Get( "text_722" ) 
                            : Localization.Get( "text_723" ) + m_pxSaverSync.LAST_UPLOADING_TIME;
                    }

                    m_ui.GetWidget( "txtLastUpdateTime" ).SetValue( str );
                }
                break;
            // Unlike status 0, no check for an empty upload time is made here.
            case 2:
                m_ui.GetWidget( "txtLastUpdateTime" ).SetValue( Localization.Get( "text_723" ) + m_pxSaverSync.LAST_UPLOADING_TIME );
                break;
            case 3:
                m_ui.GetWidget( "txtLastUpdateTime" ).SetValue( Localization.Get( "text_722" ) );
                break;
            // Status 1 is set right after a manual sync starts from btnUpdateNow.
            case 1:
                m_ui.GetWidget( "txtLastUpdateTime" ).SetValue( Localization.Get( "text_721" ) );
                break;
        }

        // Logged in: the update text and button show and the upload tip hides. Logged out: the
        // reverse.
        if ( PELTARO.SingletonMonoBehaviourClass<PELTARO.LoginManager>.instance.IsLogin() )
        {
            m_ui.GetWidget( "txtLastUpdateTime" ).SetEnable( true );
            m_ui.GetWidget( "btnUpdateNow" ).SetEnable( true );

            m_ui.GetWidget( "txtUploadTip" ).SetEnable( false );
        }
        else
        {
            m_ui.GetWidget( "txtLastUpdateTime" ).SetEnable( false );
            m_ui.GetWidget( "btnUpdateNow" ).SetEnable( false );

            m_ui.GetWidget( "txtUploadTip" ).SetEnable( true );
        }

        // With no SDK rows, the upload tip stays hidden regardless of login state.
        if ( m_loginSDKitems != null && m_loginSDKitems.Count == 0 )
        {
            m_ui.GetWidget( "txtUploadTip" ).SetEnable( false );
        }
    }

    /// <summary>
    /// An empty or null string shows a message box. Any other string is forwarded unchanged as the
    /// Type of "20-05".
    /// </summary>
    protected void onSwitchingAccount(string url)
    {
        if ( string.IsNullOrEmpty( url ) )
        {
            // 没有任何登录渠道
            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_703")));
        }
        else
        {            
            SendNotification("20-05", null, url);
        }
    }

    /// <summary>
    /// Called from refreshUI and again after each language change, so the visible pair of
    /// outside-link buttons follows the current language.
    /// </summary>
    protected void refreshCreditsUI()
    {

        if ( GameChannelMgr.SharedInstance.AllowOutsideLink )
        {
            // The "PRC" language shows one pair of link buttons and hides the other pair. Channels
            // that disallow outside links hide all four.
            bool isChina = Localization.language == "PRC";
            m_ui.GetWidget( "btnFacebook" ).SetEnable( !isChina );
            m_ui.GetWidget( "btnTwitter" ).SetEnable( !isChina );
            m_ui.GetWidget( "btnWechat" ).SetEnable( isChina );
            m_ui.GetWidget( "btnWeibo" ).SetEnable( isChina );

            // Callbacks are reassigned on every call, replacing the earlier ones rather than
            // adding to them.
            m_ui.GetWidget( "btnFacebook" ).SetButtonCallback( () =>
            {
                Application.OpenURL( "https://www.facebook.com/ExampleGameStudio" );
            } );

            m_ui.GetWidget( "btnTwitter" ).SetButtonCallback( () =>
            {
                Application.OpenURL( "http://www.twitter.com/Example_Studio" );
            } );

            m_ui.GetWidget( "btnWechat" ).SetButtonCallback( onShowWechat );

            m_ui.GetWidget( "btnWeibo" ).SetButtonCallback( () =>
            {
                Application.OpenURL( "http://weibo.com/examplestudio" );
            } );
        }
        else
        {
            m_ui.GetWidget( "btnFacebook" ).SetEnable( false );
            m_ui.GetWidget( "btnTwitter" ).SetEnable( false );
            m_ui.GetWidget( "btnWechat" ).SetEnable( false );
            m_ui.GetWidget( "btnWeibo" ).SetEnable( false );
        }

        // Example: with Application.version "1.2.0", a channel mark "X" and hot-update version
        // "7", the text reads "1.2.0(7)  [X]".
        string channelMark = " [" + GameChannelMgr.SharedInstance.ChannelMark + "]";
        string versionString = UnityEngine.Application.version;

        string hotUpdateVersion = PELTARO.SingletonMonoBehaviourClass<PELTARO.HotUpdateManager>.instance.GetVersion(PELTARO.HotUpdateSDKEnum.LeBianHotUpdateSDKInfo);

        // With no hot-update version, the parentheses are left out.
        if ( string.IsNullOrEmpty( hotUpdateVersion ) )
        {
            m_ui.GetWidget( "txtVersion" ).SetValue( string.Format( "{0} {1}", versionString, channelMark ) );
        }
        else
        {
            m_ui.GetWidget( "txtVersion" ).SetValue( string.Format( "{0}({2}) {1}", versionString, channelMark, hotUpdateVersion ) );
        }

        m_ui.GetWidget( "txtDeviceID" ).SetValue( m_pxProfile.PROFILE_VO.m_deviceID );
    }    

    /// <summary>
    /// Option values 0, 1 and 2 each map to a text key. Any other value leaves the previous text in
    /// place.
    /// </summary>
    protected void refreshAdOption()
    {        
        if(m_pxSetting.SETTINGS_VO.m_adSpeedupOption == 2)
        {
            m_ui.GetWidget("txtAdSetting").SetValue(Localization.Get("text_663"));
        }
        else if(m_pxSetting.SETTINGS_VO.m_adSpeedupOption == 0)
        {
            m_ui.GetWidget("txtAdSetting").SetValue(Localization.Get("text_662"));
        }
        else if(m_pxSetting.SETTINGS_VO.m_adSpeedupOption == 1)
        {
            m_ui.GetWidget("txtAdSetting").SetValue(Localization.Get("text_664"));
        }
    }

    /// <summary>
    /// Decrements with wrap-around: 0 becomes -1 and is set to 2. The value is written into
    /// SETTINGS_VO at once.
    /// </summary>
    protected void onLeftAdOption()
    {
        int tmpOption = m_pxSetting.SETTINGS_VO.m_adSpeedupOption;
        tmpOption--;
        if(tmpOption < 0)
        {
            tmpOption = 2;
        }
        m_pxSetting.SETTINGS_VO.m_adSpeedupOption = tmpOption;
        refreshAdOption();
    }

    /// <summary>
    /// Increments with wrap-around: 2 becomes 3 and is set to 0.
    /// </summary>
    protected void onRightAdOption()
    {
        int tmpOption = m_pxSetting.SETTINGS_VO.m_adSpeedupOption;
        tmpOption++;
        if(tmpOption > 2)
        {
            tmpOption = 0;
        }
        m_pxSetting.SETTINGS_VO.m_adSpeedupOption = tmpOption;
        refreshAdOption();
    }

    /// <summary>
    /// Snapshots the old flags, copies every switch into SETTINGS_VO, applies music and sound to
    /// the sound proxy, then sends a statistics event for each flag whose value actually changed.
    /// </summary>
    protected void onToggleChanged()
    {
        // 记录用户原本设置
        SettingsVO vo = m_pxSetting.SETTINGS_VO;
        //是否打开音乐
        bool oldMusicOn = vo.m_musicOn;
        //是否打开声音
        bool oldSoundOn = vo.m_soundOn;
        //是否打开小镇居民推送
        bool oldPushFirstRoomOn = vo.m_pushFirstRoomOn;
        //是否打开第二层工作所有居民推送
        bool oldPushAllRoomOn = vo.m_pushAllRoomOn;
        //是否打开市民巡逻完成的推送
        bool oldPushAutoDoneOn = vo.m_pushAutoDoneOn;
        //是否打开建筑建造完成推送
        bool oldPushBuildingDoneOn = vo.m_pushBuildingDoneOn;
        //是否打开彼得试装推送
        bool oldPushOldPeterAppearOn = vo.m_pushOldPeterAppearOn;
        //是否打开升级完成的推送
        bool oldPushUpgradeDoneOn = vo.m_pushUpgradeDoneOn;
        //是否显示医院突发事件开始
        bool oldPushUrgencyMissionStartOn = vo.m_pushUrgencyMissionStartOn;
        //是否显示医院突发着急结束
        bool oldPushUrgencyMissionExpireOn = vo.m_pushUrgencyMissionExpireOn;
        // 是否打开东瀛世界推送
        bool oldPushEastWorld = vo.m_pushEastWorld;
        //看广告跳过cd
        bool oldAdSpeedupOn = vo.m_adSpeedupOn;

        //是否打开音乐
        vo.m_musicOn = m_ui.GetWidget("switcherMusic").GetToggleValue();
        //是否打开音效
        vo.m_soundOn = m_ui.GetWidget("switcherSound").GetToggleValue();
        //是否打开小镇居民推送
        vo.m_pushFirstRoomOn = m_ui.GetWidget("switcherPushFirstRoom").GetToggleValue();
        //是否打开第二层工作所有居民推送
        vo.m_pushAllRoomOn = m_ui.GetWidget("switcherPushAllRoom").GetToggleValue();
        //是否打开市民巡逻完成的推送
        vo.m_pushAutoDoneOn = m_ui.GetWidget("switcherPushAutoDone").GetToggleValue();
        //是否打开建筑建造完成推送
        vo.m_pushBuildingDoneOn = m_ui.GetWidget("switcherPushBuildingDone").GetToggleValue();
        //是否打开彼得试装推送
        vo.m_pushOldPeterAppearOn = m_ui.GetWidget("switcherOldPeterAppear").GetToggleValue();
        //是否打开升级完成的推送
        vo.m_pushUpgradeDoneOn = m_ui.GetWidget("switcherPushUpgradeDone").GetToggleValue();
        //是否显示医院突发事件开始
        vo.m_pushUrgencyMissionStartOn = m_ui.GetWidget("switcherPushMissionStart").GetToggleValue();
        //是否显示医院突发着急结束
        vo.m_pushUrgencyMissionExpireOn = m_ui.GetWidget("switcherPushMissionEnd").GetToggleValue();
        // 是否打开东瀛世界推送
        vo.m_pushEastWorld = m_ui.GetWidget("switcherPushEastWorld").GetToggleValue();

        // Only music and sound take effect immediately; the push flags are only stored in the
        // value object.
        m_pxSound.SetBgmEnable(vo.m_musicOn);
        m_pxSound.SetSoundEnable(vo.m_soundOn);

        // Music and sound are also mirrored to PlayerPrefs as 1 or 0, and Save writes them to
        // storage.
        PlayerPrefs.SetInt("MusicSetting", vo.m_musicOn ? 1 : 0);
        PlayerPrefs.SetInt("SoundSetting", vo.m_soundOn ? 1 : 0);

        PlayerPrefs.Save();

        // 发统计指标
        if ( oldMusicOn != vo.m_musicOn )
        {
            // One "17-01" event per changed flag. Music and sound use their own event names; push
            // flags use "PushChange" with a suffix plus the bool text.
            EventsInfo data = new EventsInfo("MusicSetting", vo.m_musicOn.ToString());
            SendNotification("17-01", data);
        }
        if ( oldSoundOn != vo.m_soundOn )
        {
            EventsInfo data = new EventsInfo("SoundSetting", vo.m_soundOn.ToString());
            SendNotification("17-01", data);
        }
        if ( oldPushFirstRoomOn != vo.m_pushFirstRoomOn )
        {
            EventsInfo data = new EventsInfo("PushChange", "FirstRoomSleep_" + vo.m_pushFirstRoomOn.ToString());
            SendNotification("17-01", data);
        }
        if ( oldPushAllRoomOn != vo.m_pushAllRoomOn )
        {
            EventsInfo data = new EventsInfo("PushChange", "AllRoomSleep_" + vo.m_pushAllRoomOn.ToString());
            SendNotification("17-01", data);
        }
        if ( oldPushAutoDoneOn != vo.m_pushAutoDoneOn )
        {
            EventsInfo data = new EventsInfo("PushChange", "PatrolOver_" + vo.m_pushAutoDoneOn.ToString());
            SendNotification("17-01", data);
        }
        if ( oldPushBuildingDoneOn != vo.m_pushBuildingDoneOn )
        {
            EventsInfo data = new EventsInfo("PushChange", "BuildingDone_" + vo.m_pushBuildingDoneOn.ToString());
            SendNotification("17-01", data);
        }
        if ( oldPushOldPeterAppearOn != vo.m_pushOldPeterAppearOn )
        {
            EventsInfo data = new EventsInfo("PushChange", "BeggerAppear_" + vo.m_pushOldPeterAppearOn.ToString());
            SendNotification("17-01", data);
        }
        if ( oldPushUpgradeDoneOn != vo.m_pushUpgradeDoneOn )
        {
            EventsInfo data = new EventsInfo("PushChange", "UpgradeDone_" + vo.m_pushUpgradeDoneOn.ToString());
            SendNotification("17-01", data);
        }
        if ( oldPushUrgencyMissionStartOn != vo.m_pushUrgencyMissionStartOn )
        {
            EventsInfo data = new EventsInfo("PushChange", "UrgencyMissionStart_" + vo.m_pushUrgencyMissionStartOn.ToString());
            SendNotification("17-01", data);
        }
        if ( oldPushUrgencyMissionExpireOn != vo.m_pushUrgencyMissionExpireOn )
        {
            EventsInfo data = new EventsInfo("PushChange", "UrgencyMissionExpire_" + vo.m_pushUrgencyMissionExpireOn.ToString());
            SendNotification("17-01", data);
        }
        if ( oldPushEastWorld != vo.m_pushEastWorld )
        {
            EventsInfo data = new EventsInfo( "PushChange", "EastWorld"+vo.m_pushEastWorld.ToString());
            SendNotification( "17-01", data );
        }
    }

    /// <summary>
    /// Hides this screen before sending "11-48", so it can later be resumed by one of the resume
    /// notifications.
    /// </summary>
    protected void onTranserSave()
    {
        hideUI();
        SendNotification("11-48");
    }

    protected void onShowWechat()
    {
        SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_539")));
    }

    /// <summary>
    /// Saves first, then clears the cutscene flag, and only then sends "01-16".
    /// </summary>
    protected void onShowCutscene()
    {
        m_pxSave.Save();
        GameUtils.SetCutsceneFlag(false);
        
        SendNotification("01-16");
    }

    /// <summary>
    /// Only the language buttons and the credits area are refreshed, because those are the parts
    /// here that depend on the language.
    /// </summary>
    protected void onChangeLanguage(string language)
    {
        m_pxSetting.ChangeLanguage( language );
        refreshLanguageBtns();
        refreshCreditsUI();
    }

    /// <summary>
    /// Enables all eleven buttons, then disables the one whose code equals CUR_LANGUAGE. An unknown
    /// code leaves every button enabled.
    /// </summary>
    protected void refreshLanguageBtns()
    {
        m_ui.GetWidget("btnLangSystem").SetButtonEnable(true);
        m_ui.GetWidget("btnLangPRC").SetButtonEnable(true);
        m_ui.GetWidget("btnLangROC").SetButtonEnable(true);
        m_ui.GetWidget("btnLangFR").SetButtonEnable(true);
        m_ui.GetWidget("btnLangENG").SetButtonEnable(true);
        m_ui.GetWidget("btnLangJP").SetButtonEnable(true);
        m_ui.GetWidget("btnLangKR").SetButtonEnable(true);
        m_ui.GetWidget("btnLangDE").SetButtonEnable(true);
        m_ui.GetWidget("btnLangES").SetButtonEnable(true);
        m_ui.GetWidget("btnLangRU").SetButtonEnable(true);
        m_ui.GetWidget("btnLangPTBR").SetButtonEnable(true);

        switch (m_pxSetting.CUR_LANGUAGE)
        {
            case "LANG_SYS": m_ui.GetWidget("btnLangSystem").SetButtonEnable(false); break;
            case "PRC": m_ui.GetWidget("btnLangPRC").SetButtonEnable(false); break;
            case "ROC": m_ui.GetWidget("btnLangROC").SetButtonEnable(false); break;
            case "FR": m_ui.GetWidget("btnLangFR").SetButtonEnable(false); break;
            case "English": m_ui.GetWidget("btnLangENG").SetButtonEnable(false); break;
            case "JP": m_ui.GetWidget("btnLangJP").SetButtonEnable(false); break;
            case "KR": m_ui.GetWidget("btnLangKR").SetButtonEnable(false); break;
            case "DE": m_ui.GetWidget("btnLangDE").SetButtonEnable(false); break;
            case "ES": m_ui.GetWidget("btnLangES").SetButtonEnable(false); break;
            case "RU": m_ui.GetWidget("btnLangRU").SetButtonEnable(false); break;
            case "PTBR": m_ui.GetWidget("btnLangPTBR").SetButtonEnable(false); break;
            default: break;
        }
    }

    //详细信息的文本等刷新
    protected void refreshMainInfo()
    {
        // Resets the tap counter to 3..14 each time the tab opens, as the int upper bound 15 is
        // excluded.
        m_doctorTapsLeft = UnityEngine.Random.Range(3, 15);

        m_ui.GetWidget<Animator>("doctorHead").Play("TwistHead1");

        long allSickFinish = 0;
        // Sums finished patients across all sickroom entries into a long.
        foreach (SickroomStatusVO statusVO in m_pxSickroom.SICKROOM_STATUS_LIST)
        {
            allSickFinish += statusVO.m_sickmanFinish;
        }

        int hours, minutes;
        // The stored game time in seconds is split into whole hours and minutes; seconds are
        // dropped from the shown string.
        GameUtils.SecondToTimeFormat((float)m_pxProfile.PROFILE_VO.m_gameTime, out hours, out minutes);
        string gametime = GameUtils.GetTimeString(0, minutes, hours, 0);

        m_ui.GetWidget("txtSatisfaction").SetValue(ChineseNumberConvert.ToNumber(m_pxSickroom.ALL_SATISFACTION));
        m_ui.GetWidget("txtSickroomCnt").SetValue(m_pxSickroom.UNLOCKED_SICKROOMS.Count.ToString());
        // The collect ratio becomes a rounded percent, for example 0.456 * 100 = 45.6, shown as
        // "46%".
        m_ui.GetWidget("txtSickPercent").SetValue(Mathf.RoundToInt(m_pxSickroom.GetCollectPercent() * 100).ToString() + "%");
        m_ui.GetWidget("txtFinishPatientCnt").SetValue(ChineseNumberConvert.Convert(allSickFinish) + Localization.Get("text_87"));
        m_ui.GetWidget("txtAllIncome").SetValue(ChineseNumberConvert.ToNumber((long)m_pxProfile.PROFILE_VO.m_allIncome) + Localization.Get("text_88"));
        m_ui.GetWidget("txtClickMoodNum").SetValue(ChineseNumberConvert.ToNumber(m_pxProfile.PROFILE_VO.m_clickMoodPatient));
        m_ui.GetWidget("txtGameTime").SetValue(gametime);
    }

    protected void onMoreGame()
    {
        Debug.Log("[SettingsMediator]: onMoreGame");
    }

    protected void onAboutInfo()
    {
        hideUI();
        SendNotification("11-90");
    }

    /// <summary>
    /// Reads the code typed in txtRedeemCode.
    /// </summary>
    protected void onRedeem()
    {
        Debug.Log("[SettingsMediator]: onRedeem");

        string fetchedCode = m_ui.GetWidget<UIInput>("txtRedeemCode").value;

        // Sends "18-07" only when there was input since the last refresh and the code is not
        // empty. The code travels as the notification Type.
        if(m_inputed && !string.IsNullOrEmpty(fetchedCode))        
            SendNotification( "18-07", "true", fetchedCode );
    }
}
