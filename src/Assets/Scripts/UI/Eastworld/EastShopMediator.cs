/*
 * Drives a shop screen. It fills a six-slot item shop tab, a gem purchase grid, gift pack panels,
 * a week-long daily bonus row and an animated joke bubble, all from proxy data. HandleNotification
 * is the entry point: an open message builds the shop list, time ticks drive the joke animation,
 * orientation changes redraw the bubble, and the back message tears down the screen. Two fields
 * carry state between calls. m_talkDelay is set by refreshSickJoke after it types the intro line,
 * then counted down by ticks until refreshRealSickJoke replaces that line with the joke itself.
 * m_rewardItem collects the bonus icons spawned by getGiftInfoFromRemote so DestoryRewardItem can
 * destroy them before the screen closes.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityThreading;
using Kopio.JsonContracts;

/// <summary>
/// Mediator for the "EastShopUI" view; the m_ui, m_isShow and m_px* members it uses come from
/// BaseMediator and the proxies requested in OnRegister.
/// </summary>
public class EastShopMediator : BaseMediator
{
    /// <summary>
    /// Panel name looked up in refreshShopList and the joke methods; onSwitchTab also compares
    /// incoming tab names against it.
    /// </summary>
    public const string TAB_SHOP = "TabShop";
    public const string TAB_GIFT = "TabGift";

    /// <summary>
    /// Countdown until the intro talk line gives way to the joke text. It is set in
    /// refreshSickJoke, lowered by 1 per MSG_TIME_TICK while the screen is shown, and at 0 or below
    /// no countdown runs.
    /// </summary>
    protected float m_talkDelay;

    /// <summary>
    /// Holds two objects per bonus day, a normal icon and a gray one, in the order they were
    /// created.
    /// </summary>
    private List<GameObject> m_rewardItem;//领取每日奖励时为了可以显示fx而动态加载的icon。用于在返回时销毁这些icon

    public EastShopMediator(GameObject viewComponent)
        : base("EastShopUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    /// <summary>
    /// Only these four messages reach HandleNotification; anything else has to be added here first.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        return new List<string>() { MsgEnums.MSG_ON_EAST_SHOP_UI, MsgEnums.MSG_TURN_BACK, MsgEnums.MSG_TIME_TICK, MsgEnums.MSG_ORIENTATION_CHANGE };
    }


    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            // Opening the screen rebuilds the item shop every time, so prices and stock follow the
            // current proxy data.
            case MsgEnums.MSG_ON_EAST_SHOP_UI:
                showUI();
                refreshShopList();
                break;
            case MsgEnums.MSG_TIME_TICK:
                // Runs only while the screen is shown and a countdown is pending. For example, a
                // delay of 2.5 becomes 1.5, then 0.5, then -0.5, which clamps to 0 and shows the
                // joke on the third tick.
                if (m_isShow && 0 < m_talkDelay)
                {
                    m_talkDelay -= 1f;
                    if (m_talkDelay <= 0)
                    {
                        m_talkDelay = 0;
                        refreshRealSickJoke();
                    }
                }

                break;
            // The bubble widget differs between landscape and portrait, so the intro line is
            // redrawn into the widget that matches the new orientation.
            case MsgEnums.MSG_ORIENTATION_CHANGE:
                if (m_isShow)
                {
                    refreshSickJoke();
                }
                break;
            // Icons are destroyed before returnUI so the pooled icons under the gift widgets do
            // not outlive the screen.
            case MsgEnums.MSG_TURN_BACK:
                DestoryRewardItem();
                returnUI(MsgEnums.MSG_OFF_EAST_SHOP_UI);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Builds the UI and requests the profile and mission proxies by name; the other m_px* fields
    /// used below are not requested here.
    /// </summary>
    public override void OnRegister()
    {
        initUI(false);

        initProxy(
            "proxy_profile"
            , ProxyName.EASTWORLD_MISSION_PROXY
            );
    }

    /// <summary>
    /// Fills slot widgets suffixed _0 to _5 with the label, reward icon, cost icon and buy callback
    /// of each entry. GetEastShopList must return at least shopCount entries, or items[index]
    /// throws.
    /// </summary>
    protected void refreshShopList()
    {
        BaseContainer btab = m_ui.GetPanel(TAB_SHOP);
        btab.SetEnable(true);

        int shopCount = 6;
        EastShopItemVO[] items = m_pxEastWorldMissionProxy.GetEastShopList(shopCount);

        for (int i = 0; i < shopCount; ++i)
        {
            int index = i; //if you use i(not asign i to a local variable) in a delegate, all the index will be last index
            EastShopItemVO sItem = items[index];
            btab.GetWidget<UILabel>("txtName_" + index).text = (string)sItem.m_shopLabel;
            RewardVO reward = new RewardVO(sItem.m_itemType, sItem.m_itemCount);
            btab.GetWidget<RewardIcon>("BuyIcon_" + index).SetReward(reward);
            // The reward icon is enlarged to 1.5 times on x and y; z keeps the Vector3 default of
            // 0.
            btab.GetWidget<RewardIcon>("BuyIcon_" + index).transform.localScale = new Vector3(1.5f, 1.5f);
            RewardVO priceReward = new RewardVO(sItem.m_costType, sItem.m_costCount);
            btab.GetWidget<RewardIcon>("CostItem_" + index).SetReward(priceReward);
            // sItem is declared inside the loop, so each button captures its own entry. The bool
            // returned by buyShopItem is discarded here.
            btab.GetWidget("btnBuyItem_" + index).SetButtonCallback(delegate () { buyShopItem(sItem); });
        }
    }

    /// <summary>
    /// Checks the balance for the cost type, deducts the cost if it is covered, and then grants the
    /// item through MSG_GET_REWARDS. It returns false with a message on a shortfall and true
    /// otherwise. A cost type other than the three handled here deducts nothing and still grants
    /// the reward.
    /// </summary>
    protected bool buyShopItem(EastShopItemVO shopItem)
    {
        bool isGemNotEnough = false;
        bool isCoinNotEnough = false;

        // Research point prices are checked against m_researchPoint and paid with UpdateButter; a
        // shortfall shares the coin flag and therefore the coin message box.
        if (shopItem.m_costType == CostType.ResearchPoint)
        {
            if (m_pxProfile.PROFILE_VO.m_researchPoint < shopItem.m_costCount)
            {
                isCoinNotEnough = true;
            }
            else
            {
                m_pxProfile.UpdateButter(-shopItem.m_costCount);
            }
        }
        else if (shopItem.m_costType == CostType.Gem)
        {
            // Gems are counted with getGemNum(false), and a successful spend also records a
            // pay-desire event.
            if (m_pxProfile.PROFILE_VO.getGemNum(false) < shopItem.m_costCount)
            {
                isGemNotEnough = true;
            }
            else
            {
                m_pxProfile.SpendMoney(new Price(shopItem.m_costCount, Price.PriceType.GEM));
                m_pxProfile.AddPayDesire(PayDesire.GEM_SPENT);
            }
        }
        else if (shopItem.m_costType == CostType.Coin)
        {
            if (m_pxProfile.PROFILE_VO.m_coin < shopItem.m_costCount)
            {
                isCoinNotEnough = true;
            }
            else
            {
                m_pxProfile.UpdateCoin(-shopItem.m_costCount);
            }
        }

        // At most one flag can be set, because only one cost branch runs.
        if (isGemNotEnough || isCoinNotEnough)
        {
            MsgBoxInfo msgBoxInf = new MsgBoxInfo(Localization.Get("text_225")
                        , string.Format(Localization.Get("text_309"), GameUtils.GetMoneyUnitText((4 - shopItem.m_costType) % 3)));    // its cost type is a reward type (coin 1, butter 2, gem 3)

            if (isGemNotEnough)
            {
                // A gem shortfall goes out as MSG_NO_ENOUGH_CAN, carrying the missing price as a
                // float string (for example 50 becomes "50"), rather than as a plain message box.
                SendNotification(MsgEnums.MSG_NO_ENOUGH_CAN, msgBoxInf, ((float)shopItem.m_costCount).ToString());
                return false;
            }
            if (isCoinNotEnough)
            {
                SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, msgBoxInf);
                return false;
            }
        }
        // Reached only when the cost was paid or the cost type matched no branch; "EastShop" tags
        // the source of the reward.
        RewardVO reward = new RewardVO(shopItem.m_itemType, shopItem.m_itemCount);
        SendNotification(MsgEnums.MSG_GET_REWARDS, new RewardVO[] { reward }, "EastShop");
        return true;
    }

    /// <summary>
    /// Wires the gift button, the restore-purchase button and the tab switch handler; the widgets
    /// must exist in m_ui when this runs.
    /// </summary>
    protected void initEventCallbacks()
    {
        m_ui.GetWidget("btnGetGift").SetButtonCallback(fetchGift);
        m_ui.GetWidget("btnRestorePurchase").SetButtonCallback(restorePurchase);
        m_ui.m_switchCallback = onSwitchTab;
    }

    /// <summary>
    /// Only switching to the shop tab is logged and counted as a pay-desire event; every other tab
    /// does nothing.
    /// </summary>
    protected void onSwitchTab(int index, string tabName)
    {
        if (tabName == TAB_SHOP)
        {
            SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo("ShowShop", string.Empty));
            m_pxProfile.AddPayDesire(PayDesire.SHOP_BUTTER_VIEWED);
        }
    }

    /// <summary>
    /// Picks the 4-slot or 6-slot gem layout, then fills it with the gem-type IAP items in list
    /// order. It finishes by refreshing the gift packs and toggling the free-gem button.
    /// </summary>
    protected void refreshIapUI()
    {
        string tag = string.Empty;
        // Any count other than 4 uses the 6-slot layout.
        if (GameChannelMgr.SharedInstance.ShopItemCount == 4)
        {
            m_ui.GetWidget("BgItem4").SetEnable(true);
            m_ui.GetWidget("BgItem6").SetEnable(false);
            tag = "4";
        }
        else
        {
            m_ui.GetWidget("BgItem4").SetEnable(false);
            m_ui.GetWidget("BgItem6").SetEnable(true);
            tag = "6";
        }

        // index advances only for gem items, so widget keys stay dense. For example, with tag "6",
        // the third gem item fills "txtItemPrice_6_2" even if non-gem items come before it.
        int index = 0;
        foreach (IapItemVO item in m_pxIAP.ITEM_LIST)
        {
            if (item.m_type != IapItemVO.TYPE_GEM)
                continue;

            string key = tag + "_" + index;
            m_ui.GetWidget("txtItemPrice_" + key).SetValue(item.m_priceDisplay);
            m_ui.GetWidget("txtGemCount_" + key).SetValue("+" + item.m_paramInt);
            // The discount badge is hidden whenever the discount text is null or empty.
            bool showDiscount = !string.IsNullOrEmpty(item.m_discountInfo);
            m_ui.GetWidget("discount_" + key).SetEnable(showDiscount);
            if (showDiscount)
            {
                m_ui.GetWidget("txtDiscount_" + key).SetValue(item.m_discountInfo);
            }
            // sku is copied into a local so each button's delegate sends its own item's sku; the
            // purchase message is sent before the statistics event.
            string sku = item.m_sku;
            m_ui.GetWidget("btnBuyItem_" + key).SetButtonCallback(delegate ()
            {
                SendNotification(MsgEnums.MSG_PURCHASE_ITEM, null, sku);
                SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo("ClickItem", sku));
            });
            ++index;
        }

        //礼包设置
        RefreshGiftPackStatus();

        //本地化：视频广告
        m_ui.GetWidget("btnFreeGem").SetEnable(GameChannelMgr.SharedInstance.AllowRewardedWall);
    }

    /// <summary>
    /// Chooses between node 0 (the no-ad pack) and node 1 (a starship pack), or hides both. The
    /// no-ad pack takes priority whenever its status is anything but STATUS_CANTBUY.
    /// </summary>
    private void RefreshGiftPackStatus()
    {
        // When the channel disallows gift packs, both nodes are hidden and no pack status is read.
        if (!GameChannelMgr.SharedInstance.AllowGiftpack)
        {
            m_ui.GetWidget("GiftPackNode0").SetEnable(false);
            m_ui.GetWidget("GiftPackNode1").SetEnable(false);
            return;
        }

        // An active no-ad pack shows its display name through "leo_250"; the same text goes to
        // both the P and L widgets.
        if (m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_NOAD) == GiftPackVO.STATUS_ON)
        {
            m_ui.GetWidget("GiftPackNode0").SetEnable(true);
            m_ui.GetWidget("GiftPackNode1").SetEnable(false);
            GiftpackVO vo = m_pxGiftPack.GetGiftPackById(GiftPackVO.ID_NOAD);
            string nameAppend = string.Format(Localization.Get("leo_250"), vo.m_dispalyName);
            m_ui.GetWidget("txtPack1DescP").SetValue(nameAppend);
            m_ui.GetWidget("txtPack1DescL").SetValue(nameAppend);
            m_ui.GetWidget("gift_noADP").SetEnable(true);
            m_ui.GetWidget("gift_noADL").SetEnable(true);
            m_ui.GetWidget("gift_canP").SetEnable(false);
            m_ui.GetWidget("gift_canL").SetEnable(false);
        }
        else if (m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_NOAD) != GiftPackVO.STATUS_CANTBUY)
        {
            m_ui.GetWidget("GiftPackNode0").SetEnable(true);
            m_ui.GetWidget("GiftPackNode1").SetEnable(false);
            string key = "leo_137";
            m_ui.GetWidget("txtPack1DescP").SetValue(Localization.Get(key));
            m_ui.GetWidget("txtPack1DescL").SetValue(Localization.Get(key));
            m_ui.GetWidget("gift_noADP").SetEnable(true);
            m_ui.GetWidget("gift_noADL").SetEnable(true);
            m_ui.GetWidget("gift_canP").SetEnable(false);
            m_ui.GetWidget("gift_canL").SetEnable(false);
        }
        else
        {
            // The global and non-global channels check different pack lists. Global checks packs 1
            // to 5, non-global checks packs 1 to 3 plus the two open-box packs, and both nodes are
            // hidden only when every pack in the list is unbuyable.
            if (GameChannelMgr.SharedInstance.UseGlobalGiftpack
                    && GiftPackVO.STATUS_CANTBUY == m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK1)
                    && GiftPackVO.STATUS_CANTBUY == m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK2)
                    && GiftPackVO.STATUS_CANTBUY == m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK3)
                    && GiftPackVO.STATUS_CANTBUY == m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK4)
                    && GiftPackVO.STATUS_CANTBUY == m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK5)
                )
            {
                m_ui.GetWidget("GiftPackNode0").SetEnable(false);
                m_ui.GetWidget("GiftPackNode1").SetEnable(false);
                return;
            }
            else if (!GameChannelMgr.SharedInstance.UseGlobalGiftpack
                    && GiftPackVO.STATUS_CANTBUY == m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK1)
                    && GiftPackVO.STATUS_CANTBUY == m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK2)
                    && GiftPackVO.STATUS_CANTBUY == m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK3)
                    && GiftPackVO.STATUS_CANTBUY == m_pxGiftPack.GetGiftPackStatus(GiftPackVO.PACK_OPEN_BOX)
                    && GiftPackVO.STATUS_CANTBUY == m_pxGiftPack.GetGiftPackStatus(GiftPackVO.PACK_END_OPEN_BOX)
                    )
            {
                m_ui.GetWidget("GiftPackNode0").SetEnable(false);
                m_ui.GetWidget("GiftPackNode1").SetEnable(false);
                return;
            }
            else
            {
                // Node 1 is enabled before a pack id is resolved; an empty id leaves the node
                // shown without any texts being set.
                m_ui.GetWidget("GiftPackNode0").SetEnable(false);
                m_ui.GetWidget("GiftPackNode1").SetEnable(true);
                string vo_id = string.Empty;
                // The first pack in list order whose status is not STATUS_CANTBUY is shown. For
                // example, if pack 1 is unbuyable and pack 2 is on, pack 2 is chosen.
                if (GameChannelMgr.SharedInstance.UseGlobalGiftpack)
                {

                    if (m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK1) != GiftPackVO.STATUS_CANTBUY)
                    {
                        vo_id = GiftPackVO.ID_STARSHIP_PACK1;
                    }
                    else if (m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK2) != GiftPackVO.STATUS_CANTBUY)
                    {
                        vo_id = GiftPackVO.ID_STARSHIP_PACK2;
                    }
                    else if (m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK3) != GiftPackVO.STATUS_CANTBUY)
                    {
                        vo_id = GiftPackVO.ID_STARSHIP_PACK3;
                    }
                    else if (m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK4) != GiftPackVO.STATUS_CANTBUY)
                    {
                        vo_id = GiftPackVO.ID_STARSHIP_PACK4;
                    }
                    else if (m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK5) != GiftPackVO.STATUS_CANTBUY)
                    {
                        vo_id = GiftPackVO.ID_STARSHIP_PACK5;
                    }
                }
                else
                {

                    if (m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK1) != GiftPackVO.STATUS_CANTBUY)
                    {
                        vo_id = GiftPackVO.ID_STARSHIP_PACK1;
                    }
                    else if (m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK2) != GiftPackVO.STATUS_CANTBUY)
                    {
                        vo_id = GiftPackVO.ID_STARSHIP_PACK2;
                    }
                    else if (m_pxGiftPack.GetGiftPackStatus(GiftPackVO.ID_STARSHIP_PACK3) != GiftPackVO.STATUS_CANTBUY)
                    {
                        vo_id = GiftPackVO.ID_STARSHIP_PACK3;
                    }
                    else if (m_pxGiftPack.GetGiftPackStatus(GiftPackVO.PACK_OPEN_BOX) != GiftPackVO.STATUS_CANTBUY)
                    {
                        vo_id = GiftPackVO.PACK_OPEN_BOX;
                    }
                    else if (m_pxGiftPack.GetGiftPackStatus(GiftPackVO.PACK_END_OPEN_BOX) != GiftPackVO.STATUS_CANTBUY)
                    {
                        vo_id = GiftPackVO.PACK_END_OPEN_BOX;
                    }
                }

                if (string.IsNullOrEmpty(vo_id))
                    return;

                GiftpackVO vo = m_pxGiftPack.GetGiftPackById(vo_id);
                // Reward 0 is shown as the gem count and reward 1 as the coin count, so the chosen
                // pack needs at least two rewards.
                int gemCount = vo.m_rewards[0].m_count;
                m_ui.GetWidget("txtPack2GemP").SetValue(gemCount.ToString());
                m_ui.GetWidget("txtPack2GemL").SetValue(gemCount.ToString());

                int coinCount = vo.m_rewards[1].m_count;
                m_ui.GetWidget("txtPack2CoinP").SetValue(coinCount.ToString());
                m_ui.GetWidget("txtPack2CoinL").SetValue(coinCount.ToString());

                // An active pack shows its name; otherwise the text shows how many more gems must
                // be bought before it unlocks.
                if (m_pxGiftPack.GetGiftPackStatus(vo_id) == GiftPackVO.STATUS_ON)
                {
                    string nameAppend = string.Format(Localization.Get("leo_250"), vo.m_dispalyName);
                    m_ui.GetWidget("txtPack2DescP").SetValue(nameAppend);
                    m_ui.GetWidget("txtPack2DescL").SetValue(nameAppend);
                }
                else
                {
                    // m_param minus the gems already purchased, rounded to the nearest int and
                    // clamped at 0. For example, 100 - 30 = 70, and 100 - 120 shows 0.
                    int needRemain = Mathf.RoundToInt(vo.m_param - m_pxProfile.PROFILE_VO.m_purchaseGemCount);
                    if (needRemain < 0)
                        needRemain = 0;

                    string result = string.Format("[{0}]: ", vo.m_dispalyName) + string.Format(Localization.Get("leo_079"), needRemain);
                    m_ui.GetWidget("txtPack2DescP").SetValue(result);
                    m_ui.GetWidget("txtPack2DescL").SetValue(result);
                }
            }

        }
    }

    /// <summary>
    /// Rebuilds the bonus icons, then enables the claim button only if today's bonus is not yet
    /// fetched, and marks each day as claimed or not.
    /// </summary>
    protected void refreshGiftUI()
    {
        getGiftInfoFromRemote();
        m_ui.GetWidget("btnGetGift").SetButtonEnable(!m_pxDailyBonus.TodayFetched());
        // Asks the table to lay itself out again after icons were added under its rows.
        m_ui.GetWidget<UITable>("table").repositionNow = true;

        // Days are 1-based here. With curDay 3, days 1 and 2 show true, day 3 shows whether today
        // is fetched, and later days show false.
        int curDay = m_pxDailyBonus.GetCurDay();
        for (int i = 1; i <= GameDefines.MAX_DAY_OF_WEEK; ++i)
        {
            IAutoWidget widget = m_ui.GetWidget("GiftDay" + i);

            if (i == curDay)
            {
                widget.SetValue(m_pxDailyBonus.TodayFetched());
            }
            else
            {
                widget.SetValue(i < curDay);
            }
        }
    }

    /// <summary>
    /// For each day, reads the reward definition (remote value first, saved value as fallback),
    /// spawns a normal and a gray icon for its reward type, and writes the quantity or name label.
    /// </summary>
    protected void getGiftInfoFromRemote()
    {
        if (null == m_rewardItem)
        {
            m_rewardItem = new List<GameObject>();
        }
        // The list is emptied here without destroying what it held, so DestoryRewardItem only
        // reaches icons from the latest call.
        m_rewardItem.Clear();

        DailyBonusVO dailyBonusVO = m_pxSave.m_allSavedata.m_dailyBonusVO;
        for (int i = 0; i < GameDefines.MAX_DAY_OF_WEEK; ++i)
        {
            // The remote text overrides the saved one and is written back into the save data; the
            // saved value serves as the default.
            dailyBonusVO.DailyBouns[i] = m_pxRemoteConfig.GetRemoteText("DailyBonus" + (i + 1), dailyBonusVO.DailyBouns[i]);
            // Only the first reward in each day's JSON list is shown; an empty list would throw
            // here.
            RewardVO giftBonus = JsonTool.Deserialize<List<RewardVO>>(dailyBonusVO.DailyBouns[i])[0];

            #region 钻石显示策划要求
            string resourceName = string.Empty;
            if (giftBonus.m_rewardType == RewardVO.TYPE_GEM)
            {
                // Gem rewards use one of two prefabs depending on size: 10 or more gems uses
                // suffix "3_2", fewer uses "3_1". Other rewards use their numeric type as the
                // prefab suffix.
                if (giftBonus.m_count >= 10)
                {
                    resourceName = "3_2";
                }
                else
                {
                    resourceName = "3_1";
                }
            }
            else
            {
                resourceName = giftBonus.m_rewardType.ToString();
            }
            #endregion

            GameObject icon = ObjectPool.SharedInstance.CreateGO("Prefabs/UI/DailyBouns/DailyBounsItem" + resourceName, Layer.GAME_UI);
            // The normal icon goes under the day's "Bg" child and the gray copy under "GrayBg",
            // both at zero local offset and unit scale.
            icon.transform.parent = m_ui.GetWidget<Transform>("GiftDay" + (i + 1)).Find("Bg");
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = Vector3.one;
            // The material is cleared only on the normal icon's sprite; the gray copy keeps its
            // prefab material.
            icon.transform.Find("Icon").GetComponent<UI2DSprite>().material = null;
            GameObject grayIcon = ObjectPool.SharedInstance.CreateGO("Prefabs/UI/DailyBouns/DailyBounsItem" + resourceName, Layer.GAME_UI);
            grayIcon.transform.parent = m_ui.GetWidget<Transform>("GiftDay" + (i + 1)).Find("GrayBg");
            grayIcon.transform.localPosition = Vector3.zero;
            grayIcon.transform.localScale = Vector3.one;

            m_rewardItem.Add(icon);
            m_rewardItem.Add(grayIcon);

            //本地化
            switch (giftBonus.m_rewardType)
            {
                case RewardVO.TYPE_BUTTER:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue(string.Format(Localization.Get("text_521"), 1));
                    break;
                case RewardVO.TYPE_RAND_BABY:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue(string.Format(Localization.Get("text_525"), 1));
                    break;
                case RewardVO.TYPE_RAND_GOOD_BABY:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue(string.Format(Localization.Get("text_526"), 1));
                    break;
                case RewardVO.TYPE_RAND_ULTIMATE_BABY:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue(string.Format(Localization.Get("text_527"), 1));
                    break;
                case RewardVO.TYPE_RAND_PREFERRED_BABY:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue(string.Format(Localization.Get("text_528"), 1));
                    break;
                case RewardVO.TYPE_SPECIFIED_SUPER_BABY:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue(string.Format(Localization.Get("text_530"), 1));
                    break;
                case RewardVO.TYPE_GOD_BABY:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue(string.Format(Localization.Get("text_533"), 1));
                    break;
                case RewardVO.TYPE_REAGENT:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue(string.Format(Localization.Get("text_634"), 1));
                    break;
                case RewardVO.TYPE_ALL_REAGENT:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue(string.Format(Localization.Get("text_635"), 1));
                    break;

                case RewardVO.TYPE_EQUIP_SUIT_PACKAGE:
                    // This type shows its count plus one; for example, a stored count of 2 is
                    // displayed as 3.
                    string text = string.Format(Localization.Get("lzl_289"), giftBonus.m_count + 1);
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue(text);
                    break;
                case RewardVO.TYPE_BABYCUBE:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue(Localization.Get("text_133"));
                    break;
                case RewardVO.TYPE_CLOT:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue((string)m_pxDoctor.GetClothingGroupByID(giftBonus.m_target.GetOriginalString()).m_displayName);
                    break;
                case RewardVO.TYPE_FACE:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue((string)m_pxDoctor.GetFaceByID(giftBonus.m_target.GetOriginalString()).m_displayName);
                    break;
                case RewardVO.TYPE_ITEM:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue((string)m_pxHospital.GetItemGarnishByID((string)giftBonus.m_target).m_displayName);
                    break;
                default:
                    m_ui.GetWidget("txtQuantity" + (i + 1)).SetValue(giftBonus.m_count.ToString());
                    break;
            }
        }
    }

    /// <summary>
    /// Destroys every tracked icon but leaves the list entries in place; getGiftInfoFromRemote
    /// clears them on its next run.
    /// </summary>
    private void DestoryRewardItem()
    {
        if (null == m_rewardItem)
        {
            return;
        }
        foreach (GameObject go in m_rewardItem)
        {
            Object.Destroy(go);
        }
    }

    /// <summary>
    /// The screen is torn down before FetchBonus runs, so the claim happens after the icons and UI
    /// are gone.
    /// </summary>
    protected void fetchGift()
    {
        DestoryRewardItem();
        returnUI(MsgEnums.MSG_OFF_EAST_SHOP_UI);

        m_pxDailyBonus.FetchBonus();
    }

    protected void restorePurchase()
    {
        m_pxIAP.CheckUnfinishedOrder();
    }

    /// <summary>
    /// Returns true when the mission board has a sub-mission of value SICK_JOKE whose progress is
    /// still 0. It returns false for a null or empty id, and GetMissionById must return a board for
    /// any other id.
    /// </summary>
    protected bool hasFreshJokeMission(string missionId)
    {
        if (string.IsNullOrEmpty(missionId))
        {
            return false;
        }

        MissionBoardVO boardVO = m_pxMission.GetMissionById(missionId);
        for (int i = 0; i < boardVO.m_missions.Length; ++i)
        {
            int targetMissionId = boardVO.m_missions[i].m_value;
            if (targetMissionId == MissionValue.SICK_JOKE
              && 0 == m_pxMission.GetSubMissionProgress(boardVO, i))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shows the intro talk line with a typewriter effect and starts the countdown that swaps in
    /// the joke. It also sends the joke mission trigger either when a fresh joke mission is pending
    /// or when the stored joke has expired.
    /// </summary>
    protected void refreshSickJoke()
    {
        // A wider-than-tall screen uses the landscape widget; a square screen falls to the
        // portrait one.
        bool isLandscape = (Screen.width > Screen.height);
        string widgetName = isLandscape ? "txtSickJokeL" : "txtSickJokeP";
        m_ui.GetPanel(TAB_SHOP).GetWidget(widgetName).SetValue(string.Empty);

        System.DateTime sickJokeShowHour = GameDefines.STANDARD_TIME.AddSeconds(m_pxProfile.PROFILE_VO.m_lastShowSickJokeTime);
        System.DateTime nowHour = System.DateTime.Now;
        bool isFreshSickJoke = false;

        // Both the mainline and the urgency mission are checked. The flag keeps the expiry branch
        // below from sending the same trigger a second time.
        if (hasFreshJokeMission(m_pxMission.CUR_MAINLINE_MISSION)
            || hasFreshJokeMission(m_pxMission.CUR_URGENCY_MISSION))
        {

            SendNotification(MsgEnums.MSG_MISSION_TRIGGER, new MissionTriggerVO(MissionTriggerType.SICK_JOKE, 1));
            isFreshSickJoke = true;
        }

        //首先判断是否需要广播--防丢失任务
        if (sickJokeShowHour.Hour != nowHour.Hour)
        {
            //现在和上次冷笑话的时间发生了变化
            m_pxProfile.PROFILE_VO.m_lastShowSickJokeTime = m_pxProfile.PROFILE_VO.m_time;
            string lastSickJokeId = m_pxProfile.PROFILE_VO.m_lastShowSickJokeID;
            string newSickJokeId = lastSickJokeId;
            // Draws uniformly over the normal and extra jokes combined until the id differs from
            // the last one. For example, with 5 normal and 3 extra jokes, a roll of 6 picks extra
            // joke 1.
            while (lastSickJokeId == newSickJokeId)
            {
                int normalJokeCnt = m_pxNarrative.SICK_JOKES.Count;
                int exJokeCount = m_pxNarrative.EX_SICK_JOKES.Count;
                int rand = Random.Range(0, normalJokeCnt + exJokeCount);
                if (rand < normalJokeCnt)
                {
                    newSickJokeId = m_pxNarrative.SICK_JOKES[rand].m_id;
                }
                else
                {
                    newSickJokeId = m_pxNarrative.EX_SICK_JOKES[rand - normalJokeCnt].m_id;
                }
            }
            m_pxProfile.PROFILE_VO.m_lastShowSickJokeID = newSickJokeId;
            string[] lctxTalks = { "leo_107", "leo_108", "leo_109", "leo_110", "leo_111", "leo_112", "leo_113", "leo_114" };
            // One of eight talk keys is drawn at random and saved, so the same line returns while
            // the joke has not expired.
            m_pxProfile.PROFILE_VO.m_lastShowSickJokeTalk = lctxTalks[Random.Range(0, lctxTalks.Length)];
            if (!isFreshSickJoke)
            {
                SendNotification(MsgEnums.MSG_MISSION_TRIGGER, new MissionTriggerVO(MissionTriggerType.SICK_JOKE, 1));
            }
        }

        //每次显示界面时播放完整动画
        string talk = Localization.Get(m_pxProfile.PROFILE_VO.m_lastShowSickJokeTalk);

        // The widget is hidden, its old TypewriterEffect is destroyed and a new one is added, so
        // the animation restarts from the first character on every call.
        GameObject curSickJoke = m_ui.GetPanel(TAB_SHOP).GetWidget<Transform>(widgetName).gameObject;
        curSickJoke.SetActive(false);
        TypewriterEffect talkTypewriter = curSickJoke.GetComponent<TypewriterEffect>();
        if (null != talkTypewriter)
        {
            Object.Destroy(talkTypewriter);
        }
        m_ui.GetPanel(TAB_SHOP).GetWidget(widgetName).SetValue(talk);
        talkTypewriter = curSickJoke.AddComponent<TypewriterEffect>();
        bool isEastLanguage = LocalizeMgr.SharedInstance.IsEastAsiaLanguage;
        talkTypewriter.charsPerSecond = isEastLanguage ? GameDefines.TW_EAST_WORDS_PER_SECOND : GameDefines.TW_WEST_WORDS_PER_SECOND;
        talkTypewriter.fadeInTime = GameDefines.TW_WORDS_FADEIN_TIME;
        // Typing time plus hold time. For example, 40 characters at 20 per second plus a hold of 2
        // gives 4.
        m_talkDelay = (talk.Length * 1.0f / talkTypewriter.charsPerSecond) + GameDefines.TW_TALK_HOLD_TIME;
        curSickJoke.SetActive(true);
    }

    /// <summary>
    /// Finds the saved joke id first among the normal jokes, then among the extra ones, and types
    /// that text with the same setup as the intro line. m_talkDelay is not set here, so no further
    /// countdown follows.
    /// </summary>
    protected void refreshRealSickJoke()
    {
        bool isLandscape = (Screen.width > Screen.height);
        string widgetName = isLandscape ? "txtSickJokeL" : "txtSickJokeP";
        m_ui.GetPanel(TAB_SHOP).GetWidget(widgetName).SetValue(string.Empty);

        string theSickJoke = null;

        //从NarrativeProxy中找出对应的冷笑话
        foreach (SickJokeVO item in m_pxNarrative.SICK_JOKES)
        {
            // The loop does not stop early, so if ids repeat, the last match wins.
            if (item.m_id == m_pxProfile.PROFILE_VO.m_lastShowSickJokeID)
            {
                theSickJoke = (string)item.m_joke;
            }
        }

        // The extra list is searched only when the normal list had no match; if neither matches,
        // the widget receives null.
        if (null == theSickJoke)
        {
            foreach (ExSickJokeVO item in m_pxNarrative.EX_SICK_JOKES)
            {
                if (item.m_id == m_pxProfile.PROFILE_VO.m_lastShowSickJokeID)
                {
                    theSickJoke = (string)item.m_joke;
                }
            }
        }

        GameObject curSickJoke = m_ui.GetPanel(TAB_SHOP).GetWidget<Transform>(widgetName).gameObject;
        curSickJoke.SetActive(false);
        TypewriterEffect talkTypewriter = curSickJoke.GetComponent<TypewriterEffect>();
        if (null != talkTypewriter)
        {
            Object.Destroy(talkTypewriter);
        }
        m_ui.GetPanel(TAB_SHOP).GetWidget(widgetName).SetValue(theSickJoke);
        talkTypewriter = curSickJoke.AddComponent<TypewriterEffect>();
        bool isEastLanguage = LocalizeMgr.SharedInstance.IsEastAsiaLanguage;
        talkTypewriter.charsPerSecond = isEastLanguage ? GameDefines.TW_EAST_WORDS_PER_SECOND : GameDefines.TW_WEST_WORDS_PER_SECOND;
        talkTypewriter.fadeInTime = GameDefines.TW_WORDS_FADEIN_TIME;
        curSickJoke.SetActive(true);
    }
}
