/*
 * Exercises the doctor screens by tapping through them from a working Sickroom1, then reads back
 * the room's status, the doctor's record and the profile after each step. OpenRoom prepares every
 * test except the handbook one. It finishes the tutorial, makes the room working, can send the
 * first hired doctor there through 09-05, and taps the room's center map item to open its action
 * bar. The properties look up the proxies on each read, so they show state after each tap.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The doctor screens: dispatch from a sickroom's action bar, the doctor's detail with training, cooldown skip and
/// fire, and the handbook from the game menu; tapped as a player taps them.
/// </summary>
public class DoctorScreenTests : GameTest
{
	const string ROOM = "Sickroom1";

	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	DoctorProxy Doctors { get { return Proxy<DoctorProxy>("proxy_doctor"); } }
	/// <summary>
	/// m_doctor holds the id of the doctor in the room and is an empty string when there is none.
	/// </summary>
	SickroomStatusVO Room { get { return Proxy<SickroomProxy>("proxy_sickroom").GetSickroomStatusById(ROOM); } }

	static bool Shown(string path) { GameObject go = Ui(path); return go != null && go.activeInHierarchy; }

	/// <summary>A returning player with a working Sickroom1 (and a doctor in it); its action bar open.</summary>
	DoctorVO OpenRoom(bool withDoctor) {
		TutorialDone();
		Proxy<SickroomProxy>("proxy_sickroom").ChangeSickroomStatus(ROOM, SickroomStatusVO.WORKING);
		// The first hired doctor is returned whether or not it was sent to the room.
		DoctorVO doctor = Doctors.GetDoctorById(Doctors.HIRED_DOCTORS[0]);
		if (withDoctor) Game.SendNotification("09-05", doctor, ROOM);
		// The room is opened through the first map item whose name starts with SickroomCenter;
		// First throws if there is none.
		UICamera.Tap(Object.FindObjectsOfType<StaticMapItem>().First(s => s.name.StartsWith("SickroomCenter")).gameObject);
		Player.Run(0.3f);
		return doctor;
	}

	[Fact]
	public void ADoctorIsDispatchedToTheRoomAndCalledBack() {
		OpenRoom(false);
		Tap("OperateSickroomUI/Panel/btnDispatchDoctor");
		Assert.True(Shown("DispatchDoctorUI/Panel"));
		Tap("DispatchDoctorUI/Panel/Container/Item0");
		Tap("DispatchDoctorUI/Panel/Container/Item0");                          // a second tap on the chosen card: his detail
		Assert.True(Shown("DoctorDetailUI"));
		Tap("DoctorDetailUI/Panel/btnReturn");
		// Card Item0 is this doctor, so selecting it must put this id in the room.
		string id = Doctors.HIRED_DOCTORS[0];
		Tap("DispatchDoctorUI/Panel/btnSelect");
		Assert.Equal(id, Room.m_doctor);
		// A dispatched doctor is in Office; once called back he is Idle again.
		Assert.Equal(DoctorStates.Office, Doctors.GetDoctorById(id).m_workingStatues);
		Assert.False(Shown("DispatchDoctorUI"));
		Tap("OperateSickroomUI/Panel/btnDispatchDoctor");                     // a room with a doctor opens his detail
		Tap("DoctorDetailUI/Panel/btnReturn");                                  // which leads on to the dispatch
		Tap("DispatchDoctorUI/Panel/btnUnselect");
		Assert.Equal(string.Empty, Room.m_doctor);
		Assert.Equal(DoctorStates.Idle, Doctors.GetDoctorById(id).m_workingStatues);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheDetailTrainsTheDoctorThroughTheTrainingScreen() {
		DoctorVO doctor = OpenRoom(true);
		Tap("OperateSickroomUI/Panel/btnDispatchDoctor");
		Assert.Equal(doctor.GetDisplayName(), Text("DoctorDetailUI/Panel/txtName"));
		Tap("DoctorDetailUI/Panel/btnTraining");
		Assert.False(Shown("DoctorDetailUI"));
		// The first training of the list is card Item0.
		TrainingVO training = Doctors.TRAINING_LIST[0];
		Assert.Equal(training.m_displayName, Text("TrainingUI/TabChooseTraining/Container/Item0/txtName"));
		double coins = Profile.m_coin;
		int popular = doctor.m_popular;
		Tap("TrainingUI/TabChooseTraining/Container/Item0");
		// Choosing the training takes its coins, stamps the current time and adds POPULARITY_INC
		// at once, before its animation plays.
		Assert.Equal(coins - training.m_costCoin, Profile.m_coin);
		Assert.Equal(Profile.m_time, doctor.m_lastTrainingTime);
		Assert.Equal(popular + Proxy<BridgeProxy>("proxy_bridge").POPULARITY_INC, doctor.m_popular);
		Assert.True(Shown("TrainingUI/TabTraining"));
		Player.Run(2.1f);                                                       // the progress bar fills
		Assert.True(Shown("TrainingUI/TabTrainingResult"));
		Player.Run(5f);                                                         // the results are shown one by one
		Tap("TrainingUI/TabTrainingResult/btnConfirm");
		Assert.False(Shown("TrainingUI"));
		Assert.True(Shown("DoctorDetailUI/Panel/btnInRest"));                   // he rests now
		Assert.False(Shown("DoctorDetailUI/Panel/btnTraining"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ALockedTrainingIsNotChosenAndAGemTrainingAsksFirst() {
		DoctorVO doctor = OpenRoom(true);
		Tap("OperateSickroomUI/Panel/btnDispatchDoctor");
		Tap("DoctorDetailUI/Panel/btnTraining");
		Assert.True(Shown("TrainingUI/TabChooseTraining/Container/Item2/markLocked"));    // Training3 (2 gems) is locked
		Tap("TrainingUI/TabChooseTraining/Container/Item2");
		Player.Step();
		// A locked training shows no message box and starts nothing.
		Assert.False(Shown("MessageBoxUI/btnOK"));
		Tap("TrainingUI/TabChooseTraining/btnCancel");
		// Unlocked through the proxy, then the detail's training button reopens the list.
		Doctors.UnlockTraining("Training3");
		Tap("DoctorDetailUI/Panel/btnTraining");
		Tap("TrainingUI/TabChooseTraining/Container/Item2");
		Player.Step();
		// A gem training asks first, naming the price of 2 gems.
		Assert.Equal(string.Format(Localization.Get("leo_263"), new Price(2, Price.PriceType.GEM)), Text("MessageBoxUI/txtInfo"));
		TapBox("btnCancel");
		// After Cancel the doctor was never trained: m_lastTrainingTime stays 0.
		Assert.Equal(0, doctor.m_lastTrainingTime);
		Assert.True(Shown("TrainingUI/TabChooseTraining"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheDetailSkipsTheTrainingCooldownForGems() {
		DoctorVO doctor = OpenRoom(true);
		doctor.m_lastTrainingTime = Profile.m_time;                             // trained just now
		Proxy<ProfileProxy>("proxy_profile").AddGem(100);
		float gems = Profile.m_gem;
		// The expected price is GetTimeCost of the cooldown left, read before any tap.
		int price = Proxy<ProfileProxy>("proxy_profile").GetTimeCost(Doctors.GetRestTrainingCooldownTime(doctor.m_id));
		Tap("OperateSickroomUI/Panel/btnDispatchDoctor");
		Tap("DoctorDetailUI/Panel/btnInRest");
		TapBox();
		Player.Step();
		Assert.Equal(gems - price, Profile.m_gem);
		// Once paid, the cooldown is zero or less and the training button replaces the rest one.
		Assert.True(Doctors.GetRestTrainingCooldownTime(doctor.m_id) <= 0);
		Assert.True(Shown("DoctorDetailUI/Panel/btnTraining"));
		Assert.False(Shown("DoctorDetailUI/Panel/btnInRest"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheDetailFiresTheDoctorAfterTheConfirm() {
		DoctorVO doctor = OpenRoom(true);
		Tap("OperateSickroomUI/Panel/btnDispatchDoctor");
		Tap("DoctorDetailUI/Panel/btnFire");
		// Firing asks first with text_215.
		Assert.Equal(Localization.Get("text_215"), Text("MessageBoxUI/txtInfo"));
		TapBox();
		// Firing removes him from the hired list and empties the room.
		Assert.DoesNotContain(doctor.m_id, Doctors.HIRED_DOCTORS);
		Assert.Equal(string.Empty, Room.m_doctor);
		Assert.False(Shown("DoctorDetailUI"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ALockedDoctorIsNotFiredNorIsOneKeptOnCancel() {
		DoctorVO doctor = OpenRoom(true);
		Tap("OperateSickroomUI/Panel/btnDispatchDoctor");
		Tap("DoctorDetailUI/Panel/lockDoctor");
		// The lock toggle sets m_isLock at once.
		Assert.True(doctor.m_isLock);
		Tap("DoctorDetailUI/Panel/btnFire");
		// A locked doctor gets leo_357 instead of the fire confirm, and the detail stays open.
		Assert.Equal(Localization.Get("leo_357"), Text("MessageBoxUI/txtInfo"));
		TapBox();
		Assert.True(Shown("DoctorDetailUI"));
		Tap("DoctorDetailUI/Panel/unlockDoctor");
		Tap("DoctorDetailUI/Panel/btnFire");
		// Cancel on the confirm keeps the unlocked doctor hired and the detail open.
		TapBox("btnCancel");
		Player.Step();
		Assert.Contains(doctor.m_id, Doctors.HIRED_DOCTORS);
		Assert.True(Shown("DoctorDetailUI"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheHandbookShowsAMetDoctorsDetailAndHidesTheOthers() {
		TutorialDone();
		DoctorVO met = Doctors.ALL_HIRED_UNHIRED_PURPLE_DOCTORS[0], other = Doctors.ALL_HIRED_UNHIRED_PURPLE_DOCTORS[1];
		// Only met is added to HANDBOOK_DOCTORS, by m_uniqueID; other stays unmet.
		Doctors.HANDBOOK_DOCTORS.Add(met.m_uniqueID);                          // met earlier
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnDoctorHandbook");
		Assert.Equal(met.GetDisplayName(), Text("DoctorHandbookUI/Panel/Container/Item0/uiname"));
		// An unmet doctor's card shows "? ? ?" instead of a name.
		Assert.Equal("? ? ?", Text("DoctorHandbookUI/Panel/Container/Item1/uiname"));
		Tap("DoctorHandbookUI/Panel/Container/Item1");
		// Tapping an unmet card opens no detail.
		Assert.False(Shown("DoctorHandbookDetailUI/Panel"));
		Tap("DoctorHandbookUI/Panel/Container/Item0");
		Assert.False(Shown("DoctorHandbookUI"));
		Assert.Equal(met.GetDisplayName(), Text("DoctorHandbookDetailUI/Panel/txtName"));
		Tap("DoctorHandbookDetailUI/Panel/btnReturn");
		Player.Step();
		Assert.False(Shown("DoctorHandbookDetailUI/Panel"));
		Assert.True(Shown("DoctorHandbookUI"));
		Input.PressKey(KeyCode.Escape);                                         // the back key closes it
		Player.Run(0.1f);
		Assert.False(Shown("DoctorHandbookUI"));
		Assert.True(Shown("GameMenu"));
		Assert.Empty(Errors);
	}
}
