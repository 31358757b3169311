/*
 * Tests for the doctor jobs (recruiting, hiring, dispatching, training, buying slots and the
 * doctor list). Each test sends a command notification with the body and type its screen would
 * send, then checks proxy state: profile coins and gems, the hired list, sickroom status and
 * doctor stats. Some commands open a message box first, and their effect only lands after Ok taps
 * it, so the Ok or Cancel call has to follow the send. Watched notifications are read back through
 * Seen, and every test ends by checking that Errors stayed empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The doctor jobs (job fair, training, dispatch, detail, handbook), sent as their screens send them.
/// </summary>
public class DoctorTests : GameTest
{
	/// <summary>
	/// Lists the notification names that the tests later read through Seen.
	/// </summary>
	public DoctorTests() {
		Watch("01-12", "11-17", "09-10", "09-11", "09-17", "10-05", "06-09");
	}

	/// <summary>
	/// Each property looks its proxy up again on every read, so a value read after a command shows
	/// the proxy's state at that moment.
	/// </summary>
	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	DoctorProxy Doctors { get { return Proxy<DoctorProxy>("proxy_doctor"); } }
	RecruitProxy Recruit { get { return Proxy<RecruitProxy>("proxy_recruit"); } }

	/// <summary>
	/// Ok taps the message box's default button, and Cancel taps its btnCancel.
	/// </summary>
	void Ok() { TapBox(); }
	void Cancel() { TapBox("btnCancel"); }

	/// <summary>
	/// Sets the gem count to exactly the given value by removing the current count first. For
	/// example, with 37 gems, SetGems(100) runs ReduceGem(37), leaving 0, then AddGem(100).
	/// </summary>
	void SetGems(float gems) { Proxy<ProfileProxy>("proxy_profile").ReduceGem(Profile.m_gem); Proxy<ProfileProxy>("proxy_profile").AddGem(gems); }

	[Fact]
	public void ARecruitRoundForCoinsBringsCandidatesAndOneIsHired() {
		HireTypeVO type = Recruit.GetHireTypeVoById("HireType1");
		double coin = Profile.m_coin;

		// Starting a round charges the hire type's coin cost up front and fills APPLICANT with
		// m_candidateCount doctors, each with a distinct ID prefixed by its group.
		Game.SendNotification("19-01", type, GameEvents.RECRUIT_USE_MONEY);      // StartRecruitCmd

		Assert.Equal(coin - type.m_hireCoinCost, Profile.m_coin);
		Assert.Equal("HireType1", Recruit.RECRUIT_STATUS.m_curRecruitId);
		Assert.Equal(Profile.m_time, Recruit.RECRUIT_STATUS.m_recruitStartTime);
		Assert.True(Recruit.InRecruit());
		List<DoctorVO> applicants = Recruit.APPLICANT.ToList();
		Assert.Equal(Profile.m_candidateCount, applicants.Count);
		Assert.All(applicants, d => Assert.StartsWith("DoctorH1_", d.m_uniqueID));
		Assert.Equal(applicants.Count, applicants.Select(d => d.m_uniqueID).Distinct().Count());

		DoctorVO hired = applicants[0];
		coin = Profile.m_coin;
		// Hiring is charged separately from the round: the doctor's own m_hirePrice comes off
		// afterwards, and the doctor moves from APPLICANT to the hired list.
		Game.SendNotification("09-04", hired, Recruit.RECRUIT_STATUS.m_curRecruitId);     // HireDoctorCmd

		Assert.Contains(hired.m_uniqueID, Doctors.HIRED_DOCTORS);
		Assert.Same(hired, Doctors.GetDoctorById(hired.m_uniqueID));
		Assert.Equal(DoctorStates.Idle, hired.m_workingStatues);
		Assert.Equal((int)DoctorVO.COMEFROM.PAIDORFREE, hired.m_comeFrom);
		Assert.Equal("HireType1", hired.m_comeFromID);
		Assert.DoesNotContain(hired, Recruit.APPLICANT);
		Assert.Equal(coin - hired.m_hirePrice, Profile.m_coin);
		Assert.Empty(Errors);
	}

	[Fact]
	public void HiringWithoutTheHirePriceIsRefused() {
		Game.SendNotification("19-01", Recruit.GetHireTypeVoById("HireType1"), GameEvents.RECRUIT_USE_MONEY);
		// Takes the priciest applicant and leaves one coin short of its price. UpdateCoin adds a
		// delta, so with 500 coins and a price of 120 the delta is -381 and 119 coins remain.
		DoctorVO applicant = Recruit.APPLICANT.OrderByDescending(d => d.m_hirePrice).First();
		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(applicant.m_hirePrice - 1 - (float)Profile.m_coin);
		double coin = Profile.m_coin;
		int hired = Doctors.HIRED_DOCTORS.Count;

		// The refusal must leave coins, the hired count and the applicant list untouched, and it
		// logs an error.
		Game.SendNotification("09-04", applicant, "HireType1");

		Assert.Equal(coin, Profile.m_coin);
		Assert.Equal(hired, Doctors.HIRED_DOCTORS.Count);
		Assert.Contains(applicant, Recruit.APPLICANT);
		Assert.Contains(Errors, e => e.Contains("no enough money"));
	}

	[Fact]
	public void ADispatchedDoctorWorksInTheRoomUntilCalledBackOrFired() {
		SickroomProxy sickrooms = Proxy<SickroomProxy>("proxy_sickroom");
		string roomId = sickrooms.SICKROOM_LIST[0].m_id;
		// This status object is held across every step, and each assertion below reads it again
		// after the next command.
		SickroomStatusVO status = sickrooms.GetSickroomStatusById(roomId);
		DoctorVO doctor = Doctors.GetDoctorById(Doctors.HIRED_DOCTORS[0]);

		Game.SendNotification("09-05", doctor, roomId);     // DispatchDoctorCmd

		Assert.Equal(doctor.m_id, status.m_doctor);
		Assert.Equal(DoctorStates.Office, doctor.m_workingStatues);
		Assert.Equal(roomId, sickrooms.GetSickroomWithDoctor(doctor.m_id));
		// The room's misdiagnosis rate is the value the static helper gives for this doctor and
		// this room's sickness.
		Assert.Equal(DispatchDoctorCmd.CalculateMisdiagnosisRate(doctor.m_id, sickrooms.SICKROOM_LIST[0].m_sickName), status.m_misdiagnosisRate);

		Game.SendNotification("09-05", null, roomId);       // the room's "empty" button
		Assert.Equal(string.Empty, status.m_doctor);
		Assert.Equal(DoctorStates.Idle, doctor.m_workingStatues);

		Game.SendNotification("09-05", doctor, roomId);
		// Clearing the seen notifications means the check below counts only the one sent by
		// firing. That notification carries the emptied room's ID as its type.
		m_seen.Clear();
		Game.SendNotification("09-03", null, doctor.m_id);  // FireDoctorCmd
		Assert.DoesNotContain(doctor.m_id, Doctors.HIRED_DOCTORS);
		Assert.Null(Doctors.GetDoctorById(doctor.m_id));
		Assert.Equal(string.Empty, status.m_doctor);
		Assert.Equal(roomId, Seen("06-09").Single().Type);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ADoctorBusyInAnotherRoomMovesOnlyOnConfirm() {
		SickroomProxy sickrooms = Proxy<SickroomProxy>("proxy_sickroom");
		string first = sickrooms.SICKROOM_LIST[0].m_id, second = sickrooms.SICKROOM_LIST[1].m_id;
		DoctorVO doctor = Doctors.GetDoctorById(Doctors.HIRED_DOCTORS[0]);
		Game.SendNotification("09-05", doctor, first);

		// The doctor is already in the first room, so this only opens a confirm box, and both
		// rooms stay as they were until Ok.
		Game.SendNotification("09-05", doctor, second);

		Assert.Single(Seen("11-17"));
		Assert.Equal(doctor.m_id, sickrooms.GetSickroomStatusById(first).m_doctor);
		Assert.True(string.IsNullOrEmpty(sickrooms.GetSickroomStatusById(second).m_doctor));

		Ok();
		Assert.Equal(string.Empty, sickrooms.GetSickroomStatusById(first).m_doctor);
		Assert.Equal(doctor.m_id, sickrooms.GetSickroomStatusById(second).m_doctor);
		Assert.Equal(DoctorStates.Office, doctor.m_workingStatues);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TrainingPaysAndRaisesTheDoctorAndGemsSkipTheCooldown() {
		DoctorVO doctor = Doctors.GetDoctorById(Doctors.HIRED_DOCTORS[0]);
		BridgeProxy bridge = Proxy<BridgeProxy>("proxy_bridge");
		TrainingVO training = Doctors.GetTrainById("Training1");
		double coin = Profile.m_coin;
		int popular = doctor.m_popular;

		Game.SendNotification("09-02", training, doctor.m_id);      // TrainingDoctorCmd

		Assert.Equal(coin - training.m_costCoin, Profile.m_coin);
		Assert.Equal(popular + bridge.POPULARITY_INC, doctor.m_popular);
		// The popularity gain is 0 on a failed training, twice m_upgradePopularity on a big
		// success and once it otherwise. With m_upgradePopularity at 5, that is 0, 10 or 5.
		Assert.Equal(bridge.TRANING_FAIL ? 0 : (bridge.TRANING_BIG_SUCCESS ? 2 : 1) * training.m_upgradePopularity, bridge.POPULARITY_INC);
		Assert.Equal(Profile.m_time, doctor.m_lastTrainingTime);
		Assert.Same(doctor, Seen("10-05").Single().Body);
		Assert.True(Doctors.GetRestTrainingCooldownTime(doctor.m_id) > 0);

		SetGems(100);
		float gem = Profile.m_gem;
		// The price is read before the skip, because it depends on the cooldown still left, and
		// the skip clears that cooldown.
		int price = Proxy<ProfileProxy>("proxy_profile").GetTimeCost(Doctors.GetRestTrainingCooldownTime(doctor.m_id));
		Game.SendNotification("09-16", null, doctor.m_id);      // InstantTrainingCmd: no ad, so the gem box
		Ok();

		Assert.Equal(0, doctor.m_lastTrainingTime);
		Assert.True(Doctors.GetRestTrainingCooldownTime(doctor.m_id) <= 0);
		Assert.Equal(gem - price, Profile.m_gem);
		Assert.Single(Seen("09-17"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TrainingAndItsCooldownSkipAreRefusedWithoutGems() {
		DoctorVO doctor = Doctors.GetDoctorById(Doctors.HIRED_DOCTORS[0]);
		Game.SendNotification("09-02", Doctors.GetTrainById("Training1"), doctor.m_id);
		double trained = doctor.m_lastTrainingTime;
		int popular = doctor.m_popular, intellect = doctor.m_intellect, strength = doctor.m_strength;
		// With no gems, Training3, which the comment below says costs 2 gems, brings the shop
		// offer instead of the training result.
		SetGems(0);
		m_seen.Clear();

		Game.SendNotification("09-02", Doctors.GetTrainById("Training3"), doctor.m_id);     // 2 gems
		Assert.Single(Seen("01-12"));
		Assert.Empty(Seen("10-05"));
		Cancel();                                           // no shop

		// Skipping the cooldown without gems also ends at the shop offer after Ok, which makes two
		// offers in all, while 09-17 still comes once.
		Game.SendNotification("09-16", null, doctor.m_id);
		Ok();
		Assert.Equal(2, Seen("01-12").Count);
		Assert.Single(Seen("09-17"));

		// The doctor's three stats and last training time are unchanged by either refusal.
		Assert.Equal(new[] { popular, intellect, strength }, new[] { doctor.m_popular, doctor.m_intellect, doctor.m_strength });
		Assert.Equal(trained, doctor.m_lastTrainingTime);
		Assert.Equal(0, Profile.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void GemsBuyADoctorSlotAndACandidate() {
		SetGems(100);
		int maxDoctor = Profile.m_maxDoctor, candidates = Profile.m_candidateCount;
		// The candidate price is read at the current count, before the purchase raises it.
		Price candidatePrice = Doctors.GetHireLimitPrice(candidates);

		Game.SendNotification("09-07");     // ExpandMaxDoctorCmd
		Assert.Equal(maxDoctor, Profile.m_maxDoctor);   // not before the OK
		Ok();
		Assert.Equal(maxDoctor + 1, Profile.m_maxDoctor);
		// The slot cost 60 of the 100 gems, leaving 40.
		Assert.Equal(40, Profile.m_gem);
		Assert.Single(Seen("09-11"));

		Game.SendNotification("09-09");     // ExpandHireLimitCmd
		Ok();
		Assert.Equal(candidates + 1, Profile.m_candidateCount);
		Assert.Equal(40 - candidatePrice._value, Profile.m_gem);
		// The 09-10 body is true when the purchase went through and false when it was refused.
		Assert.Equal(true, Seen("09-10").Single().Body);
		Assert.Empty(Errors);
	}

	[Fact]
	public void SlotsAndCandidatesAreRefusedWithoutGems() {
		SetGems(0);
		int maxDoctor = Profile.m_maxDoctor, candidates = Profile.m_candidateCount;

		// With no gems the slot purchase goes straight to the shop offer, and the box's title is
		// the text_225 string.
		Game.SendNotification("09-07");     // no confirm box: the shop offer (01-12) comes instead
		Assert.Single(Seen("01-12"));
		Assert.Equal(Localization.Get("text_225"), ((MsgBoxInfo)Seen("11-17").Single().Body).m_title);
		Cancel();
		Assert.Single(Seen("09-11"));

		Game.SendNotification("09-09");
		Ok();
		Assert.Equal(2, Seen("01-12").Count);
		Cancel();
		Assert.Equal(false, Seen("09-10").Single().Body);

		Assert.Equal(maxDoctor, Profile.m_maxDoctor);
		Assert.Equal(candidates, Profile.m_candidateCount);
		Assert.Equal(0, Profile.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AllDoctorInfoHoldsEveryHireGroupAndTheSpecialDoctors() {
		// The cached list is cleared so the command has to rebuild it. The checks below then need
		// unique IDs from both hire groups and the special doctors.
		Doctors.ALL_HIRED_UNHIRED_DOCTORS = null;

		Game.SendNotification("09-14");     // GetAllDoctorInfoCmd

		List<string> ids = Doctors.ALL_HIRED_UNHIRED_DOCTORS.Select(d => d.m_uniqueID).ToList();
		Assert.Equal(ids.Count, ids.Distinct().Count());
		Assert.Contains("DoctorH1_1", ids);                     // HireType1's group
		Assert.Contains("DoctorH2_1", ids);                     // HireType2's group
		Assert.Contains("DoctorTuiTu1_0_0", ids);               // DefaultDoctors_Sprcial
		Assert.Empty(Errors);
	}
}
