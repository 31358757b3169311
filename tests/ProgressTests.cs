using UnityEngine;
using Xunit;

/// <summary>
/// The main mission chain played on from its "build" mission: its last mission opens district 2, whose sickness opens
/// district 3, whose first sickroom (Sickroom13, six rooms a district) opens the East World.
/// </summary>
public class ProgressTests : GameTest
{
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	SickroomProxy Sickrooms { get { return Proxy<SickroomProxy>("proxy_sickroom"); } }
	MissionProxy Missions { get { return Proxy<MissionProxy>("proxy_mission"); } }

	/// <summary>A tap on that object of the map (a path as host/'s screen prints it).</summary>
	static void TapMap(string path) { Host.Program.Do("tap HospitalScene/Map/" + path); Player.Run(0.3f); }

	/// <summary>The reward box, a second after it opened, closed.</summary>
	static void CloseGift() { Player.Run(1f); Tap("GiftMessageBoxUI/btnOk"); }

	[Fact]
	public void GrowingHospitalCountsTheSickroomBuiltBeforeIt() {
		TutorialDone();
		// Built before the mission is set. The mission must still count it.
		Sickrooms.ChangeSickroomStatus("Sickroom1", SickroomStatusVO.WORKING);     // built in the first tutorial
		Sickrooms.ChangeSickroomStatus("Sickroom2", SickroomStatusVO.UNLOCK);
		Missions.SetNewMainlineMission("MainMissionBoard1");                        // as the mission before it is fetched
		TapMap("MapRegion-0/_items/MissionBoard");
		// One of two rooms already counts: the Sickroom1 built earlier.
		Assert.Equal("1/2", Text("MissionBoardUI/Panel/txtProgress0"));
		Tap("MissionBoardUI/Panel/btnClose");
		// Enough coins that the build of Sickroom2 goes through.
		Profile.m_coin = 600;
		TapMap("MapRegion-0/_items/SickroomCenter[2]");
		Tap("OperateSickroomUI/Panel/btnBuilding");
		TapBox();
		Assert.True(Missions.IsSubMissionFinish(Missions.GetMissionById("MainMissionBoard1"), 0));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheFirstSickroomOfDistrictThreeOpensTheEastWorld() {
		TutorialDone();
		Game.SendNotification("07-02", new[] { new RewardVO(RewardType.UNLOCK_MAP_REGION, 2) });     // Town Celebrity's reward
		CloseGift();
		TapBox();                                                               // its story event and its gift
		CloseGift();
		Tap("MissionBarUI/Panel/btnClose");                                     // the mission's hint
		// 80 research points for the first scan, 120 for the second.
		foreach (int rp in new[] { 80, 120 }) {                                 // Leaf3 (Sickroom7 and district 3), then Leaf4
			Profile.m_researchPoint = rp;
			TapMap("MapRegion-0/_items/Scanner");
			Tap("ScanerUI/Panel/btnScan");
			CloseGift();
		}
		// The big-map button is absent until Sickroom13 is built.
		Assert.Null(Ui("HudUI/btnBigMap"));
		Profile.m_coin = 2000;
		TapMap("MapRegion-2/_items/SickroomCenter");
		// Sickroom13 is the one shown, because this room centre is in district 3's map region.
		Assert.Equal("13.Tail Centre  Lv.1", Text("OperateSickroomUI/Panel/txtSickroomName"));
		Tap("OperateSickroomUI/Panel/btnBuilding");
		TapBox();
		Player.Run(1f);
		Tap("HudUI/btnBigMap");
		Player.Run(1f);
		Assert.NotNull(Ui("EastTutorialUI"));
		Player.Run(2f);
		Assert.Equal(2, Proxy<EastWorldMissionProxy>("proxy_eastworld_mission").EASTWORLDSAVE.m_missionStauts.Count);   // district 3's pace: two home visits
		Assert.Empty(Errors);
	}
}
