/*
 * Shows the localized about text in a panel when 11-90 arrives, and closes it with 11-91 from its
 * close button or the back key (01-08). The close callback is set again each time the panel opens.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// The large info panel (Settings' about button, 11-90); its close button or the back key closes it (11-91).
/// </summary>
public class HugeInfoMediator : BaseMediator
{
    public HugeInfoMediator(GameObject viewComponent) : base("mediator_huge_info", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-90",
            "01-08",
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-90":
                showUI(true, true);
                // The text is looked up on every open, so it follows the current language.
                m_ui.GetWidget("txtInfo").SetValue(Localization.Get("about_info"));
                m_ui.GetWidget("btnClose").SetButtonCallback(() => { returnUI("11-91"); });
                break;
            case "01-08":
                returnUI("11-91");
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
