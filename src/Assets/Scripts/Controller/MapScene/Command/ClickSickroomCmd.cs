/*
 * Reacts to a tap on a sickroom whose id arrives as the notification Type. Taps are ignored while
 * a popup is open or the hospital map mode is 1 or 3. Otherwise the room is selected when needed,
 * and, if the body is non-null, the tap acts on the room's status: it harvests, sets the room back
 * to working, or shows a locked message. A working room with nothing to harvest, a VIP patient and
 * a doctor also clears the bridge's current patient and sends 05-02.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class ClickSickroomCmd : SimpleCommand
{
	public override void Execute(INotification notification)
	{
		HospitalProxy hospitalSvc = Facade.RetrieveProxy("proxy_hospital") as HospitalProxy;
		BridgeProxy bridgeSvc = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
		if (bridgeSvc.HAS_POPUP_UI || hospitalSvc.MAP_MODE == 1 || hospitalSvc.MAP_MODE == 3)
		{
			return;
		}
		SickroomProxy sickroomSvc = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
		string sickroomId = notification.Type;
		SickroomStatusVO srStatus = sickroomSvc.GetSickroomStatusById(sickroomId);
		// 02-04 goes out when map mode is 0 or a different room is current, so re-tapping the
		// selected room skips it.
		if (hospitalSvc.MAP_MODE == 0 || hospitalSvc.CURRENT_SICKROOM != sickroomId)
		{
			SendNotification("02-04", null, sickroomId);
		}
		// A null body means select only, and all status handling below is skipped.
		if (notification.Body == null)
		{
			return;
		}
		bool tryHarvest = false;
		// The status is captured before the switch so the check below uses the value from before
		// any branch changed it.
		int status = srStatus.m_status;
		switch (srStatus.m_status)
		{
		case SickroomStatusVO.DONT_UNLOCK:
			SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_183"), Localization.Get("text_187")));
			break;
		case SickroomStatusVO.WORKING:
			if (srStatus.m_unharvestSickman > 0)
			{
				playTapEffect(sickroomId);
				sickroomSvc.HarvestSickroom(sickroomId);
				sickroomSvc.RefreshSickroomStar(sickroomId);
				tryHarvest = true;
			}
			else
			{
				AudioMgr.SharedInstance.PlayButtonClickSE();
			}
			break;
		case SickroomStatusVO.HARVEST:
			playTapEffect(sickroomId);
			sickroomSvc.HarvestSickroom(sickroomId);
			sickroomSvc.RefreshSickroomStar(sickroomId);
			tryHarvest = true;
			break;
		case SickroomStatusVO.UNHARVEST:
		case SickroomStatusVO.UPGRADED:
			playTapEffect(sickroomId);
			AudioMgr.SharedInstance.PlayButtonGetCoinSE();
			sickroomSvc.ChangeSickroomStatus(sickroomId, SickroomStatusVO.WORKING);
			SendNotification("13-09");
			break;
		}
		// This is reached only when the room was WORKING with no unharvested patients.
		if (!tryHarvest && status == SickroomStatusVO.WORKING)
		{
			SickroomMediator sickroomMed = Facade.RetrieveMediator("mediator_sickroom_" + sickroomId) as SickroomMediator;
			if (sickroomMed.IsCurrentPatientVIP && srStatus.m_status == SickroomStatusVO.WORKING && !string.IsNullOrEmpty(srStatus.m_doctor))
			{
				bridgeSvc.CURRENT_PATIENT = null;
				SendNotification("05-02", true, sickroomId);
			}
		}
	}

	/// <summary>
	/// Sends 06-18 with a DropInfo at the room's computed x and y, with 0 in its first two fields.
	/// </summary>
	private void playTapEffect(string sickroomId)
	{
		GameUtils.CalculateSickroomPositioin(sickroomId, out int x, out int y);
		SendNotification("06-18", new DropInfo(0f, 0f, x, y));
	}
}
