using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The scanner, sickroom, job fair and pill screens, opened from the map and the HUD and tapped as a player taps them.
/// </summary>
public class SickroomScreenTests : GameTest
{
	const string ROOM = "Sickroom1";

	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	SickroomProxy Sickrooms { get { return Proxy<SickroomProxy>("proxy_sickroom"); } }

	static bool Shown(string path) { GameObject go = Ui(path); return go != null && go.activeInHierarchy; }

	/// <summary>A tap on that object of the map.</summary>
	static void TapMap(string name) { UICamera.Tap(GameObject.Find("HospitalScene/Map/MapRegion-0/_items/" + name)); Player.Run(0.3f); }

	[Fact]
	public void TheScannerScansANewDiseaseForResearchPointsAndItsSickroomUnlocks() {
		TutorialDone();
		Profile.m_researchPoint = 20;
		TapMap("Scanner");
		Assert.True(Shown("ScanerUI"));

		Tap("ScanerUI/Panel/btnScan");
		Assert.Equal(SickroomStatusVO.UNLOCK, Sickrooms.GetSickroomStatusById(ROOM).m_status);
		Player.Run(0.5f);                                                       // the scan's animation ends
		Assert.False(Shown("ScanerUI"));
		Assert.Empty(Errors);
	}

	static GameObject OnMap(string name) {
		return Object.FindObjectsOfType<StaticMapItem>().Select(s => s.gameObject).FirstOrDefault(g => g.name == name || g.name == name + "(Clone)");
	}

	/// <summary>A returning player whose first two sickrooms are unlocked; the sickroom's action bar open on Sickroom1.</summary>
	void OpenRoom() {
		TutorialDone();
		Sickrooms.ChangeSickroomStatus(ROOM, SickroomStatusVO.UNLOCK);
		Sickrooms.ChangeSickroomStatus("Sickroom2", SickroomStatusVO.UNLOCK);
		UICamera.Tap(OnMap("SickroomCenter"));
		Player.Run(0.3f);
	}

	[Fact]
	public void TheActionBarBuildsSpeedsUpForGemsDispatchesAndGoesToTheNextRooms() {
		OpenRoom();
		Watch("11-09", "02-01");
		Assert.True(Shown("OperateSickroomUI/Panel/btnBuilding"));
		double coins = Profile.m_coin;
		Tap("OperateSickroomUI/Panel/btnBuilding");
		TapBox();
		Assert.Equal(SickroomStatusVO.CONSTRUCTING, Sickrooms.GetSickroomStatusById(ROOM).m_status);
		Assert.Equal(coins - Sickrooms.GetSickroomById(ROOM).m_buildingCoin, Profile.m_coin);
		float gems = Profile.m_gem;
		Tap("OperateSickroomUI/Panel/btnSpeedUp");
		TapBox();
		Assert.Equal(SickroomStatusVO.WORKING, Sickrooms.GetSickroomStatusById(ROOM).m_status);
		Assert.True(Profile.m_gem < gems);
		Tap("OperateSickroomUI/Panel/btnDispatchDoctor");
		Assert.Equal(ROOM, Seen("11-09").Single().Type);
		Tap("OperateSickroomUI/Panel/btnRight");
		Assert.Equal("Sickroom2", Proxy<HospitalProxy>("proxy_hospital").CURRENT_SICKROOM);
		Tap("OperateSickroomUI/Panel/btnLeft");
		Assert.Equal(ROOM, Proxy<HospitalProxy>("proxy_hospital").CURRENT_SICKROOM);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheOptionsSwitchPlantsMusicAndAirConditioningOfATopLevelRoom() {
		OpenRoom();
		Sickrooms.ChangeSickroomStatus(ROOM, SickroomStatusVO.WORKING);
		SickroomStatusVO room = Sickrooms.GetSickroomStatusById(ROOM);
		room.m_level = 4;
		Game.SendNotification("10-03", null, ROOM);
		Tap("OperateSickroomUI/Panel/btnSickroomOption");
		Assert.True(Shown("SickroomOptionUI"));
		Assert.False(Ui("SickroomOptionUI/Panel/btnLevelUp").GetComponent<UIButton>().isEnabled);    // no level above 4
		Tap("SickroomOptionUI/Panel/switchFlower");
		Tap("SickroomOptionUI/Panel/switchMusic");
		Tap("SickroomOptionUI/Panel/switchAircondition");
		Assert.True(room.m_greenPlantsOn && room.m_musicOn && room.m_airconditionOn);
		Tap("SickroomOptionUI/Panel/switchMusic");
		Assert.False(room.m_musicOn);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheSickroomListUpgradesARoomAfterTheConfirmAndJumpsToAnother() {
		OpenRoom();
		Sickrooms.ChangeSickroomStatus(ROOM, SickroomStatusVO.WORKING);
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnSickroom");
		Tap("SickroomListUI/Panel/Container/Item0/btnUpgrade");
		TapBox();
		Assert.Equal(SickroomStatusVO.UPGRADING, Sickrooms.GetSickroomStatusById(ROOM).m_status);
		Tap("SickroomListUI/Panel/btnArrowR");
		Assert.True(Shown("SickroomListUI/Panel/Container/Item0/page2"));
		Tap("SickroomListUI/Panel/Container/Item1/icon");
		Assert.Equal("Sickroom2", Proxy<HospitalProxy>("proxy_hospital").CURRENT_SICKROOM);
		Assert.False(Shown("SickroomListUI"));
		Assert.Empty(Errors);
	}
}
