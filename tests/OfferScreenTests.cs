/*
 * These tests open each offer screen the way a player would: with a HUD button, a tap on a map
 * object, a reward or a notification. They then use the screen's buttons and check coins, gems,
 * research points and what stays open. Billing never completes a payment here, so each purchase
 * shows up as one 11-45 while the gems stay the same. Some map objects appear only after the game
 * has run for a few seconds, so several tests call Player.Run before TapMap. CloseReward waits out
 * the gift box's short delay, during which an OK is ignored. The vivo test switches the SDK's
 * active flag on and puts it back in a finally block.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The gift pack, discount, after-build offer, payment choice, beggar, billboard and cut-peach screens, opened and used
/// by taps as a player would.
/// </summary>
public class OfferScreenTests : GameTest
{
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }

	/// <summary>A tap on the active map object of that name (a clone's name ends in "(Clone)").</summary>
	static void TapMap(string name) {
		// Matching both names finds the object whether it was placed in the scene or made as a
		// clone. First fails the test when no such object is active.
		UICamera.Tap(Object.FindObjectsOfType<StaticMapItem>().Select(s => s.gameObject).First(g => g.name == name || g.name == name + "(Clone)"));
		Player.Step();
	}

	/// <summary>The reward box closed, once it can be.</summary>
	static void CloseReward() {
		// An OK tapped too soon after the box opens is ignored, as the reward test in MenuTests
		// shows, so one second passes first.
		Player.Run(1f);
		Tap("GiftMessageBoxUI/btnOk");
	}

	[Fact]
	public void AFreePackIsClaimedOnceAndAPaidOneStaysUnpaid() {
		TutorialDone();
		Watch("11-45");
		GiftPackProxy packs = Proxy<GiftPackProxy>("proxy_gift_pack");
		double coin = Profile.m_coin;
		float gem = Profile.m_gem;
		Tap("HudUI/HospitalHudUI/btnGroup/btnGiftPack");
		Assert.Equal("Welcome Gift", Text("GiftPackUI/[TabPack0]/Container/ItemGiftPack0/txtDesc"));
		Tap("GiftPackUI/[TabPack0]/Container/ItemGiftPack0/btnFetch");
		Assert.Equal(coin + 500, Profile.m_coin);                // 5 gems, 500 coins
		Assert.Equal(gem + 5, Profile.m_gem);
		Assert.Null(Ui("GiftPackUI"));                          // nothing more to claim: the screen closes

		CloseReward();
		TapMap("GiftPack");
		// Once claimed, the welcome pack moves to the last slot, ItemGiftPack4. Fetching it again
		// leaves the coins as they are.
		Assert.Equal("Welcome Gift", Text("GiftPackUI/[TabPack0]/Container/ItemGiftPack4/txtDesc"));   // claimed: last
		Tap("GiftPackUI/[TabPack0]/Container/ItemGiftPack4/btnFetch");
		Assert.Equal(coin + 500, Profile.m_coin);
		Tap("GiftPackUI/[TabPack0]/Container/ItemGiftPack0/btnFetch");                               // the paid pack
		// The paid pack that now sits in slot 0 only reaches billing. Its status stays BUY and no
		// gems arrive.
		Assert.Single(Seen("11-45"));                           // billing answers unpaid
		Assert.Equal(GiftpackStatus.BUY, packs.GetGiftPackStatus("GiftpackVO2"));
		Assert.Equal(gem + 5, Profile.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheDiscountOpensAndItsPurchaseStaysUnpaid() {
		TutorialDone();
		Watch("11-45");
		float gem = Profile.m_gem;
		// 1200 seconds is the 20 minutes given in the comment. Player.Step lets the HUD show its
		// discount button before the tap.
		Proxy<DiscountProxy>("proxy_discount").RefreshDiscountInfo(1200f);     // 20 minutes into a new game: the first offer
		Player.Step();
		Tap("HudUI/HospitalHudUI/btnGroup/btnDiscount");
		Assert.Equal("+120", Text("DiscountUI/Panel/txtGemCnt"));
		Assert.Equal("-50%", Text("DiscountUI/Panel/txtCount"));
		Tap("DiscountUI/Panel/btnPurchase");
		Assert.Single(Seen("11-45"));
		Assert.Equal(gem, Profile.m_gem);
		Assert.True(Proxy<DiscountProxy>("proxy_discount").HasDiscountItem());
		Assert.Empty(Errors);
	}

	/// <summary>A returning player builds Sickroom2: the channel's offer follows it.</summary>
	void BuildSickroom2() {
		TutorialDone();
		SickroomProxy rooms = Proxy<SickroomProxy>("proxy_sickroom");
		rooms.ChangeSickroomStatus("Sickroom2", SickroomStatusVO.UNLOCK);
		// Twice the building cost makes sure the build is not refused for lack of coins.
		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(rooms.GetSickroomById("Sickroom2").m_buildingCoin * 2);
		// The body is null and the type carries the room id, the same shape the sickroom screen's
		// Build sends.
		Game.SendNotification("06-02", null, "Sickroom2");     // the sickroom screen's Build
		Player.Step();
	}

	[Fact]
	public void TheOfferAfterBuildingARoomGoesToBilling() {
		BuildSickroom2();
		Watch("11-45");
		float gem = Profile.m_gem;
		Assert.Equal("New Player Pack is on sale!", Text("MoneyWindowUI/Panel/txtInfo"));
		Assert.Equal(Proxy<IAPProxy>("proxy_iap").GetItemBySku("com.peltaro.ch.giftpack2").m_priceDisplay, Text("MoneyWindowUI/Panel/btnPurchase/txtNewPrice"));
		Tap("MoneyWindowUI/Panel/btnPurchase");
		Assert.Single(Seen("11-45"));
		Assert.Null(Ui("MoneyWindowUI"));
		Assert.Equal(gem, Profile.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheOfferAfterBuildingARoomClosesOnItsCloseButtonsPress() {
		BuildSickroom2();
		// Tap presses and releases. The close button reacts on press, so the window is already
		// gone by the time Tap returns.
		Tap("MoneyWindowUI/Panel/btnClose");                   // a tap's press closes it (its onPress)
		Assert.Null(Ui("MoneyWindowUI"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheVivoPaymentChoiceGoesToBillingUnpaid() {
		TutorialDone();
		PELTARO.IAPSDKInfo vivo = PELTARO.IAPManager.instance.GetSDKInfo(PELTARO.IAPSDKEnum.VivoIAPSDKInfo);
		// IsActive is set on the shared IAPManager instance, which outlives this test. The finally
		// block sets it back so later tests do not see the SDK as active.
		vivo.IsActive = true;                                   // a vivo build
		try {
			float gem = Profile.m_gem;
			Tap("HudUI/btnShop");                               // (a restore check on opening)
			Watch("11-45", "11-123");
			Tap("ShopUI/TabShop/BgItem6/btnBuyItem_6_0");
			Assert.Null(Ui("ShopUI"));                          // the choice comes over the shop
			Assert.Empty(Seen("11-45"));
			Tap("PurchaseChooseUI/Panel/btnWCPay");
			Assert.Single(Seen("11-45"));
			Assert.Single(Seen("11-123"));
			Assert.Null(Ui("PurchaseChooseUI"));
			Assert.NotNull(Ui("ShopUI"));
			Assert.Equal(gem, Profile.m_gem);
			Assert.Empty(Errors);
		} finally {
			vivo.IsActive = false;
		}
	}

	[Fact]
	public void TheBeggarsTutorialOffersItsVipDeal() {
		TutorialDone();
		// Marking entry 4 as done at 100 lets the NEW_DEAL reward move on to the beggar's talks, 6
		// and 7.
		Profile.m_tutorialSetFinish[4] = 100;                                   // the avatar doctor's tutorial is done
		Game.SendNotification("07-02", new[] { new RewardVO(RewardType.NEW_DEAL, 1) });
		Player.Run(1f);
		Tap("GiftMessageBoxUI/btnOk");
		Tap("TutorialUI/clk_talk_6");
		Tap("TutorialUI/clk_talk_7");
		// Ten seconds gives the beggar time to appear on the map, since he is looked for every ten
		// seconds, as the trade test notes.
		Player.Run(10f);
		TapMap("Beggar");
		Assert.Equal(("1", "30"), (Text("BeggarDealUI/Panel/deal2/txtNumberPay2"), Text("BeggarDealUI/Panel/deal2/txtNumberGet2")));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheBeggarTradesAndRefusesWhenShort() {
		TutorialDone();
		Watch("11-17");
		ProfileProxy profile = Proxy<ProfileProxy>("proxy_profile");
		Profile.m_beggarAppearTime = Profile.m_time;
		Profile.m_beggarDealAvailable = true;
		Profile.m_dealIds = new List<string> { "Beggar1", "Beggar2", "Beggar3" };
		// UpdateCoin takes a change in coins, not a new total. Adding 50 minus the current coins
		// leaves exactly 50, which is 50 short of Beggar1's 100.
		profile.UpdateCoin(50 - (float)Profile.m_coin);         // Beggar1 wants 100 coins for 10 butter
		float butter = Profile.m_researchPoint;
		// m_beggarAppearTime is set to the profile's current time, so he is due now, and ten
		// seconds lets the check find him.
		Player.Run(10f);                                        // he is looked for every 10 s
		TapMap("Beggar");
		Assert.Equal(("100", "10"), (Text("BeggarDealUI/Panel/deal0/txtNumberPay0"), Text("BeggarDealUI/Panel/deal0/txtNumberGet0")));
		Tap("BeggarDealUI/Panel/deal0");
		Assert.Single(Seen("11-17"));                           // not enough coins
		Assert.Equal(butter, Profile.m_researchPoint);
		TapBox();

		profile.UpdateCoin(100);
		Player.Step();
		TapMap("Beggar");
		Tap("BeggarDealUI/Panel/deal0");
		// 50 + 100 = 150 coins, and the trade costs 100, which leaves 50. Research points rise by
		// the deal's 10, and the beggar leaves.
		Assert.Equal(50, Profile.m_coin);
		Assert.Equal(butter + 10, Profile.m_researchPoint);
		Assert.Null(Ui("BeggarDealUI"));
		Assert.False(Proxy<DealProxy>("proxy_deal").IsBeggarAppear());     // off until the next deal
		Assert.Empty(Errors);
	}

	[Fact]
	public void FindBeggarSummonsHimForGemsOrATicket() {
		TutorialDone();
		// An appear time 36000 seconds (ten hours) ahead keeps him away, so a tap on his map
		// object opens the find screen instead of the deal.
		Profile.m_beggarAppearTime = Profile.m_time + 36000;
		Profile.m_beggarDealAvailable = true;
		Profile.m_beggarTicket = 1;
		Proxy<ProfileProxy>("proxy_profile").AddGem(10);
		float gem = Profile.m_gem;
		Player.Run(10f);
		TapMap("Beggar");
		Assert.Equal("1", Text("FindBeggarUI/Panel/btnPeterInstAppear/txtPeterTicketCount"));
		Tap("FindBeggarUI/Panel/btnPromptPeter");               // 10 gems bring him 5 to 6 hours nearer
		Assert.Equal(gem - 10, Profile.m_gem);
		// Five to six hours is 18000 to 21600 seconds, taken from 36000. The lower end also allows
		// for the ten seconds that Player.Run let pass: 36000 - 21600 - 10 = 14390.
		Assert.InRange(Proxy<DealProxy>("proxy_deal").APPEAR_REST_TIME, 36000 - 21600 - 10, 36000 - 18000);
		Assert.NotNull(Ui("FindBeggarUI"));
		Tap("FindBeggarUI/Panel/btnPeterInstAppear");           // the ticket: asked first
		// The ticket asks for confirmation in a message box first, and TapBox gives it. Only then
		// is the ticket used and the beggar brought at once.
		TapBox();
		Player.Step();
		Assert.Equal(0, Profile.m_beggarTicket);
		Assert.Null(Ui("FindBeggarUI"));
		Assert.NotNull(Ui("BeggarDealUI"));                     // here he is
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheBillboardShowsTheAnnouncementAndMarksItRead() {
		// readAnnouncement set to false leaves the announcement unread, so the billboard pops up
		// on its own after a short run.
		TutorialDone(readAnnouncement: false);
		float gem = Profile.m_gem;
		Player.Run(1.5f);                                       // the channel's announcement pops up
		Assert.Equal("The hospital is open! Cure patients, collect their gifts and build new sickrooms.", Text("BillboardUI/Panel/txtText"));
		Assert.NotNull(Ui("HudUI/HospitalHudUI/btnGroup/btnBillboard"));
		Tap("BillboardUI/Panel/btnOk");
		Assert.Null(Ui("BillboardUI"));
		// OK on the billboard grants its 5-gem reward, marks the announcement read and opens the
		// reward box, which CloseReward then shuts.
		Assert.Equal(gem + 5, Profile.m_gem);
		Assert.False(Proxy<BillboardProxy>("proxy_billboard").HasNewAnnouncement());
		CloseReward();
		Assert.Null(Ui("HudUI/HospitalHudUI/btnGroup/btnBillboard"));        // nothing new
		Assert.Empty(Errors);
	}

	[Fact]
	public void AnAnnouncementWithoutARewardIsMarkedReadToo() {
		// The remote config is written before TutorialDone, with an empty reward list, so OK has
		// nothing to grant but must still mark the announcement read.
		WriteRemoteConfig("m_announceReward:[]");
		TutorialDone(readAnnouncement: false);
		Player.Run(1.5f);
		Tap("BillboardUI/Panel/btnOk");
		Assert.False(Proxy<BillboardProxy>("proxy_billboard").HasNewAnnouncement());
		Assert.Null(Ui("HudUI/HospitalHudUI/btnGroup/btnBillboard"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheCutPeachGameIsPlayedWithSwipesAndGivesItsReward() {
		TutorialDone();
		Watch("07-02");
		Player.Run(10f);
		TapMap("NewYearMonkeyKing");
		Player.Run(2f);
		double coin = Profile.m_coin;
		// A swipe on the panel misses the peach, and after it the peach animation goes back to
		// Ready1.
		Host.Program.Do("swipe down UI Root/Camera/CutPeachUI/Panel");            // the blade missed the peach
		Player.Run(2.5f);
		Assert.Equal("Ready1", Ui("CutPeachUI/Panel/PeachAnimation").GetComponent<Animator>().CurrentState);
		// Two swipes on the uncut peach, each followed by 2.5 seconds for its animation, finish
		// the game.
		for (int cut = 0; cut < 2; cut++) {
			Host.Program.Do("swipe down UI Root/Camera/CutPeachUI/Panel/peach_notCut");
			Player.Run(2.5f);
		}
		Assert.Equal("CutPeach", Seen("07-02").Single().Type);
		// The game ends with one 07-02 typed CutPeach, which grants 88 coins and closes the
		// screen.
		Assert.Equal(coin + 88, Profile.m_coin);                 // a red packet of 88 coins
		Assert.Null(Ui("CutPeachUI"));
		Assert.Empty(Errors);
	}
}
