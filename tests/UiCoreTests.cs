using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The message box, the mask behind popups and the back key, as the started game runs them.</summary>
public class UiCoreTests : GameTest
{
	/// <summary>
	/// Only one frame, so each assertion sees the state right after the key.
	/// </summary>
	static void Back() { Input.PressKey(KeyCode.Escape); Player.Step(); }

	[Fact]
	public void AMessageBoxShowsItsTextsItsButtonsRunTheirCallbacksAndTheNextBoxWaits() {
		TutorialDone();
		Watch("11-18", "17-01");
		ProfileVO profile = Proxy<ProfileProxy>("proxy_profile").PROFILE_VO;
		profile.m_beggarTicket = 1;
		// The beggar prompt at the end needs one ticket to spend.
		Game.SendNotification("17-02", null, ".^_^.");      // RatingCmd: rate us? (the back key can't close it)
		Game.SendNotification("09-23", BillboardType.NaughtyKitties);     // ClickBillboardCmd: visit the link? waits
		Player.Step();

		Assert.Equal((Localization.Get("text_119"), Localization.Get("text_120")), (Text("MessageBoxUI/txtTitle"), Text("MessageBoxUI/txtInfo")));
		Assert.NotNull(GameObject.Find("UI Root/Camera/MaskUI/DialogMask"));      // dimmed behind it
		Assert.True(Proxy<BridgeProxy>("proxy_bridge").HAS_POPUP_UI);
		// The rating box ignores the back key, so its text stays.
		Back();
		Assert.Equal(Localization.Get("text_120"), Text("MessageBoxUI/txtInfo"));

		TapBox("btnCancel");
		// Cancel closes the box with one 11-18 and sends no Rating event.
		Assert.Single(Seen("11-18"));
		Assert.DoesNotContain(Seen("17-01"), n => ((EventsInfo)n.Body).m_action == "Rating");
		// Lets the waiting billboard box open now that the first one is gone.
		Player.Step();
		Assert.Equal(Localization.Get("lzl_bill2"), Text("MessageBoxUI/txtInfo"));
		Back();                                             // closes it as Cancel
		// Back on this box acts like Cancel and raises a second 11-18.
		Assert.Equal(2, Seen("11-18").Count);
		Assert.Null(GameObject.Find("UI Root/Camera/MessageBoxUI"));
		Assert.False(Proxy<BridgeProxy>("proxy_bridge").HAS_POPUP_UI);

		Game.SendNotification("18-08", null, "true");       // PromptBeggarCmd: use the ticket?
		TapBox();
		Assert.Equal(0, profile.m_beggarTicket);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ATapOnTheMaskBehindAPopupClosesIt() {
		TutorialDone();
		Watch("11-29");
		UICamera.Tap(GameObject.Find("UI Root/Camera/HudUI/btnMenu"));
		Player.Step();
		Assert.True(GameObject.Find("UI Root/Camera/GameMenu").activeSelf);
		Assert.False(GestureMgr.Instance.m_dragReco.enabled);                 // the map is not dragged under it

		UICamera.Tap(GameObject.Find("UI Root/Camera/MaskUI/PopupMask"));
		Player.Run(0.5f);
		Assert.Single(Seen("11-29"));
		Assert.Null(GameObject.Find("UI Root/Camera/GameMenu"));
		Assert.Null(GameObject.Find("UI Root/Camera/MaskUI/PopupMask"));
		Assert.True(GestureMgr.Instance.m_dragReco.enabled);
		Assert.Empty(Errors);
	}
}
