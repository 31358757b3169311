/*
 * Shows a QR code built from the notification Type string, and fills either a doctor panel or a
 * story-node panel from the Body. It also lets the user capture the screen for sharing. Pressing
 * btnOk sets m_shotting, slides the button down and starts captureScreenshot. That coroutine
 * writes a JPG into the temporary cache, freezes the UI and sends MSG_ON_SHARE_BAR_UI with fromTy
 * and the file path. MSG_OFF_SHARE_BAR_UI slides the button back and unfreezes, while onReturn
 * releases the QR texture when the view closes.
 */
using System.Collections.Generic;
using UnityEngine;
using PELTARO;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections;
using GameLogic.BinaryConfig;

public class QRShowMediator : BaseMediator
{
    protected Texture2D m_qrTex;
    protected Texture2D m_screenShot;
    /// <summary>
    /// True from the btnOk press until captureScreenshot finishes; while it is set, background
    /// clicks do not close the view mid-capture.
    /// </summary>
    protected bool      m_shotting;

    /// <summary>
    /// Sent as the Type of MSG_ON_SHARE_BAR_UI; when the Body is neither a DoctorVO nor a string,
    /// it keeps the value from the previous show.
    /// </summary>
    private string fromTy = string.Empty;

    public QRShowMediator(GameObject viewComponent) : base("QRShow", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            MsgEnums.MSG_ON_QR_SHOW,
            MsgEnums.MSG_TURN_BACK,
            MsgEnums.MSG_OFF_SHARE_BAR_UI,
            "18-13",
        };
    }

    public override void HandleNotification(INotification notification)
    {
        switch(notification.Name)
        {
            case MsgEnums.MSG_ON_QR_SHOW:
            {
                showUI(true,true);

                showQRCode(notification.Type);
                // Resets the button to its resting spot, because the capture and share-bar
                // handlers move it by 500 units relative to wherever it currently is.
                m_ui.GetWidget<Transform>("btnOk").localPosition = new Vector3(0,-415f,0);

                // Cleared before adding, so that each show leaves a single click handler instead
                // of stacking one more delegate per show.
                m_ui.GetWidget<UIEventTrigger>("background").onClick.Clear();
                m_ui.GetWidget<UIEventTrigger>("background").onClick.Add(new EventDelegate(delegate()
                {
                    if(!m_shotting)
                    {
                        onReturn();
                    }
                }));

                if(notification.Body is DoctorVO)
                {
                    m_ui.GetWidget<Transform>("doctorUI").gameObject.SetActive(true);
                    m_ui.GetWidget<Transform>("storyUI").gameObject.SetActive(false);
                    SetHandbookDetail(notification.Body as DoctorVO);
                    fromTy = "QRDO";
                }
                else if( notification.Body is string)
                {
                    
                    m_ui.GetWidget<Transform>("doctorUI").gameObject.SetActive(false);
                    m_ui.GetWidget<Transform>("storyUI").gameObject.SetActive(true);

                    StoryNodeVO storyNode = m_pxTimeline.GetStoryNodeById((notification.Body as string));
                    m_ui.GetWidget<UI2DSprite>("storyImg").sprite2D = ImageList.Instance.GetImage(storyNode.GetIconName());
                    m_ui.GetWidget("txtNodeName").SetValue((string)storyNode.m_displayName);
                    fromTy = "QRST";
                }

                m_ui.GetWidget("deadline").SetValue(string.Format(Localization.Get("lzl_22"),m_pxBridge.NET_TIME.ToLocalTime().ToString("yyyy.M.d")));

                string channelMark = " [" + GameChannelMgr.SharedInstance.ChannelMark + "]";
                m_ui.GetWidget("txtVersion").SetValue(Application.version + channelMark);

                m_ui.GetWidget<UIButton>("btnOk").onClick.Clear();
                m_ui.GetWidget<UIButton>("btnOk").onClick.Add(new EventDelegate(delegate()
                {
                    m_shotting = true;
                    // Slides the button 500 units down over 0.2 s; the coroutine waits 0.45 s,
                    // which is longer than the tween, so the button is out of the captured frame.
                    TweenPosition.Begin(m_ui.GetWidget<Transform>("btnOk").gameObject ,0.2f,m_ui.GetWidget<Transform>("btnOk").localPosition - new Vector3(0,500f,0));
                    startCoroutine(captureScreenshot());
                }));
            }
            break;

            case MsgEnums.MSG_TURN_BACK:
            {
                if(m_isShow && !m_freeze)
                {
                    onReturn();
                }
            }
            break;

            case MsgEnums.MSG_OFF_SHARE_BAR_UI:
            {
                if(m_ui.gameObject.activeSelf)
                {
                    // Reverses the 500-unit move made on the btnOk press, but only while the view
                    // is active.
                    TweenPosition.Begin(m_ui.GetWidget<Transform>("btnOk").gameObject ,0.2f,m_ui.GetWidget<Transform>("btnOk").localPosition + new Vector3(0,500f,0));
                    unfreezeUI();
                }
            }
            break;

            case "18-13":
            {
                // onReturn already calls returnUI; m_freeze is cleared before the second returnUI
                // call.
                onReturn();
                m_freeze = false;

                returnUI(MsgEnums.MSG_OFF_QR_SHOW,true);
            }
            break;
        }
    }

    public override void OnRegister()
    {
        initUI(false,true);
        initProxy("proxy_timeline");
    }

    #region Modules

    protected void onReturn()
    {
        m_ui.GetWidget<UITexture>("QRCode").mainTexture = null;
        GameObject.Destroy(m_qrTex);
        m_qrTex = null;
        
        returnUI(MsgEnums.MSG_OFF_QR_SHOW,true);
    }

    protected void showQRCode(string info)
    {
        // Level Q is used for strings of up to 30 characters and L for longer ones, e.g. a
        // 40-character info gets L; the result is a 256x256 texture.
        m_qrTex = Antares.QRCode.QRCodeProcessor.Encode(info,256,256,info.Length <= 30 ? Antares.QRCode.ErrorCorrectionLevel.Q : Antares.QRCode.ErrorCorrectionLevel.L,"ISO-8859-1");
        // Point filtering keeps module edges sharp when the texture is scaled on screen.
        m_qrTex.filterMode = FilterMode.Point;
        m_qrTex.wrapMode = TextureWrapMode.Clamp;
        m_qrTex.Apply();

        UITexture texture = m_ui.GetWidget<UITexture>("QRCode");
        texture.mainTexture = m_qrTex;
    }

    public void SetHandbookDetail(DoctorVO _doctorVO)
    {
        UICommonMethod.SetHandbookDoctorInfos(m_ui,_doctorVO);
        m_ui.GetWidget<SkilledField>("SkilledField").SetHandBookDoctorSkill2(_doctorVO,true);
        m_ui.GetWidget<PropertyField>("PropertyField").SetDoctorProperty(_doctorVO);
    }

    protected IEnumerator captureScreenshot()
    {
        yield return new WaitForSeconds(0.45f);

        // ReadPixels must run after the frame has been rendered, otherwise it reads an incomplete
        // buffer.
        yield return new WaitForEndOfFrame();

        // Releases any texture left from an earlier capture before allocating a full-screen one.
        GameObject.DestroyImmediate(m_screenShot);
        m_screenShot = new Texture2D(Screen.width,Screen.height,TextureFormat.RGB24,false);
        m_screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);
        m_screenShot.Apply();
        byte[] bytes = m_screenShot.EncodeToJPG();
        string filename = Application.temporaryCachePath + "/QRshot.jpg";
        try
        {
            System.IO.File.WriteAllBytes(filename, bytes);
        }
        catch(System.Exception)
        {
        }

        // The UI stays frozen until MSG_OFF_SHARE_BAR_UI arrives; a failed write is ignored, and
        // the path is sent anyway.
        freezeUI();
        SendNotification(MsgEnums.MSG_ON_SHARE_BAR_UI, fromTy, filename);

        // The pixels already live in the written file, so only the path is passed on and the
        // texture can go.
        GameObject.Destroy(m_screenShot);
        m_shotting = false;
    }
    #endregion
}
