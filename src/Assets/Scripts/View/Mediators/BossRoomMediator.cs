/*
 * Drives the boss room screen through PureMVC notifications. On MSG_ON_BOSS_ROOM it shows the
 * view, binds the buttons of the avatar creation and avatar info panels, fills the secretary
 * affair list and picks the avatar tab from the profile. Multi-step flows (avatar QR generation,
 * friend scanning, renaming, clothes) hide or freeze the view, send a request, and finish in
 * HandleNotification when the matching reply arrives. Four boolean flags record which flow is
 * waiting, so shared replies such as MSG_RECEIVE_NETWORK_TIME and MSG_OFF_MESSAGE_BOX reach the
 * right flow. Purchases, resets and renames go out as notifications, and the screen redraws on the
 * *_DONE replies.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class BossRoomMediator : BaseMediator
{
    #region Constants
    /// <summary>
    /// Tab names looked up in the view; they must match tab names in the UI, and onTabChanged
    /// compares TAB_OFFICE against the tab name it receives.
    /// </summary>
    public const string TAB_OFFICE = "TabOffice";
    public const string TAB_TOTAL_INFO = "TotalInfoPanel";
    public const string TAB_SECRETARIAT = "TabSecretariat";
    #endregion

    #region Member

    /// <summary>
    /// Set by onScan once its eligibility checks pass, and cleared when MSG_RECEIVE_NETWORK_TIME
    /// arrives, which then either opens the scanner or shows a no-network message.
    /// </summary>
    protected bool m_inPreScan;
    /// <summary>
    /// True while the QR scanner is open or a scanned code is being recognised. While it is set,
    /// closing a message box does not resume the view, so MSG_OFF_QR_SCAN or MSG_RECOGNIZE_QR_DONE
    /// decide when to resume.
    /// </summary>
    protected bool m_inScan;
    /// <summary>
    /// Set once a rename is confirmed and the mobile input opens; MSG_OFF_MOBILE_INPUT_UI then
    /// calls onRenameDone, which clears it. Without it, closing the name input of the creation
    /// panel would also send a rename.
    /// </summary>
    protected bool m_inRename;
    /// <summary>
    /// Set by onGenerateAvatarQRCode and consumed by the next MSG_RECEIVE_NETWORK_TIME, which
    /// either shows the avatar QR or a no-network message.
    /// </summary>
    protected bool m_inGenAvatarQr;
    /// <summary>
    /// Last time received with MSG_RECEIVE_NETWORK_TIME; processQrCode passes it on with story node
    /// and doctor QR recognition.
    /// </summary>
    protected DateTime m_netTime;

    #endregion

    public BossRoomMediator(GameObject viewComponent) :
        base(Constants.BOSSROOM_UI, viewComponent)
    {
        m_viewObject = viewComponent;
    }

    #region Override PureMvc

    //注册所有广播消息
    public override IList<string> ListNotificationInterests()
    {
        // Every name here reaches HandleNotification; removing a name from this list silently
        // disables its case below.
        return new List<string>
        {
            MsgEnums.MSG_ON_BOSS_ROOM,
			MsgEnums.MSG_OFF_QR_SCAN,
            MsgEnums.MSG_OFF_MESSAGE_BOX,
            MsgEnums.MSG_RECOGNIZE_QR_DONE,
            MsgEnums.MSG_CREATE_PLAYER_AVATAR,
            MsgEnums.MSG_RESET_DOCTOR_DONE,
            MsgEnums.MSG_RENAME_AVATAR_DOCTOR_DONE,
            MsgEnums.MSG_OFF_MOBILE_INPUT_UI,
            MsgEnums.MSG_START_TUTORIAL,
            MsgEnums.MSG_RECEIVE_NETWORK_TIME,
            MsgEnums.MSG_TURN_BACK,
            MsgEnums.MSG_OFF_CLOTHES_UI
        };
    }

    /*
     * 如果你有注册广播消息， 你会在这里接收到相应消息 
	 * 1.notification 是准备好的Notification对象, 可以锁定你收到的这个消息
	 * 2.notification.Name 是你广播的消息代码
	 * 3.notification.Body 是你广播消息时携带的OBJECT对象  (可为空)
	 * */
    public override void HandleNotification(INotification notification)
    {
        // Most cases check m_isShow first, so replies are ignored while the boss room is not open;
        // the scan replies also require m_isHide because the scan flows call hideUI before they
        // start.
        switch (notification.Name)
        {
            case MsgEnums.MSG_ON_BOSS_ROOM:
                SendNotification(MsgEnums.MSG_NOTIFICATION_KTPLAY, BaichuanDefine.BOSSROOM_TAG);
                showUI(true, true);
                m_ui.m_switchCallback = onTabChanged;
                // windowTab is the same TotalInfoPanel that is looked up again below; at the end
                // it chooses between the CreateAvatar and AvatarInfo tabs.
                TabPanel windowTab = m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO);

                //绑定按钮事件
                m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("CreateAvatar")
                    .GetWidget("btnCreateAvatar").SetButtonCallback(new EventDelegate.Callback(onCreateAvatar));

                UIInput nameInputer = m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("CreateAvatar")
                    .GetWidget<UIInput>("txtAvatarName");
                nameInputer.defaultText = Localization.Get(StringTableDefine.StringTable1Doctor);

                // The click list is cleared before adding, so opening the room again does not
                // stack duplicate handlers that would open the input more than once.
                m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("CreateAvatar")
                    .GetWidget<UIEventTrigger>("InputClick1").onClick.Clear();
                m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("CreateAvatar")
                    .GetWidget<UIEventTrigger>("InputClick1").onClick.Add(
                        new EventDelegate(
                                new EventDelegate.Callback(delegate()
                                {
                                    // The view is frozen while the input is open, and
                                    // MSG_OFF_MOBILE_INPUT_UI unfreezes it; m_inRename is false
                                    // here, so no rename is sent. This call passes "false" as the
                                    // type, while the rename input passes none.
                                    freezeUI();
                                    SendNotification(MsgEnums.MSG_ON_MOBILE_INPUT_UI, nameInputer, "false");
                                })));

                m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("AvatarInfo")
                    .GetWidget("btnQRScan").SetButtonCallback(new EventDelegate.Callback(onScan));
                m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("AvatarInfo")
                    .GetWidget("btnQRCode").SetButtonCallback(new EventDelegate.Callback(onGenerateAvatarQRCode));
                m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("AvatarInfo")
                    .GetWidget("btnResetAvatar").SetButtonCallback(new EventDelegate.Callback(onResetAvatar));
                m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("AvatarInfo")
                    .GetWidget("btnRenameAvatar").SetButtonCallback(new EventDelegate.Callback(onRenameAvatar));
                m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("AvatarInfo")
                    .GetWidget("btnChangeClose").SetButtonCallback(new EventDelegate.Callback(onChangeCloth));
                // Avatar info and the affair list are filled before the tabs are shown.
                refreshAvatarInfo();
                loadSecretaryAffairs();
                m_ui.ShowTab(TAB_SECRETARIAT);
                // A player without an avatar lands on the creation tab; otherwise the avatar
                // details are shown.
                if (!m_pxProfile.HasCreatedAvatar())
                {
                    windowTab.ShowTab("CreateAvatar");
                }
                else
                {
                    windowTab.ShowTab("AvatarInfo");
                }
                // The hint icon shows only while the profile has no avatar id;
                // MSG_CREATE_PLAYER_AVATAR updates it again.
                m_ui.GetWidget("iconHintCreateAvatar").SetEnable(string.IsNullOrEmpty(m_pxProfile.PROFILE_VO.m_avatarDoctor));

                // The extra handler that restores the info panel is added only while the office
                // button has exactly one click handler, so repeated MSG_ON_BOSS_ROOM calls do not
                // add it again.
                if (m_ui.transform.Find("Bg/ui/btnOffice").GetComponent<UIButton>().onClick.Count == 1)
                {
                    m_ui.transform.Find("Bg/ui/btnOffice").GetComponent<UIButton>().onClick.Add(
                        new EventDelegate(
                                new EventDelegate.Callback(delegate()
                                {
                                    onCloseChangeCloth();
                                })));
                }
                break;

            case MsgEnums.MSG_OFF_QR_SCAN:
                // An empty LAST_QR_TEXT ends the scan and resumes the view. Otherwise
                // processQrCode handles the code, and the view stays hidden until a recognition
                // reply or a message box callback ends the flow.
                if (m_isShow && m_isHide)
                {
                    if (!string.IsNullOrEmpty(m_pxBridge.LAST_QR_TEXT))
                    {
                        processQrCode(m_pxBridge.LAST_QR_TEXT);
                    }
                    else
                    {
                        m_inScan = false;
                        resumeUI();
                    }
                }
                break;

            case MsgEnums.MSG_RECOGNIZE_QR_DONE:
                if (m_isShow && m_isHide)
                {
                    // Type "true" ends the scan and resumes the view. Any other type reopens the
                    // scanner with m_inScan kept true, so a failed recognition leads straight into
                    // another scan.
                    if (notification.Type == "true")
                    {
                        m_inScan = false;
                        resumeUI();
                    }
                    else
                    {
                        m_inScan = true;
                        SendNotification(MsgEnums.MSG_ON_QR_SCAN);
                    }
                }
                break;

            case MsgEnums.MSG_OFF_MESSAGE_BOX:
                // Resumes only when no scan or QR flow owns the hidden state and no other message
                // box is queued. For example, closing the no-network box after a failed pre-scan
                // resumes, because m_inPreScan was already cleared.
                if (m_isHide && !m_inScan && !m_inPreScan && !m_inGenAvatarQr)
                {
                    MessageBoxMediator msgBox =
                        Facade.RetrieveMediator(Constants.MESSAGEBOX_UI) as MessageBoxMediator;
                    // Relies on the MESSAGEBOX_UI mediator being registered; its pending count
                    // keeps the view hidden while further boxes are queued.
                    if (msgBox.PENDING_MSGBOX_COUNT == 0)
                    {
                        resumeUI();
                    }
                }
                break;

            // Both replies change the avatar's data or ticket counts, so the info panel is
            // redrawn.
            case MsgEnums.MSG_RESET_DOCTOR_DONE:
            case MsgEnums.MSG_RENAME_AVATAR_DOCTOR_DONE:
                if (m_isShow)
                {
                    refreshAvatarInfo();
                }
                break;

            case MsgEnums.MSG_CREATE_PLAYER_AVATAR:
                if (m_isShow)
                {
                    m_ui.GetWidget("iconHintCreateAvatar").SetEnable(string.IsNullOrEmpty(m_pxProfile.PROFILE_VO.m_avatarDoctor));
                }
                break;

            case MsgEnums.MSG_OFF_MOBILE_INPUT_UI:
                // Unfreezing happens for both the creation input and the rename input; only the
                // rename input goes on to send the new name.
                unfreezeUI();
                if (m_inRename)
                {
                    onRenameDone();
                }
                break;

            case MsgEnums.MSG_RECEIVE_NETWORK_TIME:
                if (m_isShow)
                {
                    SendNotification("11-45");
                    // Body must be a DateTime for the cast below, and it is stored even when Type
                    // reports failure.
                    bool fetchedTimeSuccess = (notification.Type == "true");
                    m_netTime = (DateTime)notification.Body;

                    // The QR-generation and pre-scan checks are separate ifs, so one time reply
                    // finishes whichever flows are pending.
                    if (m_inGenAvatarQr)
                    {
                        m_inGenAvatarQr = false;
                        //有网，返回之后去医生档案
                        if (fetchedTimeSuccess)
                        {
                            // With network time, the view is resumed, the room is left with
                            // MSG_OFF_BOSS_ROOM, and then MSG_SHOW_AVATAR_QR carries the time on.
                            resumeUI();
                            returnUI(MsgEnums.MSG_OFF_BOSS_ROOM, true);
                            SendNotification(MsgEnums.MSG_SHOW_AVATAR_QR, m_netTime);
                        }
                        else
                        {
                            // Without network time the view stays hidden under a message box.
                            // m_inGenAvatarQr is already false, so closing that box resumes the
                            // view through MSG_OFF_MESSAGE_BOX.
                            hideUI();
                            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                                Localization.Get(StringTableDefine.StringTable1NoNetForQRCode)));
                        }
                    }

                    if (m_inPreScan)
                    {
                        m_inPreScan = false;
                        if (fetchedTimeSuccess)
                        {
                            // m_inScan is set before the scanner opens, so message boxes closed
                            // during the scan leave resuming to the scan cases.
                            m_inScan = true;
                            hideUI();
                            SendNotification(MsgEnums.MSG_ON_QR_SCAN);
                        }
                        else
                        {
                            hideUI();
                            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                                Localization.Get(StringTableDefine.StringTable1NoNet4ScanFriend)));
                        }
                    }
                }
                break;
            case MsgEnums.MSG_START_TUTORIAL:
                if (m_isShow)
                {
                    // A tutorial start always leaves the boss room; a hidden view is resumed
                    // first.
                    if (!m_isHide)
                    {
                        returnUI(MsgEnums.MSG_OFF_BOSS_ROOM, true);
                    }
                    else
                    {
                        resumeUI();
                        returnUI(MsgEnums.MSG_OFF_BOSS_ROOM, true);
                    }
                }
                break;

            case MsgEnums.MSG_TURN_BACK:
                // Back is ignored while the view is hidden or frozen, for example while the mobile
                // input is open. MSG_CHECK_MISSION with type "sp" follows unless a tutorial is
                // running.
                if (m_isShow && !m_isHide && !m_freeze)
                {
                    returnUI(MsgEnums.MSG_OFF_BOSS_ROOM, true);
                    if (!m_pxBridge.IN_TUTORIAL)
                    {
                        SendNotification(MsgEnums.MSG_CHECK_MISSION, null, "sp");
                    }
                }
                break;

            case MsgEnums.MSG_OFF_CLOTHES_UI:
                if (m_isShow)
                {
                    // Pairs with the hideUI call in onChangeCloth.
                    resumeUI();
                }
                break;

            default:
                break;
        }
    }

    #region Lifecycle

    public override void OnRegister()
    {
        //UI初始化
        initUI(false, true);
        initProxy(new string[]
        {
            ProxyName.PROFILE_PROXY,
            ProxyName.SECRETARY_PROXY,
			ProxyName.HOSPITAL_PROXY,
			ProxyName.MAP_REGION_PROXY,
            ProxyName.SICKROOM_PROXY,
            ProxyName.SICK_PROXY,
            ProxyName.DOCTOR_PROXY,
            ProxyName.SAVE_DATA_PROXY,
            ProxyName.TIMELINE_PROXY,
            ProxyName.REMOTE_CONFIG_PROXY,
            NameProxy.NAME
        });

        //变量初始化
        m_inPreScan = false;
        // The flags are reset so that a fresh registration starts with no scan, rename or QR
        // request pending.
        m_inScan = false;
        m_inRename = false;
        m_inGenAvatarQr = false;
    }

    #endregion
    #endregion

    #region Private Methods

    /// <summary>
    /// 当页面切换
    /// </summary>
    /// <param name="index">Index.</param>
    /// <param name="tabName">Tab name.</param>
    protected void onTabChanged(int index, string tabName)
    {
        // Only the office tab triggers the tutorial step; the other tabs do nothing here.
        if (tabName == TAB_OFFICE)
        {
            SendNotification(MsgEnums.MSG_TRIGGER_TUTORIAL_CLK_AVATAR_TAB);
        }
    }

    /// <summary>
    /// 加载秘书事务信息
    /// </summary>
    protected void loadSecretaryAffairs()
    {
        // Affair i is bound to widgets named with suffix i (txtRestTicket0, txtLabel0, txtPrice0,
        // AffairItem0 for the first). The panel therefore needs at least as many item widgets as
        // SECRETARY_AFFAIR_LIST has entries.
        BaseContainer container = m_ui.GetPanel(TAB_SECRETARIAT);

        List<SecretaryVO> affairList = m_pxSecretary.SECRETARY_AFFAIR_LIST;
        for (int i = 0; i < affairList.Count; i++)
        {
            SecretaryVO sv = affairList[i];

            // A negative m_ticketIndex, or one matching none of the four ticket types, leaves the
            // count at 0, so the affair is paid at its price.
            int ticketCount = 0;
            if (sv.m_ticketIndex >= 0)
            {
                switch (sv.m_ticketIndex)
                {
                    case ProfileVO.TYPE_SHORT_SLEEP:
                        ticketCount = m_pxProfile.PROFILE_VO.m_shortSleepTicket;
                        break;

                    case ProfileVO.TYPE_LONG_SLEEP:
                        ticketCount = m_pxProfile.PROFILE_VO.m_longSleepTicket;
                        break;

                    case ProfileVO.TYPE_SHORT_HARVEST:
                        ticketCount = m_pxProfile.PROFILE_VO.m_shortHarvestTicket;
                        break;

                    case ProfileVO.TYPE_LONG_HARVEST:
                        ticketCount = m_pxProfile.PROFILE_VO.m_longHarvestTicket;
                        break;
                }
            }

            // With tickets, the remaining count replaces the price label. For example, 3 short
            // sleep tickets show "3" and hide the price; with 0 tickets the price value is shown.
            if (ticketCount > 0)
            {
                container.GetWidget("txtRestTicket" + i).SetEnable(true);
                container.GetWidget("txtLabel" + i).SetEnable(false);
                container.GetWidget("txtRestTicket" + i).SetValue(ticketCount.ToString());
            }
            else
            {
                container.GetWidget("txtRestTicket" + i).SetEnable(false);
                container.GetWidget("txtLabel" + i).SetEnable(true);
                container.GetWidget("txtLabel" + i).SetValue(sv.m_price._value.ToString());
            }

            // The txtPrice widget shows the localized description of the affair, not its price.
            container.GetWidget("txtPrice" + i).SetValue(Localization.Get(sv.m_desc.GetOriginalString()));

            // sv and ticketCount are declared inside the loop, so each button's closure keeps its
            // own affair and the ticket count read when the list was built, not when the button is
            // tapped.
            container.GetWidget("AffairItem" + i).SetButtonCallback(new EventDelegate.Callback(delegate()
            {
                //午睡时间判断
                if (sv.m_affair == PrizeVO.TYPE_LUNCH && !m_pxProfile.CanSleep())
                {
                    // The nap check runs before the ticket check, so even a ticket cannot be spent
                    // on a nap while CanSleep returns false.
                    SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                            Localization.Get(StringTableDefine.StringTable1NapNotAvailable)));
                    return;
                }

                // A ticket skips every cost check and closes the room at once.
                if (ticketCount > 0)
                {
                    SendNotification(MsgEnums.MSG_DO_SECRETARY_AFFAIR, sv);
                    returnUI(MsgEnums.MSG_OFF_BOSS_ROOM, true);
                    return;
                }

                // Gem prices at or above COST_TOOLTIP_SECRETARY ask for confirmation first, and
                // the money check runs only after the player confirms. If the threshold were 10, a
                // 10-gem affair would ask first and a 9-gem one would go straight to the check.
                if (sv.m_price._unit == PrizeVO.TYPE_GEM && sv.m_price._value >= SecretaryVO.COST_TOOLTIP_SECRETARY)
                {
                    SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                        string.Format(Localization.Get(StringTableDefine.StringTable1SecretaryPriceTooltip), sv.m_price.ToString()),
                        () =>
                        {
                            // A true result stops the purchase; otherwise the affair is sent and
                            // the room is closed.
                            if (GameUtils.CheckIfMoneyInsufficient(
                                m_pxProfile, sv.m_price, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1Prompt),
                                    Localization.Get(StringTableDefine.StringTable1BuyItem5))))
                            {
                                return;
                            }
                            SendNotification(MsgEnums.MSG_DO_SECRETARY_AFFAIR, sv);
                            returnUI(MsgEnums.MSG_OFF_BOSS_ROOM, true);
                        },
                        () =>
                        {
                            return;
                        }).SetButtonsText(Localization.Get(StringTableDefine.StringTable1CommonBtn2),
                            Localization.Get(StringTableDefine.StringTable1CommonBtn1)));
                }
                else
                {
                    if (GameUtils.CheckIfMoneyInsufficient(m_pxProfile, sv.m_price, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1Prompt),
                        Localization.Get(StringTableDefine.StringTable1BuyItem5))))
                    {
                        return;
                    }
                    else
                    {
                        SendNotification(MsgEnums.MSG_DO_SECRETARY_AFFAIR, sv);
                        returnUI(MsgEnums.MSG_OFF_BOSS_ROOM, true);
                    }
                }
            }));
        }
    }

    /// <summary>
    /// 创建自己的医生形象
    /// </summary>
    protected void onCreateAvatar()
    {
        // The name is read from the input's value; empty or blank names are ignored without any
        // message.
        string docName = m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("CreateAvatar").GetWidget<UIInput>("txtAvatarName").value;
        if (string.IsNullOrEmpty(docName) || GameUtils.IsBlankString(docName))
        {
            return;
        }

        // The name travels as the notification type. This mediator also listens for
        // MSG_CREATE_PLAYER_AVATAR and updates the hint icon when it arrives.
        SendNotification(MsgEnums.MSG_CREATE_PLAYER_AVATAR, null, docName);
        // The panel is switched to AvatarInfo and then refreshed; refreshAvatarInfo returns early
        // if the profile still has no avatar id at that point.
        m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).ShowTab("AvatarInfo");
        refreshAvatarInfo();
        m_pxDoctor.SyncSelfAvatarDoctor(true);
    }

    protected void refreshAvatarInfo()
    {
        // Without an avatar id there is nothing to draw, so the panel keeps its previous contents.
        if (string.IsNullOrEmpty(m_pxProfile.PROFILE_VO.m_avatarDoctor))
        {
            return;
        }
        // The profile stores only the doctor id; the full DoctorVO comes from the doctor proxy.
        DoctorVO avatar = m_pxDoctor.GetDoctorById(m_pxProfile.PROFILE_VO.m_avatarDoctor);
        m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("AvatarInfo").GetWidget("DoctorAvatar").SetValue(avatar);

        BaseContainer avatarInfo = m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("AvatarInfo");

        // 添加属性，不包括文本描述
        UICommonMethod.SetHandbookDoctorInfos(avatarInfo, avatar);

        avatarInfo.GetWidget<SkilledField>("SkilledField").SetHandBookDoctorSkill2(avatar);
        avatarInfo.GetWidget<PropertyField>("PropertyField").SetDoctorProperty(avatar);

        // The free icons show only while tickets remain. The ticket number labels are written only
        // when the count is positive.
        avatarInfo.GetWidget("iconFreeReset").SetEnable(m_pxProfile.PROFILE_VO.m_resetDoctorTiekct > 0);
        avatarInfo.GetWidget("iconFreeRename").SetEnable(m_pxProfile.PROFILE_VO.m_renameDoctorTicket > 0);

        if (m_pxProfile.PROFILE_VO.m_resetDoctorTiekct > 0)
        {
            avatarInfo.GetWidget("txtResetTicketNumber").SetValue(m_pxProfile.PROFILE_VO.m_resetDoctorTiekct.ToString());
        }

        if (m_pxProfile.PROFILE_VO.m_renameDoctorTicket > 0)
        {
            avatarInfo.GetWidget("txtRenameTicketNumber").SetValue(m_pxProfile.PROFILE_VO.m_renameDoctorTicket.ToString());
        }
    }

    protected void onGenerateAvatarQRCode()
    {
        // The flag is set before the two requests, so the later MSG_RECEIVE_NETWORK_TIME continues
        // with the avatar QR.
        m_inGenAvatarQr = true;
        hideUI();
        SendNotification("11-44");
        SendNotification("01-22");
    }

    /// <summary>
    /// 点击'扫描医生档案'按钮
    /// </summary>
    protected void onScan()
    {
        // Results 1, 2 and 3 each show their own message and stop; any other value continues to
        // the scan.
        int result = m_pxDoctor.CheckIfCanScanFriendsDoctor();
        if (result == 1)
        {
            hideUI();
            // The number shown is the unlocked sickroom count divided by 4, rounded up. For
            // example, 5 rooms give 1.25 and show 2, 8 rooms show 2, and 0 rooms show 0.
            int number = Mathf.CeilToInt(m_pxSickroom.UNLOCKED_SICKROOMS.Count / 4f);
            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                string.Format(Localization.Get(StringTableDefine.StringTable1Radar2), number)));
            return;
        }
        else if (result == 2)
        {
            hideUI();
            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                Localization.Get(StringTableDefine.StringTable1DailyFriendDoctorLimit)));
            return;
        }
        else if (result == 3)
        {
            hideUI();
            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                Localization.Get(StringTableDefine.StringTable1SelfDocScanLmit)));
            return;
        }
        // Sends the same requests as onGenerateAvatarQRCode, but m_inPreScan routes the reply to
        // opening the scanner instead.
        m_inPreScan = true;
        hideUI();
        SendNotification("11-44");
        SendNotification("01-22");
    }

    /// <summary>
    /// 点击'免费重置'按钮
    /// </summary>
    protected void onResetAvatar()
    {
        hideUI();
        RemoteConfigProxy pxRC = Facade.RetrieveProxy(ProxyName.REMOTE_CONFIG_PROXY) as RemoteConfigProxy;
        // The cost comes from remote config, with RC_DOCTOR_RESET_COST_DEFAULT passed as the
        // default, and is always in gems.
        Price cost = new Price(pxRC.GetNumParam1(RCHandler.RC_NAME_DOCTOR_RESET_COST, RCHandler.RC_DOCTOR_RESET_COST_DEFAULT), PrizeVO.TYPE_GEM);

        string content = "";
        // A free ticket changes only the confirmation text. Confirming sends MSG_RESET_AVATAR with
        // no gem check here, and MSG_RESET_DOCTOR_DONE later redraws the panel.
        if (m_pxProfile.PROFILE_VO.m_resetDoctorTiekct > 0)
        {
            content = string.Format(Localization.Get(StringTableDefine.StringTable1DocResetConfirmTicket), m_pxProfile.PROFILE_VO.m_resetDoctorTiekct);
        }
        else
        {
            content = string.Format(Localization.Get(StringTableDefine.StringTable1DocResetConfirmCost), cost.ToString());
        }

        SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips), content, () =>
        {
            SendNotification(MsgEnums.MSG_RESET_AVATAR);
        },
        () =>
        {
            return;
        }));
    }

    /// <summary>
    /// 点击 '改名'按钮
    /// </summary>
    protected void onRenameAvatar()
    {
        hideUI();
        RemoteConfigProxy pxRC = Facade.RetrieveProxy(ProxyName.REMOTE_CONFIG_PROXY) as RemoteConfigProxy;
        Price cost = new Price(pxRC.GetNumParam1(RCHandler.RC_NAME_DOCTOR_RENAME_COST, RCHandler.RC_DOCTOR_RENAME_COST_DEFAULT), PrizeVO.TYPE_GEM);

        string content = "";
        if (m_pxProfile.PROFILE_VO.m_renameDoctorTicket > 0)
        {
            content = string.Format(Localization.Get(StringTableDefine.StringTable1DocRenameConfirmTicket), m_pxProfile.PROFILE_VO.m_renameDoctorTicket);
        }
        else
        {
            content = string.Format(Localization.Get(StringTableDefine.StringTable1DocRenameConfirmCost), cost.ToString());
        }

        SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips), content, () =>
        {
            // Gems are checked only when there is no ticket. With 0 tickets, 30 gems and a cost of
            // 50, the insufficient message shows and no input opens; with any ticket the input
            // opens regardless of gems.
            if (m_pxProfile.PROFILE_VO.m_renameDoctorTicket <= 0 && m_pxProfile.PROFILE_VO.getGemNum() < cost._value)
            {
                SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1Prompt),
                            string.Format(Localization.Get(StringTableDefine.StringTable1Insufficient), cost.ToString())
                            ));
                return;
            }
            // The freeze and m_inRename are set before the input opens, so its close notification
            // unfreezes the view and reaches onRenameDone.
            freezeUI();
            m_inRename = true;

            UIInput nameInput = m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO)
                .GetPanel("AvatarInfo").GetWidget<UIInput>("txtRenameInput");

            SendNotification(MsgEnums.MSG_ON_MOBILE_INPUT_UI, nameInput);
        },
        () =>
        {
            return;
        }));
    }

    protected void onRenameDone()
    {
        m_inRename = false;
        UIInput widget = m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("AvatarInfo")
                .GetWidget<UIInput>("txtRenameInput");
        // The new name is taken from the input's label text, passed through the name proxy's
        // FilterString, and sent as the notification type. The result comes back as
        // MSG_RENAME_AVATAR_DOCTOR_DONE.
        string newName = widget.label.text;
        newName = m_pxName.FilterString(newName);
        SendNotification(MsgEnums.MSG_RENAME_AVATAR_DOCTOR, null, newName);
    }

    /// <summary>
    /// 点击'换衣服'按钮
    /// </summary>
    protected void onChangeCloth()
    {
        // Sends the avatar id to the clothes UI; MSG_OFF_CLOTHES_UI later resumes this view.
        SendNotification(MsgEnums.MSG_ON_CLOTHES_UI, m_pxProfile.PROFILE_VO.m_avatarDoctor);
        hideUI();
    }

    //换衣显示按钮
    protected void onCloseChangeCloth()
    {
        // Bound as the office button's extra click handler in MSG_ON_BOSS_ROOM; it reactivates the
        // info panel and the NPC anchor.
        m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).gameObject.SetActive(true);
        m_ui.transform.Find("Bg/NPC/anchor").gameObject.SetActive(true);
    }

    /// <summary>
    /// 处理扫描的二维码文字
    /// </summary>
    /// <param name="code"></param>
    protected void processQrCode(string code)
    {
        // The caller in MSG_OFF_QR_SCAN already rejects empty text, so this guard only returns
        // early for other callers.
        if (string.IsNullOrEmpty(code))
        {
            return;
        }
        // "ERR" marks a failed read. m_inScan stays true, so MSG_OFF_MESSAGE_BOX will not resume
        // the view; the box's own callback resumes it instead.
        if (code == "ERR")
        {
            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                Localization.Get(StringTableDefine.StringTable1ScanErr),
                () =>
                {
                    resumeUI();
                    return;
                }));
        }
        //检查离线
        else if (m_pxTimeline.IS_TIMELINE_AVAILABLE)
        {
            // With the timeline available, story node codes are limited to one per day by
            // m_lastScanStoryNodeTime. When a scan was already made today, m_inScan is cleared so
            // that closing the cap message resumes the view.
            if (GameUtils.IsStoryNodeCode(code))
            {
                if (GameUtils.IsToday(m_pxProfile.PROFILE_VO.m_lastScanStoryNodeTime))
                {
                    m_inScan = false;
                    SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                        Localization.Get(StringTableDefine.StringTable1ScanStoryNodeTodayCap)));
                }
                else
                {
                    SendNotification(MsgEnums.MSG_RECOGNIZE_STORY_NODE_QR, m_netTime, code);
                }
            }
            else if (GameUtils.IsDoctorCode(code))
            {
                // Doctor codes are passed with m_netTime and the bridge's LAST_QR_TEXT, which
                // equals code when the call comes from MSG_OFF_QR_SCAN.
                SendNotification(MsgEnums.MSG_RECOGNIZE_AVATAR_QR, m_netTime, m_pxBridge.LAST_QR_TEXT);
            }
            else
            {
                // Any code that is neither a story node nor a doctor code is sent as a redeem
                // code.
                SendNotification(MsgEnums.MSG_RECOGNIZE_REDEEM_QR, null, code);
            }
        }
        else
        {
            // Without the timeline, story node codes are refused and the scan ends; doctor and
            // redeem codes are handled the same as in the online branch.
            if (GameUtils.IsStoryNodeCode(code))
            {
                m_inScan = false;
                SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                    Localization.Get(StringTableDefine.StringTable1ScanStoryNodeOffline)));
            }
            else if (GameUtils.IsDoctorCode(code))
            {
                SendNotification(MsgEnums.MSG_RECOGNIZE_AVATAR_QR, m_netTime, m_pxBridge.LAST_QR_TEXT);
            }
            else
            {
                SendNotification(MsgEnums.MSG_RECOGNIZE_REDEEM_QR, null, code);
            }
        }
    }

    #endregion
}
