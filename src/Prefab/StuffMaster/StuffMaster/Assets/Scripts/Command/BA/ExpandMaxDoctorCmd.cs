/*
 * Raises the doctor limit by one after a confirm dialog, paid with an expand ticket if any are
 * held, or else with 60 gems. When there is no ticket and money is short, the insufficient-money
 * box is shown instead and nothing changes. Both buttons of either dialog send 09-11.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class ExpandMaxDoctorCmd : SimpleCommand {
  public ExpandMaxDoctorCmd() {
  }

  public override void Execute(INotification notification) {
    ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
    SaveDataProxy pxSave = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;

    Price price = new Price(60f, Price.PriceType.GEM);
    string msgStr = string.Format(Localization.Get("text_196"), price.ToString());
    if (pxProfile.PROFILE_VO.m_expandDoctorLimitTicket > 0) {
      msgStr = string.Format(Localization.Get("text_531"), pxProfile.PROFILE_VO.m_expandDoctorLimitTicket);
    } else if (GameUtils.CheckIfMoneyInsufficient(pxProfile, price,
      new MsgBoxInfo(
        Localization.Get("text_192"),
        string.Format(Localization.Get("text_194-2"), price.ToString()),
        delegate {
          SendNotification("09-11");
        }, delegate {
          SendNotification("09-11");
        }))) {
      return;
    }

    SendNotification("11-17", new MsgBoxInfo(
      Localization.Get("text_195"),
      msgStr,
      delegate {
        // The ticket count is checked again at confirm time, so the payment matches what is held
        // when the button is pressed.
        if (pxProfile.PROFILE_VO.m_expandDoctorLimitTicket > 0) {
          pxProfile.PROFILE_VO.m_expandDoctorLimitTicket--;
          SendNotification("17-01", new EventsInfo("UseTicket=>ExpandDoctorLimit", pxProfile.PROFILE_VO.m_maxDoctor.ToString(), (int)price._value));   // Event
        } else {
          pxProfile.SpendMoney(price);   // Don't spend when it's not enough
          // Both events log m_maxDoctor before UpdateDoctorLimitation raises it.
          SendNotification("17-01", new EventsInfo("UseGem=>ExpandDoctorLimit", pxProfile.PROFILE_VO.m_maxDoctor.ToString(), (int)price._value));  // Event
        }
        pxProfile.UpdateDoctorLimitation(1);
        pxSave.Save();
        SendNotification("09-11");
      }, delegate {
        SendNotification("09-11");
      }));
  }
}
