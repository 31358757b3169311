/*
 * Shows a blocking update screen when the app version is older than the saved "min_version", and
 * closes it again once the check passes. Notifications "04-01" and "01-20" run the check, which
 * raises "11-82" to show the screen; the screen's button opens the store page for this app.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;
using CodeStage.AntiCheat.ObscuredTypes;

public class ForceUpdateMediator : BaseMediator
{
    public ForceUpdateMediator(GameObject viewComponent) : base("mediator_force_update", viewComponent)
    {
        m_viewObject = viewComponent; 
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-82",
            "04-01",
            "01-20"
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-82":
                showUI(true, true);
                // The button callback is bound again each time the screen is shown.
                m_ui.GetWidget("btnUpdateGame").SetButtonCallback(onUpdateApp);
                break;
            case "04-01":
            case "01-20":
                string minVersion;

                // With no saved "min_version" key nothing changes, so a screen already shown stays
                // up.
                if (ObscuredPrefs.HasKey("min_version"))
                {
                    minVersion = ObscuredPrefs.GetString("min_version");

                    // The prompt is not raised while the bridge reports IN_TUTORIAL, even if the
                    // version is too old.
                    if(GameUtils.IsVersionSmaller(Application.version, minVersion) && !m_pxBridge.IN_TUTORIAL)
                    {
                        SendNotification("11-82");
                    }
                    else if(m_isShow)
                    {
                        // Closes the screen only when it is currently shown, for example after a
                        // lower "min_version" is saved.
                        returnUI("11-83", true);
                    }
                }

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

    protected void onUpdateApp()
    {
        Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
    }
}
