/*
 * Levels up the sickroom whose id arrives as the notification type. It first checks that the room
 * is not already building, is in the ON state, is below level 4, and that the player can pay
 * GetLevelUpCost. Gem costs of 50 or more go through a confirmation box whose first callback
 * performs the upgrade, while cheaper costs upgrade at once. UpgradeDone harvests pending
 * patients, switches the room to BUILD, logs the upgrade and charges the cost.
 */
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
public class UpgradeSickroomCmd : SimpleCommand
{
	public override void Execute(INotification notification)
	{
		var sickroomProxy = Facade.RetrieveProxy(SickroomProxy.NAME) as SickroomProxy;
		var profileProxy = Facade.RetrieveProxy(ProfileProxy.NAME) as ProfileProxy;

        string sickroomId = notification.Type;
        var status = sickroomProxy.GetSickroomStatusById(sickroomId);
		// BUILD is checked before the general ON test, so a room that is already upgrading gets
		// its own message.
		if (status.m_status == SickroomStatusVO.BUILD)
		{
			SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_192"), Localization.Get("text_209")));
			return;
		}
		else if (status.m_status != SickroomStatusVO.ON)
		{
			SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_192"), Localization.Get("text_210")));
			return;
		}

		if (status.m_level >= 4)
		{
			SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo(Localization.Get("text_192"), Localization.Get("text_211")));
			return;
		}
        var cost = sickroomProxy.GetLevelUpCost(sickroomId);

		if (GameUtils.CheckIfMoneyInsufficient(
			profileProxy, cost, 
            new MsgBoxInfo(Localization.Get("text_192"), string.Format(Localization.Get("text_204"),cost.ToString(),string.Empty))))
		{
			return;
		}

		// The upgrade runs only from the first callback. The second does nothing, which leaves the
		// room and the money unchanged.
		if (cost._unit == Price.PriceType.GEM && cost._value >= 50)
		{
            SendNotification(MsgEnums.MSG_ON_MESSAGE_BOX,new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("leo_263"),cost.ToString()),()=> {
                UpgradeDone(sickroomId,cost);
            }, () => {  }).SetButtonsText(Localization.Get("text_63"), Localization.Get("text_62")));
        }
        else
		{
            UpgradeDone(sickroomId,cost);
        }
	}

    private void UpgradeDone(string sickroomId, Price cost)
    {
        var sickroomProxy = Facade.RetrieveProxy(SickroomProxy.NAME) as SickroomProxy;
        var profileProxy = Facade.RetrieveProxy(ProfileProxy.NAME) as ProfileProxy;

        // The status is read again because, on the confirmation path, this runs later, when the
        // box's callback fires.
        var status = sickroomProxy.GetSickroomStatusById(sickroomId);
        // Unharvested patients are collected before the room switches to BUILD.
        if(status.m_unharvestSickman > 0)
            sickroomProxy.HarvestSickroom(sickroomId);
        sickroomProxy.ChangeSickroomStatus(status.m_id, SickroomStatusVO.BUILD);
        // Adding 1 to m_level logs the target level, so a room at level 2 is logged as its id
        // followed by =>3.
        SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo(GameDefines.EVENT_NAME_UPGRADE_SICKROOM,sickroomId+"=>"+(status.m_level+1).ToString()));

        SendNotification(MsgEnums.MSG_MISSION_TRIGGER, new MissionTriggerVO(MissionTriggerType.LevelUpRoom, status.m_id));
        // Money is spent only here, so cancelling the confirmation charges nothing.
        profileProxy.SpendMoney(cost);
        SendNotification(MsgEnums.MSG_UPDATE_SICKROOM_STATUS);
        if(cost._unit == Price.PriceType.GEM)
        {
            SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo(GameDefines.EVENT_NAME_USEGEM_UPGRADE_SICKROOM, status.m_id, (int)cost._value));
        }
    }
}
