/*
 * Builds the QR text for swapping the player's avatar doctor. It combines the avatar DoctorVO, the
 * device id and an expiry time taken from the body. It stores that expiry time on the bridge proxy
 * and sends the doctor and the QR text with "11-40".
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class GenAvatarQRCmd : SimpleCommand {
  public GenAvatarQRCmd() {
  }

  public override void Execute(INotification notification) {
    ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
    DoctorProxy pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
    SaveDataProxy pxSave = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
    BridgeProxy pxBridge = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
    DoctorVO doctorVO = pxDoctor.GetDoctorById(pxProfile.PROFILE_VO.m_avatarDoctor);
    // The body must be a boxed DateTime; any other value makes this cast throw.
    System.DateTime expireTime = (System.DateTime)notification.Body;
    SwapAvatarInfoVO swapInfo = new SwapAvatarInfoVO();
    swapInfo.m_doctor = doctorVO;
    swapInfo.m_deviceId = pxProfile.PROFILE_VO.m_deviceID;
    // The payload carries the expiry in UTC, while NET_TIME keeps the value as it was received.
    swapInfo.m_expireTime = expireTime.ToUniversalTime();
    string qrcode = swapInfo.ToText();
    pxBridge.NET_TIME = expireTime;
    SendNotification("11-40", doctorVO,qrcode);
  }
}
