/*
 * Shows a freeze panel whose state comes from the proxy_saver_sync proxy. Notification 11-120
 * attaches button callbacks, picks the layout from LoginMgr.isForceLoginPlatform and shows the
 * panel. 01-05 re-sends 11-120 when the panel is hidden and IS_FREEZE is set. Every button hands
 * its action to the proxy: new game calls FreezeStartNewGameClick, while both login and relogin
 * call FreezeReloginClick.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class FreezeGameMediator : BaseMediator
{
    public FreezeGameMediator(GameObject viewComponent) :
        base("mediator_freeze_game", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-120",
            "01-05"
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-120":
                // Callbacks are attached on every 11-120 rather than once in OnRegister, so they
                // are set again each time the panel opens.
                setEventCallbacks();
                setDisplayMode(LoginMgr.isForceLoginPlatform);
                showUI(true, true);
                break;
            case "01-05":
                // Checking m_isShow first keeps a panel that is already on screen from being
                // reopened through 11-120 on every 01-05.
                if (!m_isShow && m_pxSaverSync.IS_FREEZE)
                {
                    SendNotification("11-120");
                }
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI();
        initProxy("proxy_saver_sync");
    }
                
    /// <summary>
    /// With tplogin true, only relogin is enabled and the message appends FREEZE_INFO to the
    /// login_21 text. Otherwise new game and login are enabled, relogin is disabled, and leo_353 is
    /// shown without FREEZE_INFO.
    /// </summary>
    protected void setDisplayMode(bool tplogin = false)
    {
        if(tplogin)
        {
            m_ui.GetWidget("btnNewGame").SetEnable(false);
            m_ui.GetWidget("btnLogin").SetEnable(false);
            m_ui.GetWidget("btnRelogin").SetEnable(true);
            m_ui.GetWidget("freezeinfo").SetValue(Localization.Get("login_21", "你的账号状态发生变化\n请重新登录") + m_pxSaverSync.FREEZE_INFO);
        }
        else
        {
            m_ui.GetWidget("btnNewGame").SetEnable(true);
            m_ui.GetWidget("btnLogin").SetEnable(true);
            m_ui.GetWidget("btnRelogin").SetEnable(false);
            m_ui.GetWidget("freezeinfo").SetValue(Localization.Get("leo_353"));
        }
    }

    protected void setEventCallbacks()
    {
        m_ui.GetWidget("btnNewGame").SetButtonCallback(onStartNewGame);
        m_ui.GetWidget("btnLogin").SetButtonCallback(onLogin);
        Debug.Log(m_ui.GetWidget<UIButton>("btnRelogin"));
        m_ui.GetWidget("btnRelogin").SetButtonCallback(onLogin);
    }

    protected void onStartNewGame()
    {
        Debug.Log("[FreezeGameMediator]: onStartNewGame");
        m_pxSaverSync.FreezeStartNewGameClick();
    }

    protected void onLogin()
    {
        Debug.Log("[FreezeGameMediator]: onLogin");
        m_pxSaverSync.FreezeReloginClick();
    }
}
