using System.IO;
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>The platform layer: the sign-in scene the game starts at (LoginMgr, Login, Loading, Cutscene) and the
/// rewarded videos of the ad networks that AdManager's SDK list turns on.</summary>
public class PlatformTests : GameTest
{
	/// <summary>
	/// The sickroom that the video test speeds up and whose remaining time it measures.
	/// </summary>
	const string ROOM = "Sickroom1";

	/// <summary>
	/// A property rather than a field, so each read fetches the proxy again. The first test
	/// replaces Game midway.
	/// </summary>
	BridgeProxy Bridge { get { return Proxy<BridgeProxy>("proxy_bridge"); } }

	[Fact]
	public void FirstStartSignsInOnlyAsAGuestAfterTheWarningThenTheCutsceneLoadsANewHospital() {
		// A data folder of its own, so this start finds no save and counts as a first play. The
		// second start reuses it and finds the guest's save.
		string device = Path.Combine(m_dataPath, "device");
		Game.DestroyGame();
		Host.GameScene.Launch(device);
		Assert.Null(GameFacade.Instance);
		Tap("Login/Buttons/btnLogin");                          // this channel's config turns no sign-in SDK on
		Assert.Equal(Localization.Get("login_16", "登录失败，可能网络不稳定，请稍后再试。"), Text("Login/MsgBox/txtMsg"));
		// The buttons stay hidden while the box is up. That is why btnOK is tapped before
		// btnGuest.
		Assert.Null(Ui("Login/Buttons"));
		Tap("Login/MsgBox/btnOK");
		Tap("Login/Buttons/btnGuest");
		Assert.StartsWith("以游客模式登录", Text("Login/MsgBox/txtMsg"));
		Tap("Login/MsgBox/btnOK");
		// 3.5 s is past the 3 s after which the skip button shows.
		Player.Run(3.5f);
		Assert.NotNull(Ui("Login/Loading/Cutscene/btnSkip"));   // the cutscene plays, its skip button shows after 3 s
		Assert.Null(GameFacade.Instance);
		// 3.5 s plus 3 s is enough for the cutscene to end. Only then does Loading build the
		// facade.
		Player.Run(3f);                                          // its end hands on to Loading
		Game = GameFacade.Instance;
		Assert.Null(Ui("Login"));
		Assert.True(LoginMgr.isGuestMode);
		Assert.True(Bridge.IS_FIRST_PLAY);

		Quit();
		Game = Host.GameScene.Start(device);                   // a second start: the guest's save, no cutscene
		Assert.False(Bridge.IS_FIRST_PLAY);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AReloadPassesThroughTheSignInSceneAndAReloginAsksAgain() {
		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(1234);
		double coins = Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.m_coin;
		Proxy<SaveDataProxy>("proxy_save_data").Save();
		GameFacade first = Game;
		Game.SendNotification("01-16");                          // TimeManagerMediator: reload
		Player.Step();
		Assert.NotNull(Ui("Login"));
		Player.Run(0.5f);
		Assert.NotSame(first, GameFacade.Instance);              // signed in already: straight back to the game
		Game = GameFacade.Instance;
		Assert.Equal(coins, Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.m_coin);

		Game.SendNotification("01-16", null, "true");            // relogin
		Player.Run(0.5f);
		Assert.Null(GameFacade.Instance);
		Tap("Login/Buttons/btnGuest");                           // asks again
		Tap("Login/MsgBox/btnOK");
		Player.Run(0.5f);
		Game = GameFacade.Instance;
		Assert.Equal(coins, Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.m_coin);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ARewardedVideoSkipsTheSickroomTimeOnlyWhenANetworkFillsTheHeaviestFirst() {
		TutorialDone();
		Watch("11-17", "06-11", "17-01");
		SickroomProxy rooms = Proxy<SickroomProxy>("proxy_sickroom");
		rooms.ChangeSickroomStatus(ROOM, SickroomStatusVO.WORKING);
		DoctorProxy doctors = Proxy<DoctorProxy>("proxy_doctor");
		Game.SendNotification("09-05", doctors.GetDoctorById(doctors.HIRED_DOCTORS[0]), ROOM);
		Game.SendNotification("06-04", null, ROOM);          // no network fills: the gem offer
		Assert.Single(Seen("11-17"));
		TapBox("btnCancel");

		ServeRemoteConfig("m_adWeightCfg:{\"Video\":[{\"UnityAds\":5},{\"Chartboost\":10}],\"Interstitial\":[]}", "m_remoteParam1:{\"AdCoolDownTimeSickroom\":0}");
		Advertisement.Fill();
		Chartboost.Fill();
		// Taken before the video plays, while the room is still working.
		float rest = rooms.GetTheoryWorkingTime(ROOM) - rooms.GetSickroomStatusById(ROOM).m_processTime;
		Game.SendNotification("06-04", null, ROOM);
		Assert.Equal("Chartboost", Seen("17-01").Select(n => (EventsInfo)n.Body).Last(e => e.m_action == "VideoAdStart").m_label);
		Assert.Empty(Seen("06-11"));                         // the video plays
		Player.Run(AdVideo.LENGTH + 0.5f);
		// The skip is the remaining time plus 148 s, capped at 7200 s, and checked to one decimal.
		// For example, 100 s left gives 248; 7100 s left gives 7200.
		Assert.Equal(Mathf.Min(rest + 148f, 7200f), (float)Assert.Single(Seen("06-11")).Body, 1);

		Game.SendNotification("06-04", null, ROOM);          // the next network in weight order
		Assert.Equal("UnityAds", Seen("17-01").Select(n => (EventsInfo)n.Body).Last(e => e.m_action == "VideoAdStart").m_label);
		Player.Run(AdVideo.LENGTH + 0.5f);
		Assert.Equal(2, Seen("06-11").Count);
		Assert.Single(Seen("11-17"));
		Assert.Empty(Errors);
	}
}
