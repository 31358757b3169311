using PELTARO;
using PureMVC.Interfaces;
using UnityEngine;
using Xunit;

/// <summary>
/// Accounts from Settings: the SMS verification screen (mediator_sms_verify, 11-118) against the SMS stand-in, and the
/// sign-in/bind button (SaverSyncProxy.BindClick) on this channel, which turns no sign-in SDK on.
/// </summary>
public class AccountTests : GameTest
{
	const string SMS = "mediator_sms_verify/Panel/";

	/// <summary>
	/// This types through the shared mobile input field. It then steps one frame, so the next tap
	/// or check sees the text.
	/// </summary>
	static void Type(string text) { GameObject.Find("UI Root/Camera/MobileInputUI/txtInput").GetComponent<UIInput>().Type(text); Player.Step(); }

	static string BoxInfo(INotification box) { return ((MsgBoxInfo)box.Body).m_info; }

	[Fact]
	public void TheSmsScreenRefusesAnEmptyNumberAndSaysTheUnreachableServiceSentNoCode() {
		Game.DestroyGame();
		Host.GameScene.Launch(m_device);
		LoginManager.instance.GetSDKInfo(LoginSDKEnum.SMSLoginSDKInfo).IsActive = true;   // a channel that turns SMS on
		Tap("Login/Buttons/btnGuest");
		Tap("Login/MsgBox/btnOK");
		Player.Run(7f);                                          // the cutscene hands on: the screen connects to the SDK
		// The relaunch made a new facade, so Game must be fetched again before notifications are
		// sent or watched.
		Game = GameFacade.Instance;
		Watch("11-17", "11-119");
		Game.SendNotification("11-19");
		Player.Run(0.2f);
		Game.SendNotification("11-118");                         // the SDK opens its custom UI (ILoginCustomUI.Open)
		Player.Step();
		// Opening the SMS screen from Settings leaves Settings closed.
		Assert.Null(Ui("SettingsUI"));
		Assert.Equal(Localization.Get("text_707"), Text(SMS + "btnGetCode/txtGetCode"));

		Tap(SMS + "btnGetCode");                                  // no number
		Assert.Equal(Localization.Get("text_710"), BoxInfo(Assert.Single(Seen("11-17"))));
		TapBox();
		Tap(SMS + "InputPhoneNumber");
		Type("13800138000");
		Tap(SMS + "btnGetCode");                                  // the service can't be reached: no code sent
		Assert.Equal(Localization.Get("text_714"), Text(SMS + "txtCodeSendFeedback"));
		Assert.True(Ui(SMS + "btnGetCode").GetComponent<UIButton>().isEnabled);

		Tap(SMS + "InputVerifyNumber");
		Type("1234");
		Tap(SMS + "btnVerify");
		// Verifying with a code that was never sent still posts 11-119 once. It signs no one in.
		Assert.Single(Seen("11-119"));
		Assert.False(LoginManager.instance.IsLogin());           // the number is not verified: still signed out
		Assert.Empty(Errors);
	}

	[Fact]
	public void BindingOnAChannelWithNoSignInSdkIsRefused() {
		TutorialDone();
		Watch("11-17");
		Game.SendNotification("11-19");
		Player.Run(0.2f);
		const string INFO = "SettingsUI/ui/ScrollView/settingItems/SubBgInfo(Clone)/";
		Assert.Null(Ui(INFO + "LoginSDK"));                      // no SDK to bind: no bind item
		Assert.Null(Ui("SettingsUI/ui/ScrollView/settingItems/SubBgSignout(Clone)"));   // a guest has no sign-out row
		Assert.Equal("游客账号", Text(INFO + "txtSDKaccount"));

		Proxy<SaverSyncProxy>("proxy_saver_sync").BindClick(LoginMgr.instance.loginSDK);   // as btnSignout does
		Player.Step();
		// The refusal comes as exactly one message box with text_701. The player stays a guest.
		Assert.Equal(Localization.Get("text_701"), BoxInfo(Assert.Single(Seen("11-17"))));
		Assert.False(LoginManager.instance.IsLogin());
		Assert.True(LoginMgr.isGuestMode);
		Assert.Empty(Errors);
	}
}
