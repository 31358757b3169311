/*
 * Collects a sickroom's pending income. The body's coin count gates the command and feeds a
 * mission trigger, while the amounts actually credited come from the room's stored unharvested
 * coin and butter, which are then zeroed. Those amounts either go out in a DropInfo at the room's
 * position or go straight into the profile.
 */
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class HarvestIncomeCmd : SimpleCommand
{
	public override void Execute ( INotification notification )
	{
		SickroomProxy sp  = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
		EventProxy ep = Facade.RetrieveProxy("proxy_event") as EventProxy;
		ProfileProxy pp  = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
        BridgeProxy bp = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;

		string sickroomId = notification.Type;
		SickroomVO sv = sp.GetSickroomById(sickroomId);
		SickroomStatusVO ssv = sp.GetSickroomStatusById(sickroomId);
		
        int coins = (int)notification.Body;
        // A zero or negative count returns before anything is cleared, so the stored amounts stay
        // in place.
        if (coins <= 0)
        {
            return;
        }

        SendNotification("22-01", new MissionTriggerVO(18, coins, sickroomId));

		float coinAmount = ssv.m_unharvestCoin;
		float butterAmount = ssv.m_unharvestButter;

		ssv.m_unharvestCoin = 0;
		ssv.m_unharvestButter = 0;

        int x, y;
        // The drop path needs a computed room position and more than 5 units of m_time since
        // LAST_SLEEP_TIME. It also clears the maintenance cost.
        if (GameUtils.CalculateSickroomPositioin(sickroomId, out x, out y) && ( bp.LAST_SLEEP_TIME + 5d < pp.PROFILE_VO.m_time) ){
			DropInfo di = new DropInfo (coinAmount, butterAmount, x, y);

			ssv.m_maintenanceCost = 0f;

			SendNotification ("06-10", di);
			ep.TriggerEvent (4, sv.m_id);
		}else{
			pp.UpdateCoin (coinAmount);
			pp.UpdateButter (butterAmount);

			// Mission triggers get truncated amounts, so 12.7 coins report as 12.
			SendNotification("22-01",new MissionTriggerVO(MissionTriggerType.COIN,(int)coinAmount));
			SendNotification("22-01",new MissionTriggerVO(MissionTriggerType.BUTTER,(int)butterAmount));
		}
	}
}
