using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// host/'s touch screen and renderer: what a tap reaches and the paths that `screen` prints for it.
/// </summary>
public class HostTests : GameTest
{
	[Fact]
	public void TheScreenListsWhatATapReachesEachOfOneNameByItsOwnPath() {
		TutorialDone();
		foreach (string room in new[] { "Sickroom1", "Sickroom2" })
			Proxy<SickroomProxy>("proxy_sickroom").ChangeSickroomStatus(room, SickroomStatusVO.WORKING);
		Quit();
		Game.DestroyGame();
		Start();
		Watch("02-01", MsgEnums.MSG_CLOSE_CARINFO);
		string screen = Host.Screenshot.Text();
		Assert.Contains("button HospitalScene/Map/MapRegion-0/_items/SickroomCenter[2]\n", screen);
		Host.Program.Do("tap HospitalScene/Map/MapRegion-0/_items/SickroomCenter[2]");
		Assert.Equal("Sickroom2", Seen("02-01").Single().Type);
		Assert.DoesNotContain("EastWorldCamera", screen);                      // the East map's camera is off
		Host.Program.Do("tap EastWorldCamera/EastWorldObjMgr/City1");
		Assert.Empty(Seen(MsgEnums.MSG_CLOSE_CARINFO));
		Assert.Empty(Errors);
	}
}
