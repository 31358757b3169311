/*
 * Offers to buy one more hire candidate slot, at a price based on the current candidate count,
 * through a confirm box. On confirm with enough money, it raises the count, spends the money,
 * saves and answers "09-10" with true, then logs the gem spend. When money is short, or the box is
 * declined, it answers "09-10" with false.
 */
using PureMVC.Interfaces;
using UnityEngine;
using PureMVC.Patterns;

public class ExpandHireLimitCmd : SimpleCommand {

  public ExpandHireLimitCmd() {
  }

  public override void Execute(INotification notification) {
    DoctorProxy doctorProxy = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
    ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
    SaveDataProxy pxSave = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;

    // The price depends on the current count, so buying a slot raises the count the next price is
    // based on.
    Price price = doctorProxy.GetHireLimitPrice(pxProfile.PROFILE_VO.m_candidateCount);

    SendNotification("11-17", new MsgBoxInfo(
      Localization.Get("text_188"),
      string.Format(Localization.Get("text_207"), price.ToString()),
      delegate {
        // If the check reports that funds are short, it is given its own message box. Both buttons
        // of that box answer "09-10" with false, so nothing is spent or saved.
        if (!GameUtils.CheckIfMoneyInsufficient(pxProfile, price,
    new MsgBoxInfo(Localization.Get("text_192"),
            Localization.Get("text_193"),
            delegate {
              SendNotification("09-10", false);
            }, delegate {
              SendNotification("09-10", false);
            }))) {
          pxProfile.PROFILE_VO.m_candidateCount++;
          pxProfile.SpendMoney(price);   // Don't spend when it's not enough
          pxSave.Save();
          SendNotification("09-10", true);
          // The gem amount goes into the event both as the label and as the value.
          SendNotification("17-01", new EventsInfo("UseGem=>ExpandHireLimit", price._value.ToString(), (int)price._value));    // Event
        }
      }, delegate {
        SendNotification("09-10", false); // hasHire 0 is refused
      }));
  }
}
