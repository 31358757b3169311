/*
 * Runs a QR-code scanning screen as a PureMVC mediator. On MSG_ON_QR_SCAN it shows the UI, opens a
 * rear-facing camera (or the first device) into the CameraTex widget, and wires the image button
 * to the Android gallery picker. Frames are used only after the resizeCamera coroutine sets
 * m_camAvailable. From then on, each MSG_TIME_TICK re-orients the preview and copies the frame
 * into m_camBuffer, and the frame is converted and decoded inside ThreadMgr.RunAsThread. A decoded
 * frame, a picked image or MSG_TURN_BACK all end in onReturn, which releases the camera and stores
 * m_qrResult on m_pxBridge.
 */
using System.Collections.Generic;
using UnityEngine;
using PELTARO;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using GameLogic.BinaryConfig;

public class QRScanMediator : BaseMediator
{
    /// <summary>
    /// Live camera feed, null when no camera is open; resizeCamera checks for null to notice that
    /// destroyCamera ran while it was waiting.
    /// </summary>
    protected WebCamTexture m_camTex;
    /// <summary>
    /// World rotation of the CameraTex transform, captured once in OnRegister; each tick's
    /// orientation is built on top of it so angles don't accumulate.
    /// </summary>
    protected Quaternion m_baseRotation;
    protected Transform m_camTransform;
    /// <summary>
    /// Set true only at the end of resizeCamera and cleared at scan start and by destroyCamera; it
    /// gates tick decoding and resume handling.
    /// </summary>
    protected bool m_camAvailable;
    /// <summary>
    /// Readable copy of the current frame, reused across ticks and recreated only when the feed
    /// resolution changes.
    /// </summary>
    protected Texture2D m_camBuffer;
    /// <summary>
    /// Decoded text, "ERR" after a failed gallery decode, or null when nothing was read; onReturn
    /// publishes it unchanged.
    /// </summary>
    protected string m_qrResult;
	/// <summary>
	/// Shared pixel array: filled from a frame, replaced by convertQrCode's output, then written
	/// back into a buffer by the decode callback; the camera and gallery paths both use it.
	/// </summary>
	protected Color32[] m_qrCodePixel;

    public QRScanMediator(GameObject viewComponent) : base("QRScan", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            MsgEnums.MSG_ON_QR_SCAN,
            MsgEnums.MSG_RESUME_GAME,
            MsgEnums.MSG_TIME_TICK,
            MsgEnums.MSG_TURN_BACK,
        };
    }

    public override void HandleNotification(INotification notification)
    {
        // Any exception in a handler is swallowed, so a failing widget lookup leaves the screen in
        // whatever state it had reached.
        try
        {
            switch(notification.Name)
            {
                case MsgEnums.MSG_ON_QR_SCAN:
                {
                    showUI(true,true);

                    m_ui.GetWidget<Transform>("btnCancel").gameObject.SetActive(false); //扫描页面不显示取消按钮
                    // Cleared first so ticks don't decode until resizeCamera confirms a real size,
                    // and an earlier scan's result isn't returned again.
                    m_camAvailable = false;
                    m_qrResult = null;
                    if(openCamera())
                    {
                        m_ui.GetWidget("CameraTex").SetEnable(true);
                        m_ui.GetWidget("labelNoCamera").SetEnable(false);
                    }
                    else
                    {
                        m_ui.GetWidget("CameraTex").SetEnable(false);
                        m_ui.GetWidget("labelNoCamera").SetEnable(true);
                        m_camTex = null;
                    }

                    // Each press subscribes the handler again; OnImagePicked unsubscribes itself
                    // once the picker answers.
                    m_ui.GetWidget("btnImage").SetButtonCallback(() =>
                    {
                       
                        SA.Common.Pattern.Singleton<AndroidCamera>.Instance.OnImagePicked += OnImagePicked;
                        SA.Common.Pattern.Singleton<AndroidCamera>.Instance.GetImageFromGallery();
                        
						m_pxBridge.NOT_AD = true;
                        
                    });
                }
                break;

                case MsgEnums.MSG_TIME_TICK:
                {
                    // Decode errors are dropped, so a bad frame simply gets retried on the next
                    // tick.
                    if(m_isShow && m_camAvailable)
                    {
                        refreshCameraOrientation();
                        try
                        {
                            checkQRCode();
                        }
                        catch(System.Exception)
                        {
                        }
                    }
                }
                break;

                case MsgEnums.MSG_RESUME_GAME:
                {
                    // The camera is rebuilt from scratch on resume; destroyCamera clears
                    // m_camAvailable, and the restarted resizeCamera sets it again.
                    if(m_isShow && m_camAvailable)
                    {
                        destroyCamera();
                        openCamera();    
                    }
                }
                break;

                case MsgEnums.MSG_TURN_BACK:
                {
                    if(m_isShow)
                    {
                        onReturn();       
                    }
                }
                break;
            }
    	}
    	catch
    	{
    	}                          
    }

    public override void OnRegister()
    {
        initUI(false,true);
        initProxy();

        // Both the transform and its starting rotation are cached here for
        // refreshCameraOrientation.
        m_camTransform = m_ui.GetWidget<Transform>("CameraTex");
        m_baseRotation = m_camTransform.rotation;
    }

    #region Modules

    protected void onReturn()
    {
        // Destroying the camera first clears m_camAvailable, so no later tick starts a new decode
        // after the result is stored.
        destroyCamera();

        // The value may be null, a decoded text, or "ERR" from the gallery path.
        m_pxBridge.LAST_QR_TEXT = m_qrResult;
        returnUI(MsgEnums.MSG_OFF_QR_SCAN,true);
    }

    protected bool openCamera()
    {
        // These are only requested values; resizeCamera treats a reported 512x512 as not yet
        // started and waits.
        int width = 512;
        int height = 512;
        int targetFrameRate = 15;
        // Permission is sampled before Play and checked again after it.
        bool permited = PELTARO.Helper.HasCameraPermission();
        // An existing texture is reused; a device search happens only when none is held.
        if(m_camTex == null)
        {
            if(WebCamTexture.devices.Length > 0)
            {
                try
                {
                    // Takes the first device that isn't front-facing; if every device is
                    // front-facing, device 0 is used instead.
                    for(int i = 0; i < WebCamTexture.devices.Length; i++)
                    {
                        var device = WebCamTexture.devices[i];

                        if(!device.isFrontFacing)
                        {
                            m_camTex = new WebCamTexture(device.name,width,height,targetFrameRate);
                            break;
                        }
                    }
                    if(m_camTex == null)
                    {
                        m_camTex = new WebCamTexture(WebCamTexture.devices[0].name,width,height,targetFrameRate);
                    }
                }
                catch(System.Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            if(m_camTex == null)
            {
                Debug.LogError("Can't open webcam.");
                return false;
            }
        }

        if(!permited)
        {
            m_pxBridge.NOT_AD = true;
        }

        UITexture texture = m_ui.GetWidget<UITexture>("CameraTex");
        texture.mainTexture = m_camTex;
        m_camTex.Play();

        // Without permission after Play, the texture is destroyed and the open reports failure.
        if(!PELTARO.Helper.HasCameraPermission())
        {
            GameObject.Destroy(m_camTex);
            m_camTex = null;
            return false;
        }

        // True is returned before the feed is usable; m_camAvailable stays false until
        // resizeCamera finishes.
        startCoroutine(resizeCamera());
        return true;
    }

    protected System.Collections.IEnumerator resizeCamera()
    {
        //iPhone7会出现宽高为16x16的贴图，需要等到尺寸大于16才能正常使用
        while(m_camTex != null && ((m_camTex.width == 16 && m_camTex.height == 16) || (m_camTex.width == 512 && m_camTex.height == 512)))
        {
            // Polls every 0.3 s while the feed still reports 16x16 or the requested 512x512; the
            // loop also ends if destroyCamera nulls the texture.
            yield return new WaitForSeconds(0.3f);
        }

        // destroyCamera ran during the wait, so there is nothing to size.
        if(m_camTex == null)
        {
            yield break;
        }
        
        // Sizing and autofocus failures are ignored, and the camera is still marked available.
        try
        {
            resetTextureSize();

            EnableAutofocus();
        }
        catch(System.Exception)
        {
        }

        m_camAvailable = true;
    }

    /// <summary>
    /// Walks from the current Unity activity through its mUnityPlayer field and that object's "y"
    /// list, then hands the "a" field of the list's first entry to the static enableAutofocus Java
    /// method. Returns early on an empty list.
    /// </summary>
    private void EnableAutofocus()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");           
        AndroidJavaObject unityPlayer = jo.Get<AndroidJavaObject>("mUnityPlayer");
        AndroidJavaObject cameraList = unityPlayer.Get<AndroidJavaObject>("y"); 
        int cameraCount = cameraList.Call<int>("size"); 
        if(cameraCount == 0)
		{
			return;
		}

        AndroidJavaObject cameraEntry = cameraList.Call<AndroidJavaObject>("get" , 0);
        AndroidJavaObject camera = cameraEntry.Get<AndroidJavaObject>("a");
        AndroidJavaClass jcc = new AndroidJavaClass("org.example.ScriptBridge.JavaClass");
        jcc.CallStatic("enableAutofocus" , camera);
    }

    protected void destroyCamera()
    {
        // The widget is cleared even when no camera is held, so it never keeps a destroyed
        // texture.
        UITexture texture = m_ui.GetWidget<UITexture>("CameraTex");
        texture.mainTexture = null;
		if(m_camTex != null)
		{
	        m_camTex.Stop();
	        m_camAvailable = false;
	        // Freed immediately, so a following openCamera, as on resume, starts with an empty
	        // slot.
	        GameObject.DestroyImmediate(m_camTex);
	        m_camTex = null;
        }
    }

    /// <summary>
    /// Scales the feed to cover the background: the side whose ratio is tighter matches the layout
    /// and the other overflows. Example: background 720x1280 (0.5625), unrotated feed 1280x720
    /// (1.778); 0.5625 &lt; 1.778, so height is 1280 and width is 1280*1.778, about 2276.
    /// </summary>
    protected void resetTextureSize()
    {
        UIWidget background = m_ui.GetWidget<UIWidget>("background");
        UITexture texture = m_ui.GetWidget<UITexture>("CameraTex");

        Vector2 layoutSize = new Vector2(background.width,background.height);
        Vector2 resultSize;
        // At 90 or -90 degrees the feed's width and height swap on screen.
        if(m_camTex.videoRotationAngle == 90 || m_camTex.videoRotationAngle == -90)
        {
            resultSize = new Vector2(m_camTex.height,m_camTex.width);
        }
        else
        {
            resultSize = new Vector2(m_camTex.width,m_camTex.height);   
        }

        float width = 0.0f;
        float height = 0.0f;

        if((layoutSize.x / layoutSize.y) < (resultSize.x / resultSize.y))
        {
            height = layoutSize.y;
            width = height * (resultSize.x / resultSize.y);
        }
        else
        {
            width = layoutSize.x;
            height = width * (resultSize.y / resultSize.x);
        }

        // The widget is sized before rotation, so for 90 or -90 the screen size is swapped back;
        // refreshCameraOrientation then turns it upright.
        if(m_camTex.videoRotationAngle == 90 || m_camTex.videoRotationAngle == -90)
        {
            texture.height = Mathf.RoundToInt(width);
            texture.width = Mathf.RoundToInt(height);   
        }
        else
        {
            texture.width = Mathf.RoundToInt(width);
            texture.height = Mathf.RoundToInt(height);   
        }
    }

    protected void refreshCameraOrientation()
    {
        try 
        {
            // Rebuilt from identity and m_baseRotation each tick, so the result is absolute; a
            // vertically mirrored feed gets a y scale of -1.
            m_camTransform.localRotation = Quaternion.identity;
            m_camTransform.rotation = m_baseRotation * Quaternion.AngleAxis(m_camTex.videoRotationAngle,Vector3.back);
            float vScale = m_camTex.videoVerticallyMirrored ? -1.0f : 1.0f;
            m_camTransform.localScale = new Vector3(1.0f,vScale,1.0f);
        }
        catch(System.Exception)
        {
        }
    }

    protected void checkQRCode()
    {
        // Created on first use or when the feed resolution changes, and the old buffer is
        // destroyed.
        if(m_camBuffer == null || m_camTex.width != m_camBuffer.width || m_camTex.height != m_camBuffer.height)
        {
            if(m_camBuffer != null)
            {
                GameObject.Destroy(m_camBuffer);
            }

            m_camBuffer = new Texture2D(m_camTex.width,m_camTex.height,TextureFormat.RGB24,false);
            m_camBuffer.wrapMode = TextureWrapMode.Clamp;
            m_camBuffer.filterMode = FilterMode.Point;
        }

        // A mirrored feed is copied one row at a time with GetPixels; otherwise the whole frame
        // goes in one GetPixels32 call.
        if(m_camTex.videoVerticallyMirrored)
        {
            int cw = m_camTex.width;
            int ch = m_camTex.height;
            for(int i = 0; i < ch; i++)
            {
                m_camBuffer.SetPixels(0,i,cw,1,m_camTex.GetPixels(0,i,cw,1));
            }
        }
        else
        {
            m_camBuffer.SetPixels32(m_camTex.GetPixels32());
        }
        // Apply commits the copied pixels before they are read back below.
        m_camBuffer.Apply();

		//按byte进行操作，速度相对较快
		m_qrCodePixel = m_camBuffer.GetPixels32();

		//由于QR库只能识别黑白图，需要将我们的高清照片进行压缩，并通过上下限判定方式，压成黑白图
		ThreadMgr.SharedInstance.RunAsThread(delegate()
		{
			// convertQrCode stores converted pixels in m_qrCodePixel before this callback runs,
			// which writes them into m_camBuffer and decodes. A reader exception or null result
			// only ends this attempt.
			convertQrCode(m_qrCodePixel, delegate()
			{
				m_camBuffer.SetPixels32(m_qrCodePixel);
				Antares.QRCode.Result result = null;
				try
				{
					result = Antares.QRCode.QRCodeProcessor.Decode(m_camBuffer);
				}
				catch (Antares.QRCode.QRCodeReaderException)
				{
				}
                	
				if(result == null)
				{
	                return;
				}

				// The first successful decode closes the scanner.
				m_qrResult = result.Text;
				onReturn();
			});
		});
    }
    
    /// <summary>
    /// Decodes one picked image like a camera frame, but in its own buffer, and always leaves the
    /// screen: with the text, or "ERR" on failure. The picked texture and the buffer are destroyed
    /// before onReturn.
    /// </summary>
    public void textureLoaded(Texture2D texture)
    {
        if(texture == null)
        {
            return;
        }
        
        Texture2D tempBuffer = new Texture2D(texture.width, texture.height, TextureFormat.RGB24, false);
        tempBuffer.wrapMode = TextureWrapMode.Clamp;
        tempBuffer.filterMode = FilterMode.Point;
        tempBuffer.SetPixels32(texture.GetPixels32());
        tempBuffer.Apply();
        m_qrCodePixel = tempBuffer.GetPixels32();
        
		ThreadMgr.SharedInstance.RunAsThread(delegate()
		{
			convertQrCode(m_qrCodePixel, delegate()
			{
				tempBuffer.SetPixels32(m_qrCodePixel);
				Antares.QRCode.Result result = null;
				try
				{
                    result = Antares.QRCode.QRCodeProcessor.Decode(tempBuffer);
				}
				catch (Antares.QRCode.QRCodeReaderException ex)
				{
					Debug.Log(ex.Message);
				}
				
				if(result == null)
				{
                    m_qrResult = "ERR";
				}
                else
                {
				    m_qrResult = result.Text;
                }
				Object.DestroyImmediate(texture);
				Object.DestroyImmediate(tempBuffer);
				onReturn();
			});
		});
    }
    
	/// <summary>
	/// Decodes only when the pick succeeded, but unsubscribes either way so later presses don't
	/// stack handlers; after a failed pick the screen stays open.
	/// </summary>
	private void OnImagePicked(AndroidImagePickResult result)
	{	
		Debug.Log("OnImagePicked");
        
		if(result.IsSucceeded)
		{
            textureLoaded(result.Image);
		}
		
		SA.Common.Pattern.Singleton<AndroidCamera>.Instance.OnImagePicked -= OnImagePicked;
	}
    
	protected void OnImagePickedIos(string imagePath)
	{
               
	}

    /// <summary>
    /// The result goes into m_qrCodePixel instead of being returned; the continuation is passed to
    /// ThreadMgr.CallAction rather than invoked directly.
    /// </summary>
    protected void convertQrCode(Color32[] pixel, System.Action onConverted)
    {
        m_qrCodePixel = GameUtils.Convert2QrTexture(pixel);
        ThreadMgr.SharedInstance.CallAction(onConverted);
    }
    #endregion
}
