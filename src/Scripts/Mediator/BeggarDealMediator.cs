/*
 * Runs a popup that offers trades, each paying one currency for another, with one row per entry in
 * the profile's deal id list. On "11-38" it shows the view, wires the cancel, three deal and
 * regenerate widgets, calls MeetPeter, then fills the rows and the countdown. On "01-05" it
 * refreshes the deal status and, while shown, either updates the countdown or closes once
 * IsBeggarAppear is false. On "01-08" an open view closes. Choosing a deal sends "18-01" with its
 * id, and regenerating plays a video ad before rebuilding the deals.
 */
using UnityEngine;

public class BeggarDealMediator : BaseMediator
{
    /// <summary>
    /// Id of the deal last chosen through onDeal0, onDeal1 or onDeal2, which onDeal reads. It stays
    /// null until a deal is chosen, even though onRegenerateDeal also reports it.
    /// </summary>
    protected string m_dealId;
    public BeggarDealMediator(GameObject viewComponent) : base("BeggarDealUI", viewComponent) { m_viewObject = viewComponent; }
    public override System.Collections.Generic.IList<string> ListNotificationInterests() { return new System.Collections.Generic.List<string> { "11-38", "01-05", "01-08" }; }
    public override void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        switch (notification.Name)
        {
            case "11-38":
                {
                    showUI(true);
                    m_ui.GetWidget("btnCancel").SetButtonCallback(onReturn);
                    m_ui.GetWidget("deal0").SetTriggerCallback(onDeal0);
                    m_ui.GetWidget("deal1").SetTriggerCallback(onDeal1);
                    m_ui.GetWidget("deal2").SetTriggerCallback(onDeal2);
                    m_ui.GetWidget("btnFreeRegenerate").SetButtonCallback(onRegenerateDeal);
                    m_pxDeal.MeetPeter();
                    refreshUI();
                    refreshTimer();
                    break;
                }
            case "01-05":
                {
                    m_pxDeal.RefreshDealStatus();
                    // The deal status is refreshed even while the view is hidden. Only a shown
                    // view updates its timer or closes.
                    if (m_isShow)
                    {
                        if (m_pxDeal.IsBeggarAppear()) refreshTimer();
                        else onReturn();
                    }
                    break;
                }
            case "01-08":
                {
                    if (m_isShow) onReturn();
                    break;
                }
        }
    }

    public override void OnRegister()
    {
        initUI(false);
        initProxy(new string[] { "proxy_profile", "proxy_deal", "proxy_ad" });
    }

    protected void onReturn()
    {
        returnUI("11-39");
    }

    protected void refreshUI()
    {
        // Enabled only when a "ResetBeggar" video ad can be watched and the current deal has not
        // yet been regenerated. The SetEnable calls further down control the button's visibility
        // separately.
        m_ui.GetWidget("btnFreeRegenerate").SetButtonEnable(m_pxAd.CanWatchVideoAd(0, true, "ResetBeggar") && !m_pxDeal.IsCurrentDealRegenerated());
        // Each row uses widgets suffixed with its index, so the second deal fills iconPay1,
        // iconGet1, txtNumberPay1 and txtNumberGet1.
        for (int i = 0; i < m_pxProfile.PROFILE_VO.m_dealIds.Count; ++i)
        {
            BeggerItemVO beggarItem = m_pxDeal.GetBeggerItem(m_pxProfile.PROFILE_VO.m_dealIds[i]);
            Price payPrice = new Price(beggarItem.m_payNumber, beggarItem.m_payMoneyType);
            Price rewardPrice = new Price(beggarItem.m_gainNumber, beggarItem.m_gainMoneyType);

            // pay
            if (beggarItem.m_payMoneyType == Price.PriceType.BUTTER) m_ui.GetWidget<UISprite>("iconPay" + i).spriteName = "bigbutter";
            else if (beggarItem.m_payMoneyType == GameEnum.Unit.Coin) m_ui.GetWidget<UISprite>("iconPay" + i).spriteName = "icon_money";
            else if (beggarItem.m_payMoneyType == Price.PriceType.GEM) m_ui.GetWidget<UISprite>("iconPay" + i).spriteName = "can";
            // A pay type outside the three checked keeps whatever sprite name the widget already
            // had.
            m_ui.GetWidget<UISprite>("iconPay" + i).MakePixelPerfect();

            // get
            if (beggarItem.m_gainMoneyType == Price.PriceType.BUTTER) m_ui.GetWidget<UISprite>("iconGet" + i).spriteName = "bigbutter";
            else if (beggarItem.m_gainMoneyType == GameEnum.Unit.Coin) m_ui.GetWidget<UISprite>("iconGet" + i).spriteName = "icon_money";
            else if (beggarItem.m_gainMoneyType == Price.PriceType.GEM) m_ui.GetWidget<UISprite>("iconGet" + i).spriteName = "can";
            else if (beggarItem.m_gainMoneyType == 3) m_ui.GetWidget<UISprite>("iconGet" + i).spriteName = "storyNodeIcon";
            m_ui.GetWidget<UISprite>("iconGet" + i).MakePixelPerfect();
            m_ui.GetWidget("txtNumberPay" + i).SetValue(ChineseNumberConvert.ToNumber(beggarItem.m_payNumber));
            // Gain type 3 shows the localized "text_70" instead of an amount, matching its special
            // icon above.
            if (beggarItem.m_gainMoneyType == 3)
                m_ui.GetWidget("txtNumberGet" + i).SetValue(Localization.Get("text_70"));
            else
                m_ui.GetWidget("txtNumberGet" + i).SetValue(ChineseNumberConvert.ToNumber(beggarItem.m_gainNumber));
        }
        // With video ads allowed, the regenerate button shows and cancel sits at x 216. Otherwise
        // regenerate is hidden and cancel is centred at x 0.
        if (GameChannelMgr.SharedInstance.AllowVideoAD)
        {
            m_ui.GetWidget("btnFreeRegenerate").SetEnable(true);
            m_ui.GetWidget<UnityEngine.Transform>("btnCancel").localPosition = new Vector3(216f, -422f);
        }
        else
        {
            m_ui.GetWidget("btnFreeRegenerate").SetEnable(false);
            m_ui.GetWidget<UnityEngine.Transform>("btnCancel").localPosition = new Vector3(0f, -422f);

        }

    }

    protected void refreshTimer()
    {
        // The remaining time is split into minutes and seconds. For example, 125 gives 2 and 5,
        // shown as "02:05" after the label. Minutes are not capped, so 6000 shows "100:00".
        int restTime = m_pxDeal.REST_DISAPPEAR_TIME;
        int min = restTime / 60;
        int sec = restTime % 60;
        m_ui.GetWidget("txtRestTime").SetValue(Localization.Get("leo_010") + " " + min.ToString().PadLeft(2, '0') + ":" + sec.ToString().PadLeft(2, '0'));
    }

    protected void onDeal0()
    {
        // Expects the profile's deal id list to hold at least one entry. onDeal1 and onDeal2
        // likewise need two and three entries.
        m_dealId = m_pxProfile.PROFILE_VO.m_dealIds[0];
        onDeal();
    }

    protected void onDeal1()
    {
        m_dealId = m_pxProfile.PROFILE_VO.m_dealIds[1];
        onDeal();
    }

    protected void onDeal2()
    {
        m_dealId = m_pxProfile.PROFILE_VO.m_dealIds[2];
        onDeal();
    }

    protected void onDeal()
    {
        BeggerItemVO beggerItem = m_pxDeal.GetBeggerItem(m_dealId);
        // 预警 给奶
        if (beggerItem.m_payMoneyType == Price.PriceType.GEM && beggerItem.m_payNumber >= 50)
        {
            Price price = new Price(beggerItem.m_payNumber, Price.PriceType.GEM);
            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"),
                                                 string.Format(Localization.Get("leo_263"), price.ToString()),
                                                 () =>
                                                 {
                                                     // Only the confirm callback sends the deal and
                                                     // closes the view. The other callback does nothing,
                                                     // so the view stays open.
                                                     SendNotification("18-01", null, m_dealId);
                                                     onReturn();
                                                 },
                                                 () =>
                                                 {
                                                 }
                                                 ,false).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
        }
        else
        {
            SendNotification("18-01", null, m_dealId);
            onReturn();
        }
    }

    protected void onRegenerateDeal()
    {
        // Sends a "17-01" record naming the ad and the current m_dealId before the ad starts.
        SendNotification("17-01", new EventsInfo("AD=>ResetBeggar", "DealId: " + m_dealId));
        m_pxAd.ShowVideoAd(onRegenerateDone);
    }

    protected void onRegenerateDone()
    {
        // Runs only when the ad reports completion. It rebuilds the deals and redraws the rows,
        // but leaves the countdown text as it was.
        m_pxDeal.RegenerateCurrentDeal();
        refreshUI();
    }
}
