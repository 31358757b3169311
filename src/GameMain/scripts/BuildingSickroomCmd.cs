/*
 * Starts building the sickroom named by the notification type if the player's coins cover its
 * cost. It deducts the cost, marks the room as constructing, logs analytics, triggers mission 1,
 * sends the broadcast text naming the room's sickness and plays a broadcast sound. Otherwise it
 * shows a message quoting the cost with the coin name.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class BuildingSickroomCmd : SimpleCommand{
	public override void Execute(INotification notification){
		ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
		SickroomProxy pxSickroom = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
		SickProxy pxSick = Facade.RetrieveProxy("proxy_sick") as SickProxy;

		string sickroomId = notification.Type as string;
		SickroomVO sv = pxSickroom.GetSickroomById(sickroomId);
		SickVO si = pxSick.GetSickById(sv.m_sickName);

		// A cost equal to the coins held is allowed: 500 against 500 leaves 0.
		if(sv.m_buildingCoin <= pxProfile.PROFILE_VO.m_coin){
			pxProfile.UpdateCoin(-sv.m_buildingCoin);
			pxSickroom.ChangeSickroomStatus(sickroomId, SickroomStatusVO.CONSTRUCTING);
			SendNotification("17-01", new EventsInfo("BuildSickroom", sickroomId));
			SendNotification("22-01", new MissionTriggerVO(1, sv.m_id));
			// Only these two room ids also send "17-02".
			if(sickroomId == "Sickroom8" || sickroomId == "Sickroom10") {
				SendNotification("17-02", null, ".^_^.");
			}
			SendNotification("17-05", null,  string.Format(Localization.Get("text_163"), si.m_displayName));
			AudioMgr.SharedInstance.PlayRecord(ResourceCache.Load<AudioClip>("Sounds/Record/boardcast_01", true));
		}else{
			SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_164"), string.Format(Localization.Get("text_165"), sv.m_buildingCoin + GameDefines.COIN_NAME)));
		}
	}
}
