/*
 * Drives a popup that lets the player build the next unbuilt construction of a city, using PureMVC
 * notifications for input. When a city arrives on "32-17", one of three panels is chosen. The ask
 * panel offers a free-build attempt or a paid build. The building panel shows progress and offers
 * gem or video-ad speed-ups. The cooldown panel shows a shared six-hour timer. Each panel targets
 * the first entry of the city's m_Construction that is not yet in the save's m_roadStatus.
 * n_cityInfo and canShow gate the periodic countdown refresh, and OnReturn clears the city to end
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class EastWorldBuildMediator : BaseMediator
{
    /// <summary>
    /// City currently shown; it is set by "32-17" and cleared by OnReturn, so while it is null no
    /// countdown refresh runs and a pending free-build roll is abandoned.
    /// </summary>
    protected CityInfoVO n_cityInfo;
    protected bool canShow = false; //倒计时读秒有关。进入后也会读秒，但是免费后也要读。实际上只有这个能读了

    /// <summary>
    /// Costs of the pending build, filled by btnMoney with the real prices or by FreeBuild with
    /// zero, and charged by StartBuild.
    /// </summary>
    Price m_coinCost;
    Price m_butterCost;
    /// <summary>
    /// Registers under the name "EastWorldBuildUI" and keeps the given GameObject as the view.
    /// </summary>
    public EastWorldBuildMediator(GameObject viewComponent) : base("EastWorldBuildUI", viewComponent)
    {
        m_viewObject = viewComponent;
    }

    public override IList<string> ListNotificationInterests()
    {
        // These four names are the only ones HandleNotification reacts to; any others fall to its
        // empty default branch.
        return new List<string> {
                "32-17",
                "01-08",
                "01-05",
                "33-13",
            };
    }

    public override void OnRegister()
    {
        // The UI is initialised before the listed proxies are set up.
        initUI();
        initProxy("proxy_save_data", "proxy_eastworld_mission", "proxy_profile", "proxy_doctor", "proxy_ad");
    }

    public override void HandleNotification(INotification notification)
    {
        switch (notification.Name)
        {
            // Picks the panel: a build already running for this city gives "2", otherwise the
            // build cooldown gives "3", otherwise "1". The cooldown query takes no city id, so one
            // cooldown blocks every city.
            case "32-17":
                n_cityInfo = notification.Body as CityInfoVO;
                if (m_pxEastWorldMissionProxy.isBuildStatus(n_cityInfo.m_ID))
                {
                    Init("2");
                }
                else if (m_pxEastWorldMissionProxy.isBuildCD())
                {
                    Init("3");
                }
                else
                {
                    Init("1");
                }
                // Both refreshes return early unless their state is active, so calling both here
                // is harmless and fills the labels before the UI is shown.
                RefreshBuildingTime();
                RefreshCDTime();
                showUI();
                break;
            case "01-08":
                OnReturn();
                break;
            case "01-05":
                // Refreshes run only while a city is open and canShow is set. FreeBuild clears
                // canShow, so the result screen of a free attempt is not overwritten by the
                // cooldown countdown.
                if (n_cityInfo != null && canShow)
                {
                    if (m_pxEastWorldMissionProxy.isBuildStatus(n_cityInfo.m_ID))
                    {
                        RefreshBuildingTime();
                    }
                    if (m_pxEastWorldMissionProxy.isBuildCD())
                    {
                        RefreshCDTime();
                    }
                }
                break;
            case "33-13":
                // A build-status change closes the popup only when it belongs to the open city;
                // any cooldown change closes it unconditionally.
                if (m_isShow)
                {
                    if (notification.Type == "buildStatus")
                    {
                        EastWorldBuildStatusVO tmp = notification.Body as EastWorldBuildStatusVO;
                        if (tmp.m_cityID == n_cityInfo.m_ID)
                        {
                            OnReturn();
                        }
                    }
                    else if (notification.Type == "buildCD")
                    {
                        OnReturn();
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Clearing n_cityInfo first stops the countdown ticks and makes a running startApply coroutine
    /// bail out before rolling.
    /// </summary>
    protected void OnReturn()
    {
        n_cityInfo = null;
        returnUI("32-18");
    }
    /// <summary>
    /// "1" is the ask panel, "2" the building panel and "3" the cooldown panel. Each branch enables
    /// one of the four panel groups and rebinds its buttons. Every branch sets canShow so countdown
    /// refresh resumes.
    /// </summary>
    protected void Init(string _type)
    {
        Debug.Log(_type);
        canShow = true;
        if (_type == "1")
        {
            m_ui.GetWidget("buildAsk").SetEnable(true);
            m_ui.GetWidget("buildMoney").SetEnable(false);
            m_ui.GetWidget("buildBuilding").SetEnable(false);
            m_ui.GetWidget("buildApply").SetEnable(false);

            m_ui.GetWidget("btnOk").SetButtonCallback(() =>
            {
                // The two-second apply animation is a coroutine, so it is started on
                // GameFacade.Instance.
                GameFacade.Instance.StartCoroutine(startApply());
            });
            m_ui.GetWidget("btnMoney").SetButtonCallback(() =>
            {
                btnMoney();
            });
        }
        else if (_type == "2")
        {
            m_ui.GetWidget("buildAsk").SetEnable(false);
            m_ui.GetWidget("buildMoney").SetEnable(false);
            m_ui.GetWidget("buildBuilding").SetEnable(true);
            m_ui.GetWidget("buildApply").SetEnable(false);

            m_ui.GetWidget("btnOk3").SetButtonCallback(() =>
            {
                hideUI();
                // The gem price covers only the remaining time of the first unbuilt construction.
                // Example: ConstructTime 3600 and 1000 seconds elapsed gives restTime 2600, priced
                // by GetTimeCost.
                EastWorldBuildStatusVO tmpBuildStatusVO = m_pxEastWorldMissionProxy.GetBuildStatusById(n_cityInfo.m_ID);
                Price inst_buildPrice = new Price(0, Price.PriceType.GEM);
                float restTime = 0f;
                for (int i = 0; i < n_cityInfo.m_Construction.Length; i++)
                {
                    if (!m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_roadStatus.Contains(n_cityInfo.m_Construction[i]))
                    {
                        double queueTime = m_pxProfile.PROFILE_VO.m_time - tmpBuildStatusVO.m_startTime;
                        restTime = n_cityInfo.m_ConstructTime[i] - (int)queueTime;
                        inst_buildPrice._value = m_pxProfile.GetTimeCost(restTime);
                        break;
                    }
                }
                SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("ew_143"), inst_buildPrice._value), () =>
                {
                    m_pxProfile.SpendMoney(inst_buildPrice);
                    // Moving the start time back by restTime makes elapsed time equal
                    // ConstructTime, so the build reads as finished. In the example the start
                    // moves back 2600 seconds, and elapsed becomes 3600.
                    tmpBuildStatusVO.m_startTime -= restTime;
                    resumeUI();
                    OnReturn();
                }, () =>
                {
                    resumeUI();
                }, false).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
                
            });
            
            // The ad button is shown only if the channel allows video ads, and is clickable only
            // while the ad proxy permits another "EwAdBuildSpeedUp" view.
            m_ui.GetWidget("btnSpeed1").SetEnable(GameChannelMgr.SharedInstance.AllowVideoAD);
            m_ui.GetWidget("btnSpeed1").SetButtonEnable(m_pxAd.CanWatchVideoAd(0, true, "EwAdBuildSpeedUp"));
            m_ui.GetWidget("btnSpeed1").SetButtonCallback(() =>
            {
                m_pxAd.ShowVideoAd(() =>
                {
                    // Build status is re-checked after the ad, because the build may have ended
                    // while the ad played.
                    if (m_pxEastWorldMissionProxy.isBuildStatus(n_cityInfo.m_ID))
                    {
                        EastWorldBuildStatusVO tmpBuildStatusVO = m_pxEastWorldMissionProxy.GetBuildStatusById(n_cityInfo.m_ID);
                        // A watched ad shifts the start back by 7200 seconds, two hours of
                        // progress.
                        tmpBuildStatusVO.m_startTime = tmpBuildStatusVO.m_startTime - 3600 * 2;
                        SendNotification("17-01", new EventsInfo("AD=>EastWorld", "buildCD"));
                    }
                }, null);
            });
            // With the ad button visible, the OK button shifts left to x = -213 to sit beside it;
            // otherwise it is centred at x = 0. The same layout rule repeats for the cooldown
            // panel and startApply.
            if (m_ui.GetWidget<Transform>("btnSpeed1").gameObject.activeSelf)
            {
                m_ui.GetWidget<Transform>("btnOk3").transform.localPosition = new Vector3(-213f, -422f, 0f);
            }
            else
            {
                m_ui.GetWidget<Transform>("btnOk3").transform.localPosition = new Vector3(0f, -422f, 0f);
            }
        }
        else if (_type == "3")
        {
            m_ui.GetWidget("buildAsk").SetEnable(false);
            m_ui.GetWidget("buildMoney").SetEnable(false);
            m_ui.GetWidget("buildBuilding").SetEnable(false);
            m_ui.GetWidget("buildApply").SetEnable(true);

            // The cooldown panel reuses the apply group, re-enabling the parts startApply hid and
            // restoring the OK button to open the paid-build panel.
            m_ui.GetWidget("applyInfo").SetEnable(true);
            m_ui.GetWidget("applyInfo").SetValue(Localization.Get("ew_18"));
            m_ui.GetWidget("slideIcon").SetEnable(true);
            m_ui.GetWidget("btnOk4").SetEnable(true);
            m_ui.GetWidget("Doctor").SetEnable(false);
            m_ui.GetWidget("txtButton4").SetValue(Localization.Get("ew_11"));

            m_ui.GetWidget("btnOk4").SetButtonCallback(() =>
            {
                btnMoney();
            });

            m_ui.GetWidget("slideLabel2").SetEnable(true);
            m_ui.GetWidget("btnSpeed2").SetEnable(true);
            m_ui.GetWidget("btnSpeed2").SetEnable(GameChannelMgr.SharedInstance.AllowVideoAD);
            m_ui.GetWidget("btnSpeed2").SetButtonEnable(m_pxAd.CanWatchVideoAd(0, true, "EwAdBuildSpeedUp"));
            m_ui.GetWidget("btnSpeed2").SetButtonCallback(() =>
            {
                m_pxAd.ShowVideoAd(() =>
                {
                    // Cooldown is re-checked after the ad, and two hours are taken off the shared
                    // cooldown's start time.
                    if (m_pxEastWorldMissionProxy.isBuildCD())
                    {
                        EastWorldBuildStatusVO tmpBuildStatusVO = m_pxEastWorldMissionProxy.GetBuildCD();
                        tmpBuildStatusVO.m_startTime = tmpBuildStatusVO.m_startTime - 3600 * 2;
                        SendNotification("17-01", new EventsInfo("AD=>EastWorld", "sleepCD"));
                    }
                }, null);
            });
            if (m_ui.GetWidget<Transform>("btnSpeed2").gameObject.activeSelf)
            {
                m_ui.GetWidget<Transform>("btnOk4").transform.localPosition = new Vector3(-213f, -422f, 0f);
            }
            else
            {
                m_ui.GetWidget<Transform>("btnOk4").transform.localPosition = new Vector3(0f, -422f, 0f);
            }
        }
    }

    /// <summary>
    /// Switches to the cooldown panel after a 0.01 second wait rather than directly inside the
    /// button callback. It is used after a failed free attempt.
    /// </summary>
    IEnumerator btnMoneyIE()
    {
        yield return new WaitForSeconds(0.01f);
        Init("3");
    }

    /// <summary>
    /// Closes the popup after the same short wait. It is used after a successful free attempt.
    /// </summary>
    IEnumerator btnReturnIE()
    {
        yield return new WaitForSeconds(0.01f);
        OnReturn();
    }
    /// <summary>
    /// Runs the free-build attempt. It shows the apply panel with the player's avatar doctor, fills
    /// the slider over about two seconds, then calls FreeBuild to roll. The OK button stays hidden
    /// until the roll is done.
    /// </summary>
    protected IEnumerator startApply()
    {
        m_ui.GetWidget("buildAsk").SetEnable(false);
        m_ui.GetWidget("buildMoney").SetEnable(false);
        m_ui.GetWidget("buildBuilding").SetEnable(false);
        m_ui.GetWidget("buildApply").SetEnable(true);

        m_ui.GetWidget("applyInfo").SetEnable(false);
        m_ui.GetWidget("slideIcon").SetEnable(false);
        m_ui.GetWidget("btnOk4").SetEnable(false);
        m_ui.GetWidget("txtButton4").SetValue(Localization.Get("text_63"));
        m_ui.GetWidget<UISlider>("slide2").value = 0;
        m_ui.GetWidget("slideLabel2").SetEnable(true);
        m_ui.GetWidget("slideLabel2").SetValue(Localization.Get("ew_17"));

        DoctorVO tmpDoctorVO = m_pxDoctor.GetDoctorById(m_pxProfile.PROFILE_VO.m_avatarDoctor);
        m_ui.GetWidget<Doctor>("Doctor").SetAvatar(tmpDoctorVO);
        m_ui.GetWidget("Doctor").SetEnable(true);
        m_ui.GetWidget("btnSpeed2").SetEnable(false);
        if (m_ui.GetWidget<Transform>("btnSpeed2").gameObject.activeSelf)
        {
            m_ui.GetWidget<Transform>("btnOk4").transform.localPosition = new Vector3(-213f, -422f, 0f);
        }
        else
        {
            m_ui.GetWidget<Transform>("btnOk4").transform.localPosition = new Vector3(0f, -422f, 0f);
        }

        //读条2s
        float time = 2;
        float step = 0.03f;
        // count = (int)(2 / 0.03) = 66 steps. Each step adds 1/66 to the slider and waits 2/66 ≈
        // 0.03 seconds, so the bar reaches about 1 after two seconds.
        int count = (int)(time / step);
        float all = 0;
        // The city at the start is remembered. If the popup was closed or another city was opened
        // during the wait, n_cityInfo differs and no roll happens.
        CityInfoVO applyCity = n_cityInfo;
        for (int i = 0; i < count; i++)
        {
            all += 1f / count;
            m_ui.GetWidget<UISlider>("slide2").value = all;
            yield return new WaitForSeconds(time / count);
        }
        if (n_cityInfo != applyCity)
        {
            yield break;
        }
        m_ui.GetWidget("slideLabel2").SetEnable(false);
        FreeBuild();
    }

    /// <summary>
    /// Rolls the free build for the first unbuilt construction only. Success starts the build at
    /// zero cost, and failure offers the paid panel. Either way the shared build cooldown starts.
    /// </summary>
    protected void FreeBuild()
    {
        canShow = false;
        for (int i = 0; i < n_cityInfo.m_Construction.Length; i++)
        {
            if (!m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_roadStatus.Contains(n_cityInfo.m_Construction[i]))
            {
                // Range with integer bounds excludes the upper one, so roll is 1 to 1,000,000 and
                // m_FreeProbability is in parts per million. For example, 250000 succeeds when
                // roll ≤ 250000, a 25% chance.
                int roll = UnityEngine.Random.Range(1, 1000001);
                if (roll <= n_cityInfo.m_FreeProbability[i])
                {
                    GameObject freeEffect = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/TrainingSuccessEffect", "GameUI");
                    // The effect is parented to the doctor avatar with reset local transform and
                    // destroyed after two seconds.
                    freeEffect.transform.parent = m_ui.GetWidget<Transform>("Doctor");
                    freeEffect.transform.localRotation = Quaternion.identity;
                    freeEffect.transform.localPosition = Vector3.zero;
                    freeEffect.transform.localScale = Vector3.one;
                    UnityEngine.Object.Destroy(freeEffect, 2f);
                    
                    
                    m_ui.GetWidget("applyInfo").SetEnable(true);
                    m_ui.GetWidget("applyInfo").SetValue(Localization.Get("ew_19"));
                    m_coinCost = new Price(0, 0);
                    m_butterCost = new Price(0, Price.PriceType.BUTTER);
                    // Zero costs are set just above, so StartBuild charges nothing. Passing false
                    // keeps the popup open to show the success text until OK is pressed.
                    StartBuild(false);
                    m_ui.GetWidget("btnOk4").SetEnable(true);
                    m_ui.GetWidget("btnOk4").SetButtonCallback(() =>
                    {
                        GameFacade.Instance.StartCoroutine(btnReturnIE());
                    });
                }
                else
                {
                    GameObject freeEffect = ObjectPool.SharedInstance.CreateGO("Prefabs/Effect/TrainingFailEffect", "GameUI");
                    freeEffect.transform.parent = m_ui.GetWidget<Transform>("Doctor");
                    freeEffect.transform.localRotation = Quaternion.identity;
                    freeEffect.transform.localPosition = Vector3.zero;
                    freeEffect.transform.localScale = Vector3.one;
                    UnityEngine.Object.Destroy(freeEffect, 2f);


                    m_ui.GetWidget("applyInfo").SetEnable(true);
                    m_ui.GetWidget("applyInfo").SetValue(Localization.Get("ew_20"));
                    m_ui.GetWidget("btnOk4").SetEnable(true);
                    m_ui.GetWidget("btnOk4").SetButtonCallback(() =>
                    {
                        GameFacade.Instance.StartCoroutine(btnMoneyIE());
                    });
                }

                // The cooldown starts after either outcome, so a failed roll cannot be retried at
                // once.
                m_pxEastWorldMissionProxy.StartBuildCD();

                break;
            }
        }
    }

    /// <summary>
    /// Marks the city as building, charges m_coinCost and subtracts m_butterCost from butter. It
    /// then sends a "17-01" event carrying city id and both amounts, and a "33-12" notification.
    /// With the default isReturn the popup closes.
    /// </summary>
    protected void StartBuild(bool isReturn = true)
    {
        m_pxEastWorldMissionProxy.StartBuildStatus(n_cityInfo.m_ID);
        m_pxProfile.SpendMoney(m_coinCost);
        m_pxProfile.UpdateButter(-m_butterCost._value);
        EventsInfo info = new EventsInfo("EastBuild", n_cityInfo.m_ID);
        info.m_param["cityId"] = n_cityInfo.m_ID;
        info.m_param["CoinCount"] = m_coinCost._value.ToString();
        info.m_param["ButterCount"] = m_butterCost._value.ToString();
        SendNotification("17-01", info);
        SendNotification("33-12");
        if(isReturn)
            OnReturn();
    }

    /// <summary>
    /// Fills the paid-build panel from the first unbuilt construction's coin cost, butter cost and
    /// build time. It also stores those costs for StartBuild.
    /// </summary>
    protected void btnMoney()
    {
        m_ui.GetWidget("buildAsk").SetEnable(false);
        m_ui.GetWidget("buildMoney").SetEnable(true);
        m_ui.GetWidget("buildBuilding").SetEnable(false);
        m_ui.GetWidget("buildApply").SetEnable(false);
        for (int i = 0; i < n_cityInfo.m_Construction.Length; i++)
        {
            if (!m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_roadStatus.Contains(n_cityInfo.m_Construction[i]))
            {
                m_ui.GetWidget<UILabel>("butterLabel").text = ChineseNumberConvert.ToNumber(n_cityInfo.m_ButterCost[i]);
                m_ui.GetWidget<UILabel>("moneyLabel").text = ChineseNumberConvert.ToNumber(n_cityInfo.m_CoinCost[i]);
                int time_hour;
                int time_minute;
                int time_second;
                // Example: ConstructTime 5400 splits into 1 hour, 30 minutes, 0 seconds for the
                // label.
                GameUtils.SecondToTimeFormat(n_cityInfo.m_ConstructTime[i], out time_hour, out time_minute, out time_second);
                string timeStr = GameUtils.GetTimeString(time_second, time_minute, time_hour);
                m_ui.GetWidget("timeLabel").SetValue(timeStr);
                bool canAfford = true;
                // A cost shows red when the player has less than it. Butter is compared with the
                // profile's m_researchPoint. The confirm button is enabled only when both costs
                // are covered.
                if (n_cityInfo.m_CoinCost[i] <= m_pxProfile.PROFILE_VO.m_coin)
                {
                    m_ui.GetWidget<UILabel>("moneyLabel").color = Color.white;
                }
                else
                {
                    m_ui.GetWidget<UILabel>("moneyLabel").color = Color.red;
                    canAfford = false;
                }

                if (n_cityInfo.m_ButterCost[i] <= m_pxProfile.PROFILE_VO.m_researchPoint)
                {
                    m_ui.GetWidget<UILabel>("butterLabel").color = Color.white;
                }
                else
                {
                    m_ui.GetWidget<UILabel>("butterLabel").color = Color.red;
                    canAfford = false;
                }
                m_ui.GetWidget("btnOk2").SetButtonEnable(canAfford);
                m_coinCost = new Price(n_cityInfo.m_CoinCost[i], 0);
                m_butterCost = new Price(n_cityInfo.m_ButterCost[i], Price.PriceType.BUTTER);
                break;
            }
        }

        // Both callbacks are bound even if every construction is built, in which case the labels
        // and stored costs keep their earlier values.
        m_ui.GetWidget("btnOk2").SetButtonCallback(() =>
        {
            StartBuild();
        });
        m_ui.GetWidget("btnCancel").SetButtonCallback(() => 
        { 
            OnReturn();
        });
    }

    #region refresh
    /// <summary>
    /// Shows the remaining build time and progress of the first unbuilt construction, measured from
    /// the build's start time to the profile's current time.
    /// </summary>
    protected void RefreshBuildingTime()
    {
        if (n_cityInfo == null)
        {
            return;
        }
        if (!m_pxEastWorldMissionProxy.isBuildStatus(n_cityInfo.m_ID))
        {
            return;
        }
        if (m_pxEastWorldMissionProxy.isBuildStatus(n_cityInfo.m_ID))
        {
            EastWorldBuildStatusVO tmpBuildStatusVO = m_pxEastWorldMissionProxy.GetBuildStatusById(n_cityInfo.m_ID);
            for (int i = 0; i < n_cityInfo.m_Construction.Length; i++)
            {
                if (!m_pxEastWorldMissionProxy.EASTWORLDSAVE.m_roadStatus.Contains(n_cityInfo.m_Construction[i]))
                {
                    double time = m_pxProfile.PROFILE_VO.m_time - tmpBuildStatusVO.m_startTime;
                    int hour, minute, second;
                    GameUtils.SecondToTimeFormat(n_cityInfo.m_ConstructTime[i] - (int)time, out hour, out minute, out second); //(int)都市修建-自然时间流逝
                    string str = GameUtils.GetTimeString(second, minute, hour); 
                    m_ui.GetWidget("slideLabel").SetValue(str);
                    // Example: ConstructTime 3600 and 900 seconds elapsed gives label 0:45:00 and
                    // slider 0.25.
                    m_ui.GetWidget<UISlider>("slide").value = (float)time / n_cityInfo.m_ConstructTime[i];   
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same calculation as RefreshBuildingTime, but against the shared cooldown and a fixed length.
    /// </summary>
    protected void RefreshCDTime()
    {
        if (n_cityInfo == null)
        {
            return;
        }
        if (!m_pxEastWorldMissionProxy.isBuildCD())
        {
            return;
        }
        EastWorldBuildStatusVO tmpBuildStatusVO = m_pxEastWorldMissionProxy.GetBuildCD();
        double time = m_pxProfile.PROFILE_VO.m_time - tmpBuildStatusVO.m_startTime; //当前时间 - CD开始时间戳(6hours)
        int hour, minute, second;
        int cdTime = 21600; //6hours
        // Example: 5400 seconds into the 21600 second cooldown leaves 16200 seconds, shown as
        // 4:30:00, with the slider at 0.25.
        GameUtils.SecondToTimeFormat(cdTime - (int)time, out hour, out minute, out second);
        string str = GameUtils.GetTimeString(second, minute, hour); //hour、minute、second
        m_ui.GetWidget("slideLabel2").SetValue(str);
        m_ui.GetWidget<UISlider>("slide2").value = (float)time / (cdTime);
    }
    #endregion
}
