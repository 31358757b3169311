/*
 * Renames the player's avatar doctor to the notification Type. A non-empty name that differs from
 * the current last name replaces the last name and clears the first name. The change is paid with
 * a rename ticket when any remain, otherwise with a gem price from remote config (200 when not
 * configured). An empty or unchanged name instead sends 11-99 with "BossRoomUI", then a box whose
 * callback sends 11-98.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class RenameAvatarDoctorCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
        DoctorProxy pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
        RemoteConfigProxy pxRemote = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;

        string newName = notification.Type;
        DoctorVO avatarDoc = pxDoctor.GetDoctorById(pxProfile.PROFILE_VO.m_avatarDoctor);

        if (!string.IsNullOrEmpty(newName) && avatarDoc.m_lastName != newName)
        {
            avatarDoc.m_lastName = newName;
            avatarDoc.m_firstName = string.Empty;

            bool useTicket = false;
            // The price is built even when a ticket will be used. In that case it appears nowhere.
            Price price = new Price(pxRemote.GetNumParam1("RenameDoctorCost", 200f), Price.PriceType.GEM);

            // Tickets take priority. With one ticket left, the count drops to 0 and no gems are
            // spent.
            if (pxProfile.PROFILE_VO.m_renameDoctorTicket > 0)
            {
                pxProfile.PROFILE_VO.m_renameDoctorTicket--;
                useTicket = true;
            }
            else
            {
                pxProfile.SpendMoney(price);
            }

            // The new name travels as the notification Type.
            SendNotification("09-22", null, newName);

            if (useTicket)
            {
                SendNotification("17-01", new EventsInfo("UseTicket=>RenameMyDoctor", string.Empty));
            }
            else
            {
                // The gem event carries the price truncated to an int.
                SendNotification("17-01", new EventsInfo("UseGem=>RenameMyDoctor", string.Empty, (int)price._value));
            }
        }
        else
        {
            // Sent before the message box and paired with the 11-98 that the box callback sends.
            GameFacade.Instance.SendNotification("11-99", null, "BossRoomUI");
            SendNotification("11-17", 
                new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("leo_277"),
                ()=>
                {
                    GameFacade.Instance.SendNotification("11-98", null, "BossRoomUI");
                }
                , null, false));
        }
    }
}
