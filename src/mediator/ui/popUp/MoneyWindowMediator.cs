/*
 * Shows a pop-up offering one gift pack when a sickroom event fires. A "06-02" notification,
 * outside the tutorial and only when pop-ups are allowed, is re-sent as "11-104", whose type
 * string is a sickroom id. Show checks that id against a remote list, then walks a remotely
 * configured rotation of pack kinds, starting from the index saved in the profile, and calls
 * setBtn to fill the price, reward slots and purchase button for the first pack that still
 * qualifies. Show then sends "11-92" to display the window; the close button, the purchase button
 * and "01-08" all leave through onReturn. The rotation index is kept in the profile, so it carries
 * over between calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class MoneyWindowMediator : BaseMediator
{
    public MoneyWindowMediator(GameObject viewComponent) : base("MoneyWindowUI", viewComponent)

    {
        this.m_viewObject = viewComponent;
    }

    /// <summary>
    /// Only these four notification names reach HandleNotification, so a new case there also needs
    /// its name added here.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        return new List<string>() { "11-92", "11-104", "01-08", "06-02" };
    }
    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            // Show sends 11-92 only after a pack has been chosen, so the window becomes visible
            // only once its widgets are filled.
            case "11-92":
                showUI(true, true);
                break;
            case "11-104":
                Show(notification.Type);
                break;
            // This is the outside trigger. It is forwarded as 11-104 with the same type string, so
            // the tutorial and pop-up checks run once before Show.
            case "06-02":
                if (!m_pxBridge.IN_TUTORIAL && GameChannelMgr.SharedInstance.AllowPopUp)
                {
                    SendNotification("11-104",null,notification.Type);
                }
                break;
            // 01-08 closes the window the same way the close and purchase buttons do.
            case "01-08":
                this.onReturn();
                break;
           
        }
    }


    /// <summary>
    /// Single exit path used by the close button, the purchase button and 01-08; it hands 11-93 to
    /// returnUI.
    /// </summary>
    protected void onReturn()
    {
        returnUI("11-93",true);
    }


    /// <summary>
    /// The UI starts hidden. Show and setBtn read remote config, gift pack, profile, IAP and
    /// sickroom data, so all five proxies are requested here before any notification arrives.
    /// </summary>
    public override void OnRegister()
    {
        initUI(false, true);
        initProxy(new string[] { "proxy_remote_config", "proxy_gift_pack", "proxy_profile", "proxy_iap", "proxy_sickroom" });
    }


    /// <summary>
    /// id is the notification type and must equal "Sickroom" followed by one of the comma-separated
    /// entries of the remote PopIapWindowID text. For example, remote text "2,5" lets "Sickroom5"
    /// through and returns early for "Sickroom3".
    /// </summary>
    protected void Show(string id)
    {
        bool useful = false;


        // The profile's saved value is the default, and whatever the remote config returns is
        // written back, so a later call falls back to the last value received.
        m_pxProfile.PROFILE_VO.m_moneyPointId = m_pxRemoteConfig.GetRemoteText("PopIapWindowID", m_pxProfile.PROFILE_VO.m_moneyPointId);

        string[] array = m_pxRemoteConfig.GetRemoteText("PopIapWindowID", m_pxProfile.PROFILE_VO.m_moneyPointId).Split(',');
        foreach (var item in array)
        {
            if ("Sickroom" + item == id)
            {
                useful = true;
                break;
            }
        }

        if (!useful)
        {
            return;
        }


        // Clearing before adding keeps repeated Show calls from stacking several close handlers on
        // the button.
        m_ui.GetWidget<UIEventTrigger>("btnClose").onPress.Clear();
        m_ui.GetWidget<UIEventTrigger>("btnClose").onPress.Add(new EventDelegate(() =>
            {
                onReturn();
            }));

        // Same write-back pattern for the order list; each entry names a pack kind handled by the
        // switch below.
        m_pxProfile.PROFILE_VO.m_moneyPointOrder = m_pxRemoteConfig.GetRemoteText("PopIapWindowOrder", m_pxProfile.PROFILE_VO.m_moneyPointOrder);

        array = m_pxRemoteConfig.GetRemoteText("PopIapWindowOrder", m_pxProfile.PROFILE_VO.m_moneyPointOrder).Split(',');

        bool hasDiscount = false;

        // m_noworder is the saved rotation position. Reducing it modulo the current list length
        // keeps it in range if the remote list got shorter. Split always yields at least one
        // element, so the divisor is never zero.
        m_pxProfile.PROFILE_VO.m_noworder = m_pxProfile.PROFILE_VO.m_noworder % array.Length;

        // At most one pass over the list: each case either picks its pack and sets useful, or
        // advances m_noworder so the next iteration looks at the next kind. Example: order
        // "NewPlayerPackage,TeaPackage,DoctorPackage" with m_noworder 4 starts at 4 % 3 = 1; if
        // the tea pack is finished, the index moves to 2 and the doctor pack is tried next.
        for (int i = 0; i < array.Length; i++)
        {
            useful = false;

            switch (array[m_pxProfile.PROFILE_VO.m_noworder])
            {
                case "NewPlayerPackage":
                    // The new-player pack stays on offer until its state reaches FOR_COUNT_OVER.
                    if (m_pxGiftPack.GetGiftPackStatus("GiftpackVO2") != (int)IAP_BABY_GIFTPACK_STATE.FOR_COUNT_OVER)
                    {
                        this.setBtn("GiftpackVO2");
                        this.m_ui.GetWidget<UITexture>("mainBg").mainTexture = ResourceCache.Load<Texture2D>("Images/KDJ/color1");
                        this.m_ui.GetWidget<UITexture>("mainBg2").mainTexture = ResourceCache.Load<Texture2D>("Images/KDJ/colort1");
                        useful = true;

                        // The badge shows only for a remote discount strictly between 0 and 100. A
                        // value of 30 shows "-30%"; 0 or 100 leave hasDiscount false, so the badge
                        // is hidden after the loop.
                        int discount = m_pxRemoteConfig.GetNumParam1ToInt("DiscountGiftpack2", 0);
                        bool showDis = discount > 0 && discount < 100;
                        if (showDis)
                        {
                            m_ui.GetWidget("inDiscount").SetEnable(true);
                            m_ui.GetWidget("txtDiscount").SetValue(string.Format("-{0}%", discount));
                            hasDiscount = true;
                        }
                    }
                    else
                    {
                        m_pxProfile.PROFILE_VO.m_noworder = (m_pxProfile.PROFILE_VO.m_noworder + 1) % array.Length;
                    }

                    break;
                case "TeaPackage":

                    // The tea pack is skipped once its state is FINISH or DONE, not on
                    // FOR_COUNT_OVER as the other single packs are.
                    if (m_pxGiftPack.GetGiftPackStatus("GiftpackVO6") != (int)IAP_BABY_GIFTPACK_STATE.FINISH && 
                        m_pxGiftPack.GetGiftPackStatus("GiftpackVO6") != (int)IAP_BABY_GIFTPACK_STATE.DONE)
                    {
                        this.m_ui.GetWidget<UITexture>("mainBg").mainTexture = ResourceCache.Load<Texture2D>("Images/KDJ/color2");
                        this.m_ui.GetWidget<UITexture>("mainBg2").mainTexture = ResourceCache.Load<Texture2D>("Images/KDJ/colort2");
                        this.setBtn("GiftpackVO6");
                        useful = true;
                        int discount = m_pxRemoteConfig.GetNumParam1ToInt("DiscountGiftpack6", 0);
                        bool showDis = discount > 0 && discount < 100;
                        if (showDis)
                        {
                            m_ui.GetWidget("inDiscount").SetEnable(true);
                            m_ui.GetWidget("txtDiscount").SetValue(string.Format("-{0}%",discount));
                            hasDiscount = true;
                        }
                    
                    }
                    else
                    {
                        m_pxProfile.PROFILE_VO.m_noworder = (m_pxProfile.PROFILE_VO.m_noworder + 1) % array.Length;
                    }

                    break;
                case "DoctorPackage":
                    if (m_pxGiftPack.GetGiftPackStatus("GiftpackVO3") != (int)IAP_BABY_GIFTPACK_STATE.FOR_COUNT_OVER)
                    {
                        this.m_ui.GetWidget<UITexture>("mainBg").mainTexture = ResourceCache.Load<Texture2D>("Images/KDJ/color3");
                        this.m_ui.GetWidget<UITexture>("mainBg2").mainTexture = ResourceCache.Load<Texture2D>("Images/KDJ/colort3");
                        this.setBtn("GiftpackVO3");
                        useful = true;
                        int discount = m_pxRemoteConfig.GetNumParam1ToInt("DiscountGiftpack3", 0);
                        bool showDis = discount > 0 && discount < 100;
                        if (showDis)
                        {
                            m_ui.GetWidget("inDiscount").SetEnable(true);
                            m_ui.GetWidget("txtDiscount").SetValue(string.Format("-{0}%", discount));
                            hasDiscount = true;
                        }
                    }
                    else
                    {
                        m_pxProfile.PROFILE_VO.m_noworder = (m_pxProfile.PROFILE_VO.m_noworder + 1) % array.Length;
                    }
                    break;
                case "RechargePackage":
                    // Tries recharge packs 7, 8 and 9 in order. It takes the first one that is
                    // neither FOR_COUNT_OVER nor FINISH and for which the player's purchased gem
                    // count has reached 70% of the pack's m_param. For example, 75 purchased
                    // against m_param 100 gives 0.75 and qualifies; 60 does not.
                    for (int j = 7; j <= 9; j++)
                    {
                        if(m_pxGiftPack.GetGiftPackStatus("GiftpackVO" + j) != (int)IAP_BABY_GIFTPACK_STATE.FOR_COUNT_OVER &&
                        m_pxGiftPack.GetGiftPackStatus("GiftpackVO" + j) != (int)IAP_BABY_GIFTPACK_STATE.FINISH)
                        {

                            GiftpackVO vo = m_pxGiftPack.GetGiftPackById("GiftpackVO" + j);
                            if ((GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy).PROFILE_VO.m_purchaseGemCount / (float)vo.m_param >= 0.7f)
                            {
                                Debug.Log(m_pxGiftPack.GetGiftPackStatus("GiftpackVO" + j));
                                this.m_ui.GetWidget<UITexture>("mainBg").mainTexture = ResourceCache.Load<Texture2D>("Images/KDJ/color4");
                                this.m_ui.GetWidget<UITexture>("mainBg2").mainTexture = ResourceCache.Load<Texture2D>("Images/KDJ/colort4");
                                this.setBtn("GiftpackVO" + j);
                                useful = true;
                                break;
                            }
                        
                    
                        }
                    }

                    // Unlike the other cases, this advance happens whether or not a recharge pack
                    // was picked. Together with the advance at the end of Show, a chosen recharge
                    // pack therefore moves the rotation two steps.
                    m_pxProfile.PROFILE_VO.m_noworder = (m_pxProfile.PROFILE_VO.m_noworder + 1) % array.Length;
                    break;

                // An unknown word only logs an error; it neither picks a pack nor moves the index.
                default:
                    Debug.LogError("error word");
                    break;
            }

            // Stops at the first usable pack; setBtn has already filled the widgets for it.
            if (useful) break;
        }

        // The discount badge is reset here rather than at the start, so it stays visible only when
        // the chosen pack set hasDiscount.
        if (!hasDiscount) 
        {
            m_ui.GetWidget("inDiscount").SetEnable(false);
        }

        // Even with a pack chosen, the window is not shown when the sickroom's building coin cost
        // exceeds the player's coins. The widgets stay filled, but 11-92 is not sent.
        SickroomVO sickroomVO = this.m_pxSickroom.GetSickroomById(id);
        if (sickroomVO.m_buildingCoin > m_pxProfile.PROFILE_VO.m_coin)
        {
            useful = false;
        }
        if (useful)
        {
            // Routed back through HandleNotification, which calls showUI.
            SendNotification("11-92");
        }

        // Advances the rotation after every call that passed the id check, shown or not, so the
        // next pop-up starts from the following kind. In the example above, showing the doctor
        // pack at index 2 leaves m_noworder at (2 + 1) % 3 = 0.
        m_pxProfile.PROFILE_VO.m_noworder = (m_pxProfile.PROFILE_VO.m_noworder + 1) % array.Length;
    }

    /// <summary>
    /// Fills the info text, price, reward slots, hint and purchase handler for one gift pack id;
    /// Show calls it for the chosen pack.
    /// </summary>
    public void setBtn(string id)
    {
        GiftpackVO vo = m_pxGiftPack.GetGiftPackById(id);
        this.m_ui.GetWidget("txtInfo").SetValue(string.Format(Localization.Get("moneywnd_002"), vo.m_dispalyName));

       
        // Packs 7 to 9 show no store price; instead they show how many more gems must be purchased
        // to reach m_param. For example, m_param 100 with 75 purchased shows 25, and the label is
        // emptied once the target is met or passed.
        if (id == "GiftpackVO7" || id == "GiftpackVO8" || id == "GiftpackVO9")
        {
            int newPrice = vo.m_param - (int)(GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy).PROFILE_VO.m_purchaseGemCount;
            this.m_ui.GetWidget("txtNewPrice2").SetValue((newPrice <= 0) ? string.Empty : string.Format(Localization.Get("leo_079"), newPrice));
            this.m_ui.GetWidget<Transform>("txtNewPrice").gameObject.SetActive(false);
            this.m_ui.GetWidget<Transform>("txtNewPrice2").gameObject.SetActive(true);
        }
        else
        {
            // Other packs show the display price of the IAP item their m_idIAP refers to.
            IapItemVO itemVo = this.m_pxIAP.GetItemBySku(vo.m_idIAP);
            this.m_ui.GetWidget("txtNewPrice").SetValue(itemVo.m_priceDisplay);
            this.m_ui.GetWidget<Transform>("txtNewPrice").gameObject.SetActive(true);
            this.m_ui.GetWidget<Transform>("txtNewPrice2").gameObject.SetActive(false);
        }

        // Four fixed slots: widget rewardN holds a child RN whose sprite shows the reward, and the
        // slot is shown or hidden through that parent.
        UISprite[] spriteArray = new UISprite[4];
        string[] m_hintString = new string[4];
        for (int i = 1; i <= 4; i++)
        {
            spriteArray[i - 1] = this.m_ui.GetWidget<Transform>(string.Format("reward{0}", i)).Find(string.Format("R{0}", i)).GetComponent<UISprite>();
        }
        // All slots start hidden with empty hints, so a pack with fewer rewards does not keep
        // icons from a previously shown pack.
        for (int i = 0; i < spriteArray.Length; i++)
        {
            spriteArray[i].transform.parent.gameObject.SetActive(false);
            m_hintString[i] = string.Empty;
          
        }
        // The tea pack has its own hint text; every other pack shares moneywnd_001.
        if (id == "GiftpackVO6")
        {
            m_ui.GetWidget("txtHint").SetValue(Localization.Get("moneywnd_003"));
        }
        else
        {
            m_ui.GetWidget("txtHint").SetValue(Localization.Get("moneywnd_001"));
        }
        // Each slot's press handler reads m_hintString when pressed, not now, so it sees the texts
        // filled further down. Clearing first avoids stacking handlers across calls.
        m_ui.GetWidget<UIEventTrigger>("reward1").onPress.Clear();
        m_ui.GetWidget<UIEventTrigger>("reward1").onPress.Add(new EventDelegate(() =>
        {
            m_ui.GetWidget("hintLabel").SetValue(m_hintString[0]);
        }));

        m_ui.GetWidget<UIEventTrigger>("reward2").onPress.Clear();
        m_ui.GetWidget<UIEventTrigger>("reward2").onPress.Add(new EventDelegate(() =>
        {
            m_ui.GetWidget("hintLabel").SetValue(m_hintString[1]);
        }));

        m_ui.GetWidget<UIEventTrigger>("reward3").onPress.Clear();
        m_ui.GetWidget<UIEventTrigger>("reward3").onPress.Add(new EventDelegate(() =>
        {
            m_ui.GetWidget("hintLabel").SetValue(m_hintString[2]);
        }));

        m_ui.GetWidget<UIEventTrigger>("reward4").onPress.Clear();
        m_ui.GetWidget<UIEventTrigger>("reward4").onPress.Add(new EventDelegate(() =>
        {
            m_ui.GetWidget("hintLabel").SetValue(m_hintString[3]);
        }));
        GameDataProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_game_data") as GameDataProxy;
        // Doctor rewards are looked up in this special list by unique id to get their rarity; a
        // later entry with the same id replaces an earlier one.
        DoctorVO[] rares = proxy.LoadSettingFile("Settings/DefaultDoctors_Sprcial", typeof(DoctorVO[])) as DoctorVO[];
        Dictionary<string, DoctorVO> doctorDicSpecial = new Dictionary<string, DoctorVO>();
        foreach (var item in rares)
        {
            doctorDicSpecial[item.m_uniqueID] = item;
        }

        // iCanNow is the next free slot and also the number of slots filled so far.
        int iCanNow = 0;
        int iDoctor3 = 0;//3星
        int iDoctor4 = 0;


        // Rewards fill slots in array order. Doctor rewards take no slot here; they are only
        // counted by rarity for summary slots added after the loop.
        for (int j = 0; j < vo.m_rewards.Length; j++)
        {
            RewardVO reward = vo.m_rewards[j];

            switch (reward.m_rewardType)
            {
                case RewardType.REWARDTYPE_MONEY:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "icon_money";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = reward.m_count.ToString();
                    m_hintString[iCanNow] = string.Format(Localization.Get("leo_082"), reward.m_count);
                    iCanNow++;
                    break;
                case RewardType.REWARDTYPE_BUTTER:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "icon_butter";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = reward.m_count.ToString();
                    m_hintString[iCanNow] = string.Format(Localization.Get("leo_083"), reward.m_count);
                    iCanNow++;
                    break;
                case RewardType.REWARD_GEM://can
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "can";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = reward.m_count.ToString();
                    m_hintString[iCanNow] = string.Format(Localization.Get("leo_084"), reward.m_count);
                    iCanNow++;
                    break;


                case RewardType.REWARDTYPE_TICKET_ZHONGPINGQI:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "ticket_zpq";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = "x" + reward.m_count.ToString();
                    m_hintString[iCanNow] = Localization.Get("leo_085");
                    iCanNow++;
                    break;
                case RewardType.REWARDTYPE_XIAOSHOUQI:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "ticket_xsq";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text =  "x" + reward.m_count.ToString();
                    m_hintString[iCanNow] = Localization.Get("leo_086");
                    iCanNow++;
                    break;
                case RewardType.REWARDTYPE_TICKET_DASHOUQI:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "ticket_dsq";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text =  "x" + reward.m_count.ToString();
                    m_hintString[iCanNow] = Localization.Get("leo_087");
                    iCanNow++;
                    break;
                case RewardType.REWARDTYPE_TICKET_SHOUHU:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "ticket_shq";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = "x" + reward.m_count.ToString();
                    m_hintString[iCanNow] = Localization.Get("leo_088");
                    iCanNow++;
                    break;
                case RewardType.REWARDTYPE_TICKET_YAOXIU:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "ticket_xsq";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = "x" + reward.m_count.ToString();
                    m_hintString[iCanNow] = Localization.Get("leo_089");
                    iCanNow++;
                    break;
                case RewardType.REWARDTYPE_TICKET_MEIRONG:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "ticket_meq";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = "x" + reward.m_count.ToString();
                    m_hintString[iCanNow] = Localization.Get("leo_091");
                    iCanNow++;
                    break;
                case RewardType.REWARDTYPE_TICKET_QIGUAN:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "ticket_qgq";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = "x" + reward.m_count.ToString();
                    m_hintString[iCanNow] = Localization.Get("leo_090");
                    iCanNow++;
                    break;
                case RewardType.REWARDTYPE_TICKET_CAISE:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "ticket_csq";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = "x" + reward.m_count.ToString();
                    m_hintString[iCanNow] = Localization.Get("leo_275");
                    iCanNow++;
                    break;
                case RewardType.REWARDTYPE_TICKET_GUANMU:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "ticket_gmq";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = "x" + reward.m_count.ToString();
                    m_hintString[iCanNow] = Localization.Get("leo_276");
                    iCanNow++;
                    break;
                case RewardType.REWARDTYPE_REMOVEAD:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "icon_removeAD";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = string.Empty;
                    m_hintString[iCanNow] = Localization.Get("leo_092");
                    iCanNow++;
                    break;
                case RewardType.REWARDTYPE_ADUP:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "icon_adUp";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = string.Empty;
                    m_hintString[iCanNow] = Localization.Get("leo_094");
                    iCanNow++;
                    break;
                case RewardType.REWARDTYPE_DOCTORLIMT:
                    spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
                    spriteArray[iCanNow].spriteName = "icon_doctor_limit";
                    spriteArray[iCanNow].MakePixelPerfect();
                    spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = "+" + reward.m_count.ToString();
                    m_hintString[iCanNow] = string.Format(Localization.Get("leo_093"), reward.m_count);
                    iCanNow++;
                    break;
                case RewardType.REWARDTYPE_DOCTOR:
                    // Doctors missing from the special list, or with a rarity other than HERO or
                    // EPIC, are not shown at all.
                    if (doctorDicSpecial.ContainsKey(((string)reward.m_target)))
                    {
                        DoctorVO doctorVO = doctorDicSpecial[((string)reward.m_target)];
                        if (doctorVO.m_rare == DoctorRareDegree.HERO)
                        {
                            iDoctor3++;
                        }
                        else if (doctorVO.m_rare == DoctorRareDegree.EPIC)
                        {
                            iDoctor4++;
                        }
                    }
                    break;
                default:
                    break;
            }//end switch

            // Stops once all four slots are used; any remaining rewards get no slot.
            if (iCanNow >= spriteArray.Length) break;
        }

        // Summary slots come after the other rewards and only if space is left. For example,
        // money, gems, two HERO doctors and one EPIC doctor fill the slots as money, gems, rare3
        // x2 and rare4 x1.
        if (iDoctor3 > 0 && iCanNow < spriteArray.Length)
        {
            spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
            spriteArray[iCanNow].spriteName = "icon_rare_doctor3";
            spriteArray[iCanNow].MakePixelPerfect();
            spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = "x" + iDoctor3.ToString();
            m_hintString[iCanNow] = string.Format(Localization.Get("leo_095"),iDoctor3);
            iCanNow++;
        }
        if (iDoctor4 > 0 && iCanNow < spriteArray.Length)
        {
            spriteArray[iCanNow].transform.parent.gameObject.SetActive(true);
            spriteArray[iCanNow].spriteName = "icon_rare_doctor4";
            spriteArray[iCanNow].MakePixelPerfect();
            spriteArray[iCanNow].transform.FindChild("number").GetComponent<UILabel>().text = "x" + iDoctor4.ToString();
            m_hintString[iCanNow] = string.Format(Localization.Get("leo_096"), iDoctor4);
            iCanNow++;
        }

        int allCount = 0;
        // Counts the visible slots to pick the grid spacing: four slots use 160-wide cells, any
        // other count uses 230.
        for (int i = 0; i < spriteArray.Length; i++)
        {
            if (spriteArray[i].transform.parent.gameObject.activeSelf)
            {
                allCount++;
            }
        }

        if (allCount == 3)
        {
            this.m_ui.GetWidget<UIGrid>("Grid").cellWidth = 230;
            this.m_ui.GetWidget<UIGrid>("Grid").Reposition();
        }
        else if (allCount == 4)
        {
            this.m_ui.GetWidget<UIGrid>("Grid").cellWidth = 160;
            this.m_ui.GetWidget<UIGrid>("Grid").Reposition();
        }
        else
        {
            this.m_ui.GetWidget<UIGrid>("Grid").cellWidth = 230;
            this.m_ui.GetWidget<UIGrid>("Grid").Reposition();
        }

        // The purchase handler captures id. Recharge packs open the shop tab via 11-34 instead of
        // buying directly; other packs send 18-10 with the pack id. The window closes in both
        // cases.
        m_ui.GetWidget<UIButton>("btnPurchase").onClick.Clear();
        m_ui.GetWidget<UIButton>("btnPurchase").onClick.Add(new EventDelegate(() =>
            {
                if (id == "GiftpackVO7" || id == "GiftpackVO8" || id == "GiftpackVO9")
                {
                    SendNotification("11-34", null, "TabShop");
                }
                else
                {
                    SendNotification("18-10", null, id);
                    if (id == "GiftpackVO6")
                    {
                        // The tea pack is additionally watched by getTea until its state becomes
                        // FINISH.
                        GameFacade.Instance.StartCoroutine(getTea());
                    }
                }

                onReturn();
            }));
    }



    /// <summary>
    /// Polls the tea pack state every half second. Once it is FINISH, it sends 18-10 for
    /// GiftpackVO6 a second time and ends; while the state is anything else, it keeps polling.
    /// </summary>
    IEnumerator getTea()
    {
        while (true)
        {


            if (m_pxGiftPack.GetGiftPackStatus("GiftpackVO6") == (int)IAP_BABY_GIFTPACK_STATE.FINISH)
            {
                SendNotification("18-10", null, "GiftpackVO6");
                break;
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
    }
}
