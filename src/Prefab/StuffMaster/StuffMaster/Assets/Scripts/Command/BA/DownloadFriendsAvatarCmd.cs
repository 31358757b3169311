/*
 * Fetches stored avatars for doctors that carry a device id and applies them. Execute gathers
 * those doctors into two parallel lists kept in static fields, where the same index holds a device
 * and its doctor, then issues one query for all devices. onQueryDone maps each returned row back
 * through that index, applies the decoded appearance, notifies per doctor and saves once.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using Parse;
using System;

public class DownloadFriendsAvatarCmd : SimpleCommand {
  protected static List<string> m_devices;
  protected static List<DoctorVO> m_doctors;
  protected static ParseInstanceCollection m_parseInstanceCollection;

  public DownloadFriendsAvatarCmd() {
  }

  public override void Execute(INotification notification) {
    DoctorProxy pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;

    m_devices = new List<string>();
    m_doctors = new List<DoctorVO>();
    foreach (DoctorVO doctorVO in pxDoctor.DOCTOR_LIST) {
      if (!string.IsNullOrEmpty(doctorVO.m_device)) {
        m_devices.Add(doctorVO.m_device);
        m_doctors.Add(doctorVO);
      }
    }
    if (m_doctors.Count == 0) {
      return;
    }

    int saveCfg = UniParse.Instance.curConfig;
    // The config is switched only around the ListQuery call and restored right after it, before
    // the result arrives.
    UniParse.Instance.curConfig = 3;
    ParseClass parse = new ParseClass("/classes/DoctorAvatar");
    string query = string.Empty;
    query = "{\"player_device_id\":{\"$in\":[";
    for (int i = 0; i < m_devices.Count; i++) {
      // Backslashes and quotes are escaped so that each device id stays a valid JSON string inside
      // the $in list.
      query += "\"" + m_devices[i].Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
      if (i < m_devices.Count - 1)
        query += ",";
    }
    query += "]}}";
    m_parseInstanceCollection=parse.ListQuery(
      query,
      onQueryDone
    );
    UniParse.Instance.curConfig = saveCfg;

  }

  protected void onQueryDone() {
    try {
      // A query error leaves every doctor unchanged; any exception while applying is logged, and
      // the save is skipped.
      if (!string.IsNullOrEmpty(m_parseInstanceCollection.error)) {
        return;
      }
      DoctorProxy pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
      SaveDataProxy pxSaveData = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
      foreach (ParseInstance instance in m_parseInstanceCollection.items) {
        string deviceId = instance.Get<string>("player_device_id");
        string packageString = instance.Get<string>("avatar");
        DoctorVO doctor = m_doctors[m_devices.IndexOf(deviceId)];
        UploadAvatarVO package = JsonTool.Deserialize<UploadAvatarVO>(packageString);
        pxDoctor.ApplyAppearanceToDoctor(package, doctor);
        SendNotification("09-20", null, doctor.m_id);
      }
      pxSaveData.Save();
    }
    catch (System.Exception ex) {
      Debug.LogError(ex.Message);
    }
  }
}
