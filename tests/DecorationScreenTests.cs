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

	/// <summary>The pill box open on its list, as the drug shop's tap (DragShop.onClick) opens it, with 8 of Gift1.</summary>
	PillProxy OpenPillBox() {
		TutorialDone();
		for (int i = 0; i < 8; i++) Gifts.AddGift("Gift1", false);
		Game.SendNotification("05-06");
		Player.Step();
		return Proxy<PillProxy>("proxy_pill");
	}

	[Fact]
	public void ThePillBoxResearchesAPillFromFourGiftsAndMakesItAgainFromItsFormula() {
		PillProxy pills = OpenPillBox();
		Tap("PillBoxUI/PillSelect/btnOk");
		for (int i = 0; i < 4; i++) Tap("PillBoxUI/PillResearch/ScrollView1/Item0");
		Assert.Equal("(4/4)", Text("PillBoxUI/PillResearch/formulaNumber"));
		Tap("PillBoxUI/PillResearch/btnResearch");
		Player.Run(2.5f);
		Assert.Equal(4, Gifts.GetGiftNum("Gift1"));
		PillVO pill = pills.GetPillList().Single(p => p.m_name == Text("PillBoxUI/PillResult/pillName"));
		int count = pills.GetPillCount(pill.m_id);
		Assert.Equal(count.ToString(), Text("PillBoxUI/PillResult/labelNum"));
		Tap("PillBoxUI/PillResult/btnSave");
		Assert.Equal(new[] { "Gift1", "Gift1", "Gift1", "Gift1" }, pills.GetPillFormula(pill.m_id));
		Assert.False(Shown("PillBoxUI/PillSelect/btnOk"));                       // researching again waits
		Tap("PillBoxUI/PillSelect/Scroll View/Item" + pills.GetPillList().IndexOf(pill));
		Tap("PillBoxUI/PillResearch/btnMake");
		Player.Run(2.5f);
		Assert.Equal(0, Gifts.GetGiftNum("Gift1"));
		Assert.Equal(count + int.Parse(Text("PillBoxUI/PillResult/labelNum")), pills.GetPillCount(pill.m_id));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ThePillResearchTimeIsSkippedForGems() {
		PillProxy pills = OpenPillBox();
		pills.SetResearchTime(Profile.m_time);                                    // researched just now
		Game.SendNotification("05-06");
		Player.Step();
		float gems = Profile.m_gem;
		Tap("PillBoxUI/PillSelect/btnInRest");
		TapBox();
		Player.Step();
		Assert.True(Profile.m_gem < gems);
		Assert.Equal(0, pills.GetResearchTime());
		Assert.True(Shown("PillBoxUI/PillSelect"));
		Assert.Empty(Errors);
	}
}
