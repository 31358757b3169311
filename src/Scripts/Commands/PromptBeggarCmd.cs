/*
 * Summons the beggar either with a ticket or with gems, chosen by the notification Type. The
 * ticket path sends a confirmation box and spends the ticket only on confirm. The gem path charges
 * a fixed 10 gems immediately once the funds check passes. It then moves the appear time earlier
 * and raises pay desire.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class PromptBeggarCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        // Only the exact string "true" selects the ticket path. Any other value, including null,
        // falls to the gem branch.
        if (notification.Type == "true")
        {
            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_524"),
            () => 
            {
                //花掉召喚券
                ProfileProxy pp = (ProfileProxy)Facade.RetrieveProxy("proxy_profile");
                pp.PROFILE_VO.m_beggarTicket--;
                pp.PROFILE_VO.m_beggarAppearTime = pp.PROFILE_VO.m_time;

                SendNotification("10-17");
                SendNotification("17-01", new EventsInfo("UseTicket=>CallBeggar", string.Empty));
            },
            ()=> { }, false));
        }
        else if (!GameUtils.CheckIfMoneyInsufficient(Facade.RetrieveProxy("proxy_profile") as ProfileProxy, new Price(10, Price.PriceType.GEM), new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_519"))))
        {
            // This cost must match the 10 used in the funds check above. Otherwise the check and
            // the spend would disagree.
            int cost = 10;
            ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
            pxProfile.SpendMoney(new Price(cost, Price.PriceType.GEM));
            // The appear time moves earlier by a random amount between 18000 and 21600.
            pxProfile.PROFILE_VO.m_beggarAppearTime -= Random.Range(18000f, 21600f);
            pxProfile.AddPayDesire(1);
            SendNotification("10-17");
            SendNotification("17-01", new EventsInfo("UseGem=>CallBeggar", cost.ToString(), cost));
        }
    }
}
