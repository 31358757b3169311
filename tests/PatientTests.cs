using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The patient jobs: making patients (05-01, 05-05) and doctor sprites (09-06), sending a patient home (03-02) and a
/// tap on a patient (05-02), each as its command leaves the map and the proxies.
/// </summary>
public class PatientTests : GameTest
{
	/// <summary>
	/// Each of these properties looks its proxy up again on every use.
	/// </summary>
	BridgeProxy Bridge { get { return Proxy<BridgeProxy>("proxy_bridge"); } }
	HospitalProxy Hospital { get { return Proxy<HospitalProxy>("proxy_hospital"); } }
	SickroomProxy Sickrooms { get { return Proxy<SickroomProxy>("proxy_sickroom"); } }

	/// <summary>A patient for the room's sickness, as the reception and the rooms ask for one.</summary>
	Patient NewPatient(string sickroomId, string where = "Hospital") {
		// The first argument is the layer name the patient is put on, the second the room.
		Game.SendNotification("05-01", where, sickroomId);
		// Read straight after the send: the command has set it by then.
		return Bridge.CREATED_PATIENT;
	}

	[Fact]
	public void APatientIsMadeForItsRoomsSicknessAndComesBackCleanFromThePool() {
		Patient patient = NewPatient("Sickroom2");

		Assert.Equal("Patient2", patient.m_patientVO.m_id);                    // Sickroom2 treats Sick2, Patient2's
		Assert.Equal(("Sickroom2", false, false), (patient.m_sickroomId, patient.m_isFirstPatient, patient.IS_VIP));
		Assert.Equal(LayerMask.NameToLayer("Hospital"), patient.gameObject.layer);
		Assert.True(patient.m_disVipNodes.Single().activeSelf);                 // satisfaction 0: never a VIP
		Assert.False(patient.m_vipNodes.Single().activeSelf);
		// The walking speed is random; every patient made here lands within 525 to 875.
		Assert.InRange(patient.m_velocity, 525f, 875f);
		Assert.False(string.IsNullOrEmpty(patient.m_name));

		patient.AddGiftEmoji();                                                 // treated, with a gift over its head
		GameObject emoji = patient.m_finishEmojiObject;
		// DestroySelf hands the patient back to the pool. The next NewPatient gets the same
		// object, and the asserts after it check that the emoji, gift and room were reset.
		patient.DestroySelf();                                                  // it walked off the map
		Patient again = NewPatient("Sickroom1");

		Assert.Same(patient, again);                                            // the pool's patient, made over
		Assert.Equal(("Patient1", "Sickroom1"), (again.m_patientVO.m_id, again.m_sickroomId));
		Assert.Equal(0, again.GetComponent<StaticItemPopEmoji>().m_popNode.childCount);
		Assert.False(emoji.activeSelf);
		Assert.Null(again.m_finishEmojiObject);
		Assert.False(again.m_hasGift);

		// The pooled patient is still in use, so a second object is made.
		Patient card = NewPatient("Sickroom1", "GameUI");                      // the sick history's picture
		Assert.NotSame(again, card);
		Assert.Equal(LayerMask.NameToLayer("GameUI"), card.gameObject.layer);
		Assert.False(card.LITE_MODE);                                           // drawn in full, not as a head icon
		Assert.True(card.m_normalLook.activeSelf);
		Assert.False(card.m_liteLook.activeSelf);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AComfortableRoomGetsVipsWhoAreAnnouncedUntilOneIsFound() {
		Watch("17-05");
		SickroomStatusVO status = Sickrooms.GetSickroomStatusById("Sickroom1");
		// At 10 %, about 20 patients are needed for two VIPs.
		status.m_satisfaction = Sickrooms.GetSickroomById("Sickroom1").m_maxSatisfaction;   // 10% of patients are VIPs
		List<Patient> patients = new List<Patient>();
		// Capped at 200 so a bad run of random draws ends the loop rather than hanging the test.
		while (patients.Count(p => p.IS_VIP) < 2 && patients.Count < 200)
			patients.Add(NewPatient("Sickroom1"));

		List<Patient> vips = patients.Where(p => p.IS_VIP).ToList();
		Assert.Equal(2, vips.Count);
		Assert.All(vips, p => Assert.True(p.m_vipNodes.Single().activeSelf));
		Assert.All(vips, p => Assert.False(p.m_disVipNodes.Single().activeSelf));
		Assert.Equal(new[] { "A VIP patient has arrived!", "A VIP patient has arrived!" }, Seen("17-05").Select(n => n.Type));

		Game.SendNotification("05-02", true, "Sickroom1");                     // a VIP is tapped: found
		Patient vip = null;
		// Same cap. The assert below catches the case where no VIP came.
		for (int i = 0; i < 200 && vip == null; i++) {
			Patient p = NewPatient("Sickroom1");
			if (p.IS_VIP) vip = p;
		}
		Assert.NotNull(vip);
		// Once a VIP has been found, later VIPs are not announced.
		Assert.Equal(2, Seen("17-05").Count);                                   // no more news of VIPs
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheFirstPatientOfANewRoomShowsASurpriseAndAFingerAndCanBeTapped() {
		Patient plain = NewPatient("Sickroom2");
		// The collider is switched off before pooling, so the enabled collider asserted below
		// shows the first-patient path turns it back on.
		plain.EnableCollider(false);                                            // it lay on the treatment bed
		plain.DestroySelf();

		Game.SendNotification("05-05", null, "Sickroom2");                     // as SickroomMediator.showFirstPatient
		Patient first = Bridge.CREATED_PATIENT;

		Assert.Same(plain, first);
		Assert.Equal(("Patient2", "Sickroom2"), (first.m_patientVO.m_id, first.m_sickroomId));
		Assert.True(first.m_isFirstPatient);
		Assert.False(first.IS_VIP);
		Assert.Equal(string.Empty, first.m_name);
		Assert.True(first.GetComponent<BoxCollider2D>().enabled);
		Assert.Same(first.transform, first.m_notation.transform.parent);
		Assert.Equal("surprise", first.m_notation.m_emojSprite.sprite.name);
		Assert.NotNull(first.transform.Find("HandClick(Clone)"));
		Assert.InRange(first.m_velocity, 525f, 875f);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ATreatedPatientWalksOutByTheNearerWayAndLeavesTheMap() {
		var room = Game.RetrieveMediator("mediator_sickroom_Sickroom1") as SickroomMediator;
		StaticItemVO bed = room.m_staticItems.First(i => i.STATIC_ITEM_VO.m_type == 11).STATIC_ITEM_VO;
		Patient patient = NewPatient("Sickroom1");
		// Placed on the bed's tile, where a treated patient starts from.
		Hospital.TILE_MAP.AddMoveableItem(patient, new WaittingArea(bed.m_x, bed.m_y));
		patient.EnableCollider(false);                                          // on the bed it can't be tapped

		Game.SendNotification("03-02", patient);                               // as SickroomMediator.onFinishPatient
		Assert.True(patient.IDLE_IS_DEATH);
		Assert.True(patient.GetComponent<BoxCollider2D>().enabled);
		Player.Step();
		// the street exit (18,18) is 15 steps from the exit path (6,15) and 16 from the entrance (5,15)
		Assert.Same(Hospital.PATH_EXIT.Single(), patient.CUR_DEST);
		// Capped at 600 frames in case the patient never reaches the exit path.
		for (int i = 0; i < 600 && patient.CUR_DEST == Hospital.PATH_EXIT[0]; i++) Player.Step();
		Assert.Same(Hospital.EXITS.Single(), patient.CUR_DEST);
		// Ten seconds is enough to walk off the map and be pooled.
		Player.Run(10f);
		Assert.DoesNotContain(patient, Hospital.TILE_MAP.m_moveableItems);     // gone, back to the pool
		Assert.False(patient.gameObject.activeSelf);

		Hospital.PATH_ENTER = null;                                             // a map without the hospital's paths
		Patient other = NewPatient("Sickroom1");
		Hospital.TILE_MAP.AddMoveableItem(other, new WaittingArea(bed.m_x, bed.m_y));
		Game.SendNotification("03-02", other);
		Player.Step();
		Assert.Same(Hospital.EXITS.Single(), other.CUR_DEST);                   // straight to the street
		Assert.True(other.IDLE_IS_DEATH);
		Assert.Equal(new[] { "out cache" }, Errors);                            // PathCache: a route it keeps no table for
	}

	[Fact]
	public void ATappedPatientStandsForThePhotoAndTheFocusedRoomLetsGo() {
		Watch("22-01", "01-19");
		Patient patient = NewPatient("Sickroom1");
		// A random entry plus the entry path, so the patient is moving when tapped and the pause
		// below can be seen.
		Hospital.TILE_MAP.AddMoveableItem(patient, Hospital.GetRandomEntry());
		patient.AddDest(Hospital.PATH_ENTER);                                   // walking in, as the reception sends it
		Player.Run(0.2f);
		Game.SendNotification("02-04", null, "Sickroom1");                     // a room is in focus
		// 2 while a room is in focus; the tap sets it back to 0.
		Assert.Equal(2, Hospital.MAP_MODE);

		// Set before 05-02, as Patient.onClk does, since the command reads the current patient.
		Bridge.CURRENT_PATIENT = patient;                                       // as Patient.onClk
		Game.SendNotification("05-02", patient.IS_VIP, patient.m_sickroomId);

		Assert.Equal(0, Hospital.MAP_MODE);                                     // the room's focus is let go
		var trigger = Seen("22-01").Single().Body as MissionTriggerVO;
		Assert.Equal((22, 1), (trigger.m_type, trigger.m_intParam));
		var at = Seen("01-19").Single().Body as WaittingArea;                   // the HUD's camera button shoots there
		Vector3 pop = patient.GetComponent<StaticItemPopEmoji>().m_popNode.localPosition;
		// The photo spot is the patient's tile plus its pop node's local offset.
		Assert.Equal((patient.X, patient.Y, pop.x, pop.y), (at._x, at._y, at._offsetX, at._offsetY));
		Assert.Equal(patient.gameObject.name, Seen("01-19").Single().Type);
		Vector3 standing = patient.transform.localPosition;
		// Still after 1.8 s and moved after 2.3 s, which brackets the 2 s stand.
		Player.Run(1.8f);
		Assert.Equal(standing, patient.transform.localPosition);                // it stands still for 2 s
		Player.Run(0.5f);
		Assert.NotEqual(standing, patient.transform.localPosition);             // then walks on
		Assert.Empty(Errors);
	}

	[Fact]
	public void AFoundVipCompletesTheRoomsVipMissionOnceButNotInDecorationMode() {
		Watch("05-03", "11-17", "10-23", "22-01");
		SickroomStatusVO status = Sickrooms.GetSickroomStatusById("Sickroom1");
		// In decoration mode a found VIP changes nothing and sends nothing: m_seen stays empty.
		Game.SendNotification("02-13", null, "no_item");                       // the decoration screen edits the map
		Game.SendNotification("05-02", true, "Sickroom1");
		Assert.False(status.m_foundVIP);
		Assert.Empty(m_seen);

		Game.SendNotification("02-14");                                         // back from decorating
		Game.SendNotification("05-02", true, "Sickroom1");                     // as ClickSickroomCmd for a VIP in the room
		Assert.True(status.m_foundVIP);
		Assert.Equal("Sickroom1", Seen("05-03").Single().Type);                 // its mission A asks for a VIP
		// Finding the VIP earns the room its first star.
		Assert.Equal(1, status.m_star);
		Assert.Equal("Sickroom1", Seen("10-23").Single().Type);
		var box = Seen("11-17").Single().Body as MsgBoxInfo;
		Assert.Equal(("VIP found", "You found the VIP patient of Flu Ward!"), (box.m_title, box.m_info));

		// Already found, so nothing new is sent.
		Game.SendNotification("05-02", true, "Sickroom1");                     // another VIP: nothing new
		Assert.Single(Seen("05-03"));
		Assert.Single(Seen("11-17"));
		Assert.Empty(Seen("22-01"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ADoctorSpriteIsDressedFromItsDoctor() {
		DoctorVO vo = Proxy<DoctorProxy>("proxy_doctor").GetDoctorById("InitGiftDoctor1");
		Game.SendNotification("09-06", vo.m_id, "Prefabs/Doctor/Doctor");      // as SickroomMediator.refreshDoctor
		Doctor doctor = Bridge.CREATED_DOCTOR;

		Assert.Equal("InitGiftDoctor1", doctor.m_doctorId);
		Assert.Equal(LayerMask.NameToLayer("Hospital"), doctor.gameObject.layer);
		// Arm and foot appear twice because the left and right sprites both come from the one
		// field.
		Assert.Equal(new[] { vo.m_face, vo.m_avatarBody, vo.m_avatarArm, vo.m_avatarArm, vo.m_avatarFoot, vo.m_avatarFoot,
				vo.m_avatarHeadOrnaments, vo.m_avatarBodyOrnaments, vo.m_ear, vo.m_whitePattern, vo.m_tailPattern },
			new[] { doctor.m_face, doctor.m_body, doctor.m_lArm, doctor.m_rArm, doctor.m_lLeg, doctor.m_rLeg,
				doctor.m_headOrnament, doctor.m_bodyOrnament, doctor.m_ear, doctor.m_whiteColor, doctor.m_tailColor }.Select(r => r.sprite.name));
		Assert.Equal(NGUIText.ParseColor(vo.m_lightColor, 0), doctor.m_lightColor.color);
		// An alpha of 0 hides the dark layer.
		Assert.Equal(0f, doctor.m_darkColor.color.a);                           // he has no dark patches
		Assert.Equal(NGUIText.ParseColor(vo.m_whiteColor, 0), doctor.m_whiteColor.color);
		Assert.Equal(NGUIText.ParseColor(vo.m_tailBgColor, 0), doctor.m_tailBgColor.color);
		Assert.Equal(NGUIText.ParseColor(vo.m_tailColor, 0), doctor.m_tailColor.color);
		Assert.Equal((1f, 1f), (doctor.m_headOrnament.color.a, doctor.m_bodyOrnament.color.a));

		// Without a doctor id nothing is dressed and the face sprite stays null. The first doctor
		// is still in use, so a new one is made.
		Game.SendNotification("09-06", null, "Prefabs/Doctor/Doctor");         // no doctor named: left undressed
		Doctor plain = Bridge.CREATED_DOCTOR;
		Assert.NotSame(doctor, plain);
		Assert.Equal(string.Empty, plain.m_doctorId);
		Assert.Null(plain.m_face.sprite);
		Assert.Empty(Errors);
	}
}
