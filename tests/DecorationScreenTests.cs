using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The decoration (BuildUncle), pill box, gift box and lottery screens, opened from the map and the menu and tapped as
/// a player taps them.
/// </summary>
public class DecorationScreenTests : GameTest
{
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	PatientGiftProxy Gifts { get { return Proxy<PatientGiftProxy>("proxy_patient_gift"); } }

	static bool Shown(string path) { GameObject go = Ui(path); return go != null && go.activeInHierarchy; }

	[Fact]
	public void TheGiftBoxSpendsAGiftOnTheLotteryAndItsPrizeIsGiven() {
		TutorialDone();
		Gifts.AddGift("Gift2", false);                                          // its drop group gives a small book
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnGiftBox");
		const string GIFT = "GiftBoxUI/Panel/Scroll View/Item1";
		Assert.Equal("1", Text(GIFT + "/numobj/num"));
		// The first tap only selects, so the count drops on the second tap.
		Tap(GIFT);                                                              // selects it
		Assert.Equal(1, Gifts.GetGiftNum("Gift2"));
		Tap(GIFT);                                                              // uses it
		Assert.Equal(0, Gifts.GetGiftNum("Gift2"));
		Assert.False(Shown("GiftBoxUI"));
		int books = Profile.m_intellectBookSmall + Profile.m_strengthBookSmall;
		Tap("LotteryUI/Panel/btnOpen");
		string prize = Text("LotteryUI/Panel/txtReward");
		Tap("LotteryUI/Panel/btnOk");
		// The prize is exactly one small book, of either kind.
		Assert.Equal(books + 1, Profile.m_intellectBookSmall + Profile.m_strengthBookSmall);
		Assert.Contains(prize, Text("GiftMessageBoxUI/txtInfo"));
		Assert.False(Shown("LotteryUI"));
		Assert.True(Shown("GiftBoxUI"));
		Assert.Equal("0", Text(GIFT + "/numobj/num"));
		Assert.Empty(Errors);
	}

	/// <summary>A returning player with 8 of Gift1 and a drug shop on the map taps it: the pill box opens on its list.</summary>
	PillProxy OpenPillBox() {
		// The shop is added to the saved build first, and the map shows it as DragShop(Clone).
		Build.m_item.Add(new GridItemVO(9, 2, "DragShop", "NULL"));
		TutorialDone();
		// Eight gifts cover two batches of four: research leaves 4, making again leaves 0.
		for (int i = 0; i < 8; i++) Gifts.AddGift("Gift1", false);
		UICamera.Tap(GameObject.Find("HospitalScene/Map/DragShop(Clone)"));
		Player.Step();
		return Proxy<PillProxy>("proxy_pill");
	}

	[Fact]
	public void ThePillBoxResearchesAPillFromFourGiftsAndMakesItAgainFromItsFormula() {
		PillProxy pills = OpenPillBox();
		Tap("PillBoxUI/PillSelect/btnOk");
		for (int i = 0; i < 4; i++) Tap("PillBoxUI/PillResearch/ScrollView1/Item0");
		Assert.Equal("(4/4)", Text("PillBoxUI/PillResearch/formulaNumber"));
		Tap("PillBoxUI/PillResearch/btnResearch");
		Tap("PillBoxUI/PillResearch/PillItem1");                                 // a formula slot tapped while researching: kept
		Player.Run(2.5f);
		Assert.Equal(4, Gifts.GetGiftNum("Gift1"));
		PillVO pill = pills.GetPillList().Single(p => p.m_name == Text("PillBoxUI/PillResult/pillName"));
		int count = pills.GetPillCount(pill.m_id);
		Assert.Equal(count.ToString(), Text("PillBoxUI/PillResult/labelNum"));
		Tap("PillBoxUI/PillResult/btnSave");
		Assert.Equal(new[] { "Gift1", "Gift1", "Gift1", "Gift1" }, pills.GetPillFormula(pill.m_id));
		Assert.False(Shown("PillBoxUI/PillSelect/btnOk"));                       // researching again waits
		Tap("PillBoxUI/PillSelect/Scroll View/Item" + pills.GetPillList().IndexOf(pill));
		Tap("PillBoxUI/PillResearch/btnMake");
		Player.Run(2.5f);
		Assert.Equal(0, Gifts.GetGiftNum("Gift1"));
		Assert.Equal(count + int.Parse(Text("PillBoxUI/PillResult/labelNum")), pills.GetPillCount(pill.m_id));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ThePillResearchTimeIsSkippedForGems() {
		PillProxy pills = OpenPillBox();
		// A research time of now means the next research still waits, which is what the skip is
		// for.
		pills.SetResearchTime(Profile.m_time);                                    // researched just now
		// The box is closed and reopened so it reads the new research time.
		Host.Program.Do("back");                                                  // the box closed and opened again
		UICamera.Tap(GameObject.Find("HospitalScene/Map/DragShop(Clone)"));
		Player.Step();
		float gems = Profile.m_gem;
		Tap("PillBoxUI/PillSelect/btnInRest");
		TapBox();
		Player.Step();
		Assert.True(Profile.m_gem < gems);
		// Skipping clears the research time to 0 and costs some gems.
		Assert.Equal(0, pills.GetResearchTime());
		Assert.True(Shown("PillBoxUI/PillSelect"));
		Assert.Empty(Errors);
	}

	BuildVO Build { get { return Proxy<SaveDataProxy>("proxy_save_data").m_allSavedata.m_buildVO; } }

	static System.Collections.Generic.List<string> TileImages() {
		return Object.FindObjectsOfType<Tile>().Select(t => t.GetComponentInChildren<SpriteRenderer>(true).sprite)
			.Where(sprite => sprite != null).Select(sprite => sprite.name).ToList();
	}

	/// <summary>A returning player at decoration level 2 (the second corridor, road, lawn and gate unlocked) who taps
	/// the BuildUncle on the map.</summary>
	void OpenDecoration() {
		TutorialDone();
		// Build levels count from 0, so 1 is level 2.
		Build.m_buildLevel = 1;
		UICamera.Tap(GameObject.Find("HospitalScene/Map/MapRegion-0/_items/BuildUncle"));
		Player.Run(0.3f);
	}

	[Fact]
	public void BackClosesTheDecorationScreenAsItsCloseClipDoes() {
		OpenDecoration();
		Assert.True(Shown("BuildUncleUI/Main/MainUI"));
		Host.Program.Do("back");
		Assert.Null(Ui("BuildUncleUI"));                                        // hidden: nothing on it takes a tap
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheBuildUnclePaysForANewCorridorAndTheMapKeepsItAfterARestart() {
		OpenDecoration();
		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(1000);
		Assert.True(Shown("BuildUncleUI/Main/MainUI"));
		Tap("BuildUncleUI/Main/MainUI/BuildArea1");
		Tap("BuildUncleUI/Main/Type1UI/Scroll View/Item1");                      // Corridor2, 500 coins
		Tap("BuildUncleUI/Main/Type1UI/btnBuild");
		Player.Run(0.3f);
		Assert.True(Shown("BuildUncleUI/DownPanel"));
		// The tile is shown before payment, so a refusal has to put the old one back.
		Assert.Contains("corridor_02", TileImages());                           // the map shows it before the player pays
		double coins = Profile.m_coin;
		Tap("BuildUncleUI/DownPanel/btnYes");
		Assert.Equal(coins - 500, Profile.m_coin);
		Assert.Equal("Corridor2", Build.m_corridor);
		Assert.True(Shown("BuildUncleUI/Main/Type1UI"));
		// The restart reloads from the save, so the map must rebuild Corridor2 from m_corridor.
		Quit();
		Game.DestroyGame();
		Start();
		Assert.Contains("corridor_02", TileImages());
		Assert.DoesNotContain("corridor_01", TileImages());
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheBuildUncleRefusesAGateTheCoinsDoNotCoverAndPutsTheOldOneBack() {
		OpenDecoration();
		// UpdateCoin adds its argument, so adding −m_coin leaves 0.
		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(-(float)Profile.m_coin);
		Tap("BuildUncleUI/Main/MainUI/BuildArea4");
		Tap("BuildUncleUI/Main/Type1UI/Scroll View/Item1");                      // Gate2, 800 coins
		Tap("BuildUncleUI/Main/Type1UI/btnBuild");
		Player.Run(0.3f);
		TileMap map = Proxy<HospitalProxy>("proxy_hospital").TILE_MAP;
		ItemOnGrid gate = map.m_mapRegions.Select(r => r.m_hospitalGate).First(g => g != null);
		Assert.StartsWith("Gate2", gate.m_staticItem.gameObject.name);           // tried on
		Tap("BuildUncleUI/DownPanel/btnYes");
		Player.Step();
		// The refusal names the gate's price of 800.
		Assert.Equal(string.Format(Localization.Get("lzl_wfjs"), new Price(800, 0).ToString()), Text("MessageBoxUI/txtInfo"));
		Assert.StartsWith("Gate1", gate.m_staticItem.gameObject.name);
		Assert.Equal(0, Profile.m_coin);
		Assert.NotEqual("Gate2", Build.m_gate);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheBuildUnclePlacesAPaidPlantOnTheSpotThePlayerTaps() {
		OpenDecoration();
		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(1000);
		Tap("BuildUncleUI/Main/MainUI/BuildArea5");
		Tap("BuildUncleUI/Main/Type2UI/Scroll View2/Item1");                     // Plant1, 100 coins
		Assert.Equal("100", Text("BuildUncleUI/Main/Type2UI/type2Price"));
		Tap("BuildUncleUI/Main/Type2UI/btnBuild2");
		ItemOnGrid spot = Proxy<HospitalProxy>("proxy_hospital").TILE_MAP.m_mapRegions.SelectMany(r => r.m_editableGarnishs)
			.First(i => i.m_staticItemVO.m_width == 1);
		Assert.True(spot.m_staticItem.transform.Find("BuildingTile1").gameObject.activeSelf);    // the free spots are marked
		Tap("BuildUncleUI/DownPanel/btnYes");                                   // nothing placed yet: Yes's collider is off
		UICamera.Tap(spot.m_staticItem.gameObject);
		Player.Step();
		Assert.Equal("Plant1", spot.m_decoPrefabName);
		double coins = Profile.m_coin;
		Tap("BuildUncleUI/DownPanel/btnYes");
		Assert.Equal(coins - 100, Profile.m_coin);
		Assert.Contains(Build.m_item, i => i.x == spot.m_staticItemVO.m_x && i.y == spot.m_staticItemVO.m_y && i.name == "Plant1");
		Assert.False(spot.m_staticItem.transform.Find("BuildingTile1").gameObject.activeSelf);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheBuildUncleBuildsAStatueAndPlacesItOnTheStatueSpot() {
		OpenDecoration();
		ProfileProxy profile = Proxy<ProfileProxy>("proxy_profile");
		profile.UpdateCoin(1000);
		profile.UpdateButter(10);
		Tap("BuildUncleUI/Main/MainUI/BuildArea6");
		Tap("BuildUncleUI/Main/Type3UI/Scroll View3/Item1");                     // Cat Hero, not built yet
		// Build stays disabled until the statue has been built in its detail screen.
		Assert.False(Ui("BuildUncleUI/Main/Type3UI/btnBuild3").GetComponent<UIButton>().isEnabled);
		Tap("BuildUncleUI/Main/Type3UI/btnResearch3");
		double coins = Profile.m_coin;
		var points = Profile.m_researchPoint;
		Tap("BuildUncleUI/Main/StDetailUI/btnD1");                               // built: 300 coins, 10 research points
		Assert.Equal((coins - 300, points - 10), (Profile.m_coin, Profile.m_researchPoint));
		Tap("BuildUncleUI/Main/StDetailUI/btnDBack");
		Tap("BuildUncleUI/Main/Type3UI/Scroll View3/Item1");
		Tap("BuildUncleUI/Main/Type3UI/btnBuild3");
		Player.Run(0.3f);
		ItemOnGrid spot = Proxy<HospitalProxy>("proxy_hospital").TILE_MAP.m_mapRegions.SelectMany(r => r.m_editableGarnishs)
			.Single(i => i.m_staticItemVO.m_type == 31);
		UICamera.Tap(spot.m_staticItem.gameObject);
		Player.Step();
		Assert.Equal("Statue1", spot.m_decoPrefabName);
		Tap("BuildUncleUI/DownPanel/btnYes");
		// 300 to build plus 100 to place makes 400 in total.
		Assert.Equal(coins - 400, Profile.m_coin);                               // placed for 100 more
		Assert.Contains(Build.m_item, i => i.x == spot.m_staticItemVO.m_x && i.y == spot.m_staticItemVO.m_y && i.name == "Statue1");
		Assert.NotNull(GameObject.Find("HospitalScene/Map/Statue1(Clone)"));
		Assert.Empty(Errors);
	}
}
