/*
 * Drives the login screen. Start either opens the loading view at once, when Loading.m_autoLoad is
 * 0 and LoginMgr reports login done, or hands control to LoginMgr.Init. The view's buttons forward
 * to LoginMgr. Callers reach the screen through the static Instance to show message boxes and the
 * upload code, or to start loading. Awake wires the message box buttons once, and each MessageBox
 * call replaces the pending OK and cancel actions.
 */
#define MSDK // 游客登录（LoginMgr.LoginInOfflineMode 只在 MSDK 下编入调用）
using System;
using UnityEngine;

/// <summary>
/// 登录界面（LoadingScene）：登录/游客按钮、提示框、存档上传码；登录完成后打开加载界面
/// 游戏场景里没有它，那里 Login.Instance 为 null
/// </summary>
public class Login : MonoBehaviour
{
    public static Login Instance { get; private set; }

    public GameObject m_btnLogin;       // 登录按钮（和游客按钮）
    public GameObject m_msgBox;         // 提示框
    public UILabel m_txtMsg;
    public UIButton m_btnOk;
    public UIButton m_btnCancel;
    public UILabel m_txtUploadCode;     // 存档已上传（本机游戏锁定）时显示的上传码
    public GameObject m_loading;        // 加载界面（Loading），打开后开始加载游戏

    private Action m_onOk;
    private Action m_onCancel;

    void Awake()
    {
        Instance = this;
        // The lambdas read m_onOk and m_onCancel when clicked, not when added, so the actions of
        // the latest MessageBox call are the ones run.
        m_btnOk.onClick.Add(new EventDelegate(() => closeMsgBox(m_onOk)));
        m_btnCancel.onClick.Add(new EventDelegate(() => closeMsgBox(m_onCancel)));
    }

    // 从游戏重新加载（Loading.m_autoLoad 为 0）时已登录，直接加载游戏；否则登录
    void Start()
    {
        if (Loading.m_autoLoad == 0 && LoginMgr.instance.loginDone)
            startLoad();
        else
            LoginMgr.instance.Init();
    }

    // 视图里按钮的回调
    void onClickLogin()
    {
        LoginMgr.instance.OnLogin();
    }

    void onClickGuest()
    {
        LoginMgr.instance.LoginInOfflineMode();
    }

    void OnDestroy()
    {
        // Clears Instance only if it still points here, so a newer Login that already set Instance
        // in its Awake is not wiped.
        if (Instance == this)
            Instance = null;
    }

    // 提示框：没有取消回调时只有确定按钮
    public void MessageBox(string msg, Action onOk, Action onCancel = null)
    {
        m_onOk = onOk;
        m_onCancel = onCancel;
        m_txtMsg.text = msg;
        m_btnCancel.gameObject.SetActive(onCancel != null);
        m_msgBox.SetActive(true);
    }

    public void SetLoginButtonState(bool enable)
    {
        m_btnLogin.SetActive(enable);
    }

    // 上传失败时 code 为空
    public void SetSaverUploadCode(string code)
    {
        // Null shows as empty text, and the label hides for null or empty, so a failed upload also
        // clears an earlier code.
        m_txtUploadCode.text = code ?? string.Empty;
        m_txtUploadCode.gameObject.SetActive(!string.IsNullOrEmpty(code));
    }

    public void startLoad()
    {
        // Hides the login buttons before the loading view opens, so no login can start while
        // loading.
        SetLoginButtonState(false);
        m_loading.SetActive(true);
    }

    private void closeMsgBox(Action callback)
    {
        // The box closes before the callback runs, so a callback may open a new MessageBox without
        // it being hidden again.
        m_msgBox.SetActive(false);
        if (callback != null)
            callback();
    }
}
