/*
 * Shows the detail panel for one story node and can request a QR code for it. "11-74" opens the
 * panel, stores the node id from the notification type and creates a node prefab under the view;
 * onReturn destroys that instance and leaves with "11-75". The QR button sets m_inGenQr and sends
 * "11-44" and "01-22". A later "01-23", with a success flag in its type and a DateTime in its
 * body, then either hides the panel and sends "18-05" with that time and node id, or opens a
 * message box.
 */
using System;

using UnityEngine;

public class StoryNodeDetailMediator : BaseMediator
{
    protected string m_storyNodeId;
    protected StoryNodeItemDetail m_nodeItem;
    /// <summary>
    /// True from the QR request until the next "01-23". A reply that comes while it is false
    /// neither hides the panel nor opens a message box.
    /// </summary>
    protected bool m_inGenQr = false;
    protected DateTime m_netTime;

    public StoryNodeDetailMediator(GameObject viewComponent) : base("StoryNodeDetailUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override System.Collections.Generic.IList<string> ListNotificationInterests()
    {
        return new System.Collections.Generic.List<string>
        {
            "11-74", "11-41", "01-23", "01-08"
        };
    }

    public override void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        switch (notification.Name)
        {
            case "11-74":
                showUI(true);
                // A tap on the background returns without the sound effect.
                m_ui.GetWidget("Bg").SetTriggerCallback(() => { onReturn(false); });
                m_ui.GetWidget("btnShowQR").SetButtonCallback(onShowStoryNodeQRCode);

                m_storyNodeId = notification.Type;
                showStoryNode(m_pxTimeline.GetStoryNodeById(m_storyNodeId));
                break;

            case "11-41":
                if (m_isHide)
                {
                    resumeUI();
                }
                break;

            case "01-23":
                if (m_isShow)
                {
                    SendNotification("11-45");

                    // Only the exact string "true" counts as success. The cast throws if the body
                    // is null or holds something other than a DateTime.
                    bool success = (notification.Type == "true");
                    m_netTime = (DateTime)notification.Body;
                    if (m_inGenQr)
                    {
                        m_inGenQr = false;
                        if (success)
                        {
                            hideUI();

                            SendNotification("18-05", m_netTime, m_storyNodeId);
                        }
                        else
                        {
                            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_645"), null, null, false));
                        }
                    }
                }
                break;

            case "01-08":
                // Returns only when the panel is visible and not hidden behind another one.
                if (m_isShow && !m_isHide)
                {
                    onReturn(true);
                }
                break;
        }
    }

    public override void OnRegister()
    {
        initUI();
        initProxy(new string[]
        {
            "proxy_timeline"
        });
        m_nodeItem = null;
        m_inGenQr = false;
    }

    /// <summary>
    /// Destroys the pooled node instance before leaving, so the next "11-74" doesn't leave an old
    /// instance under the view.
    /// </summary>
    protected void onReturn(bool playSoundEffect = true)
    {
        if (m_nodeItem != null)
        {
            ObjectPool.SharedInstance.DestroyGO(m_nodeItem.gameObject);
            m_nodeItem = null;
        }

        returnUI("11-75", playSoundEffect);
    }

    protected void showStoryNode(StoryNodeVO snv)
    {
        m_ui.GetWidget("txtNodeName").SetValue(snv.m_displayName);

        // The prefab path comes from the node's prefab name. The instance is parented to the view
        // at unit scale and zero position, and its StoryNodeItemDetail component is kept for
        // onReturn.
        GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/UI/StoryNode/" + snv.GetPrefabName(), "GameUI");
        go.transform.parent = m_viewObject.transform;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        m_nodeItem = go.GetComponent<StoryNodeItemDetail>();
        m_nodeItem.SetStoryNode(snv);
    }

    protected void onShowStoryNodeQRCode()
    {
        // Taps while the panel is hidden are ignored.
        if (!m_isHide)
        {
            m_inGenQr = true;
            SendNotification("11-44");
            SendNotification("01-22");
        }
    }
}
