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
}
