/*
 * Each test finishes the tutorial first. It then drives a screen through notifications, taps and
 * the Escape key. It ends by checking that nothing was logged in Errors.
 */
using UnityEngine;
using Xunit;

/// <summary>Flow mends found by playing as a new user: the replayed cutscene, the back key over popups, today's star arrows.</summary>
public class TextsViewsTests : GameTest
{
	const string ROWS = "SettingsUI/ui/ScrollView/settingItems/";

	/// <summary>
	/// Running half a second after Escape lets the close take effect before the next check.
	/// </summary>
	static void Back() { Input.PressKey(KeyCode.Escape); Player.Run(0.5f); }

	/// <summary>
	/// The settings screen is opened straight from notification 11-19 rather than through the menu.
	/// </summary>
	void OpenSettings() { Game.SendNotification("11-19"); Player.Run(0.2f); }

	[Fact]
	public void SettingsReplayCutsceneReloadsThroughTheCutscene() {
		TutorialDone();
		OpenSettings();
		Tap(ROWS + "SubBgReload(Clone)/btnCutscene");
		Player.Run(3.5f);
		Assert.NotNull(Ui("Login/Loading/Cutscene/btnSkip"));
		// While the cutscene shows, GameFacade.Instance is null, because the reload has torn the
		// game down.
		Assert.Null(GameFacade.Instance);
		Tap("Login/Loading/Cutscene/btnSkip");
		Player.Run(3f);
		// Game must be reassigned, since the facade captured at start no longer exists after the
		// reload.
		Game = GameFacade.Instance;
		Assert.NotNull(Game);
		Assert.Empty(Errors);
	}

	[Fact]
	public void BackClosesOnlyTheTopmostScreen() {
		// The remote config is written before TutorialDone, and MinSaverTransferVersion is set to
		// the running app version.
		WriteRemoteConfig("m_remoteSwitcher:{\"AllowSMSLogin5\":false}", "m_remoteText:{\"MinSaverTransferVersion\":\"" + Application.version + "\"}");
		TutorialDone();
		OpenSettings();
		Tap(ROWS + "SubBgRedeem(Clone)/RedeemInputer");
		Back();                                                  // the text input popup over the settings
		Assert.Null(Ui("MobileInputUI/txtInput"));
		Assert.NotNull(Ui("SettingsUI/ui"));

		Tap(ROWS + "SubBgReload(Clone)/btnTransferSave");
		Tap("SaverTransferUI/Panel/ChooseMe/btnWantUpload");
		Tap("SaverTransferUI/Panel/Upload/btnUploadSaver");
		Player.Run(1f);
		Back();                                                  // the locked game after the upload
		Assert.NotNull(Ui("LockedGameUI/Panel/txtCode"));
		// After the upload, Back leaves the locked-game screen in place, and the settings screen
		// is gone.
		Assert.Null(Ui("SettingsUI/ui"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TodayStarArrowsStepFromTheTappedPrize() {
		TutorialDone();
		Game.SendNotification("11-76");
		Player.Step();
		// The fourth item shows lzl_7. Right then steps to lzl_8, and two lefts go 8 to 7 to 6,
		// one prize per tap.
		Tap("TodayStarUI/Bg/Container/TodayStarItem3/detailObj/detailBtn");
		Assert.Equal(Localization.Get("lzl_7"), Text("TodayStarUI/Bg2/prizenamebar"));
		Tap("TodayStarUI/Bg2/btnRightOne");
		Assert.Equal(Localization.Get("lzl_8"), Text("TodayStarUI/Bg2/prizenamebar"));
		Tap("TodayStarUI/Bg2/btnLeftOne");
		Tap("TodayStarUI/Bg2/btnLeftOne");
		Assert.Equal(Localization.Get("lzl_6"), Text("TodayStarUI/Bg2/prizenamebar"));
		Assert.Empty(Errors);
	}
}
