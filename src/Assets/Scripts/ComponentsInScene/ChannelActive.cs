/*
 * Each time the component is enabled, shows only the GameObject slot that matches the current
 * distribution channel. A first pass deactivates every slot whose channel differs, then the switch
 * activates the matching one. Unassigned slots are skipped. A channel with no case leaves every
 * slot hidden.
 */
using UnityEngine;


public class ChannelActive : MonoBehaviour {
	public GameObject iOS;
	public GameObject GooglePlay;
	public GameObject Tencent;
	public GameObject ChineseSMS_Payment;
	public GameObject ChineseSpecialPayment;
	public GameObject ChineseOfficial;
	public GameObject ChineseGameWork;
    public GameObject NewChinaAndroid;

	void OnEnable () {
		DoCheck();
	}

	void DoCheck()
	{
		GameChannelMgr.CHANNELS channel = GameChannelMgr.SharedInstance.CurrentChannel;
		if(channel != GameChannelMgr.CHANNELS.iOS)
		{
			SetEnable(iOS, false);
		}
		if(channel != GameChannelMgr.CHANNELS.GooglePlay)
		{
			SetEnable(GooglePlay, false);
		}
		if(channel != GameChannelMgr.CHANNELS.Tencent)
		{
			SetEnable(Tencent, false);
		}
		if(channel != GameChannelMgr.CHANNELS.ChineseSMS_Payment)
		{
			SetEnable(ChineseSMS_Payment, false);
		}
		if(channel != GameChannelMgr.CHANNELS.ChineseSpecialPayment)
		{
			SetEnable(ChineseSpecialPayment, false);
		}
		if(channel != GameChannelMgr.CHANNELS.ChineseOfficial)
		{
			SetEnable(ChineseOfficial, false);
		}
		if(channel!=GameChannelMgr.CHANNELS.GameWorks)
		{
			SetEnable(ChineseGameWork, false);
		}
        if(channel!=GameChannelMgr.CHANNELS.NewChinaAndroid)
        {
            SetEnable(NewChinaAndroid, false);
        }

		// The matching slot was skipped by the hide pass, so this pass turns on only that one
		// slot, leaving exactly one visible.
		switch(channel)
		{
		case GameChannelMgr.CHANNELS.iOS:
			SetEnable(iOS, true);
			break;
		case GameChannelMgr.CHANNELS.GooglePlay:
			SetEnable(GooglePlay, true);
			break;
		case GameChannelMgr.CHANNELS.Tencent:
			SetEnable(Tencent, true);
			break;
		case GameChannelMgr.CHANNELS.ChineseSMS_Payment:
			SetEnable(ChineseSMS_Payment, true);
			break;
		case GameChannelMgr.CHANNELS.ChineseSpecialPayment:
			SetEnable(ChineseSpecialPayment, true);
			break;
		case GameChannelMgr.CHANNELS.ChineseOfficial:
			SetEnable(ChineseOfficial, true);
			break;
		// The GameWorks channel maps to the ChineseGameWork slot.
		case GameChannelMgr.CHANNELS.GameWorks:
			SetEnable(ChineseGameWork, true);
			break;
        case GameChannelMgr.CHANNELS.NewChinaAndroid:
            SetEnable(NewChinaAndroid, true);
            break;
		}

	}

	void SetEnable(GameObject obj, bool enable)
	{
		if(obj!=null)
		{
			// Skips SetActive when the object is already in the requested state.
			if(obj.activeSelf!= enable)
			{
				obj.SetActive(enable);
			}
		}
	}
}
