/*
 * Rebuilds the game's scheduled Android local notifications from current game state.
 * SetOnNotifications first cancels every id saved in the settings through CleanNotifications. It
 * then checks each enabled reminder category, works out the seconds until that event from other
 * proxies, and hands the result to ScheduleNotification. ScheduleNotification raises short delays,
 * drops pushes that would land at night, and appends the manager's returned id to the saved
 * settings list. That id list in SettingsVO is the state shared by scheduling and cancelling, and
 * none of the three operations touches it until Regist has been called.
 */
using UnityEngine;
using System;
using SA.Common.Pattern;

public class NotificationProxy : PureMVC.Patterns.Proxy
{
    public new const string NAME = "proxy_notification";

    /// <summary>
    /// Smallest delay in seconds handed to the notification manager; shorter or negative times are
    /// raised to it, so an event due in 40 s is pushed after 300 s.
    /// </summary>
    public const long MIN_PUSH_DELAY_TIME = 300;
    /// <summary>
    /// Set only by Regist; while false, CleanNotifications, SetOnNotifications and
    /// ScheduleNotification return without doing anything.
    /// </summary>
    protected bool m_hasRegist;

    public NotificationProxy() : base(NAME)
    {
    }

	public void Regist() {
		m_hasRegist = true;
	}

    /// <summary>
    /// Depends only on the map proxy's CUR_MAX_REGION being above zero; registration and
    /// notification settings play no part.
    /// </summary>
    public bool IsIosNotificationAvailable()
    {
        MapRegionProxy MapProxy = Facade.RetrieveProxy(MapRegionProxy.NAME) as MapRegionProxy;
        return MapProxy.CUR_MAX_REGION > 0;
    }

    /// <summary>
    /// Cancels each id that ScheduleNotification stored, then empties the list so the next pass
    /// starts from nothing; the list belongs to the save data object.
    /// </summary>
    public void CleanNotifications() {
		if ( !m_hasRegist ) return;

        SaveDataProxy saveProxy = Facade.RetrieveProxy(SaveDataProxy.NAME) as SaveDataProxy;
        SettingsVO settings = saveProxy.m_allSavedata.m_settingsVO;

        for (int i = 0; i < settings.m_notificationIds.Count; i++)
        {
			AndroidNotificationManager.Instance.CancelLocalNotification(settings.m_notificationIds[i], true);
        }

        settings.m_notificationIds.Clear();
    }

    public void SetOnNotifications()
    {
		if ( !m_hasRegist ) return;

        // Cancelling first means repeated calls replace the earlier pushes instead of adding to
        // them.
        CleanNotifications();

        SaveDataProxy saveProxy = Facade.RetrieveProxy(SaveDataProxy.NAME) as SaveDataProxy;
        SickroomProxy sickProxy = Facade.RetrieveProxy(SickroomProxy.NAME) as SickroomProxy;
        ProfileProxy profileProxy = Facade.RetrieveProxy(ProfileProxy.NAME) as ProfileProxy;
        DealProxy dealProxy = Facade.RetrieveProxy(DealProxy.NAME) as DealProxy;
        MissionProxy missionProxy = Facade.RetrieveProxy(MissionProxy.NAME) as MissionProxy;
        DailyBonusProxy dailyBonusProxy = Facade.RetrieveProxy(DailyBonusProxy.NAME) as DailyBonusProxy;
        TroubleProxy troubleProxy = Facade.RetrieveProxy(TroubleProxy.NAME) as TroubleProxy;
        EastWorldMissionProxy ewMissionProxy = Facade.RetrieveProxy(EastWorldMissionProxy.NAME) as EastWorldMissionProxy;

        SettingsVO settings = saveProxy.m_allSavedata.m_settingsVO;
        // Room-treatment reminders are skipped in auto-harvest mode, and the auto-done reminder is
        // scheduled only in it.
        bool isAutoMode = profileProxy.InAutoHarvestMode(); 

        long max = -1;
        long time;
        // Incremented once per scheduling call and passed as the id argument.
        int idx = 0;

        // push all room
        if (settings.m_pushAllRoomOn && !isAutoMode)
        {
            // Finds the latest finish among rooms being treated with a doctor; remaining seconds
            // are theory working time minus processed time, rounded up, e.g. 125.2 - 20 gives 106.
            max = -1;
            foreach (SickroomStatusVO info in sickProxy.SICKROOM_STATUS_LIST)
            {
                if (info.m_status == SickroomStatus.Treating && !string.IsNullOrEmpty(info.m_doctor))
                {
                    time = (long)Math.Ceiling(sickProxy.GetTheoryWorkingTime(info.m_id) - info.m_processTime);
                    if (time > max) max = time;
                }
            }

            string[] allRoomTexts = new string[]
            {
                "text_242", "leo_122", "leo_123", "leo_124", "leo_125", "leo_126"
            };

            // max stays -1 when no room qualifies, and rooms already past their time give
            // non-positive values, so neither case schedules anything.
            if (max > 0)
            {
                // Random.Range with int arguments excludes the upper bound, so any of the six keys
                // can be picked.
                ScheduleNotification(max, Localization.Get("text_241"), Localization.Get(allRoomTexts[UnityEngine.Random.Range(0, allRoomTexts.Length)]),
                    Localization.Get("text_246"), idx++);
            }
        }

        // push first room
        if (settings.m_pushFirstRoomOn && !isAutoMode)
        {
            // Starting at long.MaxValue lets the first qualifying room lower it. Unlike the
            // all-room case, a non-positive earliest time is still scheduled and then raised to
            // the minimum delay.
            max = long.MaxValue;
            foreach (SickroomStatusVO info in sickProxy.SICKROOM_STATUS_LIST)
            {
                if (info.m_status == SickroomStatus.Treating && !string.IsNullOrEmpty(info.m_doctor))
                {
                    time = (long)Math.Ceiling(sickProxy.GetTheoryWorkingTime(info.m_id) - info.m_processTime);
                    if (time < max) max = time; 
                }
            }

            string[] firstRoomTexts = new string[]
            {
                "text_243", "leo_127", "leo_128", "leo_129"
            };

            if (max < long.MaxValue)
            {
                ScheduleNotification(max, Localization.Get("text_241"), Localization.Get(firstRoomTexts[UnityEngine.Random.Range(0, firstRoomTexts.Length)]),
                    Localization.Get("text_246"), idx++);
            }
        }

        // push building done
        if (settings.m_pushBuildingDoneOn)
        {
            // One push per room under construction, due after its building time minus the time
            // already processed.
            foreach (SickroomStatusVO info in sickProxy.SICKROOM_STATUS_LIST)
            {
                if (info.m_status == SickroomStatus.Building)
                {
                    time = (long)Math.Ceiling(sickProxy.GetSickroomById(info.m_id).m_buildingTime - info.m_processTime);
                    ScheduleNotification(time, Localization.Get("text_241"), Localization.Get("text_244"), Localization.Get("text_246"), idx++);
                }
            }
        }

        // push auto done
        if (settings.m_pushAutoDoneOn && isAutoMode)
        {
            time = (long)Math.Ceiling(profileProxy.PROFILE_VO.m_autoHavestTime - profileProxy.PROFILE_VO.m_time);
            // Only scheduled when more than 5 seconds remain.
            if (time > 5)
            {
                ScheduleNotification(time, Localization.Get("text_241"), Localization.Get("text_245"), Localization.Get("text_246"), idx++);
            }
        }

        // push old peter appear
        if (settings.m_pushOldPeterAppearOn && !dealProxy.IsBeggarAppear() && dealProxy.APPEAR_REST_TIME < 180000d)
        {
            // Reached only when the deal character is not currently shown and its remaining appear
            // time is under 180000 seconds.
            string[] oldPeterTexts = new string[]
            {
                "text_407", "leo_130", "leo_131", "leo_132", "leo_133"
            };

            time = (long)Math.Ceiling(dealProxy.APPEAR_REST_TIME);
            ScheduleNotification(time, Localization.Get("text_241"), 
                Localization.Get(oldPeterTexts[UnityEngine.Random.Range(0, oldPeterTexts.Length)]), Localization.Get("text_246"), idx++);
        }

        // push upgrade done
        if (settings.m_pushUpgradeDoneOn)
        {
            SickroomVO sickroom = null;
            foreach (SickroomStatusVO info in sickProxy.SICKROOM_STATUS_LIST)
            {
                if (info.m_status == SickroomStatus.Upgrading)
                {
                    sickroom = sickProxy.GetSickroomById(info.m_id);
                    // The cast truncates instead of rounding up as the other room cases do, e.g.
                    // 99.8 becomes 99.
                    time = (long)(sickProxy.GetUpgradeTime(sickroom, info) - info.m_processTime);
                    ScheduleNotification(time, Localization.Get("text_241"), Localization.Get("leo_240"), Localization.Get("text_246"), idx++);
                }
            }
        }

        // push urgency mission start
        if (settings.m_pushUrgencyMissionStartOn)
        {
            // The refresh runs before the current and next missions are read; a push is scheduled
            // only when no mission is current but a next one exists.
            missionProxy.RefreshUrgencyMission();
            if (string.IsNullOrEmpty(missionProxy.CUR_URGENCY_MISSION) && !string.IsNullOrEmpty(missionProxy.NEXT_URGENCY_MISSION))
            {
                time = missionProxy.GetNextUrgencyMissionRestTime();
                ScheduleNotification(time, Localization.Get("text_241"), Localization.Get("text_618"), Localization.Get("text_246"), idx++);
            }
        }

        // push urgency mission expire
        if (settings.m_pushUrgencyMissionExpireOn)
        {
        }

        // push daily bonus
        if (!dailyBonusProxy.TodayFetched())
        {
            // Uses local time: before 22:00 a push is set for 22:00 today, e.g. at 18:30 the delay
            // is 12600 s.
            DateTime now = DateTime.Now;
            if (now.Hour < 22)
            {
                time = (long)(new DateTime(now.Year, now.Month, now.Day, 22, 0, 0).Subtract(now).TotalSeconds);
                ScheduleNotification(time, Localization.Get("text_241"), Localization.Get("text_619"), Localization.Get("text_246"), idx++);
            }
        }

        // push boss appear
        if (troubleProxy.haveappear)
        {
            // Seconds left of a 3000 s span counted from m_troubleDisAppearTime, e.g. m_time 1000
            // and disappear time 500 give 2500.
            time = 3000L - ((long)profileProxy.PROFILE_VO.m_time - (long)profileProxy.PROFILE_VO.m_troubleDisAppearTime);
            if (time > 0L)
            {
                ScheduleNotification(time, Localization.Get("text_241"), Localization.Get("lzl_ynts"), Localization.Get("text_246"), idx++);
            }
        }

        // push east world 
        if (settings.m_pushEastWorld)
        {
            // 强拆倒计时
            if (ewMissionProxy.EASTWORLDSAVE.m_buildStatus != null && ewMissionProxy.EASTWORLDSAVE.m_buildStatus.Count > 0)
            {
                foreach (EastWorldBuildStatusVO status in ewMissionProxy.EASTWORLDSAVE.m_buildStatus)
                {
                    // time stays 0 when every construction of the city is already in m_roadStatus,
                    // so no push; otherwise the first construction not in it gives its construct
                    // time minus the seconds elapsed since m_startTime.
                    time = 0;
                    EastWorldBuildStatusVO vo = status;
                    CityInfoVO city = ewMissionProxy.GetCityById(vo.m_cityID);
                    for (int i = 0; i < city.m_Construction.Length; i++)
                    {
                        if (!ewMissionProxy.EASTWORLDSAVE.m_roadStatus.Contains(city.m_Construction[i]))
                        {
                            double curTime = profileProxy.PROFILE_VO.m_time - vo.m_startTime;
                            time = city.m_ConstructTime[i] - (int)curTime;
                            break;
                        }
                    }
                    if (time > 0L)
                    {
                        this.ScheduleNotification(time, Localization.Get("text_241"), Localization.Get("ew_37"), Localization.Get("text_246"), idx++);
                    }
                }
            }

            if (ewMissionProxy.GetBuildCD() != null)
            {
                double curDoTime = profileProxy.PROFILE_VO.m_time - ewMissionProxy.GetBuildCD().m_startTime;
                // A 21600 s cooldown counted from the build CD's start time.
                int cd = 21600;
                time = (long)(cd - curDoTime);
                if (time > 0L)
                {
                    this.ScheduleNotification(time, Localization.Get("text_241"), Localization.Get("ew_38"), Localization.Get("text_246"), idx++);
                }
            }

            double curChange = profileProxy.PROFILE_VO.m_time - ewMissionProxy.EASTWORLDSAVE.m_refreshTime;
            // A 7200 s span counted from m_refreshTime.
            int cdChange = 7200;
            time = (long)(cdChange - curChange);
            if (time > 0L)
            {
                this.ScheduleNotification(time, Localization.Get("text_241"), Localization.Get("ew_36"), Localization.Get("text_246"), idx++);
            }

            // 封城倒计时
            time = (long)(ewMissionProxy.EASTWORLDSAVE.m_nextClusuTime - profileProxy.PROFILE_VO.m_time);
            // Seconds until m_nextClusuTime.
            if (time > 0L)
            {
                this.ScheduleNotification(time, Localization.Get("text_241"), Localization.Get("ew_117"), Localization.Get("text_246"), idx++);
            }

        }

        // push world dfpl mission check
        DateTime dt = DateTime.Now;
        // On Monday up to 20:59 nothing is scheduled. Otherwise the date moves ahead seven days
        // and then back to a Monday: a Wednesday gives the Monday five days later, and Monday at
        // 21:00 gives the following Monday. The push is set for 20:00 on that day.
        DateTime currentDt = DateTime.Now;

        // 如果不是周一,或已过20点,则安排下一个周一20点的推送
        if (dt.DayOfWeek == DayOfWeek.Monday && dt.Hour <= 20) { }
        else
        {
            currentDt = currentDt.AddDays(7);
            while (currentDt.DayOfWeek != DayOfWeek.Monday)
            {
                currentDt = currentDt.AddDays(-1);
            }
            currentDt = new DateTime(currentDt.Year, currentDt.Month, currentDt.Day, 20, 00, 00);
            TimeSpan ts = currentDt - dt;
            this.ScheduleNotification((long)ts.TotalSeconds, Localization.Get("text_241"), Localization.Get("leo_362"), Localization.Get("text_246"), idx++);
        }
    }

    /// <summary>
    /// Raises the delay to the minimum, drops pushes landing in the night window, then passes the
    /// delay as int seconds to the manager and records the returned id so CleanNotifications can
    /// cancel it.
    /// </summary>
    public void ScheduleNotification(long time, string title, string subTitle, string tickerText, int id)
    {
		if ( !m_hasRegist ) return;

        long delay = time;
        if (delay < MIN_PUSH_DELAY_TIME) delay = MIN_PUSH_DELAY_TIME;

        DateTime pushDateTime = DateTime.Now.AddSeconds(delay);
        // The window is by hour, e.g. a push at 06:59 or 23:00 is dropped, while 07:00 and 22:59
        // are kept.
        if (pushDateTime.Hour >= 23 || pushDateTime.Hour <= 6) return;

        SaveDataProxy saveProxy = Facade.RetrieveProxy(SaveDataProxy.NAME) as SaveDataProxy;
        SettingsVO settings = saveProxy.m_allSavedata.m_settingsVO;

        // Without a manager instance nothing is scheduled or recorded.
        if (AndroidNotificationManager.Instance != null)
        {
            int androidId = AndroidNotificationManager.Instance.ScheduleLocalNotification(title, subTitle, (int)delay);
            settings.m_notificationIds.Add(androidId);
        }
    }
}
