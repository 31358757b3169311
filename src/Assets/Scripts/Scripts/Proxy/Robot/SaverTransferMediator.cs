/*
 * Drives the save-transfer screen, where a player uploads the current save and gets a code, or
 * enters a code to download a save. On the show notification it displays the view, binds the
 * buttons and starts on the "ChooseMe" panel. The two "want" buttons switch to the "Upload" or
 * "Download" panel. Upload and download requests go out as notifications. The results return as
 * MSG_UPLOAD_SAVER_DONE and MSG_DOWNLOAD_SAVER_DONE, with the payload carried in the notification
 * Type rather than the Body.
 */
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

    /// <summary>
    /// Only these four notifications reach HandleNotification.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            MsgEnums.MSG_ON_SAVE_TRANSFER_UI,
            MsgEnums.MSG_UPLOAD_SAVER_DONE,
            MsgEnums.MSG_DOWNLOAD_SAVER_DONE,
            MsgEnums.MSG_TURN_BACK

        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case MsgEnums.MSG_ON_SAVE_TRANSFER_UI:
                {
                    showUI(true, true);
                    // Handlers are bound again each time the screen is shown, and it always opens
                    // on the chooser with both action panels hidden.
                    m_ui.GetWidget("btnUploadSaver").SetButtonCallback(onUploadSaver);
                    m_ui.GetWidget("btnDownloadSaver").SetButtonCallback(onDownloadSaver);
                    m_ui.GetWidget("ChooseMe").SetEnable(true);
                    m_ui.GetWidget("Upload").SetEnable(false);
                    m_ui.GetWidget("Download").SetEnable(false);
                    m_ui.GetWidget("btnWantUpload").SetButtonCallback(() =>
                    {
                        //如果开启验证码版本了就弹出对话框
                        RemoteConfigProxy _proxy = Facade.RetrieveProxy(ProxyName.REMOTE_CONFIG_PROXY) as RemoteConfigProxy;
                        // While this remote flag is on, the button only shows a message box and
                        // never enables the Upload panel, so upload cannot be reached from here.
                        if (_proxy.IsEnable("AllowSMSLogin5", true))
                        {
                            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(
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

                    // Exactly one of the three panels is enabled after each switch.
                    m_ui.GetWidget("btnWantDownload").SetButtonCallback(() =>
                    {
                        m_ui.GetWidget("ChooseMe").SetEnable(false);
                        m_ui.GetWidget("Upload").SetEnable(false);
                        m_ui.GetWidget("Download").SetEnable(true);
                    });

                    RefreshInfo();
                }
                break;
            case MsgEnums.MSG_UPLOAD_SAVER_DONE:
                {
                    // The upload result code arrives in Type. A null or empty value means the
                    // upload failed.
                    string strCode = notification.Type;
                    if (string.IsNullOrEmpty(strCode))
                    {
                        this.hideUI();
                        SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(
                            Localization.Get("text_225"),
                            Localization.Get("text_505"), () => { resumeUI(); }));
                    }
                    else
                    {
                        // The code is handed to LockGame before the screen hides and the
                        // locked-game screen opens.
                        m_pxSaverTransfer.LockGame(strCode);
                        this.hideUI();
                        SendNotification(MsgEnums.MSG_ON_LOCKED_GAME_UI);
                    }
                    // The connecting indicator is closed on both the success and the failure path.
                    SendNotification(MsgEnums.MSG_OFF_CONNECTING_UI);
                }
                break;
            case MsgEnums.MSG_DOWNLOAD_SAVER_DONE:
                {
                    // The result text is shown only if this screen is visible. Its OK button calls
                    // resumeUI to bring the screen back.
                    if (m_isShow)
                    {
                        hideUI();
                        SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(
                            Localization.Get("text_225"),
                            notification.Type, () => { resumeUI(); }));
                    }
                }
                break;
            case MsgEnums.MSG_TURN_BACK:
                {
                    returnUI(MsgEnums.MSG_OFF_SAVE_TRANSFER_UI, true);
                }
                break;
        }

    }

    #region refresh
    protected void RefreshInfo()
    {
        // If ChannelMark is "X", this gives " [X]", so the label reads "<localized text> <version>
        // [X]".
        string channelMark = " [" + GameChannelMgr.SharedInstance.ChannelMark + "]";
        m_ui.GetWidget("txtUploadVersion").SetValue(Localization.Get("brarevel_194") + " " + Application.version + channelMark);
        m_ui.GetWidget("txtDownloadVersion").SetValue(string.Format(Localization.Get("brarevel_285"), Application.version));
    }
    #endregion

    public override void OnRegister()
    {
        
            this.initUI(false, true);
            // These are the proxies this screen depends on, including the save-transfer proxy
            // whose LockGame runs after a successful upload.
            initProxy(ProxyName.SAVER_TRANSFER_PROXY, ProxyName.PROFILE_PROXY, ProxyName.SAVE_DATA_PROXY);
        
    }

    /// <summary>
    /// 上传
    /// </summary>
    protected void onUploadSaver()
    {
        // Chinese locale asks for confirmation first. Confirming sends the same two notifications
        // as the else branch, and cancelling does nothing.
        if (LocalizeMgr.SharedInstance.IsChinese)
        {
            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(
                Localization.Get("text_188"),
            Localization.Get("master_001"),
            () =>
            {
                SendNotification("11-44");
                SendNotification(MsgEnums.MSG_UPLOAD_SAVER);
            }, () => { })
            .SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
        }
        else
        {
            SendNotification("11-44");
            SendNotification(MsgEnums.MSG_UPLOAD_SAVER);
        }

    }

    protected void onDownloadSaver()
    {
        // The code is read from the label. The localized placeholder text counts as empty, just
        // like an empty string.
        string strCode = m_ui.GetWidget<UILabel>("txtDownloadedSaverCode").text;
        if (string.IsNullOrEmpty(strCode) || strCode == Localization.Get("brarevel_058"))
        {
            // Reuses the download-done handler to hide the screen and show the localized error,
            // then resume on OK.
            SendNotification(MsgEnums.MSG_DOWNLOAD_SAVER_DONE, null, Localization.Get("text_660"));
            return;
        }

        SendNotification("11-44");
        // The entered code travels in Type, matching how the result comes back.
        SendNotification(MsgEnums.MSG_DOWNLOAD_SAVER, null, strCode);
    }

}
