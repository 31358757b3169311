/*
 * These tests check the game's model rules directly. They call the proxies the started game
 * registered, and send notifications when a command should run, instead of tapping the UI. The
 * first test saves, reads and loads the save, then compares the result with the live lists. The
 * others cover spending coins and gems with their shortage codes, a sickroom that works only with
 * a doctor sent to it, hiring and removing a doctor, a disease scan paid for with research points,
 * and a mainline mission completed by its sub-mission triggers. Every test ends by asserting that
 * no error was logged.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>
/// The model-core rules, driven through the proxies (and commands) that the started game registered, on the game's
/// own settings data.
/// </summary>
public class ModelTests : GameTest
{
	[Fact]
	public void ASaveReadBackGivesTheSameProfileDoctorsAndSickrooms() {
		ProfileProxy profile = Proxy<ProfileProxy>("proxy_profile");
		SickroomProxy sickrooms = Proxy<SickroomProxy>("proxy_sickroom");
		DoctorProxy doctors = Proxy<DoctorProxy>("proxy_doctor");
		SaveDataProxy save = Proxy<SaveDataProxy>("proxy_save_data");
		SickroomVO room = sickrooms.SICKROOM_LIST[0];
		profile.UpdateCoin(room.m_buildingCoin);
		profile.AddGem(room.m_upgradeCost4);
		sickrooms.ChangeSickroomStatus(room.m_id, SickroomStatusVO.CONSTRUCTING);
		// The reference is kept before Load so the check below can tell that Load put a new object
		// in its place.
		AllSaveData saved = save.m_allSavedata;

		save.Save();
		save.Read();
		// Save writes the data, Read reads it back, and Load builds the model from it, in that
		// order. Load returns true when it succeeds.
		Assert.True(save.Load());

		AllSaveData loaded = save.m_allSavedata;
		// A different instance shows that the values compared below came back through the saved
		// form and are not the same object.
		Assert.NotSame(saved, loaded);
		Assert.Equal(saved.m_profileVO.m_coin, loaded.m_profileVO.m_coin);
		Assert.Equal(saved.m_profileVO.m_gem, loaded.m_profileVO.m_gem);
		// Each doctor is turned into one string of id, first name, rarity and status, so the two
		// sequences match only in the same order and with the same values.
		Assert.Equal(doctors.DOCTOR_LIST.Select(d => d.m_id + d.m_firstName + d.m_rare + d.m_workingStatues),
			loaded.m_doctors.Select(d => d.m_id + d.m_firstName + d.m_rare + d.m_workingStatues));
		Assert.Equal(sickrooms.SICKROOM_STATUS_LIST.Select(s => s.m_id + s.m_status + s.m_level + s.m_doctor),
			loaded.m_sickroomStatus.Select(s => s.m_id + s.m_status + s.m_level + s.m_doctor));
		Assert.Contains(loaded.m_sickroomStatus, s => s.m_id == room.m_id && s.m_status == SickroomStatusVO.CONSTRUCTING);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ProfileSpendsCoinsAndGemsAndRefusesWhenShort() {
		ProfileProxy profile = Proxy<ProfileProxy>("proxy_profile");
		SickroomProxy sickrooms = Proxy<SickroomProxy>("proxy_sickroom");
		string roomId = sickrooms.SICKROOM_LIST[0].m_id;
		// At level 0 the level-up cost is in coins. The gem price is built by hand from the same
		// room's upgradeCost4.
		Price coins = sickrooms.GetLevelUpCost(roomId);     // level 0: coins
		Price gems = new Price(sickrooms.SICKROOM_LIST[0].m_upgradeCost4, Price.PriceType.GEM);
		double coin = profile.PROFILE_VO.m_coin;
		float gem = profile.PROFILE_VO.m_gem;
		float used = profile.PROFILE_VO.m_useGemCount;
		Assert.True(coin >= coins._value);

		// IsMoneyInsufficient returns 0 when the price can be paid. As the asserts below show, it
		// returns 1 when coins are short and 2 when gems are short.
		Assert.Equal(0, profile.IsMoneyInsufficient(coins));
		profile.SpendMoney(coins);
		Assert.Equal(coin - coins._value, profile.PROFILE_VO.m_coin);
		// A price of the current coins plus the spent cost is always more than the player has, so
		// 1 is expected.
		Assert.Equal(1, profile.IsMoneyInsufficient(new Price((float)profile.PROFILE_VO.m_coin + coins._value)));

		// This step leaves the player one gem short. For example, with 30 gems and a cost of 20,
		// 30 - 20 + 1 = 11 is removed, which leaves 19.
		if (gem >= gems._value) profile.ReduceGem(gem - gems._value + 1);
		Assert.Equal(2, profile.IsMoneyInsufficient(gems));
		profile.AddGem(gems._value);
		gem = profile.PROFILE_VO.m_gem;
		Assert.Equal(0, profile.IsMoneyInsufficient(gems));
		profile.SpendMoney(gems);
		Assert.Equal(gem - gems._value, profile.PROFILE_VO.m_gem);
		// Spending gems also adds the amount to m_useGemCount. Spending coins, above, has no such
		// counter.
		Assert.Equal(used + gems._value, profile.PROFILE_VO.m_useGemCount);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AWorkingSickroomWithADoctorTreatsPatientsAndFillsTheHarvest() {
		SickroomProxy sickrooms = Proxy<SickroomProxy>("proxy_sickroom");
		DoctorProxy doctors = Proxy<DoctorProxy>("proxy_doctor");
		string roomId = sickrooms.SICKROOM_LIST[0].m_id;
		SickroomStatusVO status = sickrooms.GetSickroomStatusById(roomId);
		sickrooms.ChangeSickroomStatus(roomId, SickroomStatusVO.WORKING);

		sickrooms.UpdateTime(roomId, sickrooms.SICKROOM_LIST[0].m_workingTime);     // no doctor: nothing moves
		Assert.Equal(0, status.m_processTime);
		Assert.Equal(0, status.m_unharvestSickman);

		DoctorVO doctor = doctors.GetDoctorById(doctors.HIRED_DOCTORS[0]);
		Game.SendNotification("09-05", doctor, roomId);     // DispatchDoctorCmd
		// DispatchDoctorCmd writes the doctor's id into the room status that was read before, so
		// the same status object shows every later change.
		Assert.Equal(doctor.m_id, status.m_doctor);
		// past the optimal working time by one patient at most: the room must be ready to harvest
		sickrooms.UpdateTime(roomId, sickrooms.GetTheoryWorkingTime(roomId) + sickrooms.GetPerPatientMaxTherapyTime(roomId));

		// The time given is the theory working time plus one patient's longest therapy, which must
		// be enough to fill the room. Its status becomes HARVEST, and coins and patients are left
		// to collect.
		Assert.Equal(SickroomStatusVO.HARVEST, status.m_status);
		Assert.True(status.m_unharvestSickman > 0);
		Assert.True(status.m_unharvestCoin > 0);
		Assert.True(doctor.m_accuFinishPatient > 0);
		Assert.Empty(Errors);
	}

	[Fact]
	public void DoctorProxyAddsFindsAndRemovesAnIdleDoctor() {
		DoctorProxy doctors = Proxy<DoctorProxy>("proxy_doctor");
		// The new doctor has no id until AddIdleDoctor gives it one, which is why the id is
		// checked only after the call.
		DoctorVO doctor = GameUtils.CreateRandomDoctor();
		int hired = doctors.HIRED_DOCTORS.Count;

		doctors.AddIdleDoctor(doctor);
		Assert.False(string.IsNullOrEmpty(doctor.m_id));
		// GetDoctorById returns the same object that was added, so changes made to it show in the
		// proxy.
		Assert.Same(doctor, doctors.GetDoctorById(doctor.m_id));
		Assert.Equal(DoctorStates.Idle, doctor.m_workingStatues);
		Assert.Contains(doctor.m_id, doctors.HIRED_DOCTORS);
		Assert.Equal(hired + 1, doctors.HIRED_DOCTORS.Count);

		doctors.RemoveDoctor(doctor.m_id);
		Assert.Null(doctors.GetDoctorById(doctor.m_id));
		Assert.DoesNotContain(doctor.m_id, doctors.HIRED_DOCTORS);
		Assert.Equal(hired, doctors.HIRED_DOCTORS.Count);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ScanningANewDiseaseSpendsResearchPointsAndUnlocksItsSickroom() {
		MapRegionProxy regions = Proxy<MapRegionProxy>("proxy_map_region");
		ProfileProxy profile = Proxy<ProfileProxy>("proxy_profile");
		SickroomProxy sickrooms = Proxy<SickroomProxy>("proxy_sickroom");
		LeafVO leaf = regions.GetNextScanableSick();
		int sickInRegion = regions.CUR_MAX_SICK_IN_REGION;
		// UpdateButter changes research points. Adding what is missing makes sure the scan can be
		// paid: with 30 points and a cost of 50, 20 is added.
		if (profile.PROFILE_VO.m_researchPoint < leaf.m_rpCount) profile.UpdateButter(leaf.m_rpCount - profile.PROFILE_VO.m_researchPoint);
		float points = profile.PROFILE_VO.m_researchPoint;

		Game.SendNotification("07-01");     // ScanNewSickCmd

		Assert.Equal(sickInRegion + 1, regions.CUR_MAX_SICK_IN_REGION);
		Assert.Equal(points - leaf.m_rpCount, profile.PROFILE_VO.m_researchPoint);
		// The scan adds the disease to the region, takes its cost, sets the scanned population to
		// the leaf's, and moves each sickroom that the leaf unlocks out of DONT_UNLOCK.
		Assert.Equal(leaf.m_population, regions.SCANED_POPULATION);
		foreach (RewardVO reward in leaf.m_unlockRewards.Where(r => r.m_rewardType == RewardType.UNLOCK_SICKROOM))
			Assert.NotEqual(SickroomStatusVO.DONT_UNLOCK, sickrooms.GetSickroomStatusById(reward.m_target.GetOriginalString()).m_status);

		LeafVO next = regions.GetNextScanableSick();    // short of research points: refused
		// Research points are set to one less than the next cost. For example, with a cost of 80
		// and 90 points, UpdateButter(80 - 1 - 90) leaves 79, so the scan is refused and nothing
		// changes.
		if (next.m_rpCount <= profile.PROFILE_VO.m_researchPoint) profile.UpdateButter(next.m_rpCount - 1 - profile.PROFILE_VO.m_researchPoint);
		points = profile.PROFILE_VO.m_researchPoint;
		Game.SendNotification("07-01");
		Assert.Equal(sickInRegion + 1, regions.CUR_MAX_SICK_IN_REGION);
		Assert.Equal(points, profile.PROFILE_VO.m_researchPoint);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AMainlineMissionIsCompletedByTheTriggersOfItsSubMissions() {
		MissionProxy missions = Proxy<MissionProxy>("proxy_mission");
		MissionBoardVO mission = missions.GetMissionById(missions.CUR_MAINLINE_MISSION);
		Assert.False(missions.IsMissionFinish(mission.m_id));
		var progress = Enumerable.Range(0, mission.m_missions.Length).Select(i => missions.GetSubMissionProgress(mission, i)).ToList();
		// A trigger type one greater than the largest in the mission matches none of its
		// sub-missions, so every sub-mission's progress must stay as it was.
		int other = mission.m_missions.Max(m => m.m_value) + 1;
		missions.ProcessMissionTrigger(new MissionTriggerVO(other, 1));     // a type the mission does not have
		Assert.Equal(progress, Enumerable.Range(0, mission.m_missions.Length).Select(i => missions.GetSubMissionProgress(mission, i)));

		for (int i = 0; i < mission.m_missions.Length; i++) {
			if (missions.IsSubMissionFinish(mission, i)) continue;
			// Each unfinished sub-mission gets one trigger of its own type, carrying its full aim,
			// which must finish it in a single step.
			missions.ProcessMissionTrigger(new MissionTriggerVO(mission.m_missions[i].m_value, missions.GetProgressMissionAim(mission, i)));
			Assert.True(missions.IsSubMissionFinish(mission, i));
		}

		Assert.True(missions.IsMissionFinish(mission.m_id));
		Assert.Empty(Errors);
	}
}
