/*
 * Spawns a doctor object through the object pool, passing the notification type as the resource
 * path. When the body holds a doctor id, it applies that doctor's avatar, and it always stores the
 * Doctor component on the bridge proxy.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

// 创建医生头像 Command类
public class CreateDoctorAvatarCmd : SimpleCommand {

  public CreateDoctorAvatarCmd() {
  }

  public override void Execute(INotification notification) {
    BridgeProxy pxBridge = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
    DoctorProxy pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;

    GameObject doctorGO = ObjectPool.SharedInstance.CreateGO(notification.Type, "Hospital");
    Doctor doctor = doctorGO.GetComponent<Doctor>();
    if (notification.Body != null) {
      doctor.SetAvatar(pxDoctor.GetDoctorById(notification.Body as string));
    }
    // Execute returns nothing, so the new component is handed back through CREATED_DOCTOR.
    pxBridge.CREATED_DOCTOR = doctor;
  }
}
