/*
 * Handles a patient click on the map, where the notification type carries the sickroom id and its
 * boolean body picks the branch. A set flag on a room whose VIP is not yet found records the find;
 * otherwise the bridge's current patient, if any, is halted and a waiting area at its position is
 * sent.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class ClickPatientCmd : SimpleCommand
{
	public override void Execute(INotification notification)
	{
		SickroomProxy sickroomSvc = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
		MissionProxy missionSvc = Facade.RetrieveProxy("proxy_mission") as MissionProxy;
		BridgeProxy bridgeSvc = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
		HospitalProxy hospitalSvc = Facade.RetrieveProxy("proxy_hospital") as HospitalProxy;
		string sickroomId = notification.Type;
		SickroomVO sr = sickroomSvc.GetSickroomById(sickroomId);
		SickroomStatusVO srStatus = sickroomSvc.GetSickroomStatusById(sr.m_id);
		if (hospitalSvc.MAP_MODE == 3)
		{
			return;
		}
		if ((bool)notification.Body && !srStatus.m_foundVIP)
		{
			// This is set before the mission check, so a later click with the flag set falls
			// through to the else branch even when no mission has type 2.
			srStatus.m_foundVIP = true;
			if (sr.m_missionA.m_missionType == 2 || sr.m_missionB.m_missionType == 2 || sr.m_missionC.m_missionType == 2)
			{
				SendNotification("05-03", null, sr.m_id);
				missionSvc.RefreshMissionStatus();
				sickroomSvc.RefreshSickroomStar(sr.m_id);
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_185"), string.Format(Localization.Get("text_186"), sr.m_displayName)));
			}
		}
		else
		{
			if (!(bool)notification.Body)
			{
				SendNotification("22-01", new MissionTriggerVO(22, 1));
			}
			if (bridgeSvc.CURRENT_PATIENT != null)
			{
				if (hospitalSvc.MAP_MODE == 2)
				{
					SendNotification("02-05");
				}
				WaittingArea wArea = new WaittingArea(bridgeSvc.CURRENT_PATIENT.X, bridgeSvc.CURRENT_PATIENT.Y);
				StaticItemPopEmoji popEmoji = bridgeSvc.CURRENT_PATIENT.GetComponent<StaticItemPopEmoji>();
				bridgeSvc.CURRENT_PATIENT.StopWalk(2f);
				if (popEmoji != null)
				{
					Vector3 localPosition = popEmoji.m_popNode.localPosition;
					wArea._offsetX = localPosition.x;
					wArea._offsetY = localPosition.y;
				}
				// The patient's game object name is sent as the notification type.
				SendNotification("01-19", wArea, bridgeSvc.CURRENT_PATIENT.gameObject.name);
			}
		}
	}
}
