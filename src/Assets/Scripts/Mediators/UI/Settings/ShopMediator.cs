/*
 * Drives the shop screen: the gem purchase list, gift-pack offers, the daily-bonus calendar and a
 * rotating sick-joke speech bubble. Notification "11-34" opens the screen. It fetches IAP prices,
 * refreshes the daily bonus, binds buttons and fills every panel before showing the tab named by
 * the notification Type. While the screen is shown, later notifications refresh single parts, hide
 * or resume the screen, or close it. Closing destroys the pooled daily-bonus icons before calling
 * returnUI("11-35"). The joke bubble first types a short talk line. m_talkDelay then counts down
 * on each "01-05" notification, and refreshRealSickJoke replaces the talk line with the joke text.
 */
using UnityEngine;
using System;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using System.Collections.Generic;

public class ShopMediator : BaseMediator {

	/// <summary>
	/// These constants are compared with the notification Type and with the tab names passed to
	/// onSwitchTab.
	/// </summary>
	public const string TAB_SHOP		= "TabShop";
	public const string TAB_GIFT		= "TabGift";

	/// <summary>
	/// Time left for the talk line before the joke replaces it. It is set in refreshSickJoke and
	/// lowered by 1 on each "01-05" notification while the screen is shown.
	/// </summary>
	protected float m_talkDelay;

	/// <summary>
	/// Holds the pooled icon objects created by getGiftInfoFromRemote, two per bonus day.
	/// DestoryRewardItem destroys them.
	/// </summary>
	private List<GameObject> m_rewardItem;
	public ShopMediator(GameObject viewComponent) : base("ShopUI", viewComponent) 
	{
		m_viewObject = viewComponent;
	}

	public override IList<string> ListNotificationInterests () 
	{
		return new List<string>
		{
			"11-34",
			"10-10",
			"01-18",
			"15-02",
			"01-08",
			"01-05",
			"01-09",
			"10-18",
			"10-15",
			"11-122",
			"11-123"
		};
	}


	public override void HandleNotification(INotification notification)
	{
		switch(notification.Name)
		{
		case "11-34":
			showUI(true, true);

			// preload iap price
			m_pxIAP.FetchItemPrice();

			m_pxDailyBonus.RefreshDailyBonus();

			SendNotification("25-02", "activeshop");
			initEventCallbacks();
			refreshIapUI();
			refreshGiftUI();

			// Only the shop tab sends the ShowShop event, checks unfinished orders and adds 2 pay
			// desire. Opening on the gift tab skips all three.
			if (notification.Type == TAB_SHOP)
			{
				SendNotification("17-01", new EventsInfo("ShowShop", string.Empty));
				restorePurchase();
				m_pxProfile.AddPayDesire(2);
			}
			refreshSickJoke();
			m_ui.ShowTab(notification.Type);

			// The discount label follows the "MidAutumnDiscount" remote-config flag each time the
			// shop opens.
			m_ui.GetWidget("DiscountLabel").SetEnable(m_pxRemoteConfig.IsEnable("MidAutumnDiscount"));
			break;

		case "10-10":
			if(m_isShow)
			{
				refreshIapUI();
			}
			break;

		case "10-15":
			m_pxIAP.UpdateIapInfo();
			break;

		case "15-02":
			if(m_isShow)
			{
				SendNotification("11-17", new MsgBoxInfo(Localization.Get("text_225"),Localization.Get("text_228")));
			}
			break;

		case "01-05":
			// The counter is a float lowered by whole steps. For example, 3.4 goes to 2.4, 1.4,
			// 0.4 and then -0.6, which is clamped to 0, so the joke appears on the fourth
			// notification.
			if(m_isShow && m_talkDelay > 0)
			{
				m_talkDelay--;
				if(m_talkDelay <= 0)
				{
					m_talkDelay = 0;
					refreshRealSickJoke();
				}
			}
			break;

		case "01-09":
			if (m_isShow)
			{
				refreshSickJoke();
			}
			break;
		case "10-18":
			if(m_isShow)
			{
				RefreshGiftPackStatus();
			}
			break;

		case "01-18":
			// Only the Org and GooglePlay channels reset to default prices and fetch store prices
			// again.
			if (GameChannelMgr.SharedInstance.CurrentChannel == GameChannelMgr.CHANNELS.Org ||
				GameChannelMgr.SharedInstance.CurrentChannel == GameChannelMgr.CHANNELS.GooglePlay) {
				m_pxIAP.SetDefaultPrice ();
				m_pxIAP.FetchItemPrice ();
			}
			break;
		case "01-08":
			// The icons are destroyed before returnUI so they do not stay parented under the
			// closed view.
			DestoryRewardItem();
			returnUI("11-35",true);
			break;
		case "11-122":
			if(m_isShow){
				hideUI();
			}
			break;
		case "11-123":
			if(m_isHide){
				resumeUI();
			}
			break;
		default:
			break;
		}
	}

	public override void OnRegister()
	{
		initUI ();
		initProxy (new string[]{"proxy_profile","proxy_iap","proxy_save_data",
			"proxy_daily_bouns","proxy_remote_config","proxy_bridge", "proxy_gift_pack","proxy_narrative",
			"proxy_doctor","proxy_hospital","proxy_mission"});
	}

	/// <summary>
	/// The buttons are bound again on every open. The tab-switch callback mirrors the shop-tab
	/// branch of the open handler.
	/// </summary>
	protected void initEventCallbacks ()
	{
		m_ui.GetWidget("btnGetGift").SetButtonCallback(fetchGift);
		m_ui.GetWidget("btnRestorePurchase").SetButtonCallback(restorePurchase);
		m_ui.GetWidget("btnFreeGem").SetButtonCallback(onGetFreeCans);

		m_ui.m_switchCallback = onSwitchTab;
	}

	/// <summary>
	/// Unlike opening directly on the shop tab, switching to it does not call restorePurchase.
	/// </summary>
	protected void onSwitchTab(int index, string tabName)
	{
		if(tabName == TAB_SHOP)
		{
			SendNotification("17-01", new EventsInfo("ShowShop", string.Empty));
			m_pxProfile.AddPayDesire(2);
		}
	}

	/// <summary>
	/// Fills the 4-slot or 6-slot layout depending on the channel's item count. Widget names are
	/// built from the layout and a running index, so the third gem item in the 6 layout uses
	/// "btnBuyItem_6_2". Items that are not gems are skipped and do not use up a slot index.
	/// </summary>
	protected void refreshIapUI ()
	{
		string postfix = string.Empty;
		if (GameChannelMgr.SharedInstance.ShopItemCount == 4) {
			m_ui.GetWidget ("BgItem4").SetEnable (true);
			m_ui.GetWidget ("BgItem6").SetEnable (false);
			postfix = "4";
		} else {
			m_ui.GetWidget ("BgItem4").SetEnable (false);
			m_ui.GetWidget ("BgItem6").SetEnable (true);
			postfix = "6";
		}
		int itemIndex = 0;
		foreach (IapItemVO vo in m_pxIAP.ITEM_LIST) {
			if (vo.m_type == IapItemVO.TYPE_GEM) {
				string itemPostfix = postfix + "_" + itemIndex.ToString ();
				m_ui.GetWidget ("txtItemPrice_" + itemPostfix).SetValue (vo.m_priceDisplay);
				m_ui.GetWidget ("txtGemCount_" + itemPostfix).SetValue ("+" + vo.m_paramInt);

				//discount
				bool hasDiscount = !string.IsNullOrEmpty (vo.m_discountInfo);
				m_ui.GetWidget ("discount_" + itemPostfix).SetEnable (hasDiscount);
				if (hasDiscount) {
					m_ui.GetWidget ("txtDiscount_" + itemPostfix).SetValue (vo.m_discountInfo);
				}

				// A local copy of the sku lets each button's callback send its own item's sku as
				// the notification type of "15-01".
				string sku = vo.m_sku;
				m_ui.GetWidget ("btnBuyItem_" + itemPostfix).SetButtonCallback (delegate {
					SendNotification ("15-01", null, sku);
					SendNotification("17-01", new EventsInfo("ClickItem", sku));
				});
				itemIndex++;
			}
		}
		RefreshGiftPackStatus ();
		m_ui.GetWidget("btnFreeGem").SetEnable(GameChannelMgr.SharedInstance.AllowRewardedWall);
	}

	/// <summary>
	/// Node0 offers the single pack GiftpackVO4 and Node1 offers a series of packs; at most one
	/// node is visible. If GiftpackVO4 has status 2, or any status other than STATUS_CANTBUY, Node0
	/// shows it. Otherwise, the first series pack that is not STATUS_CANTBUY is shown in Node1. The
	/// series is GiftpackVO7, 8, 9, 20 and 21 with the global gift pack, or GiftpackVO7, 8, 9, V13
	/// and V14 without it. Both nodes are hidden when the channel disallows gift packs or the whole
	/// series is STATUS_CANTBUY.
	/// </summary>
	void RefreshGiftPackStatus ()
	{
		if(!GameChannelMgr.SharedInstance.AllowGiftpack){
			m_ui.GetWidget("GiftPackNode0").SetEnable(false);
			m_ui.GetWidget("GiftPackNode1").SetEnable(false);
			return;
		}
		if (m_pxGiftPack.GetGiftPackStatus ("GiftpackVO4") == 2) {
			m_ui.GetWidget("GiftPackNode0").SetEnable(true);
			m_ui.GetWidget("GiftPackNode1").SetEnable(false);
			GiftpackVO vo = m_pxGiftPack.GetGiftPackById("GiftpackVO4");
			string checkingPackDesc = string.Format (Localization.Get ("leo_250"),vo.m_dispalyName);
			m_ui.GetWidget ("txtPack1DescP").SetValue (checkingPackDesc);
			m_ui.GetWidget ("txtPack1DescL").SetValue (checkingPackDesc);
			m_ui.GetWidget ("gift_noADP").SetEnable (true);
			m_ui.GetWidget ("gift_noADL").SetEnable (true);
			m_ui.GetWidget ("gift_canP").SetEnable (false);
			m_ui.GetWidget ("gift_canL").SetEnable (false);
		} else if (m_pxGiftPack.GetGiftPackStatus ("GiftpackVO4") != GiftPackVO.STATUS_CANTBUY) {
			m_ui.GetWidget("GiftPackNode0").SetEnable(true);
			m_ui.GetWidget("GiftPackNode1").SetEnable(false);
			string desc = Localization.Get ("leo_137");
			m_ui.GetWidget ("txtPack1DescP").SetValue (desc);
			m_ui.GetWidget ("txtPack1DescL").SetValue (desc);
			m_ui.GetWidget ("gift_noADP").SetEnable (true);
			m_ui.GetWidget ("gift_noADL").SetEnable (true);
			m_ui.GetWidget ("gift_canP").SetEnable (false);
			m_ui.GetWidget ("gift_canL").SetEnable (false);
		} else {
			if (GameChannelMgr.SharedInstance.UseGlobalGiftpack &&
			    m_pxGiftPack.GetGiftPackStatus ("GiftpackVO7") == GiftPackVO.STATUS_CANTBUY &&
			    m_pxGiftPack.GetGiftPackStatus ("GiftpackVO8") == GiftPackVO.STATUS_CANTBUY &&
			    m_pxGiftPack.GetGiftPackStatus ("GiftpackVO9") == GiftPackVO.STATUS_CANTBUY &&
			    m_pxGiftPack.GetGiftPackStatus ("GiftpackVO20") == GiftPackVO.STATUS_CANTBUY &&
			    m_pxGiftPack.GetGiftPackStatus ("GiftpackVO21") == GiftPackVO.STATUS_CANTBUY) {
				m_ui.GetWidget ("GiftPackNode0").SetEnable (false);
				m_ui.GetWidget ("GiftPackNode1").SetEnable (false);
			} else if (!GameChannelMgr.SharedInstance.UseGlobalGiftpack &&
			    m_pxGiftPack.GetGiftPackStatus ("GiftpackVO7") == GiftPackVO.STATUS_CANTBUY &&
			    m_pxGiftPack.GetGiftPackStatus ("GiftpackVO8") == GiftPackVO.STATUS_CANTBUY &&
			    m_pxGiftPack.GetGiftPackStatus ("GiftpackVO9") == GiftPackVO.STATUS_CANTBUY &&
			    m_pxGiftPack.GetGiftPackStatus ("GiftpackV13") == GiftPackVO.STATUS_CANTBUY &&
			    m_pxGiftPack.GetGiftPackStatus ("GiftpackV14") == GiftPackVO.STATUS_CANTBUY) {
				m_ui.GetWidget ("GiftPackNode0").SetEnable (false);
				m_ui.GetWidget ("GiftPackNode1").SetEnable (false);
			} else {
				m_ui.GetWidget ("GiftPackNode0").SetEnable (false);
				m_ui.GetWidget ("GiftPackNode1").SetEnable (true);

				string key = string.Empty;
				if (GameChannelMgr.SharedInstance.UseGlobalGiftpack) {
					if (m_pxGiftPack.GetGiftPackStatus ("GiftpackVO7") != GiftPackVO.STATUS_CANTBUY) {
						key = "GiftpackVO7";
					} else if (m_pxGiftPack.GetGiftPackStatus ("GiftpackVO8") != GiftPackVO.STATUS_CANTBUY) {
						key = "GiftpackVO8";
					} else if (m_pxGiftPack.GetGiftPackStatus ("GiftpackVO9") != GiftPackVO.STATUS_CANTBUY) {
						key = "GiftpackVO9";
					} else if (m_pxGiftPack.GetGiftPackStatus ("GiftpackVO20") != GiftPackVO.STATUS_CANTBUY) {
						key = "GiftpackVO20";
					} else if (m_pxGiftPack.GetGiftPackStatus ("GiftpackVO21") != GiftPackVO.STATUS_CANTBUY) {
						key = "GiftpackVO21";
					}
				} else {
					if (m_pxGiftPack.GetGiftPackStatus ("GiftpackVO7") != GiftPackVO.STATUS_CANTBUY) {
						key = "GiftpackVO7";
					} else if (m_pxGiftPack.GetGiftPackStatus ("GiftpackVO8") != GiftPackVO.STATUS_CANTBUY) {
						key = "GiftpackVO8";
					} else if (m_pxGiftPack.GetGiftPackStatus ("GiftpackVO9") != GiftPackVO.STATUS_CANTBUY) {
						key = "GiftpackVO9";
					} else if (m_pxGiftPack.GetGiftPackStatus ("GiftpackV13") != GiftPackVO.STATUS_CANTBUY) {
						key = "GiftpackV13";
					} else if (m_pxGiftPack.GetGiftPackStatus ("GiftpackV14") != GiftPackVO.STATUS_CANTBUY) {
						key = "GiftpackV14";
					}
				}
				if (string.IsNullOrEmpty (key)) {
					return;
				}
				GiftpackVO vo = m_pxGiftPack.GetGiftPackById (key);

				// The first reward is shown as the gem count and the second as the coin count, so
				// the pack needs at least two rewards.
				int gemReward = vo.m_rewards[0].m_count;
				m_ui.GetWidget ("txtPack2GemP").SetValue (gemReward.ToString ());
				m_ui.GetWidget ("txtPack2GemL").SetValue (gemReward.ToString ());

				int coinReward = vo.m_rewards [1].m_count;
				m_ui.GetWidget ("txtPack2CoinP").SetValue (coinReward.ToString ());
				m_ui.GetWidget ("txtPack2CoinL").SetValue (coinReward.ToString ());

				//描述
				if (m_pxGiftPack.GetGiftPackStatus (key) == 2) {
					//已解锁
					string unlockedDesc = string.Format (Localization.Get ("leo_250"), vo.m_dispalyName);
					m_ui.GetWidget ("txtPack2DescP").SetValue (unlockedDesc);
					m_ui.GetWidget ("txtPack2DescL").SetValue (unlockedDesc);
				} else {
					//未解锁
					int restGemCount = Mathf.RoundToInt (vo.m_param - m_pxProfile.PROFILE_VO.m_purchaseGemCount);
					if (restGemCount < 0) {
						restGemCount = 0;//下降后的负数，但解锁条件应不受影响
					}

					string desc = string.Format ("[{0}]: ", vo.m_dispalyName) +string.Format (Localization.Get ("leo_079"), restGemCount);
					m_ui.GetWidget ("txtPack2DescP").SetValue (desc);
					m_ui.GetWidget ("txtPack2DescL").SetValue (desc);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the bonus icons, then marks each day: earlier days as true, the current day by
	/// whether today's bonus was fetched, and later days as false. With curDay 3 and nothing
	/// fetched, days 1 and 2 are true and the rest are false.
	/// </summary>
	protected void refreshGiftUI ()
	{
		getGiftInfoFromRemote ();
		m_ui.GetWidget("btnGetGift").SetButtonEnable(!m_pxDailyBonus.TodayFetched());
		m_ui.GetWidget<UITable>("table").repositionNow = true;
		int curDay = m_pxDailyBonus.GetCurDay();
		for(int i = 1; i <= GameDefines.MAX_DAY_OF_WEEK; i++)
		{
			IAutoWidget dayGift = m_ui.GetWidget("GiftDay"+i);
			if(i == curDay)
			{
				dayGift.SetValue(m_pxDailyBonus.TodayFetched());
			}
			else
			{
				dayGift.SetValue(i < curDay);
			}
		}
	}

	/// <summary>
	/// Each day's reward JSON is replaced by remote text "DailyBonus1", "DailyBonus2" and so on.
	/// The saved value is passed as the fallback, and the result is written back into save data.
	/// Only the first reward in each list is displayed.
	/// </summary>
	protected void getGiftInfoFromRemote ()
	{
		if (m_rewardItem == null) {
			m_rewardItem = new List<GameObject> ();
		}
		m_rewardItem.Clear ();
		DailyBonusVO dvo = m_pxSave.m_allSavedata.m_dailyBonusVO;
		for(int i = 0; i < GameDefines.MAX_DAY_OF_WEEK; i++)
		{
			dvo.DailyBouns[i] = m_pxRemoteConfig.GetRemoteText("DailyBonus"+(i+1), dvo.DailyBouns[i]) ;
			RewardVO vo = JsonTool.Deserialize<List<RewardVO>>(dvo.DailyBouns[i])[0];
			string resourceName = string.Empty;
			// Outfit rewards choose prefab suffix "3_2" for a count of 10 or more and "3_1"
			// otherwise. Other rewards use their type name as the suffix.
			if(vo.m_rewardType == RewardType.Outfit)
			{
				if(vo.m_count >= 10){
					resourceName = "3_2";
				}else{
					resourceName = "3_1";
				}
			}else{
				resourceName = vo.m_rewardType.ToString();
			}
			GameObject newItem = ObjectPool.SharedInstance.CreateGO("Prefabs/UI/DailyBouns/DailyBounsItem" + resourceName,"GameUI",null, true);
			newItem.transform.parent = m_ui.GetWidget<Transform> ("GiftDay" + (i + 1)).Find ("Bg");
			newItem.transform.localPosition = Vector3.zero;
			newItem.transform.localScale = Vector3.one;
			// Only the copy under Bg has its icon material cleared; the copy under GrayBg keeps
			// the prefab's material.
			newItem.transform.Find("Icon").GetComponent<UI2DSprite>().material = null;

			GameObject grayItem = ObjectPool.SharedInstance.CreateGO("Prefabs/UI/DailyBouns/DailyBounsItem" + resourceName,"GameUI",null, true);
			grayItem.transform.parent = m_ui.GetWidget<Transform> ("GiftDay" + (i + 1)).Find ("GrayBg");
			grayItem.transform.localPosition = Vector3.zero;
			grayItem.transform.localScale = Vector3.one;

			m_rewardItem.Add (newItem);
			m_rewardItem.Add (grayItem);
			// Most special reward types show a localized text formatted with 1. AotuDoctor shows
			// count + 1, and Theme shows a fixed text. Outfit, Face and Garnish show the display
			// name looked up by target id, and every other type shows the raw count.
			switch(vo.m_rewardType){
					case RewardType.SpringFestivalRedPocket:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(string.Format(Localization.Get("text_521"),1));
						break;
					case RewardType.VipReward:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(string.Format(Localization.Get("text_525"),1));
						break;
					case RewardType.FastWorkSkillBook:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(string.Format(Localization.Get("text_526"),1));
						break;
					case RewardType.FastFoodDrinksSkillBook:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(string.Format(Localization.Get("text_527"),1));
						break;
					case RewardType.DexandSkillBook:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(string.Format(Localization.Get("text_528"),1));
						break;
					case RewardType.WarmUpBook:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(string.Format(Localization.Get("text_530"),1));
						break;
					case RewardType.ChristmasReward:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(string.Format(Localization.Get("text_533"),1));
						break;

					case RewardType.FakeGemReward:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(string.Format(Localization.Get("text_634"),1));
						break;
					case RewardType.KingKongActiveGift:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(string.Format(Localization.Get("text_635"),1));
						break;	
					case RewardType.AotuDoctor:
						string additionalSpeedDisplay = string.Format(Localization.Get("lzl_289"),vo.m_count + 1);
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(additionalSpeedDisplay);
						break;
					case RewardType.Theme:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(Localization.Get("text_133"));
						break;
					case RewardType.Outfit:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(m_pxDoctor.GetClothingGroupByID(vo.m_target.GetOriginalString()).m_displayName);
						break;
					case RewardType.Face:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(m_pxDoctor.GetFaceByID(vo.m_target.GetOriginalString()).m_displayName);
						break;
					case RewardType.Garnish:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(m_pxHospital.GetItemGarnishByID((string)vo.m_target  ).m_displayName);
						break;
					default:
						m_ui.GetWidget("txtQuantity"+(i+1)).SetValue(vo.m_count.ToString());
						break;
			}
		}
	}

	private void DestoryRewardItem(){
		if (m_rewardItem == null) {
			return;
		}
		foreach (GameObject go in m_rewardItem) {
			GameObject.Destroy (go);
		}
	}

	/// <summary>
	/// The icons are destroyed and the screen returned before the bonus is fetched.
	/// </summary>
	protected void fetchGift ()
	{
		DestoryRewardItem();
		returnUI("11-35",true);
		m_pxDailyBonus.FetchBonus();
	}


	protected void restorePurchase ()
	{
		m_pxIAP.CheckUnfinishedOrder();
	}

	/// <summary>
	/// Returns true when the mission board has a sub-mission waiting on GAME_EVENT_READ_NEW_JOKE
	/// with progress still 0. An empty id returns false.
	/// </summary>
	protected bool hasFreshJokeMission (string missionId)
	{
		if (string.IsNullOrEmpty(missionId)) {
			return false;
		}

		MissionBoardVO board = m_pxMission.GetMissionById(missionId);
		for (int index=0;index<board.m_missions.Length;index++) {
			int t = board.m_missions[index].m_value;
			if(t == DynamicParameter.GAME_EVENT_READ_NEW_JOKE){
				int progress = m_pxMission.GetSubMissionProgress(board,index);
				if(progress == 0){
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// The landscape widget is used when the width exceeds the height; square and portrait screens
	/// use the P widget. The SHOP_JOKE_READ trigger is sent at most once per call: either for a
	/// fresh joke mission, or when the joke changes.
	/// </summary>
	protected void refreshSickJoke ()
	{
		string targetWidget = (Screen.width > Screen.height) ? "txtSickJokeL" : "txtSickJokeP";
		m_ui.GetPanel(TAB_SHOP).GetWidget(targetWidget).SetValue(string.Empty);

		DateTime lastShowDT = GameDefines.STANDARD_TIME.AddSeconds(m_pxProfile.PROFILE_VO.m_lastShowSickJokeTime);
		DateTime curDT = DateTime.Now;
		bool hasFreshMission = false;
		if (hasFreshJokeMission (m_pxMission.CUR_MAINLINE_MISSION) || hasFreshJokeMission (m_pxMission.CUR_URGENCY_MISSION)) {
			SendNotification("22-01", new MissionTriggerVO(DynamicParameter.SHOP_JOKE_READ, 1));
			hasFreshMission = true;
		}

		// Only the hour field is compared, so a last show at 09:59 and a call at 10:00 pick a new
		// joke.
		if (lastShowDT.Hour != curDT.Hour)
		{
			//一小时后更换笑话
			m_pxProfile.PROFILE_VO.m_lastShowSickJokeTime = m_pxProfile.PROFILE_VO.m_time;
			string tempId = m_pxProfile.PROFILE_VO.m_lastShowSickJokeID;
			// Draws across both lists as one range until the id differs from the current one. With
			// 20 base jokes and 5 extra, a roll of 22 maps to extra index 2.
			while(tempId == m_pxProfile.PROFILE_VO.m_lastShowSickJokeID)
			{
				int totalLen = m_pxNarrative.SICK_JOKES.Count + m_pxNarrative.EX_SICK_JOKES.Count;
				int rand = UnityEngine.Random.Range(0, totalLen);
				if(rand < m_pxNarrative.SICK_JOKES.Count)
				{
					tempId = m_pxNarrative.SICK_JOKES[rand].m_id;
				}
				else
				{
					tempId = m_pxNarrative.EX_SICK_JOKES[rand-m_pxNarrative.SICK_JOKES.Count].m_id;
				}
			}
			m_pxProfile.PROFILE_VO.m_lastShowSickJokeID = tempId;
			string[] jokeTalk = new string[8]{"leo_107","leo_108","leo_109","leo_110","leo_111","leo_112","leo_113","leo_114"};
			m_pxProfile.PROFILE_VO.m_lastShowSickJokeTalk = jokeTalk[UnityEngine.Random.Range(0,jokeTalk.Length)];
			if(!hasFreshMission){
				SendNotification("22-01", new MissionTriggerVO(DynamicParameter.SHOP_JOKE_READ, 1));
			}
		}

		// The bubble first shows the randomly chosen talk line; the joke itself follows once
		// m_talkDelay runs out.
		string tempStr = Localization.Get(m_pxProfile.PROFILE_VO.m_lastShowSickJokeTalk);

		//显示对话
		GameObject go = m_ui.GetPanel(TAB_SHOP).GetWidget<Transform>(targetWidget).gameObject;
		// Deactivating the widget and replacing the TypewriterEffect restarts the typing for the
		// new text.
		go.SetActive(false);
		var typewriter = go.GetComponent<TypewriterEffect>();
		if(typewriter != null)
		{
			GameObject.Destroy(typewriter);
		}
		m_ui.GetPanel(TAB_SHOP).GetWidget(targetWidget).SetValue(tempStr);
		typewriter = go.AddComponent<TypewriterEffect>();
		bool isEast = LocalizeMgr.SharedInstance.IsEastAsiaLanguage;
		typewriter.charsPerSecond = isEast ? GameDefines.TW_EAST_WORDS_PER_SECOND : GameDefines.TW_WEST_WORDS_PER_SECOND;
		typewriter.fadeInTime = GameDefines.TW_WORDS_FADEIN_TIME;
		// Typing time plus hold time. For example, 40 characters at 20 per second with a hold of 2
		// gives 4.
		m_talkDelay = tempStr.Length / (float)typewriter.charsPerSecond + GameDefines.TW_TALK_HOLD_TIME; //需要播放时间
		go.SetActive(true);
	}

	/// <summary>
	/// Finds the stored joke id in SICK_JOKES, then in EX_SICK_JOKES, and types its text. It leaves
	/// m_talkDelay at 0, so nothing replaces this text until refreshSickJoke runs again.
	/// </summary>
	protected void refreshRealSickJoke ()
	{
		string targetWidget = (Screen.width > Screen.height) ? "txtSickJokeL" : "txtSickJokeP";
		m_ui.GetPanel(TAB_SHOP).GetWidget(targetWidget).SetValue(string.Empty);

		string tempStr = null;
		foreach(var vo in m_pxNarrative.SICK_JOKES)
		{
			if(vo.m_id == m_pxProfile.PROFILE_VO.m_lastShowSickJokeID)
			{
				tempStr = vo.m_joke;
			}
		}
		if(tempStr == null)
		{
			foreach(var vo in m_pxNarrative.EX_SICK_JOKES)
			{
				if(vo.m_id == m_pxProfile.PROFILE_VO.m_lastShowSickJokeID)
				{
					tempStr = vo.m_joke;
				}
			}
		}
		
		//显示对话
		GameObject go = m_ui.GetPanel(TAB_SHOP).GetWidget<Transform>(targetWidget).gameObject;
		go.SetActive(false);
		var typewriter = go.GetComponent<TypewriterEffect>();
		if(typewriter != null)
		{
			GameObject.Destroy(typewriter);
		}
		m_ui.GetPanel(TAB_SHOP).GetWidget(targetWidget).SetValue(tempStr);
		typewriter = go.AddComponent<TypewriterEffect>();
		bool isEast = LocalizeMgr.SharedInstance.IsEastAsiaLanguage;
		typewriter.charsPerSecond = isEast ? GameDefines.TW_EAST_WORDS_PER_SECOND : GameDefines.TW_WEST_WORDS_PER_SECOND;
		typewriter.fadeInTime = GameDefines.TW_WORDS_FADEIN_TIME;
		go.SetActive(true);
	}


	protected void onGetFreeCans()
	{
		Debug.Log("[ShopMediator]: onGetFreeCans");
		// Progress is saved before the offer wall opens. If no wall is available, a message box is
		// shown instead.
		m_pxSave.Save();

		if(OfferWallMgr.Instance.IS_WALL_AVAILABLE)
		{
			OfferWallMgr.Instance.ShowOfferWall();
		}
		else
		{
			SendNotification("11-17",new MsgBoxInfo(Localization.Get("text_673"),Localization.Get("text_674")));
		}
	}
}
