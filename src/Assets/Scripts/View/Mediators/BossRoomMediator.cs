using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class BossRoomMediator : BaseMediator
{
    #region Constants
    public const string TAB_OFFICE = "TabOffice";
    public const string TAB_TOTAL_INFO = "TotalInfoPanel";
    public const string TAB_SECRETARIAT = "TabSecretariat";
    #endregion

    #region Member

    protected bool m_inPreScan;
    protected bool m_inScan;
    protected bool m_inRename;
    protected bool m_inGenAvatarQr;
    protected DateTime m_netTime;

    #endregion

    public BossRoomMediator(GameObject viewComponent) :
        base(MediatorNameDefine.BOSSROOM_UI, viewComponent)
    {
        m_viewObject = viewComponent;
    }

    #region Override PureMvc

    //注册所有广播消息
    public override IList<string> ListNotificationInterests()
    {
        return new List<string>
        {
            NotifyDefines.MouseEnterBossroom,
			NotifyDefines.MsgBoxClickFinish,
            NotifyDefines.ScanQrCode,
            NotifyDefines.UIHideFinish,
            NotifyDefines.BossRoomAvatarHintIconRefresh,
            NotifyDefines.DBCreateDoctorDone,
            NotifyDefines.DBRenameDoctorDone,
            NotifyDefines.InputBoxClosed,
            NotifyDefines.TotalInfoPanelJumpFromNewbieGuide,
            NotifyDefines.ServerTimeFetched,
            NotifyDefines.Escape,
            NotifyDefines.ChangeClothCameraCall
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
        switch (notification.Name)
        {
            case NotifyDefines.MouseEnterBossroom:
                SendNotification(NotifyDefines.BaichuanAnalysisEvent, BaichuanDefine.BOSSROOM_TAG);
                showUI(true, true);
                m_ui.m_switchCallback = onTabChanged;
                TabPanel windowTab = m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO);

                //绑定按钮事件
                m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("CreateAvatar")
                    .GetWidget("btnCreateAvatar").SetButtonCallback(new EventDelegate.Callback(onCreateAvatar));

                UIInput nameInputer = m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("CreateAvatar")
                    .GetWidget<UIInput>("txtAvatarName");
                nameInputer.defaultText = Localization.Get(StringTableDefine.StringTable1Doctor);

                m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("CreateAvatar")
                    .GetWidget<UIEventTrigger>("InputClick1").onClick.Clear();
                m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("CreateAvatar")
                    .GetWidget<UIEventTrigger>("InputClick1").onClick.Add(
                        new EventDelegate(
                                new EventDelegate.Callback(delegate()
                                {
                                    freezeUI();
                                    SendNotification(NotifyDefines.RemoteNativeInput, nameInputer, "false");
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
                refreshAvatarInfo();
                loadSecretaryAffairs();
                m_ui.ShowTab(TAB_SECRETARIAT);
                if (!m_pxProfile.HasCreatedAvatar())
                {
                    windowTab.ShowTab("CreateAvatar");
                }
                else
                {
                    windowTab.ShowTab("AvatarInfo");
                }
                m_ui.GetWidget("iconHintCreateAvatar").SetEnable(string.IsNullOrEmpty(m_pxProfile.PROFILE_VO.m_avatarDoctor));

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

            case NotifyDefines.MsgBoxClickFinish:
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

            case NotifyDefines.UIHideFinish:
                if (m_isShow && m_isHide)
                {
                    string strParam = (string)notification.Type;
                    if (strParam == "true")
                    {
                        m_inScan = false;
                        resumeUI();
                    }
                    else
                    {
                        m_inScan = true;
                        SendNotification(NotifyDefines.OpenQrScaner);
                    }
                }
                break;

            case NotifyDefines.ScanQrCode:
                if (m_isHide && !m_inScan && !m_inPreScan && !m_inGenAvatarQr)
                {
                    MessageBoxMediator msgBox =
                        Facade.RetrieveMediator(MediatorNameDefine.MESSAGEBOX_UI) as MessageBoxMediator;
                    if (msgBox.PENDING_MSGBOX_COUNT == 0)
                    {
                        resumeUI();
                    }
                }
                break;

            case NotifyDefines.DBCreateDoctorDone:
            case NotifyDefines.DBRenameDoctorDone:
                if (m_isShow)
                {
                    refreshAvatarInfo();
                }
                break;

            case NotifyDefines.BossRoomAvatarHintIconRefresh:
                if (m_isShow)
                {
                    m_ui.GetWidget("iconHintCreateAvatar").SetEnable(string.IsNullOrEmpty(m_pxProfile.PROFILE_VO.m_avatarDoctor));
                }
                break;

            case NotifyDefines.InputBoxClosed:
                unfreezeUI();
                if (m_inRename)
                {
                    onRenameDone();
                }
                break;

            case NotifyDefines.ServerTimeFetched:
                if (m_isShow)
                {
                    SendNotification("11-45");
                    bool fetchedTimeSuccess = (notification.Type == "true");
                    m_netTime = (DateTime)notification.Body;

                    if (m_inGenAvatarQr)
                    {
                        m_inGenAvatarQr = false;
                        //有网，返回之后去医生档案
                        if (fetchedTimeSuccess)
                        {
                            resumeUI();
                            returnUI(NotifyDefines.DropMediator, true);
                            SendNotification(NotifyDefines.MouseClickFriends, m_netTime);
                        }
                        else
                        {
                            hideUI();
                            SendNotification(NotifyDefines.CommonMsgBoxPopup, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                                Localization.Get(StringTableDefine.StringTable1NoNetForQRCode)));
                        }
                    }

                    if (m_inPreScan)
                    {
                        m_inPreScan = false;
                        if (fetchedTimeSuccess)
                        {
                            m_inScan = true;
                            hideUI();
                            SendNotification(NotifyDefines.OpenQrScaner);
                        }
                        else
                        {
                            hideUI();
                            SendNotification(NotifyDefines.CommonMsgBoxPopup, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                                Localization.Get(StringTableDefine.StringTable1NoNet4ScanFriend)));
                        }
                    }
                }
                break;
            case NotifyDefines.TotalInfoPanelJumpFromNewbieGuide:
                if (m_isShow)
                {
                    if (!m_isHide)
                    {
                        returnUI(NotifyDefines.DropMediator, true);
                    }
                    else
                    {
                        resumeUI();
                        returnUI(NotifyDefines.DropMediator, true);
                    }
                }
                break;

            case NotifyDefines.Escape:
                if (m_isShow && !m_isHide && !m_freeze)
                {
                    returnUI(NotifyDefines.DropMediator, true);
                    if (!m_pxBridge.IN_TUTORIAL)
                    {
                        SendNotification(NotifyDefines.ShowFunctionModule, null, "sp");
                    }
                }
                break;

            case NotifyDefines.ChangeClothCameraCall:
                if (m_isShow)
                {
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
            ProxyNameDefine.PROFILE,
            ProxyNameDefine.SECRETARY,
			ProxyNameDefine.HOSPITAL,
			ProxyNameDefine.MAPREGION,
            ProxyNameDefine.SICKROOM,
            ProxyNameDefine.SICK,
            ProxyNameDefine.DOCTOR,
            ProxyNameDefine.SAVEDATA,
            ProxyNameDefine.TIMELINE,
            ProxyNameDefine.RC,
            ProxyNameDefine.NAME
        });

        //变量初始化
        m_inPreScan = false;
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
        if (tabName == TAB_OFFICE)
        {
            SendNotification(NotifyDefines.ShowOfficeDecoration);
        }
    }

    /// <summary>
    /// 加载秘书事务信息
    /// </summary>
    protected void loadSecretaryAffairs()
    {
        BaseContainer container = m_ui.GetPanel(TAB_SECRETARIAT);

        List<SecretaryVO> affairList = m_pxSecretary.SECRETARY_AFFAIR_LIST;
        for (int i = 0; i < affairList.Count; i++)
        {
            SecretaryVO sv = affairList[i];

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

            container.GetWidget("txtPrice" + i).SetValue(Localization.Get(sv.m_desc.GetOriginalString()));

            container.GetWidget("AffairItem" + i).SetButtonCallback(new EventDelegate.Callback(delegate()
            {
                //午睡时间判断
                if (sv.m_affair == PrizeVO.TYPE_LUNCH && !m_pxProfile.CanSleep())
                {
                    SendNotification(NotifyDefines.CommonMsgBoxPopup, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                            Localization.Get(StringTableDefine.StringTable1NapNotAvailable)));
                    return;
                }

                if (ticketCount > 0)
                {
                    SendNotification(NotifyDefines.ShowSecretaryConfirm, sv);
                    returnUI(NotifyDefines.DropMediator, true);
                    return;
                }

                if (sv.m_price._unit == PrizeVO.TYPE_GEM && sv.m_price._value >= SecretaryVO.COST_TOOLTIP_SECRETARY)
                {
                    SendNotification(NotifyDefines.CommonMsgBoxPopup, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                        string.Format(Localization.Get(StringTableDefine.StringTable1SecretaryPriceTooltip), sv.m_price.ToString()),
                        () =>
                        {
                            if (GameUtils.CheckIfMoneyInsufficient(
                                m_pxProfile, sv.m_price, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1Prompt),
                                    Localization.Get(StringTableDefine.StringTable1BuyItem5))))
                            {
                                return;
                            }
                            SendNotification(NotifyDefines.ShowSecretaryConfirm, sv);
                            returnUI(NotifyDefines.DropMediator, true);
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
                        SendNotification(NotifyDefines.ShowSecretaryConfirm, sv);
                        returnUI(NotifyDefines.DropMediator, true);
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
        string docName = m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("CreateAvatar").GetWidget<UIInput>("txtAvatarName").value;
        if (string.IsNullOrEmpty(docName) || GameUtils.IsBlankString(docName))
        {
            return;
        }

        SendNotification(NotifyDefines.CreateAvatarDoctor, null, docName);
        m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).ShowTab("AvatarInfo");
        refreshAvatarInfo();
        m_pxDoctor.SyncSelfAvatarDoctor(true);
    }

    protected void refreshAvatarInfo()
    {
        if (string.IsNullOrEmpty(m_pxProfile.PROFILE_VO.m_avatarDoctor))
        {
            return;
        }
        DoctorVO avatar = m_pxDoctor.GetDoctorById(m_pxProfile.PROFILE_VO.m_avatarDoctor);
        m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("AvatarInfo").GetWidget("DoctorAvatar").SetValue(avatar);

        BaseContainer avatarInfo = m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).GetPanel("AvatarInfo");

        // 添加属性，不包括文本描述
        UICommonMethod.SetHandbookDoctorInfos(avatarInfo, avatar);

        avatarInfo.GetWidget<SkilledField>("SkilledField").SetHandBookDoctorSkill2(avatar);
        avatarInfo.GetWidget<PropertyField>("PropertyField").SetDoctorProperty(avatar);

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
        int result = m_pxDoctor.CheckIfCanScanFriendsDoctor();
        if (result == 1)
        {
            hideUI();
            int number = Mathf.CeilToInt(m_pxSickroom.UNLOCKED_SICKROOMS.Count / 4f);
            SendNotification(NotifyDefines.CommonMsgBoxPopup, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                string.Format(Localization.Get(StringTableDefine.StringTable1Radar2), number)));
            return;
        }
        else if (result == 2)
        {
            hideUI();
            SendNotification(NotifyDefines.CommonMsgBoxPopup, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                Localization.Get(StringTableDefine.StringTable1DailyFriendDoctorLimit)));
            return;
        }
        else if (result == 3)
        {
            hideUI();
            SendNotification(NotifyDefines.CommonMsgBoxPopup, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                Localization.Get(StringTableDefine.StringTable1SelfDocScanLmit)));
            return;
        }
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
        RemoteConfigProxy pxRC = Facade.RetrieveProxy(ProxyNameDefine.RC) as RemoteConfigProxy;
        Price cost = new Price(pxRC.GetNumParam1(RCHandler.RC_NAME_DOCTOR_RESET_COST, RCHandler.RC_DOCTOR_RESET_COST_DEFAULT), PrizeVO.TYPE_GEM);

        string content = "";
        if (m_pxProfile.PROFILE_VO.m_resetDoctorTiekct > 0)
        {
            content = string.Format(Localization.Get(StringTableDefine.StringTable1DocResetConfirmTicket), m_pxProfile.PROFILE_VO.m_resetDoctorTiekct);
        }
        else
        {
            content = string.Format(Localization.Get(StringTableDefine.StringTable1DocResetConfirmCost), cost.ToString());
        }

        SendNotification(NotifyDefines.CommonMsgBoxPopup, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips), content, () =>
        {
            SendNotification(NotifyDefines.ExcuteAvatarReset);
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
        RemoteConfigProxy pxRC = Facade.RetrieveProxy(ProxyNameDefine.RC) as RemoteConfigProxy;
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

        SendNotification(NotifyDefines.CommonMsgBoxPopup, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips), content, () =>
        {
            if (m_pxProfile.PROFILE_VO.m_renameDoctorTicket <= 0 && m_pxProfile.PROFILE_VO.getGemNum() < cost._value)
            {
                SendNotification(NotifyDefines.CommonMsgBoxPopup, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1Prompt),
                            string.Format(Localization.Get(StringTableDefine.StringTable1Insufficient), cost.ToString())
                            ));
                return;
            }
            freezeUI();
            m_inRename = true;

            UIInput nameInput = m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO)
                .GetPanel("AvatarInfo").GetWidget<UIInput>("txtRenameInput");

            SendNotification(NotifyDefines.RemoteNativeInput, nameInput);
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
        string newName = widget.label.text;
        newName = m_pxName.FilterString(newName);
        SendNotification(NotifyDefines.ExcuteAvatarRename, null, newName);
    }

    /// <summary>
    /// 点击'换衣服'按钮
    /// </summary>
    protected void onChangeCloth()
    {
        SendNotification(NotifyDefines.ChangeClothCameraMove, m_pxProfile.PROFILE_VO.m_avatarDoctor);
        hideUI();
    }

    //换衣显示按钮
    protected void onCloseChangeCloth()
    {
        m_ui.GetWidget<TabPanel>(TAB_TOTAL_INFO).gameObject.SetActive(true);
        m_ui.transform.Find("Bg/NPC/anchor").gameObject.SetActive(true);
    }

    /// <summary>
    /// 处理扫描的二维码文字
    /// </summary>
    /// <param name="code"></param>
    protected void processQrCode(string code)
    {
        if (string.IsNullOrEmpty(code))
        {
            return;
        }
        if (code == "ERR")
        {
            SendNotification(NotifyDefines.CommonMsgBoxPopup, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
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
            if (GameUtils.IsStoryNodeCode(code))
            {
                if (GameUtils.IsToday(m_pxProfile.PROFILE_VO.m_lastScanStoryNodeTime))
                {
                    SendNotification(NotifyDefines.CommonMsgBoxPopup, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                        Localization.Get(StringTableDefine.StringTable1ScanStoryNodeTodayCap)));
                }
                else
                {
                    SendNotification(NotifyDefines.ScanStoryNodeTrans, m_netTime, code);
                }
            }
            else if (GameUtils.IsDoctorCode(code))
            {
                SendNotification(NotifyDefines.ScanDoctor, m_netTime, m_pxBridge.LAST_QR_TEXT);
            }
            else
            {
                SendNotification(NotifyDefines.ScanNewProp, null, code);
            }
        }
        else
        {
            if (GameUtils.IsStoryNodeCode(code))
            {
                SendNotification(NotifyDefines.CommonMsgBoxPopup, new MsgBoxInfo(Localization.Get(StringTableDefine.StringTable1CommonTips),
                    Localization.Get(StringTableDefine.StringTable1ScanStoryNodeOffline)));
            }
            else if (GameUtils.IsDoctorCode(code))
            {
                SendNotification(NotifyDefines.ScanDoctor, m_netTime, m_pxBridge.LAST_QR_TEXT);
            }
            else
            {
                SendNotification(NotifyDefines.ScanNewProp, null, code);
            }
        }
    }

    #endregion
}
