/*
 * Fires the doctor whose id arrives as the notification type. If that doctor was assigned to a
 * sickroom, the room's doctor field is cleared and "06-09" is sent with the room id. It then sends
 * "10-06", a type 5 mission trigger with the doctor id, and an event that records the doctor's
 * rarity.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

// Bridge Area
public class FireDoctorCmd : SimpleCommand {
  public FireDoctorCmd() {
  }

  public override void Execute(INotification notification) {
    DoctorProxy pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
    SickroomProxy pxSickroom = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
    ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;

    string docId = notification.Type;
    // The rarity, the sickroom and the VO are all read before RemoveDoctor, so that the
    // notifications after removal still have them.
    int docRare = pxDoctor.GetDoctorById(docId).m_rare;
    string sickroomId = pxSickroom.GetSickroomWithDoctor(docId);
    DoctorVO doctorVO = pxDoctor.GetDoctorById(docId);
    pxDoctor.RemoveDoctor(docId);
    // An empty sickroom id means the doctor held no room, so no room is updated.
    if (!string.IsNullOrEmpty(sickroomId)) {
      SickroomStatusVO sickroomStatus = pxSickroom.GetSickroomStatusById(sickroomId);
      sickroomStatus.m_doctor = string.Empty;
      SendNotification("06-09", null, sickroomStatus.m_id);
    }
    SendNotification("10-06");

    SendNotification("22-01", new MissionTriggerVO(5, doctorVO.m_id));   // Complete mission directly

    SendNotification("17-01", new EventsInfo("FireDoctor", docRare.ToString()));    // Event
  }
}
