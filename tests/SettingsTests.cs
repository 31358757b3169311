/*
 * Opens the settings screen by notification and works it by tapping the cloned rows of its scroll
 * list. The tests check settings data, audio state, language texts and the screens that settings
 * hands over to. Row builds a child's path from the row's prefab name with (Clone) appended. The
 * local Tap steps the player once after each tap, so the screen has reacted before the next check.
 * The redeem tests type into the text popup that the input row opens.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The settings screen (11-19) as a player taps it: sound switches, language, redeem codes, the about panel
/// (mediator_huge_info), the player-info tab and the save-transfer button.
/// </summary>
public class SettingsTests : GameTest
{
	/// <summary>
	/// Every path below starts from this root; the trailing slash is trimmed where the screen
	/// object itself is wanted.
	/// </summary>
	const string UI = "UI Root/Camera/SettingsUI/";
	SettingsVO Settings { get { return Proxy<SettingProxy>("proxy_setting").SETTINGS_VO; } }

	/// <summary>The object of a row (SubBgSound, ...) of the settings list.</summary>
	static GameObject Row(string row, string path) { return GameObject.Find(UI + "ui/ScrollView/settingItems/" + row + "(Clone)/" + path); }

	/// <summary>
	/// One Step after each tap, so the handlers have run before the next line reads anything.
	/// </summary>
	static void Tap(GameObject go) { UICamera.Tap(go); Player.Step(); }

	/// <summary>
	/// The 0.2 s run gives the screen time to build its rows before Row looks them up.
	/// </summary>
	void Open() { Game.SendNotification("11-19"); Player.Run(0.2f); }

	/// <summary>The device keyboard writes into the text input popup (11-86) and submits.</summary>
	static void Type(string text) { GameObject.Find("UI Root/Camera/MobileInputUI/txtInput").GetComponent<UIInput>().Type(text); Player.Step(); }

	[Fact]
	public void MusicAndSoundSwitchesTurnTheSoundOffAndStayOffAfterARestart() {
		Open();
		// Music starts on, so the tap below turns it off.
		Assert.True(Row("SubBgSound", "switcherMusic").GetComponent<UIToggle>().value);
		Tap(Row("SubBgSound", "switcherMusic"));
		Tap(Row("SubBgSound", "switcherSound"));

		Assert.False(Settings.m_musicOn || Settings.m_soundOn);
		Assert.False(AudioMgr.SharedInstance.MUSIC_ENABLE || AudioMgr.SharedInstance.SOUND_ENABLE);
		// After quit, destroy and start, the off state has to come back from the saved settings:
		// in SETTINGS_VO, in AudioMgr, and in the toggles once the screen is reopened.
		Quit();
		Game.DestroyGame();
		Start();
		Assert.False(Settings.m_musicOn || Settings.m_soundOn);
		Assert.False(AudioMgr.SharedInstance.MUSIC_ENABLE || AudioMgr.SharedInstance.SOUND_ENABLE);
		Open();
		Assert.False(Row("SubBgSound", "switcherMusic").GetComponent<UIToggle>().value);
		Assert.False(Row("SubBgSound", "switcherSound").GetComponent<UIToggle>().value);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ALanguageButtonChangesTheLanguageAndTheScreensTexts() {
		Watch("01-18");
		Open();
		// Looked up now while it is active, since Unity's GameObject.Find returns only active
		// objects and the language switch hides it.
		GameObject facebook = Row("SubBgInfo", "btnFacebook");
		// A box is shown while English is on, so the second box after the switch shows that its
		// button texts changed.
		Game.SendNotification("11-17", new MsgBoxInfo("", "", null, () => { }));   // a box in English first
		TapBox();
		Tap(Row("SubBgLanguage", "btnLangPRC"));

		Assert.Single(Seen("01-18"));
		Assert.Equal(("PRC", "PRC"), (Localization.language, Settings.m_language));
		// The button of the language now in use is disabled.
		Assert.False(Row("SubBgLanguage", "btnLangPRC").GetComponent<UIButton>().isEnabled);
		Assert.True(Row("SubBgInfo", "btnWechat").activeSelf);                 // the Chinese channels' links
		Assert.False(facebook.activeSelf);
		// After the switch, the ad setting's label reads in Chinese.
		Tap(Row("SubBgAdSpeed", "btnAdSettingRight"));
		Assert.Equal("广告：开", Row("SubBgAdSpeed", "txtAdSetting").GetComponent<UILabel>().text);
		Game.SendNotification("11-17", new MsgBoxInfo("", "", null, () => { }));
		Player.Step();
		Assert.Equal(("确定", "取消"), (Text("MessageBoxUI/btnOK/txtOK"), Text("MessageBoxUI/btnCancel/txtCancel")));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ATypedRedeemCodeBringsItsRewards() {
		Watch("11-86", "18-07", "07-02");
		float gem = Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.m_gem;
		Open();
		UIInput input = Row("SubBgRedeem", "RedeemInputer/txtRedeemCode").GetComponent<UIInput>();
		Tap(Row("SubBgRedeem", "RedeemInputer"));
		// The popup's body is the row's own UIInput, so typed text lands in that input.
		Assert.Same(input, Seen("11-86").Single().Body);
		Type("welcomegems");
		Assert.Equal("welcomegems", input.value);
		Tap(Row("SubBgRedeem", "btnRedeem"));
		Player.Run(1f);

		// 18-07 carries "true" as its body and the code as its type; the reward then goes out as
		// 07-02 typed Redeem, and 50 gems arrive.
		Assert.Equal(("true", "welcomegems"), (Seen("18-07").Single().Body as string, Seen("18-07").Single().Type));
		Assert.Equal("Redeem", Seen("07-02").Single().Type);
		Assert.Equal(gem + 50, Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AnUnknownCodeIsRefusedAndAnEmptyOneSendsNothing() {
		Watch("18-07", "11-17");
		Open();
		// The first tap has nothing typed and the second has an empty string; neither one sends
		// 18-07.
		Tap(Row("SubBgRedeem", "btnRedeem"));                                  // nothing typed yet
		Tap(Row("SubBgRedeem", "RedeemInputer"));
		Type("");
		Tap(Row("SubBgRedeem", "btnRedeem"));                                  // an empty code
		Assert.Empty(Seen("18-07"));

		Tap(Row("SubBgRedeem", "RedeemInputer"));
		Type("no-such-code");
		Tap(Row("SubBgRedeem", "btnRedeem"));
		Player.Run(1f);
		Assert.Single(Seen("11-17"));
		// An unknown code gives one box, whose text is the hjb_003 entry.
		Assert.Equal(Localization.Get("hjb_003"), GameObject.Find("UI Root/Camera/MessageBoxUI/txtInfo").GetComponent<UILabel>().text);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AboutOpensTheHugeInfoWhichClosesBackToTheSettings() {
		Watch("11-90", "11-91", "11-20");
		Open();
		// The screen object itself, whose activeSelf shows it hidden while the about panel is up.
		GameObject settings = GameObject.Find(UI.TrimEnd('/'));
		Tap(Row("SubBgInfo", "btnAboutInfo"));
		GameObject info = GameObject.Find("UI Root/Camera/mediator_huge_info");
		Assert.True(info.activeSelf);
		Assert.False(settings.activeSelf);
		Tap(GameObject.Find("UI Root/Camera/mediator_huge_info/Panel/btnClose"));
		Assert.False(info.activeSelf);
		Assert.True(settings.activeSelf);

		Tap(Row("SubBgInfo", "btnAboutInfo"));
		Game.SendNotification("01-08");                                          // the back key closes the panel only
		// Two 11-91 now: one after the close button and one after the back key.
		Assert.Equal(2, Seen("11-91").Count);
		Assert.True(settings.activeSelf && !info.activeSelf);
		Assert.Empty(Seen("11-20"));
		// A second back press reaches the settings themselves: 11-20 goes out and the screen
		// hides.
		Game.SendNotification("01-08");
		Assert.Single(Seen("11-20"));
		Assert.False(settings.activeSelf);
		Assert.Empty(Errors);
	}

	[Fact]
	public void PlayerInfoTabShowsTheHospitalsNumbers() {
		Open();
		Tap(GameObject.Find(UI + "ui/btnPInfo"));

		Assert.True(GameObject.Find(UI + "playerinfo").activeSelf);
		// The count label equals the number of unlocked sickrooms.
		Assert.Equal(Proxy<SickroomProxy>("proxy_sickroom").UNLOCKED_SICKROOMS.Count.ToString(), GameObject.Find(UI + "playerinfo/txtSickroomCnt").GetComponent<UILabel>().text);
		// The doctor head's animator is in the TwistHead1 state.
		Assert.Equal("TwistHead1", GameObject.Find(UI + "playerinfo/doctorbtn/doctorHead").GetComponent<Animator>().CurrentState);
		Tap(GameObject.Find(UI + "playerinfo/btnpReturn"));
		Assert.True(GameObject.Find(UI + "ui").activeSelf);
		Assert.Empty(Errors);
	}

	[Fact]
	public void SaveTransferHidesTheSettingsForTheTransferScreen() {
		Watch("11-48");
		Open();
		GameObject settings = GameObject.Find(UI.TrimEnd('/'));
		Tap(Row("SubBgReload", "btnTransferSave"));

		Assert.Single(Seen("11-48"));
		Assert.False(settings.activeSelf);
		Game.SendNotification("11-49");                                          // the transfer screen closed
		Assert.True(settings.activeSelf);
		Assert.Empty(Errors);
	}
}
