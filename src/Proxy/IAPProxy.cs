/*
 * Manages the in-app purchase catalog and the purchase flow as a PureMVC proxy named "proxy_iap".
 * OnRegister loads the item list from a JSON settings asset, attaches SMS ids by position and
 * indexes the items by sku. It then either fills prices from a per-region default table plus a
 * cached file, or only refreshes the display price of the loaded values. LoadSaveData must supply
 * the profile before Init passes the products to IAPManager and posts the client and device ids to
 * the verifier. Purchases come back as lists of unprocessed deals, which are filtered by
 * ProfileProxy.AddTransactionId, granted by item type, saved and marked processed.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using SimpleJSON;
using PELTARO;
using PELTARO.JsonTool;
using Hashtable = System.Collections.Hashtable;
using HTTP;
using DataTools;

/// <summary>
///<para> 这个IAP接入是怎么操作的。</para>		
///<para>参照本文件代码为游戏接入IAP功能。</para>
///<para>此外，接入IAP需要运营部门在IAPVerifer的网页Web/IAP/Admin下配置后台及API，包括SHA1加密方式、证书、商品SKU列表等。</para>
/// </summary>
/// <remarks>此版本为Android相关接入，其他平台暂无参照。</remarks>
public class IAPProxy : Proxy
{
    /// <summary>
    /// Channel codes. Init stores the one it is given in m_curChannel, and CHANNEL_CHINA_MOBILE is
    /// its default when no argument is passed.
    /// </summary>
    public const string CHANNEL_CHINA_MOBILE    = "cm";
    public const string CHANNEL_ALTER_DOUYU     = "douyu";
    public const string CHANNEL_ALTER_UC        = "uc";
    public const string CHANNEL_ALTER_HUAWEI    = "huawei";
    public const string CHANNEL_ALTER_AIQIYI    = "aiqiyi";
    public const string CHANNEL_ALTER_LENOVO    = "lenovo";

    /// <summary>IAP验证请求的超时处理时间, 单位:s </summary>
    public const float IAP_VERIFY_TIME_OUT = 5f;

    /// <summary>
    /// Elapsed seconds computed in onVerifyPurchaseDone from the startTime tick baseline below. It
    /// is used only for the log line there.
    /// </summary>
    protected float stayTime = 0;   // 统计
    protected long startTime = 0;   // 统计

    /// <summary>游戏是否支持IAP功能</summary>
    protected bool m_supportIAP;

    /// <summary> 当前配置的渠道号</summary>
    protected string m_curChannel;

    /// <summary>购买物品列表</summary>
    protected List<IapItemVO> m_itemList;
    /// <summary> sku为键的item字典 </summary>
    protected Dictionary<string, IapItemVO> m_itemDic;

    /// <summary> 当前正在购买的sku </summary>
    protected string curSku;

    /// <summary> 玩家账号信息 </summary>
    protected ProfileVO m_profileVO;
    /// <summary>是否使用服务器端验证</summary>
    protected bool m_serverVerify;
    /// <summary>是否是恢复模式</summary>
    protected bool m_inRestore;
    /// <summary>验证结果超时 </summary>
    protected bool m_verifyTimeFlag;
    /// <summary>购买列表价格拉取状态, true:成功 </summary>
    protected bool m_priceFetched;

    /// <summary>是否正在购买流程中（从MallButton点击购买到SDK的购买流程结束）</summary>
    protected bool m_inPurchase;

    /// <summary> 构造 </summary>
    public IAPProxy()
        : base("proxy_iap")
    {
    }

    /// <summary>
    /// Read-only view of the sku most recently passed to PurchaseProduct. It keeps that value after
    /// the purchase finishes.
    /// </summary>
    public string CURSKU { get { return this.curSku; } }

    /// <summary> 初始化 </summary>
    public override void OnRegister()
    {
        // Resets the flow flags so that a fresh registration starts outside any purchase or
        // restore. m_supportIAP must be true or CheckUnfinishedOrder does nothing.
        this.m_inPurchase = false;
        this.m_supportIAP = true;
        this.m_inRestore = false;

        //这是游戏的本地数据
        this.m_itemList = deserializeJsonFile<List<IapItemVO>>(@"Settings/" + GameChannelMgr.SharedInstance.IapItemFileName);

        // SMS ids are matched to items by position, not by sku: item i gets smsIds[i]. If there
        // are fewer ids than items, the remaining items keep whatever m_smsId the JSON gave them,
        // and extra ids are ignored.
        string[] smsIds = GameChannelMgr.SharedInstance.IapItemIDs;
        for (int i = 0; i < m_itemList.Count; i++)
        {
            if (i < smsIds.Length)
            {
                m_itemList[i].m_smsId = smsIds[i];
            }
        }

        // Built after the list so that both refer to the same IapItemVO objects; a price written
        // through one is seen by the other. Dictionary.Add throws ArgumentException if two items
        // share a sku, so skus in the settings file must be unique.
        this.m_itemDic = new Dictionary<string, IapItemVO>();
        foreach( var itemVO in this.m_itemList )
        {
            this.m_itemDic.Add( itemVO.m_sku, itemVO );
        }

        // With no channel or the GooglePlay channel, prices start from the regional defaults and
        // are then overwritten by the cached store display strings. Any other channel keeps the
        // prices from the JSON and only rebuilds the display text.
        if (GameChannelMgr.SharedInstance.CurrentChannel == GameChannelMgr.CHANNELS.None
            || GameChannelMgr.SharedInstance.CurrentChannel == GameChannelMgr.CHANNELS.GooglePlay)
        {
            this.SetDefaultPrice();
            this.LoadLocalStoreSettings();
        }
        else
        {
            this.m_itemList.ForEach( (item) =>
            {
                item.RefreshDesplayPrice();
            });
        }
    }

    /// <summary>
    /// Copies store data from IAPManager.Products onto matching items. Products whose sku is not in
    /// m_itemDic are skipped. currencyCode and priceDisplay are copied only when moreinfos carries
    /// them, while price is always copied.
    /// </summary>
    private void SetItemRealData()
    {
        foreach (KeyValuePair<string, IAPProductInfo> kvp in IAPManager.Products)
        {
            if (!this.m_itemDic.ContainsKey(kvp.Key))
                continue;
            IapItemVO itemvo = this.m_itemDic[kvp.Key];
            if (kvp.Value.moreinfos.ContainsKey("currencyCode"))
            {
                itemvo.m_currencyCode = (string)kvp.Value.moreinfos["currencyCode"];
                Debug.Log((string)kvp.Value.moreinfos["currencyCode"]);
            }
            if (kvp.Value.moreinfos.ContainsKey("priceDisplay"))
            {
                itemvo.m_priceDisplay = (string)kvp.Value.moreinfos["priceDisplay"];
                Debug.Log((string)kvp.Value.moreinfos["priceDisplay"]);
            }

            itemvo.m_priceValue = kvp.Value.price;
            itemvo.RefreshDesplayPrice();
        }

        // Once set, SetDefaultPrice and FetchItemPrice both return early, so fetched store prices
        // are not replaced by the default table.
        this.m_priceFetched = true;
    }

    /// <summary>
    /// 解析商品本地缓存价格
    /// </summary>
    /// <remarks> 因为谷歌的商品价格存放在GooglePlayStore里面是乱码， 所以我们需要重写缓存下来 </remarks>
    private void LoadLocalStoreSettings()
    {
        string jsonPath = Application.temporaryCachePath + "/StoreSetting.data";
        // A missing cache file leaves the default prices from SetDefaultPrice in place.
        if (!File.Exists(jsonPath))
        {
            return;
        }

        Dictionary<string, IapItemVO> jsonData = null;
        try
        {
            // A read or parse failure is only logged and leaves jsonData null, which is handled by
            // the early return below.
            jsonData = JsonTool.Deserialize<Dictionary<string, IapItemVO>>(System.IO.File.ReadAllText(jsonPath));
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        if (jsonData == null)
        {
            return;
        }

        foreach(string sku in jsonData.Keys)
        {
            // A cached entry is used only if its sku is still sold, its price is non-zero and its
            // m_paramInt equals the current one. For example, a cached gem pack recorded with
            // m_paramInt 60 is ignored once the item's m_paramInt is 66.
            if (!m_itemDic.ContainsKey(sku) || jsonData[sku].m_priceValue == 0 || jsonData[sku].m_paramInt != m_itemDic[sku].m_paramInt)
            {
                continue;
            }
            // Only the currency code, symbol and display string are taken from the cache.
            // m_priceValue stays at the default-table value.
            m_itemDic[sku].m_currencyCode = jsonData[sku].m_currencyCode;
            m_itemDic[sku].m_currencySymbol = jsonData[sku].m_currencySymbol;
            m_itemDic[sku].m_priceDisplay = jsonData[sku].m_priceDisplay;
            m_itemDic[sku].RefreshDesplayPrice();
        }
        
    }

    /// <summary>
    /// Loads a TextAsset through ResourceCache, optionally BZip2-decompresses its bytes, decodes
    /// them as UTF-8 and deserializes the result into T. OnRegister calls it without decompression.
    /// </summary>
    public static T deserializeJsonFile<T>(string path, bool decompress = false)
    {
        byte[] bytes = ResourceCache.Load<TextAsset>(path, true).bytes;
        byte[] json = decompress ? BZip2CompressTool.Decompress(bytes) : bytes;
        string jsonStr = Encoding.UTF8.GetString(json);
        return JsonTool.Deserialize<T>(jsonStr);
    }

    /// <summary>
    /// Must run before Init and SendSandBoxInfo, because both read m_profileVO for the client and
    /// device ids.
    /// </summary>
    public void LoadSaveData(AllSaveData save)
    {
        m_profileVO = save.m_profileVO;
    }

    public void UpdateIapInfo()//加载配置文件给特价宝箱添加折扣信息
    {
        // Applies remote config in two steps. First, each item's m_paramInt is replaced by the
        // remote value keyed by its sku, using the current value as the default. Second, gem packs
        // listed in numViparam receive a percentage bonus read from their own key.
        RemoteConfigProxy proxy = (Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy);

        Dictionary<string, string> numViparam = 
            new Dictionary<string, string>() {
                {"com.peltaro.ch.gempack3", "DiscountGempack0"}, 
                {"com.peltaro.ch.gempack6", "DiscountGempack1"},
                {"com.peltaro.ch.gempack10", "DiscountGempack2"},
                {"com.peltaro.ch.gempack30", "DiscountGempack3"},
                {"com.peltaro.ch.gempack50", "DiscountGempack4"},
                {"com.peltaro.ch.gempack100", "DiscountGempack5"},
            };

        //特价宝箱加成
        foreach (IapItemVO iapitem in ITEM_LIST)
        {
            string sku = iapitem.m_sku;
            iapitem.m_paramInt = proxy.GetNumParam1ToInt(sku, iapitem.m_paramInt);

            if (numViparam.ContainsKey(sku))
            {
                int extra_percent = proxy.GetNumParam1ToInt(numViparam[sku], 0);
                if (extra_percent != 0)
                {
                    // The bonus is truncated to an int. For example, m_paramInt 55 with
                    // extra_percent 15 gives 55*15/100.0 = 8.25, so 8 is added for a total of 63,
                    // and m_discountInfo becomes "+15%". A percent of 0 leaves both fields
                    // untouched.
                    iapitem.m_paramInt += (int)(iapitem.m_paramInt * extra_percent / 100.0f);
                    iapitem.m_discountInfo = "+" + extra_percent + "%";
                }
            }
        }

        // Sent after the items are updated; initEditorIap sends the same notification after it
        // rewrites prices.
        this.SendNotification("10-10");
    }

    /// <param name="channel"></param>
    public void Init(string channel = CHANNEL_CHINA_MOBILE)
    {
        // Builds one IAPProductInfo per item, in list order, with localized name and description
        // and the current m_priceValue. Prices should therefore be set before this runs.
        this.m_curChannel = channel;
        List<IAPProductInfo> productInfoList = new List<IAPProductInfo>();
        foreach ( var itemVO in m_itemList ) 
        {
            IAPProductInfo productInfo = new IAPProductInfo();
            productInfo.sku = itemVO.m_sku;
            productInfo.name = GetItemName( itemVO.m_sku);
            productInfo.description = GetItemDesc( itemVO.m_sku);
            productInfo.price = itemVO.m_priceValue;
            productInfoList.Add(productInfo);
        }
        // The init callback only logs the SDK and result, so nothing here waits for initialization
        // to succeed.
        IAPManager.instance.Init(this.m_profileVO.m_clientId, productInfoList, (sdkinfo, result, hashtable) =>
        {
            Debug.Log(string.Format("{0} init is {1}.", sdkinfo.ToString(), result.ToString()));
        });

        SendSandBoxInfo();
    }


    //发送沙箱信息，便于测试
    //方法可以适用其他Iap及其他的渠道
    //目前这个IAPVerifier的接口已经和具体的支付平台无关，可以统一
    private void SendSandBoxInfo()
    {
        // Posts the client id, device id and Unity sandbox type to the verifier's
        // "/ClientID_DeviceID_Map" endpoint. devicetype is always sent as "Android", and the
        // response is only logged.
        WWWForm form = new WWWForm();
        form.AddField("clientid", this.m_profileVO.m_clientId);
        form.AddField("deviceid", this.m_profileVO.m_deviceID);
        form.AddField("sandboxtype", Application.sandboxType.ToString());
        form.AddField("devicetype", "Android");
        Request request = new Request(IAPManager.instance.IAPVerify_URL + "/ClientID_DeviceID_Map", form);

        Debug.Log("Send sandbox info to " + IAPManager.instance.IAPVerify_URL);

        HTTP.UniWeb.Instance.Send(request, (response) =>
        {
            Debug.Log("IAPVerifier init result:" + response.Text);
        });
    }

    /// <summary> 购买列表 </summary>
    public List<IapItemVO> ITEM_LIST  { get { return this.m_itemList; } }
    /// <summary>价格拉取状态</summary>
    public bool FETCHED_ITEM_PRICE    { get { return this.m_priceFetched; } }
    /// <summary> 是否支持IAP </summary>
    public bool IsIAPAvailable()
    { 
        // Always returns true, regardless of m_supportIAP.
        return true;
    }

    /// <summary> 开始购买 </summary>
    /// <param name="sku"></param>
    public void PurchaseProduct(string sku)
    {
        // Marks the flow as started so that a later StopPurchase sends its closing notifications.
        this.m_inPurchase = true;
        this.curSku = sku;

        string purpoute = string.Empty;

        /*
         * vivo渠道现在支持用户在设置 、普通模式、微信系统后，普通模式切到微信模式，（调起微信支付），现在新的需求是：需要在点击购买按钮时，弹框提醒用户切换到微信模式，再点击调起微信支付，多谢\~~~，
         * 弹框显示的文案如下：勾选这个可以在微信内直接调微信支付，更加安全方便。
         * 微信支付
         * 普通模式
         * 去开启（跳转手机设置）
         */
        var vivoSDKInfo = IAPManager.instance.GetSDKInfo(IAPSDKEnum.VivoIAPSDKInfo);
        // The active SDK decides the path. With VivoIAPSDKInfo active, only notification 11-122 is
        // sent here, and the purchase is started later through BuyVivoItem. With MeiZuIAPSDKInfo
        // active, the optional argument carries a delay from remote config. Otherwise it is an
        // empty string.
        var meizuSDKInfo = IAPManager.instance.GetSDKInfo(IAPSDKEnum.MeiZuIAPSDKInfo);
        if (vivoSDKInfo != null && vivoSDKInfo.IsActive)
        {
            this.SendNotification("11-122", null);
        }
        else if(meizuSDKInfo != null && meizuSDKInfo.IsActive)
        {

            RemoteConfigProxy proxy = (GameFacade.Instance.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy);
            float delaytime = proxy.GetNumParam1("MeiZuDelayTime", 1f);
            // The delay is truncated before being sent as text, so a configured 2.7 becomes "2".
            // The default of 1 gives "1".
            string optional = ((int)delaytime).ToString();

            IAPManager.instance.PurchaseItem(sku, optional, OnUnprocessedPurchase);
        }
        else
        {
            IAPManager.instance.PurchaseItem(sku, purpoute, OnUnprocessedPurchase);
        }
        // A purchase started by the player is not a restore, so error and already-processed
        // results will show message boxes again.
        this.m_inRestore = false;
    }

    public void BuyVivoItem(string sku, string isUseWeiXin)
    {
        // Second step of the VivoIAPSDKInfo path: the caller's isUseWeiXin string is passed as the
        // optional argument, and results come back to the same OnUnprocessedPurchase handler.
        IAPManager.instance.PurchaseItem(sku, isUseWeiXin, OnUnprocessedPurchase);
    }

    /// <summary> 验证结果的回调 </summary>
    /// <param name="result"></param>
    private void OnUnprocessedPurchase(string result, string userid, List<IAPDeal> list)
    {
        // Receives the purchase result with the deals the verifier still lists as unprocessed.
        if (result == "OK")
        {
            //logic process here!
            List<string> transactionIDs = new List<string>();
            Debug.Log("[IAPProxy]: unprocessed deals " + list.Count);
            foreach (IAPDeal deal in list)
            {
                ProfileProxy proxy = (Facade.RetrieveProxy("proxy_profile") as ProfileProxy);
                // A deal is granted only when AddTransactionId returns true. Its id is still added
                // to the list below, so deals that return false are marked processed without being
                // granted a second time.
                if (proxy.AddTransactionId(deal.TransactionID))
                {
                    this.onVerifyPurchaseDone(IAPVerifyEnum.unprocessed, new TransactionVO(deal.TransactionID, this.getSkuFromPayItem(deal.PayItem)));

                }
                transactionIDs.Add(deal.TransactionID);
            }
            if (transactionIDs.Count > 0)
            {
                // Reports all ids in one call. onVerifyPurchaseDone has already sent each granted
                // id through confirmPurchase as well.
                IAPManager.instance.MakePurchaseProcessed(transactionIDs);
            }
        }
        else if (result == "TimeOut")
        {
            Debug.Log("[IAPProxy]: onPurchaseDone, 支付验证回调超时。");
            // On TimeOut, the message box offers two choices. The first callback queries the
            // unprocessed purchases again with this same handler, and the second shows a follow-up
            // box.
            this.m_verifyTimeFlag = false;
            this.SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_653"),
                () =>
                {
                    IAPManager.instance.QueryUnprocessedPurchase(OnUnprocessedPurchase);
                },
                () =>
                {
                    this.SendNotification("11-17", new MsgBoxInfo(
                        Localization.Get("text_225"), Localization.Get("text_654")));
                }));
        }
        else
        {
            Debug.Log("[IAPProxy]: onPurchaseFailed。");
            // Same notification pair that StopPurchase and the end of onVerifyPurchaseDone send,
            // which closes out the purchase UI flow.
            SendNotification("13-04");
            SendNotification("11-45");
        }
    }

    /// <summary> 检查是否有未完成的订单 </summary>
    public void CheckUnfinishedOrder()
    {
        Debug.Log("[IAPProxy]: CheckUnfinishedOrder," + this.m_supportIAP);
        if (!this.m_supportIAP)
        {
            return;
        }
        // Restore mode suppresses the error and processed message boxes in onVerifyPurchaseDone
        // and is passed to GiftPackProxy.PurchaseDone. It stays set until the next PurchaseProduct
        // call.
        this.m_inRestore = true;
        this.checkPurchaseItems();
    }

    /// <summary> 通过sku获取item </summary>
    /// <param name="sku"></param>
    public IapItemVO GetItemBySku( string sku)
    {
        // Linear search over the list. It returns null when the sku is absent, and GetItemName,
        // GetItemDesc and ProcessPurchasedItem dereference the result, so they expect a known sku.
        var list = this.m_itemList;
        foreach ( var item in list ) 
        {
            if ( item.m_sku == sku) 
            {
                return item;
            }
        }
        return null;
    }

    public string GetItemName(string sku)
    {
        IapItemVO iapItemVO = GetItemBySku(sku);
        // For the XiaoMi sub-channel the raw name key is returned unlocalized; every other
        // sub-channel gets Localization.Get of the key.
        if (GameChannelMgr.SharedInstance.CurrentSubChannelID == SUBCHANNELS.XiaoMi.ToString())
        {
            return iapItemVO.m_itemNameKey;
        }

        return Localization.Get(iapItemVO.m_itemNameKey);
    }

    public string GetItemDesc(string sku)
    {
        IapItemVO iapItemVO = GetItemBySku(sku);
        return Localization.Get(iapItemVO.m_itemDescKey);
    }

    public void ProcessPurchasedItem(string sku)
    {
        IapItemVO item = GetItemBySku(sku);
        this.processPurchasedItem(item);
    }

    /// <summary> 设置默认价格 </summary>
    public void SetDefaultPrice()
    {
        // Skipped once store prices have been fetched, so fetched prices win over these defaults.
        if (this.m_priceFetched)
        {
            return;
        }
        IapItemVO item = null;
        string currencyCode = "USD";
        Dictionary<string, double> priceDict = new Dictionary<string, double>();
        string currencySymbol = "$";

        // The region is chosen in order: simplified Chinese, then Hong Kong, then Japanese, with
        // USD as the fallback. Each table holds the same sixteen skus.
        if (LocalizeMgr.SharedInstance.IsSChinese)
        {
            currencyCode = "CNY";
            currencySymbol = "￥";
            priceDict["com.peltaro.ch.gempack3"] = 18.00;
            priceDict["com.peltaro.ch.gempack6"] = 40.00;
            priceDict["com.peltaro.ch.gempack10"] = 68.00;
            priceDict["com.peltaro.ch.gempack30"] = 198.00;
            priceDict["com.peltaro.ch.gempack50"] = 328.00;
            priceDict["com.peltaro.ch.gempack100"] = 648.00;

            priceDict["com.peltaro.ch.giftpack1"] = 1.00;
            priceDict["com.peltaro.ch.giftpack2"] = 128.00;
            priceDict["com.peltaro.ch.giftpack3"] = 30.00;
            priceDict["com.peltaro.ch.giftpack4"] = 1.00;

            priceDict["com.peltaro.ch.timelimited_day1"] = 78.00;
            priceDict["com.peltaro.ch.timelimited_day2"] = 25.00;
            priceDict["com.peltaro.ch.timelimited_12"] = 78.00;
            priceDict["com.peltaro.ch.timelimited_25"] = 163.00;
            priceDict["com.peltaro.ch.timelimited_50"] = 328.00;
            priceDict["com.peltaro.ch.timelimited_100"] = 648.00;
        }
        else if (LocalizeMgr.SharedInstance.IsHongKong)
        {
            currencyCode = "HKD";
            currencySymbol = "HK$";
            priceDict["com.peltaro.ch.gempack3"] = 23.0;
            priceDict["com.peltaro.ch.gempack6"] = 48.0;
            priceDict["com.peltaro.ch.gempack10"] = 78.0;
            priceDict["com.peltaro.ch.gempack30"] = 238.0;
            priceDict["com.peltaro.ch.gempack50"] = 398.0;
            priceDict["com.peltaro.ch.gempack100"] = 788.0;


            priceDict["com.peltaro.ch.giftpack1"] = 8.0;
            priceDict["com.peltaro.ch.giftpack2"] = 158.0;
            priceDict["com.peltaro.ch.giftpack3"] = 38.0;
            priceDict["com.peltaro.ch.giftpack4"] = 8.0;

            priceDict["com.peltaro.ch.timelimited_day1"] = 88.00;
            priceDict["com.peltaro.ch.timelimited_day2"] = 28.00;
            priceDict["com.peltaro.ch.timelimited_12"] = 88.00;
            priceDict["com.peltaro.ch.timelimited_25"] = 198.00;
            priceDict["com.peltaro.ch.timelimited_50"] = 398.00;
            priceDict["com.peltaro.ch.timelimited_100"] = 788.00;
        }
        else if (LocalizeMgr.SharedInstance.IsJapnese)
        {
            currencyCode = "JPY";
            currencySymbol = "￥";
            priceDict["com.peltaro.ch.gempack3"] = 360.00;
            priceDict["com.peltaro.ch.gempack6"] = 720.00;
            priceDict["com.peltaro.ch.gempack10"] = 1200.00;
            priceDict["com.peltaro.ch.gempack30"] = 3600.00;
            priceDict["com.peltaro.ch.gempack50"] = 6000.00;
            priceDict["com.peltaro.ch.gempack100"] = 11800.00;

            priceDict["com.peltaro.ch.giftpack1"] = 120.00;
            priceDict["com.peltaro.ch.giftpack2"] = 2400.0;
            priceDict["com.peltaro.ch.giftpack3"] = 600.0;
            priceDict["com.peltaro.ch.giftpack4"] = 120.00;

            priceDict["com.peltaro.ch.timelimited_day1"] = 1400.00;
            priceDict["com.peltaro.ch.timelimited_day2"] = 480.00;
            priceDict["com.peltaro.ch.timelimited_12"] = 1400.00;
            priceDict["com.peltaro.ch.timelimited_25"] = 3000.00;
            priceDict["com.peltaro.ch.timelimited_50"] = 6000.00;
            priceDict["com.peltaro.ch.timelimited_100"] = 11800.00;
        }
        else
        {
            currencyCode = "USD";
            currencySymbol = "$";

            priceDict["com.peltaro.ch.gempack3"] = 2.99;
            priceDict["com.peltaro.ch.gempack6"] = 5.99;
            priceDict["com.peltaro.ch.gempack10"] = 9.99;
            priceDict["com.peltaro.ch.gempack30"] = 29.99;
            priceDict["com.peltaro.ch.gempack50"] = 49.99;
            priceDict["com.peltaro.ch.gempack100"] = 99.99;

            priceDict["com.peltaro.ch.giftpack1"] = 0.99;
            priceDict["com.peltaro.ch.giftpack2"] = 19.99;
            priceDict["com.peltaro.ch.giftpack3"] = 4.99;
            priceDict["com.peltaro.ch.giftpack4"] = 0.99;

            priceDict["com.peltaro.ch.timelimited_day1"] = 11.99;
            priceDict["com.peltaro.ch.timelimited_day2"] = 3.99;
            priceDict["com.peltaro.ch.timelimited_12"] = 11.99;
            priceDict["com.peltaro.ch.timelimited_25"] = 24.99;
            priceDict["com.peltaro.ch.timelimited_50"] = 49.99;
            priceDict["com.peltaro.ch.timelimited_100"] = 99.99;
        }

        // Every item's sku must have an entry in the chosen table, because the dictionary indexer
        // throws KeyNotFoundException for a missing key. Adding an item to the settings file means
        // adding its price to all four tables.
        for (int i = 0; i < this.m_itemList.Count; ++i)
        {
            item = this.m_itemList[i];
            item.m_currencyCode = currencyCode;
            item.m_currencySymbol = currencySymbol;
            item.m_priceValue = priceDict[item.m_sku];
            item.RefreshDesplayPrice();
        }
    }

    public void FetchItemPrice()
    {
        // Store prices are read at most once, since SetItemRealData sets m_priceFetched.
        if (this.m_priceFetched)
        {
            return;
        }
        this.SetItemRealData();

    }

    /// <summary> 购买成功并验证收据后的处理 </summary>
    /// <param name="item"></param>
    protected void processPurchasedItem( IapItemVO item)
    {
        // Routes the grant by item type: 0 goes to ProfileProxy, 1 goes to GiftPackProxy with the
        // restore flag, and 2 goes to DiscountProxy. Any other type grants nothing.
        switch (item.m_type)
        {
            case 0:
                (Facade.RetrieveProxy("proxy_profile") as ProfileProxy).PurchaseDone(item);
                break;
            case 1:
                (Facade.RetrieveProxy("proxy_gift_pack") as GiftPackProxy).PurchaseDone(item, m_inRestore);
                break;
            case 2:
                (Facade.RetrieveProxy("proxy_discount") as DiscountProxy).PurchaseDone(item);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// True only when server verification is enabled on this proxy and the remote switch for the
    /// current region allows it. Both remote switches default to true when unset.
    /// </summary>
    protected bool NEED_VERIFY_PURCHASE 
    { 
        get 
        {
            RemoteConfigProxy proxy = (Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy);
             
            bool verifyOnline = true;
            // The "PRC" language reads IapVerifyChina; every other language reads IapVerifyGlobal.
            if (Localization.language == "PRC")
            {
                verifyOnline = proxy.IsEnable("IapVerifyChina", true);
            }
            else
            {
                verifyOnline = proxy.IsEnable("IapVerifyGlobal", true);
            }
            return this.m_serverVerify && verifyOnline;
        } 
    }

    /// <summary> 停止购买流程 </summary>
    public void StopPurchase()
    {
        // Guarded by m_inPurchase, so repeated calls send the notifications only once per
        // purchase.
        if (m_inPurchase)
        {
            m_inPurchase = false;
            SendNotification("13-04");
            SendNotification("11-45");
        }
    }

    /// <summary> 购买请求超时 </summary>
    /// <returns></returns>
    protected IEnumerator onVerifyTimeout()
    {
        // Coroutine that sets m_verifyTimeFlag after IAP_VERIFY_TIME_OUT seconds, which is 5 s. It
        // must be started through a MonoBehaviour to run.
        yield return new WaitForSeconds(IAP_VERIFY_TIME_OUT);
        this.m_verifyTimeFlag = true;
    }

    /// <summary> 监测已付款未处理的订单 </summary>
    protected void checkPurchaseItems()
    {
        Debug.Log("[IAPProxy]: call IAPVerifier.GetUnprocessedDeals");
        // Same grant-and-mark sequence as the OK branch of OnUnprocessedPurchase. It also closes
        // the purchase UI on success, while a failure is only logged.
        IAPManager.instance.QueryUnprocessedPurchase((result, userid, list) =>
        {
            if (result == "OK")
            {
                //logic process here!
                List<string> transactionIDs = new List<string>();
                Debug.Log("[IAPProxy]: unprocessed deals " + list.Count);
                foreach (IAPDeal deal in list)
                {
                    ProfileProxy proxy = (Facade.RetrieveProxy("proxy_profile") as ProfileProxy);
                    if (proxy.AddTransactionId(deal.TransactionID))
                    {
                        this.onVerifyPurchaseDone(IAPVerifyEnum.unprocessed, new TransactionVO(deal.TransactionID, this.getSkuFromPayItem(deal.PayItem)));

                    }
                    transactionIDs.Add(deal.TransactionID);
                }
                if (transactionIDs.Count > 0)
                {
                    IAPManager.instance.MakePurchaseProcessed(transactionIDs);
                }
                SendNotification("13-04");
                SendNotification("11-45");
            }
            else
            {
                Debug.Log("[IAPProxy]: IAPVerifier.GetUnprocessedDeals failed:" + result);
            }
        });
    }

    /// <summary> 验证支付结果的回调 </summary>
    /// <param name="transaction"></param>
    protected void onVerifyPurchaseDone(IAPVerifyEnum result, TransactionVO transaction)
    {
        // Only unprocessed deals are granted. Processed and error results just show a message box,
        // and only when not restoring.
        if (result == IAPVerifyEnum.unprocessed)
        {
            SaveDataProxy saveProxy = (Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy);
            IapItemVO item = this.GetItemBySku(transaction.m_productId);
            //运营统计
            try
            {
                // Analytics failures are swallowed, so the grant and save below still run.
                AnalyticsManager.instance.LogTransaction(transaction.m_transactionId, transaction.m_productId, item.m_priceValue, 0, 0, item.m_currencyCode);
            }
            catch (System.Exception)
            {
                //不应影响正常玩家购买
            }

            //sensor统计
            ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
            EventsInfo eventinfo = new EventsInfo();
            eventinfo.m_category = "Account";
            eventinfo.m_action = "PELTAROLoggerTransaction";
            eventinfo.m_label = item.m_sku;
            eventinfo.m_value = 0;
            string version = Application.version;
            LocalAnalytics.AddLocalEvent(profileProxy.PROFILE_VO.m_deviceID, eventinfo, version);

            // The grant is applied before Save so that the saved data includes it.
            this.processPurchasedItem(item);
            saveProxy.Save();
        }
        else
        {
            //非增量，弹窗提示
            if (!this.m_inRestore)
            {
                if (result == IAPVerifyEnum.error)
                {
                    this.SendNotification("11-17", new MsgBoxInfo(
                        Localization.Get("text_225"), Localization.Get("text_656")));
                }
                else if (result == IAPVerifyEnum.processed)
                {
                    this.SendNotification("11-17", new MsgBoxInfo(
                        Localization.Get("text_225"), Localization.Get("text_657")));
                }
            }
        }

        // Processed and unprocessed deals are reported back as processed; error results are not.
        if (result == IAPVerifyEnum.processed || result == IAPVerifyEnum.unprocessed)
        {
            this.confirmPurchase(transaction);
        }

        SendNotification("13-04");
        SendNotification("11-45");

        // --- 统计
        stayTime = (float)((DateTime.Now.Ticks - startTime) / 10000000.0f);   // 10,000,000 = 1 second
        int statfaytime = (int)stayTime;
        if (statfaytime == 0)
            statfaytime = 1;   // 不知道为什么会是0
        Debug.Log("StayTime: " + statfaytime);
        // --- end
    }

    /// <summary> 购买成功并记录后提交确认的流程 </summary>
    /// <param name="transaction"></param>
    protected void confirmPurchase(TransactionVO transaction)
    {
        // Marks a single transaction as processed through IAPManager.
        IAPManager.instance.MakePurchaseProcessed(new List<string>() { transaction.m_transactionId });
    }

    /// <summary> 通过PayItem截取sku</summary>
    /// <param name="payItem"></param>
    /// <returns></returns>
    protected string getSkuFromPayItem(string payItem)
    {
        // The sku is the text before the first '*', so "sku*2" gives "sku". A pay item with no '*'
        // is returned whole.
        var arr = payItem.Split('*');
        return arr[0];
    }

    /// <summary>
    /// Zeroes every price, labels the currency "TEST" and notifies listeners, so the store can be
    /// shown without real store data.
    /// </summary>
    protected void initEditorIap()
    {
        this.m_supportIAP = true;
        foreach (IapItemVO item in this.m_itemList)
        {
            item.m_priceDisplay = "$ 0";
            item.m_currencyCode = "TEST";
            item.m_currencySymbol = "$";
            item.m_priceValue = 0;
        }
        SendNotification("10-10");        
    }

    #region IGooglePlayListener


    public void purchaseSucceededEvent()
    {
        // A successful purchase is not granted directly. It is handled by querying the verifier's
        // unprocessed deals, so the AddTransactionId check applies here too.
        this.checkPurchaseItems();
    }

    /// <summary> 购买失败 </summary>
    public void purchaseFailedEvent()
    {
    }

    #endregion
}
