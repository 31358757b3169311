/*
 * Handles string callbacks from the KTPlay SDK, parsed into KTPlayCallbackParams. A point-credit
 * event walks the reward items and adds each value to the profile currency or ticket counter
 * chosen by its typeId, or creates idle doctors. Visibility events pause or resume the game with a
 * notification, and any other event logs the error.
 */
using UnityEngine;

public class mKTplay : MonoBehaviour 
{
	
	public void onKTPlay(string param)
	{
		KTPlayCallbackParams ktplayParams = new KTPlayCallbackParams(param);
		ProfileProxy pp = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
		DoctorProxy docProxy = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
		DoctorVO dvo = null;
		switch (ktplayParams.KTPlayEventResult)
		{
		// Each item's value is truncated to int before use, and an item whose typeId matches no
		// branch is skipped.
		case KTPlayCallbackParams.KTPlayEvent.EVENT_RESULT_POINT_CREDITED: 
			// When point crediting success, payout/payout_id/points_credited information will be included(you can find it in KTPlayRewards object) 
			int itemCount = ktplayParams.reward.items.Count;
			for(int i = 0; i < itemCount; i ++)
			{
				KTPlayRewardsItem item = ktplayParams.reward.items[i] as KTPlayRewardsItem;
				if(item.typeId == "1")
				{
					pp.UpdateCoin((int)(item.value));
				}
				else if(item.typeId == "3")
				{
					pp.AddGem((int)item.value, "ktplay");
				}
				else if(item.typeId == "2")
				{
					pp.UpdateButter((int)item.value);
				}
				else if(item.typeId == "10")
				{
					pp.PROFILE_VO.m_recruitTicket+=(int)item.value;
				}
				else if(item.typeId == "11")
				{
					pp.PROFILE_VO.m_shortSleepTicket+=(int)item.value;
				}
				else if(item.typeId == "12")
				{
					pp.PROFILE_VO.m_longSleepTicket+=(int)item.value;
				}
				else if(item.typeId == "13")
				{
					pp.PROFILE_VO.m_shortHarvestTicket+=(int)item.value;
				}
				else if(item.typeId == "14")
				{
					pp.PROFILE_VO.m_longHarvestTicket+=(int)item.value;
				}
				else if(item.typeId == "15")
				{
					pp.PROFILE_VO.m_expandDoctorLimitTicket+=(int)item.value;
				}
				else if(item.typeId == "16")
				{
					pp.PROFILE_VO.m_beggarTicket+=(int)item.value;
				}
				else if(item.typeId == "27")
				{
					pp.PROFILE_VO.m_resetDoctorTiekct+=(int)item.value;
				}
				else if(item.typeId == "28")
				{
					pp.PROFILE_VO.m_renameDoctorTicket+=(int)item.value;
				}
                else if (item.typeId.Contains("26"))
                {
                    // For example, typeId "26_4" passes 4, the part after the underscore, to
                    // CreateRandomDoctor, and an item value of 3 adds three such doctors.
                    int id = int.Parse(item.typeId.Split('_')[1]);
                    for (int j = 0; j < (int)item.value; j++)
                    {
                        dvo = GameUtils.CreateRandomDoctor(id);
                        docProxy.AddIdleDoctor(dvo);
                    }
                }
			}
			break;
		// The game is stopped after this notification but restarted before the invisibility
		// notification, so listeners of that notification find the game already running.
		case KTPlayCallbackParams.KTPlayEvent.EVENT_USER_VISIBLE:
			GameFacade.Instance.SendNotification("11-106");
			GameFacade.Instance.SetGameRunning(false);
			break;
		case KTPlayCallbackParams.KTPlayEvent.EVENT_USER_INVISIBLE:
			GameFacade.Instance.SetGameRunning(true);
			GameFacade.Instance.SendNotification("11-107");
			break;
		default: 
			KTError error=ktplayParams.playError;
			Debug.Log("KTPlayParams.OnKTPlayError:::: code:" + error.code 
			          + "description:" + error.description);
			break;
		}
	}
}
