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
}
