/*
 * Runs an ad-result popup for one sick entry and decides whether a random penalty follows it.
 * Notification "11-70" stores the SickVO body and starts setUI, which rolls the ad count,
 * registers a SickAdVO with the promotion proxy, may apply a penalty, saves, and then animates the
 * number. The flags m_close and m_punishEvent carry state from that coroutine to the "01-08"
 * handler. The first "01-08" either closes the popup or, after a penalty, starts SetDMUI to show
 * the penalty panel. SetDMUI then sets m_close, so the next "01-08" closes the popup.
 */
using UnityEngine;
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections.Generic;

public class ShowAdMediator : BaseMediator {

	protected SickVO m_sickVO;
	protected int m_adTime;
	protected bool m_close;
	protected bool m_punishEvent;
	protected SickAdVO m_tempSick;

	/// <summary>
	/// Penalty chosen by setUI (0, 1 or 2); SetDMUI reads it to pick the message key.
	/// </summary>
	protected int m_curPunishID;
	/// <summary>
	/// Amount shown in the penalty text: coins spent for cases 0 and 1, or the reduced time
	/// multiplied by the rate for case 2.
	/// </summary>
	protected int m_curPunishResult;
	/// <summary>
	/// Kept so each setUI call can remove the previous background handler before adding its own,
	/// leaving exactly one "01-08" sender on ClickBg.
	/// </summary>
	protected EventDelegate m_clickBgDelegate;

	public ShowAdMediator(GameObject viewComponent) : base("ShowAdUI", viewComponent) 
	{
		m_viewObject = viewComponent;
	}

	/// <summary>
	/// True from 07:00 up to 21:59 local time, which selects the day range over the night range.
	/// </summary>
	private bool IS_DAY_TIME {
		get {
			DateTime dateTime = System.DateTime.Now;
			return dateTime.Hour >= 7 && dateTime.Hour < 22;
		}
	}

	public override IList<string> ListNotificationInterests () 
	{
		return new List<string>{
			"11-70",
			"01-08"
		};
	}
	
	public override void HandleNotification(INotification notification) 
	{
		switch(notification.Name)
		{
		case "11-70":
			showUI(true, true);
			m_sickVO = notification.Body as SickVO;
			GameFacade.Instance.StartCoroutine (setUI ());
			break;

		case "01-08":
			// Both flags are false while setUI animates, so background clicks do nothing until the
			// number is revealed.
			if(m_close)
			{
				returnUI("11-71", true);
			}
			if(m_punishEvent)
			{
				GameFacade.Instance.StartCoroutine(SetDMUI());
			}
			break;

		default:
			break;
		}
	}

	public override void OnRegister()
	{
		initUI ();
		initProxy (new string[]{"proxy_save_data","proxy_profile","proxy_promotion","proxy_sickroom"});
	}

	protected System.Collections.IEnumerator setUI() 
	{
		if (m_clickBgDelegate != null) {
			m_ui.GetWidget<UIEventTrigger>("ClickBg").onClick.Remove(m_clickBgDelegate);
		}
		m_clickBgDelegate = new EventDelegate(delegate() {

			SendNotification("01-08");
		});
		m_ui.GetWidget<UIEventTrigger>("ClickBg").onClick.Add(m_clickBgDelegate);

		int poleCount;
		if (IS_DAY_TIME) {
			// Mathf.RoundToInt rounds the random value from the range, so a roll of 212.7 shows as
			// 213.
			poleCount = Mathf.RoundToInt(UnityEngine.Random.Range(m_sickVO.m_dayADRange[0], m_sickVO.m_dayADRange[1]));
		} else {
			poleCount = Mathf.RoundToInt(UnityEngine.Random.Range(m_sickVO.m_nightADRange[0], m_sickVO.m_nightADRange[1]));
		}

		if (m_pxPromotion.IsFirstAd(m_sickVO.m_id)) {
			poleCount *= 2;
		}

		SendNotification("23-02", poleCount);
		// For example, 300 ads with a reduce rate of 3 give a time of 100.
		m_tempSick = new SickAdVO(m_sickVO.m_id, (int)(poleCount / m_sickVO.m_adReducePresecond),
			m_sickVO.m_adReducePresecond, poleCount);
		m_pxPromotion.AddSickAd(m_tempSick);

		bool punishFlag = false;
		float punishProbability = UnityEngine.Random.value;
		if(m_pxSickroom.GetSickroomStatusById("Sickroom10").m_status != SickroomStatusVO.DONT_UNLOCK)
		{
			// Penalties are possible only once Sickroom10 is unlocked. The chance rises with the
			// count: 15% for 200–349, 20% for 350–499, 25% for 500–649 and 35% for 650 and up.
			// Counts below 200 are never penalized.
			if(poleCount >= 200 && poleCount < 350 && punishProbability < 0.15f
				|| poleCount >= 350 && poleCount < 500 && punishProbability < 0.20f
				|| poleCount >= 500 && poleCount < 650 && punishProbability < 0.25f
				|| poleCount >= 650 && punishProbability < 0.35f)
			{
				punishFlag = true;

				//随机执行惩罚部分
				m_curPunishID = UnityEngine.Random.Range(0,3);
				switch(m_curPunishID)
				{
					case 0:
						m_pxProfile.SpendMoney(new Price(poleCount,RewardType.Coin));
						m_curPunishResult = poleCount;
						break;
					case 1:
						m_pxProfile.SpendMoney(new Price(500,RewardType.Coin));
						m_curPunishResult = 500;
						break;
					case 2:
						// Case 2 cuts both the time and the display time by 10%, for example from
						// 100 to 90.
						m_tempSick.m_time *= 0.9f;
						m_tempSick.m_displayTime *= 0.9f;
						m_curPunishResult = (int)(m_tempSick.m_time * m_tempSick.m_rate);
						break;
				}
			}
		}

		// Saving happens before the first yield, so the count, the ad and any penalty are stored
		// even if the popup is closed during the animation.
		m_pxSave.Save();

		#region 设置临时变量
		// This runs before any yield, so the flags are cleared before the player can click again.
		m_close = false;
		m_punishEvent = false;
		#endregion
		
		#region 初始化动画参数已经挂件

		m_ui.GetWidget("txtNum").SetValue(string.Empty);
		m_ui.GetWidget("txtName").SetValue(string.Empty);
		m_ui.GetWidget("txtText2").SetValue(string.Empty);

		m_ui.GetWidget("Moose").SetEnable(true);
		m_ui.GetWidget("board").SetEnable(true);
		
		m_ui.GetWidget("Horse").SetEnable(false);
		m_ui.GetWidget("board2").SetEnable(false);

		TweenAlpha.Begin(m_ui.GetWidget<Transform>("board").gameObject, 0.25f, 1f).from = 0f;

		#endregion

		UILabel numLabel = m_ui.GetWidget<UILabel>("txtNum");
		numLabel.text = UnityEngine.Random.Range(10000, 20000).ToString();

		AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Applause1"), 0.45f);
		yield return new WaitForSeconds(0.25f); 
		
		// 30 steps of 0.05 s give about 1.5 s of random numbers and font sizes before the real
		// count is shown.
		for(int i = 0; i < 30; i++)
		{
			TweenNumberLabel.Begin(numLabel.gameObject, 0.05f, UnityEngine.Random.Range(1000, 10000));
			numLabel.fontSize = UnityEngine.Random.Range(70,110);
			yield return new WaitForSeconds(0.05f);
		}
		yield return new WaitForSeconds(0.05f);
		numLabel.fontSize = 99;
		numLabel.text = poleCount.ToString();

		AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Bell3"), 0.65f);
		m_ui.GetWidget("txtName").SetValue(string.Format(Localization.Get("leo_167"), m_sickVO.m_displayName));

		if (punishFlag){
			AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/kill_spy"), 0.65f);
			#region 显示baba大妈
			Debug.Log("触发大妈事件");

			SendNotification("17-01", new EventsInfo("ShareHandbillPunish", m_curPunishID.ToString()));
			m_punishEvent = true;
			#endregion
		}else{
			// No penalty, so the next background click closes the popup directly.
			m_close = true;
		}
	}

	/// <summary>
	/// Swaps the Moose and board widgets for the Horse and board2 widgets and shows the penalty
	/// text for m_curPunishID. After the fade, it sets m_close so the following click closes the
	/// popup.
	/// </summary>
	protected System.Collections.IEnumerator SetDMUI() 
	{
		m_ui.GetWidget("Moose").SetEnable(false);
		m_ui.GetWidget("board").SetEnable(false);
		
		m_ui.GetWidget("Horse").SetEnable(true);
		m_ui.GetWidget("board2").SetEnable(true);

		string tempStr = string.Empty;
		switch(m_curPunishID)
		{
			case 0:
				tempStr = string.Format(Localization.Get("leo_163"), m_curPunishResult);
				break;
			case 1:
				tempStr = string.Format(Localization.Get("leo_164"), m_curPunishResult);
				break;
			case 2:
				tempStr = string.Format(Localization.Get("leo_165"), m_curPunishResult);
				break;
		}

		m_ui.GetWidget("txtText2").SetValue(string.Format(Localization.Get("leo_161"), tempStr));
		
		TweenAlpha.Begin(m_ui.GetWidget<Transform>("board2").gameObject, 0.25f, 1f).from = 0f;
		
		yield return new WaitForSeconds(0.25f); 

		m_punishEvent = false;
		m_close = true;
	}
}
