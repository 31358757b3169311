/*
 * Completes a beggar trade for the item named by the notification type. It deducts the pay amount
 * in butter, gems or coins, grants the gain as a reward, starts a new deal, triggers mission 12,
 * reports the outcome on "13-10" and logs the currency exchange. Outside the tutorial a shortfall
 * aborts with a message. In the tutorial the reward is still granted even though nothing was
 * deducted.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;

public class BeggarDealCmd : SimpleCommand{
	public override void Execute(INotification notification){
		DealProxy pxDeal = Facade.RetrieveProxy("proxy_deal") as DealProxy;
		ProfileProxy pxProfile = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
		BridgeProxy pxBridge = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
		BeggerItemVO bi = pxDeal.GetBeggerItem(notification.Type);

		//check if money's enough
		bool noMoney = false;
		// Gem shortfall is tracked separately because it goes to "01-12" rather than the generic
		// message box.
		bool noMoney2 = false;
		if(bi.m_payMoneyType == Price.PriceType.BUTTER){
			if(pxProfile.PROFILE_VO.m_researchPoint < bi.m_payNumber){
				noMoney = true;
			}else{
				// Butter is checked against m_researchPoint and deducted through UpdateButter with
				// a negative amount.
				pxProfile.UpdateButter(-bi.m_payNumber);
			}
		}else if(bi.m_payMoneyType == Price.PriceType.GEM){
			if(pxProfile.PROFILE_VO.getGemNum(false) < bi.m_payNumber){
				noMoney2 = true;
			}else{
				pxProfile.SpendMoney(new Price(bi.m_payNumber, Price.PriceType.GEM));
				// Only gem payments also raise pay desire, by 1 per trade.
				pxProfile.AddPayDesire(1);
			}
		}else if(bi.m_payMoneyType == GameEnum.Unit.Coin){
			if(pxProfile.PROFILE_VO.m_coin < bi.m_payNumber){
				noMoney = true;
			}else{
				pxProfile.UpdateCoin(-bi.m_payNumber);
			}
		}
		// Example: paying 50 butter while holding 30 outside the tutorial sets noMoney, shows the
		// "text_309" box and returns before any reward; in the tutorial the same case continues to
		// the reward.
		if((noMoney2 || noMoney) && !pxBridge.IN_TUTORIAL){
			MsgBoxInfo mbi = new MsgBoxInfo(Localization.Get("text_225"), string.Format(Localization.Get("text_309"), GameUtils.GetMoneyUnitText(bi.m_payMoneyType)));
			if(noMoney2){
				// The amount goes as a float string, so a gem cost of 50 is passed as "50".
				SendNotification("01-12", mbi, ((float)bi.m_payNumber).ToString());
				return;
			}else if(noMoney){
				SendNotification("11-17", mbi);
				return;
			}
		}

		//gain reward
		RewardVO rv = new RewardVO();
		if(bi.m_gainMoneyType == Price.PriceType.BUTTER){//butter
			rv.m_rewardType = RewardType.REWARD_BUTTER;
			rv.m_count = bi.m_gainNumber;
		}else if(bi.m_gainMoneyType == Price.PriceType.GEM){//gem
			rv.m_rewardType = RewardType.REWARD_GEM;
			rv.m_count = bi.m_gainNumber;
		}else if(bi.m_gainMoneyType == GameEnum.Unit.Coin){//coin
			rv.m_rewardType = RewardType.REWARD_COIN;
			rv.m_count = bi.m_gainNumber;
		}else if(bi.m_gainMoneyType == 3){//leaf
			rv.m_rewardType = RewardType.UNLOCK_BEGGAR_NOTE;
			rv.m_count = bi.m_gainNumber;
		}
		SendNotification("07-02", new RewardVO[]{rv}, "Beggar");
		pxDeal.StartNewDeal(false);
		SendNotification("22-01", new MissionTriggerVO(12, 1));
		// The type is "true" when the trade went ahead without payment, which only happens in the
		// tutorial.
		SendNotification("13-10", null, (noMoney2 || noMoney) ? "true" : "false");
		
		// Only pairs of different currencies are logged, with values such as "50=>200". Gem
		// spending also logs a second "UseGem" event with the numeric gem amount.
		if(bi.m_payMoneyType == Price.PriceType.BUTTER){
			if (bi.m_gainMoneyType == Price.PriceType.GEM) {
				SendNotification("17-01", new EventsInfo("BUTTER=>GEM", bi.m_payNumber.ToString() + "=>" + bi.m_gainNumber.ToString()));
			} else if (bi.m_gainMoneyType == GameEnum.Unit.Coin) {
				SendNotification("17-01", new EventsInfo("BUTTER=>COIN", bi.m_payNumber.ToString() + "=>" + bi.m_gainNumber.ToString()));
			}
		}else if(bi.m_payMoneyType == Price.PriceType.GEM){
			if(bi.m_gainMoneyType == Price.PriceType.BUTTER){
				SendNotification("17-01", new EventsInfo("GEM=>BUTTER", bi.m_payNumber.ToString() + "=>" + bi.m_gainNumber.ToString()));
				SendNotification("17-01", new EventsInfo("UseGem=>BeggarGetButter", bi.m_payNumber.ToString(), bi.m_payNumber));
			}else if(bi.m_gainMoneyType == GameEnum.Unit.Coin){
				SendNotification("17-01", new EventsInfo("GEM=>COIN", bi.m_payNumber.ToString() + "=>" + bi.m_gainNumber.ToString()));
				SendNotification("17-01", new EventsInfo("UseGem=>BeggarGetCoin", bi.m_payNumber.ToString(), bi.m_payNumber));
			}
		}else if(bi.m_payMoneyType == GameEnum.Unit.Coin){
			if (bi.m_gainMoneyType == Price.PriceType.BUTTER) {
				SendNotification("17-01", new EventsInfo("COIN=>BUTTER", bi.m_payNumber.ToString() + "=>" + bi.m_gainNumber.ToString()));
			} else if (bi.m_gainMoneyType == Price.PriceType.GEM) {
				SendNotification("17-01", new EventsInfo("COIN=>GEM", bi.m_payNumber.ToString() + "=>" + bi.m_gainNumber.ToString()));
			}
		}
	}
}
