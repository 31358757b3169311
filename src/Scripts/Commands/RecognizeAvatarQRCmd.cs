/*
 * Handles a scanned avatar QR code. The text comes as the notification Type and the scan time as
 * the Body. The text is parsed into a SwapAvatarInfoVO and checked in order: unparseable, own
 * device, an already scanned device (normal mode only), and a scan date that differs from the
 * code's expiry date. Each failure sends a box whose close sends 18-12 with "false". In normal
 * mode, a valid code adds the doctor as an idle friend doctor and may grant chocolate. It reports
 * success through a box that sends 18-12 with "true" on close. In East World mode, a valid code
 * only gets an id and fixes, then is sent on with 33-16.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class RecognizeAvatarQRCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
        DoctorProxy pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
        EastWorldMissionProxy pxEWMission = Facade.RetrieveProxy("proxy_eastworld_mission") as EastWorldMissionProxy;

        // Body must be a boxed DateTime, or this cast throws.
        System.DateTime nowTime = (System.DateTime)notification.Body;

        SwapAvatarInfoVO sa = SwapAvatarInfoVO.CreateFromText(notification.Type);

        if (!pxEWMission.m_isInEastWorld) // 一般模式
        {
            if (sa == null)
            {
                SendNotification("11-17",
                    new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_336"), onMsgBoxClose, null, false));
            }
            else if (sa.m_deviceId == pxProfile.PROFILE_VO.m_deviceID)
            {
                SendNotification("11-17",
                    new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_337"), onMsgBoxClose, null, false));
            }
            else if (isScanedPlayer(sa.m_deviceId))
                SendNotification("11-17",
                new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_326"), onMsgBoxClose, null, false));
            else if (nowTime.ToLocalTime().Date != sa.m_expireTime.ToLocalTime().Date)
            {
                // Both sides are reduced to local calendar dates. A code is accepted only on the
                // same day as its expiry timestamp; scans on earlier or later days both fail.
                SendNotification("11-17",
                  new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_346"), onMsgBoxClose, null, false));
            }
            else
            {
                // The friend origin and source device set here are what isScanedPlayer matches
                // later, so a second scan from the same device is rejected.
                sa.m_doctor.m_device = sa.m_deviceId;
                sa.m_doctor.m_comeFrom = (int)DoctorVO.COMEFROM.FRIEND;
                sa.m_doctor.m_comeFromID = string.Empty;
                // Runs on the scanned doctor before it is added to the idle doctors.
                pxDoctor.CheckAndFixDoctorInfo(sa.m_doctor);

                pxDoctor.AddIdleDoctor(sa.m_doctor, null, true ,true);
                // Records the profile's current time as the time of the last avatar scan.
                pxProfile.PROFILE_VO.m_lastScanAvatarTime = pxProfile.PROFILE_VO.m_time;
                string meg = string.Format(Localization.Get("text_325"), sa.m_doctor.GetDisplayName());

                RemoteConfigProxy pxRemote = GameFacade.Instance.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;

                bool valentinesDayOn = pxRemote.IsEnable("ValentinesDaySwitch", false);

                // The limit is tested before adding and the grant is always 3, so a count of 8
                // becomes 11.
                if (valentinesDayOn && pxProfile.PROFILE_VO.m_chocolateNum < 9)
                {
                    RewardVO choHandbag = new RewardVO();
                    choHandbag.m_rewardType = RewardType.HANDBAG;
                    choHandbag.m_count = 3;
                    // The reward's name string is formatted with the count and appended on a new
                    // line to the success text.
                    meg += "\n" + System.String.Format(choHandbag.GetNameString(), choHandbag.m_count);
                    pxProfile.PROFILE_VO.m_chocolateNum += choHandbag.m_count;
                    pxProfile.PROFILE_VO.m_popularChocolate += choHandbag.m_count;
                }

                // Success uses 11-32 instead of 11-17, and onGiftBoxClose, so closing this box
                // sends "true".
                SendNotification("11-32",
                          new MsgBoxInfo(Localization.Get("text_225"), meg, onGiftBoxClose, null, false));
                SendNotification("17-01", new EventsInfo("ScanFriendsDoctor", sa.m_doctor.m_rare.ToString()));

                pxDoctor.SyncFriendsAvatarDoctors(null, true);

                // Fires the FriendsInPark mission trigger with the new doctor's id.
                SendNotification("22-01", new MissionTriggerVO(MissionTriggerType.FriendsInPark, sa.m_doctor.m_id));
            }
        }
        else
        { // 逃往東區
            // This branch has no already-scanned check, so a device rejected in normal mode can
            // still pass here.
            if (sa == null)
            {
                SendNotification("11-17",
                    new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_336"), onMsgBoxClose, null, false));
            }
            else if (sa.m_deviceId == pxProfile.PROFILE_VO.m_deviceID)
            {
                SendNotification("11-17",
                    new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_337"), onMsgBoxClose, null, false));
            }
            else if (nowTime.ToLocalTime().Date != sa.m_expireTime.ToLocalTime().Date)
            {
                SendNotification("11-17",
                  new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_346"), onMsgBoxClose, null, false));
            }
            else
            {
                sa.m_doctor.m_device = sa.m_deviceId;

                // A missing id is replaced with a GUID stripped of hyphens and cut to its first 16
                // characters.
                if (string.IsNullOrEmpty(sa.m_doctor.m_id))
                {
                    string id = System.Guid.NewGuid().ToString();
                    id = id.Replace("-", "");
                    id = id.Substring(0, 16);
                    sa.m_doctor.m_id = id;
                }

                pxDoctor.CheckAndFixDoctorInfo(sa.m_doctor);
                // The doctor is only passed on in this mode. It is not added to the doctor list or
                // marked as a friend here.
                SendNotification("33-16", sa.m_doctor);
            }
        }
    }

    protected void onMsgBoxClose()
    {
        SendNotification("18-12", null, "false");
    }

    protected void onGiftBoxClose()
    {
        SendNotification("18-12", null, "true");
    }

    /// <summary>
    /// Linear scan of DOCTOR_LIST. Returns true at the first doctor with a friend origin from the
    /// given device, and false for an empty list.
    /// </summary>
    protected bool isScanedPlayer(string deviceId)
    {
        DoctorProxy pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
        foreach(var doc in pxDoctor.DOCTOR_LIST)
        {
            if(doc.m_comeFrom == (int)DoctorVO.COMEFROM.FRIEND && doc.m_device == deviceId)
            {
                return true;
            }
        }
        return false;
    }

}
