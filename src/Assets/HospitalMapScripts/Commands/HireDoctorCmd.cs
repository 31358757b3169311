/*
 * Hires the DoctorVO in the body when the profile has enough coins. The doctor leaves the
 * applicant list, gets its origin recorded and joins the idle doctors, and its price is deducted
 * before the notifications fire. Saving runs in both outcomes.
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class HireDoctorCmd : SimpleCommand
{
	public override void Execute ( INotification notification )
	{
		DoctorProxy dp = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;
		ProfileProxy pp = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
		SaveDataProxy saveP = Facade.RetrieveProxy ("proxy_save_data") as SaveDataProxy;
        RecruitProxy rp = Facade.RetrieveProxy("proxy_recruit") as RecruitProxy;
        BridgeProxy bp = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;

		DoctorVO dv = notification.Body as DoctorVO;
		// A price equal to the coin balance is allowed. On a shortage, only an exception is logged
		// and nothing else changes.
		if (dv.m_hirePrice > pp.PROFILE_VO.m_coin) {
			UnityEngine.Debug.LogException(new System.Exception("[HireDoctorCmd]: no enough money. "));
		} else {
            rp.APPLICANT.Remove(dv);

            string hireTypeId = rp.GetDoctorSystemHireID(dv);
            // With no system hire id, the notification type is kept as the doctor's source id.
            if (string.IsNullOrEmpty(hireTypeId))
            {
                dv.m_comeFrom = (int)DoctorVO.COMEFROM.PAIDORFREE;
                dv.m_comeFromID = notification.Type; //for npc other

            }
            else
            {
                dv.m_comeFrom = (int)DoctorVO.COMEFROM.HIRETYPE;
                dv.m_comeFromID = hireTypeId; //use hire type guid
            }

            // Epic doctors start locked, matching the special doctor path in GetRewardsCmd.
            if (dv.m_rare == DoctorRareDegree.EPIC)
            {
                dv.m_isLock = true;
            }

            dp.AddIdleDoctor(dv,dv.m_uniqueID,true,false);

            bp.HIRE_DOCTOR_SUCCESS = true;

            pp.UpdateCoin (-dv.m_hirePrice);

			SendNotification ("10-06");
			SendNotification ("10-14");

			SendNotification("17-01", new EventsInfo("HireDoctor",dv.m_rare.ToString()));
			SendNotification("22-01",new MissionTriggerVO(GameEnums.MissionType.FIRST_DOCTOR,dv.m_id));
		}

		saveP.Save ();
	}
}
