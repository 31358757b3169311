/*
 * Drives a multi-tab PureMVC panel that follows an east-world mission from its running countdown,
 * through an optional special-patient guessing game, a result picture and a summary screen, to a
 * sequence of gift reveals. HandleNotification maps each incoming notification to a tab through
 * showWindowType. That method stores the active UIType in mType and, when the panel is already
 * visible, first sends a close notification for the previous tab. Screens share state through
 * fields such as curMission, curPatient, curGameData, curResultPic, curDropList and curRewardList,
 * which button callbacks set up on one screen read and clear later, so the order of notifications
 * matters. Rewards go out as "07-02", drop groups queue gift screens through "32-15", and
 * MissionComplete reports the outcome to the mission proxy and destroys the objects the screens
 * created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;

/// <summary>
/// Registered under the mediator name "EastMissionStateUI". The same string is passed as the
/// notification type when a doctor view is opened from here, so that view can find its way back.
/// </summary>
public class EastMissionStateMediator : BaseMediator
{

    /// <summary>
    /// Tab names handed to m_ui.ShowTab and m_ui.GetPanel. Each UIType except Hide maps to exactly
    /// one of them in showWindowType.
    /// </summary>
    protected const string TAB_MISSIONSTATE = "missionState";
    protected const string TAB_PATIENT = "missionPatient";
    protected const string TAB_COMPLETE = "missionComplete";
    protected const string TAB_GIFT = "missionGift";
    protected const string TAB_RESULT = "missionResult";

    /// <summary>
    /// Hide is 0, so an unassigned mType field starts as Hide. MissionState is 1 and the later
    /// members follow as 2 to 5.
    /// </summary>
    protected enum UIType
    {
        Hide = 0,
        MissionState = 1,
        SpecialPatient,
        MissionComplete,
        Gift,
        Result,
    }

    /// <summary>
    /// Records the visible tab. The timer, pause and resize notifications act only when it matches
    /// their tab, and it decides which close notification showWindowType and MissionComplete send.
    /// </summary>
    protected UIType mType;
    protected EastWorldMissionStatusVO curMission;
    /// <summary>
    /// Seconds left on the running mission. refreshMissionState sets it from the profile clock, and
    /// updateMissionTime decrements it and clamps it at 0.
    /// </summary>
    protected float fCurLeftTime;
    /// <summary>
    /// Success rate in percent, written by the proxy's GetDoctorValue. It scales the displayed cure
    /// count and turns on "Burst" at 100 or more.
    /// </summary>
    protected int iCurSuccessRate;

    //Special Patient
    private Patient curPatient;
    /// <summary>
    /// Cure item of the real patient. On success its m_dropGroup becomes the gift drop group.
    /// </summary>
    private CureItemVO curCureItem;
    /// <summary>
    /// 0 means no cure button is chosen. 1 to 3 is the chosen button, and the right answer is
    /// curPatientIndex + 1.
    /// </summary>
    private int curSelectItem;
    /// <summary>
    /// Three indices into the proxy's CureItemList, one for each cure button. It is null while no
    /// patient game is running.
    /// </summary>
    private int[] curGameData;

    //MissionResult
    protected EastMissionResultVO curResult;
    /// <summary>
    /// Picture instantiated from a result's m_mainTexture. Button callbacks and MissionComplete
    /// destroy it.
    /// </summary>
    protected GameObject curResultPic;
    protected bool bPicWallShow;
    /// <summary>
    /// Set only after a successful patient game. The gift OK callback sends it as "17-01", with the
    /// reward type as its value, and then clears it.
    /// </summary>
    private EventsInfo curEventsInfo;

    //Gift
    private const string msResultADD = "+ {0}";
    /// <summary>
    /// When non-null, confirmed gift rewards are appended here and sent together in one "07-02" at
    /// the end. When null, each gift reward is sent on its own.
    /// </summary>
    private List<RewardVO> curRewardList;
    /// <summary>
    /// Which of the three cure buttons holds the real patient. -1 means not rolled yet, and
    /// refreshPatient does nothing in that case.
    /// </summary>
    private int curPatientIndex = -1;
    /// <summary>
    /// Stack of pending drop-group ids. Gifts are always taken from the end and popped in
    /// refreshGift.
    /// </summary>
    private List<string> curDropList = new List<string>();
    /// <summary>
    /// Drop group of the gift on screen, kept so resetGiftReward can roll the same group again.
    /// </summary>
    private string curGpID;
    private RewardVO curReward;
    /// <summary>
    /// Becomes true once GiftShowed has opened the gift. The gift OK button ignores presses until
    /// then and resets it on use.
    /// </summary>
    private bool bGiftShowed;
    /// <summary>
    /// Limits each gift to one video-ad reroll. refreshGift clears it and resetGiftReward sets it.
    /// </summary>
    private bool bReseted;

    //Result
    private static Dictionary<string, int> resultTable;
    private static System.Action resultCallback;


    /// <summary>
    /// The base mediator receives the name and view, and the view is also stored in m_viewObject.
    /// </summary>
    public EastMissionStateMediator(GameObject viewComponent) : base("EastMissionStateUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    /// <summary>
    /// Every id that HandleNotification switches on appears here, so a new case there needs a
    /// matching entry in this list.
    /// </summary>
    public override IList<string> ListNotificationInterests()
    {
        return new List<string>()
        {
            "01-05",
            "32-07",
            "32-09",
            "32-11",
            "32-15",
            "32-19",
            "32-23",
            "33-06",
            "33-09",
            "11-57",
            "01-08",
            "11-17",
            "11-18",
            "01-09",
        };
    }

    /// <summary>
    /// Several cases test m_isShow together with mType, so timer, pause and resize notifications
    /// only affect the tab that is on screen.
    /// </summary>
    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            //计时器更新
            case "01-05":
                // Each "01-05" removes exactly one second from fCurLeftTime through
                // updateMissionTime(1).
                if (m_isShow && mType == UIType.MissionState)
                {
                    updateMissionTime(1);
                }
                break;
            //任务完成，开始显示结果
            case "32-07":
                // The body must be an EastWorldMissionStatusVO, because a direct cast throws on
                // any other type.
                EastWorldMissionStatusVO mission = (EastWorldMissionStatusVO)notification.Body;
                //发现特殊病患
                if (mission.m_bSpecialPtFound)
                {
                    // The mission is stored and "32-09" is sent, which this same mediator handles
                    // by opening the patient game.
                    curMission = mission;
                    SendNotification("32-09", mission);
                }
                else
                {
                    //优先开始显示结果
                    if (mission.m_status == 3)
                    {
                        // With m_status equal to 3 the progress tab is refreshed instead of a
                        // result being shown.
                        showWindowType(UIType.MissionState);
                        refreshMissionState(mission);//刷新任务状态
                    }
                    else
                    {
                        // The proxy rolls success and picks a matching random result. Both
                        // branches send "32-08" and then either show the picture through "32-11"
                        // or go straight to the summary through "32-23".
                        bool bSuccess = m_pxEastWorldMissionProxy.GetMissionResultSuccess(mission);
                        EastMissionResultVO picWall = m_pxEastWorldMissionProxy.GetRandomMissionResult(mission, bSuccess);
                        if (m_pxEastWorldMissionProxy.IsResultNeedToShowed(picWall))
                        {
                            // curMission is set before "32-11" because the picture's Next button
                            // in showMissionPhoto forwards curMission to "32-23".
                            curMission = mission;
                            SendNotification("32-08");
                            SendNotification("32-11", picWall);
                        }
                        else
                        {
                            curMission = mission;
                            SendNotification("32-08");
                            SendNotification("32-23", mission);
                        }
                    }
                }
                break;
            //开始特殊病患触发
            case "32-09":
                // Order matters here. showWindowType opens the tab, initPatientGameData rolls
                // curGameData and curPatientIndex, and only then can refreshPatient build the
                // patient, since it returns early while either is unset.
                curMission = (EastWorldMissionStatusVO)notification.Body;
                showWindowType(UIType.SpecialPatient);
                initPatientGameData();
                refreshPatient();
                break;
            //图片显示
            case "32-11":
                showWindowType(UIType.MissionComplete);
                // The "as" cast yields null for a missing or foreign body, and that case falls
                // through to showClusuResult.
                EastMissionResultVO resultVO = notification.Body as EastMissionResultVO;
                if (resultVO != null)
                {
                    showMissionPhoto(resultVO);
                }
                else
                {
                    showClusuResult();
                }
                break;
            //任务结果
            case "32-23":
                showWindowType(UIType.Result);
                setMissionResultUI((EastWorldMissionStatusVO)notification.Body);
                break;
            //显示奖励
            case "32-15":
                // The body must be a string array of drop groups. They are pushed onto curDropList
                // and the last one is shown.
                showWindowType(UIType.Gift);
                AddGifts((string[])notification.Body);
                break;
            //显示全屏图片
            case "32-19":
                // Shows a full-screen picture on the complete tab without the success or failure
                // animator.
                showWindowType(UIType.MissionComplete);
                showPicWall((EastMissionResultVO)notification.Body);
                break;
            //开始治疗某城市
            case "33-06":
                // Starts the cure at the sum of the mission's m_startTime and m_carTime, so a
                // start of 1000 with a car time of 300 passes 1300.
                EastWorldMissionStatusVO cureMission = (EastWorldMissionStatusVO)notification.Body;
                m_pxEastWorldMissionProxy.StartCure(cureMission, cureMission.m_startTime + cureMission.m_carTime);
                break;
            case "33-09":
                // Sent when the gift is opened. It enables the gift buttons and unlocks the OK
                // press.
                GiftShowed();
                break;
            case "11-57":
                // Brings the panel back only if hideUI hid it, for example after a doctor view was
                // opened through "11-56".
                if (m_isHide)
                {
                    resumeUI();
                }
                break;
            case "01-08":
                // Closes the progress tab with "32-08", but only while that tab is the visible
                // one.
                if (m_isShow && mType == UIType.MissionState)
                {
                    returnUI("32-08", true);
                }
                break;
            case "11-17":
                // Hides the patient sprite while the patient tab is up. The Cancel button in
                // refreshPatient sends "11-17" itself, so the patient also disappears while its
                // message box is shown.
                if (m_isShow && mType == UIType.SpecialPatient)
                {
                    if (curPatient != null)
                    {
                        curPatient.gameObject.SetActive(false);
                    }
                }
                break;

            case "11-18":
                if (m_isShow && mType == UIType.SpecialPatient)
                {
                    if (curPatient != null)
                    {
                        curPatient.gameObject.SetActive(true);
                    }
                }
                break;
            case "01-09":
                // Re-applies the layout of the complete tab, but only while that tab is visible.
                if (m_isShow && mType == UIType.MissionComplete)
                {
                    refreshResultWindowType();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Creates the UI and requests the six named proxies. Every handler below calls proxy fields
    /// such as m_pxEastWorldMissionProxy, so it depends on this step.
    /// </summary>
    public override void OnRegister()
    {
        initUI(false, true);
        initProxy(new string[]
            {
            "proxy_profile",
            "proxy_eastworld_mission",
            "proxy_doctor",
            "proxy_sickroom",
            "proxy_patient_gift",
            "proxy_ad"
            });
    }

    /// <summary>
    /// If the panel is hidden it is shown first. Otherwise the close notification of the current
    /// tab is sent, and Gift and Result both send "32-16". Hide has no tab, so switching to it only
    /// updates mType.
    /// </summary>
    protected void showWindowType(UIType eType)
    {
        if (!m_isShow)
            showUI(true, true);
        else
        {
            switch (mType)
            {
                case UIType.MissionState:
                    SendNotification("32-08");
                    break;
                case UIType.SpecialPatient:
                    SendNotification("32-10");
                    break;
                case UIType.MissionComplete:
                    SendNotification("32-12");
                    break;
                case UIType.Gift:
                    SendNotification("32-16");
                    break;
                case UIType.Result:
                    SendNotification("32-16");
                    break;
            }
        }

        // mType is updated only after the switch above, so that switch still sees the tab being
        // left.
        mType = eType;
        switch (eType)
        {
            case UIType.MissionState:
                m_ui.ShowTab(TAB_MISSIONSTATE);
                break;
            case UIType.SpecialPatient:
                m_ui.ShowTab(TAB_PATIENT);
                break;
            case UIType.MissionComplete:
                m_ui.ShowTab(TAB_COMPLETE);
                break;
            case UIType.Gift:
                m_ui.ShowTab(TAB_GIFT);
                break;
            case UIType.Result:
                m_ui.ShowTab(TAB_RESULT);
                break;
        }
    }

    /// <summary>
    /// Reports the outcome to the proxy, closes the current tab with its return id, clears
    /// curMission and destroys the patient and the result picture. The Result tab returns with
    /// "32-24" here, while showWindowType closes it with "32-16".
    /// </summary>
    protected void MissionComplete(bool bSuccess)
    {
        if (curMission != null)
        {
            //通知服务器 
            m_pxEastWorldMissionProxy.MissionComplete(curMission, bSuccess);
        }
        // The proxy call above must read curMission before the line below clears it.
        switch (mType)
        {
            case UIType.MissionState:
                returnUI("32-08", true);
                break;
            case UIType.SpecialPatient:
                returnUI("32-10", true);
                break;
            case UIType.MissionComplete:
                returnUI("32-12", true);
                break;
            case UIType.Gift:
                returnUI("32-16", true);
                break;
            case UIType.Result:
                returnUI("32-24", true);
                break;
        }

        // Clearing curMission stops updateMissionTime and refreshMissionDoctor, because both
        // return early on null.
        curMission = null;

        if (curPatient != null)
        {
            Object.Destroy(curPatient.gameObject);
            curPatient = null;
            curGameData = null;
        }
        if (curResultPic != null)
        {
            Object.Destroy(curResultPic);
        }
    }

    /// <summary>
    /// Turns off the success and failure picture animators and both gift animators.
    /// refreshMissionResult later enables only the one it needs.
    /// </summary>
    protected void InitUIAnimation()
    {
        m_ui.GetPanel(TAB_COMPLETE).GetWidget<Animator>("mainTexture_s").enabled = false;
        m_ui.GetPanel(TAB_COMPLETE).GetWidget<Animator>("mainTexture_f").enabled = false;
        m_ui.GetPanel(TAB_GIFT).GetWidget<Animator>("Gift1").enabled = false;
        m_ui.GetPanel(TAB_GIFT).GetWidget<Animator>("Gift2").enabled = false;
    }

    //刷新任务状态
    /***********************************/
    protected void refreshMissionState(EastWorldMissionStatusVO mission)
    {
        // Remaining time is the total cure time minus the time elapsed since m_startCureTime. With
        // a total of 600, a start of 1000 and a clock of 1150, it gives 450. A negative value is
        // clamped to 0 later.
        curMission = mission;

        double nowTime = m_pxProfile.PROFILE_VO.m_time;

        float totalTime = m_pxEastWorldMissionProxy.GetTotalCureTime(mission);
        fCurLeftTime = totalTime - (float)(nowTime - mission.m_startCureTime);

        refreshMissionDoctor();

        BaseContainer panel = m_ui.GetPanel(TAB_MISSIONSTATE);

        //	初始化治疗状态
        panel.GetWidget<UILabel>("ChoseTitle").text = string.Format(Localization.Get("ew_126"), m_pxEastWorldMissionProxy.GetCityById(mission.m_cityId).m_Name);
        // btnSpecial appears only when a special patient was found. Its callback captures this
        // mission and sends "32-09" again to open the game.
        bool bSpecial = mission.m_bSpecialPtFound;
        panel.GetWidget("btnSpecial").SetEnable(bSpecial);
        panel.GetWidget("btnSpecial").SetButtonCallback(delegate ()
        {
            SendNotification("32-09", mission);
        });
        List<int> doctorValues;
        // The out argument writes the success rate straight into iCurSuccessRate, which
        // updateMissionTime reads on every tick.
        m_pxEastWorldMissionProxy.GetDoctorValue(curMission, out doctorValues, out iCurSuccessRate);
        panel.GetWidget<UILabel>("RateValue").text = string.Format("{0}%", iCurSuccessRate);
        panel.GetWidget<UILabel>("MaxCureNum").text = string.Format(Localization.Get("ew_149"), m_pxEastWorldMissionProxy.GetMissionCurePatientTargetNum(curMission));
        // "Burst" appears once the success rate reaches 100 or more.
        panel.GetWidget("Burst").SetEnable(iCurSuccessRate >= 100);

        // A zero-second update redraws the time, progress and cure count without advancing the
        // clock.
        updateMissionTime(0);
    }

    /// <summary>
    /// Subtracts the elapsed seconds, clamps the remainder at 0, redraws the time text and progress
    /// bar, estimates the cured count, and closes the tab once no time is left.
    /// </summary>
    protected void updateMissionTime(float timeElapse)
    {
        if (curMission == null)
            return;
        fCurLeftTime -= timeElapse;
        if (fCurLeftTime < 0)
        {
            fCurLeftTime = 0;
        }

        BaseContainer panel = m_ui.GetPanel(TAB_MISSIONSTATE);

        int hour, minute, second;
        // Splits the seconds into hours, minutes and seconds, which GameUtils then turns into a
        // display string.
        GameUtils.SecondToTimeFormat(fCurLeftTime, out hour, out minute, out second);
        string txtFormat = GameUtils.GetTimeString(second, minute, hour, 0);
        panel.GetWidget("txtWorkTime").SetValue(string.Format(txtFormat, new object[0]));

        UISlider timeProgress = panel.GetWidget<UISlider>("progressWorkTime");
        float fTotalTime = m_pxEastWorldMissionProxy.GetTotalCureTime(curMission);
        // Progress is the spent share of the total time. With a total of 600 and 450 left, it
        // gives 1 − 0.75 = 0.25.
        float fProgress = 1 - fCurLeftTime / fTotalTime;
        timeProgress.value = fProgress;

        //已治疗病患数量
        int iTargetNum = m_pxEastWorldMissionProxy.GetMissionCurePatientTargetNum(curMission);
        // Estimated cures equal the target count times the success rate times progress, rounded
        // up. A target of 30 at 75% and 0.25 progress gives 30 × 0.75 × 0.25 = 5.625, shown as 6.
        int iCureNum = Mathf.CeilToInt((iTargetNum * iCurSuccessRate * 0.01f) * fProgress);
        panel.GetWidget<UILabel>("CureNum").text = string.Format(Localization.Get("ew_150"), iCureNum);

        // When the countdown hits zero, the tab closes through returnUI with "32-08".
        if (fCurLeftTime <= 0)
        {
            returnUI("32-08", true);
        }
    }

    //刷新医生
    protected void refreshMissionDoctor()
    {
        // Fills four avatar slots. Slots 1 to 3 come from m_doctorInfoStr, looked up through the
        // doctor proxy, and slot 4 is the mission's m_npcDoctor. A slot with no doctor shows its
        // nullIcon instead.
        if (curMission == null)
            return;

        BaseContainer panel = m_ui.GetPanel(TAB_MISSIONSTATE);

        // n runs from 1 to 4 to match widget names such as "nullIcon1" and "doctor1", and index =
        // n − 1 addresses m_doctorInfoStr.
        for (int n = 1; n <= 4; n++)
        {
            int index = n - 1;
            bool bHasDoctor = false;

            if (n == 4)
            {
                bHasDoctor = curMission.m_npcDoctor != null;
            }
            else
            {
                bHasDoctor = index < curMission.m_doctorInfoStr.Count && curMission.m_doctorInfoStr[index] != null;
            }
            panel.GetWidget("nullIcon" + n).SetEnable(!bHasDoctor);

            // The avatar widget is fetched from m_ui itself rather than from the state panel.
            DoctorUI uiDoctor = m_ui.GetWidget<DoctorUI>("UI2DSpriteDoctor" + n);
            uiDoctor.gameObject.SetActive(bHasDoctor);

            if (bHasDoctor)
            {
                DoctorVO drVO = null;
                if (n == 4)
                {
                    drVO = curMission.m_npcDoctor;
                }
                else
                {
                    drVO = m_pxDoctor.GetDoctorById(curMission.m_doctorInfoStr[index]);
                }
                uiDoctor.SetAvatar(drVO);

                // Only the three player slots are clickable. A click hides this panel and sends
                // "11-56" with the doctor, and "11-57" resumes the panel later. bHasDoctor, index
                // and drVO are locals of each pass, so each closure keeps its own slot.
                if (n <= 3)
                {
                    panel.GetWidget("doctor" + n).SetTriggerCallback(delegate ()
                    {
                        if (bHasDoctor && index < 3)
                        {
                            hideUI();
                            SendNotification("11-56", drVO, "EastMissionStateUI");
                        }
                    });
                }
            }
        }
    }

    //特殊事件 病人
    /***********************************/
    protected Patient loadPatient(string patientName)
    {
        // Loads "Prefabs/Patient/<name>" from Resources. It returns null, with an error log, when
        // the prefab is missing or when the instance lacks a Patient component. In that second
        // case the instance is destroyed first.
        string prefabPath = string.Format("Prefabs/Patient/{0}", patientName);
        GameObject goPatientTarget = Resources.Load<GameObject>(prefabPath);
        if (goPatientTarget == null)
        {
            Debug.LogError(string.Format("EastMissionStateMadiator  LoadPatientFailed  {0}", patientName));
            return null;
        }
        // The caller owns the new instance and must destroy it. This mediator does so in
        // MissionComplete, in the Cancel box and in the result Next button.
        GameObject goPatient = Object.Instantiate(goPatientTarget) as GameObject;

        Patient patient = goPatient.GetComponent<Patient>();
        if (patient == null)
        {
            Debug.LogError(string.Format("EastMissionStateMadiator  GetPatientFailed  {0}", patientName));
            Object.Destroy(goPatient);
            return null;
        }
        return patient;
    }

    /// <summary>
    /// An empty path or a failed load hides the texture widget and sets its mainTexture to null.
    /// Only a successful load leaves it visible.
    /// </summary>
    protected void setTexture(UITexture uiTexture, string texturePath)
    {
        Texture texture = null;
        // An empty or null path is treated as no texture.
        bool bActive = !string.IsNullOrEmpty(texturePath);
        if (bActive)
        {
            texture = Resources.Load<Texture>(texturePath);
            if (texture == null)
            {
                bActive = false;
                Debug.LogWarning(string.Format("LoadTextureFailed {0}", texturePath));
            }
        }
        uiTexture.gameObject.SetActive(bActive);
        uiTexture.mainTexture = texture;
    }

    /// <summary>
    /// Rolls the game. It collects the unlocked sickroom numbers, picks three different rooms for
    /// the three cure buttons, and chooses at random which button holds the real patient, storing
    /// that choice in curPatientIndex as 0 to 2.
    /// </summary>
    protected void initPatientGameData()
    {
        curPatientIndex = -1;
        curSelectItem = 0;
        //先获取已解锁的病房
        List<int> iRoomIds = new List<int>();
        // A room name such as "Sickroom4" becomes 4 once "Sickroom" is removed. Names that do not
        // parse as numbers are skipped.
        foreach (string room in m_pxSickroom.UNLOCKED_SICKROOMS)
        {
            string roomId = room.Replace("Sickroom", string.Empty);
            int iRoomId = 0;
            if (!int.TryParse(roomId, out iRoomId))
            {
                continue;
            }
            iRoomIds.Add(iRoomId);
        }

        //随机出三个小游戏
        curGameData = new int[3];
        // Each pick removes its room from iRoomIds, so the loop needs at least three parsed rooms,
        // and the three rooms are all different.
        for (int n = 0; n < 3; n++)
        {
            // The integer overload of Random.Range excludes its upper bound, so the result is
            // always a valid list index.
            int index = Random.Range(0, iRoomIds.Count);
            curGameData[n] = iRoomIds[index] - 1;

            // Room numbers are 1-based and are shifted to item indices, then clamped into the
            // range 0 to CureItemList.Count − 1. With 5 items, room 1 maps to 0 and room 9 maps to
            // 4. Clamping can give two buttons the same item.
            if (curGameData[n] < 0)
                curGameData[n] = 0;
            if (curGameData[n] >= m_pxEastWorldMissionProxy.CureItemList.Count)
                curGameData[n] = m_pxEastWorldMissionProxy.CureItemList.Count - 1;

            //删除已用的部件
            iRoomIds.RemoveAt(index);
        }
        //随机播放动画按钮
        curPatientIndex = Random.Range(0, 3);
    }

    //刷新病患按钮
    protected void refreshPatient()
    {
        // Builds the patient on the patient tab and wires the three cure buttons, OK and Cancel.
        // It returns early before the game is rolled, and also when the patient prefab fails to
        // load, leaving the buttons untouched.
        if (curGameData == null || curPatientIndex == -1)
        {
            return;
        }
        BaseContainer panel = m_ui.GetPanel(TAB_PATIENT);

        // The patient is taken from the item behind curPatientIndex, which makes that button the
        // correct answer.
        int cureIndex = curGameData[curPatientIndex];
        curCureItem = m_pxEastWorldMissionProxy.CureItemList[cureIndex];
        string patientPath = curCureItem.m_patientPath;

        //创建病患
        curPatient = loadPatient(patientPath);
        if (curPatient == null)
        {
            return;
        }

        //统一层级
        curPatient.gameObject.layer = panel.gameObject.layer;
        // Every child, inactive ones included, gets the panel's layer so the whole patient matches
        // the panel.
        foreach (Transform childTf in curPatient.gameObject.GetComponentsInChildren<Transform>(true))
        {
            childTf.gameObject.layer = panel.gameObject.layer;
        }

        curPatient.transform.SetParent(panel.transform, false);
        // Fixed placement and a 1.2 scale inside the patient tab.
        curPatient.transform.localPosition = new Vector3(-150, -250);
        curPatient.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
        // Every sprite is painted black as a silhouette and raised by 3 in sort order.
        // showPatientResult turns them white again.
        foreach (SpriteRenderer spriteRender in curPatient.gameObject.GetComponentsInChildren<SpriteRenderer>(true))
        {
            spriteRender.color = Color.black;
            spriteRender.sortingOrder = spriteRender.sortingOrder + 3;
        }

        // VIP flags are cleared on this copy of the patient.
        curPatient.IS_VIP = false;
        curPatient.showVIP = false;

        //刷新按钮
        for (int i = 1; i < 4; i++)
        {
            // i is copied into index so each button's closure keeps its own number from 1 to 3.
            int index = i;
            panel.GetWidget("btnCure" + i).SetButtonCallback(delegate ()
            {
                curSelectItem = index;
                refreshItemButton();
            });

            UITexture textureCure = panel.GetWidget<UITexture>("TextureCure" + i);
            
            // Button i shows the cure item at curGameData[i − 1], with its image under
            // "Images/VipCure/" and its name.
            int cIndex = curGameData[i - 1];
            CureItemVO cItem = m_pxEastWorldMissionProxy.CureItemList[cIndex];
            string texturePath = string.Format("Images/VipCure/{0}", cItem.m_curePath);
            setTexture(textureCure, texturePath);
            panel.GetWidget<UILabel>("choise" + i).text = cItem.m_cureName;
        }
        // OK and Cancel are re-shown in case PatientCureDone hid them during an earlier game, and
        // the result slider starts hidden.
        panel.GetWidget("btnOk").SetEnable(true);
        panel.GetWidget("btnCancel").SetEnable(true);
        //slide
        panel.GetWidget("slide2").SetEnable(false);

        //平常状态
        refreshItemButton();

        //触发弹出
        string curCityId = curMission != null ? curMission.m_cityId : string.Empty;
        // Reports the special-patient appearance together with the city id, or an empty id when
        // there is no mission.
        SendNotification("17-01", new EventsInfo("SpecialPatientShow", curCityId));

        // A press with nothing selected does nothing. The guess is right when the chosen button
        // equals curPatientIndex + 1, so a curPatientIndex of 2 means button 3 wins.
        panel.GetWidget("btnOk").SetButtonCallback(delegate ()
        {
            if (curSelectItem == 0)
            {
                return;
            }
            bool bSuccess = curSelectItem == (curPatientIndex + 1);
            PatientCureDone(bSuccess);
        });

        // Cancel asks for confirmation in a message box. Declining does nothing.
        panel.GetWidget("btnCancel").SetButtonCallback(delegate
        {
            string title = Localization.Get("text_225");
            string body = Localization.Get("text_specialPatientGame");
            MsgBoxInfo msgBoxInfo = new MsgBoxInfo(title, body, null, null, false);
            msgBoxInfo.m_cancelCallback = delegate
            {
                //Do nothing 
            };

            // Confirming destroys the patient, reports a failed game to the proxy, sends "32-12"
            // and returns with "32-10".
            msgBoxInfo.m_okCallback = delegate
            {
                if (curPatient != null)
                {
                    Object.Destroy(curPatient.gameObject);
                    curPatient = null;
                    curGameData = null;
                }
                m_pxEastWorldMissionProxy.SpecialPatientGameResult(curMission, false);
                SendNotification("32-12");
                returnUI("32-10", true);
            };
            // This notification is also handled by this mediator, whose "11-17" case hides the
            // patient while the box is open.
            SendNotification("11-17", msgBoxInfo);
        });
    }


    /// <summary>
    /// The selected button gets the swapped board sprites so it stands out. OK only works once a
    /// button is chosen.
    /// </summary>
    protected void refreshItemButton()
    {
        BaseContainer panel = m_ui.GetPanel(TAB_PATIENT);
        for (int i = 1; i < 4; i++)
        {
            UIButton btnCure = panel.GetWidget<UIButton>("btnCure" + i);
            // The normal and hover sprites mark the selection, and the pressed sprite is the
            // reverse.
            btnCure.normalSprite = (i == curSelectItem) ? "DailyStarBoard" : "DHandbookBoard";
            btnCure.hoverSprite = (i == curSelectItem) ? "DailyStarBoard" : "DHandbookBoard";
            btnCure.pressedSprite = (i == curSelectItem) ? "DHandbookBoard" : "DailyStarBoard";
        }
        panel.GetWidget<UIButton>("btnOk").isEnabled = curSelectItem > 0;
    }

    //治疗完毕
    private void PatientCureDone(bool bSuccess)
    {
        // Shows the progress slider and hides OK and Cancel, so the choice cannot be made twice
        // while the coroutine runs.
        BaseContainer panel = m_ui.GetPanel(TAB_PATIENT);

        panel.GetWidget("slide2").SetEnable(true);
        panel.GetWidget("btnOk").SetEnable(false);
        panel.GetWidget("btnCancel").SetEnable(false);
        // The coroutine goes through the base mediator's startCoroutine helper.
        startCoroutine(_PatientCureDone(bSuccess));
    }

    /// <summary>
    /// Fills the slider over about two seconds, adds a success or failure effect to the patient,
    /// waits two more seconds, then shows the result picture. A success also stores the event that
    /// the gift OK button sends later.
    /// </summary>
    public IEnumerator _PatientCureDone(bool bSuccess)
    {
        bool slideDone = false;
        float fTimeElaspe = 0;
        UISlider slide = m_ui.GetPanel(TAB_PATIENT).GetWidget<UISlider>("slide2");
        AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Heal4", true), 0.5f, 1f);


        // Steps of 0.02 seconds set the slider to elapsed / 2, so after 1 second it reads 0.5. The
        // loop ends once elapsed passes 2.
        while (!slideDone)
        {
            yield return new WaitForSeconds(0.02f);

            fTimeElaspe += 0.02f;

            slide.value = fTimeElaspe / 2;
            if (fTimeElaspe > 2)
            {
                slideDone = true;
            }
        }

        // The effect prefab name depends on the outcome and is loaded from the "Prefabs/Effect/"
        // folder.
        string prefabPath = bSuccess ? "TrainingSuccessEffect" : "TrainingFailEffect";
        //成功失败特效
        GameObject go = ObjectPool.SharedInstance.CreateGO
        ("Prefabs/Effect/" + prefabPath,
        "GameUI", null, true);

        // The effect is parented to curPatient, so the patient must still exist here.
        go.transform.parent = curPatient.transform;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        if (bSuccess)
        {
            AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Bell3", true), 0.65f, 1f);
        }
        else
        {
            AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/kill_spy", true), 0.65f, 1f);
        }

        yield return new WaitForSeconds(2);

        // showPatientResult switches to the complete tab and wires its Next button.
        showPatientResult(bSuccess);
        // The event is stored synchronously after the Next button is wired, so it is ready before
        // any press.
        if (bSuccess)
        {
            string curCityId = curMission != null ? curMission.m_cityId : string.Empty;
            curEventsInfo = new EventsInfo("SpecialPatientSuccess",curCityId);
        }
    }

    //显示成功失败图片
    protected void showPatientResult(bool bSuccess)
    {
        // The result is taken by a fixed id, one for success and one for failure. It is shown as a
        // picture, and then the patient is moved onto it in colour with a result effect.
        int aimID = bSuccess ? 101 : 102;
        showWindowType(UIType.MissionComplete);
        showPicWall(m_pxEastWorldMissionProxy.GetMissionResultByID(aimID));
        refreshResultWindowType();

        // Removes the black silhouette applied in refreshPatient.
        foreach (SpriteRenderer spriteRender in curPatient.gameObject.GetComponentsInChildren<SpriteRenderer>(true))
        {
            spriteRender.color = Color.white;
        }

        // The patient is moved under the complete tab's mainTexture, just in front of it on the z
        // axis.
        Transform tfMainTexture = m_ui.GetPanel(TAB_COMPLETE).GetWidget<Transform>("mainTexture");
        curPatient.transform.SetParent(tfMainTexture, false);
        curPatient.transform.localPosition = new Vector3(0, 0, 1);

        // The result effect comes from the object pool. It is attached to the patient's emoji pop
        // node only if the patient has one.
        GameObject resultOb = ObjectPool.SharedInstance.CreateGO(
            bSuccess ? "Prefabs/Effect/CureGood" : "Prefabs/Effect/CureBad", "GameUI", null, true);
        // GetComponentInChildren also searches the patient's own object, not only its children.
        StaticItemPopEmoji emoji = curPatient.GetComponentInChildren<StaticItemPopEmoji>();
        if (emoji != null)
        {
            resultOb.transform.parent = emoji.m_popNode;
            resultOb.transform.localScale = new Vector3(0.7f, 0.7f);
            resultOb.transform.localPosition = new Vector3(0, 50, 1);
        }
        // Raising the effect's sort order by 4 keeps it above the patient's sprites, which were
        // raised by 3.
        foreach (SpriteRenderer renderer in resultOb.GetComponentsInChildren<SpriteRenderer>())
        {
            renderer.sortingOrder = renderer.sortingOrder + 4;
        }

        string acPath = bSuccess ? "Sounds/MissionCompelet" : "Sounds/Fail";
        AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>(acPath, true), 0.25f, 1);

        // Next destroys the patient and reports the game result to the proxy. On success it queues
        // the cure item's drop group, and opening the gift tab then closes this tab with "32-12".
        // On failure it closes this tab itself.
        setResultButtonCallback(delegate
        {
            if (curPatient != null)
            {
                Object.Destroy(curPatient.gameObject);
                curPatient = null;
                curGameData = null;
            }
            // curCureItem is still the item set in refreshPatient, because nothing between the two
            // clears it.
            if (bSuccess)
            {
                SendNotification("32-15", new string[] { curCureItem.m_dropGroup });
            }
            else
            {
                returnUI("32-12", true);
            }
            m_pxEastWorldMissionProxy.SpecialPatientGameResult(curMission, bSuccess);
        });
    }

    //显示地图结果 图文声情俱佳
    /***********************************/
    protected void showMissionPhoto(EastMissionResultVO resultVO)
    {
        // A null result is only logged. Otherwise the result is drawn, recorded with the proxy,
        // and its Next button is wired.
        if (resultVO == null)
        {
            Debug.LogWarning("EastMissionStateMediator showMissionPhoto Failed");
            return;
        }
        // curResult holds the result on screen for later reference.
        curResult = resultVO;
        refreshMissionResult(resultVO);
        //记录
        m_pxEastWorldMissionProxy.RecordMissionResult(resultVO);

        // Next destroys the picture, closes with "32-20", and opens the summary when a mission is
        // stored.
        setResultButtonCallback(delegate
        {
            if (curResultPic != null)
            {
                Object.Destroy(curResultPic);
                curResultPic = null;
            }
            // returnUI runs before "32-23", so the picture tab is closed before showWindowType
            // switches to Result.
            returnUI("32-20", true);
            if (curMission != null)
            {
                SendNotification("32-23", curMission);
            }
        });
        refreshResultWindowType();
    }
    protected void showMissionResult(EastWorldMissionStatusVO mission)
    {
        // A null mission or a missing random result ends with a warning only. Otherwise this
        // method draws the result, lists its rewards, reports the outcome and wires Next to pay
        // out and finish.
        if (mission == null)
        {
            Debug.LogWarning("EastMissionStateMediator showMissionResult Failed");
            return;
        }
        curMission = mission;
        //获取图片位置
        bool bSuccess = m_pxEastWorldMissionProxy.GetMissionResultSuccess(mission);
        EastMissionResultVO picWall = m_pxEastWorldMissionProxy.GetRandomMissionResult(mission, bSuccess);
        if (picWall == null)
        {
            Debug.LogWarning("EastMissionStateMediator showMissionResult Failed");
            return;
        }

        curResult = picWall;
        refreshMissionResult(picWall);

        //记录
        m_pxEastWorldMissionProxy.RecordMissionResult(picWall);

        // Success fills four rewards: coins, butter and two medals. Failure fills only coins and
        // butter. setResultReward displays just the first two.
        RewardVO[] rewards;
        if (bSuccess)
        {
            rewards = new RewardVO[4];
        }
        else
        {
            rewards = new RewardVO[2];
        }

        // Amounts come from the proxy for this mission and outcome, and the same values go into
        // the analytics event below.
        int iCoin = m_pxEastWorldMissionProxy.GetRewardNum(mission, RewardType.KULU, bSuccess);
        int iButter = m_pxEastWorldMissionProxy.GetRewardNum(mission, RewardType.BUTTER, bSuccess);
        rewards[0] = new RewardVO(RewardType.KULU, iCoin);
        rewards[1] = new RewardVO(RewardType.BUTTER, iButter);

        // The first medal's text embeds the city name.
        if (bSuccess)
        {
            string cityName = m_pxEastWorldMissionProxy.GetCityById(curMission.m_cityId).m_Name;

            rewards[2] = new RewardVO(RewardType.MEDAL, 1, string.Format(Localization.Get("ew_138"), cityName));
            rewards[3] = new RewardVO(RewardType.MEDAL, 1, Localization.Get("ew_139"));
        }
        // On failure both branches below send the same event shape, differing only in its "Fail"
        // or "Success" value.
        setResultReward(rewards);

        if (!bSuccess)
        {
            EventsInfo info = new EventsInfo("EastMissionComplete", "Fail");
            info.m_param["cityId"] = curMission.m_cityId;
            info.m_param["CoinCount"] = iCoin.ToString();
            info.m_param["ButterCount"] = iButter.ToString();
            SendNotification("17-01", info);
        }
        else
        {
            EventsInfo info = new EventsInfo("EastMissionComplete", "Success");
            info.m_param["cityId"] = curMission.m_cityId;
            info.m_param["CoinCount"] = iCoin.ToString();
            info.m_param["ButterCount"] = iButter.ToString();
            SendNotification("17-01", info);
        }


        // Next sends every reward, finishes the mission, and on success queues the level's drop
        // group as a gift.
        setResultButtonCallback(delegate
        {
            //领取奖励
            SendNotification("07-02", rewards);

            // m_missionLevel must parse as an integer, or int.Parse throws. Levels are 1-based, so
            // level 2 reads m_RandomDrop[1].
            int missionLv = int.Parse(mission.m_missionLevel);
            EastWorldMissionVO missionInfo = m_pxEastWorldMissionProxy.GetMissionInfoById(mission.m_missionId);
            string dropItem = missionInfo.m_RandomDrop[missionLv - 1];
            // MissionComplete clears curMission, but the callback captured mission and dropItem,
            // so the gift step still works.
            MissionComplete(bSuccess);
            if (bSuccess)
            {
                SendNotification("32-15", new string[] { dropItem });
            }
        });
        refreshResultWindowType();
    }

    /// <summary>
    /// //显示永久提升技能奖励
    /// </summary>
    protected void showClusuResult()
    {
        // Uses a fixed result id and picks a drop group from the proxy's KilledClusu count. The
        // picture is shown only when the proxy says it should be; otherwise the gift opens at
        // once.
        EastMissionResultVO picWall = m_pxEastWorldMissionProxy.GetMissionResultByID(28);
        if (picWall == null)
        {
            Debug.LogWarning("EastMissionStateMediator showClusuResult Failed");
            return;
        }

        // Each threshold is strict and a later match overrides an earlier one. A count of 40
        // passes 10 and 35 and gets "100703". Exactly 35 passes only 10 and gets "100503".
        string dropGroupID = "100302";
        if (m_pxEastWorldMissionProxy.KilledClusu > 10)
        {
            dropGroupID = "100503";
        }
        if (m_pxEastWorldMissionProxy.KilledClusu > 35)
        {
            dropGroupID = "100703";
        }
        if (m_pxEastWorldMissionProxy.KilledClusu > 90)
        {
            dropGroupID = "100803";
        }
        if (m_pxEastWorldMissionProxy.KilledClusu > 180)
        {
            dropGroupID = "100903";
        }
        if (m_pxEastWorldMissionProxy.KilledClusu > 540)
        {
            dropGroupID = "101003";
        }


        // When the picture does not need to be shown, the gift opens directly through "32-15".
        if (!m_pxEastWorldMissionProxy.IsResultNeedToShowed(picWall))
        {
            SendNotification("32-15", new string[] { dropGroupID });
            return;
        }

        curResult = picWall;
        refreshMissionResult(picWall);
        m_pxEastWorldMissionProxy.RecordMissionResult(picWall);

        // Next removes the picture and opens the gift for the chosen group.
        setResultButtonCallback(delegate
        {
            if (curResultPic != null)
            {
                Object.Destroy(curResultPic);
                curResultPic = null;
            }
            SendNotification("32-15", new string[] { dropGroupID });
        });
        refreshResultWindowType();
    }

    //显示全屏图片
    //***************************/
    protected void showPicWall(EastMissionResultVO picWall)
    {
        // Shows the title, text and an optional picture. The picture goes under mainTexture at a
        // height of 350 and a scale of 0.8. It hides the down and right areas and wires Next to
        // remove the picture and close with "32-20".
        if (picWall == null)
        {
            Debug.LogWarning("EastMissionStateMediator showPicWall Failed");
            return;
        }
        // A missing or unparsable colour comes back as cyan, which setResultTitle treats as "keep
        // the current colour".
        Color titleColor = getColorByString(picWall.m_titleColor);
        setResultTitle(picWall.m_title, titleColor);
        if (picWall.m_context == null)
            setResultText(string.Empty);
        else
            setResultText(picWall.m_context);



        // The main texture node is activated here because the picture is parented under it.
        Transform tfMainPanel = m_ui.GetPanel(TAB_COMPLETE).GetWidget<Transform>("mainTexture");
        tfMainPanel.gameObject.SetActive(true);
        //不播放动画的panel
        if (!string.IsNullOrEmpty(picWall.m_mainTexture))
        {
            curResultPic = Object.Instantiate(Resources.Load<GameObject>(picWall.m_mainTexture)) as GameObject;
            curResultPic.transform.SetParent(tfMainPanel, false);
            curResultPic.transform.localPosition = new Vector3(0, 350);
            curResultPic.transform.localScale = new Vector3(0.8f, 0.8f);
        }

        bPicWallShow = true;
        BaseContainer panel = m_ui.GetPanel(TAB_COMPLETE);
        panel.GetWidget("down").SetEnable(false);
        panel.GetWidget("right").SetEnable(false);

        //隐藏按钮回调，并点击关闭
        setResultButtonCallback(delegate
        {
            // curResultPic is nulled after destruction so later checks skip it.
            if (curResultPic != null)
            {
                Object.Destroy(curResultPic);
                curResultPic = null;
            }
            returnUI("32-20", true);
        });
    }

    /// <summary>
    /// An empty title hides the label but still lets a colour through.
    /// </summary>
    protected void setResultTitle(string szTitle, Color color)
    {
        UILabel lbPicWallTitle = m_ui.GetPanel(TAB_COMPLETE).GetWidget<UILabel>("lbTitle");
        bool bActive = !string.IsNullOrEmpty(szTitle);
        lbPicWallTitle.gameObject.SetActive(bActive);
        if (bActive)
        {
            lbPicWallTitle.text = szTitle;

        }

        //青色代表无效
        if (color != Color.cyan)
        {
            // Cyan is the sentinel from getColorByString. A parsed cyan such as "0,255,255" gives
            // about (0, 0.99, 0.99), which differs from it, so real colours are never dropped.
            lbPicWallTitle.color = color;
        }
    }

    /// <summary>
    /// The label is hidden when the text is empty.
    /// </summary>
    protected void setResultText(string szText)
    {
        UILabel lbText = m_ui.GetPanel(TAB_COMPLETE).GetWidget<UILabel>("lbText");
        lbText.text = szText;
        lbText.gameObject.SetActive(!string.IsNullOrEmpty(szText));
    }

    /// <summary>
    /// A null array hides both reward tips. Otherwise two icons are filled from the first two
    /// entries, so the array needs at least two.
    /// </summary>
    public void setResultReward(RewardVO[] rewards)
    {
        var bc = m_ui.GetPanel(TAB_COMPLETE);
        bc.GetWidget("tipsReward").SetEnable(rewards != null);
        bc.GetWidget("tipsRewardR").SetEnable(rewards != null);
        if (rewards == null)
            return;
        // Portrait mode uses "RewardIcon1" and "RewardIcon2", and other orientations use the
        // versions with an "R" suffix.
        for (int i = 1; i <= 2; i++)
        {//竖屏
            string widgetName = GameFacade.Instance.SCREEN_ORIENTATION == (int)eScreenOrientation.PORTRAIT ? "RewardIcon{0}" : "RewardIcon{0}R";
            RewardIcon reward = bc.GetWidget<RewardIcon>(string.Format(widgetName, i));
            reward.SetReward(rewards[i - 1]);
        }
    }

    /// <summary>
    /// Hides the "down" and "right" areas of the complete tab. The orientation is read but not used
    /// for this.
    /// </summary>
    protected void refreshResultWindowType()
    {
        int sType = GameFacade.Instance.SCREEN_ORIENTATION;
        m_ui.GetPanel(TAB_COMPLETE).GetWidget<UIWidget>("down").gameObject.SetActive(false);
        m_ui.GetPanel(TAB_COMPLETE).GetWidget<UIWidget>("right").gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the animated result: title, text, the success or failure animator and an optional
    /// picture, then plays the matching sound.
    /// </summary>
    protected void refreshMissionResult(EastMissionResultVO resultVO)
    {
        if (resultVO == null)
        {
            Debug.LogWarning("EastMissionStateMediator refreshMissionResult Failed");
            return;
        }

        refreshResultWindowType();

        Color titleColor = getColorByString(resultVO.m_titleColor);

        // Only an m_resultSuccess of exactly 1 counts as success.
        bool bSuccess = resultVO.m_resultSuccess == 1;
        string title = resultVO.m_title;

        // With m_resultType equal to 1 the title is prefixed with the localised success or failure
        // label, giving "label-title".
        if (resultVO.m_resultType == 1)
        {
            string rType = bSuccess ? Localization.Get("ew_127") : Localization.Get("ew_128");
            title = string.Format("{0}-{1}", rType, resultVO.m_title);
        }

        setResultTitle(title, titleColor);

        if (resultVO.m_context == null)
            setResultText(string.Empty);
        else
            setResultText(resultVO.m_context);

        // The matching animator is enabled here after InitUIAnimation turned it off.
        string textureName = bSuccess ? "mainTexture_s" : "mainTexture_f";
        Animator anim = m_ui.GetPanel(TAB_COMPLETE).GetWidget<Animator>(textureName);
        anim.enabled = true;
        // The picture is parented to the animator so it moves with that animation.
        if (!string.IsNullOrEmpty(resultVO.m_mainTexture))
        {
            curResultPic = Object.Instantiate(Resources.Load<GameObject>(resultVO.m_mainTexture)) as GameObject;
            curResultPic.transform.SetParent(anim.transform, false);
            // Success pictures sit at the origin, and failure pictures are shifted 180 to the
            // right.
            curResultPic.transform.localPosition = bSuccess ? Vector3.zero : new Vector3(180, 0);
            curResultPic.transform.localScale = new Vector3(0.8f, 0.8f);
        }

        //声响播放
        string acPath = bSuccess ? "Sounds/MissionCompelet" : "Sounds/Fail";
        AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>(acPath, true), 0.25f, 1);
    }

    /// <summary>
    /// Parses "R,G,B" with 0–255 integers into a Color. Extra parts are ignored. It returns cyan
    /// for empty text, fewer than three parts, or any part that is not a number.
    /// </summary>
    protected Color getColorByString(string sColor)
    {
        Color color = Color.cyan;
        if (string.IsNullOrEmpty(sColor))
            return color;
        // Splitting on commas only means "255, 128, 0" still parses, because int.TryParse accepts
        // leading spaces.
        string[] vColors = sColor.Split(new char[] { ',' });
        if (vColors.Length < 3)
            return color;
        int[] index_color = new int[3];
        for (int i = 0; i < 3; i++)
        {
            if (!int.TryParse(vColors[i], out index_color[i]))
            {
                Debug.LogWarning("ParseColorFailed " + sColor);
                return color;
            }
        }
        // Each channel is multiplied by 0.0039, so "255,128,0" becomes about (0.9945, 0.4992, 0).
        color = new Color(index_color[0] * 0.0039f, index_color[1] * 0.0039f, index_color[2] * 0.0039f);
        return color;
    }

    /// <summary>
    /// Wires the complete tab's Next button. The picture, patient, mission and Clusu flows each
    /// call it with their own follow-up.
    /// </summary>
    protected void setResultButtonCallback(EventDelegate.Callback callback)
    {
        BaseContainer panel = m_ui.GetPanel(TAB_COMPLETE);
        panel.GetWidget("btnNext").SetButtonCallback(callback);
    }

    //礼品
    /***********************************/
    protected void AddGifts(string[] dropGroups)
    {
        // Empty drop groups are skipped. The new groups go on top of curDropList, and the last one
        // is shown first.
        foreach (string dropGroup in dropGroups)
        {
            if (string.IsNullOrEmpty(dropGroup))
            {
                continue;
            }
            curDropList.Add(dropGroup);
        }
        // With nothing queued, any collected rewards are sent, the list is dropped and the gift
        // tab closes.
        if (curDropList.Count == 0)
        {
            if (curRewardList != null && curRewardList.Count > 0)
            {
                SendNotification("07-02", curRewardList.ToArray());
            }
            curRewardList = null;
            returnUI("32-16", true);
            return;
        }
        // refreshGift pops this same last entry.
        refreshGift(curDropList[curDropList.Count - 1]);
    }

    /// <summary>
    /// Resets the gift visuals, pops the shown group, clears the reroll flag and rolls a reward
    /// from the patient-gift proxy. It then sets the icon and wires OK.
    /// </summary>
    protected void refreshGift(string dropGroupID)
    {
        if (string.IsNullOrEmpty(dropGroupID))
        {
            Debug.LogWarning("EastMissionStateMediator refreshGift Failed");
            return;
        }

        //重置
        resetGift();
        // The caller always passes the last element, so removing the last entry removes the group
        // being shown.
        curDropList.RemoveAt(curDropList.Count - 1);
        curGpID = dropGroupID;
        bReseted = false;

        // A null roll leaves curReward unchanged, while the icon still receives the null value.
        RewardVO reward = m_pxPatientGift.GetFinalRandomReward(dropGroupID);
        if (reward != null)
        {
            curReward = reward;
        }

        BaseContainer bc = m_ui.GetPanel(TAB_GIFT);
        RewardIcon rewardIcon = bc.GetWidget<RewardIcon>("RewardIcon");
        rewardIcon.SetReward(reward);
        rewardIcon.transform.localScale = new Vector3(2, 2);
        rewardIcon.transform.localRotation = Quaternion.identity;

        // OK is ignored until the gift is opened. It then banks the reward, moves to the next
        // queued gift, or sends everything and closes.
        bc.GetWidget("btnOk").SetButtonCallback(delegate ()
        {
            if (!bGiftShowed)
            {
                return;
            }

            bGiftShowed = false;

            // Without a collecting list, each reward is sent at once. With one, the reward is
            // stored for a single combined send.
            if (curRewardList == null || curRewardList.Count == 0)
            {
                SendNotification("07-02", new RewardVO[] { curReward });
            }
            else
            {
                curRewardList.Add(curReward);
            }

            // With gifts left, the next one is shown and the closing steps below are skipped.
            if (curDropList.Count != 0)
            {
                refreshGift(curDropList[curDropList.Count - 1]);
                return;
            }
            else if (curRewardList != null && curRewardList.Count > 0)
            {
                SendNotification("07-02", curRewardList.ToArray());
                curRewardList.Clear();
                curRewardList = null;
            }

            // Closing runs only after the last gift. The stored success event then gets this
            // reward's type.
            returnUI("32-16", true);

            if (curEventsInfo != null)
            {
                curEventsInfo.m_value = curReward.m_rewardType;
                SendNotification("17-01", curEventsInfo);
                curEventsInfo = null;
            }
            curReward = null;
        });

    }

    protected void GiftShowed()
    {
        AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/btn_click", true), 1, 1);
        // The click sound plays even when the gift is already open, but the setup runs only once
        // per opening.
        if (bGiftShowed)
            return;
        BaseContainer bc = m_ui.GetPanel(TAB_GIFT);
        bc.GetWidget("btnOk").SetEnable(true);
        bc.GetWidget<UIButton>("btnOk").isEnabled = true;
        // Reroll is offered only when video ads are allowed and this gift has not been rerolled
        // yet. It is pressable only when the ad proxy says an ad can be watched.
        bc.GetWidget("btnAgain").SetEnable(GameChannelMgr.SharedInstance.AllowVideoAD && !bReseted);
        bc.GetWidget("btnAgain").SetButtonEnable(m_pxAd.CanWatchVideoAd(0, true, "EwAdResetGift"));
        // After the ad finishes, the reroll button is disabled and the gift is rerolled.
        bc.GetWidget("btnAgain").SetButtonCallback(delegate ()
        {
            m_pxAd.ShowVideoAd(delegate ()
            {
                bc.GetWidget("btnAgain").SetButtonEnable(false);
                resetGiftReward();
            }, null);
        });

        bGiftShowed = true;

        // With btnAgain visible, OK moves to the right at x 193. Otherwise it is centred at x 0,
        // at the same height.
        if (bc.GetWidget<Transform>("btnAgain").gameObject.activeSelf)
        {
            bc.GetWidget<Transform>("btnOk").localPosition = new Vector3(193, -415, 0);
        }
        else
        {
            bc.GetWidget<Transform>("btnOk").localPosition = new Vector3(0, -415, 0);
        }
    }

    protected void resetGiftReward()
    {
        // Needs a current group and allows one reroll per gift.
        if (string.IsNullOrEmpty(curGpID))
            return;
        if (bReseted)
            return;

        RewardVO reward = m_pxPatientGift.GetFinalRandomReward(curGpID);
        if (reward != null)
        {
            curReward = reward;
        }
        // resetGift hides OK and Again, and clearing bGiftShowed means the gift must be opened
        // again, through "33-09", before OK works.
        resetGift();

        RewardIcon rewardIcon = m_ui.GetPanel(TAB_GIFT).GetWidget<RewardIcon>("RewardIcon");
        rewardIcon.SetReward(curReward);
        rewardIcon.transform.localScale = new Vector3(2, 2);

        // Marking the reroll as used also hides btnAgain the next time GiftShowed runs.
        bReseted = true;
        bGiftShowed = false;
    }

    protected void resetGift()
    {

        BaseContainer bc = m_ui.GetPanel(TAB_GIFT);
        // The GiftLightControl on the gift panel resets its visuals, and OK and Again are hidden
        // until GiftShowed.
        bc.gameObject.GetComponent<GiftLightControl>().ResetGift();
        bc.GetWidget("btnOk").SetEnable(false);
        bc.GetWidget<UIButton>("btnOk").isEnabled = false;
        bc.GetWidget("btnAgain").SetEnable(false);
    }

    //任务结果
    /***********************************/
    protected void setMissionResultUI(EastWorldMissionStatusVO mission)
    {
        // Fills the summary: city, doctors, hidden result widgets, the outcome event and the OK
        // and Gift1 callbacks. It then starts the animated count.
        if (mission == null)
        {
            Debug.LogWarning("EastMissionStateMediator setMissionResultUI Failed");
            return;
        }

        // Stored because the coroutine and the callbacks read curMission.
        curMission = mission;

        BaseContainer bcResult = m_ui.GetPanel(TAB_RESULT);

        string cityName = m_pxEastWorldMissionProxy.GetCityById(mission.m_cityId).m_Name;
        bcResult.GetWidget<UILabel>("cityName").text = cityName;

        // Same slot layout as refreshMissionDoctor. Here a doctor id the doctor proxy cannot
        // resolve also counts as an empty slot.
        for (int i = 1; i <= 4; i++)
        {
            int index = i - 1;
            bool bHasDoctor = false;

            if (i == 4)
            {
                bHasDoctor = curMission.m_npcDoctor != null;
            }
            else
            {
                bHasDoctor = index < curMission.m_doctorInfoStr.Count && curMission.m_doctorInfoStr[index] != null;
            }


            DoctorUI doctor = bcResult.GetWidget<DoctorUI>("UI2DSpriteDoctor" + i);
            doctor.gameObject.SetActive(bHasDoctor);

            if (bHasDoctor)
            {
                DoctorVO drVO = null;
                if (i == 4)
                {
                    drVO = curMission.m_npcDoctor;
                }
                else
                {
                    drVO = m_pxDoctor.GetDoctorById(curMission.m_doctorInfoStr[index]);
                }
                if (drVO != null)
                {
                    doctor.SetAvatar(drVO);
                }
                else
                {
                    bHasDoctor = false;
                }
            }
            bcResult.GetWidget("nullIcon" + i).SetEnable(!bHasDoctor);
        }

        // These stay hidden until _showMissionResultENUM reveals them.
        bcResult.GetWidget("iconBigSuccess").SetEnable(false);
        bcResult.GetWidget("Tips").SetEnable(false);
        bcResult.GetWidget("lbResult").SetEnable(false);


        //奖励判定
        bool bSuccess = m_pxEastWorldMissionProxy.GetMissionResultSuccess(mission);
        // Success is rolled again through the proxy, and this roll decides the amounts, the event
        // and which button the coroutine shows.
        int rCoinCount = m_pxEastWorldMissionProxy.GetRewardNum(mission, RewardType.KULU, bSuccess);
        int rButterCount = m_pxEastWorldMissionProxy.GetRewardNum(mission, RewardType.BUTTER, bSuccess);

        //关卡结果数量
        string resultText = bSuccess ? "Success" : "Fail";
        // Reports the outcome, the city id and the amounts.
        EventsInfo info = new EventsInfo("EastMissionComplete", resultText);
        info.m_param["cityId"] = curMission.m_cityId;
        info.m_param["CoinCount"] = rCoinCount.ToString();
        info.m_param["ButterCount"] = rButterCount.ToString();
        SendNotification("17-01", info);

        bcResult.GetWidget("btnOk").SetEnable(false);
        // The failure path: OK sends coins and butter and finishes the mission as failed.
        bcResult.GetWidget("btnOk").SetButtonCallback(delegate ()
        {
            RewardVO[] returnReward = new RewardVO[2];
            returnReward[0] = new RewardVO(RewardType.KULU, rCoinCount);
            returnReward[1] = new RewardVO(RewardType.BUTTER, rButterCount);
            SendNotification("07-02", returnReward);
            MissionComplete(false);
        });

        bcResult.GetWidget("btnGift1").SetEnable(false);
        // The success path: a tap on Gift1 collects the base rewards in curRewardList, so the
        // gifts that follow are sent together with them.
        bcResult.GetWidget("Gift1").SetTriggerCallback(delegate ()
        {
            string cityIcon = m_pxEastWorldMissionProxy.GetCityById(mission.m_cityId).m_IconName;
            bool bUpLevel = m_pxEastWorldMissionProxy.IsUpLevel(cityIcon);

            // Four rewards are always added, plus a fifth medal when the proxy reports a level-up
            // for the city icon.
            curRewardList = new List<RewardVO>();
            curRewardList.Add(new RewardVO(RewardType.KULU, rCoinCount));
            curRewardList.Add(new RewardVO(RewardType.BUTTER, rButterCount));
            curRewardList.Add(new RewardVO(RewardType.MEDAL, 1, string.Format(Localization.Get("ew_138"), cityName)));
            curRewardList.Add(new RewardVO(RewardType.MEDAL, 1, string.Format(Localization.Get("ew_153"), 2)));
            if (bUpLevel)
            {
                curRewardList.Add(new RewardVO(RewardType.MEDAL, 1, string.Format(Localization.Get("ew_152"), cityName)));
            }

            //宝箱
            int missionLv = int.Parse(curMission.m_missionLevel);
            // The drop group comes from the mission level, which is 1-based. A big success queues
            // the same group twice, so two gifts follow.
            EastWorldMissionVO missionInfo = m_pxEastWorldMissionProxy.GetMissionInfoById(curMission.m_missionId);
            string dropItem = missionInfo.m_RandomDrop[missionLv - 1];
            string[] vDropGroup;
            if (m_pxEastWorldMissionProxy.GetMissionBigSuccess(curMission))
            {
                vDropGroup = new string[] { dropItem, dropItem };
            }
            else
            {
                vDropGroup = new string[] { dropItem };
            }

            // Finishing first closes the Result tab. The drop was already read, because curMission
            // is cleared here.
            MissionComplete(true);

            SendNotification("32-15", vDropGroup);
        });
        // The animation runs after the callbacks are wired, but the buttons stay hidden until its
        // end.
        startCoroutine(_showMissionResultENUM(bSuccess));
    }

    /// <summary>
    /// Fades the summary in step by step, counts up cures and rewards, and shows the outcome text.
    /// On failure it also shows the reward dropping to the failure amounts. It ends by fading in
    /// the OK or Gift1 button.
    /// </summary>
    public IEnumerator _showMissionResultENUM(bool bSuccess)
    {
        BaseContainer bc = m_ui.GetPanel(TAB_RESULT);
        GameObject goCityInfo = bc.GetWidget<Transform>("cityInfo").gameObject;
        GameObject goDoctorList = bc.GetWidget<Transform>("DoctorsList").gameObject;
        GameObject goResultBoard = bc.GetWidget<Transform>("resultBoard").gameObject;
        GameObject goSlide = bc.GetWidget<Transform>("slide2").gameObject;
        GameObject goButton = bc.GetWidget<Transform>(bSuccess ? "btnGift1" : "btnOk").gameObject;

        // A near-instant fade to 0 hides everything before the staged fade-ins below.
        TweenAlpha.Begin(goCityInfo, 0.01f, 0);
        TweenAlpha.Begin(goDoctorList, 0.01f, 0);
        TweenAlpha.Begin(goResultBoard, 0.01f, 0);
        TweenAlpha.Begin(goSlide, 0.01f, 0);
        TweenAlpha.Begin(goButton, 0.01f, 0);
        yield return new WaitForSeconds(0.1f);

        // Fade-in order: city and doctors, then the board 0.3 seconds later, then the slider.
        TweenAlpha.Begin(goCityInfo, 0.2f, 1);
        TweenAlpha.Begin(goDoctorList, 0.2f, 1);
        yield return new WaitForSeconds(0.3f);

        TweenAlpha.Begin(goResultBoard, 0.3f, 1);
        yield return new WaitForSeconds(0.1f);

        TweenAlpha.Begin(goSlide, 0.3f, 1);

        UISlider slide = bc.GetWidget<UISlider>("slide2");
        UILabel txtSlide = bc.GetWidget<UILabel>("slideLabel2");
        UILabel txtCoin = bc.GetWidget<UILabel>("txtCoin");
        UILabel txtButter = bc.GetWidget<UILabel>("txtButter");
        UILabel txtContribution = bc.GetWidget<UILabel>("txtContibution");
        UILabel txtJSWM = bc.GetWidget<UILabel>("txtJSWM");
        UILabel txtResult = bc.GetWidget<UILabel>("lbResult");
        //奖励判定
        int rCoinCount = m_pxEastWorldMissionProxy.GetRewardNum(curMission, RewardType.KULU, true);
        // The coin and butter amounts here are always the success amounts. On failure they are the
        // starting point of the drop.
        int rButterCount = m_pxEastWorldMissionProxy.GetRewardNum(curMission, RewardType.BUTTER, true);
        int targetNum = m_pxEastWorldMissionProxy.GetMissionCurePatientTargetNum(curMission);
        // The proxy gives the cure count for the outcome. It is shown as "count / target".
        int cureNum = m_pxEastWorldMissionProxy.GetMissionCurePatientNum(curMission, bSuccess);

        AudioClip ac = ResourceCache.Load<AudioClip>("Sounds/Di", true);

        // Success counts up in 100 steps of at least 0.01 seconds each, and each step lasts at
        // least one frame.
        if (bSuccess)
        {
            txtCoin.text = string.Format(msResultADD, 0);
            txtButter.text = string.Format(msResultADD, 0);
            txtContribution.text = string.Format(msResultADD, 0);
            txtJSWM.text = string.Format(msResultADD, 0);

            int iMax = 100;
            for (int i = 0; i < iMax; i++)
            {
                yield return new WaitForSeconds(0.01f);

                float fValue = (i * 1.0f / iMax);

                // Counts round down and stop one step short, so a cureNum of 50 shows 49 at i =
                // 99. The final values are then set exactly below.
                int iCount = Mathf.FloorToInt(cureNum * fValue);
                if (i % 3 == 0)
                {
                    AudioMgr.SharedInstance.PlaySound(ac, 0.5f, 1f);
                }


                slide.value = fValue;
                txtSlide.text = string.Format("{0} / {1}", iCount, targetNum);

                int rCoin = Mathf.FloorToInt(rCoinCount * fValue);
                int rButter = Mathf.FloorToInt(rButterCount * fValue);

                txtCoin.text = string.Format(msResultADD, rCoin);
                txtButter.text = string.Format(msResultADD, rButter);
            }

            // After the loop the exact totals replace the partial counts, along with fixed bonuses
            // of 2 and 1.
            txtSlide.text = string.Format("{0} / {1}", cureNum, targetNum);

            txtCoin.text = string.Format(msResultADD, rCoinCount);
            txtButter.text = string.Format(msResultADD, rButterCount);
            txtContribution.text = string.Format(msResultADD, 2);
            txtJSWM.text = string.Format(msResultADD, 1);
            slide.value = 1;
            yield return new WaitForSeconds(0.3f);
            txtResult.gameObject.SetActive(true);
            txtResult.text = Localization.Get("ew_127");
            txtResult.color = NGUIText.ParseColor("FFFF02", 0);

            AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Bell3", true), 0.65f, 1);

            yield return new WaitForSeconds(0.3f);

            // A big success pops in its icon, scaling it from 3 down to 1.8048 over 0.1 seconds.
            if (m_pxEastWorldMissionProxy.GetMissionBigSuccess(curMission))
            {
                UISprite iconBig = bc.GetWidget<UISprite>("iconBigSuccess");
                iconBig.gameObject.SetActive(true);
                iconBig.transform.localScale = new Vector3(3, 3, 1);
                TweenScale.Begin(iconBig.gameObject, 0.1f, new Vector3(1.8048f, 1.8048f, 1));
            }
        }
        else
        {
            txtCoin.text = string.Format(msResultADD, rCoinCount);
            txtButter.text = string.Format(msResultADD, rButterCount);
            txtContribution.text = string.Format(msResultADD, 3);
            txtJSWM.text = string.Format(msResultADD, 1);
            // Failure fills the slider only up to cureNum / targetNum. With 12 of 40 it stops near
            // 0.3.
            int iMax = 30;
            float fTarget = ((float)cureNum / (float)targetNum);
            for (int i = 0; i < iMax; i++)
            {
                yield return new WaitForSeconds(0.01f);

                float fValue = (i * 1.0f / iMax);

                int iCount = Mathf.FloorToInt(cureNum * fValue);

                if (i % 3 == 0)
                {
                    AudioMgr.SharedInstance.PlaySound(ac, 0.5f, 1f);
                }

                slide.value = fValue * fTarget;
                txtSlide.text = string.Format("{0} / {1}", iCount, targetNum);
            }

            yield return new WaitForSeconds(0.3f);

            txtResult.gameObject.SetActive(true);
            txtResult.text = Localization.Get("ew_128");
            txtResult.color = NGUIText.ParseColor("F85757", 0);

            AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/kill_spy", true), 0.65f, 1);

            yield return new WaitForSeconds(0.2f);

            bc.GetWidget("Tips").SetEnable(true);

            yield return new WaitForSeconds(0.3f);

            // The success amounts count down to the failure amounts over 31 steps, from j = 30 to
            // 0.
            int jMax = 30;
            int rCoinF = m_pxEastWorldMissionProxy.GetRewardNum(curMission, RewardType.KULU, false);
            int rButterF = m_pxEastWorldMissionProxy.GetRewardNum(curMission, RewardType.BUTTER, false);

            for (int j = jMax; j >= 0; j--)
            {
                yield return new WaitForSeconds(0.01f);

                float fValue = (j * 1.0f / jMax);

                // The formula is failure + floor((success − failure) × j / 30). With 100 and 40 at
                // j = 15, it shows 40 + 30 = 70.
                int rCoin = rCoinF + Mathf.FloorToInt((rCoinCount - rCoinF) * fValue);
                int rButter = rButterF + Mathf.FloorToInt((rButterCount - rButterF) * fValue);

                txtCoin.text = string.Format(msResultADD, rCoin);
                txtButter.text = string.Format(msResultADD, rButter);

            }
            // The display ends exactly on the failure amounts, with both bonuses at 0.
            txtCoin.text = string.Format(msResultADD, rCoinF);
            txtButter.text = string.Format(msResultADD, rButterF);
            txtContribution.text = string.Format(msResultADD, 0);
            txtJSWM.text = string.Format(msResultADD, 0);
        }





        yield return new WaitForSeconds(0.3f);

        // The button chosen at the start becomes usable only now. It is Gift1 on success and OK on
        // failure.
        goButton.SetActive(true);
        // "lbDouble" appears on a big success, which matches the doubled drop group queued by
        // Gift1.
        bc.GetWidget("lbDouble").SetEnable(m_pxEastWorldMissionProxy.GetMissionBigSuccess(curMission));
        TweenAlpha.Begin(goButton, 0.2f, 1);
    }

    public void Test()
    {
        // Opens the gift tab directly, going through the same close handling as any other tab
        // switch.
        showWindowType(UIType.Gift);
    }
}
