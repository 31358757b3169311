/*
 * Acts on the fourth secretary affair (index 3): when the player holds short-harvest tickets, or
 * else can afford the affair's price, it sends "04-02" with that affair and then "06-21". A type
 * of "true" first asks for confirmation, showing the ticket count or the rounded price. Any other
 * type acts at once and sends "06-20" when money is short.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class AutoHarvestCmd : SimpleCommand{
	public override void Execute(INotification notification){
		SecretaryProxy pxSecretary = Facade.RetrieveProxy("proxy_secretary") as SecretaryProxy;
		ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
		SecretaryVO sv = pxSecretary.SECRETARY_AFFAIR_LIST[3];
		int ticketCount = pxProfile.PROFILE_VO.m_shortHarvestTicket;

		if(notification.Type == "true"){
			string msg = ticketCount > 0 ? string.Format(Localization.Get("text_534"), ticketCount) : string.Format(Localization.Get("text_507"), Mathf.RoundToInt(sv.m_price._value).ToString());
			SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), msg, 
			delegate(){
				if(ticketCount > 0 || !GameUtils.CheckIfMoneyInsufficient(pxProfile, sv.m_price, new MsgBoxInfo(Localization.Get("text_192"), Localization.Get("text_193")))) {
					SendNotification("04-02", sv);
					SendNotification("06-21");
				}
			},
			delegate(){
			}, true));
		}else{
			// A return value of 0 from IsMoneyInsufficient is taken to mean the price can be paid.
			if(ticketCount > 0 || pxProfile.IsMoneyInsufficient(sv.m_price) == 0){
				SendNotification("04-02", sv);
				SendNotification("06-21");
			}else{
				SendNotification("06-20");
			}
		}
	}
}
