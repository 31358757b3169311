using System;

// A message box request (11-17 and friends): title, text, the OK / cancel callbacks and the button captions.
public class MsgBoxInfo
{
    public string m_title;
    public string m_info;
    public Action m_okCallback;
    public Action m_cancelCallback;
    public string m_okText;         // null: the box's own caption
    public string m_cancelText;
    public bool m_returnUI;         // the back key closes the box as Cancel; false: the player must press a button

    public MsgBoxInfo(string title, string info, Action action = null, Action cancelAction = null, bool returnUI = true)
    {
        m_title = title;
        m_info = info;
        m_okCallback = action;
        m_cancelCallback = cancelAction;
        m_returnUI = returnUI;
    }

    public MsgBoxInfo SetButtonsText(string okText, string cancelText = null)
    {
        m_okText = okText;
        m_cancelText = cancelText;
        return this;
    }
}
