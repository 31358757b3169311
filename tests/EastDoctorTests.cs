using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A doctor out on an East World home visit can't be dispatched to a sickroom until the mission is over.</summary>
public class EastDoctorTests : GameTest
{
	EastWorldMissionProxy East { get { return Proxy<EastWorldMissionProxy>("proxy_eastworld_mission"); } }
	SickroomProxy Rooms { get { return Proxy<SickroomProxy>("proxy_sickroom"); } }
	/// <summary>
	/// Doc is the doctor sent to the East and then dispatched at home. Ew and Dd are the screen
	/// paths.
	/// </summary>
	const string Ew = "EastWorldMissionUI/Panel/", Dd = "DispatchDoctorUI/Panel/", Doc = "InitGiftDoctor1";

	void TapCity(EastWorldMissionStatusVO m) {
		UICamera.Tap(GameObject.Find("EastWorldCamera/EastWorldObjMgr/" + East.GetCityById(m.m_cityId).m_IconName));
		Player.Step();
	}

	/// <summary>From the hospital, Sickroom1's dispatch screen: the player picks that doctor and taps select.</summary>
	void Dispatch() {
		UICamera.Tap(Object.FindObjectsOfType<StaticMapItem>().First(s => s.name.StartsWith("SickroomCenter")).gameObject);
		Player.Run(0.3f);
		Tap("OperateSickroomUI/Panel/btnDispatchDoctor");
		// Single requires exactly one card for Doc in the list; any other count fails the test
		// here.
		UICamera.Tap(Ui(Dd + "Container").GetComponentsInChildren<DoctorCardItem>().Single(c => c.m_doctorId == Doc).gameObject);
		Tap(Dd + "btnSelect");
	}

	[Fact]
	public void ADoctorOutInTheEastIsRefusedAtHomeUntilTheMissionIsOver() {
		// With Sickroom13 built, a mission counts as done, so its board shows after the tutorial
		// and is closed below.
		Rooms.ChangeSickroomStatus("Sickroom13", SickroomStatusVO.UNHARVEST);
		TutorialDone();
		Tap("MissionBoardUI/Panel/btnClose");                                   // the board of the mission done (its room built) closed
		Rooms.ChangeSickroomStatus("Sickroom1", SickroomStatusVO.WORKING);
		// The tutorial step and the two roads open the East World map, so the big map shows its
		// mission city.
		East.EASTWORLDSAVE.m_tutorailStep = "3";
		East.EASTWORLDSAVE.m_roadStatus.AddRange(new[] { "Road1", "Road2" });
		Tap("HudUI/btnBigMap");
		Player.Run(1f);
		EastWorldMissionStatusVO m = East.EASTWORLDSAVE.m_missionStauts.Single();
		m.m_missionPara = "3";                                                    // its draws pinned: it asks for strength, the shortest cure
		m.m_cureTime = 0;
		TapCity(m);
		Tap(Ew + "missionMain/btnOk");
		Tap(Ew + "missionChose/doctor1");
		UICamera.Tap(Ui(Ew + "missionDoctor/Container").GetComponentsInChildren<DoctorCardItem>().Single(c => c.m_doctorId == Doc).gameObject);
		Tap(Ew + "missionDoctor/btnOk3");
		Tap(Ew + "missionChose/btnOk2");                                          // the car leaves with him
		Tap("HudUI/EastWorldHudUI/btnReturn");
		Player.Run(1f);
		Dispatch();
		Assert.Equal(Localization.Get("ew_35"), Text("MessageBoxUI/txtInfo"));   // out in the East: refused
		TapBox();
		Player.Step();
		Assert.Empty(Rooms.GetSickroomStatusById("Sickroom1").m_doctor);
		// 1 is the working status a doctor has while out on a mission; at home it is 0.
		Assert.Equal(1, Proxy<DoctorProxy>("proxy_doctor").GetDoctorById(Doc).m_workingStatues);
		Input.PressKey(KeyCode.Escape);                                         // the back key closes the screen
		Player.Run(0.1f);
		m.m_startTime -= 3600;                                                    // the mission's time passes
		// Reseeding before the mission ends makes its result the same on every run.
		Random.InitState(1);
		Player.Run(1.1f);
		Tap("HudUI/btnBigMap");
		Player.Run(1f);
		TapCity(m);
		Tap("EastMissionStateUI/missionComplete/btnNext");                       // its photo
		Player.Run(6f);
		Tap("EastMissionStateUI/missionResult/btnGift1/Gift1");                  // its result seen, its gift box opened: he is back
		Tap("EastMissionStateUI/missionGift/Gift2/btnBox");
		Player.Run(1f);
		Tap("EastMissionStateUI/missionGift/btnOk");
		Player.Run(1f);
		Tap("HudUI/EastWorldHudUI/btnReturn");
		Player.Run(1f);
		Tap("GiftMessageBoxUI/btnOk");                                          // its rewards shown at home
		Player.Run(1f);
		Tap("MissionBoardUI/Panel/btnClose");                                   // the board again
		// The doctor is out until his rewards are taken at home. Only then may the dispatch
		// succeed.
		Assert.False(East.isOutWorkInEast(Doc));
		Dispatch();
		Assert.Equal(Doc, Rooms.GetSickroomStatusById("Sickroom1").m_doctor);
		Assert.Empty(Errors);
	}
}
