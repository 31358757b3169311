/*
 * Shows the locked-game panel on 11-50, with the transfer code taken from the save-transfer proxy.
 * This class handles no back key or close, so nothing here hides the panel again.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// The save was uploaded for transfer and this copy is locked (11-50): shows the transfer code.
/// </summary>
public class LockedGameMediator : BaseMediator
{
    public LockedGameMediator(GameObject viewComponent) : base("LockedGameUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-50"
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-50":
                showUI(true, true);
                // CODE is read only when the panel opens, so the proxy must hold it before 11-50
                // is sent.
                m_ui.GetWidget("txtCode").SetValue(m_pxSaverTransfer.CODE);
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI();
        initProxy("proxy_saver_transfer");
    }
}
