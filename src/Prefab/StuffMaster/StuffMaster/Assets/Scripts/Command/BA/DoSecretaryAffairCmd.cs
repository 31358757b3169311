/*
 * Carries out a secretary affair chosen in the SecretaryVO body: affair 0 is sleep and affair 1 is
 * auto-harvest. Both pay with a ticket when the selected ticket kind has stock, and otherwise with
 * the VO's price. Sleep plays an animation and, one second later, pays and moves the profile,
 * recruit, mission and doctor training timers back by m_affairParam so that the skipped time
 * counts as elapsed. Auto-harvest either harvests ready rooms at once or starts a timed
 * auto-harvest, depending on m_affairParam.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PELTARO;

public class DoSecretaryAffairCmd : SimpleCommand {
  public DoSecretaryAffairCmd() {
  }

  public override void Execute(INotification notification) {
    // Init
    ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
    SaveDataProxy pxSaveData = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
    DoctorProxy pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
    RecruitProxy pxRecruit = Facade.RetrieveProxy("proxy_recruit") as RecruitProxy;
    BridgeProxy pxBridge = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
    SickroomProxy pxSickroom = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;

    SecretaryVO sv = notification.Body as SecretaryVO;
    // Ticket index 0 to 3 selects short or long sleep and short or long harvest tickets; a
    // negative or other index leaves the count at 0, so money is used.
    int ticketCount = 0;
    if (sv.m_ticketIndex >= 0) {
      switch (sv.m_ticketIndex) {
        case 0:
          ticketCount = pxProfile.PROFILE_VO.m_shortSleepTicket;
          break;
        case 1:
          ticketCount = pxProfile.PROFILE_VO.m_longSleepTicket;
          break;
        case 2:
          ticketCount = pxProfile.PROFILE_VO.m_shortHarvestTicket;
          break;
        case 3:
          ticketCount = pxProfile.PROFILE_VO.m_longHarvestTicket;
          break;
      }
    }

    // CASE: Sleep sceneray
    if (sv.m_affair == 0) {
      SendNotification("12-01", "FxxxAnimation", sv.m_animType == 1 ? "Play2" : "Play");
      // Paying and shifting time happen in a delayed action that runs 1 second after the animation
      // starts, not in Execute; the delegate uses the ticketCount read above.
      pxBridge.LAST_SLEEP_TIME = pxProfile.PROFILE_VO.m_time;
      // CAUTION:THIS One is the real matching time for secretary
      SendNotification("01-07", new DelayActionInfo(delegate {
        // 睡眠券处理
        if (ticketCount > 0) {
          switch (sv.m_ticketIndex) {
            case 0:
              pxProfile.PROFILE_VO.m_shortSleepTicket--;
              break;
            case 1:
              pxProfile.PROFILE_VO.m_longSleepTicket--;
              break;
            case 2:
              pxProfile.PROFILE_VO.m_shortHarvestTicket--;
              break;
            case 3:
              pxProfile.PROFILE_VO.m_longHarvestTicket--;
              break;
          }
          SendNotification("17-01", new EventsInfo("UseTicket=>Sleep", sv.m_price.ToString(), (int)sv.m_price._value));   // Event
        }
        else {
          pxProfile.SpendMoney(sv.m_price);
          SendNotification("17-01", new EventsInfo("UseGem=>Sleep", sv.m_price.ToString(), (int)sv.m_price._value));  // Event
        }
        // Subtracting the slept duration from these start times makes each timer treat that
        // duration as already passed; 01-06 passes the same amount on.
        pxProfile.PROFILE_VO.m_autoHavestTime -= sv.m_affairParam;
        pxProfile.PROFILE_VO.m_beggarAppearTime -= sv.m_affairParam;
        pxRecruit.RECRUIT_STATUS.m_recruitStartTime -= sv.m_affairParam;
        pxProfile.PROFILE_VO.m_lastShowSickJokeTime -= sv.m_affairParam;
        pxSaveData.m_allSavedata.m_missionStatus.m_nextUrgencyMissionTime -= sv.m_affairParam;
        SendNotification("01-06", sv.m_affairParam);
        foreach (DoctorVO vo in pxDoctor.DOCTOR_LIST) {
          vo.m_lastTrainingTime -= sv.m_affairParam;
        }
        pxProfile.AddSleepTime(sv.m_affairParam);
        SendNotification("22-01", new MissionTriggerVO(16, 1));   // Complete mission directly
      }, 1f));
    }
    // CASE: Auto-harvest sceneray
    else if (sv.m_affair == 1) {
      // An auto-harvest already running is reported in a message box, and nothing is spent.
      if (pxProfile.InAutoHarvestMode(0)) {
        SendNotification("11-17", new MsgBoxInfo(
          Localization.Get("text_192"),
          Localization.Get("text_194-1"),
          null, null, false));
        return;
      }
      if (ticketCount > 0) {
        switch (sv.m_ticketIndex) {
          case 0:
            pxProfile.PROFILE_VO.m_shortSleepTicket--;
            break;
          case 1:
            pxProfile.PROFILE_VO.m_longSleepTicket--;
            break;
          case 2:
            pxProfile.PROFILE_VO.m_shortHarvestTicket--;
            break;
          case 3:
            pxProfile.PROFILE_VO.m_longHarvestTicket--;
            break;
        }
        SendNotification("17-01", new EventsInfo("UseTicket=>AutoHarvest", sv.m_price.ToString(), (int)sv.m_price._value));  // Event
      }
      else if (pxProfile.IsMoneyInsufficient(sv.m_price) == 0) {
        pxProfile.SpendMoney(sv.m_price);
        SendNotification("17-01", new EventsInfo("UseGem=>AutoHarvest", sv.m_price.ToString(), (int)sv.m_price._value));    // Event
      }
      else {
        return;
      }
      // Values below 10 mean an instant harvest of each unlocked room that is in HARVEST or
      // WORKING, which also completes mission trigger 17; values of 10 and above are passed on to
      // StartAutoHarvest.
      if (sv.m_affairParam < 10) {
        foreach (string sickroomId in pxSickroom.UNLOCKED_SICKROOMS) {
          SickroomStatusVO sickroomStatus = pxSickroom.GetSickroomStatusById(sickroomId);
          if (sickroomStatus.m_status == SickroomStatusVO.HARVEST || sickroomStatus.m_status == SickroomStatusVO.WORKING)
            pxSickroom.HarvestSickroom(sickroomId);
        }
      }
      else {
        pxProfile.StartAutoHarvest(sv.m_affairParam);
      }
      if (sv.m_affairParam < 10) {
        SendNotification("22-01", new MissionTriggerVO(17, 1));   // Complete mission directly
      }
    }
    // Runs as Execute ends; for sleep this is before the delayed action fires.
    pxSaveData.Save();

  }
}
