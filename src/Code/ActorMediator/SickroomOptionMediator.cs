/*
 * Drives the option panel for one sickroom. A "11-07" notification stores the sickroom id from the
 * notification type, shows the panel, binds the buttons and switches, and fills every widget from
 * the sickroom proxy through refreshUI. Button handlers change the status object from the proxy or
 * send notifications tagged with m_sickroomId. "10-03" and "06-15" for the same id redraw the
 * panel while it is shown. The left and right buttons move m_sickroomId to another unlocked
 * sickroom and then send "06-15", which comes back through HandleNotification to redraw; "06-17"
 * and "01-08" close the panel through returnUI.
 */
using UnityEngine;

public class SickroomOptionMediator : BaseMediator
{
    /// <summary>
    /// Id of the sickroom on display: set from the notification type on "11-07", changed by the
    /// left and right buttons, and used as the key for every proxy lookup and outgoing
    /// notification.
    /// </summary>
    protected string m_sickroomId;

    public SickroomOptionMediator(GameObject viewComponent) : base("SickroomOptionUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override System.Collections.Generic.IList<string> ListNotificationInterests()
    {
        return new System.Collections.Generic.List<string>
        {
            "11-07", "10-03", "06-15", "06-17", "01-08"
        };
    }

    const string UP_GRADE_SICKROOM = "upgradesickroom";
    public override void HandleNotification(PureMVC.Interfaces.INotification notification)
    {
        switch (notification.Name)
        {
            case "11-07":
                SendNotification("25-02", UP_GRADE_SICKROOM);

                // The id must be stored before refreshUI below, which reads it for all of its
                // lookups.
                m_sickroomId = notification.Type;

                showUI(true);
                m_ui.GetWidget("btnLevelUp").SetButtonCallback(onUpgrade);
                m_ui.GetWidget("switchFlower").SetTriggerCallback(onFlowerSwitchChanged);
                m_ui.GetWidget("switchMusic").SetTriggerCallback(onMusicSwitchChanged);
                m_ui.GetWidget("switchAircondition").SetTriggerCallback(onAirconditionSwitchChanged);
                m_ui.GetWidget("btnClean").SetButtonCallback(onCleanSickroom);
                m_ui.GetWidget("btnRightRoom").SetButtonCallback(onRightSickroom);
                m_ui.GetWidget("btnLeftRoom").SetButtonCallback(onLeftSickroom);
                refreshUI();
                break;

            case "10-03":
            case "06-15":
                // Updates for another sickroom, or ones that arrive while the panel is closed, are
                // ignored.
                if (notification.Type == m_sickroomId && m_isShow)
                {
                    refreshUI();
                }
                break;
            case "06-17":
            case "01-08":
                returnUI("11-08");
                break;
        }
    }

    public override void OnRegister()
    {
        initUI();
        initProxy(new string[]{
                                "proxy_sickroom",
                                "proxy_doctor",
                                "proxy_save_data",
                                "proxy_hospital",
                                "proxy_sick",
								"proxy_patient"
                            });
    }

    /// <summary>
    /// Rebuilds every widget from the sickroom config (sv) and its status (ssv). It dereferences
    /// the sickroom, status, sick and patient lookups without checks, so each must return an object
    /// for m_sickroomId.
    /// </summary>
    protected void refreshUI()
    {
        SickroomVO sv = m_pxSickroom.GetSickroomById(m_sickroomId);
        SickroomStatusVO ssv = m_pxSickroom.GetSickroomStatusById(m_sickroomId);
        // The level shown is one-based: a stored m_level of 0 is passed as 1 to the "leo_343"
        // format.
        m_ui.GetWidget("txtName").SetValue(sv.m_displayName + string.Format(Localization.Get("leo_343"), ssv.m_level + 1));

        SickroomMediator sickroomMdt = Facade.RetrieveMediator("mediator_sickroom_" + m_sickroomId) as SickroomMediator;
    
        // Upgrading stays disabled once the level reaches GameDefines.MAX_SICKROOM_LEVEL.
        m_ui.GetWidget("btnLevelUp").SetButtonEnable(ssv.m_level < GameDefines.MAX_SICKROOM_LEVEL);
        Price cost = m_pxSickroom.GetLevelUpCost(m_sickroomId);
        // A cost of zero or less hides the price and both icons and shows the max-level text
        // instead. Otherwise the coin icon shows for coin costs and the can icon for any other
        // unit, and the value is rounded, so 149.6 shows as 150.
        if (cost._value > 0)
        {
            if (cost._unit == GameEnum.Unit.Coin)
            {
                m_ui.GetWidget("iconLvUpCoin").SetEnable(true);
                m_ui.GetWidget("iconLvUpCan").SetEnable(false);
            }
            else
            {
                m_ui.GetWidget("iconLvUpCoin").SetEnable(false);
                m_ui.GetWidget("iconLvUpCan").SetEnable(true);
            }
            m_ui.GetWidget("txtLevelCost").SetEnable(true);
            m_ui.GetWidget("txtLevelCost").SetValue(Mathf.RoundToInt(cost._value).ToString());
            m_ui.GetWidget("txtLevelMax").SetEnable(false);
        }
        else
        {
            m_ui.GetWidget("iconLvUpCoin").SetEnable(false);
            m_ui.GetWidget("iconLvUpCan").SetEnable(false);
            m_ui.GetWidget("txtLevelCost").SetEnable(false);
            m_ui.GetWidget("txtLevelMax").SetEnable(true);
        }

        // Both values are cast to float so the ratio isn't truncated by integer division:
        // satisfaction 30 of max 120 fills the bar to 0.25 over 0.15 seconds, while the number
        // label animates to the raw 30.
        TweenProgress.Begin(m_ui.GetWidget<Transform>("barSatisfaction").gameObject, 0.15f, (float)ssv.m_satisfaction / (float)sv.m_maxSatisfaction);
        TweenNumberLabel.Begin(m_ui.GetWidget<Transform>("txtSatisfaction").gameObject, 0.15f, ssv.m_satisfaction);
        m_ui.GetWidget("txtInfo").SetValue(string.Format(Localization.Get("text_322"), m_pxSickroom.GetPerPatientMinTherapyTime(sv.m_id)));
        // A positive per-patient maintenance cost gets a colour tag so it renders tinted; zero or
        // less is formatted without one.
        if (ssv.m_perPatientMaintenanceCost > 0) {
            m_ui.GetWidget("txtMaintenanceCost").SetValue(string.Format(Localization.Get("leo_047"), "[F86767]" + ssv.m_perPatientMaintenanceCost.ToString(), GameDefines.COIN_NAME));    
        } else {
            m_ui.GetWidget("txtMaintenanceCost").SetValue(string.Format(Localization.Get("leo_047"), ssv.m_perPatientMaintenanceCost, GameDefines.COIN_NAME));
        }

        // Shows the base maximum therapy time and, only when the status-based reduction is
        // positive, appends it in a second colour as "(-time)".
        string maxSpeedText = "[BDBEBE]" + GameUtils.GetTimeString((int)m_pxSickroom.GetPerPatientOriginalMaxTherapyTime(sv));
        float deltaTime = m_pxSickroom.GetPerPatientGrowMaxTherapyTime(sv, ssv);
        if (deltaTime > 0)
        {
            maxSpeedText += string.Format("[3DCF2F](-{0})", GameUtils.GetTimeString(deltaTime));
        }

        m_ui.GetWidget("txtMaxSpeed").SetValue(maxSpeedText);

        // Each option unlocks at a level: clean at 1, flower at 2, music at 3 and air condition at
        // 4. Each matching hint shows only below that level, so at level 2 clean and flower are
        // enabled and hints 3 and 4 are visible.
        m_ui.GetWidget("btnClean").SetEnable(ssv.m_level >= 1);
        m_ui.GetWidget("switchFlower").SetEnable(ssv.m_level >= 2);
        m_ui.GetWidget("switchMusic").SetEnable(ssv.m_level >= 3);
        m_ui.GetWidget("switchAircondition").SetEnable(ssv.m_level >= 4);
        m_ui.GetWidget("txtUnlockSwitch1").SetEnable(ssv.m_level < 1);
        m_ui.GetWidget("txtUnlockSwitch2").SetEnable(ssv.m_level < 2);
        m_ui.GetWidget("txtUnlockSwitch3").SetEnable(ssv.m_level < 3);
        m_ui.GetWidget("txtUnlockSwitch4").SetEnable(ssv.m_level < 4);
        // Toggle states come from the stored status, so they match the room after a left or right
        // switch.
        m_ui.GetWidget("switchFlower").SetValue(ssv.m_greenPlantsOn);
        m_ui.GetWidget("switchMusic").SetValue(ssv.m_musicOn);
        m_ui.GetWidget("switchAircondition").SetValue(ssv.m_airconditionOn);

        SickVO sickVO = m_pxSick.GetSickById(sv.m_sickName);
        PatientVO patientVO = m_pxPatient.GetPatientById(sickVO.m_patientID);
        // The VIP chance is computed left to right as 100 × base probability × satisfaction / max;
        // with probability 0.2, satisfaction 60 and max 120 the value passed is 10.
        m_ui.GetWidget("txtVIPPrpperty").SetValue(string.Format(Localization.Get("leo_134"), 100 * patientVO.m_vipProbability * ssv.m_satisfaction / sv.m_maxSatisfaction));
    }

    /// <summary>
    /// Adds one satisfaction point to the status object from the proxy, only while it is below the
    /// maximum; clicks at the maximum do nothing.
    /// </summary>
    protected void onCleanSickroom()
    {
        SickroomStatusVO ssv = m_pxSickroom.GetSickroomStatusById(m_sickroomId);
        SickroomVO sickroomVO = m_pxSickroom.GetSickroomById(m_sickroomId);
        if (ssv.m_satisfaction < sickroomVO.m_maxSatisfaction)
        {
            ssv.m_satisfaction++;

            // A pooled "+1" effect is parented to the clean button and reset to its local origin,
            // rotation and scale so it appears over the button.
            GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/AddSatisfaction", "GameUI");
            go.transform.parent = m_ui.GetWidget<Transform>("btnClean");
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.GetComponentInChildren<UILabel>().text = Localization.Get("text_358") + " +1";

            // "10-12" and a mission trigger counting one CLEAN_SICKROOM are sent before the
            // redraw.
            SendNotification("10-12");

            SendNotification("22-01", new MissionTriggerVO((int)GameEnum.MissonTrigger.CLEAN_SICKROOM, 1));

            refreshUI();
        }
    }

    /// <summary>
    /// Records satisfaction, lets onSatisfactionSwitchChanged store the toggles and send "06-16",
    /// then reads the same status object again. This relies on any satisfaction change being
    /// applied while that call runs. A positive difference shows a gain label and a coin label of
    /// five per point, so +3 shows -15.
    /// </summary>
    protected void onFlowerSwitchChanged()
    {
        SickroomStatusVO ssv = m_pxSickroom.GetSickroomStatusById(m_sickroomId);
        int origSatisfaction = ssv.m_satisfaction;

        onSatisfactionSwitchChanged();

        int deltaSatisfaction = ssv.m_satisfaction - origSatisfaction;

        if (deltaSatisfaction > 0)
        {
            GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/AddSatisfaction", "GameUI");
            go.transform.parent = m_ui.GetWidget<Transform>("switchFlower");
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.GetComponentInChildren<UILabel>().text = Localization.Get("满意度") + " +" + deltaSatisfaction;

            go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/ReduceCoin", "GameUI");
            go.transform.parent = m_ui.GetWidget<Transform>("switchFlower");
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.GetComponentInChildren<UILabel>().text = "-" + ((int)Mathf.Floor(5 * deltaSatisfaction)) + GameDefines.COIN_NAME;
        }
    }

    /// <summary>
    /// Same flow as the flower switch, with the effects parented to the music switch.
    /// </summary>
    protected void onMusicSwitchChanged()
    {
        SickroomStatusVO ssv = m_pxSickroom.GetSickroomStatusById(m_sickroomId);
        int origSatisfaction = ssv.m_satisfaction;

        onSatisfactionSwitchChanged();

        int deltaSatisfaction = ssv.m_satisfaction - origSatisfaction;

        if (deltaSatisfaction > 0)
        {
            GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/AddSatisfaction", "GameUI");
            go.transform.parent = m_ui.GetWidget<Transform>("switchMusic");
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.GetComponentInChildren<UILabel>().text = Localization.Get("满意度") + " +" + deltaSatisfaction;

            go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/ReduceCoin", "GameUI");
            go.transform.parent = m_ui.GetWidget<Transform>("switchMusic");
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.GetComponentInChildren<UILabel>().text = "-" + ((int)Mathf.Floor(5 * deltaSatisfaction)) + GameDefines.COIN_NAME;
        }
    }

    /// <summary>
    /// Same flow as the flower switch, with the effects parented to the air-condition switch.
    /// </summary>
    protected void onAirconditionSwitchChanged()
    {
        SickroomStatusVO ssv = m_pxSickroom.GetSickroomStatusById(m_sickroomId);
        int origSatisfaction = ssv.m_satisfaction;

        onSatisfactionSwitchChanged();

        int deltaSatisfaction = ssv.m_satisfaction - origSatisfaction;

        if (deltaSatisfaction > 0)
        {
            GameObject go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/AddSatisfaction", "GameUI");
            go.transform.parent = m_ui.GetWidget<Transform>("switchAircondition");
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.GetComponentInChildren<UILabel>().text = Localization.Get("text_358") + " +" + deltaSatisfaction;

            go = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/ReduceCoin", "GameUI");
            go.transform.parent = m_ui.GetWidget<Transform>("switchAircondition");
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.GetComponentInChildren<UILabel>().text = "-" + ((int)Mathf.Floor(5 * deltaSatisfaction)) + GameDefines.COIN_NAME;
        }
    }

    /// <summary>
    /// Copies all three toggle states into the status whichever switch fired, then sends "06-16"
    /// with the sickroom id as the type.
    /// </summary>
    protected void onSatisfactionSwitchChanged()
    {
        SickroomStatusVO ssv = m_pxSickroom.GetSickroomStatusById(m_sickroomId);
        ssv.m_greenPlantsOn = m_ui.GetWidget("switchFlower").GetToggleValue();
        ssv.m_musicOn = m_ui.GetWidget("switchMusic").GetToggleValue();
        ssv.m_airconditionOn = m_ui.GetWidget("switchAircondition").GetToggleValue();

        SendNotification("06-16", null, m_sickroomId);
    }

    /// <summary>
    /// Only sends "06-08" with the sickroom id; nothing on the panel changes here.
    /// </summary>
    protected void onUpgrade()
    {
        SendNotification("06-08", null, m_sickroomId);
    }

    /// <summary>
    /// Steps backwards through the unlocked list, wrapping from the first entry to the last, until
    /// it reaches a room whose status is UsingRx or UsingTreatment. It starts from the hospital's
    /// CURRENT_SICKROOM, not m_sickroomId. With [A,B,C] and current A, it tries C, then B. A
    /// missing current id gives -1, and the first step wraps it to the last entry.
    /// </summary>
    protected void onLeftSickroom()
    {
        System.Collections.Generic.List<string> unlockedSickrooms = m_pxSickroom.UNLOCKED_SICKROOMS;

        int idx = unlockedSickrooms.IndexOf(m_pxHospital.CURRENT_SICKROOM);
        SickroomStatusVO ssv;
        do
        {
            idx--;
            if (idx < 0)
            {
                idx = unlockedSickrooms.Count - 1;
            }

            m_sickroomId = unlockedSickrooms[idx];
            ssv = m_pxSickroom.GetSickroomStatusById(m_sickroomId);
        } while (ssv.m_status != (int) GameEnum.SickroomStatus.UsingRx && ssv.m_status != (int) GameEnum.SickroomStatus.UsingTreatment);

        // Sends "02-04" with the new id, then "06-15". This mediator also receives "06-15", and it
        // redraws because the id now matches.
        SendNotification("02-04", null, m_sickroomId);

        SendNotification("06-15", null, m_sickroomId);
    }

    /// <summary>
    /// Mirror of onLeftSickroom: it steps forwards and wraps from the last entry to index 0. A
    /// missing current id (-1) starts at index 0.
    /// </summary>
    protected void onRightSickroom()
    {
        System.Collections.Generic.List<string> unlockedSickrooms = m_pxSickroom.UNLOCKED_SICKROOMS;

        int idx = unlockedSickrooms.IndexOf(m_pxHospital.CURRENT_SICKROOM);
        SickroomStatusVO ssv;
        do
        {
            idx++;
            if (idx >= unlockedSickrooms.Count)
            {
                idx = 0;
            }

            m_sickroomId = unlockedSickrooms[idx];
            ssv = m_pxSickroom.GetSickroomStatusById(m_sickroomId);
        } while (ssv.m_status != (int) GameEnum.SickroomStatus.UsingRx && ssv.m_status != (int) GameEnum.SickroomStatus.UsingTreatment);

        SendNotification("02-04", null, m_sickroomId);

        SendNotification("06-15", null, m_sickroomId);
    }
}
