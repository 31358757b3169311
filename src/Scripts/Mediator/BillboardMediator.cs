/*
 * Drives an announcement popup through PureMVC notifications: it opens, redraws, auto-pops or
 * closes the billboard view, and fills it from the billboard proxy's current announcement. An
 * automatic popup needs several things: the channel allows it, a new announcement exists, no
 * tutorial or other popup is active, and the hospital flag has been set by a delayed action after
 * "04-01". refreshUI places the buttons by copying positions from the marker widgets Position1 to
 * Position3. For image announcements, refreshUI starts download, which loads the texture from
 * memory, a cache file or the web, then re-enables OK.
 */
using System.IO;
using UnityEngine;


public class BillboardMediator : BaseMediator
{
    /// <summary>
    /// Set after an automatic popup so "01-05" does not reopen the board; cleared in OnRegister and
    /// when "10-20" arrives while hidden.
    /// </summary>
    protected bool m_newAnnouncementDisplayed;
    /// <summary>
    /// Stays false until the delayed action queued on "04-01" runs; until then popupBillboard never
    /// shows anything.
    /// </summary>
    protected bool m_hospitalCreated;
    public BillboardMediator(GameObject viewComponent) : base("BillboardUI", viewComponent) { m_viewObject = viewComponent; }
    public override System.Collections.Generic.IList<string> ListNotificationInterests() { return new System.Collections.Generic.List<string> { "11-60", "10-20", "01-05", "01-08", "04-01" }; }
    public override void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        switch (notification.Name)
        {
            case "11-60":
                {
                    showUI(true);
                    // The OK callback is rebound every time the board is shown.
                    m_ui.GetWidget("btnOk").SetButtonCallback(onConfirm);
                    refreshUI();
                    break;
                }
            case "10-20":
                {
                    // While visible, only redraw; while hidden, clear the flag so this new data
                    // may pop up once more.
                    if (m_isShow) refreshUI();
                    else
                    {
                        m_newAnnouncementDisplayed = false;
                        popupBillboard();
                    }
                    break;
                }
            case "01-05":
                {
                    if (!m_isShow && !m_newAnnouncementDisplayed)
                        popupBillboard();
                    break;
                }
            case "01-08":
                {
                    if (m_isShow) onReturn();
                    break;
                }
            case "04-01":
                {
                    // The flag is set through a "01-07" delayed action carrying 0.1f, not at once.
                    SendNotification("01-07", new DelayActionInfo(() =>
                    {
                        m_hospitalCreated = true;
                    }, 0.1f));
                    break;
                }

        }
    }

    public override void OnRegister()
    {
        initUI(false);
        initProxy(new string[] { "proxy_billboard", "proxy_profile", "proxy_remote_config" });
        m_newAnnouncementDisplayed = false;
    }

    protected void onReturn()
    {
        returnUI("11-61");
    }
    protected void popupBillboard()
    {
		if (!GameChannelMgr.SharedInstance.AllowAnnc)
        {
            return;
        }
        if (m_pxBillboard.HasNewAnnouncement() && !m_pxBridge.IN_TUTORIAL && !m_pxBridge.HAS_POPUP_UI && m_hospitalCreated)
        {
            // "11-60" is handled by this same mediator, which shows and fills the view; the flag
            // then blocks a repeat from "01-05".
            SendNotification("11-60");
            m_newAnnouncementDisplayed = true;
        }
    }
    protected void refreshUI()
    {
        AfficheVO curAfficheVo = m_pxBillboard.CUR_ANNOUNCEMENT;
        // For an invalid announcement the stored text is overwritten with the placeholder, the
        // image is cleared and only OK is offered, at Position3.
        if (!m_pxBillboard.VerifyAnnouncement())
        {
            curAfficheVo.m_text = Localization.Get("text_542");
            UITexture imgWidget = m_ui.GetWidget<UITexture>("imgInfo");
            imgWidget.mainTexture = null;
            m_ui.GetWidget("txtText").SetValue(Localization.Get("text_542"));
            m_ui.GetWidget("btnOk").SetEnable(true);
            m_ui.GetWidget("btnLink").SetEnable(false);
            m_ui.GetWidget("txtButton").SetValue(Localization.Get("text_63"));
            m_ui.GetWidget<UnityEngine.Transform>("btnOk").transform.localPosition = m_ui.GetWidget<UnityEngine.Transform>("Position3").transform.localPosition;
            return;
        }

        // Button label has three cases: reward that can be fetched, reward that cannot, or no
        // reward.
        if (m_pxBillboard.HasReward())
        {
            if (m_pxBillboard.CanFetchReward()) m_ui.GetWidget("txtButton").SetValue(Localization.Get("leo_102"));
            else m_ui.GetWidget("txtButton").SetValue(Localization.Get("leo_116"));
        }
        else
            m_ui.GetWidget("txtButton").SetValue(Localization.Get("text_63"));
        m_ui.GetWidget("btnLink").SetEnable(false);
        // With a link, OK and link sit side by side at Position1 and Position2 and the link opens
        // the URL; without one, OK alone goes to Position3.
        string link = m_pxRemoteConfig.GetRemoteText("AnnounceLink", string.Empty);
        if (!string.IsNullOrEmpty(link))
        {
            m_ui.GetWidget("btnLink").SetEnable(true);
            m_ui.GetWidget<UnityEngine.Transform>("btnOk").transform.localPosition = m_ui.GetWidget<UnityEngine.Transform>("Position1").transform.localPosition;
            m_ui.GetWidget<UnityEngine.Transform>("btnLink").transform.localPosition = m_ui.GetWidget<UnityEngine.Transform>("Position2").transform.localPosition;
            m_ui.GetWidget("btnLink").SetButtonCallback(() =>
            {
                UnityEngine.Application.OpenURL(link);
            });
        }
        else
        {
            m_ui.GetWidget<UnityEngine.Transform>("btnOk").transform.localPosition = m_ui.GetWidget<UnityEngine.Transform>("Position3").transform.localPosition;
        }

        m_ui.GetWidget("txtTime").SetValue(curAfficheVo.m_time.ToShortDateString());
        // Both buttons stay disabled while the image loads; download re-enables OK when it ends.
        if (!string.IsNullOrEmpty(curAfficheVo.m_imageUrl))
        {
            m_ui.GetWidget("btnLink").SetEnable(false);
            m_ui.GetWidget("btnOk").SetEnable(false);
            startCoroutine(download());
            m_ui.GetWidget("txtText").SetValue(Localization.Get("yemi_bb0"));
        }
        else
        {
            string text = curAfficheVo.m_text;
            // Empty text falls back to the placeholder and drops the link button, centring OK.
            if (string.IsNullOrEmpty(curAfficheVo.m_text))
            {
                text = Localization.Get("text_542");
                m_ui.GetWidget("btnLink").SetEnable(false);
                m_ui.GetWidget<UnityEngine.Transform>("btnOk").transform.localPosition = m_ui.GetWidget<UnityEngine.Transform>("Position3").transform.localPosition;
            }
            m_ui.GetWidget("txtText").SetValue(text);
            m_ui.GetWidget("btnOk").SetEnable(true);
        }

    }
    protected System.Collections.IEnumerator download()
    {
        // One cache file serves every announcement; the profile's m_lastimageUrl records which URL
        // it holds.
        string localPath = UnityEngine.Application.temporaryCachePath + "/billboardurl.jpg";
        Texture2D texture2d = null;
        // Fetch from the web when no URL is recorded, the recorded URL differs, or the file is
        // gone; otherwise reuse the in-memory texture or read the file.
        if (string.IsNullOrEmpty(m_pxProfile.PROFILE_VO.m_lastimageUrl) || m_pxProfile.PROFILE_VO.m_lastimageUrl != m_pxBillboard.CUR_ANNOUNCEMENT.m_imageUrl || !File.Exists(localPath))
        {
            WWW www = new WWW(WWW.UnEscapeURL(m_pxBillboard.CUR_ANNOUNCEMENT.m_imageUrl));
            float timer = 0f;
            // Waits one frame per step; once accumulated deltaTime passes 5 seconds it shows the
            // timeout text and stops waiting, so nothing is saved and the failure branch below
            // runs.
            while (!www.isDone)
            {
                timer += UnityEngine.Time.deltaTime;
                if (timer > 5f)
                {
                    m_ui.GetWidget("txtText").SetValue(Localization.Get("yemi_bb1"));
                    break;
                }
                yield return null;
            }
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                texture2d = www.texture;
                File.WriteAllBytes(localPath, www.bytes);
            }
        }
        else
        {
            if (m_pxBillboard.CUR_ANNOUNCEMENT.m_texture != null)
            {
                texture2d = m_pxBillboard.CUR_ANNOUNCEMENT.m_texture;
            }
            else if (File.Exists(localPath))
            {
                byte[] bytes = File.ReadAllBytes(localPath); // 读取文件  
                // LoadImage resizes this 4x4 texture to the image's real size.
                texture2d = new Texture2D(4, 4);
                texture2d.LoadImage(bytes);
            }
        }
        if (texture2d != null)
        {
            // Keeping the texture and recording its URL lets the next refresh skip the download.
            m_pxBillboard.CUR_ANNOUNCEMENT.m_texture = texture2d;
            m_pxProfile.PROFILE_VO.m_lastimageUrl = m_pxBillboard.CUR_ANNOUNCEMENT.m_imageUrl;
            UITexture imgWidget = m_ui.GetWidget<UITexture>("imgInfo");
            imgWidget.mainTexture = texture2d;
            imgWidget.MakePixelPerfect();
            m_ui.GetWidget("txtText").SetValue(string.Empty);
			// When a link exists, the button positions stay as refreshUI set them; only the
			// no-link case moves OK.
			m_ui.GetWidget("btnLink").SetEnable(false);
			string link = m_pxRemoteConfig.GetRemoteText("AnnounceLink", string.Empty);
			if (!string.IsNullOrEmpty(link))
			{
				m_ui.GetWidget("btnLink").SetEnable(true);
			}
			else
			{
				m_ui.GetWidget<UnityEngine.Transform>("btnOk").transform.localPosition = m_ui.GetWidget<UnityEngine.Transform>("Position3").transform.localPosition;
			}
        }
        else
        {
            m_ui.GetWidget("txtText").SetValue(Localization.Get("yemi_bb2"));
            m_ui.GetWidget<UnityEngine.Transform>("btnOk").transform.localPosition = m_ui.GetWidget<UnityEngine.Transform>("Position3").transform.localPosition;
        }
        // OK is re-enabled on success, timeout and failure alike.
        m_ui.GetWidget("btnOk").SetEnable(true);
    }
    protected void onConfirm()
    {
        // Only a valid announcement is confirmed, but the board closes either way.
        if (m_pxBillboard.VerifyAnnouncement()) 
            m_pxBillboard.ConfirmAnnouncement();
        onReturn();
    }
}
