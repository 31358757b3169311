/*
 * A share-target picker opened by "11-78", whose Body gives the source type (such as "AD") and
 * whose Type gives the file path to share. setIcons builds a list of target codes from locale,
 * channel and source type, then loads one scroll item per code. onSetShareIcon gives each item a
 * sprite, a label and a click handler that calls the promotion proxy's ShareMessagePoly and
 * returns. Returning resets the scroll and sends "11-79", which the sending screen uses to
 * unfreeze.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using Tacticsoft;
using UnityEngine;

public class ShareBarMediator : BaseMediator
{
    /// <summary>
    /// The path taken from the notification Type, passed unchanged to every share call.
    /// </summary>
    private string filename;
    /// <summary>
    /// Decides which extra targets appear and which text codes 3 and 5 send.
    /// </summary>
    private string FromType;
    /// <summary>
    /// Target codes from 0 to 7, in display order; item index i shows shareinfos[i].
    /// </summary>
    private List<int> shareinfos;

    public ShareBarMediator(GameObject viewComponent)
        : base("ShareBarUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        return new List<string>
               {
                   "11-78",
                   "01-08",
               };
    }
    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-78":
                m_pxBridge.NOT_AD = true;
                FromType = (string) notification.Body;
                filename = notification.Type;
                showUI(true);
                setIcons();
                break;
            case "01-08":
                onReturn();
                break;
            default :
                break;
        }
    }

    protected void onReturn()
    {
        // The scroll is reset so the next open starts at the top.
        m_ui.GetWidget<UIScrollView>("Container").ResetPosition();
        returnUI("11-79", true);
    }

    public override void OnRegister()
    {
        initUI(false, true);
        initProxy("proxy_doctor", "proxy_promotion");
    }

    private void setIcons()
    {
        m_ui.GetWidget<UIScrollView>("Container").ResetPosition();
        // Cleared before adding so repeated opens keep one back handler.
        m_ui.GetWidget<UIEventTrigger>("BackBtn").onClick.Clear();
        m_ui.GetWidget<UIEventTrigger>("BackBtn").onClick.Add(new EventDelegate(() =>
        {
            if (m_isShow)
                onReturn();
        }));
        shareinfos = new List<int>();
        // For example, the Chinese branch gives [1,2,3,6], or with "QRDO"/"QRST" it gives
        // [1,2,3,0,7], because Remove deletes the 6. Otherwise the list is [4,5], or [4,5,7] with
        // "QRDO"/"QRST". Hong Kong gives [4,5,1,2,3,6], or [4,5,1,2,3,0,7] with those types.
        if (LocalizeMgr.SharedInstance.IsSChinese || GameChannelMgr.SharedInstance.CurrentChannel == GameChannelMgr.CHANNELS.NewChinaAndroid)
        {
            shareinfos.Clear();
            shareinfos.Add(1);
            shareinfos.Add(2);
            shareinfos.Add(3);
            shareinfos.Add(6);
            if(FromType == "QRDO" || FromType == "QRST")
            {
                shareinfos.Add(0);
                shareinfos.Add(7);
                shareinfos.Remove(6);
            }
        }
        else{
            shareinfos.Clear();
            shareinfos.Add(4);
            shareinfos.Add(5);
            if (LocalizeMgr.SharedInstance.IsHongKong)
            {
               shareinfos.Add(1);
               shareinfos.Add(2);
               shareinfos.Add(3);
               shareinfos.Add(6);
                if (FromType == "QRDO" || FromType == "QRST")
                {
                    shareinfos.Add(0);
                    shareinfos.Remove(6);
                }
            }
            if (FromType == "QRDO" || FromType == "QRST")
            {
               shareinfos.Add(7);
            }
        }
        // The item count equals the list size, and onSetShareIcon is called for each item.
        m_ui.GetWidget<LScrollView>("Container").Load(shareinfos.Count,onSetShareIcon);
    }

    protected void onSetShareIcon(GameObject go, int index)
    {
        // Only codes 3 and 5 set this text; all other targets share with an empty string, which
        // the click closure captures.
        string contentTxt = string.Empty;
        switch (shareinfos[index])
        {
            case 0:
                go.GetComponent<UISprite>().spriteName = "wc";
                go.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("leo_254");
                break;
            case 1:
                go.GetComponent<UISprite>().spriteName = "fr";
                go.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("leo_255");
                break;
            case 2:
                go.GetComponent<UISprite>().spriteName = "qq";
                go.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("leo_256");
                break;
            case 3:
                go.GetComponent<UISprite>().spriteName = "wb";
                go.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("leo_257");
                // "AD" and "ST" get the same text; any other FromType leaves it empty.
                if(FromType == "AD"){
                    contentTxt = Localization.Get("lzl_wb5");
                }else if(FromType == "ST")
                {
                    contentTxt = Localization.Get("lzl_wb5");
                }else if(FromType == "QRDO"){
                    contentTxt = Localization.Get("lzl_wb3");
                }else if(FromType == "QRST"){
                    contentTxt = Localization.Get("lzl_wb4");
                }
                break;
            case 4:
                go.GetComponent<UISprite>().spriteName = "fb";
                go.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("leo_258");
                break;
            case 5:
                go.GetComponent<UISprite>().spriteName = "tw";
                go.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("leo_259");
                if(FromType == "AD"){
                    contentTxt = Localization.Get("lzl_ttgoogle");
                }else if(FromType == "ST"){
                    contentTxt = Localization.Get("lzl_ttgoogle");
                }else if(FromType == "QRDO"){
                    contentTxt = Localization.Get("lzl_wb3");
                }else if (FromType == "QRST"){
                    contentTxt = Localization.Get("lzl_wb4");
                }
                break;
            case 6:
                go.GetComponent<UISprite>().spriteName = "qz";
                go.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("lzl_qz");
                break;
            case 7:
                go.GetComponent<UISprite>().spriteName = "al";
                go.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("lzl_pho");
                break;
            default:
                break;
		}
        // Clearing first keeps one click handler per item even if the same object is set up again.
        go.GetComponent<UIEventTrigger>().onClick.Clear();
        go.GetComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() =>
        {
                  Debug.Log(shareinfos[index]);
            // contentType is always 0 here.
            int contentType = 0;
            // The code is read at click time, from the list built by the latest setIcons.
            m_pxPromotion.ShareMessagePoly(shareinfos[index],filename,contentTxt,contentType,FromType);
            // The picker closes after every share attempt, whatever its result.
            onReturn();
        }));
    }
}
