/*
 * Grants today's daily bonus once. Unless it was already fetched, it reads the JSON reward list
 * for the current day, hands it on through 07-02, raises pay desire by day group, marks the day
 * fetched, saves and records the event. 10-11 is sent afterwards in either case, except when the
 * reward data is empty.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

// 领取每日奖励 Command类
public class FetchDaliyBonusCmd : SimpleCommand {

  public FetchDaliyBonusCmd() {
  }

  public override void Execute(INotification notification) {
    DailyBonusProxy pxDailyBonus = Facade.RetrieveProxy("proxy_daily_bouns") as DailyBonusProxy;
    if (!pxDailyBonus.TodayFetched()) {
      ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
      SaveDataProxy pxSaveData = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
      int day = pxDailyBonus.GetCurDay();
      DailyBonusVO dailyBonusVO = pxSaveData.m_allSavedata.m_dailyBonusVO;
      // Days are 1-based, so day 1 reads index 0.
      string json = dailyBonusVO.DailyBouns[day - 1];
      if (string.IsNullOrEmpty(json)) {
        Debug.LogError("The daily reward json is empty: Day-" + day);
        return;
      }
      var rewards = JsonTool.Deserialize<System.Collections.Generic.List<RewardVO>>(json);
      if (rewards.Count == 0) {
        Debug.LogError("The daily reward list is empty: Day-" + day);
        return;
      }

      // give rewards

      SendNotification("07-02", rewards.ToArray(), "DailyBouns");

      // Days 1 to 3, 4 to 5 and 6 to 7 each add their own pay desire amount; any other day adds
      // none.
      switch (day) {
        case 1:
        case 2:
        case 3:
          pxProfile.AddPayDesire(GameDefines.PAY_DESIRE_DAILY_BONUS_123);
          break;
        case 4:
        case 5:
          pxProfile.AddPayDesire(GameDefines.PAY_DESIRE_DAILY_BONUS_45);
          break;
        case 6:
        case 7:
          pxProfile.AddPayDesire(GameDefines.PAY_DESIRE_DAILY_BONUS_67);
          break;
      }

      pxDailyBonus.MakeFetched();
      pxSaveData.Save();

      SendNotification("17-01", new EventsInfo("FetchDaliyBonus", day.ToString()));  // Event
      // Analytics errors are only logged, so they cannot stop the roster popup below.
      try {
        LocalAnalytics.AnalyticData();
      } catch (System.Exception ex) {
        Debug.Log(ex.Message);
      }
    }
    SendNotification("10-11");  // Fetch daily bonus and popup roster
  }
}
