/*
 * Speeds up a sickroom upgrade by video ad or by gems, for the sickroom whose id is the
 * notification Type. The remaining time is the theoretical upgrade time minus the processed time,
 * and its gem cost comes from the profile's time-cost conversion. The ad path advances the
 * processed time by a fixed amount, capped at the full upgrade time. The gem path is reached only
 * when no ad can be shown. It asks for confirmation, then sets the processed time equal to the
 * full upgrade time, so no time remains.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class InstantUpgradeCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
        SickroomProxy pxSickroom = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
        SaveDataProxy pxSavedata = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
        AdProxy pxAd = Facade.RetrieveProxy("proxy_ad") as AdProxy;

        string sickroomId = notification.Type;
        SickroomVO sv = pxSickroom.GetSickroomById(sickroomId);
        SickroomStatusVO ssv = pxSickroom.GetSickroomStatusById(sickroomId);

        Price price = new Price(0, Price.PriceType.GEM);
        float theoryUpgradeTime = pxSickroom.GetUpgradeTime(sv, ssv);
        // Example: a theoretical time of 10000 with 4000 already processed gives a restTime of
        // 6000, and that value is what gets priced.
        float restTime = theoryUpgradeTime - ssv.m_processTime;
        price._value = pxProfile.GetTimeCost(restTime);

        if (pxAd.CanWatchVideoAd(AdsID.ADS_INSTANT_UPGRADE, false, "InstantUpgrade"))
        {
            pxAd.ShowVideoAd(() =>
            {
                float newProcessTime = ssv.m_processTime + (7200f);

                // The cap keeps processed time from passing the theoretical time. For example,
                // 9000 + 7200 = 16200 exceeds 10000, so the processed time becomes 10000.
                if (newProcessTime > theoryUpgradeTime)
                    ssv.m_processTime = theoryUpgradeTime;
                else
                    ssv.m_processTime = newProcessTime;
            }
            ,null);

            // Sent when the ad is requested rather than on completion, tagged with the sickroom
            // id.
            SendNotification("17-01", new EventsInfo("AD=>InstantUpgrade", sickroomId));
        }
        else
        {
            SendNotification("11-17",
                new MsgBoxInfo(Localization.Get("text_197"), 
                    string.Format(Localization.Get("text_201"), price, sv.m_displayName), 
                () =>
                {
                    // The then-branch is empty, so when funds are short the box passed to the
                    // helper is the only response.
                    if (GameUtils.CheckIfMoneyInsufficient(pxProfile, price, 
                        new MsgBoxInfo(Localization.Get("text_192"), 
                            string.Format(Localization.Get("text_200"), GameDefines.GEM_NAME, price), 
                        null, null, false))
                    ) { }
                    else
                    {
                        pxProfile.SpendMoney(price);
                        // Setting the processed time to the theoretical time leaves zero
                        // remaining, whatever was left before.
                        ssv.m_processTime = theoryUpgradeTime;
                        pxSavedata.Save();
                        SendNotification("17-01", new EventsInfo("UseGem=>InstantUpgrade", sickroomId, (int)price._value));
                    }
                }
                ,()=>
                {
                    
                })
                .SetButtonsText(Localization.Get("text_197"), Localization.Get("text_62")));
        }
    }

    
}
