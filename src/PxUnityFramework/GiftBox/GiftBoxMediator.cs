/*
 * Shows the collectible gift list. "11-110" opens the screen, fills a scroll view with one
 * GiftBoxItem per gift in the patient gift proxy and shows the collected percentage. Clicking an
 * unusable item passes its id to every item; clicking a usable one spends it, hides the screen and
 * sends "11-112" with a drop group id. "11-113" resumes the hidden screen and refreshes item
 * counts. "01-08" clears the new flags and closes the screen, and may show a full-screen ad.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class GiftBoxMediator : BaseMediator
{
    // 构造函数
    public GiftBoxMediator(GameObject viewComponent) :
        base("GiftBoxUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-110",
            "01-08",
            "11-113"
        };
    }

    public override void HandleNotification(INotification notification)
    {

        switch (notification.Name)
        {
            case "11-110":
                
                // 显示UI
                showUI(true, true);

                Init();

                break;
            case "01-08":

                if (m_isShow)
                {
                    // The ad is shown whenever the screen is showing at the moment of closing.
                    m_pxAd.ShowFullScreenAd();

                }

                if (!m_isHide)
                {
		    m_pxPatientGift.clearNew();
                    returnUI("11-111", true);
                    SendNotification("10-14");
                }
                break;
            case "11-113":
                if (m_isHide)
                {
                    resumeUI();
                    refreshUI();
                }
                break;
            default:
                break;
        }
    }

    public override void OnRegister()
    {
        initUI();
        initProxy("proxy_patient_gift", "proxy_remote_config", "proxy_ad");

    }

    public void Init()
    {

        Loader sv = m_ui.GetWidget<Loader>("Scroll View");
        // Loader creates one row per gift and calls onSetIcon with each row and its index.
        sv.Load(m_pxPatientGift.m_collectibleGiftList.Count, onSetIcon);
        sv.GetComponent<UIScrollView>().ResetPosition();

        GiftBoxItem[] gos = m_ui.GetWidget<Transform>("Scroll View").GetComponentsInChildren<GiftBoxItem>();

        foreach (GiftBoxItem item in gos)
        {
            item.OnClickItem();
        }

        // The percentage is unlocked gifts over all gifts. For example, 2 unlocked of 3 gives
        // 66.67, which rounds to 67%.
        float max  = 0;
        float has  = 0;
        foreach (CollectibleGiftVO gift in m_pxPatientGift.m_collectibleGiftList)
        {
            max++;
            has += m_pxPatientGift.isLocked(gift.m_id) ? 0 : 1;
        }
        m_ui.GetWidget("txtColliect").SetValue(Localization.Get("text_72")+ Mathf.RoundToInt(has*100f/max).ToString()+"%");

    }

    protected void onSetIcon(GameObject go, int index)
    {
        go.GetComponent<GiftBoxItem>().Init(m_pxPatientGift.m_collectibleGiftList[index]);

        // Clearing first leaves only the handler added below when a row is filled again.
        go.GetComponent<UIEventTrigger>().onClick.Clear();

        string id = m_pxPatientGift.m_collectibleGiftList[index].m_id;
        string groupid = m_pxPatientGift.m_collectibleGiftList[index].m_droppedGroupId;
        // The mid-autumn remap runs before the Christmas one. If both are enabled, 700001 becomes
        // 708151 and no longer matches the Christmas cases.
        if (m_pxRemoteConfig.IsEnable("MidAutumnFestival", false) && groupid != null)
        {
            switch (groupid)
            {
                case "700001":
                    groupid = "708151";
                    break;
                case "700002":
                    groupid = "708152";
                    break;
                case "700003":
                    groupid = "708153";
                    break;
                default:
                    break;
            }
        }
        if (m_pxRemoteConfig.IsEnable("ChristmasStocking", false) && groupid != null)
        {
            switch (groupid)
            {
                case "700001":
                    groupid = "712241";
                    break;
                case "700002":
                    groupid = "712242";
                    break;
                case "700003":
                    groupid = "712243";
                    break;
                default:
                    break;
            }
        }

        go.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() =>
        {
            // id and groupid are captured for each row. Nothing happens when canClick is false.
            if (go.GetComponent<GiftBoxItem>().canClick())
                if (!go.GetComponent<GiftBoxItem>().canUse)
	    	{
		        GiftBoxItem[] gos = m_ui.GetWidget<Transform>("Scroll View").GetComponentsInChildren<GiftBoxItem>();
		        foreach (GiftBoxItem item in gos)
		        {
		            item.OnClickItem(id);
		        }
	    	}else
		    {
			    // The gift is reduced before the screen hides, and groupid travels as the type of
			    // "11-112".
			    AudioMgr.SharedInstance.PlayButtonClickSE();
			    m_pxPatientGift.ReduceGift(id);
			    hideUI();
			    SendNotification("11-112",
				    null, groupid);
		    }
        }));
    }

    /// <summary>
    /// Only the count on each row is refreshed; the list is not loaded again.
    /// </summary>
    protected void refreshUI()
    {
        GiftBoxItem[] gos = m_ui.GetWidget<Transform>("Scroll View").GetComponentsInChildren<GiftBoxItem>();

        foreach (GiftBoxItem item in gos)
        {
            item.InitNum();
        }

    }

}
