/*
 * Shows a lock notice whose text is the Type string of 11-88, and hides it on 11-89. It does not
 * listen for the back key (01-08), so the player cannot dismiss it. It hides with showUI(false, …)
 * rather than returnUI.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// The time-cheat / cracked-game lock notice: 11-88 shows it (its Type is the text), 11-89 closes it.
/// </summary>
public class LockGameInfoMediator : BaseMediator
{
    public LockGameInfoMediator(GameObject viewComponent) : base("mediator_lock_game_info", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-88",
            "11-89"
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-88":
                showUI(true, true);
                m_ui.GetWidget("txtLockInfo").SetValue(notification.Type);
                break;
            case "11-89":
                showUI(false, true);
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI();
        initProxy();
    }
}
