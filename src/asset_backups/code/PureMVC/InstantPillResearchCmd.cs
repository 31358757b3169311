/*
 * Shortens or clears the pill-research cooldown. Elapsed time is the profile clock minus the
 * stored research time, and the cooldown comes from remote config. The gap between them is priced
 * in gems up front, although only the gem route uses that price. The ad route winds the research
 * time back two hours, and the gem route sets it to 0.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class InstantPillResearchCmd : SimpleCommand
{

    public override void Execute(INotification notification)
    {
        PillProxy pxPill = Facade.RetrieveProxy("proxy_pill") as PillProxy;
        ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
        RemoteConfigProxy pxRemote = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
        AdProxy adProxy = Facade.RetrieveProxy("proxy_ad") as AdProxy;
        Price instResearchPrice = new Price(0, Price.PriceType.GEM);

        double timeCost = pxProfile.PROFILE_VO.m_time - pxPill.GetResearchTime();

        // Two hours is the default passed to GetNumParam1ToInt. Example: a 7200 s cooldown with
        // 1800 s elapsed leaves 5400 s, priced through GetTimeCost.
        int researchCD = pxRemote.GetNumParam1ToInt("PillColldown", 2 * GameDefines.SECONDS_PER_HOUR);

        float timeNeed = (float)(researchCD - timeCost);
        instResearchPrice._value = pxProfile.GetTimeCost(timeNeed);

        if (adProxy.CanWatchVideoAd(AdsID.ADS_INSTANT_PILL_RESEARCH, false, "InstantPillResearch"))
        {
            adProxy.ShowVideoAd(() =>
            {
                // Moving the research time two hours earlier raises elapsed time by 7200 s, which
                // cuts the remaining wait by the same amount.
                double researchTime = pxPill.GetResearchTime() - 2 * GameDefines.SECONDS_PER_HOUR;
                pxPill.SetResearchTime(researchTime);
                SendNotification("05-16");
            }, () =>
            {
               // The second ShowVideoAd callback shows a text_628 message box and sends 05-16 only
               // when that box is confirmed.
               SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_628"), () =>
        {
            SendNotification("05-16");
        }));
            });
        }
        else
        {
            SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_197"), string.Format(Localization.Get("pil_017"), instResearchPrice.ToString()), () =>
            {
                if (GameUtils.CheckIfMoneyInsufficient(pxProfile, instResearchPrice, new MsgBoxInfo(Localization.Get("text_192"), string.Format(Localization.Get("text_200"), GameDefines.GEM_NAME, instResearchPrice.ToString()), null, null)))
                {
                    // 05-16 is still sent when gems fall short, but nothing is spent and the
                    // research time is unchanged.
                    SendNotification("05-16");
                    return;
                }

                pxProfile.SpendMoney(instResearchPrice);
                // A research time of 0 makes elapsed time equal the whole profile clock m_time.
                pxPill.SetResearchTime(0);

                SendNotification("05-16");

            }, () =>
            {
                // Declining the purchase sends 09-17 instead of 05-16.
                SendNotification("09-17");
            }).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
        }



    }
}
