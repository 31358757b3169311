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
		Tap("MissionBoardUI/Panel/btnClose");                                   // the board of the mission done (the rooms built) closed
		Watch("02-01", MsgEnums.MSG_CLOSE_CARINFO);
		string screen = Host.Screenshot.Text();
		// Two SickroomCenter items share one name; the second is addressed as [2], and the newline
		// keeps this from matching a longer path.
		Assert.Contains("button HospitalScene/Map/MapRegion-0/_items/SickroomCenter[2]\n", screen);
		Host.Program.Do("tap HospitalScene/Map/MapRegion-0/_items/SickroomCenter[2]");
		Assert.Equal("Sickroom2", Seen("02-01").Single().Type);
		Assert.DoesNotContain("EastWorldCamera", screen);                      // the East map's camera is off
		Host.Program.Do("tap EastWorldCamera/EastWorldObjMgr/City1");
		// An object under a disabled camera takes no tap, so the watched notification never comes.
		Assert.Empty(Seen(MsgEnums.MSG_CLOSE_CARINFO));
		Assert.Empty(Errors);
	}

	[Fact]
	public void AWaitIsTimeOnTheDeviceSoItsRoomsWorkAndItsClockGoesOnAfterARestart() {
		TutorialDone();
		SickroomProxy rooms = Proxy<SickroomProxy>("proxy_sickroom");
		rooms.ChangeSickroomStatus("Sickroom1", SickroomStatusVO.WORKING);
		DoctorProxy doctors = Proxy<DoctorProxy>("proxy_doctor");
		Game.SendNotification("09-05", doctors.GetDoctorById(doctors.HIRED_DOCTORS[0]), "Sickroom1");
		// Do returns true even when the number cannot be read.
		Assert.True(Host.Program.Do("wait an hour"));                           // a mistyped number: the host goes on
		System.DateTime before = System.DateTime.Now;
		Host.Program.Do("wait 3600");
		// The wait moves DateTime.Now on by 3600 s, compared in hours to two decimals.
		Assert.Equal(1, (System.DateTime.Now - before).TotalHours, 2);
		Assert.Equal(SickroomStatusVO.HARVEST, rooms.GetSickroomStatusById("Sickroom1").m_status);     // the room's work is done
		Quit();
		Game.DestroyGame();
		Start();
		Assert.Null(Ui("mediator_lock_game_info/Panel"));                       // no time-cheat lock
		// Assert.All also passes when nothing was logged.
		Assert.All(Errors, e => Assert.Equal("out cache", e));                  // as the game logs a waiting line's each step
	}
}
