/*
 * Sends one analytics event to AnalyticsManager and also records it through LocalAnalytics. The
 * category, label, value and any extra parameters go into a property dictionary. A missing profile
 * proxy or profile is tolerated: the event is still sent, with an empty user id and false cheater
 * and purchase flags.
 */
using PureMVC.Interfaces;
using System.Collections.Generic;
using UnityEngine;
using PELTARO;

// WARNING: ONLY DUE WITH REAL EVENT
public class EventStatisticCmd : PureMVC.Patterns.SimpleCommand {

  public EventStatisticCmd() {
  }

  public override void Execute(INotification notification) {
    // The body must be an EventsInfo, because its fields are read below without a null check.
    EventsInfo eventInfo = notification.Body as EventsInfo;

    ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
    if (pxProfile == null)
      Debug.Log("EventStatisticCmd:PROXY_PROFILE is null");

    ProfileVO profileVO = (pxProfile != null) ? pxProfile.PROFILE_VO : null;
    if (profileVO == null)
      Debug.Log("EventStatisticCmd:profileVO is null");

    // The networks set stays empty when it is passed to LogEventWithData.
    HashSet<GASDKEnum> networks = new HashSet<GASDKEnum>();

    AMDictionary properties = new AMDictionary();
    properties.Add("category", eventInfo.m_category);
    // An empty or null label is sent as the literal "<null>".
    properties.Add("label", string.IsNullOrEmpty(eventInfo.m_label) ? "<null>" : eventInfo.m_label);
    properties.Add("value", (double)eventInfo.m_value);

    // Extra parameters are copied after the three fixed keys.
    if (eventInfo.m_param != null && eventInfo.m_param.Keys.Count > 0) {
      foreach (string key in eventInfo.m_param.Keys)
        properties.Add(key, eventInfo.m_param[key]);
    }

    string bundleVer = UnityEngine.Application.version;
    string userID = profileVO != null ? profileVO.m_clientId : string.Empty;
    Debug.Log("EventStatisticCmd:deviceID:" + userID);
    // Any exception from the analytics manager is swallowed, so the local record below is still
    // written.
    try {
      AnalyticsManager analyticsManager = AnalyticsManager.instance;
      analyticsManager.LogUserData(0, string.Empty, userID, bundleVer);
      analyticsManager.LogEventWithData(eventInfo.m_action, properties, networks);
    }
    catch (System.Exception) {
    }

    LocalAnalytics.AddLocalEvent(userID, eventInfo, bundleVer, profileVO != null ? profileVO.m_iAmCheater : false, profileVO != null ? profileVO.m_purchaseGemCount > 0 : false);
  }
}
