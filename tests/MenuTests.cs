/*
 * Each test drives the running game through its UI the way a player does, with taps, waits and key
 * presses, and then checks the results. Checks are made on the objects that are shown, on the
 * notifications recorded by Watch and read back with Seen, on the profile's coins, and on
 * BridgeProxy's tutorial flag. The tests cover the HUD menu, which hands the screen over to each
 * screen it opens and takes it back after, and the gift box, which queues rewards. They also cover
 * the tutorial: a new game runs it, its steps follow the game's own notifications, and it does not
 * start again after a restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game menu, the tutorial, the gift message box and the map place-holder, as the started game runs them.
/// </summary>
public class MenuTests : GameTest
{
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	BridgeProxy Bridge { get { return Proxy<BridgeProxy>("proxy_bridge"); } }

	/// <summary>
	/// A missing object and an inactive one both count as not shown, so Assert.False(Shown(...))
	/// passes whether a screen was destroyed or only hidden.
	/// </summary>
	static bool Shown(string path) { GameObject go = Ui(path); return go != null && go.activeInHierarchy; }

	/// <summary>A tap on the tutorial's talk bubble.</summary>
	static void Talk(int n) { Tap("TutorialUI/clk_talk_" + n); }

	[Fact]
	public void TheHudsMenuButtonOpensTheMenuWhoseButtonsOpenTheirScreensAndComeBack() {
		// TutorialDone comes first because a new game opens in the tutorial, as the third test
		// shows, and the tutorial would cover the HUD.
		TutorialDone();
		Watch("11-19", "11-30", "11-23", "11-46", "11-62", "11-72", "11-110", "11-29", "02-07", "02-09");
		Tap("HudUI/btnMenu");
		Assert.True(Shown("GameMenu"));
		Assert.False(Shown("GameMenu/menuGrid/btnPuzzle"));                     // no puzzle piece collected yet
		Assert.False(Shown("GameMenu/menuGrid/btnBBS"));                        // this channel has no community
		// Each tuple gives the button, the notification its tap sends, and the notification that
		// closes the screen it opened and brings the menu back.
		foreach (var (button, open, close) in new[] { ("btnSettings", "11-19", "11-20"), ("btnSickHistory", "11-30", "11-31"),
			("btnTimeline", "11-23", "11-24"), ("btnSickroom", "11-46", "11-47"), ("btnDoctorHandbook", "11-62", "11-63"),
			("btnAchievement", "11-72", "11-73"), ("btnGiftBox", "11-110", "11-111") }) {
			Tap("GameMenu/menuGrid/" + button);
			Assert.Single(Seen(open));
			Assert.False(Shown("GameMenu"));                                    // the menu waits behind the screen
			Game.SendNotification(close);                                       // the screen closes
			Player.Run(0.1f);
			Assert.True(Shown("GameMenu"));
		}
		// Escape closes the menu itself. It is the first 11-29, because the loop above sent none
		// when the menu went behind each screen.
		Input.PressKey(KeyCode.Escape);
		Player.Step();
		Assert.False(Shown("GameMenu"));
		Assert.Single(Seen("11-29"));

		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnJobFair");
		// Job Fair asks for its screen on the TabLibrary tab, and the tab is carried as the
		// notification's type.
		Assert.Equal("[TabLibrary]", Seen("02-09").Single().Type);
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnBossOffice");
		Assert.Single(Seen("02-07"));
		// One 11-29 from Escape, plus one each for Job Fair and Boss Office, gives 3, because
		// those two buttons close the menu as they open their screens.
		Assert.Equal(3, Seen("11-29").Count);
		Assert.False(Shown("GameMenu"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ARewardArrivesOnceAndItsBoxOkChecksTheMissionAndShowsTheNextBox() {
		TutorialDone();
		Watch("11-33", "13-05", "22-07");
		double coins = Profile.m_coin;
		// Two rewards are sent before any frame runs. The first fills the box and the second waits
		// behind it.
		Game.SendNotification("07-02", new[] { new RewardVO(RewardType.REWARD_COIN, 40) });
		Game.SendNotification("07-02", new[] { new RewardVO(RewardType.REWARD_COIN, 2) });
		Player.Step();
		// Both rewards are added on arrival and not on OK: 40 + 2 = 42 coins more, while the box
		// still shows only the first.
		Assert.Equal(coins + 42, Profile.m_coin);                               // granted as they come
		Assert.Contains("+40 coins", Ui("GiftMessageBoxUI/txtInfo").GetComponent<UILabel>().text);
		Tap("GiftMessageBoxUI/btnOk");                                          // too soon after it opened: ignored
		Assert.Empty(Seen("11-33"));
		Player.Run(1f);
		Tap("GiftMessageBoxUI/btnOk");
		// Each accepted OK sends one each of 11-33, 13-05 and 22-07, so two boxes give 2 of each
		// at the end.
		Assert.Equal((1, 1, 1), (Seen("11-33").Count, Seen("13-05").Count, Seen("22-07").Count));
		Assert.Contains("+2 coins", Ui("GiftMessageBoxUI/txtInfo").GetComponent<UILabel>().text);   // the waiting box
		Assert.True(Shown("GiftMessageBoxUI"));
		Player.Run(1f);
		Tap("GiftMessageBoxUI/btnOk");
		Assert.False(Shown("GiftMessageBoxUI"));
		Assert.Equal((2, 2, 2), (Seen("11-33").Count, Seen("13-05").Count, Seen("22-07").Count));
		Assert.Equal(coins + 42, Profile.m_coin);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ANewGameStartsTheTutorialWhichAdvancesOnTheGamesNotificationsAndDoesNotStartAgain() {
		// No TutorialDone here, so the started game is a new one and is in the tutorial.
		Assert.True(Bridge.IN_TUTORIAL);
		Assert.True(Shown("TutorialUI/clk_talk_1"));
		Talk(1);
		Talk(2);
		Assert.True(Shown("TutorialUI/clk_talk_3"));
		Assert.False(Shown("TutorialUI/clk_talk_1"));
		Talk(3);
		Tap("HudUI/HospitalHudUI/btnLifeTree");                                 // the scanner opens (11-01)
		Assert.True(Shown("TutorialUI/clk_scan"));
		Player.Run(2f);                                                         // the scanner waits for the player
		Tap("ScanerUI/Panel/btnScan");
		Assert.False(Shown("TutorialUI/clk_scan"));                             // the scan hides the step
		Assert.Contains("A new sickroom is unlocked!", Ui("GiftMessageBoxUI/txtInfo").GetComponent<UILabel>().text);
		double coins = Profile.m_coin;
		Player.Run(1f);
		Tap("GiftMessageBoxUI/btnOk");
		Assert.True(Shown("TutorialUI/clk_first_patient"));
		// The OK on the unlock box is what grants the 650 coins and moves on to the first-patient
		// step.
		Assert.Equal(coins + 650, Profile.m_coin);
		Player.Run(1f);
		UICamera.Tap(Object.FindObjectsOfType<Patient>().Single(p => p.m_isFirstPatient).gameObject);   // 05-04
		Player.Step();
		Assert.True(Shown("TutorialUI/clk_build_sickroom"));
		Tap("HelloPatientUI/Panel/btnBuild");

		DoctorProxy doctors = Proxy<DoctorProxy>("proxy_doctor");
		Game.SendNotification("09-05", doctors.GetDoctorById(doctors.HIRED_DOCTORS[0]), "Sickroom1");   // ... the dispatch screen's send
		Player.Step();
		Talk(5);                                                                // the last talk points at the board
		Assert.True(Shown("TutorialUI/clk_mission_board"));
		Watch("13-02", "22-07");
		UICamera.Tap(Proxy<HospitalProxy>("proxy_hospital").GetStaticItem(21));      // the mission board (11-66)
		Player.Step();
		Assert.False(Bridge.IN_TUTORIAL);
		// Entry 1 of m_tutorialSetFinish set to 100 is the saved mark that this tutorial has
		// finished.
		Assert.Equal(100, Profile.m_tutorialSetFinish[1]);
		Assert.Single(Seen("13-02"));
		Assert.False(Shown("TutorialUI/clk_mission_board"));

		Quit();
		Game.DestroyGame();
		Watch("13-01");
		Start();
		// After the restart no 13-01 is sent and the tutorial flag stays off, because the saved
		// mark stops the tutorial from starting again.
		Assert.Empty(Seen("13-01"));
		Assert.False(Bridge.IN_TUTORIAL);
		Assert.False(Shown("TutorialUI/clk_talk_1"));
		Assert.Single(Seen("22-07"));                                           // the hospital now checks the mission
		Assert.Empty(Errors);
	}
}
