using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>What the channel's remote config (as the CDN serves it) opens to a player: patients' gifts.</summary>
public class ConfigTests : GameTest
{
	[Fact]
	public void ACuredPatientCarriesAGiftThatATapPutsInTheGiftBox() {
		TutorialDone();
		Watch("06-27");
		SickroomProxy rooms = Proxy<SickroomProxy>("proxy_sickroom");
		rooms.ChangeSickroomStatus("Sickroom1", SickroomStatusVO.WORKING);
		DoctorProxy doctors = Proxy<DoctorProxy>("proxy_doctor");
		Game.SendNotification("09-05", doctors.GetDoctorById(doctors.HIRED_DOCTORS[0]), "Sickroom1");   // the dispatch screen's send
		Patient patient = null;
		// Each round moves profile time back by one maximum therapy time so a patient is cured.
		// The loop stops at the first patient with a gift, for at most 10 rounds.
		for (int i = 0; i < 10 && patient == null; i++) {
			Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.m_time -= rooms.GetPerPatientMaxTherapyTime("Sickroom1");   // a patient's time passes
			Player.Run(1f);
			patient = Object.FindObjectsOfType<Patient>().FirstOrDefault(p => p.m_hasGift);     // a gift over its head
		}
		string gift = patient.m_patientVO.m_collectibleGiftID;
		UICamera.Tap(patient.gameObject);
		Player.Step();
		Assert.Equal(gift, Seen("06-27").Single().Type);
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnGiftBox");
		Assert.Equal("Collected: 50%", Text("GiftBoxUI/Panel/txtColliect"));
		Assert.Empty(Errors);
	}
}
