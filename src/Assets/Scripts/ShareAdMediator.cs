/*
 * A share-ad screen for one SickVO, which must arrive through "23-01" before "11-68" opens the
 * screen, because refreshUI, setHeadIcon and the event sent on open all read it. The user can pick
 * a gallery image through AndroidCamera, then move and scale it with pinch and drag notifications
 * inside the TextureBg overlay. Confirming the image captures the screen area between iconStart
 * and iconEnd as the new patient picture. Sharing captures the area between sickStart and sickEnd
 * into a JPG in the temporary cache, freezes the UI and sends "11-78" with "AD" and that path;
 * "11-79" later unfreezes it. Separately, an image fetched from the profile's market URL is cached
 * as downloadurl.jpg and shown in twoDcode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Solrevio.HospitalMap;
using PureMVC.Interfaces;
using SA.Common.Pattern;
using Tacticsoft;
using UI;
using UnityEngine;

public class ShareAdMediator : BaseMediator
{
    /// <summary>
    /// Set by "23-01"; refreshUI, setHeadIcon, setIcon and onShare all dereference it without a
    /// null check.
    /// </summary>
    protected SickVO m_sickVO;

    /// <summary>
    /// Reused by every share capture: captureScreenshot destroys the previous texture before
    /// creating a new one.
    /// </summary>
    protected Texture2D m_screenShot;

    /// <summary>
    /// Stays assigned to sickPatient after a crop; the next crop destroys it before making a
    /// replacement.
    /// </summary>
    protected Texture2D m_screenShot2;

    /// <summary>
    /// Set when the gallery opens and cleared in the "01-08" branch; while set, "01-08" closes the
    /// overlay instead of leaving the screen.
    /// </summary>
    protected bool iconing;

    /// <summary>
    /// Last image passed to textureLoaded, destroyed by "01-08" while an image is being placed.
    /// </summary>
    private Texture2D m_pickedTexture;

    /// <summary>
    /// Makes the default picture, default texts and tutorial in setHeadIcon run only on the first
    /// open, so later opens keep what the user entered.
    /// </summary>
    protected bool m_isFirst = true;

    public ShareAdMediator(GameObject viewComponent)
        : base("ShareAdUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>
           {
               "11-68",
               "01-08",
               "23-01",
               "01-09",
               "21-02",
               "21-03",
               "26-01",
               "01-18",
               "26-02",
               "11-79",
               "11-87",
           };
    }
    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-68":
                SendNotification("25-02", "sharead");
                showUI(true);
                refreshUI();
                setHeadIcon();
                SendNotification("17-01", new EventsInfo("ShareHandbillBegin", m_sickVO.m_id));
                break;
            case "01-08":
                // Returning is skipped while m_freeze is set or while an image is being placed.
                if (m_isShow && !m_freeze && !iconing)
                {
                    onReturn();
                }
                else if (iconing)
                {
                    // Closes the placement overlay, releases the gesture lock and destroys the
                    // picked image.
                    m_ui.GetWidget("TextureBg").SetEnable(false);
                    GestureMgr.Instance.LockGestureEnable(false);
                    UnityEngine.Object.Destroy(m_pickedTexture);
                    iconing = false;
                }
                break;
            case "23-01":
                m_sickVO = notification.Body as SickVO;
                break;
            case "01-09":
                changeOrientation();
                break;
            case "21-02":
                onPinch(notification.Body as PinchGesture);
                break;
            case "21-03":
                onDrag(notification.Body as GestureVO);
                break;
            case "26-01":
                // A download only starts once a market URL is already stored; the notification
                // body is used as the URL.
                if(!string.IsNullOrEmpty(m_pxProfile.PROFILE_VO.m_marketUrl))
                GameFacade.Instance.StartCoroutine(download(notification.Body.ToString()));
                break;
            case "01-18":
                // Puts both inputs back to their default localized texts.
                m_ui.GetWidget<UIInput>("sickCusNameTxt").value = Localization.Get("lzl_1");
                m_ui.GetWidget<UIInput>("sickCusTxt").value = Localization.Get("lzl_0");
                break;
            case "26-02":
                setTwoDcodeLocal();
                break;
            case "11-79":
                unfreezeUI();
                break;
            case "11-87":
                // Runs the name proxy's filter over both inputs before unfreezing, ending the
                // freeze started by the InputClick handlers.
                FilterCusTxt();
                unfreezeUI();
                break;
            default:
                break;
        }
    }
    
    public override void OnRegister()
    {
        initUI(false, true);
        initProxy("proxy_save_data", "proxy_promotion", "proxy_twodcode", "proxy_profile", "proxy_name");
    }

    protected void onReturn()
    {
        returnUI("11-69", true);
    }

    protected void onPinch(PinchGesture gesture)
    {
        // Pinch and drag only act while the overlay is visible.
        if (!m_ui.GetWidget<Transform>("TextureBg").gameObject.activeSelf)
            return;
        
        // For example, a Delta of 30 adds 0.1 to both x and y scale, and a negative Delta shrinks
        // the image; nothing here clamps the scale.
        float v = gesture.Delta / 300f;
        m_ui.GetWidget<Transform>("TexturePre").localScale += new Vector3(v, v, 0);
    }

    protected void onDrag(GestureVO gesture)
    {
        if (!m_ui.GetWidget<Transform>("TextureBg").gameObject.activeSelf)
            return;
        // The drag delta is added directly to the local position; z is not changed.
        m_ui.GetWidget<Transform>("TexturePre").localPosition += new Vector3(gesture.m_deltaMove.x, gesture.m_deltaMove.y, 0);
    }
    
    protected void setHeadIcon()
    {
        if (m_isFirst)
        {
            //变更图片
            m_ui.GetWidget<UITexture>("sickPatient").mainTexture = ResourceCache.Load<Texture2D>("Images/shareHead2");
            m_ui.GetWidget<UIInput>("sickCusNameTxt").value = Localization.Get("lzl_1");
            m_ui.GetWidget<UIInput>("sickCusTxt").value = Localization.Get("lzl_0");
            // The tutorial is shown only when the promotion proxy reports a first share; its
            // button hides it again.
            if (m_pxPromotion.IS_FIRST_SHARE_AD)
            {
                m_ui.GetWidget("Tutorial").SetEnable(true);
                m_ui.GetWidget("TutorialBtn").SetTriggerCallback(() =>
                {
                    m_ui.GetWidget("Tutorial").SetEnable(false);
                });
            }
           m_isFirst = false;
       }
        
        // Every open starts with the placement overlay hidden.
        m_ui.GetWidget("TextureBg").SetEnable(false);
        // setIcon loads the patient icon one frame later.
        startCoroutine(setIcon());

        // Chinese locales show twoDcode with the Chinese background; all others hide it and use
        // the English background.
        if (LocalizeMgr.SharedInstance.IsChinese)
        {
            m_ui.GetWidget<UITexture>("twoDcode").gameObject.SetActive(true);
            m_ui.GetWidget<UITexture>("BackGround").mainTexture = ResourceCache.Load<Texture2D>("Images/adBackground");
        }
        else
        {
            m_ui.GetWidget<UITexture>("twoDcode").gameObject.SetActive(false);
            m_ui.GetWidget<UITexture>("BackGround").mainTexture = ResourceCache.Load<Texture2D>("Images/adBackground_eng");
        }
        // The click lists are cleared before adding, so reopening the screen does not stack
        // duplicate handlers.
        m_ui.GetWidget<UIEventTrigger>("InputClick1").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("InputClick1").onClick.Add(new EventDelegate(() =>
        {
            freezeUI();
            // The UI stays frozen until "11-87" or "11-79" arrives.
            SendNotification("11-86", m_ui.GetWidget<UIInput>("sickCusTxt"));
        }));
        m_ui.GetWidget<UIEventTrigger>("InputClick2").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("InputClick2").onClick.Add(new EventDelegate(() =>
        {
            freezeUI( );
            // Same as the first input, but passes "false" as the notification type.
            SendNotification("11-86", m_ui.GetWidget<UIInput>("sickCusNameTxt"), "false");
        }));
    }
    protected void FilterCusTxt()
    {
        m_ui.GetWidget<UIInput>("sickCusNameTxt").value = m_pxName.FilterString(m_ui.GetWidget<UIInput>("sickCusNameTxt").value);
        m_ui.GetWidget<UIInput>("sickCusTxt").value = m_pxName.FilterString(m_ui.GetWidget<UIInput>("sickCusTxt").value);
    }
    public void setTwoDcodeLocal()
    {
        // Reloads only from the cached file; with islocal set, download never uses the URL.
        if (System.IO.File.Exists(Application.temporaryCachePath + "/downloadurl.jpg"))
        {
            GameFacade.Instance.StartCoroutine(download(m_pxProfile.PROFILE_VO.m_marketUrl,true));
        }

    }
    protected void refreshUI()
    {
        m_ui.GetWidget("sickDescribe").SetValue(m_sickVO.m_describe);
        m_ui.GetWidget("sickName").SetValue(m_sickVO.m_displayName);
        m_ui.GetWidget("sickPatient").SetTriggerCallback(onClickPatientIcon);
        m_ui.GetWidget("btnReturn").SetButtonCallback(onReturn);
        m_ui.GetWidget("btnShare").SetButtonCallback(onShare);

        // The orientation is applied again on every refresh.
        changeOrientation();
    }

    protected void changeOrientation()
    {
        var orientation = GameFacade.Instance.SCREEN_ORIENTATION;
        // Orientation 1 swaps the background for Warning and 0 swaps them back; any other value
        // leaves both as they are.
        if (orientation == 1)
        {
            m_ui.GetWidget("BackGround").SetEnable(false);
            m_ui.GetWidget("Warning").SetEnable(true);
            return;
        }

        if (orientation == 0)
        {
            m_ui.GetWidget("BackGround").SetEnable(true);
            m_ui.GetWidget("Warning").SetEnable(false);
            return;
        }
    }
    
    //获取Icon图片
    protected IEnumerator setIcon()
    {
        // Loads Images/Patient/<m_id> one frame after the call.
        yield return null;
        m_ui.GetWidget<UITexture>("sickIcon").mainTexture = ResourceCache.Load<Texture>("Images/Patient/" + m_sickVO.m_id);
    }

    protected void onClickPatientIcon()
    {
        m_pxBridge.NOT_AD = true;
        iconing = true;
        // The handler is added on each click and removed in OnImagePicked after any result, so
        // each pick has one subscription.
        Singleton<AndroidCamera>.Instance.OnImagePicked += OnImagePicked;
        Singleton<AndroidCamera>.Instance.GetImageFromGallery();
    }

    protected void OnImagePicked(AndroidImagePickResult result)
    {
        Debug.Log("OnImagePicked");
        // On failure no overlay is shown, but iconing stays set until "01-08".
        if (result.IsSucceeded)
        {
            textureLoaded(result.Image);
        }
        Singleton<AndroidCamera>.Instance.OnImagePicked -= OnImagePicked;

    }

    protected void onShare()
    {
        // Both corners are turned into screen points; for example, start (100,200) and end
        // (500,800) give Rect(100,200,400,600).
        var startPos = GameObject.Find("UICamera").GetComponent<Camera>().WorldToScreenPoint(m_ui.GetWidget<UITexture>("sickStart").transform.position);
        var endPos = GameObject.Find("UICamera").GetComponent<Camera>().WorldToScreenPoint(m_ui.GetWidget<UITexture>("sickEnd").transform.position);
        startCoroutine(captureScreenshot(new Rect(startPos.x, startPos.y,endPos.x - startPos.x, endPos.y - startPos.y)));
        // The SickVO is handed to the promotion proxy and save data is written at the same time
        // the capture is scheduled.
        m_pxPromotion.SetSickVO(m_sickVO);

        var proxySaveData = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
        proxySaveData.Save();
    }

    protected void imagePickerChoseImage(string imagePath)
    {
        if (!m_ui.gameObject.activeSelf)
            return;
        if (imagePath == null)
            return;
    }

    //获取图片成功后刷新
    public void textureLoaded(Texture2D texture)
    {
        // The gesture lock stays on while the overlay is open and is released by confirm, cancel
        // or "01-08".
        GestureMgr.Instance.LockGestureEnable(true);
        m_ui.GetWidget("TextureBg").SetEnable(true);
        // Each new image starts at unit scale, centred.
        m_ui.GetWidget<Transform>("TexturePre").localScale = Vector3.one;
        m_ui.GetWidget<Transform>("TexturePre").localPosition = Vector3.zero;
        var texture2D = texture;
        m_ui.GetWidget<UITexture>("TexturePre").mainTexture = texture2D;
        for (int i = 0; i < 2; i++)
        {
            // Width is fixed at 695 and height keeps the aspect ratio: a 1000x500 image gives
            // 695x347 (347.5 truncated). Both passes set the same size.
            var temp = new Vector2(695, 695f * texture2D.height / texture2D.width);
            m_ui.GetWidget<UITexture>("TexturePre").width = (int)temp.x;
            m_ui.GetWidget<UITexture>("TexturePre").height = (int)temp.y;
        }

        m_ui.GetWidget("btnSure").SetButtonCallback(() =>
        {
            // The crop rect is built from iconStart and iconEnd in the same way that onShare
            // builds its rect.
            var startPos = GameObject.Find("UICamera").GetComponent<Camera>().WorldToScreenPoint(m_ui.GetWidget<UITexture>("iconStart").transform.position);
            var endPos = GameObject.Find("UICamera").GetComponent<Camera>().WorldToScreenPoint(m_ui.GetWidget<UITexture>("iconEnd").transform.position);
            startCoroutine(onGetIcon(new Rect(startPos.x, startPos.y, endPos.x - startPos.x, endPos.y - startPos.y), texture));
            GestureMgr.Instance.LockGestureEnable(false);
        });
        m_ui.GetWidget("btnCancel").SetButtonCallback(() =>
        {
            m_ui.GetWidget("TextureBg").SetEnable(false);
            GestureMgr.Instance.LockGestureEnable(false);
            // Cancel destroys the picked texture straight away.
            UnityEngine.Object.Destroy(texture);
        });
        m_pickedTexture = texture;
    }

    IEnumerator captureScreenshot(Rect rect)
    {
        // ReadPixels needs the finished frame, so the capture waits for the end of the frame.
        yield return new WaitForEndOfFrame();
        UnityEngine.Object.DestroyImmediate(m_screenShot);
        // The width and height are truncated to ints; the texture is RGB24 with no mipmaps.
        m_screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        m_screenShot.ReadPixels(rect, 0, 0);
        m_screenShot.Apply();

        byte[] bytes = m_screenShot.EncodeToJPG();
        string filename = Application.temporaryCachePath + "/Screenshot.jpg";
        try
        {
            // A failed write is swallowed, and "11-78" is still sent with the path.
            System.IO.File.WriteAllBytes(filename, bytes);
        }
        catch (Exception)
        {
 
        }
        // The UI stays frozen until ShareBarMediator sends "11-79".
        freezeUI();

        SendNotification("11-78", "AD", filename);
        // Only the JPG file is used after encoding, so the texture is released here.
        UnityEngine.Object.Destroy(m_screenShot);
    }

    protected IEnumerator onGetIcon(Rect rect, Texture2D t = null)
    {    
        yield return new WaitForEndOfFrame();
        UnityEngine.Object.DestroyImmediate(m_screenShot2);
        m_screenShot2 = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        m_screenShot2.filterMode = FilterMode.Bilinear;
        
        m_screenShot2.ReadPixels(rect,0,0);
        // Passing true as the second argument drops the CPU copy; the texture stays in use as the
        // sickPatient picture.
        m_screenShot2.Apply(false, true);
        m_ui.GetWidget<UITexture>("sickPatient").mainTexture = m_screenShot2;
        m_ui.GetWidget("TextureBg").SetEnable(false);
        // The source image is destroyed once the crop has been taken.
        if (t != null)
            UnityEngine.Object.DestroyImmediate(t);
    }

    /// <summary>
    /// In remote mode the URL is fetched, the bytes are cached at localPath and the URL is stored
    /// in the profile. In local mode the cached file is loaded only if it exists. Either result is
    /// then shown in twoDcode.
    /// </summary>
    public IEnumerator download(string url, bool islocal = false)
    {
        WWW www = null;
        var localPath = Application.temporaryCachePath + "/downloadurl.jpg";
        if (!islocal){
            www = new WWW(url);
            yield return www;
            // The URL is only stored after a download with no error and a texture.
            if (string.IsNullOrEmpty(www.error) && www.texture != null){
                byte[] bytes = www.bytes;
                try{
                    System.IO.File.WriteAllBytes(localPath, bytes);
                }catch (Exception){
                }
                m_pxProfile.PROFILE_VO.m_marketUrl = url;
            }
        }else{
            if (System.IO.File.Exists(localPath)){
                www = new WWW("file:///" + localPath);
                yield return www;
            }
        }
        // www stays null in local mode when no cached file exists, so nothing is shown.
        if (null != www){
            if (string.IsNullOrEmpty(www.error)){
                // Point filtering is set and the texture is applied non-readable before it is
                // shown.
                www.texture.filterMode = FilterMode.Point;
                www.texture.Apply(false, true);
                m_ui.GetWidget<UITexture>("twoDcode").mainTexture = www.texture;
                

            }else{
                // Errors are only logged, and the current twoDcode texture is kept.
                Debug.LogWarning(www.error);
            }
        }
    }
}
