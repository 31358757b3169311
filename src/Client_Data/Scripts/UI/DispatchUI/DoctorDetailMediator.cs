/*
 * Shows one hired doctor's details and turns its buttons into notifications for other UIs. A
 * "11-56" notification carries the DoctorVO in its Body and the opening UI's name in its Type.
 * Both are stored in m_doctorVO and m_lastUI, which every later handler and button callback reads,
 * so that notification must come before any other can act. Training, instant training, study book
 * and clothes each hide this UI and send a notification. Later refresh or clothing-result
 * notifications resume the UI and redraw it from m_doctorVO.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
using System;
using Hospital;


/**
 * UI枝E 医生详情
 * 可以从以下路径进入此UI
 * 1.医生列表
 * 2.科室页面
 * 3.首科页面
 */ 
public class DoctorDetailMediator : BaseMediator
{
    /// <summary>
    /// Set from the Type of the "11-56" notification. It decides the return button's callback and
    /// label, and whether the left/right browsing buttons show.
    /// </summary>
    protected string m_lastUI; // 上一级UI   
    /// <summary>
    /// Replaced when browsing left or right; the lock and unlock triggers toggle m_isLock directly
    /// on this object.
    /// </summary>
    protected DoctorVO m_doctorVO;

    //构造枝E
    public DoctorDetailMediator(GameObject viewComponent) : base("DoctorDetailUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

   

    //列出所关注的消枝E枝E
    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
          "11-56",     //医生详情
          "01-05", 
          "11-22",     //刷新医生详情
          "09-17",     //更新界面     
          "01-08",     //退出医生详情
          "11-115",    //切换服装成功
          "11-117"     //切换服装失败
        };
    }

    //消错E枝E    
    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            case "11-56": //医生详情
                showUI(true, true);

                m_ui.GetWidget("btnLeftOne").SetButtonCallback(onLeftDoctor);
                m_ui.GetWidget("btnRightOne").SetButtonCallback(onRightDoctor);

                // Both fields must be set before registerEvent and refreshUI below, since both
                // methods read them.
                m_doctorVO = notification.Body as DoctorVO;
                m_lastUI = notification.Type;

                refreshTrainingButton();
                registerEvent();
                refreshUI();
                break;
            // Acts only while hidden, which is the case after a button here called hideUI to open
            // another UI. The doctor's data may have changed there, so resuming also redraws
            // everything.
            case "11-22": // 刷新医生详情
            case "09-17":
                if(m_isHide)
                {
                    resumeUI();
                    refreshTrainingButton();
                    refreshUI();
                }
                break;
            // Time ticks only update the training cooldown, and only while the UI is visible and
            // not hidden.
            case "01-05":   // 时间轴
                if (m_isShow && !m_isHide)
                {
                    refreshTrainingButton();
                }
                break;

            case "01-08": // 退出医生详情
                if (m_isShow && !m_isHide)
                {
                    onReturn();
                }
                break;

            // The change-clothes button hid this UI, so a success or a failure both resume it and
            // redraw the avatar.
            case "11-117":
            case "11-115":
                if (m_isShow)
                {
                    resumeUI();
                    refreshUI();
                }
                break;

            default:
                break;
        }
    }

    //注册完毕
    public override void OnRegister()
    {
        initUI(false, true);
        // 初始化Proxy
        initProxy(new string[] { "proxy_profile", "proxy_sickroom", "proxy_hospital", 
                                    "proxy_doctor", "proxy_ad", "proxy_eastworld_mission"});
    }


    /// <summary>
    /// Used by the return button, by "01-08", by onShowDispatchUI and after a confirmed firing.
    /// </summary>
    protected void onReturn()
    {
        returnUI("11-57", true);
    }


    /// <summary>
    /// 绑定界面上的事件
    /// </summary>
    protected void registerEvent()
    {
        // All callbacks are rebound on each "11-56" because the return target depends on the newly
        // stored m_lastUI.
        m_ui.GetWidget("btnFire").SetButtonCallback(new EventDelegate.Callback(onFire));

        m_ui.GetWidget("btnTraining").SetButtonCallback(new EventDelegate.Callback(onTraining));

        m_ui.GetWidget("btnInRest").SetButtonCallback(new EventDelegate.Callback(onInstantTraining));

        m_ui.GetWidget("btnAdd").SetButtonCallback(new EventDelegate.Callback(onShowStudyBookUI));

        // 根据之前的页面类型设置当前UI的返回按钮
        // 派遣医生和求职页面使用返回
        if (m_lastUI == "JobFairUI" || m_lastUI == "DispatchDoctorUI" || m_lastUI == "EastMissionStateUI")
        {
            // From these three sources the return goes straight back. Any other source goes
            // through onShowDispatchUI, which also opens the dispatch UI.
            m_ui.GetWidget("btnReturn").SetButtonCallback(onReturn);
        }
        else  // 其他情况使用派遣的界面
        {
            m_ui.GetWidget("btnReturn").SetButtonCallback(new EventDelegate.Callback(onShowDispatchUI));
        }

        // lock or unlock
        m_ui.GetWidget("lockDoctor").SetTriggerCallback(delegate()
        { 
            // The lock and unlock triggers flip the same flag, and only one of them shows at a
            // time. Example: unlocked (false), tap lockDoctor, the flag becomes true, lockDoctor
            // hides and unlockDoctor shows. A locked doctor is refused in onFire.
            AudioMgr.SharedInstance.PlayButtonClickSE();

            m_doctorVO.m_isLock = !m_doctorVO.m_isLock;
            m_ui.GetWidget("lockDoctor").SetEnable(!m_doctorVO.m_isLock);
            m_ui.GetWidget("unlockDoctor").SetEnable(m_doctorVO.m_isLock);
        });
        m_ui.GetWidget("unlockDoctor").SetTriggerCallback(delegate()
        {
            AudioMgr.SharedInstance.PlayButtonClickSE();

            m_doctorVO.m_isLock = !m_doctorVO.m_isLock;
            m_ui.GetWidget("lockDoctor").SetEnable(!m_doctorVO.m_isLock);
            m_ui.GetWidget("unlockDoctor").SetEnable(m_doctorVO.m_isLock);

        });

    }


    /// <summary>
    /// 刷新界媄
    /// </summary>
    protected void refreshUI()
    {
        // The previous/next buttons appear only when the UI was opened from JobFairUI.
        bool showSelectorButton = (m_lastUI == "JobFairUI");
        m_ui.GetWidget("btnLeftOne").SetEnable(showSelectorButton);
        m_ui.GetWidget("btnRightOne").SetEnable(showSelectorButton);
        
        // show infos
        UICommonMethod.SetDoctorInfos(m_ui, m_doctorVO);

        // show skills
        SkilledField skilledField = m_ui.GetWidget<SkilledField>("SkilledField");
        if (skilledField != null) skilledField.SetDoctorSkill(m_doctorVO);

        // show property
        PropertyField propertyField = m_ui.GetWidget<PropertyField>("PropertyField");
        if (propertyField != null) propertyField.SetDoctorProperty(m_doctorVO);

        // show avatar
        var doctor = m_ui.GetWidget<Doctor>("Doctor");
        if (doctor != null) doctor.SetAvatar(m_doctorVO);
        // && binds tighter than ||, so this reads: the avatar doctor, or a doctor with an empty
        // m_device while at least one clothing ticket is held. Example: a non-avatar doctor with
        // an empty m_device is enabled with 2 tickets and disabled with 0.
        if (m_doctorVO.m_id == m_pxProfile.PROFILE_VO.m_avatarDoctor || string.IsNullOrEmpty(m_doctorVO.m_device) && 
            m_pxProfile.PROFILE_VO.m_clothingDoctorTicket>0)
        {
            m_ui.GetWidget("btnChangeClothes").SetButtonEnable(true);
            // Opens the clothing UI with the doctor id; its result comes back as "11-115" or
            // "11-117", which resumes this UI.
            m_ui.GetWidget("btnChangeClothes").SetButtonCallback(delegate()
            {
                SendNotification("11-114", m_doctorVO.m_id); //显示切换服装UI
                hideUI();
            });
        }
        else
        {
            m_ui.GetWidget("btnChangeClothes").SetButtonEnable(false);
            // Clears the click handler, so a callback bound while an earlier doctor was shown
            // can't act for this one.
            m_ui.GetWidget<UIButton>("btnChangeClothes").onClick.Clear();
        }

        // The avatar doctor shows ticketClothes in place of the ticket dot and sprite.
        if (m_doctorVO.m_id == m_pxProfile.PROFILE_VO.m_avatarDoctor)
        {
            m_ui.GetWidget("ticketDot").SetEnable(false);
            m_ui.GetWidget("ticketSpr").SetEnable(false);
            m_ui.GetWidget("ticketClothes").SetEnable(true);
        }
        else
        {
            m_ui.GetWidget("ticketDot").SetEnable(true);
            m_ui.GetWidget("ticketSpr").SetEnable(true);
            m_ui.GetWidget("ticketClothes").SetEnable(false);
        }

        m_ui.GetWidget("ticketNum").SetValue(m_pxProfile.PROFILE_VO.m_clothingDoctorTicket.ToString());

        #region 返回按钮文本
        // For any other source, txtReturn is left with whatever text it already had.
        if (m_lastUI == "JobFairUI")
        {
            m_ui.GetWidget("txtReturn").SetValue(Localization.Get("leo_322"));
        }
        else if (m_lastUI == "DispatchDoctorUI")
        {
            m_ui.GetWidget("txtReturn").SetValue(Localization.Get("leo_106"));
        }
        else if (m_lastUI == "EastMissionStateUI")
        {
            m_ui.GetWidget("txtReturn").SetValue(Localization.Get("text_235"));
        }
        #endregion
    }


    /// <summary>
    /// 培训按钮
    /// </summary>
    protected void onTraining()
    {
        // The UI stays hidden until a "11-22" or "09-17" notification resumes it.
        hideUI();
        SendNotification("11-21", null, m_doctorVO.m_id);
    }


    /// <summary>
    /// 即时培训
    /// </summary>
    protected void onInstantTraining()
    {
        hideUI();
        SendNotification("09-16", null, m_doctorVO.m_id);
    }


    /// <summary>
    /// 解雇医生
    /// </summary>
    protected void onFire()
    {
        // The checks run in order: a locked doctor is refused, then a doctor out on an East
        // mission. Only then is confirmation asked.
        hideUI();
        if (m_doctorVO.m_isLock)
        {
            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_188"),
                Localization.Get("leo_357"), () => { resumeUI();}, null, false));
        }
        else if (m_pxEastWorldMissionProxy.isOutWorkInEast(m_doctorVO.m_id))
        {
            // 派出的医生无法解雇
            SendNotification("11-17",
                new MsgBoxInfo(Localization.Get("text_188"), Localization.Get("ew_leo_2"), () => { resumeUI(); }, null, false));
        }
        else
        {
            // Confirming sends "09-03" with the id, then resumes and leaves through onReturn.
            // Cancelling only resumes.
            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_188"),
                Localization.Get("text_215"),
                () =>
                {
                    // 解雇医生
                    SendNotification("09-03", null, m_doctorVO.m_id);
                    resumeUI();
                    onReturn();
                },
                () =>
                {
                    resumeUI();
                }, false).SetButtonsText(Localization.Get("text_32"), Localization.Get("text_62"))
                );
        }
    }


    /// <summary>
    /// 更新训练按钮状缁E
    /// </summary>
    protected void refreshTrainingButton()
    {
        //主角色  显示不可解职
        if (m_pxProfile.PROFILE_VO.m_avatarDoctor == m_doctorVO.m_id)
        {
            // The profile's avatar doctor can't be fired.
            m_ui.GetWidget("btnFire").SetButtonEnable(false);
        }
        else
        {
            m_ui.GetWidget("btnFire").SetButtonEnable(true);
        }
        // The time since the last training is measured on the profile clock in seconds. Example:
        // cooldown 3600 and passed 900 give restTime 2700, shown as 0 h 45 min, with the slider at
        // 0.25.
        double passed = (m_pxProfile.PROFILE_VO.m_time - m_doctorVO.m_lastTrainingTime);
        float cooldown = m_pxDoctor.GetTrainingCooldown(m_doctorVO.m_id);
        if (passed >= cooldown)
        {
            // When ready, only the normal training button shows. The cooldown text and slider are
            // not updated in this branch.
            m_ui.GetWidget("btnTraining").SetEnable(true);
            m_ui.GetWidget("btnInRest").SetEnable(false);
        }
        else
        {
            double restTime = cooldown - passed;
            int hour, minute;
            GameUtils.SecondToTimeFormat((float)restTime, out hour, out minute);
            string time = GameUtils.GetTimeString(0f, minute, hour, 0);
            m_ui.GetWidget("btnTraining").SetEnable(false);
            m_ui.GetWidget("btnInRest").SetEnable(true);
            // The free speed-up mark shows only when a TrainingBoost video ad can be watched.
            m_ui.GetWidget("txtFreeSpeedUpFlag").SetEnable(m_pxAd.CanWatchVideoAd((int)ADType.TrainingBoost, true, "ResetTraining"));
            m_ui.GetWidget("txtTrainCooldownTime").SetValue(string.Format(Localization.Get("text_95"), time));
            m_ui.GetWidget<UISlider>("barTrainCoolfown").value = (float)passed / cooldown;
        }
    }

    /// <summary>
    /// 跳转到派遣医生界媄
    /// </summary>
    protected void onShowDispatchUI()
    {
        // Returns first, then opens the dispatch UI for the hospital's current sickroom.
        onReturn();
        SendNotification("11-09", null, m_pxHospital.CURRENT_SICKROOM);
    }


    /// <summary>
    /// get previous doctor
    /// </summary>
    protected void onLeftDoctor()
    {
        // The index of the current doctor's id in the hired list is found first. If the id is
        // absent, index stays 0 and so moves to the last entry.
        List<string> doctors = m_pxDoctor.HIRED_DOCTORS;
        int index = 0;
        for (int i = 0; i < doctors.Count; i++)
        {
            if (doctors[i] == m_doctorVO.m_id)
            {
                index = i;
                break;
            }
        }
        --index;
        // Wraps to the end. Example: with 3 doctors and the current one at 0, the index becomes 2.
        if (index < 0)
        {
            index = doctors.Count - 1;
        }
        DoctorVO vo = m_pxDoctor.GetDoctorById(doctors[index]);
        // If the proxy has no VO for that id, the current doctor stays shown.
        if (vo == null) return;
        m_doctorVO = vo;
        refreshTrainingButton();
        refreshUI();
    }


    /// <summary>
    /// get next doctor
    /// </summary>
    protected void onRightDoctor()
    {
        List<string> doctors = m_pxDoctor.HIRED_DOCTORS;
        int index = 0;
        for (int i = 0; i < doctors.Count; i++)
        {
            if (doctors[i] == m_doctorVO.m_id)
            {
                index = i;
                break;
            }
        }
        ++index;
        // Wraps to the start. Example: with 3 doctors and the current one at 2, the index becomes
        // 3 and then 0.
        if (index > doctors.Count - 1)
        {
            index = 0;
        }
        DoctorVO vo = m_pxDoctor.GetDoctorById(doctors[index]);
        if (vo == null) return;
        m_doctorVO = vo;
        refreshTrainingButton();
        refreshUI();
    }

   //现实医生书界媄
    protected void onShowStudyBookUI()
    {
        hideUI();
        // The study book UI receives the whole VO rather than just its id.
        SendNotification ("11-116",m_doctorVO);
    }

}
