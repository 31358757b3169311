using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Home-visit missions of the East World: a mission chosen on the city map, doctors picked, the car sent; the mission's
/// time passes, its result shows and its rewards are given; the doctor is out until then.
/// </summary>
public class EastMissionTests : GameTest
{
	EastWorldMissionProxy East { get { return Proxy<EastWorldMissionProxy>("proxy_eastworld_mission"); } }
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	DoctorVO Doctor(string id) { return Proxy<DoctorProxy>("proxy_doctor").GetDoctorById(id); }
	const string Map = "EastWorldCamera/EastWorldObjMgr/", Ew = "EastWorldMissionUI/Panel/", St = "EastMissionStateUI/";
	/// <summary>
	/// Set by OpenMission; TapCity and TimePasses act on it.
	/// </summary>
	EastWorldMissionStatusVO m_mission;

	/// <summary>A returning player with the East World open (its roads built, its tutorial done) taps the city of its
	/// first mission on the big map.</summary>
	void OpenMission() {
		Proxy<SickroomProxy>("proxy_sickroom").ChangeSickroomStatus("Sickroom13", SickroomStatusVO.UNHARVEST);
		TutorialDone();
		Tap("MissionBoardUI/Panel/btnClose");                                   // the board of the mission done (its room built) closed
		East.EASTWORLDSAVE.m_tutorailStep = "3";
		East.EASTWORLDSAVE.m_roadStatus.AddRange(new[] { "Road1", "Road2" });
		Tap("HudUI/btnBigMap");
		Player.Run(1f);
		// Exactly one mission is expected on the fresh map. Single fails otherwise.
		m_mission = East.EASTWORLDSAVE.m_missionStauts.Single();
		m_mission.m_missionPara = "3";                                          // its draws pinned: it asks for strength, the shortest cure
		// Pinning the draws keeps the tests' rates, rewards and outcomes the same across runs.
		m_mission.m_cureTime = 0;
		TapCity();
	}

	void TapCity() {
		UICamera.Tap(GameObject.Find(Map + East.GetCityById(m_mission.m_cityId).m_IconName));
		Player.Step();
	}

	/// <summary>The mission's time passes (its car left that long ago), with the dice seeded.</summary>
	void TimePasses(int seed) {
		// An hour back is taken as long enough for both the car's trip and the pinned zero cure
		// time.
		m_mission.m_startTime -= 3600;
		Random.InitState(seed);
		// A little over a second of play lets the game notice the mission's time is up before the
		// city is tapped.
		Player.Run(1.1f);
	}

	[Fact]
	public void AMissionTakesTheFittestDoctorAndGivesItsResultAndRewardsOnceWhenDone() {
		OpenMission();
		// The title is read as English text, so the tests expect the English strings loaded.
		Assert.Equal("Mission in Bamboo Town", Text(Ew + "missionMain/Title"));
		Doctor("InitGiftDoctor2").m_strength = 100;                             // the mission (type 1, para 3) asks for strength
		Tap(Ew + "missionMain/btnOk");
		Tap(Ew + "missionChose/doctor1");
		Tap(Ew + "missionDoctor/btnSortR");
		Tap(Ew + "missionDoctor/btnSortR");                                       // sorted by strength: the strongest first
		Assert.Equal("InitGiftDoctor2", Ui(Ew + "missionDoctor/Container/DoctorCardItem0").GetComponent<DoctorCardItem>().m_doctorId);
		Tap(Ew + "missionDoctor/Container/DoctorCardItem0");
		Tap(Ew + "missionDoctor/btnOk3");
		// With strength 100, the doctor the mission asks for gives a 90% chance.
		Assert.Equal("90%", Text(Ew + "missionChose/successNumTxt"));
		double coins = Profile.m_coin;
		// Watching starts only now, so the counts below cover the car, the result and the rewards.
		Watch("33-03", "32-11", "32-23", "07-02");
		Tap(Ew + "missionChose/btnOk2");                                          // the car goes (the cheapest: 50 coins)
		Assert.Single(Seen("33-03"));
		Assert.Equal(coins - 50, Profile.m_coin);
		Assert.Null(Ui("EastWorldMissionUI"));
		// 2 is the mission's status on the road. 1 is the doctor's status while out.
		Assert.Equal((2, 1), (m_mission.m_status, Doctor("InitGiftDoctor2").m_workingStatues));
		Assert.True(East.isOutWorkInEast("InitGiftDoctor2"));                    // out in the East: the dispatch screen refuses him
		TimePasses(5);                                                            // arrived, cured: done, a success
		// 4 is a finished mission waiting for its result to be seen.
		Assert.Equal(4, m_mission.m_status);
		Assert.NotNull(GameObject.Find(Map + "City1/ebind/Gift1"));
		TapCity();
		Assert.Equal("The villagers cheer for your doctors.", Text(St + "missionComplete/lbText"));   // its photo, the first time
		Assert.Equal(Localization.Get("ew_127") + "-Well Done", Text(St + "missionComplete/lbTitle"));
		Tap(St + "missionComplete/btnNext");
		Player.Run(6f);
		Assert.Equal(Localization.Get("ew_127"), Text(St + "missionResult/lbResult"));
		// The coins shown on the result equal the 1:22 reward and the gain asserted after the
		// gift.
		Assert.Equal("+ 22", Text(St + "missionResult/resultBoard/txtCoin"));
		coins = Profile.m_coin;
		Tap(St + "missionResult/btnGift1/Gift1");                                // its gift box
		Tap(St + "missionGift/Gift2/btnBox");
		Player.Run(1f);
		Tap(St + "missionGift/btnOk");
		Player.Run(1f);
		Assert.Equal(new[] { "1:22", "2:2", "7:1", "7:1", "54:0" }, ((RewardVO[])Seen("07-02").Single().Body).Select(r => r.m_rewardType + ":" + r.m_count));
		Assert.Equal(coins + 22, Profile.m_coin);                                // the box held a piece of the first puzzle
		Assert.Null(Ui("EastMissionStateUI"));
		Assert.Equal(0, Doctor("InitGiftDoctor2").m_workingStatues);             // back home
		Assert.False(East.isOutWorkInEast("InitGiftDoctor2"));
		Assert.Empty(East.EASTWORLDSAVE.m_missionStauts);
		TapCity();                                                                // the result was shown once: the city shows its state
		// The second city tap sends neither 32-11 nor 32-23 again: each stays at one.
		Assert.Equal((1, 1), (Seen("32-11").Count, Seen("32-23").Count));
		Assert.NotNull(Ui("EastCityStateUI"));
		Assert.Empty(Errors);
	}

	/// <summary>The player picks that doctor's card in the doctor list for the first seat.</summary>
	void PickDoctor(string id) {
		Tap(Ew + "missionChose/doctor1");
		UICamera.Tap(Ui(Ew + "missionDoctor/Container").GetComponentsInChildren<DoctorCardItem>().Single(c => c.m_doctorId == id).gameObject);
		Tap(Ew + "missionDoctor/btnOk3");
	}

	[Fact]
	public void AFailedMissionShowsItsResultAndGivesTheSmallerRewards() {
		OpenMission();
		Tap(Ew + "missionMain/btnOk");
		PickDoctor("InitGiftDoctor1");                                            // 28%: a weak doctor
		Tap(Ew + "missionChose/btnOk2");
		Watch("32-11", "07-02");
		TimePasses(1);                                                            // a failure
		TapCity();                                                                // no photo for it: the result straight away
		Player.Run(5f);
		Assert.Equal(Localization.Get("ew_128"), Text(St + "missionResult/lbResult"));
		// A failed mission has no gift box; its OK gives the rewards at once.
		Assert.Null(Ui(St + "missionResult/btnGift1"));
		// The coins the screen shows must equal the proxy's own reward count for this mission.
		int coin = East.GetRewardNum(m_mission, RewardType.KULU, false);
		Assert.Equal("+ " + coin, Text(St + "missionResult/resultBoard/txtCoin"));
		double coins = Profile.m_coin;
		Tap(St + "missionResult/btnOk");
		// A failure sends no 32-11.
		Assert.Empty(Seen("32-11"));
		Assert.Equal(new[] { coin, East.GetRewardNum(m_mission, RewardType.BUTTER, false) }, ((RewardVO[])Seen("07-02").Single().Body).Select(r => r.m_count));
		Assert.Equal(coins + coin, Profile.m_coin);
		Assert.Equal(0, Doctor(m_mission.m_doctorInfoStr[0]).m_workingStatues);
		Assert.Empty(East.EASTWORLDSAVE.m_missionStauts);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheCarWaitsForADoctorAndTakesOneFromHisSickroomOnlyWhenThePlayerAgrees() {
		OpenMission();
		DoctorVO doctor = Doctor("InitGiftDoctor1");
		Game.SendNotification("09-05", doctor, "Sickroom1");                     // he works in the first sickroom
		Tap(Ew + "missionMain/btnOk");
		Assert.False(Ui(Ew + "missionChose/btnOk2").GetComponent<UIButton>().isEnabled);   // no doctor yet: the car can't go
		PickDoctor("InitGiftDoctor1");
		Tap(Ew + "missionChose/btnOk2");
		Assert.Equal(Localization.Get("ew_7"), Text("MessageBoxUI/txtInfo"));   // at work: he goes only if the player agrees
		TapBox("btnCancel");
		Player.Step();
		// Cancelling leaves the mission waiting (1) and the doctor still at work in his room (2).
		Assert.Equal((1, 2), (m_mission.m_status, doctor.m_workingStatues));
		Tap(Ew + "missionChose/btnOk2");
		TapBox();
		Player.Step();
		Assert.Equal((2, 1), (m_mission.m_status, doctor.m_workingStatues));
		Assert.Empty(Proxy<SickroomProxy>("proxy_sickroom").GetSickroomStatusById("Sickroom1").m_doctor);
		// Just past the car's time: arrived, but the cure has barely started, so its progress bar
		// is under a tenth.
		m_mission.m_startTime -= m_mission.m_carTime + 1;                        // arrived: the cure goes on
		Random.InitState(1);
		Player.Run(1.1f);
		TapCity();
		Assert.Equal("28%", Text(St + "missionState/RateValue"));
		Assert.True(Ui(St + "missionState/progressWorkTime").GetComponent<UISlider>().value < 0.1f);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ASpecialPatientMetOnAMissionIsCuredByTheRightCureAndGivesAGift() {
		foreach (string room in new[] { "Sickroom2", "Sickroom7" })                // the rooms the cures come from, with 13
			Proxy<SickroomProxy>("proxy_sickroom").ChangeSickroomStatus(room, SickroomStatusVO.UNLOCK);
		OpenMission();
		Tap(Ew + "missionMain/btnOk");
		PickDoctor("InitGiftDoctor1");
		Tap(Ew + "missionChose/btnOk2");
		TimePasses(9);                                                            // a special patient was met there
		Assert.True(m_mission.m_bSpecialPtFound);
		TapCity();
		// The three cures offered must all differ.
		Assert.Equal(3, new[] { 1, 2, 3 }.Select(i => Text(St + "missionPatient/btnCure" + i + "/choise" + i)).Distinct().Count());
		Tap(St + "missionPatient/btnCure1");                                    // the cure that fits (as the dice fell)
		Tap(St + "missionPatient/btnOk");
		Player.Run(6f);
		Assert.Equal("Cured", Text(St + "missionComplete/lbTitle"));
		Watch("07-02");
		Tap(St + "missionComplete/btnNext");
		TakeGift();
		Assert.Single(Seen("07-02"));
		Assert.Empty(Errors);
	}

	/// <summary>A returning player with the East World open enters it from the HUD and reads its first tutorial talk;
	/// Clusu's time comes and she is beaten by taps.</summary>
	void BeatClusu() {
		Proxy<SickroomProxy>("proxy_sickroom").ChangeSickroomStatus("Sickroom13", SickroomStatusVO.UNHARVEST);
		TutorialDone();
		Tap("MissionBoardUI/Panel/btnClose");
		Tap("HudUI/btnBigMap");
		Player.Run(1f);
		Tap("EastTutorialUI/Panel/clk");
		East.EASTWORLDSAVE.m_nextClusuTime = Profile.m_time - 1;                 // her time has come
		Player.Run(1.5f);
		GameObject clusu = GameObject.Find(Map + "ClusuPoint1/Clusu(Clone)");
		// At most 600 taps, so a health bar that never empties ends the loop instead of hanging
		// the test.
		for (int i = 0; i < 600 && clusu.GetComponent<ClusuBlood>().m_slider.value > 0; i++) { UICamera.Tap(clusu); Player.Step(); }
		Player.Run(5f);
	}

	/// <summary>The gift box of the gift screen opened and its gift taken.</summary>
	void TakeGift() {
		Tap(St + "missionGift/Gift2/btnBox");
		Player.Run(1f);
		Tap(St + "missionGift/btnOk");
		Player.Run(1f);
	}

	[Fact]
	public void BeatenClusuShowsHerResultAndLeavesAStatueMaterial() {
		BeatClusu();
		Assert.Equal("Clusu Runs Away", Text(St + "missionComplete/lbTitle"));
		Watch("07-02");
		Tap(St + "missionComplete/btnNext");
		TakeGift();
		// Her reward is two of type 67, and the wood count confirms both pieces landed.
		Assert.Equal(new[] { "67:2" }, ((RewardVO[])Seen("07-02").Single().Body).Select(r => r.m_rewardType + ":" + r.m_count));
		Assert.Equal(2, East.MaterialDropped.m_numMaterialWood);               // two pieces of wood (the other half of her drops: a blueprint piece)
		Assert.Null(Ui("EastMissionStateUI"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ShioTakesTheTurnAfterClusuAndHerGameGivesHerPrize() {
		BeatClusu();
		Tap(St + "missionComplete/btnNext");
		TakeGift();
		Tap("GiftMessageBoxUI/btnOk");
		Tap("MissionBoardUI/Panel/btnClose");                                   // the done mission that the box's close showed
		East.EASTWORLDSAVE.m_nextClusuTime = Profile.m_time - 1;                 // the next special event's time has come
		Player.Run(1.5f);
		UICamera.Tap(GameObject.Find(Map + "ShioPoint1/Shio(Clone)"));
		Player.Step();
		ClimbShio();                                                            // her climb to the top, then her prize
		Assert.Null(Ui("ShioUI"));
		Watch("07-02");
		TakeGift();
		Assert.Contains(((RewardVO[])Seen("07-02").Single().Body).Single().m_rewardType,                 // a book (202506)
			new[] { RewardType.POPULAR_SCROLL_SMALL, RewardType.INTELLEGENT_SCROLL_SMALL, RewardType.STRENGTH_SCROLL_SMALL });
		// After Clusu and then Shio, the counter is expected to stand at 2.
		Assert.Equal(2, East.KilledClusu);
		Assert.Empty(Errors);
	}
}
