using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

// The message box (11-17 with a MsgBoxInfo): title, text, OK and, when the sender gives a cancel callback or caption,
// Cancel, captioned as the sender says or in the player's language. Each button closes the box (11-18) and then runs
// its callback; a box sent while one shows waits its turn.
public class MessageBoxMediator : BaseMediator
{
    protected bool m_isInit;
    protected MsgBoxInfo m_msgBoxInfo;
    protected List<MsgBoxInfo> m_msgBoxArray;

    public MessageBoxMediator(GameObject viewComponent) :
        base("MessageBoxUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    /// <summary>Boxes waiting behind the one on screen.</summary>
    public int PENDING_MSGBOX_COUNT
    {
        get { return m_msgBoxArray.Count; }
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-17",
            "01-08",
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-17":
                showMsgBox(notification.Body as MsgBoxInfo);
                break;
            case "01-08":
                if (m_isShow && m_msgBoxInfo.m_returnUI)
                {
                    onCancel();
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
        m_isInit = false;

        m_msgBoxArray = new List<MsgBoxInfo>();
    }

    protected void init()
    {
        if (m_isInit)
        {
            return;
        }

        m_ui.GetWidget("btnOK").SetButtonCallback(onOk);
        m_ui.GetWidget("btnCancel").SetButtonCallback(onCancel);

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

            m_msgBoxInfo = mbi;
            setMessageBox(m_msgBoxInfo);
        }
    }

    protected void setMessageBox(MsgBoxInfo mbi)
    {
        m_ui.GetWidget("txtTitle").SetValue(mbi.m_title);
        m_ui.GetWidget("txtInfo").SetValue(mbi.m_info);
        m_ui.GetWidget("txtOK").SetValue(mbi.m_okText ?? defaultText("txtOK"));
        m_ui.GetWidget("txtCancel").SetValue(mbi.m_cancelText ?? defaultText("txtCancel"));
        m_ui.GetWidget("btnCancel").SetEnable(mbi.m_cancelCallback != null || !string.IsNullOrEmpty(mbi.m_cancelText));
    }

    /// <summary>A button's own caption: the text of its label's key in the current language.</summary>
    protected string defaultText(string label)
    {
        return Localization.Get(m_ui.GetWidget<UILocalize>(label).key);
    }

    protected void onOk()
    {
        returnUI("11-18", false);

        if (m_msgBoxInfo.m_okCallback != null)
        {
            m_msgBoxInfo.m_okCallback();
        }

        checkPendingMsgBox();
    }

    protected void onCancel()
    {
        returnUI("11-18", true);

        if (m_msgBoxInfo.m_cancelCallback != null)
        {
            m_msgBoxInfo.m_cancelCallback();
        }

        checkPendingMsgBox();
    }

    protected void checkPendingMsgBox()
    {
        if (m_msgBoxArray.Count > 0 && !m_isShow)
        {
            MsgBoxInfo mbi = m_msgBoxArray[0];
            m_msgBoxArray.RemoveAt(0);
            showMsgBox(mbi);
        }
    }
}
