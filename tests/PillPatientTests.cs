using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rest of the sickroom and pill jobs: a pill patient cured in the pill box, the scanner refusing a scan, the
/// sickroom options upgrading a room.
/// </summary>
public class PillPatientTests : GameTest
{
	PillProxy Pills { get { return Proxy<PillProxy>("proxy_pill"); } }

	/// <summary>A returning player with a drug shop on the map, a white pill and two sunny pills; a pill patient comes to
	/// a pill patients' spot of the map by herself (the hospital's tick) and the player taps her.</summary>
	string TapPillPatient() {
		// Added to the save before TutorialDone, so the map is built with the drug shop at (9, 2).
		Proxy<SaveDataProxy>("proxy_save_data").m_allSavedata.m_buildVO.m_item.Add(new GridItemVO(9, 2, "DragShop", "NULL"));
		TutorialDone();
		Pills.AddPillCount(Pills.GetPillVO("pill1"), 1);
		Pills.AddPillCount(Pills.GetPillVO("pill3"), 2);
		// Seeded so the same patient always comes: Patient2, severity 35.
		Random.InitState(1);
		Player.Run(10f);
		// Single fails unless exactly one map item belongs to a pill patient. Other items give "".
		StaticMapItem patient = Object.FindObjectsOfType<StaticMapItemGroup>().Single(s => Pills.GetPatientIDBySMI(s) != "");
		string id = Pills.GetPatientIDBySMI(patient);
		Assert.Equal("Patient2", id);                                            // seeded: severity 35 of depression
		Assert.Equal(17, Pills.GetPillPatientStatue(id).y);                      // on a pill patients' spot (type 32)
		UICamera.Tap(patient.gameObject);
		Player.Step();
		return id;
	}

	[Fact]
	public void APillPatientIsCuredWithPillsAndHerGiftIsGiven() {
		string id = TapPillPatient();
		Watch("07-02");
		// Two sunny pills of 20: 35 → 15 → cured. The stock goes 2 → 1 → 0.
		Assert.Equal(35, Pills.GetPillPatientStatue(id).severity);
		Tap("PillBoxUI/PillPatient/ScrollView1/Item1");                          // a sunny pill: 20 against depression
		Assert.Equal("+20", Text("PillBoxUI/PillPatient/healNumber"));
		Assert.Equal(1, Pills.GetPillCount("pill3"));
		Tap("PillBoxUI/PillPatient/ScrollView1/Item1");
		Assert.Equal(0, Pills.GetPillCount("pill3"));
		Player.Run(0.1f);
		Assert.Null(Pills.GetPillPatientStatue(id));                             // cured: gone from the map and the save
		Assert.DoesNotContain(Object.FindObjectsOfType<StaticMapItemGroup>(), s => Pills.GetPatientIDBySMI(s) != "");
		Tap("PillBoxUI/PillPatient/Gift");
		Assert.Null(Ui("PillBoxUI"));
		Tap("EastMissionStateUI/missionGift/Gift2/btnBox");
		Player.Run(1f);
		Tap("EastMissionStateUI/missionGift/btnOk");
		Assert.Single((RewardVO[])Seen("07-02").Single().Body);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AWeakPillLeavesThePatientSickAndNoGiftComes() {
		string id = TapPillPatient();
		Watch("32-15");
		Tap("PillBoxUI/PillPatient/ScrollView1/Item0");                          // a white pill: 5 against depression
		// One white pill of 5: 35 − 5 = 30, still sick.
		Assert.Equal(30, Pills.GetPillPatientStatue(id).severity);
		Assert.Equal(0, Pills.GetPillCount("pill1"));
		Assert.Null(Ui("PillBoxUI/PillPatient/Gift"));                           // hidden: no gift yet
		Input.PressKey(KeyCode.Escape);
		Player.Step();
		Assert.Null(Ui("PillBoxUI"));
		// Closing with the patient still sick sends no 32-15.
		Assert.Empty(Seen("32-15"));
		Assert.NotNull(Pills.GetPillPatientStatue(id));
		Assert.Empty(Errors);
	}

	/// <summary>A returning player with a drug shop lets fifteen hours pass (a frame a second): pill patients come one to
	/// five hours apart, up to three, each to a spot of her own.</summary>
	[Fact]
	public void ThreePillPatientsComeInTimeAndWaitOnTheMapsThreeSpots() {
		Proxy<SaveDataProxy>("proxy_save_data").m_allSavedata.m_buildVO.m_item.Add(new GridItemVO(9, 2, "DragShop", "NULL"));
		TutorialDone();
		// 54000 s at one frame per second. At most five hours apart, three arrivals fit in fifteen
		// hours.
		Player.Run(15 * 3600f, 1f);
		var waiting = Object.FindObjectsOfType<StaticMapItemGroup>().Where(s => Pills.GetPatientIDBySMI(s) != "");
		// Distinct grid positions, so three patients on one spot would fail the assert.
		Assert.Equal(3, waiting.Select(s => (s.GRID_X, s.GRID_Y)).Distinct().Count());
		Assert.Empty(Errors);
	}

	/// <summary>
	/// Unlike the gift tests' TapMap, this one finds the item by its scene path and runs 0.3 s
	/// after the tap.
	/// </summary>
	static void TapMap(string name) { UICamera.Tap(GameObject.Find("HospitalScene/Map/MapRegion-0/_items/" + name)); Player.Run(0.3f); }

	[Fact]
	public void TheScannerRefusesAScanWhenResearchPointsAreShort() {
		TutorialDone();
		ProfileVO profile = Proxy<ProfileProxy>("proxy_profile").PROFILE_VO;
		// One short of the 15 the first scan costs.
		profile.m_researchPoint = 14;                                           // the first scan costs 15
		Watch("07-01");
		TapMap("Scanner");
		Assert.Equal(string.Format(Localization.Get("text_93"), GameDefines.BUTTER_NAME), Text("ScanerUI/Panel/labelNoEnoughButter"));
		Assert.Equal("14 / 15", Text("ScanerUI/Panel/txtProgressScan"));
		// The button is disabled, so the tap below must do nothing.
		Assert.False(Ui("ScanerUI/Panel/btnScan").GetComponent<UIButton>().isEnabled);
		Tap("ScanerUI/Panel/btnScan");
		Player.Run(0.5f);
		Assert.Empty(Seen("07-01"));
		Assert.Equal(SickroomStatusVO.DONT_UNLOCK, Proxy<SickroomProxy>("proxy_sickroom").GetSickroomStatusById("Sickroom1").m_status);
		Assert.Equal(14, profile.m_researchPoint);
		Assert.True(Ui("ScanerUI").activeInHierarchy);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheSickroomOptionsUpgradeTheRoomAfterTheConfirm() {
		TutorialDone();
		SickroomProxy rooms = Proxy<SickroomProxy>("proxy_sickroom");
		rooms.ChangeSickroomStatus("Sickroom1", SickroomStatusVO.WORKING);
		// First item whose name starts with "SickroomCenter"; First throws if there is none.
		UICamera.Tap(Object.FindObjectsOfType<StaticMapItem>().First(s => s.gameObject.name.StartsWith("SickroomCenter")).gameObject);
		Player.Run(0.3f);
		Tap("OperateSickroomUI/Panel/btnSickroomOption");
		Price cost = rooms.GetLevelUpCost("Sickroom1");
		// The label shows the cost rounded to a whole number.
		Assert.Equal(System.Math.Round(cost._value).ToString(), Text("SickroomOptionUI/Panel/txtLevelCost"));
		double coins = Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.m_coin;
		Tap("SickroomOptionUI/Panel/btnLevelUp");
		// Confirms the upgrade's question box.
		TapBox();
		Player.Step();
		Assert.Equal(SickroomStatusVO.UPGRADING, rooms.GetSickroomStatusById("Sickroom1").m_status);
		// The unrounded cost is what is taken from the coins.
		Assert.Equal(coins - cost._value, Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.m_coin);
		Assert.Empty(Errors);
	}
}
