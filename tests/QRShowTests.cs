/*
 * Drives the QR show screen end to end. One test shows a doctor's QR, copies the pixels of the
 * shown texture and feeds them to a second device's scan. Another saves a story node's QR as a
 * photo through the share bar. A third sets yesterday's doctor work, restarts the game and reads
 * the ranked stars on the bulletin board. Each test works by taps and notifications as a player
 * would, and ends by checking that no errors were logged.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The QR show screen (11-40) with the avatar and story-node QRs its senders make, and today's star (11-76) that the
/// bulletin board on the map opens.
/// </summary>
public class QRShowTests : GameTest
{
	/// <summary>
	/// Looked up on each access rather than cached, so it follows whichever game is running when it
	/// is read.
	/// </summary>
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	DoctorProxy Doctors { get { return Proxy<DoctorProxy>("proxy_doctor"); } }

	/// <summary>The game stops and starts again on the same data folder (a returning player).</summary>
	void Restart() {
		// The order is quit, then destroy, then start, so the new game reads what the old one left
		// in the same data folder.
		Quit();
		Game.DestroyGame();
		Start();
	}

	[Fact]
	public void TheAvatarQRShownIsScannedFromItsPixelsOnAFriendsDeviceAndItsDoctorArrives() {
		TutorialDone();
		Game.SendNotification("09-12", null, "Boss");           // the boss room's "create my doctor"
		// Read before the QR is made, because the friend's doctor on the other device is matched
		// by this device ID.
		string device = Profile.m_deviceID;
		Game.SendNotification("18-03", DateTime.Now);            // the boss room's QR (GenAvatarQRCmd)
		Player.Step();
		Assert.Equal("Boss", Text("QRShow/Panel/doctorUI/txtName"));
		Assert.Null(Ui("QRShow/Panel/storyUI"));
		// The pixels are copied out before switching devices, so the scan below is fed exactly
		// what this screen drew.
		Color32[] qr = ((Texture2D)Ui("QRShow/Panel/QRCode").GetComponent<UITexture>().mainTexture).GetPixels32();

		StartOtherDevice(returningPlayer: true);
		Proxy<ProfileProxy>("proxy_profile").AddGem(60);        // room for a friend's doctor: a slot bought
		Game.SendNotification("09-07");
		TapBox();
		// ShowPicture takes the copied 256 by 256 pixels, which are what the scan below has to
		// decode.
		ShowPicture(qr, 256, 256);
		// The timeline is unlocked so that its menu button and its scan button are there to tap.
		Proxy<TimelineProxy>("proxy_timeline").UnlockTimeline();
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnTimeline");
		Tap("TimelineUI/Panel/btnScanQR");
		Player.Step();
		// Waits for the scan screen to close, sleeping 20 ms and running half a second per round.
		// It stops after at most 500 rounds, about 10 s of wall time, so a failed decode cannot
		// hang the test.
		for (int i = 0; i < 500 && Ui("QRScan/Panel") != null; i++) { System.Threading.Thread.Sleep(20); Player.Run(0.5f); }
		// Gives the scanned doctor time to arrive after the scan screen has gone.
		Player.Run(2f);
		// Single also proves that the QR brought exactly one doctor from that device.
		DoctorVO friend = Doctors.DOCTOR_LIST.Single(d => d.m_device == device);
		Assert.Equal("Boss", friend.m_lastName);
		Assert.Equal((int)DoctorVO.COMEFROM.FRIEND, friend.m_comeFrom);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheShownQRIsSavedAsAPhotoThenTheStoryNodeComesBack() {
		TutorialDone();
		Watch("11-41");
		// The story node is unlocked directly, so that the first node of TimelineItem0 exists to
		// be tapped.
		Proxy<TimelineProxy>("proxy_timeline").UnlockStoryNode("StoryItem1");
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnTimeline");
		Tap("TimelineUI/Panel/Container/TimelineItem0/nodeStory0");
		Tap("StoryNodeDetailUI/Panel/btnShowQR");
		Player.Step();
		Assert.Null(Ui("StoryNodeDetailUI/Panel/btnShowQR"));    // hidden behind the QR
		Tap("QRShow/Panel/btnOk");                               // share: a shot of the screen
		Player.Run(1f);
		// The share button's screenshot is written under this name in the temporary cache folder.
		Assert.True(File.Exists(Application.temporaryCachePath + "/QRshot.jpg"));
		Assert.Equal(new[] { "fb", "tw", "al" }, Ui("ShareBarUI/Panel/Container").GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
		Tap("QRShow/Panel/background");                          // no closing while shared
		Assert.NotNull(Ui("QRShow/Panel"));
		// Index 2 is the third icon in the sprite list checked above. Choosing it ends the share,
		// and the QR screen then closes.
		UICamera.Tap(Ui("ShareBarUI/Panel/Container/ShareIcon2")); // the photo album (18-13)
		Player.Run(1f);
		Assert.Null(Ui("QRShow/Panel"));
		Assert.Single(Seen("11-41"));
		Assert.Equal("A Letter Home", Text("StoryNodeDetailUI/Panel/txtNodeName"));
		Assert.NotNull(Ui("StoryNodeDetailUI/Panel/btnShowQR"));
		Assert.Empty(Errors);
	}

	/// <summary>
	/// Root of each ranked row; the row index is appended, then the path of the child.
	/// </summary>
	const string STAR = "TodayStarUI/Bg/Container/TodayStarItem";

	[Fact]
	public void TheBulletinBoardShowsYesterdaysDoctorsOfTheDay() {
		TutorialDone();
		Watch("11-77");
		// Two hired doctors get different numbers, so that each wins a different prize.
		DoctorVO curer = Doctors.GetDoctorById(Doctors.HIRED_DOCTORS[0]), worker = Doctors.GetDoctorById(Doctors.HIRED_DOCTORS[1]);
		curer.m_accuFinishPatient = 7;                           // yesterday's work
		worker.m_accuFinishPatient = 3;
		worker.m_accuWorkingTime = 5400;
		// This is the number of seconds from GameDefines.STANDARD_TIME to this time yesterday.
		// Setting every doctor's update time and the last login to it makes the restart count as a
		// new day.
		double yesterday = DateTime.Now.AddDays(-1).Subtract(GameDefines.STANDARD_TIME).TotalSeconds;
		foreach (DoctorVO d in Doctors.DOCTOR_LIST) d.m_updateWorkingInfoTime = yesterday;
		Profile.m_lastLoginTime = yesterday;
		Restart();                                               // the next day
		GameObject board = Proxy<HospitalProxy>("proxy_hospital").GetStaticItem(22);
		// The star flag is on before the board is first tapped and off after.
		Assert.True(board.GetComponent<BulletinBoard>().m_doctorStarFlag.activeSelf);

		UICamera.Tap(board);
		Player.Step();
		Assert.False(board.GetComponent<BulletinBoard>().m_doctorStarFlag.activeSelf);
		// The worker holds row 0 and has 5400 s of working time. The curer, with 7 patients cured
		// to the worker's 3, takes the Most patients cured prize in row 1.
		Assert.Equal(worker.GetDisplayName(), Text(STAR + "0/nameObj/doctorName"));
		Assert.Equal("Most patients cured", Text(STAR + "1/prizeName"));
		Assert.Equal(curer.GetDisplayName(), Text(STAR + "1/nameObj/doctorName"));
		Assert.Equal("Patients cured: 7 patients", Text(STAR + "1/detailObj/prizeDetail"));

		// Row 1's detail button opens the second panel, Bg2, which ranks that prize: the curer is
		// first and the next row reads 2.
		Tap(STAR + "1/detailObj/detailBtn");                     // the ranking of that prize
		Assert.Equal("Most patients cured", Text("TodayStarUI/Bg2/prizenamebar"));
		Assert.Equal(curer.GetDisplayName(), Text("TodayStarUI/Bg2/Container2/TodayStarItem0/nameObj2/doctorName2"));
		Assert.Equal("2", Text("TodayStarUI/Bg2/Container2/TodayStarItem1/doctorIndex"));
		Tap("TodayStarUI/Bg2/btnReturn");
		Assert.Null(Ui("TodayStarUI/Bg2"));
		// Escape closes the remaining star panel as a back key would.
		Input.PressKey(KeyCode.Escape);
		Player.Step();
		Assert.Null(Ui("TodayStarUI/Bg"));
		Assert.Single(Seen("11-77"));
		Assert.Empty(Errors);
	}
}
