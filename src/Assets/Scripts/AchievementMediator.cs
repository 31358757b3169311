/*
 * Drives the achievements panel and turns gameplay notifications into achievement progress.
 * HandleNotification does two jobs. For the opening notification it shows the panel, syncs
 * achievement data, sets up the platform buttons, fills the list through a Loader and scrolls to
 * the first claimable entry. For gameplay notifications it maps the body to a mission type and
 * count and hands them to ProcessAchievement. Rows are filled by onSetAchievement when created and
 * redrawn by refreshUI after a claim. Both paths end in SetAchievementItem, which derives crowns,
 * bar, text and button from the AchievementVO level and its isRewarded flags.
 */
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;
using System.Text;

public class AchievementMediator : BaseMediator {

    protected bool m_showDeal = false;
    protected int m_timer = 300;

    public AchievementMediator() : base("AchievementUI")
	{
	}

	public AchievementMediator(GameObject viewComponent) : base("AchievementUI", viewComponent)
	{
		// The view is also kept in m_viewObject besides being passed to the base constructor.
		m_viewObject = viewComponent;
	}

	/// <summary>
	/// HandleNotification only receives the names listed here, so a new case added to the switch
	/// also needs its name added to this list.
	/// </summary>
	public override IList<string> ListNotificationInterests()
	{
		return new List<string>()
		{
			"05-03",
			"22-01",
			"24-01",
			"04-01",
			"01-08",
			"24-02",
			"11-72",
			"11-73",
			"23-02",
			"10-23",
			"09-18",
			"01-17"
		};
	}

	public override void HandleNotification(INotification notification)
	{
        
        switch (notification.Name)
        {
            // Clears the new-achievement flag on open and runs CheckAchievementData before
            // SyncAchievementsToGC, so the sync sees the checked data.
            case "11-72":
{
                    SendNotification("25-02", "achievement");
                    showUI(true, true);
                    m_pxSave.m_allSavedata.m_newAchievement = false;
                    m_pxAchievement.CheckAchievementData();
                    m_pxAchievement.SyncAchievementsToGC();
                    // When either service is allowed, each button is cleared before its handler is
                    // added, so reopening the panel does not stack duplicate handlers. Only one
                    // button is shown, and Google Play wins when both flags are set; otherwise
                    // both buttons are hidden.
                    if (GameChannelMgr.SharedInstance.AllowGameCenter || GameChannelMgr.SharedInstance.AllowGooglePlayGameServises)
                    {
                        UIButton gamecenterBtn = m_ui.GetWidget<UIButton>("btnGameCenter");
                        UIButton googleplayBtn = m_ui.GetWidget<UIButton>("btnGooglePlay");
                        gamecenterBtn.onClick.Clear();
                        googleplayBtn.onClick.Clear();
                        gamecenterBtn.onClick.Add(new EventDelegate(onClickGameCenter));
                        googleplayBtn.onClick.Add(new EventDelegate(onClickGameCenter));
                        if (GameChannelMgr.SharedInstance.AllowGooglePlayGameServises)
                        {
                            googleplayBtn.gameObject.SetActive(true);
                            gamecenterBtn.gameObject.SetActive(false);
                        }
                        else
                        {
                            googleplayBtn.gameObject.SetActive(false);
                            gamecenterBtn.gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        UIButton gamecenterBtn = m_ui.GetWidget<UIButton>("btnGameCenter");
                        gamecenterBtn.gameObject.SetActive(false);

                        UIButton googleplayBtn = m_ui.GetWidget<UIButton>("btnGooglePlay");
                        googleplayBtn.gameObject.SetActive(false);
                    }

                    //Loader
                    m_ui.GetWidget<Loader>("AchievementContainer").Load(m_pxAchievement.AchievevmentStatus.Count, onSetAchievement, null, false, true);
                    // The Loader call above builds one row per AchievevmentStatus entry through
                    // onSetAchievement, and the list is then scrolled to the first claimable row.
                    SetScrollViewPosition();
                }
                break;
                
            // Subscribed but handled by doing nothing; it is the name onReturn passes to returnUI.
            case "11-73":
                break;
                
            //触发计次信息
            case "22-01":
                {
                    // The body must be a MissionTriggerVO, since vo is read without a null check.
                    MissionTriggerVO vo = notification.Body as MissionTriggerVO;
                    // The checks run in order, the first matching m_type wins, and unmatched types
                    // add no progress.
                    if (vo.m_type == (int)enumChallengeTarget.PATIENT_TREATMEN)//PATIENT_TREATMEN
                    {
                        m_pxAchievement.ProcessAchievement((int)MissionType.PATIENT_TREATMENTS_COUNT, vo.m_intParam);
                    }
                    else if (vo.m_type == (int)enumChallengeTarget.DOCTOR_ORDER)//DOCTOR_ORDER
                    {
                        m_pxAchievement.ProcessAchievement((int)MissionType.DOCTOR_REPRIMAND_COUNT, vo.m_intParam);
                    }
                    else if (vo.m_type == (int)enumChallengeTarget.SICKROOM)//SICKROOM
                    {
                        // A trigger for "Sickroom1" with m_intParam 2 adds 2 to both the cleaning
                        // and the construction counters, while any other sickroom adds only to
                        // construction.
                        if (vo.m_strParam == "Sickroom1")//描述不同
                        {
                            m_pxAchievement.ProcessAchievement((int)MissionType.SICKROOM_CLEANING_COUNT, vo.m_intParam);
                        }
                        m_pxAchievement.ProcessAchievement((int)MissionType.SICKROOM_CONSTRUCTION_COUNT, vo.m_intParam);
                    }
                    else if (vo.m_type == (int)enumChallengeTarget.HOSPITAL_AD)//HOSPITAL_AD
                    {
                        // These two targets always count 1 and ignore m_intParam.
                        m_pxAchievement.ProcessAchievement((int)MissionType.CHALLENGE_SCORE, 1);
                    }
                    else if (vo.m_type == (int)enumChallengeTarget.NEW_DOCTOR)//NEW_DOCTOR
                    {
                        m_pxAchievement.ProcessAchievement((int)MissionType.CHALLENGE_NEW_DOCTOR_MONEY, 1);
                    }
                    else if (vo.m_type == 15)
                    {
                        // Types 15 and 10 pass the raw mission ids 7 and 8 along with m_intParam.
                        m_pxAchievement.ProcessAchievement(7, vo.m_intParam);
                    }
                    else if (vo.m_type == 10)
                    {
                        m_pxAchievement.ProcessAchievement(8, vo.m_intParam);
                    }
                    else if (vo.m_type == MissionTriggerType.TimelineEvent)
                    {
                        m_pxAchievement.ProcessAchievement((int)MissionType.UNLOCK_STORY_NODE, 1);
                    }
                    else if (vo.m_type == 1)
                    {
                        m_pxAchievement.ProcessAchievement((int)MissionType.SICKROOM_RESEARCH, 1);
                    }
                }
                break;
                
            //医生提升
            case "09-18":
                {
                    DoctorVO doctorVO = notification.Body as DoctorVO;
                    // Every promotion adds 1 to DOCTOR_DEVELOP_COUNT, and SUPER or HYPER rarity
                    // also adds 1 to its own counter.
                    if ((RareType)doctorVO.m_rare == RareType.SUPER)
                    {
                        m_pxAchievement.ProcessAchievement((int)MissionType.DOCTOR_SUPER_DEVELOP, 1);
                    }
                    else if ((RareType)doctorVO.m_rare == RareType.HYPER)
                    {
                        m_pxAchievement.ProcessAchievement((int)MissionType.DOCTOR_HYPER_DEVELOP, 1);
                    }
                    m_pxAchievement.ProcessAchievement((int)MissionType.DOCTOR_DEVELOP_COUNT,1);
                
                }                
                break;
            
            //病房升级
            case "23-02":
            {
                // The body must be a boxed int; unboxing any other type throws
                // InvalidCastException.
                int upgrade = (int)notification.Body;
                m_pxAchievement.ProcessAchievement((int)MissionType.SICKROOM_UPGRADE, upgrade);
            }
            break;
            
            //点击成就items
            case "24-02":
                // The reward is claimed only when CheckIfCanGetReward allows it, but refreshUI
                // runs in both cases and redraws every row.
                int achiType = (int)notification.Body;
                if(m_pxAchievement.CheckIfCanGetReward(achiType))
                {
                    m_pxAchievement.GetRewardL(achiType);
                }
                refreshUI();
                break;
                
            case "05-03":
                m_pxAchievement.ProcessAchievement((int)MissionType.SICKROOM_DIAMOND_USER, 1);
                break;
            case "24-01":
                // Passes the raw mission id 15 with a count of 1.
                m_pxAchievement.ProcessAchievement(15, 1);
                break;
            case "04-01":
            // Both notifications share this body, and the count is added only while
            // IS_TODAY_FIRST_PLAY is set.
            case "01-17":
                //if first opened today.
                    if (m_pxBridge.IS_TODAY_FIRST_PLAY)
                        m_pxAchievement.ProcessAchievement((int)MissionType.CONTINUOUS_DAY, 1);
                break;
            case "10-23":
                // The sickroom name comes from the notification Type, not the Body, and only a
                // star count of exactly 3 adds progress.
                string sickroomName = notification.Type;
                if (m_pxSickroom.GetSickroomStar(sickroomName) == 3)
                {
                    m_pxAchievement.ProcessAchievement((int)MissionType.X_SICKROOM_3_STAR_NUM, 1);
                }
                break;
            case "01-08":
                // Acts only while the panel is shown and not hidden. After leaving, the
                // new-achievement flag cleared on open is set again from CheckIfCanGetGem, then
                // the full-screen ad is shown.
                if (m_isShow && !m_isHide)
                {
                    onReturn();
                    m_pxSave.m_allSavedata.m_newAchievement = m_pxAchievement.CheckIfCanGetGem();
                    m_pxAd.ShowFullScreenAd();
                }
                break;
            default:
                break;
        }
	}

	/// <summary>
	/// Builds the UI and binds the named proxies that the m_px fields in this class read.
	/// </summary>
	public override void OnRegister()
	{
        initUI(false);
        initProxy(
            "proxy_profile",
            "proxy_achievement", 
            "proxy_save_data", 
            "proxy_doctor", 
            "proxy_sickroom",
            "proxy_bridge",
            "proxy_ad"
        );
	}

    /// <summary>
    /// Sends "10-14" first, then returns from the panel with "11-73" as the name to return to.
    /// </summary>
    protected void onReturn()
    {
        //返回计次界面
        SendNotification("10-14");
        returnUI("11-73", true);
    }

    /// <summary>
    /// Redraws the rows the Loader already created and relies on the achievementType that
    /// onSetAchievement stored on each row.
    /// </summary>
    protected void refreshUI()
    {
        //Achi
        List<UnityEngine.GameObject> achievements = m_ui.GetWidget<Loader>("AchievementContainer").ITEM_LIST;
        
        for (int i = 0; i < achievements.Count; i++)
        {
            AchievementItem achi = achievements[i].GetComponent<AchievementItem>();
            SetAchievementItem(achi,m_pxAchievement.GetAchievementStatusInfo(achi.achievementType));
        }
    }

    protected void refreshTimer()
	{
	}

	protected void onDeal()
	{
    }

    /// <summary>
    /// The type starts at -1, and only the loop pass with i == index fills the row, so an index
    /// outside AchievevmentStatus leaves the row at -1 and unfilled.
    /// </summary>
    protected void onSetAchievement(GameObject go, int index)
    {
        AchievementItem achi = go.GetComponent<AchievementItem>();
        achi.achievementType = -1;
        for (int i = 0; i < m_pxAchievement.AchievevmentStatus.Count; i++)
        {
            if (i == index)
            {
                achi.achievementType = m_pxAchievement.AchievevmentStatus[i].m_missionType.m_value;
                SetAchievementItem(achi, m_pxAchievement.GetAchievementStatusInfo(achi.achievementType));
            }
        }
    }

    /// <summary>
    /// Scrolls so the first claimable row sits at the top, with the row index capped at 15.
    /// </summary>
    public void SetScrollViewPosition()
    {
        //Find first can get reward
        int index = ReturnIndexOfAchievementItem();
        
        //Max achievement
        if (index >= 15)
        {
            index = 15;
        }
        
        
        float partHeight = m_ui.GetWidget<Loader>("AchievementContainer").m_gridSpacing.y;
        
        
        // For example, index 4 with a spacing y of 120 gives an offset of -480. ResetPosition runs
        // first so the move is measured from the reset position and not added to the previous
        // scroll.
        float value = index * partHeight * -1;
        Vector3 position = new Vector3(0,value,0);
        
        
        m_ui.GetWidget<UIScrollView>("AchievementContainer").ResetPosition();
        m_ui.GetWidget<UIScrollView>("AchievementContainer").MoveRelative(position);
    }

    /// <summary>
    /// Returns the position of the first entry whose type can claim a reward. It returns 0 when
    /// none can or the list is empty, which looks the same as the first entry being claimable.
    /// </summary>
    public int ReturnIndexOfAchievementItem()
    {

        for (int i = 0; i < m_pxAchievement.AchievevmentStatus.Count; i++)
        {
            if (m_pxAchievement.CheckIfCanGetReward(m_pxAchievement.AchievevmentStatus[i].m_missionType.m_value))
            {
                return i;
            }
        }
        
        return 0;
    }
    
    /// <summary>
    /// Works in two passes. The first sets crowns, bar and button from the reached level
    /// (achiVO.level). The second moves currentIndex to the first unclaimed tier and overwrites
    /// crowns, name, description, bar and button text.
    /// </summary>
    protected void SetAchievementItem(AchievementItem achi ,AchievementVO achiVO)
    {
        //init
        int currentIndex = achiVO.level;
        
        achi.SetAchievement1CrownStatus(false);
        achi.SetAchievement2CrownStatus(false);
        achi.SetAchievement3CrownStatus(false);
        
        //Show value
        achi.ShowBtn();
        achi.ShowExpBar();
        
        
        int value = m_pxAchievement.GetAchievementCurrentValue(achi.achievementType);
        
        
        int LimitFromPrevious = 0;
        
        // The listed types show their raw current value. Other types show progress since the
        // previous tier's limit: value 250 with previous limit 100 and next limit 300 shows
        // 150/300, a rate of 0.5.
        if (
            achi.achievementType == 9 ||
            achi.achievementType == 10 ||
            achi.achievementType == 11 ||
            achi.achievementType == 12 ||
            achi.achievementType == 14 ||
            achi.achievementType == 15 ||
            achi.achievementType == 0 ||
            achi.achievementType == 1 ||
            achi.achievementType == 13 ||
            achi.achievementType == 18
            )
        {
            LimitFromPrevious = value;
        }
        else
        {
            LimitFromPrevious = value - m_pxAchievement.GetAchievementPreviousLimitValue(achi.achievementType, currentIndex);
        }
 
        
        int LimitToCurrent = m_pxAchievement.GetAchievementNextLimitValue(achi.achievementType, currentIndex);
        
        
        // The float cast keeps the fraction. A LimitToCurrent of 0 gives Infinity or NaN rather
        // than an exception.
        float rate = (float)LimitFromPrevious / LimitToCurrent;

        //Set Value
        achi.SetExpBarValue(rate);
        
        //Show text
        achi.SetExpBarText(ChineseNumberConvert.Convert(LimitFromPrevious) + "/" + ChineseNumberConvert.Convert(LimitToCurrent));
        
        //Show gems to get
        achi.SetBtnText(1);
        
        //set Text Content
        achi.name.text = m_pxAchievement.GetNextLevelAchievementName(achi.achievementType, currentIndex);
        achi.description.text = m_pxAchievement.GetNextLevelAchievementDescription(achi.achievementType, currentIndex);
        
        //set icon
        achi.SetAchievementItemIcon(achiVO.m_id);
        
        //This item have been locked   (current index 0, All not Reached)
        if (currentIndex == 0)
        {
            // Level 0 means no tier is reached: no crowns, and the button is disabled and shows 1.
            achi.SetAchievement1CrownStatus(false);
            achi.SetAchievement2CrownStatus(false);
            achi.SetAchievement3CrownStatus(false);
            
            achi.SetBtnEnable(false);
            achi.SetBtnText(1);
            
        }//Reached level 1
        else if (currentIndex == 1)
        {
             achi.SetAchievement1CrownStatus(true);
            
            
            // At level 1 the button stays enabled until tier 1 is claimed. At level 2 it is
            // disabled only once both tiers are claimed.
            if (achiVO.isRewarded[currentIndex - 1])
            {
                achi.SetBtnEnable(false);
                
                
            }else
            {
                
                achi.SetBtnEnable(true);
            }
            
            achi.SetBtnText(m_pxAchievement.CaculateRewareGemNum(achi.achievementType));
            
            
        }
        else if (currentIndex == 2)
        {
            achi.SetAchievement1CrownStatus(true);
            achi.SetAchievement2CrownStatus(true);
            
            if (achiVO.isRewarded[currentIndex - 1] && achiVO.isRewarded[currentIndex - 2])
            {
                achi.SetBtnEnable(false);
                achi.SetBtnText(m_pxAchievement.CaculateRewareGemNum(achi.achievementType));
                
            }else
            {
                achi.SetBtnEnable(true);
                achi.SetBtnText(m_pxAchievement.CaculateRewareGemNum(achi.achievementType));
            }
        }
        else if (currentIndex == 3)
        {
            achi.SetAchievement1CrownStatus(true);
            achi.SetAchievement2CrownStatus(true);
            achi.SetAchievement3CrownStatus(true);
            
            achi.HideExpBar();

            // At level 3 the bar is hidden, and the button disappears only when all three tiers
            // are claimed.
            if (achiVO.isRewarded[currentIndex - 1] && achiVO.isRewarded[currentIndex - 2] && achiVO.isRewarded[currentIndex - 3])
            {
                achi.HideBtn();
            }else
            {
                achi.SetBtnEnable(true);
                achi.SetBtnText(m_pxAchievement.CaculateRewareGemNum(achi.achievementType));
            }
        }

        //Reset currentIndex -> Unrewarded Item
        for (int i = 0; i < achiVO.isRewarded.Length; i++)
        {
            // Finds the first unclaimed tier. With isRewarded {true,false,false} at level 3,
            // currentIndex becomes 1. When every tier is claimed, currentIndex keeps the level
            // value.
            if (!achiVO.isRewarded[i])
            {
                currentIndex = i;
                break;
            }
        }


        // From here the crowns show claimed tiers, not reached tiers, and indexes 0 to 2 require
        // isRewarded to hold at least three entries.
        achi.SetAchievement1CrownStatus(achiVO.isRewarded[0]);
        achi.SetAchievement2CrownStatus(achiVO.isRewarded[1]);
        achi.SetAchievement3CrownStatus(achiVO.isRewarded[2]);
        
            achi.name.text = m_pxAchievement.GetNextLevelAchievementName(achi.achievementType, currentIndex);
        achi.description.text = m_pxAchievement.GetNextLevelAchievementDescription(achi.achievementType, currentIndex);

             value = m_pxAchievement.GetAchievementCurrentValue(achi.achievementType);

             // This pass uses the raw value for every type, without subtracting the previous limit
             // as the first pass did for some types.
             LimitFromPrevious = value;

        LimitToCurrent = m_pxAchievement.GetAchievementNextLimitValue(achi.achievementType, currentIndex);

             rate = (float)LimitFromPrevious / LimitToCurrent;

        achi.SetExpBarValue(rate);
        
        //Show text
        achi.SetExpBarText(ChineseNumberConvert.Convert(LimitFromPrevious) + "/" + ChineseNumberConvert.Convert(LimitToCurrent));
        //Show gems to get
        achi.SetBtnText(m_pxAchievement.CaculateRewareGemNumL(achi.achievementType));
        // If a3, hide continue value bar.
        if (currentIndex == 3)
        {
            // When currentIndex ends at 3, the bar is hidden and the button is either hidden or
            // re-enabled, using the same rule as the first pass.
            achi.HideExpBar();

            if (achiVO.isRewarded[currentIndex - 1] && achiVO.isRewarded[currentIndex - 2] && achiVO.isRewarded[currentIndex - 3])
            {
                achi.HideBtn();
            }
            else
            {
                achi.SetBtnEnable(true);
                achi.SetBtnText(m_pxAchievement.CaculateRewareGemNum(achi.achievementType));
            }
        }
        else
        {
            // In every other case the bar is shown again, which undoes the first pass hiding it at
            // level 3 while a tier is still unclaimed.
            achi.ShowExpBar();
        }
    }

    public void onClickGameCenter()
    {
        // Both platform buttons are wired to this handler.
        GameServiceMgr.Instance.ShowAchievement();
    }
}
