using System.Collections.Generic;
using System.IO;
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

	static GameObject Ui(string path) { return GameObject.Find("UI Root/Camera/" + path); }
	static bool Shown(string path) { GameObject go = Ui(path); return go != null && go.activeInHierarchy; }
	static void Tap(string path) { UICamera.Tap(Ui(path)); Player.Step(); }

	/// <summary>The talk bubble's tap (the scripts hold no sender of 16-xx: the view's bubble sends it).</summary>
	void Talk(string code) { Game.SendNotification(code); Player.Step(); }

	[Fact]
	public void ANewGameStartsTheTutorialWhichAdvancesOnTheGamesNotificationsAndDoesNotStartAgain() {
		Assert.True(Bridge.IN_TUTORIAL);
		Assert.True(Shown("TutorialUI/clk_talk_1"));
		Talk("16-01");
		Talk("16-02");
		Assert.True(Shown("TutorialUI/clk_talk_3"));
		Assert.False(Shown("TutorialUI/clk_talk_1"));
		Talk("16-03");
		Tap("HudUI/HospitalHudUI/btnLifeTree");                                 // the scanner opens (11-01)
		Assert.True(Shown("TutorialUI/clk_scan"));
		Game.SendNotification("07-01");                                         // the scanner's Scan (07-01, 13-06)
		Game.SendNotification("13-06");
		Player.Step();
		Assert.False(Shown("TutorialUI/clk_scan"));                             // the scan hides the step
		Assert.Contains("A new sickroom is unlocked!", Ui("GiftMessageBoxUI/txtInfo").GetComponent<UILabel>().text);
		double coins = Profile.m_coin;
		Player.Run(1f);
		Tap("GiftMessageBoxUI/btnOk");
		Assert.True(Shown("TutorialUI/clk_first_patient"));
		Assert.Equal(coins + 650, Profile.m_coin);
		Player.Run(1f);
		UICamera.Tap(Object.FindObjectsOfType<Patient>().Single(p => p.m_isFirstPatient).gameObject);   // 05-04
		Player.Step();
		Assert.True(Shown("TutorialUI/clk_build_sickroom"));

		Talk("16-05");                                                          // ... the last talk points at the board
		Assert.True(Shown("TutorialUI/clk_mission_board"));
		Watch("13-02", "22-07");
		UICamera.Tap(Proxy<HospitalProxy>("proxy_hospital").GetStaticItem(21));      // the mission board (11-66)
		Player.Step();
		Assert.False(Bridge.IN_TUTORIAL);
		Assert.Equal(100, Profile.m_tutorialSetFinish[1]);
		Assert.Single(Seen("13-02"));
		Assert.False(Shown("TutorialUI/clk_build_sickroom"));

		Quit();
		Game.DestroyGame();
		Watch("13-01");
		Start();
		Assert.Empty(Seen("13-01"));
		Assert.False(Bridge.IN_TUTORIAL);
		Assert.False(Shown("TutorialUI/clk_talk_1"));
		Assert.Single(Seen("22-07"));                                           // the hospital now checks the mission
		Assert.Empty(Errors);
	}
}
