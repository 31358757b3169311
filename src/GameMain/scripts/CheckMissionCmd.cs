/*
 * Picks which mission step to announce, doing nothing while a popup is open. For the four
 * NewMainMB1 boards it finds the first unfinished sub-mission. If that step is new, it records it
 * and sends 22-08 and 11-100 after a delay; otherwise it sends 22-08 and 11-102 immediately. If
 * every step is finished, it sends 11-66, 11-102 and 22-08 with "-2". Any other board gets 22-09.
 */
using System.Collections;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class CheckMissionCmd : SimpleCommand{
	public override void Execute(INotification notification){
		BridgeProxy pxBridge = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
		if(pxBridge.HAS_POPUP_UI){
			//if ignore generating because popup is opening for we can't get correct position when process mission, ....
			return;
		}
		MissionProxy pxMission = Facade.RetrieveProxy("proxy_mission") as MissionProxy;
		MissionBoardVO tmpBoard = pxMission.GetMissionById(pxMission.CUR_MAINLINE_MISSION);

		if(pxMission.CUR_MAINLINE_MISSION == "NewMainMB1-1" || pxMission.CUR_MAINLINE_MISSION == "NewMainMB1-2" 
			|| pxMission.CUR_MAINLINE_MISSION == "NewMainMB1-3" || pxMission.CUR_MAINLINE_MISSION == "NewMainMB1-4") {
			// Regular Mission
			bool hasNext = true;
			for(int i = 0; i < tmpBoard.m_missions.Length; i++){
				if(!pxMission.IsSubMissionFinish(tmpBoard, i)){
					// The key concatenates the board id and the index, so "NewMainMB1-2" with
					// index 1 becomes "NewMainMB1-21".
					if(pxMission.CUR_ONLY_MISSION != pxMission.CUR_MAINLINE_MISSION + i) {
						// Types "sp" and "jf" skip the two-second wait.
						if (notification.Type == "sp" || notification.Type == "jf") {
							GameFacade.Instance.StartCoroutine(delaySend(tmpBoard, i, 0f));
						}
						else {
							GameFacade.Instance.StartCoroutine(delaySend(tmpBoard, i, 2f));
						}
						pxMission.CUR_ONLY_MISSION = pxMission.CUR_MAINLINE_MISSION + i;
						pxMission.m_lastMission = pxMission.CUR_MAINLINE_MISSION;
						pxMission.m_lastSubMission = i;
					}
					else {
						SendNotification("22-08", tmpBoard, i.ToString());
						SendNotification("11-102");
					}
					hasNext = false;
					break;
				}
			}
			if(hasNext)
			{
				Debug.Log("mission complete");
				Debug.Log(pxMission.m_lastMission + " " + pxMission.m_lastSubMission);
				SendNotification("11-66");
				SendNotification("11-102");
				SendNotification("22-08", null, "-2");
			}
		}else{
			SendNotification("22-09");
		}
	}

	/// <summary>
	/// This runs on GameFacade.Instance, because the command itself cannot host coroutines.
	/// </summary>
	System.Collections.IEnumerator delaySend(MissionBoardVO mission, int i, float time = 2f) {
		yield return new WaitForSeconds(time);
		SendNotification("22-08", mission, i.ToString());
		SendNotification("11-100", null, "sp");
	}
}
