/*
 * Speeds up or finishes a sickroom's construction; the notification's Type carries the sickroom
 * id. When a video ad can be watched, the command takes that route. Otherwise it prices the
 * remaining build time in gems and asks for confirmation through an 11-17 message box, and only
 * the confirm callback spends money or changes state.
 */
using System;
using PureMVC.Interfaces;

/// <summary>
/// 建筑完成
/// </summary>
public class InstantBuildingCmd : PureMVC.Patterns.SimpleCommand
{
	public InstantBuildingCmd()
	{ }

	override public void Execute(INotification notification)
	{
		ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
		SickroomProxy pxSickroom = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
		SaveDataProxy pxSavedata = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
		EventProxy pxEvent = Facade.RetrieveProxy("proxy_event") as EventProxy;
        AdProxy adProxy = Facade.RetrieveProxy("proxy_ad") as AdProxy;
		string sickroomId = notification.Type;
		SickroomVO sv = pxSickroom.GetSickroomById(sickroomId);
		SickroomStatusVO ssv = pxSickroom.GetSickroomStatusById(sickroomId);

        if (adProxy.CanWatchVideoAd(AdsID.ADS_INSTANT_BUILD, false, "InstantBuilding"))
        {
            adProxy.ShowVideoAd(() =>
            {
                // The ad reward adds two hours of processed time rather than finishing the build;
                // nothing in this callback changes the sickroom status.
                ssv.m_processTime += 2 * GameDefines.SECONDS_PER_HOUR;
            });

            SendNotification("17-01", new EventsInfo("AD=>InstantBuild", sickroomId));
		}
		else
		{
			Price instBuildPrice = new Price(0, Price.PriceType.GEM);
			// The remaining seconds set the price: a 10800 s build with 3600 s already processed
			// is charged GetTimeCost(7200).
			float timeCost = sv.m_buildingTime - ssv.m_processTime;
			instBuildPrice._value = pxProfile.GetTimeCost(timeCost);
			SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_197"), string.Format(Localization.Get("text_198"), instBuildPrice.ToString(), sv.m_displayName), () =>
			{
				// When gems fall short the callback returns before anything is spent or saved.
				if (GameUtils.CheckIfMoneyInsufficient(pxProfile, instBuildPrice, new MsgBoxInfo(Localization.Get("text_192"), string.Format(Localization.Get("text_200"), GameDefines.GEM_NAME, instBuildPrice.ToString()), null, null)))
				{
					return;
				}

				// The order is spend, mark NORMAL, fire the unlock event, then save, so the saved
				// data holds both the payment and the new status.
				pxProfile.SpendMoney(instBuildPrice);
				pxSickroom.ChangeSickroomStatus(sv.m_id, SickroomStatusVO.Status.NORMAL);
				pxEvent.TriggerEvent(EventCondition.ConditionCategory.UnlockSickroom, sv.m_id);
				pxSavedata.Save();

                SendNotification("17-01", new EventsInfo("UseGem=>InstantBuild", sickroomId, (int)instBuildPrice._value));
            }, () =>
			{
				return;
			}).SetButtonsText(Localization.Get("text_197"), Localization.Get("text_62"))
			);
		}
	}
}
