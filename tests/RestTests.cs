/*
 * Checks scene components that sit outside the game's screens. Each cheat detector's Report goes
 * out as a 17-01 analytics event named for that detector. ChannelActive leaves only the current
 * channel's object active. The debug panel's buttons open the panel and make the spy dog
 * available, and no unit-test tool is present in the scene.
 */
using System.Linq;
using CodeStage.AntiCheat.Detectors;
using UnityEngine;
using Xunit;

/// <summary>The scene components and tools: cheat detectors, channel switches, the debug panel, the unit-test tool.</summary>
public class RestTests : GameTest
{
	[Fact]
	public void ADetectedSpeedHackOrTamperedValueGoesOutAsAnAnalyticsEvent() {
		Watch("17-01");
		GameObject detectors = GameObject.Find("CheatDetectors");
		detectors.GetComponent<SpeedHackDetector>().Report();
		detectors.GetComponent<ObscuredCheatingDetector>().Report();
		// The events come in report order, speed hack first.
		Assert.Equal(new[] { "SpeedHackCheat", "ObscuredCheat" }, Seen("17-01").Select(n => ((EventsInfo)n.Body).m_action));
		Assert.Empty(Errors);
	}

	[Fact]
	public void OnlyTheCurrentChannelsObjectStaysOn() {
		GameObject root = new GameObject("ChannelActive");
		// The root starts inactive so the fields can be set first; in Unity a component added to
		// an inactive object does not wake until the object is activated.
		root.SetActive(false);
		ChannelActive channels = root.AddComponent<ChannelActive>();
		channels.iOS = new GameObject("iOS");
		channels.GooglePlay = new GameObject("GooglePlay");
		// GooglePlay starts off and iOS on, so the check shows that both objects were switched
		// rather than left as they were.
		channels.GooglePlay.SetActive(false);
		root.SetActive(true);                                                   // this device's channel is GooglePlay
		Assert.Equal((false, true), (channels.iOS.activeSelf, channels.GooglePlay.activeSelf));
	}

	[Fact]
	public void TheDebugPanelOpensAndItsButtonCallsTheSpyDog() {
		GameObject panel = new GameObject("DebugPanel");                        // the Debug scene's objects
		DebugCore core = panel.AddComponent<DebugCore>();
		core.m_btnOpenDebugPanel = new GameObject("btnOpen");
		// The handlers are wired by method name, as the scene does it, so each tap runs
		// DebugCore's own method.
		core.m_btnOpenDebugPanel.AddComponent<UIButton>().onClick.Add(new EventDelegate(core, "onOpenDebugPanel"));
		core.m_debugPanel = new GameObject("Panel");
		core.m_debugPanel.SetActive(false);
		GameObject spy = new GameObject("btnSpy");
		spy.transform.SetParent(core.m_debugPanel.transform);
		spy.AddComponent<UIButton>().onClick.Add(new EventDelegate(core, "onShowSpyDog"));

		UICamera.Tap(core.m_btnOpenDebugPanel);
		// Opening the panel also hides the button that opened it.
		Assert.Equal((true, false), (core.m_debugPanel.activeSelf, core.m_btnOpenDebugPanel.activeSelf));
		UICamera.Tap(spy);
		ProfileVO profile = Proxy<ProfileProxy>("proxy_profile").PROFILE_VO;
		Assert.True(profile.m_spyDogAvailable);
		// The dog's appear time is set to the profile's current time.
		Assert.Equal(profile.m_time, profile.m_dogAppearTime);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheUnitTestToolStaysOffWithoutUniTest() {
		Assert.Empty(Object.FindObjectsOfType<UniTestTool>());
	}
}
