/*
 * Sends a fixed notification sequence, then uses two nested DelayActionInfo callbacks (0.01 and
 * 0.03) to forward the original body with 11-70.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class BeginPutADCmd : SimpleCommand{
	public override void Execute(INotification notification){
		SendNotification("01-08");
		SendNotification("01-08");
		SendNotification("11-31");
		SendNotification("01-07", new DelayActionInfo(()=>{
			SendNotification("01-08");
			SendNotification("01-07", new DelayActionInfo(()=>{
				SendNotification("11-70", notification.Body);
			},0.03f));

		}, 0.01f));
	}
}
