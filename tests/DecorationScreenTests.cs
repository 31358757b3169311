using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The decoration (BuildUncle), pill box, gift box and lottery screens, opened from the map and the menu and tapped as
/// a player taps them.
/// </summary>
public class DecorationScreenTests : GameTest
{
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	PatientGiftProxy Gifts { get { return Proxy<PatientGiftProxy>("proxy_patient_gift"); } }

	static bool Shown(string path) { GameObject go = Ui(path); return go != null && go.activeInHierarchy; }

	[Fact]
	public void TheGiftBoxSpendsAGiftOnTheLotteryAndItsPrizeIsGiven() {
		TutorialDone();
		Gifts.AddGift("Gift2", false);                                          // its drop group gives a small book
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnGiftBox");
		const string GIFT = "GiftBoxUI/Panel/Scroll View/Item1";
		Assert.Equal("1", Text(GIFT + "/numobj/num"));
		Tap(GIFT);                                                              // selects it
		Assert.Equal(1, Gifts.GetGiftNum("Gift2"));
		Tap(GIFT);                                                              // uses it
		Assert.Equal(0, Gifts.GetGiftNum("Gift2"));
		Assert.False(Shown("GiftBoxUI"));
		int books = Profile.m_intellectBookSmall + Profile.m_strengthBookSmall;
		Tap("LotteryUI/Panel/btnOpen");
		string prize = Text("LotteryUI/Panel/txtReward");
		Tap("LotteryUI/Panel/btnOk");
		Assert.Equal(books + 1, Profile.m_intellectBookSmall + Profile.m_strengthBookSmall);
		Assert.Contains(prize, Text("GiftMessageBoxUI/txtInfo"));
		Assert.False(Shown("LotteryUI"));
		Assert.True(Shown("GiftBoxUI"));
		Assert.Equal("0", Text(GIFT + "/numobj/num"));
		Assert.Empty(Errors);
	}
}
