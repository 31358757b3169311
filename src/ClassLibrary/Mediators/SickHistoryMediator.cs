/*
 * Drives the sickness handbook screen. A list tab shows one category of six sicknesses as
 * patient-avatar cards, and a detail tab shows one sickness with its therapy machine or a
 * construction placeholder. All navigation runs through m_sickIndex, a flat index where index / 6
 * picks the category in SICK_CLASSIFY_LIST and index % 6 picks the slot. Category buttons, cards,
 * swipes and the next/prior buttons rewrite it and then call showSickClassify or showSickDetail.
 * setEventCallbacks must run before either view is drawn, because it finds the "Watch" category
 * index that both views and isSickLocked compare against. Avatars and machines come from
 * ObjectPool and are handed back before each redraw.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using PureMVC.Interfaces;
using PureMVC.Patterns;

using UnityEngine;
using DY;
using DG.Tweening;

public class SickHistoryMediator : BaseMediator
{
    /// <summary>
    /// Flat selection index, category * 6 + slot; for example 20 means category 3, slot 2. Group
    /// moves keep the slot part, and the detail view reads both parts.
    /// </summary>
    protected int m_sickIndex;

    /// <summary>
    /// Which info text the detail tab shows: true for the sickness description and found date,
    /// false for the patient description and star/race info. showSickDetail resets it to true.
    /// </summary>
    protected bool m_showInfoA = true;
    /// <summary>
    /// Pooled avatar objects currently parented under the cards; showSickClassify returns every one
    /// of them to the pool before creating the next set.
    /// </summary>
    protected List<GameObject> m_patientAvatars;

    /// <summary>
    /// Machine shown in the detail tab for a sickroom that is not under construction. It is null
    /// while nothing is shown or while the construction prefab is shown instead.
    /// </summary>
    protected TherapyMachine m_machine;
    /// <summary>
    /// Construction prefab shown in the detail tab while the sickroom status is BUILDING or BUILD.
    /// After showSickDetail, at most one of this and m_machine is set.
    /// </summary>
    protected GameObject m_buildingMachine;

    /// <summary>
    /// Whether the machine is drawn in its VIP form; btnSP toggles it and each detail redraw resets
    /// it to false.
    /// </summary>
    protected bool m_showVIP;

    /// <summary>
    /// Index of the category whose id ends in "Watch". It is -1 until setEventCallbacks runs, or if
    /// no such category exists; with -1 no category matches, so every category takes the normal
    /// sickroom path.
    /// </summary>
    private int m_sickRegionWatch = -1;

    public SickHistoryMediator(GameObject viewComponent) : base("SickHistory", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    //------------------------------------------------------------------------
    public override IList <string> ListNotificationInterests()
    {
        // Names handled by HandleNotification; each case there is gated by the current show/hide
        // state.
        return new List<string>()
        {
            "11-30", // show ui
            "01-09", // refresh state
            "01-08", // back
			"21-04", // on swipe
			"11-69", // return
        };
    }
    //------------------------------------------------------------------------
    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            // Sends "25-02" with the screen key and shows the UI, then wires the buttons before
            // drawing the list. setEventCallbacks runs on every show, so the watch index is looked
            // up and the callbacks are set again each time.
            case "11-30":
                {
                    SendNotification("25-02", "sickhandbook");
                    showUI(true);
                    setEventCallbacks();
                    showSickList();
                }
                break;

            case "01-09":
                {
                    // Redraws only while the UI is shown and the list tab (tab index 0) is
                    // current, so an open detail view is not replaced.
                    if (m_isShow && m_ui.CURRENT_TAB_INDEX == 0)
                    {
                        showSickList();
                    }
                }
                break;

            case "21-04":
                {
                    // Swipes change category only on the list tab, and only while the UI is shown
                    // and not hidden behind another screen.
                    if (m_isShow && !m_isHide && m_ui.CURRENT_TAB_INDEX == 0)
                    {
                        onSwipe(notification.Body as SwipeGesture);
                    }
                }
                break;

            case "01-08":
                {
                    if (m_isShow && !m_isHide)
                    {
                        // Leaves with "11-31" first and then shows the full-screen ad.
                        returnUI("11-31", true); // back
                        m_pxAd.ShowFullScreenAd();
                    }
                }
                break;

            case "11-69":
                {
                    if (m_isShow)
                    {
                        // Resumes the UI and puts any shown machine back into its idle, non-VIP
                        // state.
                        resumeUI();

                        if (m_machine != null)
                        {
                            m_machine.m_isWorking = false;
                            m_machine.Working(false);
                            m_machine.IsVIP = false; 
                        }

                    }
                }
                break;
        }
    }
    //------------------------------------------------------------------------
    public override void OnRegister()
    {
        // Sets up the view and proxies, then starts at the first slot of the first category with
        // no pooled objects held.
        initUI();
        initProxy("proxy_sickroom", "proxy_sick", "proxy_patient", "proxy_promotion", "proxy_ad", "proxy_watch");

        m_patientAvatars = new List<GameObject>();
        m_sickIndex = 0;
        m_machine = null;
        m_buildingMachine = null;
    }
    //------------------------------------------------------------------------
    protected void setEventCallbacks()
    {
        // Both the portrait (btnSickClass) and landscape (btnSickClassL) category buttons select
        // the first slot of their category; for example, button 3 sets m_sickIndex to 18.
        for (int ii = 0; ii < 14; ++ii)
        {
            // Copied so that each lambda captures its own value instead of the shared loop
            // variable.
            int index = ii;
            m_ui.GetWidget("btnSickClass" + ii).SetTriggerCallback(() =>
            {
                m_sickIndex = index * 6;
                showSickClassify();
            });

            m_ui.GetWidget("btnSickClassL" + ii).SetTriggerCallback(() =>
            {
                m_sickIndex = index * 6;
                showSickClassify();
            });
        }

        for (int ii = 0; ii < 6; ++ii)
        {
            int sickIdx = ii;
            m_ui.GetWidget("Card" + ii).SetTriggerCallback(() =>
            {
                // Maps the card slot onto the current category. With m_sickIndex 14 and card 4,
                // realIdx is 14 - 2 + 4 = 16. Taps on locked slots do nothing.
                int realIdx = m_sickIndex - m_sickIndex % 6 + sickIdx;

                if (isSickLocked(realIdx))
                {
                    return;
                }

                m_sickIndex = realIdx;

                showSickDetail();
            });
        }

        // FindIndex gives -1 when no category id ends in "Watch". The watch buttons below read the
        // field when tapped, not when they are wired.
        m_sickRegionWatch = m_pxSick.SICK_CLASSIFY_LIST.FindIndex(x => x.m_id.EndsWith("Watch"));
        {
            m_ui.GetWidget("btnSickClassWatch").SetTriggerCallback(() =>
            {
                m_sickIndex = m_sickRegionWatch*6;
                showSickClassify();
            });
        }
        
        {
            m_ui.GetWidget("btnSickClassLWatch").SetTriggerCallback(() =>
            {
                m_sickIndex = m_sickRegionWatch * 6;
                showSickClassify();
            });
        }

        // Detail-tab buttons; btnBack returns to the list tab through showSickList.
        m_ui.GetWidget("btnBack").SetButtonCallback(showSickList);
        m_ui.GetWidget("btnPut").SetButtonCallback(showShareAd);
        m_ui.GetWidget("btnNext").SetButtonCallback(onNextPatient);
        m_ui.GetWidget("btnPrior").SetButtonCallback(onPriorPatient);
        m_ui.GetWidget("btnChange").SetButtonCallback(onMachineInfoChange);
        m_ui.GetWidget("btnShare").SetButtonCallback(onShareSick);
        m_ui.GetWidget("btnSP").SetButtonCallback(onShowVIPChange);
    }
    //------------------------------------------------------------------------
    protected void showSickList()
    {
        m_ui.ShowTab("TabList");
        // Shows the collection percent rounded to a whole number after the text_72 prefix; for
        // example, 0.456 becomes "46%".
        m_ui.GetWidget("txtColliect").SetValue(Localization.Get("text_72") + Mathf.RoundToInt(m_pxSickroom.GetCollectPercent() * 100).ToString() + "%");

        // Watch.
        m_ui.GetWidget("btnSickClassWatch").SetEnable(GameChannelMgr.SharedInstance.AllowWatchSickroom);
        m_ui.GetWidget("btnSickClassLWatch").SetEnable(GameChannelMgr.SharedInstance.AllowWatchSickroom);


        // Orientation 1 uses the landscape button set and 0 uses the portrait set. Only the
        // visible set has its toggle state updated, and any other value updates neither set.
        int orientation = GameFacade.Instance.SCREEN_ORIENTATION;
        if (orientation == 1)
        {
            m_ui.GetWidget("LandscapeButtons").SetEnable(true);
            m_ui.GetWidget("PortraitButtons").SetEnable(false);

            for (int ii = 0; ii < 14; ++ii)
            {
                // The button for the current category (m_sickIndex / 6) is switched on and all the
                // others off.
                if (ii == m_sickIndex / 6)
                {
                    m_ui.GetWidget("btnSickClassL" + ii).SetValue(true);
                }
                else
                {
                    m_ui.GetWidget("btnSickClassL" + ii).SetValue(false);
                }
            }
        }
        else if(orientation == 0)
        {
            m_ui.GetWidget("LandscapeButtons").SetEnable(false);
            m_ui.GetWidget("PortraitButtons").SetEnable(true);

            for (int ii = 0; ii < 14; ++ii)
            {
                if (ii == m_sickIndex / 6)
                {
                    m_ui.GetWidget("btnSickClass" + ii).SetValue(true);
                }
                else
                {
                    m_ui.GetWidget("btnSickClass" + ii).SetValue(false);
                }
            }
        }

        // Once the tab buttons are set, the card grid and the per-tab new flags are redrawn.
        showSickClassify();
        refreshTabNewFlag();
    }
    //------------------------------------------------------------------------
    protected void showSickClassify()
    {
        int catalog = m_sickIndex / 6;
        bool isWatchClass = (catalog == m_sickRegionWatch);

        // The title is the 1-based category number plus its display name, so category 3 reads "4.
        // " followed by the name.
        m_ui.GetWidget("txtTitle").SetValue((m_sickIndex / 6 + 1) + ". " +
            (string)m_pxSick.SICK_CLASSIFY_LIST[m_sickIndex / 6].m_displayName);

        ClassificationVO cvo = m_pxSick.SICK_CLASSIFY_LIST[catalog];
        // Old avatars go back to the pool first, so a redraw never stacks avatars on the cards.
        for (int ii = 0; ii < m_patientAvatars.Count; ++ii)
        {
            ObjectPool.SharedInstance.DestroyGO(m_patientAvatars[ii], string.Empty);
        }

        m_patientAvatars.Clear();

        // A watch category the channel does not allow, or any non-watch category at index 11 or
        // above, shows the MrDing placeholder on every card, with no avatar, new flag or double-ad
        // icon.
        if ((isWatchClass && !GameChannelMgr.SharedInstance.AllowWatchSickroom) || (!isWatchClass && catalog >= 11))
        {
            for (int ii = 0; ii < cvo.m_sicks.Length; ++ii)
            {
                m_ui.GetWidget("MrDing" + ii).SetEnable(true);
                m_ui.GetWidget("NEW" + ii).SetEnable(false);
                m_ui.GetWidget("iconHasDoubleAD" + ii).SetEnable(false);
            }
        }
        else
        {
            for (int ii = 0; ii < cvo.m_sicks.Length; ++ii)
            {
                string sickId = cvo.m_sicks[ii];

                // "05-01" creates the avatar, and the next line reads it back from
                // m_pxBridge.CREATED_PATIENT at once, so the handler must set it before
                // SendNotification returns.
                SendNotification("05-01", "GameUI", m_pxSickroom.GetSickroomBySickId(sickId).m_id);
                m_patientAvatars.Add(m_pxBridge.CREATED_PATIENT.gameObject);

                PatientVO pvo = m_pxPatient.GetPatientById(m_pxSick.GetSickById(sickId).m_patientID);
                m_pxBridge.CREATED_PATIENT.transform.parent = m_ui.GetWidget <Transform>("Card" + ii);
                // The X scale is 0.8 times the patient's m_defaultFace and the Y scale is 0.8; the
                // avatar sits 166 units below the card's origin.
                m_pxBridge.CREATED_PATIENT.transform.localScale = new Vector3(pvo.m_defaultFace * 0.8f, 0.8f, 1f);
                m_pxBridge.CREATED_PATIENT.transform.localPosition = new Vector3(0f, -166f, 0f );
                m_pxBridge.CREATED_PATIENT.SetZOrder(1);

                string sickroomId = m_pxSickroom.GetSickroomBySickId(sickId).m_id;

                SickroomStatusVO svo = m_pxSickroom.GetSickroomStatusById(sickroomId);
                // Watch slots are darkened according to their watch build state through
                // isSickLocked. Other slots are darkened only when their sickroom status is
                // DONT_UNLOCK.
                if (isWatchClass)
                {
                    if (isSickLocked(ii + m_sickRegionWatch * 6))
                    {
                        GameUtils.BlackSpriteRenderGo(m_pxBridge.CREATED_PATIENT.gameObject, true);
                    }
                    else
                    {
                        GameUtils.BlackSpriteRenderGo(m_pxBridge.CREATED_PATIENT.gameObject, false);
                    }
                }
                else if (svo.m_status == SickroomStatusVO.DONT_UNLOCK)
                {
                    GameUtils.BlackSpriteRenderGo(m_pxBridge.CREATED_PATIENT.gameObject, true);
                }
                else
                {
                    GameUtils.BlackSpriteRenderGo(m_pxBridge.CREATED_PATIENT.gameObject, false);
                }

                // Watch cards take their new flag from the watch proxy by slot, and other cards
                // take it from the sickroom status. The double-ad icon needs an unlocked sickroom
                // and IsFirstAd for that sickness.
                m_ui.GetWidget("NEW" + ii).SetEnable( isWatchClass ? m_pxWatch.GetWatchNewBuildRoom(ii) : svo.m_newUnlock);
                m_ui.GetWidget("MrDing" + ii).SetEnable(false);
                m_ui.GetWidget("iconHasDoubleAD" + ii).SetEnable(svo.m_status != SickroomStatusVO.DONT_UNLOCK && m_pxPromotion.IsFirstAd(sickId));
            }
        }
    }
    //------------------------------------------------------------------------
    protected void refreshTabNewFlag()
    {
        List<ClassificationVO> list = m_pxSick.SICK_CLASSIFY_LIST;
        for (int ii = 0; ii < list.Count; ++ii)
        {
            ClassificationVO cvo = list[ii];
            // Tab flags are numbered by each category's position in SICK_CLASSIFY_LIST. The watch
            // category is skipped here and gets its own flags below, from GetWatchNewBuild.
            if (cvo.m_id.EndsWith("Watch")) continue;

            // A tab shows its new flag when any sickroom of its sicknesses has m_newUnlock set.
            bool isNew = false;
            for (int jj = 0; jj < cvo.m_sicks.Length; ++jj)
            {
                string sickroomId = m_pxSickroom.GetSickroomBySickId(cvo.m_sicks[jj]).m_id;
                SickroomStatusVO svo = m_pxSickroom.GetSickroomStatusById(sickroomId);
                if (svo.m_newUnlock)
                {
                    isNew = true;
                }
            }
                m_ui.GetWidget("tabFlagNew" + ii).SetEnable(isNew);
                m_ui.GetWidget("tabFlagNewL" + ii).SetEnable(isNew);
        }

        {
            // Watch
            {
                bool showNew = m_pxWatch.GetWatchNewBuild();

                m_ui.GetWidget("tabFlagNewWatch").SetEnable(showNew);
                m_ui.GetWidget("tabFlagNewLWatch").SetEnable(showNew);
            }
        }
    }
    //------------------------------------------------------------------------
    protected void showSickDetail()
    {
        m_ui.ShowTab("TabDetail");

        bool isWatch = (m_sickIndex / 6 == m_sickRegionWatch);
        // Every detail view starts on the sickness info text and the non-VIP machine.
        m_showInfoA = true;
        m_showVIP = false;

        SickVO svo = m_pxSick.GetSickById(m_pxSick.SICK_CLASSIFY_LIST[m_sickIndex / 6].m_sicks[m_sickIndex % 6]);
        SendNotification("23-01", svo);
        SickroomStatusVO stv = m_pxSickroom.GetSickroomStatusById(m_pxSickroom.GetSickroomBySickId(svo.m_id).m_id);
        PatientVO pvo = m_pxPatient.GetPatientById(svo.m_patientID);

        // Opening a watch slot clears that slot's watch new flag. The sickroom's new flag is
        // cleared for every sickness, so the list shows it as seen next time.
        if (isWatch)
        {
            m_pxWatch.SetWatchBuildRoomNew(m_sickIndex - m_sickRegionWatch * 6, false);
        }

        m_pxSickroom.CleanNewSickroomFlag(m_pxSickroom.GetSickroomBySickId(svo.m_id).m_id);

        m_ui.GetWidget("txtSickDesc").SetValue((string)svo.m_describe);
        m_ui.GetWidget("txtSickFoundDate").SetValue(Localization.Get("text_103") + GameUtils.GetDateStringFromSecond(stv.m_unlockTime));
        // The title number is parsed from the id after a 5-character prefix for watch sicknesses
        // and a 4-character prefix otherwise, so leading zeros are dropped; non-numeric text there
        // makes int.Parse throw.
        m_ui.GetWidget("txtDetailTitle").SetValue(int.Parse(svo.m_id.Substring(isWatch?5:4)) + "." + (string)svo.m_displayName);

        // Any previous machine or construction object goes back to the pool before the new one is
        // created.
        if (m_machine != null)
        {
            ObjectPool.SharedInstance.DestroyGO(m_machine.gameObject, string.Empty);
            m_machine = null;
        }

        if (m_buildingMachine != null)
        {
            ObjectPool.SharedInstance.DestroyGO(m_buildingMachine, string.Empty);
            m_buildingMachine = null;
        }

        UISprite iconSP = m_ui.GetWidget<UISprite>("iconSP");

        // A sickroom under construction shows the construction prefab at half scale, the locked
        // VIP icon and a disabled btnSP.
        if (stv.m_status == SickroomStatus.BUILDING || stv.m_status == SickroomStatus.BUILD)
        {
            m_buildingMachine = ObjectPool.SharedInstance.CreateGO("Prefabs/StaticItem/Construction2", "GameUI", null);
            m_buildingMachine.transform.parent = m_ui.GetWidget<Transform>("MachineContainer");

            m_buildingMachine.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            m_buildingMachine.GetComponent<StaticMapItemGroup>().SetZOrder(1);
            m_buildingMachine.transform.localPosition = new Vector3(-143f, -113f, 0f);

            iconSP.spriteName = "icon_sp_lock";
            m_ui.GetWidget("btnSP").SetButtonEnable(false);
        }
        else
        {
            // The prefab path comes from the patient's m_machineName.
            GameObject machineGo = ObjectPool.SharedInstance.CreateGO("Prefabs/StaticItem/" + pvo.m_machineName, "GameUI", null);
            machineGo.transform.parent = m_ui.GetWidget<Transform>("MachineContainer");

            machineGo.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
            machineGo.GetComponent<StaticMapItemGroup>().SetZOrder(1);
            m_machine = machineGo.GetComponent<TherapyMachine>();

            // Placed at the negated center-node offset times 0.6; for example, a center node at
            // (100, 50) puts the machine at (-60, -30).
            machineGo.transform.localPosition = -m_machine.m_centerNode.localPosition * 0.6f;

            m_machine.m_isWorking = false;
            m_machine.Working(false);

            m_machine.IsVIP = false;

            // m_showVIP was reset above, so a found VIP starts with the disabled icon and an
            // enabled btnSP. Without a found VIP, the icon is locked and the button is disabled.
            if (stv.m_foundVIP)
            {
                if (m_showVIP)
                {
                    iconSP.spriteName = "icon_sp";
                }
                else
                {
                    iconSP.spriteName = "icon_sp_disable";
                }

                m_ui.GetWidget("btnSP").SetButtonEnable(true);
            }
            else
            {
                iconSP.spriteName = "icon_sp_lock";
                m_ui.GetWidget("btnSP").SetButtonEnable(false);
            }
        }

        // Watch sicknesses disable btnSP and btnPut, whatever the branches above set.
        if (isWatch)
        {
            m_ui.GetWidget("btnSP").SetButtonEnable(false);
            m_ui.GetWidget("btnPut").SetButtonEnable(false);
        }
        else
        {
            m_ui.GetWidget("btnPut").SetButtonEnable(true);
        }

        m_ui.GetWidget("iconDoubleBuff").SetEnable(m_pxPromotion.IsFirstAd(svo.m_id));
        m_ui.GetWidget("txtChange").SetValue(Localization.Get("leo_251"));
        m_ui.GetWidget("iconSickInfo").SetEnable(true);
        m_ui.GetWidget("iconPatientInfo").SetEnable(false);

        // Finally sets the prior/next buttons from the new m_sickIndex.
        RefreshPatientButton();
    }
    //------------------------------------------------------------------------
    protected void onNextPatient()
    {
        // Walks forward past locked slots. isSickLocked returns false past the last category,
        // which also ends the walk. If no unlocked slot remains before SICK_COUNT, the selection
        // stays and only the buttons are refreshed.
        int nextIndex = m_sickIndex + 1;
        // Skip locked patient.
        for(; nextIndex < m_pxSick.SICK_COUNT && isSickLocked(nextIndex); ++nextIndex);

        if (nextIndex < m_pxSick.SICK_COUNT)
        {
            m_sickIndex = nextIndex;
            showSickDetail();
        }
        else
        {
            RefreshPatientButton();
        }
    }
    //------------------------------------------------------------------------
    protected void onPriorPatient()
    {
        // The same walk backward: with m_sickIndex 7 and slots 6 and 5 locked, prevIndex ends at
        // 4.
        int prevIndex = m_sickIndex - 1;
        // Skip locked patient.
        for (; prevIndex >= 0 && isSickLocked(prevIndex); --prevIndex) ;

        if (prevIndex >= 0)
        {
            m_sickIndex = prevIndex;
            showSickDetail();
        }
        else
        {
            RefreshPatientButton();
        }
    }
    //------------------------------------------------------------------------
    protected void RefreshPatientButton()
    {
        // Check for Next valid patient index.
        int nextIndex = m_sickIndex + 1;
        // Skip locked patient.
        for (; nextIndex < m_pxSick.SICK_COUNT && isSickLocked(nextIndex); ++nextIndex) ;


        // Check for Prev valid patient index.
        int prevIndex = m_sickIndex - 1;
        // Skip locked patient.
        for (; prevIndex >= 0 && isSickLocked(prevIndex); --prevIndex) ;


        // Prior is enabled when an unlocked slot exists below the current one. Next compares the
        // found index with the number NumberConvert.FindInt takes from LAST_UNLOCK_SICKROOM_ID,
        // not with SICK_COUNT as onNextPatient does.
        m_ui.GetWidget<UIButton>("btnPrior").isEnabled = prevIndex >= 0;
        m_ui.GetWidget<UIButton>("btnNext").isEnabled = nextIndex < NumberConvert.FindInt(m_pxSickroom.LAST_UNLOCK_SICKROOM_ID);
    }
    //------------------------------------------------------------------------
    protected void onMachineInfoA()
    {
        // Reads the selected sickness from m_sickIndex on each call, so the text matches whatever
        // showSickDetail last selected.
        SickVO svo = m_pxSick.GetSickById(m_pxSick.SICK_CLASSIFY_LIST[m_sickIndex / 6].m_sicks[m_sickIndex % 6]);
        SickroomStatusVO stv = m_pxSickroom.GetSickroomStatusById(m_pxSickroom.GetSickroomBySickId(svo.m_id).m_id);

        m_ui.GetWidget("txtSickDesc").SetValue((string)svo.m_describe);
        m_ui.GetWidget("txtSickFoundDate").SetValue(Localization.Get("text_103") + GameUtils.GetDateStringFromSecond(stv.m_unlockTime));
        m_ui.GetWidget("txtChange").SetValue(Localization.Get("leo_251"));
        m_ui.GetWidget("iconSickInfo").SetEnable(true);
        m_ui.GetWidget("iconPatientInfo").SetEnable(false);

    }
    //------------------------------------------------------------------------
    protected void onMachineInfoB()
    {
        SickVO svo = m_pxSick.GetSickById(m_pxSick.SICK_CLASSIFY_LIST[m_sickIndex / 6].m_sicks[m_sickIndex % 6]);
        PatientVO pvo = m_pxPatient.GetPatientById(svo.m_patientID);

        m_ui.GetWidget("txtSickDesc").SetValue((string)pvo.m_describe);
        // Fills the text_104 format with the star info first and the race info second.
        m_ui.GetWidget("txtSickFoundDate").SetValue(string.Format(Localization.Get("text_104"), pvo.m_starInfo, pvo.m_raceInfo));
        m_ui.GetWidget("txtChange").SetValue(Localization.Get("leo_252"));
        m_ui.GetWidget("iconSickInfo").SetEnable(false);
        m_ui.GetWidget("iconPatientInfo").SetEnable(true);

    }
    //------------------------------------------------------------------------
    protected void onMachineInfoChange()
    {
        // Toggles, then shows the matching text. Because showSickDetail resets the flag to true,
        // the first tap after opening a detail shows the patient info.
        m_showInfoA = !m_showInfoA;
        if (m_showInfoA)
        {
            onMachineInfoA();
        }
        else
        {
            onMachineInfoB();
        }
    }
    //------------------------------------------------------------------------
    protected void onShowVIPChange()
    {
        // Applies the flag to the shown machine, if any; while the construction prefab is shown,
        // btnSP is disabled.
        m_showVIP = !m_showVIP;

        if (m_machine != null)
        {
            m_machine.IsVIP = m_showVIP;
        }

        UISprite iconSP = m_ui.GetWidget<UISprite>("iconSP");

        if (m_showVIP)
        {
            iconSP.spriteName = "icon_sp";
        }
        else
        {
            iconSP.spriteName = "icon_sp_disable";
        }
    }
    //------------------------------------------------------------------------
    protected void onShareSick()
    {
    }
    //------------------------------------------------------------------------
    protected bool isSickLocked(int index)
    {
        // Indexes past the last category count as unlocked, which is what stops the next/prior
        // walks.
        if (index / 6 >= m_pxSick.SICK_CLASSIFY_LIST.Count)
        {
            return false;
        }

        if (index / 6 == m_sickRegionWatch)
        {
            // A watch slot stays locked until the watch proxy reports that slot (index - watch
            // category * 6) as built.
            return !m_pxWatch.IsWatchSickBuild(index - m_sickRegionWatch * 6);
        }

        // Any other slot is locked only when its sickroom status is DONT_UNLOCK.
        string sickroomId = m_pxSickroom.GetSickroomBySickId(m_pxSick.SICK_CLASSIFY_LIST[index / 6].m_sicks[index % 6]).m_id;

        SickroomStatusVO svo = m_pxSickroom.GetSickroomStatusById(sickroomId);
        if (svo.m_status == SickroomStatusVO.DONT_UNLOCK)
        {
            return true;
        }

        return false;
    }

    //------------------------------------------------------------------------
    protected void onSwipe(SwipeGesture gesture)
    {
        // Portrait (0) pages through categories with left/right swipes and landscape (1) with
        // up/down swipes. Left and Up go to the next category; Right and Down go to the prior one.
        int orientation = GameFacade.Instance.SCREEN_ORIENTATION;

        if (gesture.Direction == (FingerGestures.SwipeDirection.Left))
        {
            if (orientation == 1)
            {
                return;
            }

            nextSickGroup();
        }
        else if (gesture.Direction == (FingerGestures.SwipeDirection.Right))
        {
            if (orientation == 1)
            {
                return;
            }

            priorSickGroup();
        }
        else if (gesture.Direction == (FingerGestures.SwipeDirection.Up))
        {
            if (orientation == 0)
            {
                return;
            }

            nextSickGroup();
        }
        else if (gesture.Direction == (FingerGestures.SwipeDirection.Down))
        {
            if (orientation == 0)
            {
                return;
            }

            priorSickGroup();
        }
    }
    //------------------------------------------------------------------------
    protected void priorSickGroup()
    {
        // Moves one category back and keeps the slot, so 14 becomes 8. Below 0 it clamps to 0, so
        // 3 becomes 0 and loses its slot.
        m_sickIndex -= 6;

        if (m_sickIndex < 0)
        {
            m_sickIndex = 0;
        }

        showSickClassify();

        // Both button sets are switched on for the new category; the old category's buttons are
        // not switched off here.
        m_ui.GetWidget("btnSickClass" + (m_sickIndex / 6)).SetValue(true);
        m_ui.GetWidget("btnSickClassL" + (m_sickIndex / 6)).SetValue(true);
    }
    //------------------------------------------------------------------------
    protected void nextSickGroup()
    {
        // Moves one category forward, keeping the slot, and clamps to the last sickness; for
        // example, with SICK_COUNT 84, 80 becomes 83.
        m_sickIndex += 6;

        if (m_sickIndex >= m_pxSick.SICK_COUNT)
        {
            m_sickIndex = m_pxSick.SICK_COUNT - 1;
        }

        showSickClassify();

        m_ui.GetWidget("btnSickClass" + (m_sickIndex / 6)).SetValue(true);
        m_ui.GetWidget("btnSickClassL" + (m_sickIndex / 6)).SetValue(true);
    }
    //------------------------------------------------------------------------
    protected void showShareAd()
    {
        // Hides this UI, then sends "11-68".
        hideUI();
        SendNotification("11-68");
    }
}
