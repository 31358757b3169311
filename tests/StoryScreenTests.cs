using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The achievement, timeline, story-node, QR scan and share screens, opened and used by taps as a player would.
/// </summary>
public class StoryScreenTests : GameTest
{
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	TimelineProxy Timeline { get { return Proxy<TimelineProxy>("proxy_timeline"); } }

	public override void Dispose() {
		// Restores landscape, since the handbill test turns the screen upright.
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		base.Dispose();
	}

	const string ITEM = "AchievementUI/Panel/AchievementContainer/AchievementItem1/";     // "Unlock 1 sickroom."

	[Fact]
	public void AnAchievementGrowsOnItsTriggerAndItsRewardIsClaimedOnce() {
		TutorialDone();
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnAchievement");
		Assert.Equal("0/1", Text(ITEM + "expBar/txtExp"));
		// The claim button stays disabled until the progress is full.
		Assert.False(Ui(ITEM + "btnGet").GetComponent<UIButton>().isEnabled);

		Game.SendNotification("07-01");                          // the scanner unlocks Sickroom1 (ScanerMediator)
		Game.SendNotification("06-02", null, "Sickroom1");       // its build (OperateSickroomMediator): 22-01
		// The screen is closed and opened again; the checks read the reopened screen.
		Input.PressKey(KeyCode.Escape);
		Player.Step();
		Assert.Null(Ui("AchievementUI/Panel"));
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnAchievement");
		Assert.Equal("1/1", Text(ITEM + "expBar/txtExp"));
		float gem = Profile.m_gem;
		Tap(ITEM + "btnGet");
		Assert.Equal(gem + 1, Profile.m_gem);
		Assert.False(Ui(ITEM + "btnGet").GetComponent<UIButton>().isEnabled);
		// The same level claimed again gives no second gem.
		Game.SendNotification("24-02", (int)MissionType.SICKROOM_RESEARCH);       // a second claim of the same level
		Assert.Equal(gem + 1, Profile.m_gem);
		Assert.Empty(Errors);
	}

	const string TL = "TimelineUI/Panel/Container/TimelineItem0/";

	void OpenTimeline() {
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnTimeline");
	}

	[Fact]
	public void TheTimelineShowsUnlockedNodesAndItsRewardIsFetched() {
		TutorialDone();
		Timeline.UnlockStoryNode("StoryItem1");                  // found in the town (a spy dog caught)
		OpenTimeline();
		Assert.Equal("A Letter Home", Text(TL + "nodeStory0/txtStoryNode0"));
		Assert.NotNull(Ui(TL + "nodeStory1/imgUnknowNode1"));    // the second node is still unknown
		Assert.False(Ui(TL + "RewardInfo/btnGetReward").GetComponent<UIButton>().isEnabled);
		Input.PressKey(KeyCode.Escape);
		Player.Step();

		// With both nodes unlocked the reward can be fetched; with one it was disabled above.
		Timeline.UnlockStoryNode("StoryItem2");
		OpenTimeline();
		float gem = Profile.m_gem;
		Tap(TL + "RewardInfo/btnGetReward");
		Assert.Equal(gem + 5, Profile.m_gem);
		// The reward panel goes once fetched, so it cannot be fetched twice.
		Assert.Null(Ui(TL + "RewardInfo"));
		Tap(TL + "nodeStory1");                                  // the node's page
		Assert.Equal("The Old Diary", Text("StoryNodeDetailUI/Panel/txtNodeName"));
		Assert.Contains("spy dog", GameObject.FindObjectOfType<StoryNodeItemDetail>().Labels[0].text);
		Assert.Empty(Errors);
	}

	[Fact]
	public void PetersStoryDealGivesHisNoteThatTheTimelineShows() {
		TutorialDone();
		// A fixed seed makes the deal setup the same on every run.
		Random.InitState(3);
		Proxy<DealProxy>("proxy_deal").StartNewDeal(true);      // Peter is here, his third deal his story (Beggar4)
		Tap("MissionBoardUI/Panel/btnClose");
		Host.Program.Do("tap HospitalScene/Map/MapRegion-0/_items/Beggar");
		Tap("BeggarDealUI/Panel/deal2");                         // 50 coins for a note
		Assert.True(Timeline.HasStoryUnlocked("StoryItem3"));
		Player.Run(1f);
		Tap("GiftMessageBoxUI/btnOk");
		OpenTimeline();
		Assert.Equal("Peter's Note", Text("TimelineUI/Panel/Container/TimelineItem1/nodeStory0/txtStoryNode0"));
		Assert.Empty(Errors);
	}

	/// <summary>The story node's QR as StoryNodeDetail has QRShow show it (18-05 GenStoryNodeQRCmd -> 11-40), as pixels.</summary>
	Texture2D ShownQR() {
		Timeline.UnlockStoryNode("StoryItem1");
		OpenTimeline();
		Tap(TL + "nodeStory0");
		Tap("StoryNodeDetailUI/Panel/btnShowQR");
		Player.Step();
		Assert.Equal("A Letter Home", Text("QRShow/Panel/storyUI/txtNodeName"));
		return (Texture2D)Ui("QRShow/Panel/QRCode").GetComponent<UITexture>().mainTexture;
	}

	/// <summary>The timeline's scan: the camera sees that picture until the scanner reads it, or the player picks it
	/// from the gallery.</summary>
	void Scan(Texture2D picture, bool fromGallery = false) {
		// The picture is put in front of the camera before the scanner opens.
		ShowPicture(picture.GetPixels32(), picture.width, picture.height, fromGallery ? "gallery" : "camera");
		Timeline.UnlockTimeline();
		OpenTimeline();
		Tap("TimelineUI/Panel/btnScanQR");
		Player.Step();
		Assert.NotNull(Ui("QRScan/Panel/CameraTex"));
		Watch("11-43");
		if (fromGallery) Tap("QRScan/Panel/btnImage");
		// At most 500 rounds of 20 ms real time and half a second of game time, so about 10 s of
		// wall time; the loop stops once 11-43 arrives.
		for (int i = 0; i < 500 && Seen("11-43").Count == 0; i++) { System.Threading.Thread.Sleep(20); Player.Run(0.5f); }
		Assert.Single(Seen("11-43"));                            // the scanner read a code and closed
	}

	[Fact]
	public void AStoryNodesQRScannedOnAnotherDeviceUnlocksItThere() {
		TutorialDone();
		Texture2D qr = ShownQR();
		// The other device belongs to a returning player who lacks the node.
		StartOtherDevice(returningPlayer: true);
		Assert.False(Timeline.HasStoryUnlocked("StoryItem1"));
		Scan(qr);
		Assert.True(Timeline.HasStoryUnlocked("StoryItem1"));
		Assert.Equal("A Letter Home", Text(TL + "nodeStory0/txtStoryNode0"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void APictureThatIsNoQROfThisGameIsRefused() {
		TutorialDone();
		Watch("18-06");
		// A readable QR that is not one of this game's codes, picked from the gallery.
		Scan(Antares.QRCode.QRCodeProcessor.Encode("https://example.com/hello", 256, 256, Antares.QRCode.ErrorCorrectionLevel.L, "ISO-8859-1"), true);
		Player.Run(1f);
		// A refused code sends no 18-06.
		Assert.Empty(Seen("18-06"));
		Assert.Equal("This QR code is not valid.", Text("MessageBoxUI/txtInfo"));   // the redeem server knows no such code
		Assert.NotNull(Ui("QRScan/Panel"));                      // the scanner opens again for another try
		Assert.Empty(Timeline.UNLOCKED_STORY_NODE);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AHandbillSharedFromTheSickroomPutsUpAPoster() {
		TutorialDone();
		Watch("23-02", "11-71");
		Proxy<SickroomProxy>("proxy_sickroom").ChangeSickroomStatus("Sickroom1", SickroomStatusVO.WORKING);
		Host.Program.Do("tap HospitalScene/Map/MapRegion-0/_items/SickroomCenter");
		Player.Run(0.3f);
		Screen.orientation = ScreenOrientation.Portrait;         // the handbill is upright (held sideways, a warning shows)
		Tap("OperateSickroomUI/Panel/btnSendAd");
		Player.Step();
		Assert.Null(Ui("ShareAdUI/Panel/Warning"));
		Assert.Equal("Cat Flu", Text("ShareAdUI/Panel/BackGround/sickName"));
		Tap("ShareAdUI/Panel/btnShare");
		Player.Step();
		// The share writes the handbill to Screenshot.jpg in the temporary cache.
		Assert.True(System.IO.File.Exists(Application.temporaryCachePath + "/Screenshot.jpg"));
		Assert.Equal("fb", Ui("ShareBarUI/Panel/Container/ShareIcon0").GetComponent<UISprite>().spriteName);
		UICamera.Tap(Ui("ShareBarUI/Panel/Container/ShareIcon0"));   // Facebook: the share completes
		Assert.Null(Ui("ShareBarUI/Panel"));
		TapBox();                                                // "shared"
		Player.Run(3f);                                          // the poster count rolls up
		// The shown count must match the count sent with 23-02 once the roll-up ends.
		int poles = (int)Seen("23-02").Single().Body;
		Assert.Equal(poles.ToString(), Text("ShowAdUI/Panel/board/txtNum"));
		Assert.True(Proxy<PromotionProxy>("proxy_promotion").IsContainsSickAd("Sick1"));
		Tap("ShowAdUI/Panel/ClickBg");
		Assert.Single(Seen("11-71"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheHudCameraShotIsSharedFromTheSceneShotScreen() {
		TutorialDone();
		Watch("11-78");
		Proxy<SickroomProxy>("proxy_sickroom").ChangeSickroomStatus("Sickroom1", SickroomStatusVO.WORKING);
		DoctorProxy doctors = Proxy<DoctorProxy>("proxy_doctor");
		Game.SendNotification("09-05", doctors.GetDoctorById(doctors.HIRED_DOCTORS[0]), "Sickroom1");   // a doctor at work
		Player.Run(1f);
		UICamera.Tap(Object.FindObjectsOfType<Patient>().First().gameObject);   // a patient: the HUD's camera button
		Player.Step();
		Tap("HudUI/CameraBtn");
		Player.Run(1.5f);
		// The date shows month and day without leading zeros.
		Assert.Equal(System.DateTime.Now.ToString("yyyy.M.d"), Text("SceneShotUI/Panel/TimeTxt"));
		Tap("SceneShotUI/Panel/btnOk");
		Player.Run(1f);
		Assert.Equal("ST", Seen("11-78").Single().Body);
		// Exactly two share icons, in this order.
		Assert.Equal(new[] { "fb", "tw" }, Ui("ShareBarUI/Panel/Container").GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
		UICamera.Tap(Ui("ShareBarUI/Panel/Container/ShareIcon1"));   // Twitter: no app here, the share ends cancelled
		Assert.Null(Ui("ShareBarUI/Panel"));
		Player.Run(0.1f);
		// Escape closes the scene shot screen once the share bar is gone.
		Input.PressKey(KeyCode.Escape);
		Player.Step();
		Assert.Null(Ui("SceneShotUI/Panel"));
		Assert.Empty(Errors);
	}
}
