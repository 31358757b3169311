/*
 * Works the shop, daily bonus, leaderboard and mission screens through HUD and map taps, comparing
 * what each screen shows with the proxy behind it. A buy goes out as 15-01 carrying the SKU, and
 * because billing answers unpaid, no gems change. The bonus and mission rewards are checked as
 * exact coin sums.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop, leaderboard and mission screens, opened and used by taps as a player would.
/// </summary>
public class ShopScreenTests : GameTest
{
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }

	[Fact]
	public void TheShopListsItemsAndABuyStaysUnpaid() {
		TutorialDone();
		Watch("15-01", "11-45", "07-02");
		IAPProxy iap = Proxy<IAPProxy>("proxy_iap");
		float gem = Profile.m_gem;
		Tap("HudUI/btnShop");
		// The first item of type 0 fills slot 6_0 in BgItem6; its price and gem count are compared
		// with the labels.
		IapItemVO first = iap.ITEM_LIST.First(vo => vo.m_type == 0);
		Assert.Equal(first.m_priceDisplay, Text("ShopUI/TabShop/BgItem6/btnBuyItem_6_0/txtItemPrice_6_0"));
		Assert.Equal("+" + first.m_paramInt, Text("ShopUI/TabShop/BgItem6/btnBuyItem_6_0/txtGemCount_6_0"));

		Tap("ShopUI/TabShop/BgItem6/btnBuyItem_6_0");
		Assert.Equal(first.m_sku, Seen("15-01").Single().Type);
		Assert.NotEmpty(Seen("11-45"));                     // billing answers unpaid
		Tap("ShopUI/TabShop/btnRestorePurchase");           // nothing to restore
		// No 07-02 reward is sent, either for the unpaid buy or for the restore.
		Assert.Empty(Seen("07-02"));
		Assert.Equal(gem, Profile.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheDailyBonusTabGivesTodaysBonusOnce() {
		TutorialDone();
		DailyBonusProxy bonus = Proxy<DailyBonusProxy>("proxy_daily_bouns");
		double coin = Profile.m_coin;
		// The HUD gift button opens the shop on its gift tab, so TabShop is not there.
		Tap("HudUI/HospitalHudUI/btnGroup/btnGift");
		Assert.Null(Ui("ShopUI/TabShop"));
		Assert.False(bonus.TodayFetched());
		Tap("ShopUI/TabGift/btnGetGift");
		Assert.True(bonus.TodayFetched());
		Assert.Equal(coin + 100, Profile.m_coin);            // day 1: 100 coins
		// One second lets the HUD refresh before the gift button is looked for.
		Player.Run(1f);
		Assert.Null(Ui("HudUI/HospitalHudUI/btnGroup/btnGift"));      // fetched today: the HUD hides the gift
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheLeaderboardRanksThePlayer() {
		TutorialDone();
		LeaderboardProxy board = Proxy<LeaderboardProxy>("proxy_leaderboard");
		Tap("HudUI/btnLeaderboard");
		// The rank and top name are worked out from the same value the screen uses, and must match
		// its labels.
		int rank = board.GetSickRank(board.SICK_RANK_VAL_FOR_VIRTUAL);
		Assert.Equal(rank.ToString(), Text("LeaderboardUI/Panel/txtRank"));
		Assert.Equal(board.GetTop9InSickRank(board.SICK_RANK_VAL_FOR_VIRTUAL)[0], Text("LeaderboardUI/Panel/txtName1"));
		Tap("LeaderboardUI/Panel/btnClose");
		Assert.Null(Ui("LeaderboardUI"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheMissionBoardShowsProgressAndGivesTheReward() {
		TutorialDone();
		MissionProxy missions = Proxy<MissionProxy>("proxy_mission");
		MissionBoardVO vo = missions.GetMissionById(missions.CUR_MAINLINE_MISSION);
		UICamera.Tap(GameObject.Find("HospitalScene/Map/MapRegion-0/_items/MissionBoard"));
		Player.Run(0.5f);
		Assert.Equal((string)vo.m_displayName, Text("MissionBoardUI/Panel/txtMainName"));
		Assert.Equal("0/1", Text("MissionBoardUI/Panel/txtProgress0"));
		// There is no fetch button until the step is met.
		Assert.Null(Ui("MissionBoardUI/Panel/btnFetchMain"));

		// The trigger carries the first step's value and a count of 1, which meets the step's goal
		// of 1.
		Game.SendNotification("22-01", new MissionTriggerVO(vo.m_missions[0].m_value, 1));   // a sickroom is built
		Assert.Equal("1/1", Text("MissionBoardUI/Panel/txtProgress0"));
		double coin = Profile.m_coin;
		Tap("MissionBoardUI/Panel/btnFetchMain");
		Assert.Equal(coin + 200, Profile.m_coin);
		// After the 200-coin reward, the board moves on to the next mission.
		Assert.Equal(vo.m_nextMission, missions.CUR_MAINLINE_MISSION);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheMissionBarShowsTheStepAndCloses() {
		TutorialDone(closeGuidance: false);
		Player.Run(2.5f);                                   // the start's guidance
		Assert.Equal("Build 1 sickroom(s)", Text("MissionBarUI/Panel/txtMission"));
		Assert.Equal("0/1", Text("MissionBarUI/Panel/txtProgress"));
		Tap("MissionBarUI/Panel/btnBar");                   // opens the board
		Assert.Null(Ui("MissionBarUI"));
		Assert.NotNull(Ui("MissionBoardUI"));
		Assert.Empty(Errors);
	}
}
