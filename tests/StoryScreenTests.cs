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

	string m_otherDevice;

	public override void Dispose() {
		WebCamTexture.ShowToCamera(new Color32[640 * 480], 640, 480);
		base.Dispose();
		if (m_otherDevice != null) System.IO.Directory.Delete(m_otherDevice, true);
	}

	const string ITEM = "AchievementUI/Panel/AchievementContainer/AchievementItem1/";     // "Unlock 1 sickroom."

	[Fact]
	public void AnAchievementGrowsOnItsTriggerAndItsRewardIsClaimedOnce() {
		TutorialDone();
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnAchievement");
		Assert.Equal("0/1", Text(ITEM + "expBar/txtExp"));
		Assert.False(Ui(ITEM + "btnGet").GetComponent<UIButton>().isEnabled);

		Game.SendNotification("07-01");                          // the scanner unlocks Sickroom1 (ScanerMediator)
		Game.SendNotification("06-02", null, "Sickroom1");       // its build (OperateSickroomMediator): 22-01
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

		Timeline.UnlockStoryNode("StoryItem2");
		OpenTimeline();
		float gem = Profile.m_gem;
		Tap(TL + "RewardInfo/btnGetReward");
		Assert.Equal(gem + 5, Profile.m_gem);
		Assert.Null(Ui(TL + "RewardInfo"));
		Tap(TL + "nodeStory1");                                  // the node's page
		Assert.Equal("The Old Diary", Text("StoryNodeDetailUI/Panel/txtNodeName"));
		Assert.Contains("spy dog", GameObject.FindObjectOfType<StoryNodeItemDetail>().Labels[0].text);
		Assert.Empty(Errors);
	}

	/// <summary>The story node's QR as StoryNodeDetail shows it (18-05 GenStoryNodeQRCmd -> 11-40), as pixels.</summary>
	Texture2D ShownQR(string node) {
		Timeline.UnlockStoryNode(node);
		Watch("11-40");
		OpenTimeline();
		Tap(TL + "nodeStory0");
		Tap("StoryNodeDetailUI/Panel/btnShowQR");
		TapBox();                                                // offline: the device's own clock
		Player.Step();
		string text = Seen("11-40").Single().Type;
		return Antares.QRCode.QRCodeProcessor.Encode(text, 256, 256, Antares.QRCode.ErrorCorrectionLevel.L, "ISO-8859-1");
	}

	/// <summary>This device stops; another one, with a returning player, starts on its own data folder.</summary>
	void OtherDevice() {
		string other = m_otherDevice = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hospital-tests", System.Guid.NewGuid().ToString("N"));
		Quit();
		Game.DestroyGame();
		Game = Host.GameScene.Start(other);
		Player.Run(0.5f);
		Profile.m_tutorialSetFinish[1] = 100;
		Quit();
		Game.DestroyGame();
		Game = Host.GameScene.Start(other);
		Player.Run(0.5f);
	}

	/// <summary>The timeline's scan: the camera sees that picture until the scanner reads it.</summary>
	void Scan(Texture2D picture) {
		WebCamTexture.ShowToCamera(picture.GetPixels32(), picture.width, picture.height);
		Timeline.UnlockTimeline();
		OpenTimeline();
		Tap("TimelineUI/Panel/btnScanQR");
		TapBox();
		Player.Step();
		Assert.NotNull(Ui("QRScan/Panel/CameraTex"));
		Watch("11-43");
		for (int i = 0; i < 100 && Seen("11-43").Count == 0; i++) { System.Threading.Thread.Sleep(20); Player.Run(0.5f); }
		Assert.Single(Seen("11-43"));                            // the scanner read a code and closed
	}

	[Fact]
	public void AStoryNodesQRScannedOnAnotherDeviceUnlocksItThere() {
		TutorialDone();
		Texture2D qr = ShownQR("StoryItem1");
		OtherDevice();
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
		Scan(Antares.QRCode.QRCodeProcessor.Encode("https://example.com/hello", 256, 256, Antares.QRCode.ErrorCorrectionLevel.L, "ISO-8859-1"));
		Player.Run(1f);
		Assert.Empty(Seen("18-06"));
		Assert.Equal("This QR code is not valid.", Text("MessageBoxUI/txtInfo"));   // the redeem server knows no such code
		Assert.NotNull(Ui("QRScan/Panel"));                      // the scanner opens again for another try
		Assert.Empty(Timeline.UNLOCKED_STORY_NODE);
		Assert.Empty(Errors);
	}
}
