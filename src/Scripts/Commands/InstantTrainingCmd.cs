/*
 * Lets the player shorten a doctor's training cooldown, either by watching a video ad or by paying
 * gems. The doctor id arrives as the notification Type. The gem price is derived from the
 * remaining cooldown through the profile proxy's time-cost conversion. When an ad can be watched,
 * only the ad path runs and no gem offer is made. Otherwise a confirmation box showing the price
 * is sent, and its confirm callback checks funds, spends, resets the cooldown and saves.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class InstantTrainingCmd : SimpleCommand
{
    public override void Execute(INotification notification)
    {
        DoctorProxy pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
        ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
        AdProxy pxAd = Facade.RetrieveProxy("proxy_ad") as AdProxy;
        SaveDataProxy pxSavedata = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;

        DoctorVO vo = pxDoctor.GetDoctorById(notification.Type);
        // The price starts at zero and is filled in just below. It must be set before the message
        // boxes are built, because they format it into their text.
        Price price = new Price(0, Price.PriceType.GEM);

        float leftTrainTime = pxDoctor.GetRestTrainingCooldownTime(vo.m_id);
        price._value = pxProfile.GetTimeCost(leftTrainTime);

        if (pxAd.CanWatchVideoAd(AdsID.ADS_INSTANT_TRAINING, false, "InstantTraining"))
        { // 如果有廣告的話，就可以看廣告減少時間
            pxAd.ShowVideoAd(() =>
            { // 看廣告後減少訓練冷卻時間
                // Moving the last training time earlier by a fixed amount shortens the remaining
                // cooldown by that same amount, rather than clearing it.
                vo.m_lastTrainingTime -= 7200d;
                SendNotification("09-17");
            },
            () =>
            { // 沒找到廣告
                SendNotification("11-17",
                    new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_628"),
                        () =>
                        {
                            SendNotification("09-17");
                        }
                        , null, false));
            });

            // This event is sent when the ad is requested, not from either callback. It carries
            // the doctor's rarity.
            SendNotification("17-01", new EventsInfo("AD=>InstantTraining", vo.m_rare.ToString()));
        }
        else
        {
            SendNotification("11-17",
                new MsgBoxInfo(Localization.Get("text_197"),
                    string.Format(Localization.Get("text_625"), price),
            () =>
            {
                // CheckIfMoneyInsufficient receives the box to use when funds are short. When it
                // returns true, nothing is spent and only 09-17 is sent.
                if (GameUtils.CheckIfMoneyInsufficient(pxProfile, price,
                        new MsgBoxInfo(Localization.Get("text_192"),
                            string.Format(Localization.Get("text_200"), GameDefines.GEM_NAME, price),
                            null, null, false)
                    )
                )
                    SendNotification("09-17");
                else
                {
                    pxProfile.SpendMoney(price);
                    // Zero replaces the timestamp outright, unlike the ad path, which only
                    // subtracts a fixed amount.
                    vo.m_lastTrainingTime = 0;
                    SendNotification("09-17");
                    // The save runs after both the spend and the cooldown reset, so the two
                    // changes are stored together.
                    pxSavedata.Save();
                    SendNotification("17-01", new EventsInfo("UseGem=>InstantTraining", vo.m_rare.ToString(), (int)price._value));
                }
            },
            () =>
            {
                SendNotification("09-17");
            })
            .SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
        }
    }
}
