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
}
