/*
 * Resets the player's own avatar doctor. It is paid for with a reset ticket if the profile has
 * one, otherwise with gems priced from remote config. The doctor is then reset and synced. If that
 * doctor works in a sickroom, the room's misdiagnosis rate is recalculated. An analytics event
 * records which payment was used.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
public class ResetAvatarCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        var profileProxy = Facade.RetrieveProxy(ProfileProxy.NAME) as ProfileProxy;
        var doctorProxy = Facade.RetrieveProxy(DoctorProxy.NAME) as DoctorProxy;
        var remoteConfigProxy = Facade.RetrieveProxy(RemoteConfigProxy.NAME) as RemoteConfigProxy;
        var sickroomProxy = Facade.RetrieveProxy(SickroomProxy.NAME) as SickroomProxy;

        var useTicket = false;

        // The gem price comes from remote config under RESET_DOCTOR_COST, and 50 is passed as the
        // fallback.
        var cost = new Price(remoteConfigProxy.GetNumParam1(RemoteConfigKeyDefines.RESET_DOCTOR_COST, 50),Price.PriceType.GEM);

        // Tickets take precedence: gems are only charged when the ticket count is zero or below.
        if (profileProxy.PROFILE_VO.m_resetDoctorTiekct <= 0)
        {
            // When the player lacks the gems, the helper is handed a message box to show, and the
            // command returns before any reset or charge.
            if (GameUtils.CheckIfMoneyInsufficient(profileProxy,cost,
                new MsgBoxInfo(Localization.Get("text_192"), string.Format(Localization.Get("text_633"),cost.ToString()))))
            {
                return;
            }
            profileProxy.SpendMoney(cost);
        }
        else
        {
            profileProxy.PROFILE_VO.m_resetDoctorTiekct--;
            useTicket = true;
        }


        doctorProxy.ResetDoctor(profileProxy.PROFILE_VO.m_avatarDoctor);
        doctorProxy.SyncSelfAvatarDoctor();

        // A null or empty room id means the avatar doctor is not assigned to a room, so there is
        // no rate to refresh.
        var roomId = sickroomProxy.GetSickroomWithDoctor(profileProxy.PROFILE_VO.m_avatarDoctor);
        if (!string.IsNullOrEmpty(roomId))
        {
            var roomVO = sickroomProxy.GetSickroomById(roomId);
            var roomStatus = sickroomProxy.GetSickroomStatusById(roomId);
            // The room's stored misdiagnosis rate is recomputed from the reset doctor and the
            // room's sickness.
            roomStatus.m_misdiagnosisRate = DispatchDoctorCmd.CalculateMisdiagnosisRate(
                                        profileProxy.PROFILE_VO.m_avatarDoctor, roomVO.m_sickName);
        }

        if(useTicket)
        {
            SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo(GameDefines.EVENT_NAME_USETICKET_RESET_PLAYER_DOCTOR,string.Empty));
        }
        else
        {
            // The gem event carries the cost as an int; the ticket event carries no amount.
            SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo(GameDefines.EVENT_NAME_USEGEM_RESET_PLAYER_DOCTOR, string.Empty, (int)cost._value));
        }
    }

}
