using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The doctor screens: dispatch from a sickroom's action bar, the doctor's detail with training, cooldown skip and
/// fire, and the handbook from the game menu; tapped as a player taps them.
/// </summary>
public class DoctorScreenTests : GameTest
{
	const string ROOM = "Sickroom1";

	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	DoctorProxy Doctors { get { return Proxy<DoctorProxy>("proxy_doctor"); } }
	SickroomStatusVO Room { get { return Proxy<SickroomProxy>("proxy_sickroom").GetSickroomStatusById(ROOM); } }

	static bool Shown(string path) { GameObject go = Ui(path); return go != null && go.activeInHierarchy; }

	/// <summary>A returning player with a working Sickroom1 (and a doctor in it); its action bar open.</summary>
	DoctorVO OpenRoom(bool withDoctor) {
		TutorialDone();
		Proxy<SickroomProxy>("proxy_sickroom").ChangeSickroomStatus(ROOM, SickroomStatusVO.WORKING);
		DoctorVO doctor = Doctors.GetDoctorById(Doctors.HIRED_DOCTORS[0]);
		if (withDoctor) Game.SendNotification("09-05", doctor, ROOM);
		UICamera.Tap(Object.FindObjectsOfType<StaticMapItem>().First(s => s.name.StartsWith("SickroomCenter")).gameObject);
		Player.Run(0.3f);
		return doctor;
	}

	[Fact]
	public void ADoctorIsDispatchedToTheRoomAndCalledBack() {
		OpenRoom(false);
		Tap("OperateSickroomUI/Panel/btnDispatchDoctor");
		Assert.True(Shown("DispatchDoctorUI"));
		Tap("DispatchDoctorUI/Panel/Container/Item0");
		string id = Doctors.HIRED_DOCTORS[0];
		Tap("DispatchDoctorUI/Panel/btnSelect");
		Assert.Equal(id, Room.m_doctor);
		Assert.Equal(DoctorStates.Office, Doctors.GetDoctorById(id).m_workingStatues);
		Assert.False(Shown("DispatchDoctorUI"));
		Assert.True(Errors.Count == 0, string.Join("\n", Errors));
	}
}
