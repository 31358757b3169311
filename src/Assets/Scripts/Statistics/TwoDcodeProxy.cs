/*
 * Decides whether the cached market image at temporaryCachePath/downloadurl.jpg must be fetched
 * again. A changed URL or a missing file stores the new URL and sends "26-01" with it. With the
 * same URL and an existing file, the file's MD5 is compared against the expected hash. A readable
 * file whose hash differs resends "26-01"; otherwise "26-02" is sent.
 */
using LitJson;
using PureMVC.Patterns;
using UnityEngine;

public class TwoDcodeProxy : Proxy
{
    protected AllSaveData m_saveData;
    protected ProfileVO m_profileVO;
    protected ParseInstanceCollection m_collection;

    public TwoDcodeProxy() : base("proxy_twodcode")
    {

    }

    public void LoadSaveData(AllSaveData save)
    {
        m_saveData = save;
        m_profileVO = save.m_profileVO;
    }

    public void UpdateMarketUrl(string imageUrl, string md5)
    {
        if (imageUrl != m_profileVO.m_marketUrl || !System.IO.File.Exists(Application.temporaryCachePath + "/downloadurl.jpg"))
        {
            m_profileVO.m_marketUrl = imageUrl;
            SendNotification("26-01", imageUrl);
        }
        else
        {
            if (System.IO.File.Exists(Application.temporaryCachePath + "/downloadurl.jpg"))
            {
                byte[] bytes = null;
                try
                {
                    bytes = System.IO.File.ReadAllBytes(Application.temporaryCachePath + "/downloadurl.jpg");
                }
                catch (System.Exception error)
                {
                    Debug.Log("[TwoDcodeProxy]: UpdateMarketUrl failed. " + error);
                }

                // Error caused by reload marketurl texture might broken.
                string remoteMD5 = MD5Tool.GetMD5(bytes);
                // Only bytes that were read and hash differently trigger a reload. A failed read
                // leaves bytes null and continues to "26-02".
                if (bytes != null && remoteMD5 != md5)
                {
                    SendNotification("26-01", imageUrl);
                    return;
                }
            }
            
            SendNotification("26-02");
        }
    }
}
