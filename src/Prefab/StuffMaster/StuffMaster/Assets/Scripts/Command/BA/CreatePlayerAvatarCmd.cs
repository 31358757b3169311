/*
 * Creates the player's own avatar doctor. It builds a random DoctorVO, names it from the
 * notification type and marks it as coming from an avatar. It then adds the doctor as idle,
 * records its id as the profile's avatar doctor and raises the doctor cap by one. Finally it
 * saves, refreshes missions and logs the doctor's rarity.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class CreatePlayerAvatarCmd : SimpleCommand {
  public CreatePlayerAvatarCmd() {
  }

  public override void Execute(INotification notification) {
    ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
    DoctorProxy pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
    SaveDataProxy pxSaveData = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
    MissionProxy pxMission = Facade.RetrieveProxy("proxy_mission") as MissionProxy;

    DoctorVO doctorVO = GameUtils.CreateRandomDoctor(GameUtils.GetRandomValue(new int[] { 4, 3, 3 }));
    doctorVO.m_firstName = string.Empty;
    // The player's chosen name becomes the last name, and the first name is left blank.
    doctorVO.m_lastName = notification.Type;
    doctorVO.m_comeFrom = (int)DoctorVO.COMEFROM.AVATAR;
    doctorVO.m_comeFromID = string.Empty;

    pxDoctor.AddIdleDoctor(doctorVO, null, true, true);

    pxProfile.PROFILE_VO.m_avatarDoctor = doctorVO.m_id;
    pxProfile.PROFILE_VO.m_maxDoctor++;
    // Save runs after both profile fields change, so the avatar id and the raised cap are written
    // together.
    pxSaveData.Save();
    pxMission.RefreshMissionStatus();

    // Send event
    SendNotification("17-01", new EventsInfo("CreatePlayerDoctor", doctorVO.m_rare.ToString()));
  }
}
