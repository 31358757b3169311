/*
 * Shows the daily star screen when "11-76" arrives: it sends "25-02" and "02-12", fills the panel
 * through SetUI and opens the "Bg" tab. SetUI picks a prize texture by language, writes
 * yesterday's date, loads five rows through TodayStarItem.Set1 and makes btnReturn switch back to
 * "Bg". "01-08" received while shown leaves the screen with "11-77" and then shows a full-screen
 * ad through the ad proxy.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using UnityEngine;

public class TodayStarMediator : BaseMediator
{
	public TodayStarMediator(GameObject viewComponent) :  base("TodayStarUI", viewComponent)
	{
		m_viewObject = viewComponent;
	}
	
	public override IList<string> ListNotificationInterests()
	{
		return new List<string>{	
			"11-76",
			"01-08"};
	}	
	
	public override void HandleNotification(INotification notification)
	{
		switch(notification.Name)
		{
		case "11-76":
            SendNotification("25-02", "dailystar");
            showUI(true);
            SendNotification("02-12");
			SetUI();
			m_ui.ShowTab("Bg");
			break;
		case "01-08":
			if(m_isShow)
			{
				onReturn();
			}
			break;
		default:
			break;
		}
	}

	public override void OnRegister()
	{
		initUI(false);
		initProxy("proxy_doctor", "proxy_ad");
	}
	
	protected void onReturn()
	{
        returnUI("11-77", true);
		m_pxAd.ShowFullScreenAd();
	}
	
	private void SetUI()
	{
		// The Chinese check runs first, so the "JP" test applies only when IsChinese is false;
		// every other language gets the third image.
		if (LocalizeMgr.SharedInstance.IsChinese)
		{
			m_ui.GetWidget<UITexture>("SpritePrize").mainTexture = ResourceCache.Load<Texture2D>("Images/DailyStar_prize1");
		}
		else if (Localization.language == "JP")
		{
			m_ui.GetWidget<UITexture>("SpritePrize").mainTexture = ResourceCache.Load<Texture2D>("Images/DailyStar_prize2");
		}
		else
		{
			m_ui.GetWidget<UITexture>("SpritePrize").mainTexture = ResourceCache.Load<Texture2D>("Images/DailyStar_prize3");
		}

		// Yesterday in local time. The format prints month and day without leading zeros, and '/'
		// becomes the current culture's date separator.
		DateTime aimDay = DateTime.Now.AddDays(-1);
		m_ui.GetWidget<UILabel>("txtTime").text = string.Format("{0:yyyy/M/d}", aimDay);
		m_ui.GetWidget<UILabel>("txtTime2").text = string.Format("{0:yyyy/M/d}", aimDay);

		m_ui.GetWidget<Loader>("Container").Load(5, onSetToday);
		
		//back
		UIButton exitBtn = m_ui.GetWidget<UIButton>("btnReturn");
		// Clearing first keeps a single handler, since SetUI runs again on every "11-76".
		exitBtn.onClick.Clear();
		exitBtn.onClick.Add(new EventDelegate(()=>
        {
            AudioMgr.SharedInstance.PlayButtonCancelSE();
            m_ui.ShowTab("Bg");
        }));
	}

    protected void onSetToday(GameObject go, int index)
    {
		TodayStarItem item = go.GetComponent<TodayStarItem>();
		item.Set1(index,m_ui);
    }
}
