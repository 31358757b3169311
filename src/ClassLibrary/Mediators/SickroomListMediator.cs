/*
 * Shows every sickroom as a card in a Loader, and all cards page together through four info pages.
 * Before the cards are filled, RefreshSickroomCureData scans the unlocked, staffed sickrooms. It
 * stores the smallest and largest estimated cure counts, work times and incomes in one shared
 * CureData, which each card receives along with its own status. Cards report upgrade and icon taps
 * back through delegates, which are set when a card is filled and cleared when it is released.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PureMVC.Interfaces;
using PureMVC.Patterns;

using UnityEngine;
using DY;

public class SickroomListMediator : BaseMediator
{
    /// <summary>
    /// Localization keys for the page titles, indexed by page number 0 to 3.
    /// </summary>
    protected string[] m_typeTitle = new string[]
    {
        "text_391",
        "text_392",
        "text_393",
        "text_394",
    };

    /// <summary>
    /// The page shown on every card; onLeft and onRight keep it within 0 to 3.
    /// </summary>
    protected int m_currentPage;

    public SickroomListMediator(GameObject viewComponent) : base("SickroomListUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    //------------------------------------------------------------------------
    public override IList <string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "11-46", // show ui
            "10-03", // refreshd
            "01-08",
        };
    }
    //------------------------------------------------------------------------
    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-46":
                {
                    // Cure data is computed before Load, so onSetSickroom passes fresh values to
                    // the cards. The page is reset to 0 on every show.
                    SendNotification("25-02", "sickroomlist");
                    showUI(true);
                    RefreshSickroomCureData();
                    // Creates one item per entry in SICKROOM_LIST, with item reuse turned off.
                    m_ui.GetWidget<Loader>("Container").Load(m_pxSickroom.SICKROOM_LIST.Count,
                        onSetSickroom, onReleaseSickroom, reuseItem:false,
                        randomSettingEffect:true);
                    m_ui.GetWidget("btnArrowL").SetButtonCallback(onLeft);
                    m_ui.GetWidget("btnArrowR").SetButtonCallback(onRight);

                    m_currentPage = 0;

                    showPage(m_currentPage);
                }
                break;

            case "10-03":
                {
                    if (m_isShow)
                    {
                        // The notification Type carries the id of the changed sickroom.
                        refreshUpgradeSickroomInfo(notification.Type);
                    }
                }
                break;

            case "01-08":
                {
                    if (m_isShow)
                    {
                        onBack();
                    }
                }
                break;
        }
    }
    //------------------------------------------------------------------------
    public override void OnRegister()
    {
        initUI();
        initProxy("proxy_sickroom", "proxy_ad");
    }

    //------------------------------------------------------------------------
    protected void onBack()
    {
        // Leaves with "11-47" first and then shows the full-screen ad.
        returnUI("11-47", true); // back
        m_pxAd.ShowFullScreenAd();
    }
    //------------------------------------------------------------------------
    protected void onSetSickroom(GameObject go, int index)
    {
        // Loader fill callback. index is the sickroom's position in SICKROOM_LIST, and the card is
        // switched to the current page right away.
        SickroomCardItem sci = go.GetComponent<SickroomCardItem>();

        string sickroomId = m_pxSickroom.SICKROOM_LIST[index].m_id;
        sci.SetSickroom(index,
            m_pxSickroom.GetSickroomStatusById(sickroomId),
            m_pxSickroom.GetSickroomById(sickroomId),
            m_cureData);
        sci.ShowPage(m_currentPage);
        sci.EVENT_CLICK_UPGRADE = onClickUpgrade;
        sci.EVENT_CLICK_ICON = onClickSickroomIcon;
    }
    //------------------------------------------------------------------------
    protected void onReleaseSickroom(GameObject go)
    {
        // Clears the delegates so a released card no longer calls back into this mediator.
        SickroomCardItem sci = go.GetComponent<SickroomCardItem>();
        sci.EVENT_CLICK_UPGRADE = null;
        sci.EVENT_CLICK_ICON = null;
    }
    //------------------------------------------------------------------------
    protected void onLeft()
    {
        // Wraps around: left from page 0 goes to 3, and right from 3 goes to 0.
        m_currentPage--;

        if (m_currentPage < 0)
        {
            m_currentPage = 3;
        }

        showPage(m_currentPage);
    }
    //------------------------------------------------------------------------
    protected void onRight()
    {
        m_currentPage++;

        if (m_currentPage > 3)
        {
            m_currentPage = 0;
        }

        showPage(m_currentPage);
    }
    //------------------------------------------------------------------------
    protected void showPage(int page)
    {
        // Exactly one of page1 to page4 is enabled, and the title and every loaded card follow the
        // same page.
        m_ui.GetWidget("page1").SetEnable(page == 0);
        m_ui.GetWidget("page2").SetEnable(page == 1);
        m_ui.GetWidget("page3").SetEnable(page == 2);
        m_ui.GetWidget("page4").SetEnable(page == 3);
        m_ui.GetWidget("txtCurrentType").SetValue(Localization.Get(m_typeTitle[page]));

        m_ui.GetWidget<Loader>("Container").ITEM_LIST.ForEach((obj) =>
        {
            SickroomCardItem sci = obj.GetComponent<SickroomCardItem>();
            sci.ShowPage(page);
        }
        );
    }
    //------------------------------------------------------------------------
    public void onClickUpgrade(int index)
    {
        string sickroomId = m_pxSickroom.SICKROOM_LIST[index].m_id;

        // 强化病房的所需道具及数量（由策划决定）。
        Price price = m_pxSickroom.GetLevelUpCost(sickroomId);
        // Shows the cost with at most two decimals and a currency name. Unit 0 means coins and any
        // other unit means gems; for example, 1234.567 in unit 0 reads "1234.57" followed by
        // COIN_NAME.
        string finishCost = Math.Round(price._value,2) + (price._unit == 0 ? GameDefines.COIN_NAME : GameDefines.GEM_NAME);

        string confirmText = string.Format(Localization.Get("leo_033"),
            finishCost,
            m_pxSickroom.GetSickroomById(sickroomId).m_displayName);

        // On OK, the two notifications go out in order, both carrying the sickroom id; cancel does
        // nothing.
        SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), //!< 通知提示
            confirmText,
            ()=> {
                SendNotification("06-08", null, sickroomId); //!< 扣除道具
                SendNotification("02-04", null, sickroomId);  //!< 强化病房
            },  //!< 点击OK键的回调
            ()=> {
            }, false));

        AudioMgr.SharedInstance.PlayButtonClickSE();
    }
    //------------------------------------------------------------------------
    protected void refreshUpgradeSickroomInfo(string sickroomId)
    {
        // Ranges are recomputed over all sickrooms, because one upgrade can move any minimum or
        // maximum. Only the card showing the changed sickroom is set again, and the loop stops at
        // the first match.
        RefreshSickroomCureData();

        Loader loader = m_ui.GetWidget<Loader>("Container");
        foreach (GameObject go in loader.ITEM_LIST)
        {
            SickroomCardItem cardItem = go.GetComponent<SickroomCardItem>();

            string usingSickroomId = m_pxSickroom.SICKROOM_LIST[cardItem.ITEM_INDEX].m_id;
            if (usingSickroomId == sickroomId)
            {
                cardItem.SetSickroom(cardItem.ITEM_INDEX,
                        m_pxSickroom.GetSickroomStatusById(usingSickroomId),
                        m_pxSickroom.GetSickroomById(usingSickroomId),
                        m_cureData);
                break;
            }
        }
    }
    //------------------------------------------------------------------------
    public void onClickSickroomIcon(int index)
    {
        string sickroomId = m_pxSickroom.SICKROOM_LIST[index].m_id;
        // Taps on locked sickrooms do nothing. Otherwise "02-04" is sent for the sickroom, this
        // screen closes, and "01-08" is sent 0.02 seconds later through a "01-07" delay.
        if (m_pxSickroom.GetSickroomStatusById(sickroomId).m_status != SickroomStatusVO.DONT_UNLOCK)
        {
            SendNotification("02-04", null, sickroomId);
            onBack();
            SendNotification("01-07", new DelayActionInfo(() => {
                SendNotification("01-08");
            }, 0.02f));
        }
    }
    //------------------------------------------------------------------------
    private void RefreshSickroomCureData()
    {
        // Maxima start at 0 and minima at 99999, so the first counted sickroom sets both. If no
        // sickroom is counted, the minima stay at 99999.
        m_cureData.m_maxMaxCureCountValue = 0;
        m_cureData.m_maxMinCureCountValue = 0;
        m_cureData.m_maxMissCountValue = 0;
        m_cureData.m_maxWorkTime = 0f;
        m_cureData.m_maxCoinIncome = 0;
        m_cureData.m_maxRpIncome = 0;
        m_cureData.m_minMaxCureCountValue = 99999;
        m_cureData.m_minMinCureCountValue = 99999;
        m_cureData.m_minMissCountValue = 99999;
        m_cureData.m_minWorkTime = 99999f;
        m_cureData.m_minCoinIncome = 99999;
        m_cureData.m_minRpIncome = 99999;
        m_cureData.m_sickroomCount = 0;
        foreach (SickroomVO sickroom in m_pxSickroom.SICKROOM_LIST)
        {                
            SickroomStatusVO svo = m_pxSickroom.GetSickroomStatusById(sickroom.m_id);
            // Only sickrooms that are unlocked and have a doctor count toward m_sickroomCount and
            // the ranges.
            if (svo.m_status == SickroomStatusVO.DONT_UNLOCK || string.IsNullOrEmpty(svo.m_doctor))
            {
                continue;
            }

            m_cureData.m_sickroomCount++;
            
            // Example: min 10 and max 30 per patient give an average of 20. With working time 600
            // and rate 0.1, misdiagnosis is round(30 * 0.1) = 3, max cures round(600 / 10) - 3 =
            // 57, min cures round(600 / 30) - 3 = 17, and 30 predicted patients at 5 each give an
            // income of 150.
            float perPatientTherapyTimeAvg = (m_pxSickroom.GetPerPatientMinTherapyTime(sickroom.m_id)                
                    +m_pxSickroom.GetPerPatientMaxTherapyTime(sickroom.m_id))*.5f;
            
            float theoryWorkingTime = m_pxSickroom.GetTheoryWorkingTime(sickroom.m_id);
            
            int misdiagnosisValue = Mathf.RoundToInt(theoryWorkingTime / perPatientTherapyTimeAvg * svo.m_misdiagnosisRate);
            int maxCureCountValue = Mathf.RoundToInt(theoryWorkingTime / m_pxSickroom.GetPerPatientMinTherapyTime(sickroom.m_id)) - misdiagnosisValue;
            int minCureCountValue = Mathf.RoundToInt(theoryWorkingTime / m_pxSickroom.GetPerPatientMaxTherapyTime(sickroom.m_id)) - misdiagnosisValue;
            
            float predictedPatients = theoryWorkingTime / perPatientTherapyTimeAvg;
            
            int coinIncome = Mathf.RoundToInt(m_pxSickroom.GetPerPatientIncome(sickroom.m_id) * predictedPatients);
            int butterIncome = Mathf.RoundToInt(m_pxSickroom.GetPerPatientButter(sickroom.m_id) * predictedPatients);

            // Zero results are left out of both the minimum and the maximum, so a room that yields
            // 0 for one value does not pull that minimum down to 0.
            if (maxCureCountValue != 0)
            {
                m_cureData.m_maxMaxCureCountValue = Math.Max(m_cureData.m_maxMaxCureCountValue, maxCureCountValue);
                m_cureData.m_minMaxCureCountValue = Math.Min(m_cureData.m_minMaxCureCountValue, maxCureCountValue);
            }

            if (minCureCountValue != 0)
            {
                m_cureData.m_maxMinCureCountValue = Math.Max(m_cureData.m_maxMinCureCountValue, minCureCountValue);
                m_cureData.m_minMinCureCountValue = Math.Min(m_cureData.m_minMinCureCountValue, minCureCountValue);
            }

            if (misdiagnosisValue != 0)
            {
                m_cureData.m_maxMissCountValue = Math.Max(m_cureData.m_maxMissCountValue, misdiagnosisValue);
                m_cureData.m_minMissCountValue = Math.Min(m_cureData.m_minMissCountValue, misdiagnosisValue);
            }

            if (theoryWorkingTime != 0)
            {
                m_cureData.m_maxWorkTime = Math.Max(m_cureData.m_maxWorkTime, theoryWorkingTime);
                m_cureData.m_minWorkTime = Math.Min(m_cureData.m_minWorkTime, theoryWorkingTime);
            }

            if (coinIncome !=0)
            {
                m_cureData.m_maxCoinIncome = Math.Max(m_cureData.m_maxCoinIncome, coinIncome);
                m_cureData.m_minCoinIncome = Math.Min(m_cureData.m_minCoinIncome, coinIncome);
            }

            if (butterIncome !=0)
            {
                m_cureData.m_maxRpIncome = Math.Max(m_cureData.m_maxRpIncome, butterIncome);
                m_cureData.m_minRpIncome = Math.Min(m_cureData.m_minRpIncome, butterIncome);
            }      
        }
    }
    /// <summary>
    /// Holds the range of each per-sickroom estimate across the counted sickrooms, plus how many
    /// were counted; the Rp fields hold the range of butterIncome.
    /// </summary>
    public class CureData
    {
        public int m_maxMaxCureCountValue;
        public int m_maxMinCureCountValue;
        public int m_maxMissCountValue;
        public int m_minMaxCureCountValue;
        public int m_minMinCureCountValue;
        public int m_minMissCountValue;
        public float m_maxWorkTime;
        public float m_minWorkTime;
        public int m_maxCoinIncome;
        public int m_minCoinIncome;
        public int m_maxRpIncome;
        public int m_minRpIncome;
        public int m_sickroomCount;
    }
    /// <summary>
    /// A single instance, reset and refilled by each refresh and handed to every card.
    /// </summary>
    private CureData m_cureData = new CureData();
}
