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

	/// <summary>
	/// A screen counts as not shown when it is missing or only inactive, so a hidden screen and a
	/// destroyed one both pass.
	/// </summary>
	static bool Shown(string path) { GameObject go = Ui(path); return go != null && go.activeInHierarchy; }

	/// <summary>A tap on that object of the map.</summary>
	static void TapMap(string name) { UICamera.Tap(GameObject.Find("HospitalScene/Map/MapRegion-0/_items/" + name)); Player.Run(0.3f); }

	[Fact]
	public void TheScannerScansANewDiseaseForResearchPointsAndItsSickroomUnlocks() {
		TutorialDone();
		// Research points are set before the tap, since the scan is paid with them.
		Profile.m_researchPoint = 20;
		TapMap("Scanner");
		Assert.True(Shown("ScanerUI"));

		Tap("ScanerUI/Panel/btnScan");
		// Checked before any time passes: the unlock happens at the tap, not when the animation
		// ends.
		Assert.Equal(SickroomStatusVO.UNLOCK, Sickrooms.GetSickroomStatusById(ROOM).m_status);
		Player.Run(0.5f);                                                       // the scan's animation ends
		Assert.False(Shown("ScanerUI"));
		Assert.Empty(Errors);
	}

	static GameObject OnMap(string name) {
		// Unity names an instantiated object "name(Clone)", so both forms are matched.
		return Object.FindObjectsOfType<StaticMapItem>().Select(s => s.gameObject).FirstOrDefault(g => g.name == name || g.name == name + "(Clone)");
	}

	/// <summary>A returning player whose first two sickrooms are unlocked; the sickroom's action bar open on Sickroom1.</summary>
	void OpenRoom() {
		TutorialDone();
		Sickrooms.ChangeSickroomStatus(ROOM, SickroomStatusVO.UNLOCK);
		// Sickroom2 is unlocked so btnRight and btnLeft have a second room to move between.
		Sickrooms.ChangeSickroomStatus("Sickroom2", SickroomStatusVO.UNLOCK);
		UICamera.Tap(OnMap("SickroomCenter"));
		Player.Run(0.3f);
	}

	[Fact]
	public void TheActionBarBuildsSpeedsUpForGemsDispatchesAndGoesToTheNextRooms() {
		OpenRoom();
		Watch("11-09", "02-01");
		Assert.True(Shown("OperateSickroomUI/Panel/btnBuilding"));
		// Read just before the build, so the drop in coins equals the room's building cost.
		double coins = Profile.m_coin;
		Tap("OperateSickroomUI/Panel/btnBuilding");
		// The build waits for its confirm box; the status is checked after it.
		TapBox();
		Assert.Equal(SickroomStatusVO.CONSTRUCTING, Sickrooms.GetSickroomStatusById(ROOM).m_status);
		Assert.Equal(coins - Sickrooms.GetSickroomById(ROOM).m_buildingCoin, Profile.m_coin);
		float gems = Profile.m_gem;
		Tap("OperateSickroomUI/Panel/btnSpeedUp");
		TapBox();
		Assert.Equal(SickroomStatusVO.WORKING, Sickrooms.GetSickroomStatusById(ROOM).m_status);
		// Only a drop in gems is asserted; the exact speed-up price is not pinned here.
		Assert.True(Profile.m_gem < gems);
		Tap("OperateSickroomUI/Panel/btnDispatchDoctor");
		Assert.Equal(ROOM, Seen("11-09").Single().Type);
		Input.PressKey(KeyCode.Escape);                                         // the dispatch screen closes
		// One step lets the Escape be handled before the next tap.
		Player.Step();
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
		// Each switch starts off here and one tap turns it on; the second tap on music turns it
		// off again.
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

	[Fact]
	public void TheJobFairBuysADoctorSlotAndHiresACandidateOfANewRound() {
		TutorialDone();
		DoctorProxy doctors = Proxy<DoctorProxy>("proxy_doctor");
		int hired = doctors.HIRED_DOCTORS.Count;
		TapMap("JobFair");
		Tap("JobFairUI/Panel/btnRecruit");
		RecruitProxy recruit = Proxy<RecruitProxy>("proxy_recruit");
		// The job fair offers exactly as many applicants as the profile's candidate count.
		Assert.Equal(Profile.m_candidateCount, recruit.APPLICANT.Count);
		DoctorVO first = recruit.APPLICANT[0];
		Assert.Equal(first.GetDisplayName(), Text("JobFairUI/Panel/Container/Item0/txtName"));
		int slots = Profile.m_maxDoctor;
		Proxy<ProfileProxy>("proxy_profile").AddGem(60);                        // a slot costs 60 gems
		Tap("JobFairUI/Panel/btnExpandDoctor");
		TapBox();
		// The purchase waits for its confirm box, and one tap adds exactly one slot.
		Assert.Equal(slots + 1, Profile.m_maxDoctor);
		double coins = Profile.m_coin;
		Tap("JobFairUI/Panel/Container/Item0/btnHire");
		Assert.Equal(coins - first.m_hirePrice, Profile.m_coin);
		Assert.Equal(hired + 1, doctors.HIRED_DOCTORS.Count);
		Assert.Equal(0, first.m_workingStatues);                                // idle
		// A hired applicant leaves the applicant list.
		Assert.DoesNotContain(first, recruit.APPLICANT);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheJobFairRefusesAHireWhenTheDoctorListIsFullOrCoinsAreShort() {
		TutorialDone();
		TapMap("JobFair");
		Tap("JobFairUI/Panel/btnRecruit");
		RecruitProxy recruit = Proxy<RecruitProxy>("proxy_recruit");
		int candidates = recruit.APPLICANT.Count;
		// The limit equals the hired count, so the list is full for the first hire.
		Profile.m_maxDoctor = Proxy<DoctorProxy>("proxy_doctor").HIRED_DOCTORS.Count;
		Tap("JobFairUI/Panel/Container/Item0/btnHire");
		Player.Step();
		Assert.Equal(Localization.Get("jobfair_full"), Text("MessageBoxUI/txtInfo"));
		TapBox();
		// Room is made again, so the second refusal can only come from coins.
		Profile.m_maxDoctor += 5;
		// UpdateCoin takes a change, not a total: adding minus the current coins leaves 0.
		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(-(float)Profile.m_coin);
		Tap("JobFairUI/Panel/Container/Item0/btnHire");
		Player.Step();
		Assert.Equal(string.Format(Localization.Get("jobfair_no_coin"), recruit.APPLICANT[0].m_hirePrice + GameDefines.COIN_NAME), Text("MessageBoxUI/txtInfo"));
		// Neither refusal removes an applicant.
		Assert.Equal(candidates, recruit.APPLICANT.Count);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheDesignerPageShowsEachDesignerAndClosesOnTheBackgroundTap() {
		TutorialDone();
		Watch("11-109");
		Game.SendNotification("11-108");                                        // the designer billboard's tap (ClickBillboardCmd)
		Player.Step();
		string[] descs = { "Made by the game team.", "Drew the sickrooms.", "Drew the doctors.", "Drew the patients.", "Drew the decorations." };
		// Person i shows descs[i - 1].
		for (int i = 1; i <= 5; i++) {
			Tap("DesignerUI/Panel/person" + i);
			Assert.Equal(descs[i - 1], Text("DesignerUI/Panel/popm/popLabel"));
			Tap("DesignerUI/Panel/pop");
			// Half a second lets the popup close before the next person is tapped.
			Player.Run(0.5f);
			Assert.False(Shown("DesignerUI/Panel/popm"));
		}
		Tap("DesignerUI/Panel/clickbg");
		// Only the background tap sends 11-109; the five popup closes send none.
		Assert.Single(Seen("11-109"));
		Assert.False(Shown("DesignerUI"));
		Assert.Empty(Errors);
	}
}
