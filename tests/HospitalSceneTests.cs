using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The hospital scene: the map built from Map/HospitalMap, its clock, patients, drops, visitors, taps and gestures, and
/// the HUD, as the started game runs them.
/// </summary>
public class HospitalSceneTests : GameTest
{
	/// <summary>
	/// Each getter looks its proxy up again, so after a reload it reaches the new game's proxy
	/// rather than a kept reference.
	/// </summary>
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	HospitalProxy Hospital { get { return Proxy<HospitalProxy>("proxy_hospital"); } }
	SickroomProxy Sickrooms { get { return Proxy<SickroomProxy>("proxy_sickroom"); } }

	/// <summary>The active map object of that name (a clone's name ends in "(Clone)").</summary>
	static GameObject OnMap(string name) {
		// Matches the bare name or the instantiated "(Clone)" name, so placed and spawned items
		// are both found; FindObjectsOfType returns only active objects, so a hidden item reads as
		// null.
		return Object.FindObjectsOfType<StaticMapItem>().Select(s => s.gameObject).FirstOrDefault(g => g.name == name || g.name == name + "(Clone)");
	}

	/// <summary>Sickroom1 working, with the first hired doctor dispatched to it (as the dispatch screen sends it).</summary>
	void WorkingRoom() {
		Sickrooms.ChangeSickroomStatus("Sickroom1", SickroomStatusVO.WORKING);
		DoctorProxy doctors = Proxy<DoctorProxy>("proxy_doctor");
		// Needs at least one hired doctor; with none, the index throws.
		Game.SendNotification("09-05", doctors.GetDoctorById(doctors.HIRED_DOCTORS[0]), "Sickroom1");
	}

	[Fact]
	public void TheHospitalIsBuiltFromItsMapThenTheClockBuildAndTheTutorialFollow() {
		Quit();
		Game.DestroyGame();
		// Quit and destroy come first so the folder is deleted with no game running; Start then
		// finds no saved data and runs as a first launch.
		Directory.Delete(m_dataPath, true);     // a fresh device, watched from its start
		// "22-07" is watched but left out of the expected list below, so it must not be sent on a
		// fresh device.
		Watch("01-03", "04-01", "13-01", "22-07", "09-26");
		Start();

		// Assert.Equal on a sequence checks order too, so the tutorial notification must come
		// before "09-26".
		Assert.Equal(new[] { "01-03", "04-01", "13-01", "09-26" }, m_seen.Select(n => n.Name));     // the tutorial before missions
		TileMap map = Hospital.TILE_MAP;
		Assert.Single(map.m_mapRegions);                                        // region 0 is open, regions 1 and 2 wait
		foreach (string room in new[] { "Sickroom1", "Sickroom2", "Sickroom7", "Sickroom13" })
			Assert.True(Game.HasMediator("mediator_sickroom_" + room));
		var center = Game.RetrieveMediator("mediator_sickroom_Sickroom1") as SickroomMediator;
		Assert.Equal((3, 3), (center.SICKROOM_CENTER_X, center.SICKROOM_CENTER_Y));
		Assert.True(Game.HasMediator("mediator_reception"));
		List<IStaticMapItem> items = map.m_mapRegions[0].m_staticItems;
		// Exactly two type-2 items in region 0 carry a Door component; a type-2 item without one
		// is not counted.
		Assert.Equal(2, items.Count(i => i.STATIC_ITEM_VO.m_type == 2 && i.GO.GetComponent<Door>() != null));
		foreach (int type in new[] { 7, 10, 15, 17, 18, 20, 21, 22, 25, 26 })   // scanner, job fair, ... build uncle
			Assert.NotNull(Hospital.GetStaticItem(type));
		Assert.NotNull(OnMap("Gate1"));                                         // the decoration's gate replaced the placeholder
		Assert.Null(OnMap("DoorTitle"));
		Assert.True(Proxy<BridgeProxy>("proxy_bridge").HOSPITAL_CREATE_DONE);
		Assert.Empty(Errors);
	}

	[Fact]
	public void EachSecondTicksPatientsComeThroughTheReceptionAreTreatedAndIncomeWaits() {
		Watch("01-05", "03-01", "05-01", "03-02");
		WorkingRoom();
		Player.Run(3f);
		// A per-second tick over 3 s of frames gives 3 ticks, or 2 when the run ends just before
		// the third.
		Assert.InRange(Seen("01-05").Count, 2, 3);
		Assert.NotEmpty(Seen("03-01"));                                         // the room asks the reception for patients
		// Assert.All passes on an empty list; the NotEmpty check above shows the room did ask.
		Assert.All(Seen("05-01"), n => Assert.Equal(("Hospital", "Sickroom1"), (n.Body as string, n.Type)));
		Assert.NotEmpty(Hospital.TILE_MAP.m_moveableItems.OfType<Patient>());

		// Moving the saved time back by three maximum therapy times makes the next tick see that
		// much elapsed time, so patients finish without running the player that long.
		Profile.m_time -= Sickrooms.GetPerPatientMaxTherapyTime("Sickroom1") * 3;    // the device slept a while
		Player.Run(1f);

		Assert.NotEmpty(Seen("03-02"));                                         // treated patients leave
		Assert.True(Sickrooms.GetSickroomStatusById("Sickroom1").m_unharvestCoin > 0);
		Assert.Empty(Errors);
	}

	[Fact]
	public void DropsAreCollectedAndAPendingGameEventOpensItsDialog() {
		Watch("12-02", "11-13", "11-17");
		double coins = Profile.m_coin;
		float butter = Profile.m_researchPoint;

		Game.SendNotification("06-10", new DropInfo(50f, 5f, 4, 8));
		// Single throws unless the drop spawned exactly one coin item.
		DropItem coin = Object.FindObjectsOfType<DropItem>().Single(d => d.m_type == 0);
		UICamera.Tap(coin.gameObject);
		// The coin drop pays its first value, 50, exactly and at once on the tap.
		Assert.Equal(coins + 50, Profile.m_coin);
		Assert.Single(Seen("12-02"));                                           // the coins fly to the HUD
		Player.Run(6f);                                                         // the butter is picked up by itself
		// The butter pays the drop's second value, 5, with no tap, once the 6 s have run.
		Assert.Equal(butter + 5, Profile.m_researchPoint);
		Assert.Empty(Object.FindObjectsOfType<DropItem>());

		Proxy<EventProxy>("proxy_event").TriggerEvent(1, "2");                  // region 2 opened: Event2 is due
		Assert.Single(Seen("11-13"));
		Assert.Equal("The Hill District welcomes your hospital!", (Seen("11-17").Single().Body as MsgBoxInfo).m_info);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TapsReachTheSickroomAndPatientsAndGesturesMoveTheCameraWithinItsBounds() {
		TutorialDone();
		Watch("02-01", "05-02");
		WorkingRoom();
		Player.Run(1f);
		UICamera.Tap(OnMap("SickroomCenter"));
		Assert.Equal(("harvest", "Sickroom1"), (Seen("02-01").Single().Body as string, Seen("02-01").Single().Type));
		Patient patient = Object.FindObjectsOfType<Patient>().First();
		UICamera.Tap(patient.gameObject);
		Assert.Equal("Sickroom1", Seen("05-02").Single().Type);
		Player.Run(1.5f);                                                       // the camera is done moving
		Tap("MissionBarUI/Panel/btnClose");                                     // the mission guidance bar closed

		GestureMgr gestures = GestureMgr.Instance;
		Camera camera = Hospital.MAP_CAMERA;
		Vector3 before = camera.transform.localPosition;
		Host.Program.Do("drag 10 0");
		// Precision 3 compares to three decimals; the pan is twice the drag and opposite in sign.
		Assert.Equal(before.x - 20f, camera.transform.localPosition.x, 3);      // a drag of 10 at scale 1 pans 20
		for (int i = 0; i < 100; i++) Host.Program.Do("drag -40 0");           // a long swipe to the left
		Vector3 edge = camera.transform.localPosition;
		// After 100 drags of -40 the camera has stopped short of the region's top vertex, not
		// passed it.
		Assert.True(edge.x > Hospital.TILE_MAP.m_mapRegions[0].m_topVertex.x);
		Host.Program.Do("drag -40 0");
		// Precision 1 lets one more drag move the clamped camera by less than 0.05.
		Assert.Equal(edge.x, camera.transform.localPosition.x, 1);              // held at the map's right corner

		Host.Program.Do("pinch -300");                                          // fingers closing: zoom out by 1
		// A pinch of -300 adds 1 to the size: from 1 to 2.
		Assert.Equal(2f, camera.orthographicSize, 3);
		Host.Program.Do("pinch -30000");
		HospitalScene scene = Game.m_hospitalScene.GetComponent<HospitalScene>();
		// A pinch of -30000 would add 100; the size is clamped at m_maxScale.
		Assert.Equal(scene.m_maxScale, camera.orthographicSize, 3);
		gestures.m_tapReco.Recognize(new TapGesture());                         // a double tap zooms back in
		Player.Run(0.5f);
		// The double tap lands on 1.2 unless m_minScale is larger; the 0.5 s run lets the zoom
		// finish.
		Assert.Equal(System.Math.Max(1.2f, scene.m_minScale), camera.orthographicSize, 3);
		Assert.Empty(Errors);
	}

	[Fact]
	public void VisitorsComeOnTheirTimersAndATapRunsTheirCommand() {
		Watch("14-03", "11-84", "18-14", "11-38", "06-26");
		// Appear times set to now make both visitors due at the next 10-second check.
		Profile.m_dogAppearTime = Profile.m_beggarAppearTime = Profile.m_time;
		Profile.m_beggarDealAvailable = Profile.m_spyDogAvailable = true;
		Proxy<DealProxy>("proxy_deal").StartNewDeal(true);                     // his deals, as the reward that brings him starts them
		Profile.m_troubleDisAppearTime = Profile.m_time;                        // a medical trouble is brewing
		Player.Run(10f);                                                        // visitors are looked for every 10 s

		TapBox();                                                               // the trouble's warning read
		UICamera.Tap(OnMap("DogSpy"));
		Assert.Single(Seen("14-03"));                                           // CatchSpyDogCmd
		UICamera.Tap(OnMap("Beggar"));
		Assert.Single(Seen("11-38"));                                           // his deal
		Player.Step();
		// The deal screen covers the map, so the taps after it would reach the screen instead.
		Tap("BeggarDealUI/Panel/btnCancel");                                    // its screen covers the map: closed first
		UICamera.Tap(OnMap("MedicalTrouble"));
		Assert.Single(Seen("06-26"));                                           // a blow
		UICamera.Tap(OnMap("NewYearMonkeyKing"));
		Player.Run(2f);
		Assert.Single(Seen("11-84"));                                           // the Monkey King's game, played out
		// Two downward swipes on the peach, each given 2.5 s to play out.
		for (int cut = 0; cut < 2; cut++) {
			Host.Program.Do("swipe down UI Root/Camera/CutPeachUI/Panel/peach_notCut");
			Player.Run(2.5f);
		}
		Player.Run(1f);
		Tap("GiftMessageBoxUI/btnOk");                                          // its red packet
		// A tapped visitor whose command has run is gone from the map.
		Assert.Null(OnMap("DogSpy"));
		Assert.Null(OnMap("NewYearMonkeyKing"));

		ServeRemoteConfig("m_remoteSwitcher:{\"MidAutumnFestival\":true,\"ChristmasStocking\":true}");     // the festivals are on
		// Zeroed appear times make both festival visitors due at once.
		Profile.m_changeAppeaTime = Profile.m_christmasSockAppearTime = 0;
		Player.Run(10f);
		UICamera.Tap(OnMap("MidAutumnBitch"));
		UICamera.Tap(OnMap("ChristmasSock"));
		Assert.Single(Seen("18-14"));                                           // GetChristmasSockCmd
		Player.Run(2f);
		// Two counts: the Monkey King's game and Chang'e's.
		Assert.Equal(2, Seen("11-84").Count);                                   // Chang'e's game
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheFourBenchVisitorsEachFindASpotOfTheirOwn() {
		Profile.m_dogAppearTime = Profile.m_time;
		Profile.m_spyDogAvailable = true;
		ServeRemoteConfig("m_remoteSwitcher:{\"MidAutumnFestival\":true,\"ChristmasStocking\":true}");
		Profile.m_changeAppeaTime = Profile.m_christmasSockAppearTime = 0;
		Player.Run(10f);
		foreach (string visitor in new[] { "DogSpy", "NewYearMonkeyKing", "MidAutumnBitch", "ChristmasSock" })
			Assert.NotNull(OnMap(visitor));
		// All four visitors were placed with no error logged.
		Assert.Empty(Errors);                                                   // the map holds a spot for each
	}

	[Fact]
	public void TheHudShowsCoinsGemsAndButterAndItsButtonsSendTheirNotifications() {
		Watch("11-28", "11-34", "11-01");
		UILabel txtCoin = GameObject.Find("UI Root/Camera/HudUI/txtCoin").GetComponent<UILabel>();
		// The int cast drops the fraction and N0 groups thousands by the current culture, e.g.
		// 12345 as "12,345" in English.
		Assert.Equal(((int)Profile.m_coin).ToString("N0"), txtCoin.text);
		Assert.Equal(Mathf.FloorToInt(Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.getGemNum(true)).ToString("N0"), GameObject.Find("UI Root/Camera/HudUI/txtGem").GetComponent<UILabel>().text);

		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(1234);                 // sends 10-01
		Proxy<ProfileProxy>("proxy_profile").UpdateButter(10);                 // sends 10-02
		// 0.6 s lets the HUD take up the change before it is read.
		Player.Run(0.6f);
		Assert.Equal(((int)Profile.m_coin).ToString("N0"), txtCoin.text);
		Assert.Equal(Proxy<MapRegionProxy>("proxy_map_region").RESEARCH_PROGRESS, GameObject.Find("UI Root/Camera/HudUI/HospitalHudUI/btnLifeTree/progressRP").GetComponent<UIProgressBar>().value, 3);

		UICamera.Tap(GameObject.Find("UI Root/Camera/HudUI/btnMenu"));
		UICamera.Tap(GameObject.Find("UI Root/Camera/HudUI/btnShop"));
		UICamera.Tap(GameObject.Find("UI Root/Camera/HudUI/HospitalHudUI/btnLifeTree"));
		Assert.Single(Seen("11-28"));                                           // the game menu
		Assert.Equal("TabShop", Seen("11-34").Single().Type);
		Assert.Single(Seen("11-01"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheHostsScreenShowsTheHud() {
		string screen = Host.Screenshot.Text();
		Assert.Contains("label  UI Root/Camera/HudUI/txtCoin: " + ((int)Profile.m_coin).ToString("N0"), screen);
		Assert.Contains("button UI Root/Camera/HudUI/btnMenu", screen);
		// A map item such as the Scanner is listed as a tappable button by its scene path.
		Assert.Contains("button HospitalScene/Map/MapRegion-0/_items/Scanner", screen);
	}
}
