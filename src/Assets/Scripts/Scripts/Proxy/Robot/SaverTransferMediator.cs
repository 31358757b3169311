using UnityEngine;
using System.Collections;
using PureMVC.Interfaces;
using System.Collections.Generic;
using Brarevel;
using System;

public class SaverTransferMediator : BaseMediator
{
    public SaverTransferMediator(GameObject viewComponent)
        : base("SaverTransferUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            NotificationDefines.OPEN_SAVER_TRANSFER,
            NotificationDefines.ROBOT_SAVER_UPLOAD_RESPONSE,
            NotificationDefines.ROBOT_SAVER_DOWNLOAD_RESPONSE,
            NotificationDefines.UI_BACK_EVENT

        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case NotificationDefines.OPEN_SAVER_TRANSFER:
                {
                    showUI(true, true);
                    m_ui.GetWidget("btnUploadSaver").SetButtonCallback(onUploadSaver);
                    m_ui.GetWidget("btnDownloadSaver").SetButtonCallback(onDownloadSaver);
                    m_ui.GetWidget("ChooseMe").SetEnable(true);
                    m_ui.GetWidget("Upload").SetEnable(false);
                    m_ui.GetWidget("Download").SetEnable(false);
                    m_ui.GetWidget("btnWantUpload").SetButtonCallback(() =>
                    {
                        //如果开启验证码版本了就弹出对话框
                        RemoteConfigProxy _proxy = Facade.RetrieveProxy(ProxyDefines.PROXY_REMOTE_CONFIG) as RemoteConfigProxy;
                        if (_proxy.IsEnable("AllowSMSLogin5", true))
                        {
                            SendNotification(NotificationDefines.NET_CALLBACK_FATAL_ERROR_MSG_BOX, new MsgBoxInfo(
                                Localization.Get("text_225"),
                                Localization.Get("brarevel_337"),
                                () => { }
                                ));
                        }
                        else
                        {
                            m_ui.GetWidget("ChooseMe").SetEnable(false);
                            m_ui.GetWidget("Upload").SetEnable(true);
                            m_ui.GetWidget("Download").SetEnable(false);
                        }
                    });

                    m_ui.GetWidget("btnWantDownload").SetButtonCallback(() =>
                    {
                        m_ui.GetWidget("ChooseMe").SetEnable(false);
                        m_ui.GetWidget("Upload").SetEnable(false);
                        m_ui.GetWidget("Download").SetEnable(true);
                    });

                    RefreshInfo();
                }
                break;
            case NotificationDefines.ROBOT_SAVER_UPLOAD_RESPONSE:
                {
                    string strCode = notification.Type;
                    if (string.IsNullOrEmpty(strCode))
                    {
                        this.hideUI();
                        SendNotification(NotificationDefines.NET_CALLBACK_FATAL_ERROR_MSG_BOX, new MsgBoxInfo(
                            Localization.Get("text_225"),
                            Localization.Get("text_505"), () => { resumeUI(); }));
                    }
                    else
                    {
                        m_pxSaverTransfer.LockGame(strCode);
                        this.hideUI();
                        SendNotification(NotificationDefines.OPEN_SAVE_DATA_POPUP);
                    }
                    SendNotification(NotificationDefines.CLOSE_NET_CACHE_UI);
                }
                break;
            case NotificationDefines.ROBOT_SAVER_DOWNLOAD_RESPONSE:
                {
                    if (m_isShow)
                    {
                        hideUI();
                        SendNotification(NotificationDefines.NET_CALLBACK_FATAL_ERROR_MSG_BOX, new MsgBoxInfo(
                            Localization.Get("text_225"),
                            notification.Type, () => { resumeUI(); }));
                    }
                }
                break;
            case NotificationDefines.UI_BACK_EVENT:
                {
                    returnUI(NotificationDefines.OPEN_SETTING_POPUP, true);
                }
                break;
        }

    }

    #region refresh
    protected void RefreshInfo()
    {
        string channelMark = " [" + GameChannelMgr.SharedInstance.ChannelMark + "]";
        m_ui.GetWidget("txtUploadVersion").SetValue(Localization.Get("brarevel_194") + " " + Application.version + channelMark);
        m_ui.GetWidget("txtDownloadVersion").SetValue(string.Format(Localization.Get("brarevel_285"), Application.version));
    }
    #endregion

    public override void OnRegister()
    {
        
            this.initUI(false, true);
            initProxy(ProxyDefines.PROXY_SAVER_TRANSFER, ProxyDefines.PROXY_PROFILE, ProxyDefines.PROXY_SAVE_DATA);
        
    }

    /// <summary>
    /// 上传
    /// </summary>
    protected void onUploadSaver()
    {
        if (LocalizeMgr.SharedInstance.IsChinese)
        {
            SendNotification(NotificationDefines.NET_CALLBACK_FATAL_ERROR_MSG_BOX, new MsgBoxInfo(
                Localization.Get("text_188"),
            Localization.Get("master_001"),
            () =>
            {
                SendNotification("11-44");
                SendNotification(NotificationDefines.ROBOT_SAVER_UPLOAD_REQUEST);
            }, () => { })
            .SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
        }
        else
        {
            SendNotification("11-44");
            SendNotification(NotificationDefines.ROBOT_SAVER_UPLOAD_REQUEST);
        }

    }

    protected void onDownloadSaver()
    {
        string strCode = m_ui.GetWidget<UILabel>("txtDownloadedSaverCode").text;
        if (string.IsNullOrEmpty(strCode) || strCode == Localization.Get("brarevel_058"))
        {
            SendNotification(NotificationDefines.ROBOT_SAVER_DOWNLOAD_RESPONSE, null, Localization.Get("text_660"));
            return;
        }

        SendNotification("11-44");
        SendNotification(NotificationDefines.ROBOT_SAVER_DOWNLOAD_REQUEST, null, strCode);
    }

}
