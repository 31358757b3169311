/*
 * Lets the player pay gems to start the next urgency mission at once. The gem price is derived
 * from the mission's remaining wait time. If the player can afford it, the money is spent and the
 * mission is started. Otherwise a message box is raised.
 */
using UnityEngine;
using PureMVC.Patterns;
using PureMVC.Interfaces;

/// <summary>
/// 立刻出现任务
/// </summary>
public class InstantShowMissionCmd : SimpleCommand
{
	public InstantShowMissionCmd()
	{ }

	override public void Execute(INotification notification)
	{
		MissionProxy pxMission = Facade.RetrieveProxy("proxy_mission") as MissionProxy;
		ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;

		// The remaining wait time is turned into a cost by the profile proxy's GetTimeCost, and
		// that cost is priced in gems.
		Price instMissionShow = new Price(pxProfile.GetTimeCost(pxMission.GetNextUrgencyMissionRestTime()), Price.PriceType.GEM);
		// A NONE result means no currency falls short.
		if (pxProfile.IsMoneyInsufficient(instMissionShow) == Price.PriceType.NONE)
		{
			pxProfile.SpendMoney(instMissionShow);
			pxMission.StartNextUrgencyMission();
			SendNotification("10-21");
			// The gem amount is logged both as text and rounded to an int.
			SendNotification("17-01", new EventsInfo("UseGem=>InstantShowMission", instMissionShow._value.ToString(), Mathf.RoundToInt(instMissionShow._value)));
		}
		else
		{
			// Nothing is spent on this path.
			SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"), Localization.Get("text_610")));
		}
	}
}
