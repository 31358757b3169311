/*
 * Runs each sickroom job by sending the notification its screen or mediator would send, then reads
 * the sickroom status, the profile's coins and gems, and the notifications that follow. The local
 * Watch registers its own PureMVC observer and returns a live list, so a test can hold several
 * lists and read them as they grow. SetGems sets the purse to an exact value. WorkingRoom sets
 * Sickroom1 working with a doctor, and HarvestRoom builds on it by pushing the clock past the
 * optimum. Refusals are checked by comparing a joined snapshot of every status taken before the
 * jobs with one taken after.
 */
using System.Collections.Generic;
using System.Linq;
using PureMVC.Interfaces;
using Xunit;

/// <summary>
/// The sickroom jobs: build, finish at once with gems, upgrade, comfort switches, harvest (tap, auto harvest,
/// secretary), sent as their screens send them to the started game.
/// </summary>
public class SickroomTests : GameTest
{
	const string ROOM = "Sickroom1";      // first sickroom of SickroomVO.json (Leaf1 unlocks it)

	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	SickroomProxy Sickrooms { get { return Proxy<SickroomProxy>("proxy_sickroom"); } }
	/// <summary>
	/// Defaults to Sickroom1; any other room is passed by its id.
	/// </summary>
	SickroomStatusVO Status(string id = ROOM) { return Sickrooms.GetSickroomStatusById(id); }

	/// <summary>Every notification of that name sent from now on, in a list of its own (kept live, not m_seen).</summary>
	List<INotification> Watch(string name) {
		var seen = new List<INotification>();
		// The observer's context is this test object; each notification sent after registration is
		// appended, none from before.
		PureMVC.Core.View.Instance.RegisterObserver(name, new PureMVC.Patterns.Observer(n => seen.Add(n), this));
		// The name is also recorded in m_watched, next to the names the base class watches.
		m_watched.Add(name);
		return seen;
	}


	void SetGems(float gems) {
		ProfileProxy profile = Proxy<ProfileProxy>("proxy_profile");
		// Sets the gem count exactly: below the target it adds the gap, otherwise it takes off the
		// excess. For example, 30 held with 0 wanted reduces by 30.
		if (gems > Profile.m_gem) profile.AddGem(gems - Profile.m_gem); else profile.ReduceGem(Profile.m_gem - gems);
	}

	/// <summary>Sickroom1 working, with the first hired doctor dispatched to it.</summary>
	DoctorVO WorkingRoom() {
		// Set working before the dispatch; 09-05 carries the doctor as its body and the room in
		// its type.
		Sickrooms.ChangeSickroomStatus(ROOM, SickroomStatusVO.WORKING);
		DoctorProxy doctors = Proxy<DoctorProxy>("proxy_doctor");
		DoctorVO doctor = doctors.GetDoctorById(doctors.HIRED_DOCTORS[0]);
		Game.SendNotification("09-05", doctor, ROOM);
		return doctor;
	}

	/// <summary>Taps every coin and butter drop on the map, as the player picks up a harvest (HarvestIncomeCmd drops it).</summary>
	static void TapDrops() {
		// Taps each DropItem on the map; the harvest tests compare the purse before and after.
		foreach (DropItem drop in UnityEngine.Object.FindObjectsOfType<DropItem>()) UICamera.Tap(drop.gameObject);
	}

	/// <summary>Sickroom1 worked past its optimal time: ready to harvest.</summary>
	void HarvestRoom() {
		WorkingRoom();
		// The theory working time plus one patient's longest therapy carries the clock past the
		// optimum, which turns the room to HARVEST with coins waiting.
		Sickrooms.UpdateTime(ROOM, Sickrooms.GetTheoryWorkingTime(ROOM) + Sickrooms.GetPerPatientMaxTherapyTime(ROOM));
		Assert.Equal(SickroomStatusVO.HARVEST, Status().m_status);
		Assert.True(Status().m_unharvestCoin > 0);
	}

	[Fact]
	public void ScanningTheFirstDiseaseUnlocksASickroomThatCoinsBuild() {
		// Read after the build, so the live list already holds what was sent.
		var broadcasts = Watch("17-05");
		Game.SendNotification("07-01");     // ScanerMediator's scan: Leaf1 unlocks Sickroom1
		Assert.Equal(SickroomStatusVO.UNLOCK, Status().m_status);
		SickroomVO room = Sickrooms.GetSickroomById(ROOM);
		double coins = Profile.m_coin;

		Game.SendNotification("06-02", null, ROOM);     // OperateSickroomMediator's Build

		Assert.Equal(SickroomStatusVO.CONSTRUCTING, Status().m_status);
		// The building cost, m_buildingCoin, is taken at once.
		Assert.Equal(coins - room.m_buildingCoin, Profile.m_coin);
		// A broadcast goes out with text_163 formatted with the disease's display name.
		Assert.Contains(broadcasts, n => n.Type == string.Format(Localization.Get("text_163"), Proxy<SickProxy>("proxy_sick").GetSickById(room.m_sickName).m_displayName));
		Assert.Empty(Errors);
	}

	[Fact]
	public void BuildingWithoutEnoughCoinsOnlyShowsTheCost() {
		var boxes = Watch("11-17");
		var broadcasts = Watch("17-05");
		SickroomVO room = Sickrooms.GetSickroomById(ROOM);
		Sickrooms.ChangeSickroomStatus(ROOM, SickroomStatusVO.UNLOCK);
		// UpdateCoin adds the difference, leaving exactly one coin short: with a price of 500 and
		// 800 held, it adds -301 and leaves 499.
		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(room.m_buildingCoin - 1 - (float)Profile.m_coin);
		double coins = Profile.m_coin;

		Game.SendNotification("06-02", null, ROOM);

		Assert.Equal(SickroomStatusVO.UNLOCK, Status().m_status);
		Assert.Equal(coins, Profile.m_coin);
		Assert.Empty(broadcasts);
		// The only box carries text_165, formatted with the price followed by the coin name.
		Assert.Equal(string.Format(Localization.Get("text_165"), room.m_buildingCoin + GameDefines.COIN_NAME), (Assert.Single(boxes).Body as MsgBoxInfo).m_info);
		Assert.Empty(Errors);
	}

	[Fact]
	public void InstantBuildingForGemsFinishesTheConstruction() {
		var boxes = Watch("11-17");
		Sickrooms.ChangeSickroomStatus(ROOM, SickroomStatusVO.CONSTRUCTING);
		// One second of building is done, so the price covers the building time minus the process
		// time.
		Sickrooms.UpdateTime(ROOM, 1);
		ProfileProxy profile = Proxy<ProfileProxy>("proxy_profile");
		int price = profile.GetTimeCost(Sickrooms.GetSickroomById(ROOM).m_buildingTime - Status().m_processTime);
		float gems = Profile.m_gem;
		// The default purse has to cover the price, or this would be checking a refusal instead.
		Assert.True(gems >= price);

		Game.SendNotification("06-03", null, ROOM);     // OperateSickroomMediator's speed-up: no video ad, so the gem offer
		// Nothing changes until the offer is accepted.
		Assert.Equal(SickroomStatusVO.CONSTRUCTING, Status().m_status);
		TapBox();

		Assert.Equal(SickroomStatusVO.WORKING, Status().m_status);
		Assert.Equal(gems - price, Profile.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void InstantWorkingForGemsSendsTheRoomOnByItsRestTime() {
		var boxes = Watch("11-17");
		var speedUps = Watch("06-11");
		WorkingRoom();
		ProfileProxy profile = Proxy<ProfileProxy>("proxy_profile");
		// The time left until the theory working time is what the gems buy.
		float rest = Sickrooms.GetTheoryWorkingTime(ROOM) - Status().m_processTime;
		int price = profile.GetTimeCost(rest);
		float gems = Profile.m_gem;

		Game.SendNotification("06-04", null, ROOM);
		// No 06-11 is sent until the box is accepted.
		Assert.Empty(speedUps);
		TapBox();

		Assert.Equal(gems - price, Profile.m_gem);
		INotification speedUp = Assert.Single(speedUps);     // the sickroom's own mediator runs its clock on by this
		Assert.Equal(ROOM, speedUp.Type);
		Assert.Equal(rest + 148f, (float)speedUp.Body);
		Assert.Empty(Errors);
	}

	[Fact]
	public void InstantUpgradeForGemsCompletesTheUpgradeTime() {
		var boxes = Watch("11-17");
		WorkingRoom();
		Game.SendNotification("06-08", null, ROOM);     // level 0 -> 1, for coins
		Assert.Equal(SickroomStatusVO.UPGRADING, Status().m_status);
		SickroomVO room = Sickrooms.GetSickroomById(ROOM);
		// Priced on the full level-1 upgrade time, since none of it has passed yet.
		int price = Proxy<ProfileProxy>("proxy_profile").GetTimeCost(room.m_upgradeTime1);
		float gems = Profile.m_gem;

		Game.SendNotification("06-14", null, ROOM);
		TapBox();

		Assert.Equal(gems - price, Profile.m_gem);
		// The process time now equals the full upgrade time; one more tick of 0.01 s then
		// completes the upgrade to level 1.
		Assert.Equal(room.m_upgradeTime1, Status().m_processTime);
		Sickrooms.UpdateTime(ROOM, 0.01f);
		Assert.Equal(SickroomStatusVO.UPGRADED, Status().m_status);
		Assert.Equal(1, Status().m_level);
		Assert.Empty(Errors);
	}

	[Fact]
	public void InstantFinishesWithoutGemsOfferTheShopAndChangeNothing() {
		var boxes = Watch("11-17");
		var short_ = Watch("01-12");
		Game.SendNotification("07-02", new[] { new RewardVO(RewardType.UNLOCK_MAP_REGION, 2) });  // a mission's reward opens Sickroom7's region
		Assert.Single(boxes);
		TapBox();                           // its story event
		// Gems are set to zero after the reward, so none of the three jobs can be paid.
		SetGems(0);
		Sickrooms.ChangeSickroomStatus("Sickroom2", SickroomStatusVO.CONSTRUCTING);
		WorkingRoom();
		Sickrooms.ChangeSickroomStatus("Sickroom7", SickroomStatusVO.UPGRADING);
		// Snapshot of the id, status, process time and level of every room, compared again after
		// the three refusals.
		string before = string.Join(";", Sickrooms.SICKROOM_STATUS_LIST.Select(s => s.m_id + s.m_status + s.m_processTime + s.m_level));

		// Each job gives two boxes: the gem offer is accepted, then the shop offer is cancelled.
		foreach (var job in new[] { ("06-03", "Sickroom2"), ("06-04", ROOM), ("06-14", "Sickroom7") }) {
			Game.SendNotification(job.Item1, null, job.Item2);
			TapBox();
			TapBox("btnCancel");            // no shop
		}

		Assert.Equal(3, short_.Count);      // CanInsufficientCmd: "not enough gems", go to the shop
		// The last box carries text_408, formatted with the type of the first 01-12.
		Assert.Equal(string.Format(Localization.Get("text_408"), short_[0].Type), (boxes.Last().Body as MsgBoxInfo).m_info);
		Assert.Equal(0, Profile.m_gem);
		Assert.Equal(before, string.Join(";", Sickrooms.SICKROOM_STATUS_LIST.Select(s => s.m_id + s.m_status + s.m_processTime + s.m_level)));
		Assert.Empty(Errors);
	}

	[Fact]
	public void UpgradingAWorkingSickroomPaysAndStartsTheUpgrade() {
		WorkingRoom();
		// The cost is read before the upgrade, because the level and its price change after it.
		Price cost = Sickrooms.GetLevelUpCost(ROOM);
		double coins = Profile.m_coin;

		Game.SendNotification("06-08", null, ROOM);     // SickroomOptionMediator's Upgrade

		Assert.Equal(SickroomStatusVO.UPGRADING, Status().m_status);
		Assert.Equal(coins - cost._value, Profile.m_coin);
		// Running the clock by GetUpgradeTime completes the upgrade to level 1.
		Sickrooms.UpdateTime(ROOM, Sickrooms.GetUpgradeTime(Sickrooms.GetSickroomById(ROOM), Status()));
		Assert.Equal(1, Status().m_level);
		Assert.Empty(Errors);
	}

	[Fact]
	public void UpgradeIsRefusedForABusyOrTopRoomOrWithoutCoins() {
		var boxes = Watch("11-17");
		// Each room is set up for one refusal, in the order they are sent: Sickroom2 is already
		// upgrading, Sickroom7 is constructing, Sickroom13 is at level 4, and Sickroom1 is one
		// coin short.
		Sickrooms.ChangeSickroomStatus("Sickroom2", SickroomStatusVO.UPGRADING);
		Sickrooms.ChangeSickroomStatus("Sickroom7", SickroomStatusVO.CONSTRUCTING);
		Sickrooms.ChangeSickroomStatus("Sickroom13", SickroomStatusVO.WORKING);
		Status("Sickroom13").m_level = 4;
		WorkingRoom();
		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(Sickrooms.GetLevelUpCost(ROOM)._value - 1 - (float)Profile.m_coin);
		double coins = Profile.m_coin;
		string before = string.Join(";", Sickrooms.SICKROOM_STATUS_LIST.Select(s => s.m_id + s.m_status + s.m_level));

		foreach (string room in new[] { "Sickroom2", "Sickroom7", "Sickroom13", ROOM })
			Game.SendNotification("06-08", null, room);

		// One box per refusal, in sending order; the last one carries the price and an empty
		// second argument.
		Assert.Equal(new[] { Localization.Get("text_209"), Localization.Get("text_210"), Localization.Get("text_211"),
			string.Format(Localization.Get("text_204"), Sickrooms.GetLevelUpCost(ROOM).ToString(), string.Empty) },
			boxes.Select(n => (n.Body as MsgBoxInfo).m_info));
		Assert.Equal(coins, Profile.m_coin);
		// Neither coins nor any room's status or level moved.
		Assert.Equal(before, string.Join(";", Sickrooms.SICKROOM_STATUS_LIST.Select(s => s.m_id + s.m_status + s.m_level)));
		Assert.Empty(Errors);
	}

	[Fact]
	public void HarvestingIncomeDropsTheRoomsCoinsAndResearchPointsThatATapPays() {
		var drops = Watch("06-10");
		HarvestRoom();
		SickroomStatusVO status = Status();
		double coins = Profile.m_coin;
		float points = Profile.m_researchPoint;
		float coin = status.m_unharvestCoin, butter = status.m_unharvestButter;

		// A count of 0 harvested patients drops nothing and leaves the room's coins waiting.
		Game.SendNotification("06-05", 0, ROOM);        // no patient harvested: nothing to collect
		Assert.Empty(drops);
		Assert.Equal(coin, status.m_unharvestCoin);

		Game.SendNotification("06-05", status.m_unharvestSickman, ROOM);
		// The drop holds exactly the room's unharvested coin and butter, which are then zeroed.
		// The purse grows only when the drops are tapped.
		DropInfo drop = (DropInfo)Assert.Single(drops).Body;     // the income falls on the map by the room
		Assert.Equal((coin, butter), (drop._coin, drop._butter));
		Assert.Equal(0, status.m_unharvestCoin);
		Assert.Equal(0, status.m_unharvestButter);
		Assert.Equal(coins, Profile.m_coin);

		TapDrops();
		Assert.Equal(coins + coin, Profile.m_coin);
		Assert.Equal(points + butter, Profile.m_researchPoint);
		// Every drop is gone once it has been picked up.
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<DropItem>());
		Assert.Empty(Errors);
	}

	[Fact]
	public void TappingASickroomCollectsItsHarvestOrOpensItWhenBuilt() {
		var focus = Watch("02-04");
		var built = Watch("13-09");
		HarvestRoom();
		SickroomStatusVO status = Status();
		int patients = status.m_unharvestSickman, finished = status.m_sickmanFinish;
		// Expected purse after the tap and the pick-up: the current coins plus what the room held.
		double coins = Profile.m_coin + status.m_unharvestCoin;

		Game.SendNotification("02-01", "harvest", ROOM);      // SickroomMediator's tap
		Assert.Equal(SickroomStatusVO.WORKING, status.m_status);
		Assert.Equal(0, status.m_unharvestSickman);
		// The harvested patients move into the finished count.
		Assert.Equal(finished + patients, status.m_sickmanFinish);
		TapDrops();
		Assert.Equal(coins, Profile.m_coin);

		Sickrooms.ChangeSickroomStatus("Sickroom2", SickroomStatusVO.UNHARVEST);    // construction done, waiting for a tap
		Game.SendNotification("02-01", "harvest", "Sickroom2");
		Assert.Equal(SickroomStatusVO.WORKING, Status("Sickroom2").m_status);
		Assert.Single(built);
		// The 02-04 notifications name both tapped rooms, in the order of the taps.
		Assert.Equal(new[] { ROOM, "Sickroom2" }, focus.Select(n => n.Type));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TappingALockedSickroomOnlySaysItIsLocked() {
		var boxes = Watch("11-17");
		// Sickroom1 is never unlocked in this test, so it stays DONT_UNLOCK.
		Game.SendNotification("02-01", "harvest", ROOM);
		Assert.Equal(SickroomStatusVO.DONT_UNLOCK, Status().m_status);
		Assert.Equal(Localization.Get("text_187"), (Assert.Single(boxes).Body as MsgBoxInfo).m_info);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AutoHarvestForGemsHarvestsEveryRoom() {
		var boxes = Watch("11-17");
		var done = Watch("06-21");
		HarvestRoom();
		SecretaryVO affair = Proxy<SecretaryProxy>("proxy_secretary").SECRETARY_AFFAIR_LIST[3];
		// Gems are set to exactly affair 3's price, so 0 left afterwards proves that price was
		// paid.
		SetGems(affair.m_price._value);
		double coins = Profile.m_coin + Status().m_unharvestCoin;

		Game.SendNotification("06-19", null, "true");   // HudUIMediator's auto-harvest button: a confirm box first
		TapBox();

		Assert.Single(done);
		Assert.Equal(0, Profile.m_gem);
		Assert.Equal(SickroomStatusVO.WORKING, Status().m_status);
		Assert.Equal(0, Status().m_unharvestSickman);
		TapDrops();
		Assert.Equal(coins, Profile.m_coin);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AutoHarvestWithoutTicketsOrGemsFails() {
		var failed = Watch("06-20");
		HarvestRoom();
		// One gem short of the price and no tickets set, so 06-20 is sent and nothing moves.
		SetGems(Proxy<SecretaryProxy>("proxy_secretary").SECRETARY_AFFAIR_LIST[3].m_price._value - 1);
		float gems = Profile.m_gem;
		int patients = Status().m_unharvestSickman;

		Game.SendNotification("06-19");

		Assert.Single(failed);
		Assert.Equal(gems, Profile.m_gem);
		Assert.Equal(SickroomStatusVO.HARVEST, Status().m_status);
		Assert.Equal(patients, Status().m_unharvestSickman);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheSecretarysAutoHarvestModeHarvestsAsRoomsFillAndCannotBeStackedOrSpedUp() {
		var boxes = Watch("11-17");
		SecretaryVO affair = Proxy<SecretaryProxy>("proxy_secretary").SECRETARY_AFFAIR_LIST[4];   // 8 hours, gems
		// m_affair is 1 for this mode, against 0 for the nap in the next test.
		Assert.Equal(1, affair.m_affair);
		SetGems(affair.m_price._value);

		Game.SendNotification("04-02", affair);     // BossRoomMediator's confirmed affair

		Assert.Equal(0, Profile.m_gem);
		Assert.True(Proxy<ProfileProxy>("proxy_profile").InAutoHarvestMode());
		WorkingRoom();
		double coins = Profile.m_coin;
		// The room is past its optimum yet stays WORKING, because the mode harvested it; the drops
		// still need tapping.
		Sickrooms.UpdateTime(ROOM, Sickrooms.GetTheoryWorkingTime(ROOM) + Sickrooms.GetPerPatientMaxTherapyTime(ROOM));
		Assert.Equal(SickroomStatusVO.WORKING, Status().m_status);      // harvested as it filled
		TapDrops();
		Assert.True(Profile.m_coin > coins);
		Assert.Empty(boxes);

		// A second purchase while the mode runs, and a speed-up, each give one box (text_194-1,
		// then text_202); the gems stay.
		SetGems(affair.m_price._value);
		Game.SendNotification("04-02", affair);
		Game.SendNotification("06-04", null, ROOM);
		Assert.Equal(new[] { Localization.Get("text_194-1"), Localization.Get("text_202") }, boxes.Select(n => (n.Body as MsgBoxInfo).m_info));
		Assert.Equal(affair.m_price._value, Profile.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheSecretarysNapRunsTheRoomsAndTimersOnByItsLengthForATicketOrGems() {
		var elapsed = Watch("01-06");             // the clock's seconds, and the nap's hour
		SecretaryVO nap = Proxy<SecretaryProxy>("proxy_secretary").SECRETARY_AFFAIR_LIST[0];    // 1 hour: a short-sleep ticket or gems
		Assert.Equal(0, nap.m_affair);
		// One ticket plus gems equal to the price: the first nap uses the ticket, the second the
		// gems.
		Profile.m_shortSleepTicket = 1;
		SetGems(nap.m_price._value);
		WorkingRoom();
		RecruitStatusVO recruit = Proxy<RecruitProxy>("proxy_recruit").RECRUIT_STATUS;
		MissionStatusVO missions = Proxy<SaveDataProxy>("proxy_save_data").m_allSavedata.m_missionStatus;
		DoctorVO doctor = Proxy<DoctorProxy>("proxy_doctor").DOCTOR_LIST[0];
		// Every timer is recorded before the nap; each must move back by the nap's length.
		double beggar = Profile.m_beggarAppearTime, joke = Profile.m_lastShowSickJokeTime, hiring = recruit.m_recruitStartTime;
		double urgency = missions.m_nextUrgencyMissionTime, training = doctor.m_lastTrainingTime;
		float autoHarvest = Profile.m_autoHavestTime;
		// A deferred LINQ query over the live list. Each read recounts the 01-06 notifications
		// whose body equals the nap's length, including those sent later.
		IEnumerable<INotification> shifts = elapsed.Where(n => (float)n.Body == nap.m_affairParam);

		Game.SendNotification("04-02", nap);        // BossRoomMediator's nap: the secretary's animation, then the nap
		// The bridge records the sleep start at the profile's current time at once, before the
		// delayed nap runs.
		Assert.Equal(Profile.m_time, Proxy<BridgeProxy>("proxy_bridge").LAST_SLEEP_TIME);
		Assert.Empty(shifts);
		UnityEngine.Player.Run(1.2f);                           // TimeManagerMediator runs the delayed nap after 1 s

		Assert.Equal(nap.m_affairParam, (float)Assert.Single(shifts).Body);     // every sickroom runs on by the hour
		Assert.Equal(SickroomStatusVO.HARVEST, Status().m_status);
		Assert.Equal(0, Profile.m_shortSleepTicket);
		Assert.Equal(nap.m_price._value, Profile.m_gem);
		// Each timer moves back by the nap's length, as if that much time had passed.
		Assert.Equal(beggar - nap.m_affairParam, Profile.m_beggarAppearTime);
		Assert.Equal(joke - nap.m_affairParam, Profile.m_lastShowSickJokeTime);
		Assert.Equal(hiring - nap.m_affairParam, recruit.m_recruitStartTime);
		Assert.Equal(urgency - nap.m_affairParam, missions.m_nextUrgencyMissionTime);
		Assert.Equal(training - nap.m_affairParam, doctor.m_lastTrainingTime);
		Assert.Equal(autoHarvest - nap.m_affairParam, Profile.m_autoHavestTime);
		// Today's sleep total holds one nap's length.
		Assert.Equal(nap.m_affairParam, Profile.m_todaySleepDuration);
		// Watched only now, so drops from earlier do not count.
		var drops = Watch("06-10");
		Assert.True(Status().m_unharvestCoin > 0);
		double coins = Profile.m_coin + Status().m_unharvestCoin;
		Game.SendNotification("02-01", "harvest", ROOM);    // just after a nap the harvest is paid at once, not dropped
		Assert.Empty(drops);
		Assert.Equal(coins, Profile.m_coin);

		Game.SendNotification("04-02", nap);        // no ticket left: the gems pay
		UnityEngine.Player.Run(1.2f);
		// Two matching shifts in all, because the query recounts the live list.
		Assert.Equal(2, shifts.Count());
		Assert.Equal(0, Profile.m_gem);
		// Today's sleep adds up across naps: two naps give twice the length.
		Assert.Equal(2 * nap.m_affairParam, Profile.m_todaySleepDuration);
		Assert.Empty(Errors);
	}

	[Fact]
	public void SatisfactionSwitchesSetTheMinimumAndTheUpkeep() {
		var changed = Watch("06-15");
		WorkingRoom();
		SickroomStatusVO status = Status();
		int max = Sickrooms.GetSickroomById(ROOM).m_maxSatisfaction;
		double coins = Profile.m_coin;
		// A freshly working room starts with a satisfaction of 0.
		Assert.Equal(0, status.m_satisfaction);

		status.m_greenPlantsOn = status.m_musicOn = true;       // SickroomOptionMediator's switches
		Game.SendNotification("06-16", null, ROOM);
		// With both switches on, the floor is half the room's maximum, rounded down: a maximum of
		// 15 gives 7.
		int min = UnityEngine.Mathf.FloorToInt(max * 0.5f);
		Assert.Equal(min, status.m_minSatisfaction);
		Assert.Equal(min, status.m_satisfaction);
		Assert.Equal(coins - min * 5, Profile.m_coin);      // topped up at 5 coins a point
		// With the switches on, the upkeep per patient becomes 1.
		Assert.Equal(1f, status.m_perPatientMaintenanceCost);

		status.m_greenPlantsOn = status.m_musicOn = false;
		// Turning the switches off drops the floor to 0 but keeps the satisfaction already paid
		// for, and no coins come back.
		Game.SendNotification("06-16", null, ROOM);
		Assert.Equal(0, status.m_minSatisfaction);
		Assert.Equal(min, status.m_satisfaction);
		Assert.Equal(coins - min * 5, Profile.m_coin);
		Assert.Equal(0f, status.m_perPatientMaintenanceCost);
		// One 06-15 per switch change, each typed with the room id.
		Assert.Equal(2, changed.Count(n => n.Type == ROOM));
		Assert.Empty(Errors);
	}
}
