/*
 * Shows gift messages one at a time. "11-32" displays its MsgBoxInfo body, or queues it if a box
 * is already open. OK is ignored for 0.8 seconds after a box appears. After that, OK closes the
 * box, runs the info's callback and opens the next queued message, and may send "22-07" depending
 * on the source and tutorial state.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

public class GiftMsgBoxMediator : BaseMediator
{
    protected bool m_isInit;
    protected MsgBoxInfo m_msgBoxInfo;
    /// <summary>
    /// Holds messages that arrived while a box was open, in arrival order.
    /// </summary>
    protected List<MsgBoxInfo> m_msgBoxArray;
    protected bool m_clkEvent;

    /// <summary>
    /// Holds the Type of the latest "11-32", which onOk compares with "missp".
    /// </summary>
    private string m_source = string.Empty;

    // 构造函数
    public GiftMsgBoxMediator(GameObject viewComponent) :
        base("GiftMessageBoxUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-32",
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-32":
                MsgBoxInfo mbi = notification.Body as MsgBoxInfo;
                showMsgBox(mbi);
                m_source = notification.Type;
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI();
        initProxy();
        m_isInit = false;

        m_msgBoxArray = new List<MsgBoxInfo>();
    }

    /// <summary>
    /// m_isInit makes the OK button bind only once, on the first display.
    /// </summary>
    protected void init()
    {
        if (m_isInit)
        {
            return;
        }

        m_ui.GetWidget("btnOk").SetButtonCallback(onOk);

        m_isInit = true;
    }

    protected void showMsgBox(MsgBoxInfo mbi)
    {
        if (m_isShow)
        {
            m_msgBoxArray.Add(mbi);
        }
        else
        {
            showUI(true, true);
            init();

            AudioMgr.SharedInstance.PlayButtonGiftMessageSE();

            m_msgBoxInfo = mbi;
            setMessageBox(m_msgBoxInfo);

            // Clicks stay blocked until the DelayActionInfo sent through "01-07" sets the flag
            // after 0.8 seconds.
            m_clkEvent = false;

            SendNotification("01-07", new DelayActionInfo(()=>
                {
                    m_clkEvent = true;
                }, 0.8f));


        }
    }

    protected void setMessageBox(MsgBoxInfo mbi)
    {
        m_ui.GetWidget("txtInfo").SetValue(mbi.m_info);
    }

    protected void onOk()
    {
        if(!m_clkEvent)
        {
            return;
        }

        // returnUI runs before checkPendingMsgBox, which opens the next message only when m_isShow
        // is false.
        returnUI("11-33", true);


        if (m_msgBoxInfo.m_okCallback != null)
        {
            m_msgBoxInfo.m_okCallback();
        }

        checkPendingMsgBox();

        BridgeProxy bp = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;

        if (m_source == "missp")
        {
            if(!bp.IN_TUTORIAL)
            {
                SendNotification("22-07", null, "sp");
            }
            else if (bp.IN_LAOGE)
            {
                SendNotification("22-07", null, "sp");
            }
        }

        if (!bp.IN_TUTORIAL)
        {
            SendNotification("22-07", null, "sp");
        }
        
    }

    protected void checkPendingMsgBox()
    {
        // Takes the oldest queued message, so each OK shows at most one more.
        if (m_msgBoxArray.Count > 0 && !m_isShow)
        {
            MsgBoxInfo mbi = m_msgBoxArray[0];
            m_msgBoxArray.RemoveAt(0);
            showMsgBox(mbi);
        }
    }
}
