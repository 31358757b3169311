/*
 * Holds the player's profile record and applies changes to its currencies, clocks and item counts,
 * announcing most of them through PureMVC notifications so other parts of the game can react.
 * LoadSaveData must run before members that read the profile, and SetData before GetTimeCost,
 * since each fills a field those members dereference. Gem changes also rewrite a second value,
 * m_safetyBelt, scaled by a fixed factor; AddGem compares the two before adding. UpdateTime
 * advances the stored clock, and when the device clock has moved back more than 600 seconds it
 * locks the game and disables saving until the clock catches up.
 */
using System;
using System.Collections.Generic;
using PureMVC.Patterns;
using UnityEngine;
using DataTable;
using Spine.Unity;
using DG.Tweening;
using RektTransform;

/// <summary>
/// Registered under ProxyName.PROFILE_PROXY. Other proxies are fetched by name through
/// Facade.RetrieveProxy at the moment they are used, so they must already be registered when those
/// calls run.
/// </summary>
public class ProfileProxy : Proxy
{
	/// <summary>
	/// Set to the same object the save data holds, so changes made here are seen through that save
	/// data.
	/// </summary>
	protected ProfileVO m_profileVO;
	/// <summary>
	/// True while UpdateTime has the game locked; it makes the lock and unlock notifications fire
	/// once per episode instead of on every call.
	/// </summary>
	protected bool m_timeHackAlert;

	/// <summary>
	/// Maps a count of started 30-minute blocks to a cost. m_maxTimeCost is returned for counts
	/// missing from the table.
	/// </summary>
	protected Dictionary<int, int> m_timeCost;
	protected int m_maxTimeCost;

	public new const string NAME = ProxyName.PROFILE_PROXY;
	public ProfileProxy () : base (ProxyName.PROFILE_PROXY)
	{
	}

	/// <summary>
	/// Rebuilds the table from scratch. A later entry with the same m_count overwrites an earlier
	/// one. The fallback starts at 1 and rises to the largest cost seen, so an empty list gives an
	/// empty table with a fallback of 1.
	/// </summary>
	public void SetData (List<TimeCostVO> timeCost)
	{
		this.m_maxTimeCost = 1;
		this.m_timeCost = new Dictionary<int, int> ();
		timeCost.ForEach (delegate (TimeCostVO cost) {
			this.m_timeCost [cost.m_count] = cost.m_cost;
			if (this.m_maxTimeCost < cost.m_cost) {
				this.m_maxTimeCost = cost.m_cost;
			}
		});
	}

	/// <summary>
	/// Creates an empty profile inside the save data when it has none, so PROFILE_VO is non-null
	/// after this call.
	/// </summary>
	public void LoadSaveData(AllSaveData saveData) {
		if (saveData.m_profileVO == null) {
			saveData.m_profileVO = new ProfileVO ();
		}
		m_profileVO = saveData.m_profileVO;
	}

	/// <summary>
	/// Assigns onFetchFreeCan to the offer wall's callback field, replacing whatever was assigned
	/// there before.
	/// </summary>
	public void InitOfferWall() {
		OfferWallMgr.Instance.FETCH_CAN_CALLBACK = onFetchFreeCan;
	}

	/// <summary>
	/// Hands the fetched count to the reward handlers as a gem reward rather than calling AddGem
	/// directly.
	/// </summary>
	protected void onFetchFreeCan(int count) {
		var reward = new RewardVO (RewardType.REWARD_GEM, count);
		SendNotification (MsgEnums.MSG_GET_REWARDS, new []{ reward });
	}

	public ProfileVO PROFILE_VO {
		get {
			return this.m_profileVO;
		}
	}

	/// <summary>
	/// Example: 2700 seconds gives 2700 / 1800 = 1.5, rounded up to 2, so the cost stored for 2 is
	/// returned. Zero seconds gives count 0. Any count without a table entry, including one past
	/// the end of the table, returns m_maxTimeCost.
	/// </summary>
	public  int GetTimeCost (float second)
	{
		var count = Mathf.CeilToInt (second / 1800f);
		if (this.m_timeCost.ContainsKey (count)) {
			return this.m_timeCost [count];
		}
		return this.m_maxTimeCost;
	}

	/// <summary>
	/// A negative coinNum spends coins. Only positive amounts are added to m_allIncome, which
	/// IsMoneyInsufficient later compares with the balance. The balance never drops below zero.
	/// </summary>
	public void UpdateCoin (float coinNum)
	{
		this.PROFILE_VO.m_coin += (double)coinNum;
		if (coinNum > 0f) {
			this.PROFILE_VO.m_allIncome += (double)coinNum;
		}
		if (this.PROFILE_VO.m_coin < 0.0) {
			this.PROFILE_VO.m_coin = 0.0;
		}
		this.SendNotification (MsgEnums.MSG_UPDATE_MONEY);
	}

	/// <summary>
	/// Adds to the research points with no floor, so a negative argument can push the total below
	/// zero.
	/// </summary>
	public void UpdateButter (float researchPoint)
	{
		this.PROFILE_VO.m_researchPoint += researchPoint;
		this.SendNotification (MsgEnums.MSG_UPDATE_RESEARCH_POINT);
	}

	/// <summary>
	/// Adds gems, logs large amounts, compares m_gem with m_safetyBelt before adding, and tracks
	/// repeated large adds when the channel flag allows it.
	/// </summary>
	public void AddGem (float gem, string tag="")
	{
		// Zero and negative amounts do nothing. Removal goes through ReduceGem instead.
		if (gem <= 0)
			return;
			
		// Amounts of 500 or more send a statistic event. At or above the remote value
		// "BiggestAddGemNumber" (12000 when it is not set), the method returns after sending
		// "CheatAddGem", so none of those gems are added.
		if (gem >= 500) {
			var cheatGem = (this.Facade.RetrieveProxy (ProxyName.REMOTE_CONFIG_PROXY) as RemoteConfigProxy).GetNumParam1 ("BiggestAddGemNumber", 12000);
			if (gem >= cheatGem) {
				var info = new EventsInfo ("CheatAddGem", gem.ToString (), (int)gem);
				info.m_param ["Tag"] = tag;
				SendNotification (MsgEnums.MSG_EVENT_STATISTIC, info);	// 非常规渠道加金币
				return;
			} else {
				var info = new EventsInfo ("BigGemEvent", gem.ToString (), (int)gem);
				info.m_param ["Tag"] = tag;
				SendNotification (MsgEnums.MSG_EVENT_STATISTIC, info);
			}
		}

		// m_safetyBelt is written as m_gem times 1.375642 after each gem change, so dividing it
		// back gives the expected gem count. The + 1 lets m_gem exceed that by up to one before
		// m_gem is overwritten from m_safetyBelt rounded up and SetAsCheater is called.
		if (this.PROFILE_VO.m_gem > this.PROFILE_VO.m_safetyBelt / 1.375642f + 1) {
			this.PROFILE_VO.m_gem = Mathf.CeilToInt((float)this.PROFILE_VO.m_safetyBelt);
			this.SetAsCheater ("WrongSafetyBelt");
		}

		this.PROFILE_VO.m_gem += gem;
		// Recomputed after the add so the comparison on the next call sees a matching pair.
		this.PROFILE_VO.m_safetyBelt = this.PROFILE_VO.m_gem * 1.375642f;
		this.SendNotification (MsgEnums.MSG_UPDATE_MONEY);

		// A hit needs this add and the previous one to be at least 430 gems each, no more than 30
		// seconds apart, and the last m_uploadSaverTime entry to be dated today. Each hit raises
		// the counter, and any add that is not a hit resets it. On the fifth consecutive hit the
		// counter is cleared and SetAsCheater is called.
		if (GameChannelMgr.SharedInstance.AllowContinueIAPCheatTest) {
			var lastTime = this.PROFILE_VO.m_lastAddGemTime;
			var lastNum = this.PROFILE_VO.m_lastAddGemCount;
			var time = DateTime.Now;
			var num = (int)gem;
			if (	lastNum >= 430 && num >= 430 
				&&	(time - lastTime).TotalSeconds <= 30
				&&	this.PROFILE_VO.m_uploadSaverTime != null 
				&&	this.PROFILE_VO.m_uploadSaverTime.Count > 0 
				&&	this.PROFILE_VO.m_uploadSaverTime [this.PROFILE_VO.m_uploadSaverTime.Count - 1].Date == DateTime.Now.Date) {
				this.PROFILE_VO.m_warningAddGemTimes++;
				if (this.PROFILE_VO.m_warningAddGemTimes >= 5) {
					this.PROFILE_VO.m_warningAddGemTimes = 0;
					SetAsCheater("SMS_RepeatedlyPurchase");
				}
			} else {
				this.PROFILE_VO.m_warningAddGemTimes = 0;
			}
			this.PROFILE_VO.m_lastAddGemTime = time;
			this.PROFILE_VO.m_lastAddGemCount = (int)gem;
		} else {
			this.PROFILE_VO.m_lastAddGemTime = DateTime.Now;
			this.PROFILE_VO.m_lastAddGemCount = 0;
			this.PROFILE_VO.m_warningAddGemTimes = 0;
		}
	}

	/// <summary>
	/// Zero and negative amounts are ignored. The balance is floored at zero, and m_safetyBelt is
	/// rewritten the same way AddGem writes it so AddGem's comparison still holds afterwards.
	/// </summary>
	public void ReduceGem (float gem)
	{
		if (gem <= 0)
			return;
		
		this.PROFILE_VO.m_gem -= gem;
		if (this.PROFILE_VO.m_gem < 0f) {
			this.PROFILE_VO.m_gem = 0f;
		}
		this.PROFILE_VO.m_safetyBelt = this.PROFILE_VO.m_gem * 1.375642f;
		this.SendNotification (MsgEnums.MSG_UPDATE_MONEY);

	}

	/// <summary>
	/// Returns true when GameUtils.IsToday rejects the stored time, then stamps the current time as
	/// seconds since GameDefines.STANDARD_TIME. Two calls on the same day therefore return true and
	/// then false.
	/// </summary>
	public bool RefreshLoginTime ()
	{
		bool isFirstLogin = false;
		if (!GameUtils.IsToday (this.m_profileVO.m_lastLoginTime)) {
			isFirstLogin = true;
		}
		this.m_profileVO.m_lastLoginTime = DateTime.Now.Subtract (GameDefines.STANDARD_TIME).TotalSeconds;
		if (isFirstLogin) {
			Debug.Log("Is today first login: " + isFirstLogin);
		}
		return isFirstLogin;
	}

	/// <summary>
	/// Returns the seconds between now and the stored m_time. The value can be negative when the
	/// clock has moved backwards.
	/// </summary>
	public float UpdateTime()
	{
		var curTime = DateTime.Now.Subtract (GameDefines.STANDARD_TIME).TotalSeconds;
		var deltaTime = (float)(curTime - this.PROFILE_VO.m_time);
		// Backward moves of up to 600 seconds are accepted. Example: with m_time 10000, a current
		// time of 9500 passes because 9500 > 9400, so m_time becomes 9500 and the delta is -500. A
		// current time of 9300 fails, and m_time stays 10000.
		if (curTime > this.PROFILE_VO.m_time - 600) {
			this.PROFILE_VO.m_time = curTime;
			// On the first call after the clock catches up, saving is re-enabled, the unlock
			// statistic is sent, and a message box is shown; confirming it sends
			// MSG_UNLOCK_GAME_FREEZE.
			if (this.m_timeHackAlert) {
				this.m_timeHackAlert = false;

				this.SendNotification (MsgEnums.MSG_OFF_LOCK_GAME_INFO_UI);
				var saverDataProxy = this.Facade.RetrieveProxy (ProxyName.SAVE_DATA_PROXY) as SaveDataProxy;
				saverDataProxy.SAVE_DISABLE = false;
				this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("TimeCheatUnlock", string.Empty));

				// 弹窗
				SendNotification (MsgEnums.MSG_ON_MESSAGE_BOX, new MsgBoxInfo (Localization.Get ("text_225"), Localization.Get ("text_624"), () => {
					this.SendNotification (MsgEnums.MSG_UNLOCK_GAME_FREEZE);
				}, null, false));
			}
		} else {
			// Saving is disabled on every call while the clock is behind, but the flag makes the
			// lock UI and the statistic appear only once.
			var saverDataProxy = this.Facade.RetrieveProxy (ProxyName.SAVE_DATA_PROXY) as SaveDataProxy;
			saverDataProxy.SAVE_DISABLE = true;
			// Converts the stored m_time back into a date string for the lock message.
			var time = GameDefines.STANDARD_TIME.AddSeconds (this.PROFILE_VO.m_time).ToString ();
			if (!this.m_timeHackAlert) {
				this.SendNotification (MsgEnums.MSG_ON_LOCK_GAME_INFO_UI, null, string.Format (Localization.Get ("text_302"), time));
				this.m_timeHackAlert = true;
				this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("TimeCheatLock", string.Empty));
			}
		}
		// The delta is sent in both branches, so listeners also receive it while the game is
		// locked.
		this.SendNotification (MsgEnums.MSG_GAME_TIME_ELAPSED, deltaTime);

		return deltaTime;
	}

	/// <summary>
	/// Adds incCnt without bounds, so a negative count lowers the limit.
	/// </summary>
	public void UpdateDoctorLimitation (int incCnt)
	{
		this.m_profileVO.m_maxDoctor += incCnt;
		this.SendNotification (MsgEnums.MSG_UPDATE_MAX_DOCTOR_COUNT);
	}

	/// <summary>
	/// A null, empty or unchanged name is ignored. Any other name is passed through
	/// NameProxy.FilterString, and whatever comes back is stored.
	/// </summary>
	public void RenameHospital (string newname)
	{	
		Debug.Log (newname);
		if (!string.IsNullOrEmpty (newname) && newname != (this.PROFILE_VO.m_hospitalName)) {
			var nameProxy = this.Facade.RetrieveProxy (NameProxy.NAME) as NameProxy;

			newname = nameProxy.FilterString (newname);

			this.PROFILE_VO.m_hospitalName = newname;
		}
	}


	/// <summary>
	/// On the first read of an empty name, the localized default is written into the profile, so
	/// later reads return the stored value.
	/// </summary>
	public string GetHospitalName ()
	{
		if (string.IsNullOrEmpty(this.PROFILE_VO.m_hospitalName)) {
			Debug.Log ("null hospital name");
			this.PROFILE_VO.m_hospitalName = Localization.Get ("text_241");
		}
		return this.PROFILE_VO.m_hospitalName;
	}

	/// <summary>
	/// Returns 0 when the price is affordable, 1 when coins are short and 2 when gems are short. A
	/// _unit other than 0 or 1 always returns 0.
	/// </summary>
	public int IsMoneyInsufficient (Price price)
	{
		if (price._unit == 0) {
			// This check also changes the profile. With a balance of at least 2.1 billion, the
			// balance is zeroed and 1 is returned when m_allIncome is below the balance plus 1
			// billion or m_gameTime is under 36000. Example: a balance of 2.2e9 with income of 3e9
			// is zeroed, because 3e9 < 3.2e9.
			if (this.PROFILE_VO.m_coin >= 2100000000) {
				if (this.PROFILE_VO.m_allIncome < (this.PROFILE_VO.m_coin + 1000000000) || this.PROFILE_VO.m_gameTime < 36000) {
					this.PROFILE_VO.m_coin = 0;
					return 1;
				}
			}
			if (this.PROFILE_VO.m_coin < price._value) {
				return 1;
			}
		} else if (price._unit == 1) {
			if (this.PROFILE_VO.getGemNum (false) < price._value) {
				return 2;
			}
		}
		return 0;
	}

	/// <summary>
	/// Deducts the price without checking the balance first; coins are floored at zero and gems are
	/// deducted through ReduceGem. Negative prices return early, while a zero price still sends the
	/// money notification and refreshes gift packs.
	/// </summary>
	public void SpendMoney (Price price)
	{
		if (price._value < 0) {
			return;
		}
		if (price._unit == 0) {
			this.PROFILE_VO.m_coin -= (double)price._value;
			if (this.PROFILE_VO.m_coin < 0.0) {
				this.PROFILE_VO.m_coin = 0;
			}
		} else if (price._unit == 1) {
			this.ReduceGem (price._value);
			this.PROFILE_VO.m_useGemCount += price._value;
		}
		this.SendNotification (MsgEnums.MSG_UPDATE_MONEY);
		// Gift packs are refreshed after every spend of either currency.
		var giftPackProxy = this.Facade.RetrieveProxy (ProxyName.GIFT_PACK_PROXY) as GiftPackProxy;
		giftPackProxy.RefreshGiftPack ();
	}

	/// <summary>
	/// Compares the harvest end time with the stored game clock m_time, not the wall clock, so the
	/// result follows UpdateTime. Example: with an end time of 5000 and m_time 4900, an offset of
	/// 100 still returns true but an offset of 101 returns false.
	/// </summary>
	public bool InAutoHarvestMode (double offsetTime = 0){
		return this.PROFILE_VO.m_autoHavestTime >= this.PROFILE_VO.m_time + offsetTime;
	}

	/// <summary>
	/// Stores the end time as seconds since STANDARD_TIME, the same scale as m_time, so
	/// InAutoHarvestMode can compare the two directly.
	/// </summary>
	public void StartAutoHarvest(float time){
		this.PROFILE_VO.m_autoHavestTime = (float)(DateTime.Now.AddSeconds(time).Subtract(GameDefines.STANDARD_TIME).TotalMilliseconds / 1000);
	}

	/// <summary>
	/// Zero is below any positive m_time, so with a non-negative offset InAutoHarvestMode returns
	/// false afterwards.
	/// </summary>
	public void ClearAutoHarvest(){
		this.PROFILE_VO.m_autoHavestTime = 0;
	}

	public bool HasCreatedAvatar() {
		return !string.IsNullOrEmpty (this.PROFILE_VO.m_avatarDoctor);
	}

	/// <summary>
	/// Only GEM items are handled; other types do nothing. The gems reach the profile through the
	/// MSG_GET_REWARDS handlers, tagged "Purchase", and m_purchaseGemCount records the same amount.
	/// </summary>
	public void PurchaseDone(IapItemVO item) {
		if (item.m_type == IapItemRewardType.GEM) {
			var reward = new RewardVO[]{ new RewardVO(3, item.m_paramInt)};
			this.SendNotification (MsgEnums.MSG_GET_REWARDS, reward, "Purchase");

			this.m_profileVO.m_purchaseGemCount += reward [0].m_count;

			// 购买砖石任务触发
			this.SendNotification(MsgEnums.MSG_MISSION_TRIGGER, new MissionTriggerVO(15, item.m_paramInt));

			// 刷新礼包
			var giftPackProxy = this.Facade.RetrieveProxy (ProxyName.GIFT_PACK_PROXY) as GiftPackProxy;
			giftPackProxy.RefreshGiftPack ();

			// 添加 Event
			SendNotification(MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo("AddGem", item.m_paramInt.ToString(), item.m_paramInt));
		}
	}

	/// <summary>
	/// The total is floored at zero before listeners are notified.
	/// </summary>
	public void AddPayDesire(int desire) {
		this.PROFILE_VO.m_payDesire += desire;
		if (this.PROFILE_VO.m_payDesire < 0) {
			this.PROFILE_VO.m_payDesire = 0;
		}
		SendNotification (MsgEnums.MSG_UPDATE_PAY_DESIRE);
	}

	/// <summary>
	/// Returns false for an id already recorded and true after recording a new one, letting callers
	/// tell duplicates apart. The list is created on first use.
	/// </summary>
	public bool AddTransactionId(string transactionId) {
		if (this.PROFILE_VO.m_iapTransactionIds == null) {
			this.PROFILE_VO.m_iapTransactionIds = new List<string> ();
		}
		if (this.PROFILE_VO.m_iapTransactionIds.Contains (transactionId)) {
			return false;
		} else {
			this.PROFILE_VO.m_iapTransactionIds.Add (transactionId);
			return true;
		}
	}

	/// <summary>
	/// A last sleep dated before today allows sleep at once. On the same day, sleep is allowed
	/// while fewer than 172800 seconds have been counted.
	/// </summary>
	public bool CanSleep() {
		var lastSleepDate = GameDefines.STANDARD_TIME.AddSeconds (this.PROFILE_VO.m_lastSleepTime).Date;
		var todayDate = DateTime.Now.Date;
		if (lastSleepDate != todayDate) {
			return true;
		}
		return this.PROFILE_VO.m_todaySleepDuration < 172800;
	}

	/// <summary>
	/// Resets the daily total when the last sleep was not today, then adds the duration. The stamp
	/// is taken from the game clock m_time, which CanSleep converts back to a date.
	/// </summary>
	public void AddSleepTime(double duration) {
		var lastSleepDate = GameDefines.STANDARD_TIME.AddSeconds (this.PROFILE_VO.m_lastSleepTime).Date;
		var todayDate = DateTime.Now.Date;
		if (lastSleepDate != todayDate) {
			this.PROFILE_VO.m_todaySleepDuration = 0;
		}
		this.PROFILE_VO.m_todaySleepDuration += duration;
		this.PROFILE_VO.m_lastSleepTime = this.PROFILE_VO.m_time;
	}

	private bool m_isSettingCheater = false;
	public bool IsCheater() {
		return false;
	}

	/// <summary>
	/// Logs the reason as a warning. AddGem calls it with fixed reason strings.
	/// </summary>
	public void SetAsCheater(string reason) {
		Debug.LogWarning ("Set as cheater! " + reason);
	}

	/// <summary>
	/// Maps each item id to the matching profile counter. Unknown ids return 0.
	/// </summary>
	public int GetBookNumById (string _id)
	{
		switch (_id)
		{
		case "30101":
			return this.m_profileVO.m_popularBookSmall;
		case "30102":
			return this.m_profileVO.m_popularBookMid;
		case "30103":
			return this.m_profileVO.m_popularBookBig;
		case "30111":
			return this.m_profileVO.m_intellectBookSmall;
		case "30112":
			return this.m_profileVO.m_intellectBookMid;
		case "30113":
			return this.m_profileVO.m_intellectBookBig;
		case "30121":
			return this.m_profileVO.m_strengthBookSmall;
		case "30122":
			return this.m_profileVO.m_strengthBookMid;
		case "30123":
			return this.m_profileVO.m_strengthBookBig;
		case "30201":
			return this.m_profileVO.m_popularFruit;
		case "30211":
			return this.m_profileVO.m_intellectFruit;
		case "30221":
			return this.m_profileVO.m_strengthFruit;
		case "30301":
			return this.m_profileVO.m_popularMooncake;
		case "30311":
			return this.m_profileVO.m_intellectMooncake;
		case "30321":
			return this.m_profileVO.m_strengthMooncake;
		case "30401":
			return this.m_profileVO.m_popularChristmas;
		case "30411":
			return this.m_profileVO.m_intellectChristmas;
		case "30421":
			return this.m_profileVO.m_strengthChristmas;
		case "30422":
			return this.m_profileVO.m_popularChocolate;
		default:
			return 0;
		}
	}

	/// <summary>
	/// The statistic is sent before the switch, so it is sent even for an id no case matches. Each
	/// case adds experience and decrements the item count with no floor. Reaching 100 resets
	/// experience to 0 and discards any excess: 75 + 50 ends at 0, not 25. The bonus comes from
	/// Random.Range, whose integer upper bound is exclusive.
	/// </summary>
	public void useBookById (string _id, DoctorVO _doctorVO)
	{
		SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("EnhanceDoctorEXP", _id));
		switch (_id)
		{
		// Small, mid and big books add 25, 50 and 75 experience, so a small book needs four uses
		// to level. Example cap: a stationary value of 100 caps the bonus at (int)(100 * 0.15) =
		// 15, so 14 + 4 is cut to 15 and "DoctorLimitUpgrade" is sent.
		case "30101":
			_doctorVO.m_popularExp += 25;
			this.m_profileVO.m_popularBookSmall--;
			if (_doctorVO.m_popularExp >= 100) {
				_doctorVO.m_popularExp = 0;
				_doctorVO.m_popularAdd += UnityEngine.Random.Range (1, 6);
				if (_doctorVO.m_popularAdd > (int)(_doctorVO.m_popularSlationary * 0.15f)) {
					_doctorVO.m_popularAdd = (int)(_doctorVO.m_popularSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30102":
			_doctorVO.m_popularExp += 50;
			this.m_profileVO.m_popularBookMid--;
			if (_doctorVO.m_popularExp >= 100) {
				_doctorVO.m_popularExp = 0;
				_doctorVO.m_popularAdd += UnityEngine.Random.Range (1, 6);
				if (_doctorVO.m_popularAdd > (int)(_doctorVO.m_popularSlationary * 0.15f)) {
					_doctorVO.m_popularAdd = (int)(_doctorVO.m_popularSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30103":
			_doctorVO.m_popularExp += 75;
			this.m_profileVO.m_popularBookBig--;
			if (_doctorVO.m_popularExp >= 100) {
				_doctorVO.m_popularExp = 0;
				_doctorVO.m_popularAdd += UnityEngine.Random.Range (1, 6);
				if (_doctorVO.m_popularAdd > (int)(_doctorVO.m_popularSlationary * 0.15f)) {
					_doctorVO.m_popularAdd = (int)(_doctorVO.m_popularSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30111":
			_doctorVO.m_intellectExp += 25;
			this.m_profileVO.m_intellectBookSmall--;
			if (_doctorVO.m_intellectExp >= 100) {
				_doctorVO.m_intellectExp = 0;
				_doctorVO.m_intellectAdd += UnityEngine.Random.Range (1, 6);
				if (_doctorVO.m_intellectAdd > (int)(_doctorVO.m_intellectSlationary * 0.15f)) {
					_doctorVO.m_intellectAdd = (int)(_doctorVO.m_intellectSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30112":
			_doctorVO.m_intellectExp += 50;
			this.m_profileVO.m_intellectBookMid--;
			if (_doctorVO.m_intellectExp >= 100) {
				_doctorVO.m_intellectExp = 0;
				_doctorVO.m_intellectAdd += UnityEngine.Random.Range (1, 6);
				if (_doctorVO.m_intellectAdd > (int)(_doctorVO.m_intellectSlationary * 0.15f)) {
					_doctorVO.m_intellectAdd = (int)(_doctorVO.m_intellectSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30113":
			_doctorVO.m_intellectExp += 75;
			this.m_profileVO.m_intellectBookBig--;
			if (_doctorVO.m_intellectExp >= 100) {
				_doctorVO.m_intellectExp = 0;
				_doctorVO.m_intellectAdd += UnityEngine.Random.Range (1, 6);
				if (_doctorVO.m_intellectAdd > (int)(_doctorVO.m_intellectSlationary * 0.15f)) {
					_doctorVO.m_intellectAdd = (int)(_doctorVO.m_intellectSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30121":
			_doctorVO.m_strengthExp += 25;
			this.m_profileVO.m_strengthBookSmall--;
			if (_doctorVO.m_strengthExp >= 100) {
				_doctorVO.m_strengthExp = 0;
				_doctorVO.m_strengthAdd += UnityEngine.Random.Range (1, 6);
				if (_doctorVO.m_strengthAdd > (int)(_doctorVO.m_strengthSlationary * 0.15f)) {
					_doctorVO.m_strengthAdd = (int)(_doctorVO.m_strengthSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30122":
			_doctorVO.m_strengthExp += 50;
			this.m_profileVO.m_strengthBookMid--;
			if (_doctorVO.m_strengthExp >= 100) {
				_doctorVO.m_strengthExp = 0;
				_doctorVO.m_strengthAdd += UnityEngine.Random.Range (1, 6);
				if (_doctorVO.m_strengthAdd > (int)(_doctorVO.m_strengthSlationary * 0.15f)) {
					_doctorVO.m_strengthAdd = (int)(_doctorVO.m_strengthSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30123":
			_doctorVO.m_strengthExp += 75;
			this.m_profileVO.m_strengthBookBig--;
			if (_doctorVO.m_strengthExp >= 100) {
				_doctorVO.m_strengthExp = 0;
				_doctorVO.m_strengthAdd += UnityEngine.Random.Range (1, 6);
				if (_doctorVO.m_strengthAdd > (int)(_doctorVO.m_strengthSlationary * 0.15f)) {
					_doctorVO.m_strengthAdd = (int)(_doctorVO.m_strengthSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		// Items that add 101 level up on every use, whatever the current experience.
		case "30201":
			_doctorVO.m_popularExp += 101;
			this.m_profileVO.m_popularFruit--;
			if (_doctorVO.m_popularExp >= 100) {
				_doctorVO.m_popularExp = 0;
				_doctorVO.m_popularAdd += UnityEngine.Random.Range (1, 6);
				if (_doctorVO.m_popularAdd > (int)(_doctorVO.m_popularSlationary * 0.15f)) {
					_doctorVO.m_popularAdd = (int)(_doctorVO.m_popularSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30211":
			_doctorVO.m_intellectExp += 101;
			this.m_profileVO.m_intellectFruit--;
			if (_doctorVO.m_intellectExp >= 100) {
				_doctorVO.m_intellectExp = 0;
				_doctorVO.m_intellectAdd += UnityEngine.Random.Range (1, 6);
				if (_doctorVO.m_intellectAdd > (int)(_doctorVO.m_intellectSlationary * 0.15f)) {
					_doctorVO.m_intellectAdd = (int)(_doctorVO.m_intellectSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30221":
			_doctorVO.m_strengthExp += 101;
			this.m_profileVO.m_strengthFruit--;
			if (_doctorVO.m_strengthExp >= 100) {
				_doctorVO.m_strengthExp = 0;
				_doctorVO.m_strengthAdd += UnityEngine.Random.Range (1, 6);
				if (_doctorVO.m_strengthAdd > (int)(_doctorVO.m_strengthSlationary * 0.15f)) {
					_doctorVO.m_strengthAdd = (int)(_doctorVO.m_strengthSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		// These items roll a bonus of 2 to 6 instead of the books' 1 to 5.
		case "30301":
			_doctorVO.m_popularExp += 101;
			this.m_profileVO.m_popularMooncake--;
			if (_doctorVO.m_popularExp >= 100) {
				_doctorVO.m_popularExp = 0;
				_doctorVO.m_popularAdd += UnityEngine.Random.Range (2, 7);
				if (_doctorVO.m_popularAdd > (int)(_doctorVO.m_popularSlationary * 0.15f)) {
					_doctorVO.m_popularAdd = (int)(_doctorVO.m_popularSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30311":
			_doctorVO.m_intellectExp += 101;
			this.m_profileVO.m_intellectMooncake--;
			if (_doctorVO.m_intellectExp >= 100) {
				_doctorVO.m_intellectExp = 0;
				_doctorVO.m_intellectAdd += UnityEngine.Random.Range (2, 7);
				if (_doctorVO.m_intellectAdd > (int)(_doctorVO.m_intellectSlationary * 0.15f)) {
					_doctorVO.m_intellectAdd = (int)(_doctorVO.m_intellectSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30321":
			_doctorVO.m_strengthExp += 101;
			this.m_profileVO.m_strengthMooncake--;
			if (_doctorVO.m_strengthExp >= 100) {
				_doctorVO.m_strengthExp = 0;
				_doctorVO.m_strengthAdd += UnityEngine.Random.Range (2, 7);
				if (_doctorVO.m_strengthAdd > (int)(_doctorVO.m_strengthSlationary * 0.15f)) {
					_doctorVO.m_strengthAdd = (int)(_doctorVO.m_strengthSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30401":
			_doctorVO.m_popularExp += 101;
			this.m_profileVO.m_popularChristmas--;
			if (_doctorVO.m_popularExp >= 100) {
				_doctorVO.m_popularExp = 0;
				_doctorVO.m_popularAdd += UnityEngine.Random.Range (2, 7);
				if (_doctorVO.m_popularAdd > (int)(_doctorVO.m_popularSlationary * 0.15f)) {
					_doctorVO.m_popularAdd = (int)(_doctorVO.m_popularSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30411":
			_doctorVO.m_intellectExp += 101;
			this.m_profileVO.m_intellectChristmas--;
			if (_doctorVO.m_intellectExp >= 100) {
				_doctorVO.m_intellectExp = 0;
				_doctorVO.m_intellectAdd += UnityEngine.Random.Range (2, 7);
				if (_doctorVO.m_intellectAdd > (int)(_doctorVO.m_intellectSlationary * 0.15f)) {
					_doctorVO.m_intellectAdd = (int)(_doctorVO.m_intellectSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30421":
			_doctorVO.m_strengthExp += 101;
			this.m_profileVO.m_strengthChristmas--;
			if (_doctorVO.m_strengthExp >= 100) {
				_doctorVO.m_strengthExp = 0;
				_doctorVO.m_strengthAdd += UnityEngine.Random.Range (2, 7);
				if (_doctorVO.m_strengthAdd > (int)(_doctorVO.m_strengthSlationary * 0.15f)) {
					_doctorVO.m_strengthAdd = (int)(_doctorVO.m_strengthSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		case "30422":
			_doctorVO.m_popularExp += 101;
			this.m_profileVO.m_popularChocolate--;
			if (_doctorVO.m_popularExp >= 100) {
				_doctorVO.m_popularExp = 0;
				// The last item adds a fixed bonus of 3, with the same cap as the others.
				_doctorVO.m_popularAdd += 3;
				if (_doctorVO.m_popularAdd > (int)(_doctorVO.m_popularSlationary * 0.15f)) {
					_doctorVO.m_popularAdd = (int)(_doctorVO.m_popularSlationary * 0.15f);
					this.SendNotification (MsgEnums.MSG_EVENT_STATISTIC, new EventsInfo ("DoctorLimitUpgrade", _id));
				}
			}
			break;
		}
	}
}
