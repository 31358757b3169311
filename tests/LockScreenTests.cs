using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>
/// The save-transfer screen (upload gives a code and locks this copy; another device downloads by the code), the
/// locked-game screen, the forced update, the frozen-account screen and the time-cheat lock info, tapped as a player.
/// </summary>
public class LockScreenTests : GameTest
{
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }

	/// <summary>The CDN stand-in serves these remote config lines; the game fetches them at its next start.</summary>
	void ServeAndRestart(params string[] lines) {
		WriteRemoteConfig(lines);
		Quit();
		// The served lines are fetched only at a start, so the restart must follow the write.
		Start();
	}

	/// <summary>Sends the screen's notification; it shows from the next frame on.</summary>
	void Open(string name) { Game.SendNotification(name); Player.Step(); }

	/// <summary>Opens the transfer screen as Settings' btnTransferSave does, then its download side, and types the code.</summary>
	void DownloadByCode(string code) {
		Open("11-48");
		Tap("SaverTransferUI/Panel/ChooseMe/btnWantDownload");
		Ui("SaverTransferUI/Panel/Download/inputCode").GetComponent<UIInput>().Type(code);
		Tap("SaverTransferUI/Panel/Download/btnDownloadSaver");
		// 1 s lets the download's answer arrive and be handled.
		Player.Run(1f);
	}

	[Fact]
	public void AnUploadedSaveShowsItsCodeLocksThisCopyAndAnotherDevicePlaysItByTheCode() {
		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(4321);
		double coins = Profile.m_coin;
		Watch("20-01", "11-50");
		Host.Program.Do("wait 7200");                          // played two hours on this device first

		Open("11-48");
		// The upload button exists only once the upload side is chosen.
		Assert.Null(Ui("SaverTransferUI/Panel/Upload/btnUploadSaver"));
		Tap("SaverTransferUI/Panel/ChooseMe/btnWantUpload");
		// The label reads the localized prefix, a space, the app version and the channel mark in
		// brackets.
		Assert.Equal(Localization.Get("brarevel_194") + " " + Application.version + " [" + GameChannelMgr.SharedInstance.ChannelMark + "]",
			Text("SaverTransferUI/Panel/Upload/txtUploadVersion"));
		Tap("SaverTransferUI/Panel/Upload/btnUploadSaver");
		Player.Run(1f);

		string code = Proxy<SaverTransferProxy>("proxy_saver_transfer").CODE;
		Assert.Single(Seen("20-01"));
		Assert.False(string.IsNullOrEmpty(code));
		Assert.Equal(code, Text("LockedGameUI/Panel/txtCode"));
		Assert.Null(Ui("SaverTransferUI/Panel"));
		UICamera.Tap(GameObject.Find("HospitalScene/Map/MapRegion-0/_items/MissionBoard"));     // the lock screen takes the touch
		Player.Step();
		// While locked, a tap on the mission board must not open its screen.
		Assert.Null(Ui("MissionBoardUI/Panel"));
		Quit();
		Start();
		Assert.Equal(code, Text("LockedGameUI/Panel/txtCode"));      // the next start opens on the locked screen
		// Seen twice: once after the upload and once at the restart.
		Assert.Equal(2, Seen("11-50").Count);

		StartOtherDevice();
		// The second device starts with other coins, so the equality after the download shows the
		// save arrived.
		Assert.NotEqual(coins, Profile.m_coin);
		DownloadByCode(code);

		Assert.NotSame(Game, GameFacade.Instance);      // the downloaded save was applied and the game reloaded on it
		// The reload replaced GameFacade.Instance; Game is re-pointed before any proxy is read.
		Game = GameFacade.Instance;
		Assert.Equal(coins, Profile.m_coin);
		Assert.False(Proxy<SaverTransferProxy>("proxy_saver_transfer").IS_GAME_LOCKED);
		Assert.Null(Ui("mediator_lock_game_info/Panel"));      // the second device's clock is the world's: no time-cheat lock
		DownloadByCode(code);                                   // the code works once
		// A second download by the same code gets the text_504 message.
		Assert.Equal(Localization.Get("text_504"), Text("MessageBoxUI/txtInfo"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void AWrongOrEmptyCodeIsRefused() {
		Watch("11-17", "20-03");
		DownloadByCode("");
		// An empty code is refused before 20-03 is ever sent.
		Assert.Empty(Seen("20-03"));
		Assert.Equal(Localization.Get("text_660"), ((MsgBoxInfo)Assert.Single(Seen("11-17")).Body).m_info);
		TapBox();

		DownloadByCode("nosuchcode");
		Assert.Single(Seen("20-03"));
		Assert.Equal(Localization.Get("text_660"), ((MsgBoxInfo)Seen("11-17").Last().Body).m_info);
		Assert.Null(Ui("SaverTransferUI/Panel"));
		TapBox();
		// After an unknown code the transfer screen is closed and comes back once the box is
		// tapped.
		Assert.NotNull(Ui("SaverTransferUI/Panel"));     // back to the transfer screen
		Assert.Empty(Errors);
	}

	[Fact]
	public void AnAppBelowTheRemoteMinimumVersionMustUpdate() {
		var log = new System.Collections.Generic.List<string>();
		// Only the log text is kept; the update button's OpenURL is matched against it.
		Application.LogCallback onLog = (c, st, t) => log.Add(c);
		Application.logMessageReceived += onLog;
		// A minimum equal to the app version does not force an update.
		ServeAndRestart("m_minVersion:\"" + Application.version + "\"");
		Assert.Null(Ui("mediator_force_update/Panel"));

		ServeAndRestart("m_minVersion:\"9.0\"");
		Tap("mediator_force_update/Panel/btnUpdateGame");
		Assert.Contains("OpenURL market://details?id=" + Application.bundleIdentifier, log);
		Application.logMessageReceived -= onLog;
		Assert.NotNull(Ui("mediator_force_update/Panel"));       // it stays until the app is updated
		Assert.Empty(Errors);
	}

	[Fact]
	public void AFrozenAccountOffersLoginAgainOrANewGame() {
		Quit();
		ObscuredPrefs.SetString(SaverSyncProxy.SYNC_SAVER_KEY + "_guest", "{\"m_processLock\":true}");     // the app stopped amid a sign-in (a guest)
		PlayerPrefs.Save();
		Start();
		Player.Run(1f);
		Assert.Equal(Localization.Get("leo_353"), Text("mediator_freeze_game/Panel/freezeinfo"));
		// Only a force-login platform shows btnRelogin.
		Assert.Null(Ui("mediator_freeze_game/Panel/btnRelogin"));       // only a force-login platform relogs in
		Watch("11-17", "01-15", "11-120");

		Tap("mediator_freeze_game/Panel/btnLogin");     // no sign-in SDK answers here: the login fails, the account stays frozen
		Assert.Equal(Localization.Get("text_192"), ((MsgBoxInfo)Assert.Single(Seen("11-17")).Body).m_info);
		Assert.True(Proxy<SaverSyncProxy>("proxy_saver_sync").IS_FREEZE);

		Tap("mediator_freeze_game/Panel/btnNewGame");
		// 7 s lets StartNewGameCmd finish and reload the game.
		Player.Run(7f);
		Assert.Single(Seen("01-15"));
		Assert.NotSame(Game, GameFacade.Instance);      // StartNewGameCmd reloaded the game
		Game = GameFacade.Instance;
		Player.Run(1f);
		Assert.False(Proxy<SaverSyncProxy>("proxy_saver_sync").IS_FREEZE);
		Assert.Empty(Seen("11-120"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheTimeCheatLockShowsUntilTheClockIsRight() {
		Watch("11-17");
		double now = Profile.m_time;
		Profile.m_time = now + 3600;       // the device clock was turned back an hour
		Player.Run(1f);
		// The lock text formats the saved time as STANDARD_TIME plus its seconds.
		Assert.Equal(string.Format(Localization.Get("text_302"), GameDefines.STANDARD_TIME.AddSeconds(now + 3600)), Text("mediator_lock_game_info/Panel/txtLockInfo"));
		Assert.True(Proxy<SaveDataProxy>("proxy_save_data").SAVE_DISABLE);

		Profile.m_time = now;       // the clock is right again
		Player.Run(1f);
		Assert.Null(Ui("mediator_lock_game_info/Panel"));
		Assert.False(Proxy<SaveDataProxy>("proxy_save_data").SAVE_DISABLE);
		// The message comes exactly once, when the lock lifts.
		Assert.Equal(Localization.Get("text_624"), ((MsgBoxInfo)Assert.Single(Seen("11-17")).Body).m_info);
		Assert.Empty(Errors);
	}
}
