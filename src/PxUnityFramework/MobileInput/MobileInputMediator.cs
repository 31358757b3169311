using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;

// The text input popup (11-86 with the caller's UIInput): the device keyboard writes into txtInput; on submit the text
// goes into the caller's input and the popup closes (11-87), where the caller reads and checks it. Back closes it
// with the caller's text unchanged. The caller's screen hides while it shows (11-99, 11-98): back closes only the popup.
public class MobileInputMediator : BaseMediator
{
    protected UIInput m_target;

    public MobileInputMediator(GameObject viewComponent) :
        base("MobileInputUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-86",
            "01-08",
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-86":
                m_target = notification.Body as UIInput;
                SendNotification("11-99", null, CALLER_UI);
                showUI(true, true);
                UIInput input = m_ui.GetWidget<UIInput>("txtInput");
                input.value = m_target.value;
                input.onSubmit.Clear();
                input.onSubmit.Add(new EventDelegate(onSubmit));
                break;
            case "01-08":
                close(true);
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

    protected void onSubmit()
    {
        if (!m_isShow)
        {
            return;
        }
        m_target.value = UIInput.current.value;
        close(false);
    }

    protected string CALLER_UI
    {
        get { return m_target.GetComponentInParent<TabPanel>().name; }
    }

    protected void close(bool playSoundEffect)
    {
        if (!m_isShow)
        {
            return;
        }
        returnUI("11-87", playSoundEffect);
        SendNotification("11-98", null, CALLER_UI);
    }
}
