/*
 * Finishes or speeds up a sickroom's current work, by video ad or by gems, for the sickroom id
 * given as the notification Type. While the profile is in auto-harvest mode, the command refuses
 * with a message box and returns. Otherwise it clears auto-harvest before anything else. The
 * remaining time is the theoretical working time minus the processed time. The ad path sends 06-11
 * with a time bounded by AD_SPEEDUP_TIME. The gem path prices the remaining time, scaled by any
 * promotion buff for the room's sickness and rounded up. It then confirms, spends, sends 06-11
 * with the full remaining time and saves.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class InstantWorkingCmd : SimpleCommand
{

    public override void Execute(INotification notification)
    {
        SickroomProxy pxSickroom = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
        ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
        SaveDataProxy pxSavedata = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
        PromotionProxy pxPromotion = Facade.RetrieveProxy("proxy_promotion") as PromotionProxy;
        AdProxy pxAd = Facade.RetrieveProxy("proxy_ad") as AdProxy;

        if (pxProfile.InAutoHarvestMode())
        {
            SendNotification("11-17",
                new MsgBoxInfo(Localization.Get("text_192"), Localization.Get("text_202"), null, null, false)
            );
            return;
        }
        else
            pxProfile.ClearAutoHarvest();

        string sickroomId = notification.Type;
        SickroomVO sv = pxSickroom.GetSickroomById(sickroomId);
        SickroomStatusVO ssv = pxSickroom.GetSickroomStatusById(sickroomId);

        float restTime = pxSickroom.GetTheoryWorkingTime(sickroomId) - ssv.m_processTime;

        if (pxAd.CanWatchVideoAd(AdsID.ADS_INSTANT_WORK, false, "InstantWorking"))
        { // 如果有廣告的話，就可以看廣告減少時間
            pxAd.ShowVideoAd(() =>
            {
                // When the remaining time is at most AD_SPEEDUP_TIME, the ad sends that remaining
                // time plus 148, the same amount the gem path adds. Otherwise it sends only
                // AD_SPEEDUP_TIME.
                if (restTime <= GameDefines.AD_SPEEDUP_TIME)
                    SendNotification("06-11", restTime + 148f, sv.m_id);
                else
                    SendNotification("06-11", GameDefines.AD_SPEEDUP_TIME, sv.m_id);
            },
            null);

            SendNotification("17-01", new EventsInfo("AD=>InstantFinishWork", sickroomId));
        }
        else
        {
            // A rate of 1 leaves the priced time unchanged when the sickness has no promotion.
            // With a rate of 0.5, a restTime of 600 is priced as 300.
            float buffRate = 1;
            if (pxPromotion.IsContainsSickAd(sv.m_sickName))
            {
                buffRate = pxPromotion.GetBuffRate(sv.m_sickName);
            }

            Price price = new Price(0, Price.PriceType.GEM);
            // Mathf.Ceil rounds a fractional cost up, so 12.3 becomes 13 gems.
            price._value = Mathf.Ceil(pxProfile.GetTimeCost(restTime * buffRate));

            SendNotification("11-17",
                new MsgBoxInfo(Localization.Get("text_197"), 
                    string.Format(Localization.Get("text_203"), price, sv.m_displayName),
                () =>
                {
                    if (GameUtils.CheckIfMoneyInsufficient(pxProfile, price,
                        new MsgBoxInfo(Localization.Get("text_192"),
                            string.Format(Localization.Get("text_200"), 
                                GameDefines.GEM_NAME, price), 
                        null, null, false)))
                    ; else 
                    {
                        pxProfile.SpendMoney(price);
  
                        // Unlike the ad path, this sends the whole remaining time plus 148, with
                        // no AD_SPEEDUP_TIME bound.
                        SendNotification("06-11", restTime + 148f, sv.m_id);
                        pxSavedata.Save();
                        SendNotification("17-01", new EventsInfo("UseGem=>InstantFinishWork", sickroomId, (int)price._value));
                    }
                },
                ()=> { })
                .SetButtonsText(Localization.Get("text_197"), Localization.Get("text_62"))
                );
        }
    }
}
