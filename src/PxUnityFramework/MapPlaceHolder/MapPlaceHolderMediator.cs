/*
 * Shows the map place-holder on 11-106 and hides it on 11-107. initUI and both showUI calls pass
 * false as their second flag, where the other panels here pass true. It has no back-key handling.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// The map place-holder (screenshot mask) that covers the map while the community overlay pauses the game.
/// </summary>
public class MapPlaceHolderMediator : BaseMediator
{
    public MapPlaceHolderMediator(GameObject viewComponent) : base("ScreenShotMask", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-106",
            "11-107"
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-106":
                showUI(true, false);
                break;
            case "11-107":
                showUI(false, false);
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI(false, false);
        initProxy();
    }
}
