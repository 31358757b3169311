/*
 * Shows a time-limited gem discount offer and controls when it appears. Opening the UI binds the
 * purchase button, fills the labels from the discount proxy's current item and the IAP product
 * with the same SKU, logs a statistic and adds to the profile's pay desire. A remote config update
 * refreshes the discount data and then either redraws the open UI or opens it by sending the show
 * notification this mediator also listens for. onPurchase buys the SKU of the item last read by
 * refreshUI.
 */
#region

using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
using Zealot.Common;
using Zealot.GeneralSDK;
using Zealot.Repository;

#endregion

public class DiscountMediator : BaseMediator {
    /// <summary>
    /// Holds the item read by the latest refreshUI; onPurchase buys its SKU, so refreshUI must run
    /// before any purchase.
    /// </summary>
    protected DiscountVO m_item;

    public DiscountMediator(GameObject viewComponent) : base(Constants.DISCOUNT_UI, viewComponent) {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests() {
        return new List<string> {
            MsgEnums.MSG_ON_DISCOUNT_UI,
            MsgEnums.MSG_UPDATE_DISCOUNT_INFO,
            MsgEnums.MSG_UPDATE_REMOTE_CONFIG,
            MsgEnums.MSG_TURN_BACK,
            "11-122",
            "11-123"
        };
    }

    public override void HandleNotification(INotification notification) {
        switch (notification.Name) {
            case MsgEnums.MSG_ON_DISCOUNT_UI:
                showUI();
                m_ui.GetWidget("btnPurchase").SetButtonCallback(onPurchase);
                refreshUI();
                this.SendNotification(
                    MsgEnums.MSG_EVENT_STATISTIC,
                    new EventsInfo(EventsInfo.EVENT_SHOW_DISCOUNT_UI, string.Empty)
                );
                m_pxProfile.AddPayDesire(5);
                break;
            case MsgEnums.MSG_UPDATE_REMOTE_CONFIG:
                m_pxDiscount.RefreshDiscountInfo(1f);
                if (m_isShow) {
                    refreshUI();
                    m_pxDiscount.IS_NEW_INFO = false;
                }
                else if (GameChannelMgr.SharedInstance.AllowPopUp && !m_pxBridge.IN_TUTORIAL && !m_pxBridge.HAS_POPUP_UI &&
                         m_pxDiscount.HasDiscountItem() && m_pxDiscount.IS_NEW_INFO && m_pxHospital.MAP_MODE == 0) {
                    SendNotification(MsgEnums.MSG_ON_DISCOUNT_UI);
                    m_pxDiscount.IS_NEW_INFO = false;
                }

                break;
            case MsgEnums.MSG_UPDATE_DISCOUNT_INFO:
                if (m_isShow) {
                    // If the offer disappears while the UI is shown, the UI closes instead of
                    // redrawing.
                    if (m_pxDiscount.HasDiscountItem())
                        refreshUI();
                    else
                        returnUI("11-59", true);
                }

                break;
            case MsgEnums.MSG_TURN_BACK:
                returnUI("11-59", true);
                break;
            case "11-122":
                if (m_isShow)
                    hideUI();
                break;
            case "11-123":
                if (m_isHide)
                    resumeUI();
                break;
        }
    }

    public override void OnRegister() {
        initUI();
        initProxy(ProxyName.DISCOUNT_PROXY, ProxyName.REMOTE_CONFIG_PROXY, ProxyName.IAP_PROXY, ProxyName.PROFILE_PROXY,
            ProxyName.HOSPITAL_PROXY);
    }

    protected void refreshUI() {
        m_item = m_pxDiscount.CURRENT_DISCOUNT_ITEM;
        var iapItem = m_pxIAP.GetItemBySku(m_item.m_iapSku);
        // The numeric price is parsed from the display string, which is itself shown unchanged as
        // the new price.
        float iapPrice = NumberConvert.FindFloat(iapItem.m_priceDisplay);

        // Stays equal to the paid price when no SKU prefix below matches, and txtCount then keeps
        // its previous text.
        float oriPrice = iapPrice;
        string currency = iapItem.m_currencySymbol;

        if (m_item.m_iapSku.StartsWith("com.peltaro.ch.timelimited_day1")) {
            // The original price is the paid price divided by the share still paid, rounded to a
            // whole number: 2.99 at 50% off gives 5.98, shown as 6.
            oriPrice = Mathf.Round(iapPrice / 0.50f);
            m_ui.GetWidget("txtCount").SetValue("-50%");
        }
        else if (m_item.m_iapSku.StartsWith("com.peltaro.ch.timelimited_day2")) {
            oriPrice = Mathf.Round(iapPrice / 0.50f);
            m_ui.GetWidget("txtCount").SetValue("-50%");
        }
        else if (m_item.m_iapSku.StartsWith("com.peltaro.ch.timelimited_12")) {
            // At 30% off, 70% is still paid: 4.99 / 0.70 = 7.13, which rounds to 7.
            oriPrice = Mathf.Round(iapPrice / 0.70f);
            m_ui.GetWidget("txtCount").SetValue("-30%");
        }
        else if (m_item.m_iapSku.StartsWith("com.peltaro.ch.timelimited_25")) {
            oriPrice = Mathf.Round(iapPrice / 0.65f);
            m_ui.GetWidget("txtCount").SetValue("-35%");
        }
        else if (m_item.m_iapSku.StartsWith("com.peltaro.ch.timelimited_50")) {
            oriPrice = Mathf.Round(iapPrice / 0.60f);
            m_ui.GetWidget("txtCount").SetValue("-40%");
        }
        else if (m_item.m_iapSku.StartsWith("com.peltaro.ch.timelimited_100")) {
            oriPrice = Mathf.Round(iapPrice / 0.55f);
            m_ui.GetWidget("txtCount").SetValue("-45%");
        }

        m_ui.GetWidget("txtOldPrice")
            .SetValue(string.Format(Localization.Get("leo_099"), iapItem.m_currencySymbol + " ",
                ChineseNumberConvert.ToNumber(oriPrice, 2)));

        m_ui.GetWidget("txtGemCnt").SetValue("+" + m_item.ServerGemCount.ToString());
        m_ui.GetWidget("txtNewPrice").SetValue(string.Format(Localization.Get("leo_100"), iapItem.m_priceDisplay));
        // The offer lasts 3600 seconds from DISCOUNT_APPEAR_TIME: with a profile time 1250 seconds
        // later, 2350 seconds remain, shown as 39:10.
        int restTime = 3600 - (int) (m_pxProfile.PROFILE_VO.m_time - m_pxDiscount.DISCOUNT_APPEAR_TIME);
        int minute = restTime / 60;
        int sec = restTime % 60;
        m_ui.GetWidget("txtRestTime").SetValue(Localization.Get("leo_010") + " " + minute.ToString().PadLeft(2, '0') + ":" + sec.ToString().PadLeft(2, '0'));
        string imgname = string.Empty;
        string curLanguage = Localization.language;
        // Each of the three language codes selects its own banner image; any other language gets
        // the English one.
        if (curLanguage == "ROC") {
            imgname = "discount_roc";
        }
        else if (curLanguage == "PRC") {
            imgname = "discount_rpc";
        }
        else if (curLanguage == "JP") {
            imgname = "discount_JP";
        }
        else {
            imgname = "discount_eng";
        }

        var texture = m_ui.GetWidget<UITexture>("imgYouHui");
        texture.mainTexture = ResourceCache.Load<Texture2D>("Images/" + imgname);
        texture.MakePixelPerfect();

        // The gem unit label is shown only for East Asian languages.
        if (LocalizeMgr.SharedInstance.IsEastAsiaLanguage) {
            m_ui.GetWidget("txtGemUnit").SetEnable(true);
            m_ui.GetWidget("txtGemUnit").SetValue(Localization.Get("leo_142"));
        }
        else {
            m_ui.GetWidget("txtGemUnit").SetEnable(false);
        }
    }

    protected void onPurchase() {
        var iapProxy = (IAPProxy)Facade.RetrieveProxy(ProxyName.IAP_PROXY);
        // When purchases are unavailable, a localized message box is shown and nothing is bought.
        if (!iapProxy.IsIAPAvailable()) {
            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX,
                new MsgBoxInfo(Localization.Get("text_183"), Localization.Get("text_184")));
        }
        else {
            m_pxIAP.PurchaseProduct(m_item.m_iapSku);
        }
    }
}
