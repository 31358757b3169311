using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The East World: the city map entered from the HUD, its cities, cars and state, and the East screens.
/// </summary>
public class EastWorldTests : GameTest
{
	EastWorldMissionProxy East { get { return Proxy<EastWorldMissionProxy>("proxy_eastworld_mission"); } }
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	const string Map = "EastWorldCamera/EastWorldObjMgr/";

	/// <summary>A returning player whose East World is open (Sickroom13 built), entered from the HUD's big map.</summary>
	void Enter() {
		Proxy<SickroomProxy>("proxy_sickroom").ChangeSickroomStatus("Sickroom13", SickroomStatusVO.UNHARVEST);
		TutorialDone();
		Tap("HudUI/btnBigMap");
		Player.Run(1f);
	}

	[Fact]
	public void TheBigMapShowsTheCitiesCarsAndMissionsAndReturnLeadsBackToTheHospital() {
		Enter();
		Assert.True(East.m_isInEastWorld);
		Assert.NotNull(Ui("HudUI/EastWorldHudUI/btnReturn"));
		Assert.Equal("Bamboo Town", GameObject.Find(Map + "City1/ebind/cityName/txtName").GetComponent<TextMesh>().text);
		Assert.NotEmpty(East.EASTWORLDSAVE.m_missionStauts);                   // the first mission points
		Assert.NotNull(GameObject.Find(Map + "City1/ebind/Point") ?? GameObject.Find(Map + "City2/ebind/Point"));
		Player.Run(3f);
		Assert.InRange(Ui("EastWorldMainUI").transform.Cast<Transform>().Count(t => t.name.StartsWith("AiPath")), 1, 5);   // AI cars drive
		Watch("33-01");
		Tap("HudUI/EastWorldHudUI/btnReturn");
		Player.Run(1f);
		Assert.False(East.m_isInEastWorld);
		Assert.Single(Seen("33-01"));
		Assert.Null(Ui("EastWorldMainUI"));
		Assert.NotNull(Ui("HudUI/HospitalHudUI"));
		Assert.Empty(Errors);
	}
}
