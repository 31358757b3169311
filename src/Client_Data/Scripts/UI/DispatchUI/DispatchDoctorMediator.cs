/*
 * Runs the screen for assigning one of the hired doctors to a sickroom, reacting to PureMVC
 * notifications and button callbacks. Notification "11-09" opens it: it records the sickroom, its
 * sick name and its current doctor, sorts the hired doctors and has the Loader build one card per
 * doctor through onSetDoctor. Picking a card updates m_selectedDoctorId, and refreshSubInfo
 * rewrites the stat panel comparing the room with and without that doctor. Sort and room arrows
 * change the shared fields and then send "09-13", which this same mediator handles by re-sorting
 * and refreshing. Confirming or clearing sends "09-05" and leaves through onBack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
using SimpleFramework.Manager;
using Hospital;

/**
 * UI止E 负责派遣医生界面
 */ 
public class DispatchDoctorMediator : BaseMediator
{
    protected string m_sickroomId;
    protected string m_sickId;
    /// <summary>
    /// Doctor whose card is highlighted; it may differ from m_curSickroomDoctor until onDispatch,
    /// and null or empty means no doctor.
    /// </summary>
    protected string m_selectedDoctorId;
    protected string m_curSickroomDoctor; // 当前科室中派遣的医生止E    

    /// <summary>
    /// Sort codes passed to SortDoctors and used to index GameDefines.SORT_FUNC_NAME;
    /// m_currentSortType is the position in this array, not a code.
    /// </summary>
    protected int[] m_sortType = new int[] { 7, 0, 3, 1, 4, 5, 6 };
    protected int m_currentSortType;
    /// <summary>
    /// Counts "01-05" notifications since the last info page change.
    /// </summary>
    protected int m_tickPassed = 0;        ///< 时间止E
    /// <summary>
    /// Visible info page, cycled through 0, 1 and 2 by onChangeInfoPage.
    /// </summary>
    protected int m_curPage;

     //构造丽E
    public DispatchDoctorMediator(GameObject viewComponent) : base("DispatchDoctorUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    //列出所关注的消楕止E
    public override IList<string> ListNotificationInterests()
    {
        // HandleNotification reacts only to the names listed here.
        return new List<string>()
        {
            "11-09",     //派遣医生
            "01-08",     //退出派遣医生
            "06-15",     //刷新医生详情
            "09-13",     //刷新医生列表
            "02-04",     //医生列表更新
            "11-57",     //返回本界面
            "01-05"      //时间轴 
        };
    }

    //消楕E  
    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-09":   //派遣医生
                showUI(true, true);
                // The notification's Type carries the sickroom id.
                m_sickroomId = notification.Type;
                m_sickId = m_pxSickroom.GetSickroomById(m_sickroomId).m_sickName;
                // Selection starts equal to the room's current doctor, so the screen opens in the
                // "already dispatched" button state.
                m_curSickroomDoctor = m_selectedDoctorId = m_pxSickroom.GetSickroomStatusById(m_sickroomId).m_doctor;

			    m_ui.GetWidget("btnSelect").SetButtonCallback(new EventDelegate.Callback(onDispatch));
                m_ui.GetWidget("btnSelect").SetEnable(true);
                m_ui.GetWidget("btnSelect").SetButtonEnable(false);
                m_ui.GetWidget("btnUnselect").SetEnable(false);

                // sort the doctor by current sick
                m_pxDoctor.SortDoctors(m_sortType[m_currentSortType], m_sickId, -1);

                // load items
                m_ui.GetWidget<Loader>("Container").Load(m_pxDoctor.HIRED_DOCTORS.Count, new Loader.SET_ITEM(onSetDoctor), null, false, true);
                // After loading, the buttons end in the state for a selection equal to the current
                // doctor: select hidden, unselect shown.
                m_ui.GetWidget("btnSelect").SetEnable(false);
                m_ui.GetWidget("btnUnselect").SetEnable(true);

			    m_ui.GetWidget("btnLeftRoom").SetButtonCallback(new EventDelegate.Callback(onLeftSickroom));
			    m_ui.GetWidget("btnRightRoom").SetButtonCallback(new EventDelegate.Callback(onRightSickroom));
			    m_ui.GetWidget("btnHireNew").SetButtonCallback(new EventDelegate.Callback(onHireNewDoctor));
			    m_ui.GetWidget("btnUnselect").SetButtonCallback(new EventDelegate.Callback(onSetEmpty));
			    m_ui.GetWidget("btnSortL").SetButtonCallback(new EventDelegate.Callback(onSortL));
			    m_ui.GetWidget("btnSortR").SetButtonCallback(new EventDelegate.Callback(onSortR));

			    refreshUI();
			    refreshSubInfo();

                // Every opening restarts the info rotation on the first page, with alpha set
                // directly rather than tweened.
                m_curPage = 0;
                m_tickPassed = 0;
                m_ui.GetWidget("infoPage1").SetAlpha(1.0f);
                m_ui.GetWidget("infoPage2").SetAlpha(0.0f);
                m_ui.GetWidget("infoPage3").SetAlpha(0.0f);
                break;

            case "01-08": //退出派遣医生
                // Acts only while shown and not hidden; "11-57" below needs both flags set.
                if (m_isShow && !m_isHide)
                {
                    onBack();
                }
                break;

            case "06-15": //刷新医生详情
                // Only refreshes when the Type matches this room; onLeftSickroom and
                // onRightSickroom send it after updating m_sickroomId, so it passes for them.
                if (notification.Type == m_sickroomId && m_isShow)
                {
                    refreshUI();

                    // Same button rule as onSelectChanged: the unselect button replaces select
                    // when the highlighted doctor is already in this room.
                    if (m_curSickroomDoctor == m_selectedDoctorId)
                    {
                        m_ui.GetWidget("btnSelect").SetEnable(false);
                        m_ui.GetWidget("btnUnselect").SetEnable(true);
                    }
                    else
                    {
                        m_ui.GetWidget("btnSelect").SetEnable(true);
                        m_ui.GetWidget("btnSelect").SetButtonEnable(true);
                        m_ui.GetWidget("btnUnselect").SetEnable(false);
                    }
                }
                break;

            case "09-13": //刷新医生列表
                if(m_isShow)
                {
                    // Re-sort with the current sort code before rebinding, so a changed sort or
                    // room reorders the cards.
                    m_pxDoctor.SortDoctors(m_sortType[m_currentSortType], m_sickId, -1);
                    refreshDoctors();
                    refreshUI();
                }
                break;

            case "02-04":  //医生列表更新
                if (m_isShow)
                {
                    refreshDoctors();
                }
                break;

            case "11-57":  //返回本界面
                if(m_isShow && m_isHide)
                {
                    // Coming back from the doctor detail opened by setCurrentDoctor; everything is
                    // rebuilt since doctors may have changed meanwhile.
                    resumeUI();
                    refreshDoctors();
                    refreshUI();
                    refreshSubInfo();
                }
                break;

            case "01-05":
                if (m_isShow)
                {
                    // 每经过了5秒切换一次UI
                    m_tickPassed++;
                    // Example: ticks 1 to 4 do nothing, the fifth resets the counter to 0 and
                    // advances the page, so a page change happens on every fifth "01-05".
                    if (m_tickPassed >= 5)
                    {
                        m_tickPassed = 0;
                        onChangeInfoPage();
                    }
                }
                break;

            default:
                break;
        }
    }

    //注册完毕
    public override void OnRegister()
    {
        // initUI runs before the proxies are fetched.
        initUI(false, true);
        // 初始化Proxy
        initProxy(new string[] { "proxy_doctor", "proxy_sickroom", "proxy_sick", "proxy_hospital", 
                                    "proxy_mission", "proxy_eastworld_mission"});
    }


    protected void onBack()
    {
        // Leaves this screen through the base returnUI with "11-10"; onDispatch, onSetEmpty and
        // onHireNewDoctor all exit through here.
        returnUI("11-10", true);
    }


    /// <summary>
    /// 刷新界媄
    /// </summary>
    protected void refreshUI()
    {
        // Fills the room title from the text_89 template and the sort label from the name of the
        // active sort code.
        SickroomVO svo = m_pxSickroom.GetSickroomById(m_sickroomId);
        m_ui.GetWidget("txtSickroom").SetValue(string.Format(Localization.Get("text_89"), svo.m_displayName));
        m_ui.GetWidget("txtSortType").SetValue(Localization.Get(GameDefines.SORT_FUNC_NAME[m_sortType[m_currentSortType]]));
        // The hire button flashes only while the mission proxy reports hire hint mode.
        m_ui.GetWidget("flashHireNew").SetEnable(m_pxMission.IsInHireHintMode());
    }


    /// <summary>
    /// Loader callback binding card number index to HIRED_DOCTORS[index]; refreshDoctors also calls
    /// it again on existing cards.
    /// </summary>
    protected void onSetDoctor(GameObject go, int index)
    {
        DoctorCardItem item = go.GetComponent<DoctorCardItem>();
        UIToggle t = go.GetComponent<UIToggle>();
        UIEventTrigger trigger = go.GetComponent<UIEventTrigger>();
        // Cleared before adding because cards are rebound in place; without it each refresh would
        // add another onSelectChanged call per click.
        trigger.onClick.Clear();
        trigger.onClick.Add(new EventDelegate(onSelectChanged));

        string doctorId = m_pxDoctor.HIRED_DOCTORS[index];
        DoctorVO vo = m_pxDoctor.GetDoctorById(doctorId);
        item.SetDoctor(vo);

        // Doctors with no experience entry for this room's sick show zero experience.
        if (vo.m_sickExp.ContainsKey(m_sickId))
        {
            item.SetSkillExp(true, vo.m_sickExp[m_sickId], m_pxSick.GetSickById(m_sickId),
                            vo.m_skilledSick.Count > 0);
        }
        else
        {
            item.SetSkillExp(true, 0, m_pxSick.GetSickById(m_sickId), vo.m_skilledSick.Count > 0);
        }

        item.SetTraining(false, null);
        // Only the selected doctor's card is toggled on.
        t.Set(m_selectedDoctorId == doctorId, true);
        item.SetCurDoctor(doctorId == m_curSickroomDoctor);
        // Stored so refreshDoctors can rebind this card to the same index without reloading.
        item.ITEM_INDEX = index;
    }


    protected void refreshDoctors()
    {
        int count = m_pxDoctor.HIRED_DOCTORS.Count;
        Loader loader = m_ui.GetWidget<Loader>("Container");
        // Same count means cards can be rebound in place; any change, e.g. 5 hired doctors
        // becoming 6, forces a full reload.
        if (count == loader.ITEM_LIST.Count)
        {
            var it = loader.ITEM_LIST.GetEnumerator();
            while (it.MoveNext())
            {
                var go = it.Current;
                DoctorCardItem item = go.GetComponent<DoctorCardItem>();
                onSetDoctor(go, item.ITEM_INDEX);
            }
        }
        else
        {
            loader.Load(count, new Loader.SET_ITEM(onSetDoctor), null, false, true);
        }
    }


    protected void onSelectChanged()
    {
        List<GameObject> items = m_ui.GetWidget<Loader>("Container").ITEM_LIST;
        // Handles the first toggled card found; the loop stops at the break.
        for (int i = 0; i < items.Count; i++)
        {
            UIToggle t = items[i].GetComponent<UIToggle>();
            if (t.value == true)
            {
                DoctorCardItem cardItem = items[i].GetComponent<DoctorCardItem>();
                // Clicking the card that is already selected opens that doctor's detail instead of
                // reselecting.
                if (m_selectedDoctorId == cardItem.m_doctorId)
                {
                    setCurrentDoctor(m_selectedDoctorId);
                }
                else
                {
                    AudioMgr.SharedInstance.PlayButtonClickSE();
                    m_selectedDoctorId = cardItem.m_doctorId;
                    refreshSubInfo();
                }

                // show guide
                if (!string.IsNullOrEmpty(m_selectedDoctorId))
                {
                    // Sent only when a doctor is actually selected.
                    SendNotification("13-07");
                }
                
                // The unselect button is offered instead of select when the clicked doctor already
                // works in this room.
                if (cardItem.m_doctorId == m_curSickroomDoctor)
                {
                    m_ui.GetWidget("btnSelect").SetEnable(false);
                    m_ui.GetWidget("btnUnselect").SetEnable(true);
                }
                else
                {
                    m_ui.GetWidget("btnSelect").SetEnable(true);
                    m_ui.GetWidget("btnSelect").SetButtonEnable(true);
                    m_ui.GetWidget("btnUnselect").SetEnable(false);
                }
                break;
            }
        }
    }


    /// <summary>
    /// 派遣新医生
    /// </summary>
    protected void onDispatch()
    {
        // A doctor working out in the east world cannot be dispatched; a message box is shown and
        // the screen stays open.
        if (m_pxEastWorldMissionProxy.isOutWorkInEast(m_selectedDoctorId))
        {
            // show msgbox to tip
            SendNotification("11-17",
                new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("ew_35"), null, null, false));
            return;
        }

        // An empty selection sends a null doctor, the same request onSetEmpty makes.
        SendNotification("09-05",
            string.IsNullOrEmpty(m_selectedDoctorId) ? null : m_pxDoctor.GetDoctorById(m_selectedDoctorId), m_sickroomId);
        onBack();
    }

    /// <summary>
    /// Formats a value with at most two decimals and trims one trailing zero. Examples: 3.0 gives
    /// "3", 2.5 gives "2.50" then "2.5", 2.25 stays "2.25", and 2.001 gives "2.00" then "2.0" since
    /// only one zero is removed.
    /// </summary>
    private string GetNumberString(float number)
    {
        int nNumberInt = Mathf.FloorToInt(number);
        float fNumberFloat = number - nNumberInt;
        if (fNumberFloat > 0.0f)
        {
            string strNumberFloat = number.ToString("0.00");
            if (strNumberFloat.EndsWith("0"))
            {
                strNumberFloat = strNumberFloat.Substring(0, strNumberFloat.Length - 1);
            }
            return strNumberFloat;
        }
        return nNumberInt.ToString();
    }

    /// <summary>
    /// Rounds only to test for zero or less, which shows zero time; the split into hours, minutes
    /// and seconds uses the unrounded value.
    /// </summary>
    private string GetTimeString(float second)
    {
        int nValue = Mathf.RoundToInt(second);
        if (nValue <= 0)
        {
            return GameUtils.GetTimeString(0f, 0, 0, 0);
        }

        int hour = 0;
        int minute = 0;
        int sec = 0;
        GameUtils.SecondToTimeFormat(second, out hour, out minute, out sec);
        // GameUtils.GetTimeString takes seconds first, then minutes, then hours.
        return GameUtils.GetTimeString(sec, minute, hour, 0);
    }

    /// <summary>
    /// 更新次要信息面板
    /// </summary>
    protected void refreshSubInfo()
    {
        BaseContainer mUi = m_ui;

        string greenColor = "31CC56";
        string redColor = "F86767";

        // A selected doctor who is no longer hired falls back to the room's current doctor.
        if (!m_pxDoctor.HasHiredDoctor(m_selectedDoctorId))
        {
            m_selectedDoctorId = m_curSickroomDoctor;
        }

        // Runs after the fallback above, so if the current doctor has also left, both ids end up
        // null.
        if (!string.IsNullOrEmpty(m_curSickroomDoctor) && !m_pxDoctor.HasHiredDoctor(m_curSickroomDoctor))
        {
            m_curSickroomDoctor = null;
            m_selectedDoctorId = null;
        }

        // 每位患者所收益的金币
        {
            // Compares the room without a doctor against the room with the selected doctor; the
            // template gets the base value, a colour, a sign and the difference.
            float fCoin = m_pxSickroom.GetPerPatientIncome(m_sickroomId);
            float fCoinWithDoctor = m_pxSickroom.GetPerPatientIncomeWithDoctor(m_sickroomId, m_selectedDoctorId);

            // Differences under 0.01 count as no change, e.g. 12 against 13.5 shows 12 with green
            // "+1.5", while 12 against 12.004 shows 12 alone.
            if (Mathf.Abs(fCoinWithDoctor - fCoin) >= 0.01f)
            {
                bool bGreaterCoin = (fCoinWithDoctor > fCoin);
                mUi.GetWidget("txtIncomeCoin").SetValue(string.Format(Localization.Get("text_221"), 
                    GetNumberString(fCoin), 
                    bGreaterCoin ? greenColor : redColor,
                    bGreaterCoin ? "+" : "-",
                    GetNumberString(Mathf.Abs(fCoinWithDoctor - fCoin))));
            }
            else
            {
                mUi.GetWidget("txtIncomeCoin").SetValue(string.Format(Localization.Get("text_221"), 
                    GetNumberString(fCoin), 
                    greenColor, 
                    string.Empty,
                    string.Empty));
            }
        }

        // 每位患者所收益的奖励
        {
            float fButter = m_pxSickroom.GetPerPatientButter(m_sickroomId);
            float fButterWithDoctor = m_pxSickroom.GetPerPatientButterWithDoctor(m_sickroomId, m_selectedDoctorId);

            if (Mathf.Abs(fButterWithDoctor - fButter) >= 0.01f)
            {
                bool bGreaterButter = (fButterWithDoctor > fButter);
                mUi.GetWidget("txtIncomeButter").SetValue(string.Format(Localization.Get("text_222"), 
                    GetNumberString(fButter), 
                    bGreaterButter ? greenColor : redColor,
                    bGreaterButter ? "+" : "-",
                    GetNumberString(Mathf.Abs(fButterWithDoctor - fButter))));
            }
            else
            {
                mUi.GetWidget("txtIncomeButter").SetValue(string.Format(Localization.Get("text_222"), 
                    GetNumberString(fButter), 
                    greenColor, 
                    string.Empty,
                    string.Empty));
            }
        }

        // 理论工作时间
        {
            // Higher working time is shown green with "+", like income.
            float fWorkingTime = m_pxSickroom.GetTheoryWorkingTime(m_sickroomId);
            float fWorkingTimeWithDoctor = m_pxSickroom.GetTheoryWorkingTimeWithDoctor(m_sickroomId, m_selectedDoctorId);

            if (Mathf.Abs(fWorkingTimeWithDoctor - fWorkingTime) >= 0.01f)
            {
                bool bGreaterWorkingTime = (fWorkingTimeWithDoctor > fWorkingTime);
                mUi.GetWidget("txtWorkingTime").SetValue(string.Format(Localization.Get("text_223"), 
                    GetTimeString(fWorkingTime), 
                    bGreaterWorkingTime ? greenColor : redColor,
                    bGreaterWorkingTime ? "+" : "-",
                    GetTimeString(Mathf.Abs(fWorkingTimeWithDoctor - fWorkingTime))));
            }
            else
            {
                mUi.GetWidget("txtWorkingTime").SetValue(string.Format(Localization.Get("text_223"), 
                    GetTimeString(fWorkingTime), 
                    greenColor, 
                    string.Empty,
                    string.Empty));
            }
        }

        // 诊断耗时_最少
        {
            // Unlike the sections above, the baseline is the room's current doctor, not the room
            // without one.
            float fTherapyTime = m_pxSickroom.GetPerPatientMinTherapyTimeWithDoctor(m_sickroomId, m_curSickroomDoctor);
            float fTherapyTimeWithDoctor = m_pxSickroom.GetPerPatientMinTherapyTimeWithDoctor(m_sickroomId, m_selectedDoctorId);

            if (Mathf.Abs(fTherapyTime - fTherapyTimeWithDoctor) >= 0.01f)
            {
                // Here a larger value is worse: longer therapy shows red, and the sign and
                // difference are wrapped in parentheses.
                bool bGreaterTherapyTime = (fTherapyTime < fTherapyTimeWithDoctor);
                mUi.GetWidget("txtMinTharapyTime").SetValue(string.Format(Localization.Get("text_223"), 
                    GetTimeString(fTherapyTime), 
                    bGreaterTherapyTime ? redColor : greenColor,
                    bGreaterTherapyTime ? "(+" : "(-",
                    GetTimeString(Mathf.Abs(fTherapyTimeWithDoctor - fTherapyTime)) + ")"));
            }
            else
            {
                mUi.GetWidget("txtMinTharapyTime").SetValue(string.Format(Localization.Get("text_223"), 
                    GetTimeString(fTherapyTime), 
                    greenColor, 
                    string.Empty,
                    string.Empty));
            }
        }

        // 诊断耗时_最多
        {
            float fMaxTherapyTime = m_pxSickroom.GetPerPatientMaxTherapyTime(m_sickroomId);
            // The maximum therapy time does not depend on the selection.
            mUi.GetWidget("txtMinTharapyTimeMax").SetValue(GameUtils.GetTimeString(fMaxTherapyTime, 0, 0, 0));
        }

        // 误诊概苄E
        {
            // Rates are fractions scaled by 100 for display, e.g. 0.125 is shown as "12.5".
            float fMisdiagnosisRate = m_pxSickroom.GetSickroomStatusById(m_sickroomId).m_misdiagnosisRate;
            float fMisdiagnosisRateWithDoctor = DispatchDoctorCmd.CalculateMisdiagnosisRate(m_selectedDoctorId, m_sickId);

            // With no doctor in the room there is no rate to compare, so the selected doctor's
            // rate is shown alone in red.
            if (!m_pxSickroom.HasDoctor(m_sickroomId))
            {
                mUi.GetWidget("txtMisdiagnosisRate").SetValue(string.Format(Localization.Get("text_224"), 
                    GetNumberString(fMisdiagnosisRateWithDoctor * 100.0f), 
                    redColor,
                    string.Empty,
                    string.Empty,
                    string.Empty));
            }
            else if (Mathf.Abs(fMisdiagnosisRate - fMisdiagnosisRateWithDoctor) >= 0.01f)
            {
                // A higher misdiagnosis rate is worse, so it shows red; the fifth template
                // argument adds "%" only when a difference is shown.
                bool bGreaterMisdiagnosisRate = (fMisdiagnosisRateWithDoctor > fMisdiagnosisRate);
                mUi.GetWidget("txtMisdiagnosisRate").SetValue(string.Format(Localization.Get("text_224"), 
                    GetNumberString(fMisdiagnosisRate * 100.0f), 
                    bGreaterMisdiagnosisRate ? redColor : greenColor,
                    bGreaterMisdiagnosisRate ? "+" : "-",
                    GetNumberString(Mathf.Abs((fMisdiagnosisRateWithDoctor - fMisdiagnosisRate) * 100.0f)),
                    "%"));
            }
            else
            {
                mUi.GetWidget("txtMisdiagnosisRate").SetValue(string.Format(Localization.Get("text_224"), 
                    GetNumberString(fMisdiagnosisRate * 100.0f), 
                    greenColor,
                    string.Empty,
                    string.Empty,
                    string.Empty));
            }
        }

        // 提示的次要信息面莄
        mUi.GetWidget("txtHintValueIncomeCoin").SetValue(mUi.GetWidget("txtIncomeCoin").GetText());
        // The hint panel mirrors the texts just written above, so it must run after them.
        mUi.GetWidget("txtHintValueIncomeButter").SetValue(mUi.GetWidget("txtIncomeButter").GetText());
        mUi.GetWidget("txtHintValueWorkingTime").SetValue(mUi.GetWidget("txtWorkingTime").GetText());
        mUi.GetWidget("txtHintValueTharapyTime").SetValue(mUi.GetWidget("txtMinTharapyTime").GetText());
        mUi.GetWidget("txtHintValueMisdiagnosisRate").SetValue(mUi.GetWidget("txtMisdiagnosisRate").GetText());
        mUi.GetWidget("txtHintValueTharapyTimeMax").SetValue(mUi.GetWidget("txtMinTharapyTimeMax").GetText());
    }


    /// <summary>
    /// 如果点击是已有的医生，表示直接跳转过去
    /// 所以记录这个Mediator的状态，然后跳转
    /// 等返回的时候重新还原这个状态
    /// </summary>
    protected void setCurrentDoctor(string doctorId)
    {
        // Hides this screen and passes its name with "11-56"; the "11-57" notification later
        // resumes it with a full refresh.
        AudioMgr.SharedInstance.PlayButtonClickSE();
        DoctorVO data = m_pxDoctor.GetDoctorById(doctorId);
        hideUI();
        SendNotification("11-56", data, "DispatchDoctorUI");
    }


    /// <summary>
    /// 按科室翻页
    /// 这里的翻页不是翻逻辑上的页，直接选中对应科室
    /// </summary>
    protected void onLeftSickroom()
    {
        // Steps back from the hospital's current sickroom, wrapping from the first to the last,
        // and skips rooms whose status is neither WORKING nor HARVEST. Example: with four rooms
        // and the current at index 0, index 3 is checked first.
        List<string> sickrooms = m_pxSickroom.UNLOCKED_SICKROOMS;
        int index = sickrooms.IndexOf(m_pxHospital.CURRENT_SICKROOM);
        SickroomStatusVO svo = null;
        do
        {
            --index;
            if (index < 0)
            {
                index = sickrooms.Count - 1;
            }
            m_sickroomId = sickrooms[index];
            svo = m_pxSickroom.GetSickroomStatusById(m_sickroomId);
        } while (svo.m_status != SickroomStatusVO.WORKING && svo.m_status != SickroomStatusVO.HARVEST);
        m_sickId = m_pxSickroom.GetSickroomById(m_sickroomId).m_sickName;
        // m_selectedDoctorId carries over from the previous room; refreshSubInfo resets it only if
        // that doctor is no longer hired.
        m_curSickroomDoctor = m_pxSickroom.GetSickroomStatusById(m_sickroomId).m_doctor;
        // 更新Hospital当前科室并滚动到科室位置
        SendNotification("02-04", null, m_sickroomId);
        // 更新状态面板
        SendNotification("06-15", null, m_sickroomId);
        // 更新界媄
        refreshSubInfo();
        // 更新医生列表
        SendNotification("09-13", null, null);
    }


    /// <summary>
    /// Same walk as onLeftSickroom going forward, wrapping from the last room back to index 0.
    /// </summary>
    protected void onRightSickroom()
    {
        List<string> sickrooms = m_pxSickroom.UNLOCKED_SICKROOMS;
        int index = sickrooms.IndexOf(m_pxHospital.CURRENT_SICKROOM);
        SickroomStatusVO svo = null;
        do
        {
            ++index;
            if (index >= sickrooms.Count)
            {
                index = 0;
            }
            
            m_sickroomId = sickrooms[index];
            svo = m_pxSickroom.GetSickroomStatusById(m_sickroomId);
        } while (svo.m_status != SickroomStatusVO.WORKING && svo.m_status != SickroomStatusVO.HARVEST);
        m_sickId = m_pxSickroom.GetSickroomById(m_sickroomId).m_sickName;
        // The notifications below run after the room fields change, so "06-15" sees the new
        // m_sickroomId and "09-13" sorts for the new sick.
        m_curSickroomDoctor = m_pxSickroom.GetSickroomStatusById(m_sickroomId).m_doctor;
        // 更新Hospital当前科室并滚动到科室位置
        SendNotification("02-04", null, m_sickroomId);
        // 更新状态面板
        SendNotification("06-15", null, m_sickroomId);
        // 更新界媄
        refreshSubInfo();
        // 更新医生列表
        SendNotification("09-13", null, null);
    }


    // 跳转到HireUI
    protected void onHireNewDoctor()
    {
        // Leaves this screen first, then asks for the recruit tab to open first before the hire
        // screen is opened.
        onBack();
        m_pxBridge.SHOW_RECRUIT_TAB_FIRST = true;
        // 如果现在是医院地图的话
        if (m_pxHospital.MAP_MODE == 2)
        {
            // The extra notification is sent only in this map mode, before the hire screen opens.
            SendNotification("02-05");
        }
        SendNotification("11-11");
    }

    protected void onSetEmpty()
    {
        // A null doctor clears the room's dispatch.
        SendNotification("09-05", null, m_sickroomId);
        onBack();
    }


    protected void onSortL()
    {
        // Wraps from position 0 to the last one, position 6 of the seven sort codes; the "09-13"
        // sent here is handled by this mediator to re-sort and relabel.
        --m_currentSortType;
        if (m_currentSortType < 0)
        {
            m_currentSortType = m_sortType.Length - 1;
        }
        SendNotification("09-13", null, null);
    }


    protected void onSortR()
    {
        // Wraps past the last position back to 0.
        ++m_currentSortType;
        if (m_currentSortType >= m_sortType.Length)
        {
            m_currentSortType = 0;
        }
        SendNotification("09-13", null, null);
    }


    protected void onChangeInfoPage()
    {
        // Cycles 0, 1, 2, then back to 0.
        ++m_curPage;
        if(m_curPage > 2)
        {
            m_curPage = 0;
        }

        GameObject page1 = m_ui.GetWidget<Transform>("infoPage1").gameObject;
        GameObject page2 = m_ui.GetWidget<Transform>("infoPage2").gameObject;
        GameObject page3 = m_ui.GetWidget<Transform>("infoPage3").gameObject;

        // 根据页数决定情况
        switch (m_curPage)
        {
            // Each case fades the previous page out and the new one in over 0.35 seconds, and
            // forces the remaining page to zero alpha at once.
            case 0:
                TweenAlpha.Begin(page3, 0.35f, 0.0f);
                TweenAlpha.Begin(page1, 0.35f, 1.0f);
                m_ui.GetWidget("infoPage2").SetAlpha(0.0f);
                break;
            case 1:
                TweenAlpha.Begin(page1, 0.35f, 0.0f);
                TweenAlpha.Begin(page2, 0.35f, 1.0f);
                m_ui.GetWidget("infoPage3").SetAlpha(0.0f);
                break;
            case 2:
                TweenAlpha.Begin(page2, 0.35f, 0.0f);
                TweenAlpha.Begin(page3, 0.35f, 1.0f);
                m_ui.GetWidget("infoPage1").SetAlpha(0.0f);
                break;
        }
    }

}
