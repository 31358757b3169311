using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The East World: the city map entered from the HUD, its cities, cars and state, and the East screens.
/// </summary>
public class EastWorldTests : GameTest
{
	/// <summary>
	/// Fetched from the facade on every use, so after TutorialDone restarts the game this is the
	/// new game's proxy, not the destroyed one's.
	/// </summary>
	EastWorldMissionProxy East { get { return Proxy<EastWorldMissionProxy>("proxy_eastworld_mission"); } }
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	const string Map = "EastWorldCamera/EastWorldObjMgr/";

	/// <summary>A returning player whose East World is open (Sickroom13 built), entered from the HUD's big map; its first
	/// tutorial talk read unless readTutorial is false.</summary>
	void Enter(bool readTutorial = true) {
		// Set before TutorialDone restarts the game, so the restarted game has to start with the
		// room in this status for the East World to open.
		Proxy<SickroomProxy>("proxy_sickroom").ChangeSickroomStatus("Sickroom13", SickroomStatusVO.UNHARVEST);
		TutorialDone();
		Tap("MissionBoardUI/Panel/btnClose");                                   // the board of the mission done (its room built) closed
		Tap("HudUI/btnBigMap");
		// A second for the map to load before its tutorial talk is tapped.
		Player.Run(1f);
		if (readTutorial) Tap("EastTutorialUI/Panel/clk");
	}

	[Fact]
	public void TheBigMapShowsTheCitiesCarsAndMissionsAndReturnLeadsBackToTheHospital() {
		Enter();
		Assert.True(East.m_isInEastWorld);
		Assert.NotNull(Ui("HudUI/EastWorldHudUI/btnReturn"));
		Assert.Equal("Bamboo Town", GameObject.Find(Map + "City1/ebind/cityName/txtName").GetComponent<TextMesh>().text);
		Assert.NotEmpty(East.EASTWORLDSAVE.m_missionStauts);                   // the first mission points
		// The first mission's point may sit on either of the two cities.
		Assert.NotNull(GameObject.Find(Map + "City1/ebind/Point") ?? GameObject.Find(Map + "City2/ebind/Point"));
		Player.Run(3f);
		// After 3 s of driving, one to five AiPath cars are expected on the map.
		Assert.InRange(Ui("EastWorldMainUI").transform.Cast<Transform>().Count(t => t.name.StartsWith("AiPath")), 1, 5);   // AI cars drive
		// Watched before the tap, since only notifications sent after Watch are collected.
		Watch("33-01");
		Tap("HudUI/EastWorldHudUI/btnReturn");
		Player.Run(1f);
		Assert.False(East.m_isInEastWorld);
		Assert.Single(Seen("33-01"));
		Assert.Null(Ui("EastWorldMainUI"));
		Assert.NotNull(Ui("HudUI/HospitalHudUI"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ACityWithItsRoadAndNoMissionShowsItsState() {
		Enter();
		// With its road built and no mission left for it, the tap opens the state screen instead
		// of the build screen.
		East.EASTWORLDSAVE.m_roadStatus.Add("Road1");
		East.EASTWORLDSAVE.m_missionStauts.RemoveAll(m => m.m_cityId == "1");
		UICamera.Tap(GameObject.Find(Map + "City1"));
		Player.Step();
		Assert.Equal("Bamboo Town", Text("EastCityStateUI/Panel/Title"));
		// The total is read back from the label itself, so only the collected count is checked:
		// "0/12" passes for any total.
		Assert.Equal("0/" + Text("EastCityStateUI/Panel/slideLabel").Split('/')[1], Text("EastCityStateUI/Panel/slideLabel"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ARoadIsBuiltForCoinsAndButterAndItsTimeIsBoughtWithGems() {
		Enter();
		// The road costs 500 coins and 20 butter: 1000 - 500 = 500 and 50 - 20 = 30 are left.
		Profile.m_coin = 1000; Profile.m_researchPoint = 50;
		UICamera.Tap(GameObject.Find(Map + "City1"));                          // its road is not built: the build screen asks
		Player.Step();
		Tap("EastWorldBuildUI/Panel/buildAsk/btnMoney");
		Assert.Equal("500", Text("EastWorldBuildUI/Panel/buildMoney/moneyLabel"));
		Tap("EastWorldBuildUI/Panel/buildMoney/btnOk2");
		Assert.Equal((500, 30), ((int)Profile.m_coin, (int)Profile.m_researchPoint));
		Assert.True(East.isBuildStatus("1"));
		Assert.NotNull(GameObject.Find(Map + "City1/ebind/building"));
		// Read before the speed-up, so the difference is the speed-up's own cost.
		float gems = Profile.getGemNum(false);
		UICamera.Tap(GameObject.Find(Map + "City1/ebind/building"));        // building: speed it up for gems
		Player.Step();
		Tap("EastWorldBuildUI/Panel/buildBuilding/btnOk3");
		// Confirms the gem cost in the message box.
		TapBox();
		Player.Run(1.5f);
		Assert.Equal(gems - 1, Profile.getGemNum(false));                     // a minute left costs a gem
		Assert.Contains("Road1", East.EASTWORLDSAVE.m_roadStatus);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheCityIsAskedToBuildItsRoadForFreeAndSaysWhetherItWill() {
		Enter();
		// Sent before the tap, so an avatar doctor exists to apply for the road.
		Game.SendNotification("09-12", null, "Boss");                          // the boss room's "create my doctor"
		UICamera.Tap(GameObject.Find(Map + "City1"));
		Player.Step();
		Tap("EastWorldBuildUI/Panel/buildAsk/btnOk");                          // the avatar doctor applies
		Assert.Null(Ui("EastWorldBuildUI/Panel/buildAsk"));
		// Time for the city's answer to come.
		Player.Run(2.5f);
		// Either answer is accepted, since the city may agree or refuse.
		Assert.Contains(Text("EastWorldBuildUI/Panel/buildApply/applyInfo"), new[] { Localization.Get("ew_19"), Localization.Get("ew_20") });
		Assert.True(East.isBuildCD());                                          // the next try waits
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheEastShopSellsForCoinsButterOrGemsAndRefusesWhenShort() {
		Enter();
		Tap("HudUI/EastWorldHudUI/btnEastShop");
		// Single throws if no shop item, or more than one, carries a shown name.
		EastShopItemVO[] items = Enumerable.Range(0, 6)                       // the six items on the shelf, by their names
			.Select(i => East.EastShopList.Single(v => (string)v.m_shopLabel == Text("EastShopUI/TabShop/txtName_" + i))).ToArray();
		// If no shelf item costs coins, this is -1 and the next line throws.
		int coinItem = System.Array.FindIndex(items, i => i.m_costType == CostType.Coin);
		// Exactly its price, so the first buy leaves 0 coins and the second is short.
		Profile.m_coin = items[coinItem].m_costCount;
		Watch("07-02", "11-17");
		Tap("EastShopUI/TabShop/btnBuyItem_" + coinItem);
		Assert.Equal(0, (int)Profile.m_coin);
		Assert.Single(Seen("07-02"));
		Tap("EastShopUI/TabShop/btnBuyItem_" + coinItem);                      // short now: refused with a message
		// Still one: the refused buy sends no reward.
		Assert.Single(Seen("07-02"));
		Assert.Single(Seen("11-17"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheEastTutorialRunsOnceStepByStep() {
		Enter(false);                                                           // the first visit: step 0 talks
		// The talk carries an NGUI colour tag before the et_1 text.
		Assert.Equal("[5C5C5C]" + Localization.Get("et_1"), Text("EastTutorialUI/Panel/txtTalk"));
		Player.Run(1f);
		Tap("EastTutorialUI/Panel/clk");
		// The step is saved as a string.
		Assert.Equal("1", East.EASTWORLDSAVE.m_tutorailStep);
		Assert.Null(Ui("EastTutorialUI"));
		Tap("HudUI/EastWorldHudUI/btnReturn");
		Player.Run(1f);
		// Entering again at step 1 must not bring the tutorial back.
		Tap("HudUI/btnBigMap");                                                 // step 1 waits for its own check
		Player.Run(1f);
		Assert.Null(Ui("EastTutorialUI"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheEastLeaderboardRanksThePlayer() {
		Enter();
		Tap("HudUI/btnLeaderboard");
		int rank = East.CurEastRank;
		Assert.Equal(Localization.Get("ew_109").Replace("{0}", rank.ToString()).Replace("{1}", East.Contribution.ToString()),
			Text("EastLeaderboardUI/TabLeaderboard/txtPlayerRankInfo"));
		Assert.Equal(rank.ToString(), Text("EastLeaderboardUI/TabLeaderboard/labelNum7"));      // the player sits in row 7
		Assert.Equal(Proxy<ProfileProxy>("proxy_profile").GetHospitalName(), Text("EastLeaderboardUI/TabLeaderboard/row7/txtName7"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ClusuAppearsOnHerTimeAndFallsToTaps() {
		Enter();
		// One second in the past, so she spawns on the next check within the 1.5 s run.
		East.EASTWORLDSAVE.m_nextClusuTime = Profile.m_time - 1;                  // her time has come
		Player.Run(1.5f);
		Transform point = GameObject.Find(Map + "ClusuPoint1").transform;
		GameObject clusu = point.GetChild(0).gameObject;
		// At most 600 taps, so the loop ends even if her health never reaches 0; the assertion
		// below then fails.
		for (int i = 0; i < 600 && clusu.GetComponent<ClusuBlood>().m_slider.value > 0; i++) {
			UICamera.Tap(clusu);
			Player.Step();
		}
		Assert.Equal(0f, clusu.GetComponent<ClusuBlood>().m_slider.value);
		// Time for the fallen Clusu to leave her point.
		Player.Run(5f);
		Assert.Equal(0, point.childCount);
		Assert.Equal(1, East.KilledClusu);
		// 5 * 3600 = 18000 s, an hour below the 6-hour low end, leaving slack for the time run
		// since she fell.
		Assert.True(East.EASTWORLDSAVE.m_nextClusuTime > Profile.m_time + 5 * 3600);  // the next one in 6 to 10 hours
		Assert.Empty(Errors);
	}

	/// <summary>Shio's turn (Clusu fell before) has come on the big map: a tap on her opens her lantern game.</summary>
	Transform OpenShio() {
		Enter();
		// Counted as one Clusu fallen, so Shio comes on this turn; her leaving brings KilledClusu
		// to 2.
		East.EASTWORLDSAVE.m_numClusu = 1;
		East.EASTWORLDSAVE.m_nextClusuTime = Profile.m_time - 1;
		Player.Run(1.5f);
		Transform point = GameObject.Find(Map + "ShioPoint1").transform;
		Host.Program.Do("tap " + Host.Screenshot.Path(point.GetChild(0)));
		Assert.NotNull(Ui("ShioUI"));
		// Watched after her game opens, so only its end and its prize are seen.
		Watch("33-23", "32-15");
		return point;
	}

	[Fact]
	public void ShioClimbsFromLanternToLanternToTheTopAndLeaves() {
		Transform point = OpenShio();
		Host.Program.Do("tap UI Root/Camera/ShioUI/Panel/btnJump");
		Host.Program.Do("wait 1");
		Host.Program.Do("tap UI Root/Camera/ShioUI/Panel/btnJump");            // in the air, no lantern in reach: no jump
		Host.Program.Do("wait 2");
		Assert.Contains("ShioUI/Game/Back/Shio at 640,90: shio", Host.Screenshot.Text());    // one jump falls short of the top
		Assert.Empty(Seen("33-23"));
		ClimbShio();
		// True: she reached the top.
		Assert.True((bool)Seen("33-23").Single().Body);
		Assert.Equal(new[] { "202506" }, Seen("32-15").Single().Body);           // her prize
		Assert.Equal(0, point.childCount);
		Assert.Equal(2, East.KilledClusu);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ShioLeftOnTheGroundWhenHerTimeRunsOutGivesNoPrize() {
		OpenShio();
		// 185 s is past her 3-minute game.
		Host.Program.Do("wait 185");
		Assert.False((bool)Seen("33-23").Single().Body);
		Assert.Empty(Seen("32-15"));
		Assert.Null(Ui("ShioUI"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void APuzzleShowsItsCollectedPiecesAndGivesEachGiftOnce() {
		TutorialDone();
		East.CollectNewPuzzlePiece(0, 0);
		// Pieces 0 and 2 are collected; 1 and 3 stay missing.
		East.CollectNewPuzzlePiece(0, 2);                                       // two of four: the first gift is ready
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnPuzzle");
		Assert.Equal("2", Text("PuzzleUI/Panel/ItemScrollView/PuzzleItem0/labelNum"));
		Tap("PuzzleUI/Panel/ItemScrollView/PuzzleItem0");
		Assert.Equal("Old Town Map (2/4)", Text("PuzzleUI/Panel/txtTitle"));
		var shown = Pieces();
		Assert.Equal(2, shown.Count);
		// Taps and drags the first and last shown slots; neither may change a piece or its turn.
		Host.Program.Do("tap UI Root/Camera/PuzzleUI/Panel/PuzzleBoard_4/f" + shown.Keys.First());
		Host.Program.Do("drag UI Root/Camera/PuzzleUI/Panel/PuzzleBoard_4/f" + shown.Keys.First() + " onto UI Root/Camera/PuzzleUI/Panel/PuzzleBoard_4/f" + shown.Keys.Last());
		Assert.Equal(shown, Pieces());                                          // not whole yet: its pieces don't move or turn
		Assert.Null(Ui("PuzzleUI/Panel/RotBoard"));
		double coins = Profile.m_coin;
		Tap("PuzzleUI/Panel/btnGift1");
		Player.Run(1f);
		Assert.Equal(coins + 200, Profile.m_coin);
		Assert.Null(Ui("PuzzleUI/Panel/btnGift1"));                               // given: the gift is gone
		// 2 is the state of gift 1 once taken.
		Assert.Equal(2, East.GetPuzzleGiftState(0, 1));
		Assert.Empty(Errors);
	}

	/// <summary>The first puzzle's pieces as the screen shows them: by board slot, the piece it holds and its turn.</summary>
	static System.Collections.Generic.Dictionary<int, (int piece, int turn)> Pieces() {
		// Groups: 1 the slot digit, 2 the optional turn, 3 the piece digit; e.g. "f3 at 10,20
		// turned 90: puzzle_1_2" gives 3 -> (2, 90). Only single digits match, and a slot shown
		// twice throws in ToDictionary.
		return System.Text.RegularExpressions.Regex.Matches(Host.Screenshot.Text(), @"image  UI Root/Camera/PuzzleUI/Panel/PuzzleBoard_4/f(\d) at \S+(?: turned (\d+))?: puzzle_1_(\d)")
			.ToDictionary(m => int.Parse(m.Groups[1].Value), m => (int.Parse(m.Groups[3].Value), m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0));
	}

	[Fact]
	public void AWholePuzzleIsPutTogetherByTapsAndDragsAndGivesItsLastGift() {
		TutorialDone();
		for (int piece = 0; piece < 4; piece++) East.CollectNewPuzzlePiece(0, piece);
		const string Board = "UI Root/Camera/PuzzleUI/Panel/PuzzleBoard_4/f";
		foreach (string tap in new[] { "HudUI/btnMenu", "GameMenu/menuGrid/btnPuzzle", "PuzzleUI/Panel/ItemScrollView/PuzzleItem0" }) Host.Program.Do("tap UI Root/Camera/" + tap);
		var before = Pieces();
		// Dropped on the title, not on a slot.
		Host.Program.Do("drag " + Board + "1 onto UI Root/Camera/PuzzleUI/Panel/txtTitle");
		Assert.Equal(before, Pieces());                                         // dropped off the pieces: nothing moves
		for (int slot = 1; slot <= 4; slot++) {
			// The slot that now holds the piece numbered as this slot.
			int from = Pieces().Single(p => p.Value.piece == slot).Key;
			if (from != slot) Host.Program.Do("drag " + Board + from + " onto " + Board + slot);
			// Turn 0 is upright, so no turning board is opened.
			if (Pieces()[slot].turn == 0) continue;
			Host.Program.Do("tap " + Board + slot);                              // its turning board
			while (Pieces()[slot].turn != 0) Host.Program.Do("tap UI Root/Camera/PuzzleUI/Panel/RotBoard/RightRot");
		}
		Assert.NotNull(Ui("PuzzleUI/Panel/glow_4"));
		Assert.True(East.GetPuzzleDone(0));
		float gems = Profile.m_gem;
		Host.Program.Do("tap UI Root/Camera/PuzzleUI/Panel/btnGift3");
		Host.Program.Do("wait 1");
		// The last gift is 5 gems.
		Assert.Equal(gems + 5, Profile.m_gem);
		Assert.Empty(Errors);
	}
}
