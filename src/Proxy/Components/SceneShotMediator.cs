/*
 * Runs the screenshot-sharing screen. It shows the texture passed in the show notification, then
 * stamps the date and a locale-specific overlay image. Pressing OK starts a coroutine that
 * captures the screen area between two marker widgets, writes it as a JPG to the temporary cache,
 * freezes this UI and opens the share bar with the file path. Closing the share bar unfreezes the
 * screen. The shotting flag blocks leaving the screen from the moment OK is pressed until the
 * capture coroutine ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class SceneShotMediator : BaseMediator
{
    //截图
    protected Texture2D m_screenShot; //截图组件

    /// <summary>
    /// Set when OK is clicked and cleared at the end of captureScreenshot. Every return path checks
    /// it.
    /// </summary>
    bool shotting = false;
    public SceneShotMediator(GameObject viewComponent)
        : base("SceneShotUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            MsgEnums.MSG_ON_SCENE_SHOT_UI,
            MsgEnums.MSG_TURN_BACK,
            MsgEnums.MSG_OFF_SHARE_BAR_UI
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case MsgEnums.MSG_ON_SCENE_SHOT_UI:
                {
                    showUI(true, true);
                    setTxt();
                    // Clearing first keeps repeated shows from stacking duplicate click handlers.
                    m_ui.GetWidget<UIEventTrigger>("ReturnClick").onClick.Clear();
                    m_ui.GetWidget<UIEventTrigger>("ReturnClick").onClick.Add(new EventDelegate(delegate()
                    {
                        if (!shotting)
                        {
                            this.onReturn();
                        }
                    }));
                    m_ui.GetWidget<UIButton>("btnOk").onClick.Clear();
                    m_ui.GetWidget<UIButton>("btnOk").onClick.Add(new EventDelegate(delegate(){

                        shotting = true;
                        AudioMgr.SharedInstance.PlayButtonClickSE();
                        //坐标需要重置
                        Vector3 _shotStart = GameObject.Find("UICamera").GetComponent<Camera>().WorldToScreenPoint(m_ui.GetWidget<UITexture>("shotStart").transform.position);
                        Vector3 _shotEnd = GameObject.Find("UICamera").GetComponent<Camera>().WorldToScreenPoint(m_ui.GetWidget<UITexture>("shotEnd").transform.position);

                        startCoroutine(captureScreenshot(new Rect(_shotStart.x, _shotStart.y, _shotEnd.x - _shotStart.x, _shotEnd.y - _shotStart.y)));
                        }));

                    // The body must be a Texture2D. Any other type leaves the widget with null.
                    m_ui.GetWidget<UITexture>("ScreenShot").mainTexture = notification.Body as Texture2D;
                    break;
                }
            case MsgEnums.MSG_TURN_BACK:
                {
                    // Back is ignored while frozen, which is the state while the share bar is
                    // open.
                    if (m_isShow && !m_freeze)
                    {
                        this.onReturn();
                    }
                    break;
                }
            case MsgEnums.MSG_OFF_SHARE_BAR_UI:
                {
                    unfreezeUI();
                    break;
                }
        }
    }

    protected void onReturn()
    {
        if (shotting)
            return;
        returnUI(MsgEnums.MSG_OFF_SCENE_SHOT_UI, true);
    }

    public void setTxt()
    {
        // Dot-separated year, month and day, with no leading zeros on month or day.
        m_ui.GetWidget<UILabel>("TimeTxt").text = string.Format("{0:yyyy.M.d}", DateTime.Now);
        if(LocalizeMgr.SharedInstance.IsChinese)
        {
            m_ui.GetWidget<UITexture>("AddTxt").mainTexture = ResourceCache.Load<Texture2D>("Images/HH_chinese", true); 
        }
        else {
            m_ui.GetWidget<UITexture>("AddTxt").mainTexture = ResourceCache.Load<Texture2D>("Images/HH_english", true);
        }
        
    }

    public override void OnRegister()
    {
        this.initUI(false, true);
        initProxy(ProxyName.PROFILE_PROXY);
    }

    /// <summary>
    /// 申请截图
    /// </summary>
    private IEnumerator captureScreenshot(Rect rect)
    {

        // The delay and the end-of-frame wait let ReadPixels read a fully rendered frame.
        yield return new WaitForSeconds(0.45f);
        yield return new WaitForEndOfFrame();
        UnityEngine.Object.DestroyImmediate(m_screenShot);
        // Uses RGB24 with no alpha and no mipmaps, sized to the capture rectangle.
        m_screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        // Copies the screen rectangle into the texture at (0,0). Apply uploads it before encoding.
        m_screenShot.ReadPixels(rect, 0, 0);
        m_screenShot.Apply();
        byte[] bytes = m_screenShot.EncodeToJPG();

        // Uses a fixed name, so each capture overwrites the previous file.
        string filename = Application.temporaryCachePath + "/Camerashot.jpg";

        try
        {
            System.IO.File.WriteAllBytes(filename, bytes);
        }
        catch (Exception)
        {

        }
        // Freezes this UI while the share bar is open, and MSG_OFF_SHARE_BAR_UI undoes it. The
        // path is sent as the Type.
        freezeUI();
        SendNotification(MsgEnums.MSG_ON_SHARE_BAR_UI, "ST", filename);
        // The texture is no longer needed once its JPG bytes exist.
        UnityEngine.Object.Destroy(m_screenShot);
        shotting = false;
    }
}
