/*
 * Drives the started game's economy by sending notifications by name, or by calling proxies as
 * screens do, and then checks the profile's coins, gems, butter and counters along with the
 * notifications collected by Watch. Each test reads its baselines before acting, so its asserts
 * compare changes rather than absolute starting amounts. Most tests end by requiring that Errors,
 * which collects the errors and exceptions the game logs, stayed empty. SetGems, TapBox and
 * TutorialDone change the game's state between steps, so their order within a test matters.
 */
using System.Linq;
using PureMVC.Interfaces;
using UnityEngine;
using Xunit;

/// <summary>
/// The economy jobs: rewards, daily bonus, beggar, spy dog, Christmas sock, gift packs, purchases, pills and missions,
/// sent to the started game as their screens send them.
/// </summary>
public class EconomyTests : GameTest
{
	/// <summary>
	/// Looked up on every read, so a test sees the profile object the proxy holds at that moment,
	/// including after TutorialDone has destroyed and restarted the game.
	/// </summary>
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }

	/// <summary>Leaves the player with exactly this many gems.</summary>
	void SetGems(float gems) {
		ProfileProxy profile = Proxy<ProfileProxy>("proxy_profile");
		// Removes the whole current amount first, then adds the target, so 37 gems set to 10 goes
		// 37 − 37 + 10.
		profile.ReduceGem(Profile.m_gem);
		profile.AddGem(gems);
	}

	[Fact]
	public void RewardsGiveCoinsGemsButterAndADoctor() {
		// Watch comes before the send so the reward command's notification is collected; the
		// baselines are read after it.
		Watch("11-32");
		DoctorProxy doctors = Proxy<DoctorProxy>("proxy_doctor");
		double coin = Profile.m_coin;
		float gem = Profile.m_gem;
		float butter = Profile.m_researchPoint;
		int hired = doctors.HIRED_DOCTORS.Count;

		// Four rewards go in one body: each kind is checked by its own change, and the doctor
		// reward carries its id as a third argument with an amount of 0.
		Game.SendNotification("07-02", new[] {
			new RewardVO(RewardType.REWARD_COIN, 100), new RewardVO(RewardType.REWARD_GEM, 5),
			new RewardVO(RewardType.REWARD_BUTTER, 10), new RewardVO(RewardType.SPECIAL_DOCTOR, 0, "DoctorTuiTu1_0_0") });

		Assert.Equal(coin + 100, Profile.m_coin);
		Assert.Equal(gem + 5, Profile.m_gem);
		Assert.Equal(butter + 10, Profile.m_researchPoint);
		Assert.Equal(hired + 1, doctors.HIRED_DOCTORS.Count);
		// The count alone would match any hire, so this also requires that the hired list holds
		// the doctor with that unique id.
		Assert.Contains(doctors.HIRED_DOCTORS, id => doctors.GetDoctorById(id).m_uniqueID == "DoctorTuiTu1_0_0");
		// Exactly one 11-32 is expected for the whole batch of four rewards.
		Assert.Single(Seen("11-32"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void DailyBonusGivesTodaysRewardOnce() {
		// Watched before the first fetch, so both 10-11 notifications from the two fetches are
		// counted at the end.
		Watch("07-02", "10-11");
		DailyBonusProxy bonus = Proxy<DailyBonusProxy>("proxy_daily_bouns");
		// A fresh device starts unfetched on day 1, which fixes the 100-coin expectation below.
		Assert.False(bonus.TodayFetched());
		Assert.Equal(1, bonus.GetCurDay());
		int desire = Profile.m_payDesire;
		double coin = Profile.m_coin;
		float gem = Profile.m_gem;

		bonus.FetchBonus();     // the shop's "get gift" button
		Assert.Equal("DailyBouns", Seen("07-02").Single().Type);
		Assert.Equal(coin + 100, Profile.m_coin);       // day 1: 100 coins
		Assert.True(bonus.TodayFetched());
		Assert.Equal(desire, Profile.m_payDesire);      // day 1 adds no pay desire

		coin = Profile.m_coin;
		// The coin baseline is re-read above, so this check covers only the repeated fetch; it
		// must neither resend 07-02 nor change coins or gems.
		bonus.FetchBonus();     // fetched already: nothing more
		Assert.Single(Seen("07-02"));
		Assert.Equal(coin, Profile.m_coin);
		Assert.Equal(gem, Profile.m_gem);
		Assert.Equal(2, Seen("10-11").Count);
		Assert.Empty(Errors);
	}

	[Fact]
	public void BeggarDealTradesCoinsForButterAndRefusesWhenShort() {
		// Comes before Watch and before the proxy lookup because it destroys and restarts the
		// game.
		TutorialDone();
		Watch("11-17", "01-12");
		DealProxy deal = Proxy<DealProxy>("proxy_deal");
		BeggerItemVO item = deal.GetBeggerItem("Beggar1");    // 100 coins -> 10 butter
		// The coin baseline is read after this top-up, so the trade below has the deal's price to
		// spend.
		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(item.m_payNumber);
		double coin = Profile.m_coin;
		float butter = Profile.m_researchPoint;

		// The deal id travels as the notification type, with a null body.
		Game.SendNotification("18-01", null, "Beggar1");
		Assert.Equal(coin - item.m_payNumber, Profile.m_coin);
		Assert.Equal(butter + item.m_gainNumber, Profile.m_researchPoint);
		Assert.Equal(3, Profile.m_dealIds.Count);       // the next deal

		SetGems(0);             // Beggar3 costs a gem
		butter = Profile.m_researchPoint;
		// With no gems, the deal must leave butter unchanged, and the single 01-12 comes from this
		// refusal.
		Game.SendNotification("18-01", null, "Beggar3");
		Assert.Equal(butter, Profile.m_researchPoint);
		Assert.Single(Seen("01-12"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void BeggarIsSummonedWithATicketOrTenGems() {
		Watch("11-17", "01-12", "10-17");
		Proxy<DealProxy>("proxy_deal").StartNewDeal(true);     // his deals, as the reward that brings him starts them
		Profile.m_beggarTicket = 1;

		Game.SendNotification("18-08", null, "true");       // the ticket: asks first
		Assert.Single(Seen("11-17"));
		// Confirming the box spends the ticket and sets the appear time to the profile's current
		// time.
		TapBox();
		Assert.Equal(0, Profile.m_beggarTicket);
		Assert.Equal(Profile.m_time, Profile.m_beggarAppearTime);

		// Exactly 10 gems are spent down to zero, and the appear time moves back by at least
		// 18000; for example, 50000 must end at 32000 or less.
		SetGems(10);
		double appear = Profile.m_beggarAppearTime;
		Game.SendNotification("18-08");
		Assert.Equal(0, Profile.m_gem);
		Assert.True(Profile.m_beggarAppearTime <= appear - 18000);
		Assert.Equal(2, Seen("10-17").Count);

		appear = Profile.m_beggarAppearTime;
		Game.SendNotification("18-08");                     // no gems left
		Assert.Equal(appear, Profile.m_beggarAppearTime);
		// After two successful summons (two 10-17), only this third, refused attempt sends 01-12.
		Assert.Single(Seen("01-12"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void CatchingTheSpyDogDropsCoinsOrAStoryNode() {
		Watch("06-10", "06-12");
		TimelineProxy timeline = Proxy<TimelineProxy>("proxy_timeline");
		Proxy<SickroomProxy>("proxy_sickroom").ChangeSickroomStatus("Sickroom1", 1);     // its story nodes can drop
		// Baseline, so that only the nodes unlocked by these catches are compared below.
		int unlocked = timeline.UNLOCKED_STORY_NODE.Count;

		for (int i = 0; i < 10; i++) {
			// Each catch first resets the appear time to now; afterwards the time must have been
			// pushed at least 180 ahead.
			Profile.m_dogAppearTime = Profile.m_time;
			Game.SendNotification("14-03", new DropInfo(0f, 0f, 10, 10));
			Assert.True(Profile.m_dogAppearTime >= Profile.m_time + 180);
		}

		// Each of the ten catches yields exactly one of the two outcomes; with the seed that the
		// GameTest constructor sets, both outcomes occur, and coin drops lie between 1 and 100.
		Assert.Equal(10, Seen("06-10").Count + Seen("06-12").Count);
		Assert.NotEmpty(Seen("06-10"));
		Assert.NotEmpty(Seen("06-12"));
		Assert.All(Seen("06-10"), n => Assert.InRange(((DropInfo)n.Body)._coin, 1, 100));
		// The story drops' types, in order, must equal the nodes appended to the unlocked list
		// after the baseline.
		Assert.Equal(Seen("06-12").Select(n => n.Type), timeline.UNLOCKED_STORY_NODE.Skip(unlocked));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheChristmasSockIsCollected() {
		Watch("10-25");
		int socks = Profile.m_christmasSock;

		Game.SendNotification("18-14");

		Assert.Equal(socks + 1, Profile.m_christmasSock);
		Assert.Single(Seen("10-25"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void AFreeGiftPackIsFetchedOnceAndAPaidOneStaysUnpaid() {
		Watch("11-45");
		GiftPackProxy packs = Proxy<GiftPackProxy>("proxy_gift_pack");
		double coin = Profile.m_coin;
		float gem = Profile.m_gem;
		Assert.Equal(GiftpackStatus.FETCH, packs.GetGiftPackStatus("GiftpackVO1"));    // free: 5 gems, 500 coins

		Game.SendNotification("18-10", null, "GiftpackVO1");
		Assert.Equal(coin + 500, Profile.m_coin);
		Assert.Equal(gem + 5, Profile.m_gem);
		// This only requires that the status leaves FETCH; the next send checks that the coins are
		// not given twice.
		Assert.NotEqual(GiftpackStatus.FETCH, packs.GetGiftPackStatus("GiftpackVO1"));

		Game.SendNotification("18-10", null, "GiftpackVO1");     // once only
		Assert.Equal(coin + 500, Profile.m_coin);

		coin = Profile.m_coin;
		gem = Profile.m_gem;
		Assert.Equal(GiftpackStatus.BUY, packs.GetGiftPackStatus("GiftpackVO2"));
		Game.SendNotification("18-10", null, "GiftpackVO2");     // paid: billing answers unpaid
		Assert.Single(Seen("11-45"));                            // the purchase ended
		// The failed purchase leaves the pack buyable and the balances untouched.
		Assert.Equal(GiftpackStatus.BUY, packs.GetGiftPackStatus("GiftpackVO2"));
		Assert.Equal(coin, Profile.m_coin);
		Assert.Equal(gem, Profile.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void APurchaseStaysUnpaidAndNeedsTheNetwork() {
		Watch("11-17", "07-02", "11-45");
		IAPProxy iap = Proxy<IAPProxy>("proxy_iap");
		string sku = iap.ITEM_LIST[0].m_sku;
		float gem = Profile.m_gem;

		// Reachability is set directly; the offline attempt must only send the message and leave
		// CURSKU null.
		Application.internetReachability = NetworkReachability.NotReachable;
		Game.SendNotification("15-01", null, sku);          // offline: a message, no purchase
		Assert.Single(Seen("11-17"));
		Assert.Null(iap.CURSKU);

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		iap.FetchItemPrice();                               // as the shop does when it opens
		Game.SendNotification("15-01", null, sku);
		// Once online, CURSKU records the sku even though the purchase ends with no reward: no
		// 07-02 and no gem change.
		Assert.Equal(sku, iap.CURSKU);
		Assert.Single(Seen("11-45"));                       // the purchase ended: failed
		Assert.Empty(Seen("07-02"));
		Assert.Equal(gem, Profile.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void NotEnoughGemsOffersTheShop() {
		Watch("11-17", "01-08", "11-34");
		int desire = Profile.m_payDesire;
		bool okCalled = false;

		// The callback flag shows that tapping OK reaches the box's own action; the send itself
		// raises pay desire by one before any tap.
		Game.SendNotification("01-12", new MsgBoxInfo("title", "text", () => okCalled = true), "25");
		Assert.Equal(desire + 1, Profile.m_payDesire);
		Assert.Single(Seen("11-17"));
		TapBox();
		Assert.True(okCalled);
		Assert.Equal("TabShop", Seen("11-34").Single().Type);
		Assert.Empty(Errors);
	}

	[Fact]
	public void APillIsMadeFromItsFormulaOnly() {
		Game.RemoveMediator("PillBoxUI");                   // the command alone, without the pill box screen that sends it
		Watch("05-17");
		PatientGiftProxy gifts = Proxy<PatientGiftProxy>("proxy_patient_gift");
		PillProxy pills = Proxy<PillProxy>("proxy_pill");
		PillVO pill = pills.GetPillVO("pill2");
		string[] formula = { "Gift1", "Gift1", "Gift2", "Gift2" };
		// These four gifts are exactly the formula saved later; until it is saved, 05-10 must
		// leave both the pill count and the gifts untouched.
		foreach (string id in formula) gifts.AddGift(id, false);

		Game.SendNotification("05-10", pill);               // no formula yet: nothing happens
		Assert.Equal(0, pills.GetPillCount(pill.m_id));
		Assert.Equal(2, gifts.GetGiftNum("Gift1"));

		// Once the formula is saved, making the pill consumes all four gifts and yields a count
		// within the pill's min–max; 05-17 carries that count as its type, so 3 pills gives type
		// "3".
		pills.SavePillFormula(pill.m_id, formula);
		Game.SendNotification("05-10", pill);
		Assert.Equal(0, gifts.GetGiftNum("Gift1"));
		Assert.Equal(0, gifts.GetGiftNum("Gift2"));
		Assert.InRange(pills.GetPillCount(pill.m_id), pill.m_minCount, pill.m_maxCount);
		Assert.Equal(pills.GetPillCount(pill.m_id).ToString(), Seen("05-17").Single().Type);
		Assert.Empty(Errors);
	}

	[Fact]
	public void PillResearchTimeIsSkippedForGems() {
		Watch("11-17", "01-12", "05-16");
		PillProxy pills = Proxy<PillProxy>("proxy_pill");
		// Research time is set to now, so there is something to skip.
		pills.SetResearchTime(Profile.m_time);
		SetGems(0);

		Game.SendNotification("05-15");                     // no video ad: pay gems?
		Assert.Single(Seen("11-17"));
		TapBox();
		Assert.Equal(Profile.m_time, pills.GetResearchTime());      // no gems: the shop is offered
		Assert.Single(Seen("01-12"));
		// Cancelled so that no box is left open for the second attempt.
		TapBox("btnCancel");

		SetGems(100);
		// Cleared so the single-notification checks below count only the second attempt.
		m_seen.Clear();
		Game.SendNotification("05-15");
		Assert.Single(Seen("11-17"));
		TapBox();
		// With 100 gems, confirming zeroes the research time and spends some gems; the exact cost
		// is not fixed here.
		Assert.Equal(0, pills.GetResearchTime());
		Assert.True(Profile.m_gem < 100);
		Assert.Single(Seen("05-16"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void CheckMissionShowsTheCurrentMainlineSubMission() {
		// Guidance is left open so the start's delayed 22-08 can still be observed after the 2 s
		// run below.
		TutorialDone(closeGuidance: false);
		Watch("22-08", "11-100", "11-102");
		MissionProxy missions = Proxy<MissionProxy>("proxy_mission");
		string mission = missions.CUR_MAINLINE_MISSION;
		Assert.Equal("NewMainMB1-1", mission);
		Assert.Equal(mission + 0, missions.CUR_ONLY_MISSION);   // the hospital's own 22-07 at start guided to sub-mission 0
		BridgeProxy bridge = Proxy<BridgeProxy>("proxy_bridge");

		bridge.HAS_POPUP_UI = true;                         // a popup is open: no guidance
		Game.SendNotification("22-07", null, "sp");
		Player.Run(0.1f);
		// The 0.1 s run gives a delayed guidance time to arrive, yet nothing watched may have been
		// sent.
		Assert.Empty(m_seen);

		bridge.HAS_POPUP_UI = false;
		Game.SendNotification("22-07", null, "sp");         // the same sub-mission again: shown at once
		// The guidance carries the mission board as its body and the sub-mission index as its
		// type.
		INotification shown = Seen("22-08").Single();
		Assert.Equal(mission, ((MissionBoardVO)shown.Body).m_id);
		Assert.Equal("0", shown.Type);
		Assert.Single(Seen("11-102"));
		Assert.Equal(mission + 0, missions.CUR_ONLY_MISSION);
		Assert.Empty(Seen("11-100"));

		Player.Run(2f);                                     // the start's first guidance comes 2 s after the map
		// Two 22-08 for sub-mission 0, the immediate one and the start's delayed one; 11-100
		// appears only after this wait, typed "sp".
		Assert.Equal(new[] { "0", "0" }, Seen("22-08").Select(n => n.Type));
		Assert.Equal("sp", Seen("11-100").Single().Type);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AnUrgencyMissionStartsAtOnceForGems() {
		Watch("10-21", "11-17");
		MissionProxy missions = Proxy<MissionProxy>("proxy_mission");
		// Unlocking sets a next urgency mission while none is running yet.
		missions.UnlockUrgencyMission();
		string next = missions.NEXT_URGENCY_MISSION;
		Assert.NotNull(next);
		Assert.Null(missions.CUR_URGENCY_MISSION);

		SetGems(0);
		Game.SendNotification("22-04");                     // not enough gems
		Assert.Null(missions.CUR_URGENCY_MISSION);
		Assert.Single(Seen("11-17"));

		SetGems(100);
		Game.SendNotification("22-04");
		// With 100 gems, the next mission becomes current, some gems are spent and 10-21 is sent
		// once.
		Assert.Equal(next, missions.CUR_URGENCY_MISSION);
		Assert.True(Profile.m_gem < 100);
		Assert.Single(Seen("10-21"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void PatientsGiftsGivePuzzlePiecesTillThePuzzleIsWholeAndItsGiftsAreTaken() {
		TutorialDone();
		EastWorldMissionProxy east = Proxy<EastWorldMissionProxy>("proxy_eastworld_mission");
		for (int i = 0; i < 15; i++) Proxy<PatientGiftProxy>("proxy_patient_gift").AddGift("Gift1", false);   // a day's gifts of cured patients
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnGiftBox");
		// Stops once puzzle 0 is whole, after at most 15 passes of one gift each; a pass taps the
		// item twice, opens and confirms the lottery, waits 1 s, then closes the gift message.
		for (int i = 0; i < 15 && !east.GetPuzzleCollectAll(0); i++) {
			Tap("GiftBoxUI/Panel/Scroll View/Item0");                             // selects it, then uses it
			Tap("GiftBoxUI/Panel/Scroll View/Item0");
			Tap("LotteryUI/Panel/btnOpen");
			Tap("LotteryUI/Panel/btnOk");
			Player.Run(1f);
			Tap("GiftMessageBoxUI/btnOk");
		}
		Assert.True(east.GetPuzzleCollectAll(0));
		// Escape and then a frame close the gift box screen before the menu is reopened.
		Input.PressKey(KeyCode.Escape);
		Player.Step();
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnPuzzle");
		Tap("PuzzleUI/Panel/ItemScrollView/PuzzleItem0");
		Assert.Equal("Old Town Map (4/4)", Text("PuzzleUI/Panel/txtTitle"));
		double coins = Profile.m_coin;
		float butter = Profile.m_researchPoint;
		Tap("PuzzleUI/Panel/btnGift1");
		Tap("PuzzleUI/Panel/btnGift2");                                           // its gift for all four pieces
		// The two gift buttons together must add 200 coins and 20 butter; comparing a tuple
		// reports both values if it fails.
		Assert.Equal((coins + 200, butter + 20), (Profile.m_coin, Profile.m_researchPoint));
		Assert.Empty(Errors);
	}
}
