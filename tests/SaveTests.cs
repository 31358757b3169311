/*
 * Sends the game's notification codes straight to the running game, then checks what follows: the
 * notifications sent on, profile and save data, the log and files. The constructor watches every
 * code these tests read. It also hooks Unity's log so that OpenURL calls can be matched as log
 * lines, and Dispose unhooks it before the base clean-up. The transfer test uploads on one device,
 * starts another with a stricter remote setting, then starts a game on the persistent data path to
 * show that nothing was spent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PureMVC.Interfaces;
using UnityEngine;
using Xunit;

/// <summary>
/// Save transfer (upload, look up a code, apply it on another device), new game, punishment, rating, analytics,
/// poster ads, decoration and the billboard, driven through the commands GameFacade registered.
/// </summary>
public class SaveTests : GameTest
{
	/// <summary>
	/// Every log message since construction, in order; the rating and billboard tests look in it
	/// for OpenURL lines.
	/// </summary>
	readonly List<string> m_log = new List<string>();

	public SaveTests() {
		// Watched up front, so that Seen can report these codes in every test of the class.
		Watch("01-07", "01-08", "01-14", "01-16", "11-17", "11-31", "11-45", "11-50", "11-70", "17-01", "20-02", "20-04", "20-05");
		Application.logMessageReceived += onLog;
	}

	void onLog(string condition, string stackTrace, LogType type) { m_log.Add(condition); }

	public override void Dispose() {
		// Unhooked first, so that the static log event stops calling into this instance once the
		// test is over.
		Application.logMessageReceived -= onLog;
		base.Dispose();
	}

	/// <summary>
	/// Message boxes carry a MsgBoxInfo, and this reads its info text.
	/// </summary>
	static string Text(INotification box) { return ((MsgBoxInfo)box.Body).m_info; }

	/// <summary>This device uploads its save (20-01); SaverTransferMediator locks it on 20-02; returns the code.</summary>
	string UploadAndLock() {
		Game.SendNotification("20-01");     // UploadSaverCmd
		Player.Run(1f);
		// The Type of the 20-02 notification carries the transfer code; Single fails if the lock
		// was sent more than once.
		string code = Assert.Single(Seen("20-02")).Type;
		Assert.False(string.IsNullOrEmpty(code));
		return code;
	}

	[Fact]
	public void ASaveBelowTheRemoteMinimumTransferVersionIsRefusedAndItsCodeKept() {
		Proxy<ProfileProxy>("proxy_profile").UpdateCoin(4321);
		string code = UploadAndLock();
		StartOtherDevice("m_remoteText:{\"MinSaverTransferVersion\":\"1.0.8\"}");     // saves of this build are now too old
		// Read after the device switch, so these are the other device's coins, the ones a refused
		// download must leave alone.
		double coins = Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.m_coin;
		// Cleared so that the counts below cover only the download attempts.
		m_seen.Clear();

		Game.SendNotification("20-03", null, code);     // DownloadSaverCmd finds the save, below MinSaverTransferVersion
		Player.Run(1f);
		Assert.Single(Seen("20-05"));
		Assert.Equal(Localization.Get("text_676"), Text(Assert.Single(Seen("11-17"))));
		Assert.Empty(Seen("01-16"));
		// The refusal leaves saving enabled, unlike StartNewGameCmd in the next test.
		Assert.False(Proxy<SaveDataProxy>("proxy_save_data").SAVE_DISABLE);
		Quit();
		// A fresh game on the persistent data path. Its coins match those read before the
		// download, so the refused save changed nothing.
		Game = Host.GameScene.Start(Application.persistentDataPath);
		Player.Run(0.5f);
		Assert.Equal(coins, Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.m_coin);
		Game.SendNotification("20-03", null, code);     // the code was not used up
		Player.Run(1f);
		// Two 20-05 notifications in all: the second download of the same code finds the save
		// again.
		Assert.Equal(2, Seen("20-05").Count);
		Assert.Empty(Errors);
	}

	[Fact]
	public void StartingANewGameSavesThenStopsSavingAndReloads() {
		ProfileProxy profile = Proxy<ProfileProxy>("proxy_profile");
		SaveDataProxy save = Proxy<SaveDataProxy>("proxy_save_data");
		profile.UpdateCoin(777);
		double coins = profile.PROFILE_VO.m_coin;
		// The flag is set so its reset can be seen: the check below reads it with true as the
		// default and expects false.
		GameUtils.SetCutsceneFlag(true);

		Game.SendNotification("01-15");     // StartNewGameCmd

		Assert.Equal(GameDefines.EVENT_NAME_START_NEW_GAME, ((EventsInfo)Assert.Single(Seen("17-01")).Body).m_action);
		Assert.True(save.SAVE_DISABLE);
		Assert.False(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("cutscene_played", true));
		Assert.Single(Seen("01-16"));
		profile.UpdateCoin(1000);
		// SAVE_DISABLE is on, so this Save leaves the file in the 777-coin state, and the 1000
		// added above never reaches it.
		save.Save();        // disabled: the save stays as the command left it
		// Seven seconds give the reload time to happen; after it, GameFacade.Instance is a
		// different facade.
		Player.Run(7f);

		Assert.NotSame(Game, GameFacade.Instance);      // reloaded (TimeManagerMediator) from that save
		Game = GameFacade.Instance;
		Assert.Equal(coins, Proxy<ProfileProxy>("proxy_profile").PROFILE_VO.m_coin);
		Assert.Empty(Errors);
	}

	[Fact]
	public void PunishOnlyClearsTheCheaterFlagAsIsCheaterIsHardWiredFalse() {
		ProfileProxy profile = Proxy<ProfileProxy>("proxy_profile");
		// curConfig is switched to 3 only around the store calls and back to 0 after each one.
		UniParse.Instance.curConfig = 3;        // the operator lists this player as a cheater, punishment 3 (coins and butter zeroed)
		ParseInstance cheater = new ParseClass("/classes/Cheater").New();
		cheater.Set("ClientID", profile.PROFILE_VO.m_clientId);
		cheater.Set("punishType", 3);
		cheater.Create();
		UniParse.Instance.curConfig = 0;
		// Running lets the create request finish before its error is read.
		Player.Run(0.5f);
		Assert.Null(cheater.error);
		profile.PROFILE_VO.m_Cheater = true;
		double coins = profile.PROFILE_VO.m_coin;
		float butter = profile.PROFILE_VO.m_researchPoint;

		Game.SendNotification("01-24");     // PunishCmd
		Player.Run(1f);

		// ProfileProxy.IsCheater() answers false: the store is never asked, the flag is cleared, nothing is taken
		Assert.False(profile.PROFILE_VO.m_Cheater);
		Assert.Equal(coins, profile.PROFILE_VO.m_coin);
		Assert.Equal(butter, profile.PROFILE_VO.m_researchPoint);
		Assert.Empty(Seen("11-17"));
		UniParse.Instance.curConfig = 3;
		// The listed entry is looked up by this client ID, with the same curConfig switch as the
		// create.
		ParseInstanceCollection listed = new ParseClass("/classes/Cheater").List("{\"ClientID\":\"" + profile.PROFILE_VO.m_clientId + "\"}");
		UniParse.Instance.curConfig = 0;
		Player.Run(0.5f);
		// The entry's notification field is still false, in line with PunishCmd not touching the
		// store.
		Assert.False(Assert.Single(listed.items).Get<bool>("notification"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheRatingBoxOpensTheStorePageOnOk() {
		Game.SendNotification("17-02", null, ".^_^.");     // RatingCmd, as SettingsMediator and BuildingSickroomCmd send it
		INotification box = Assert.Single(Seen("11-17"));
		Assert.Equal(Localization.Get("text_120"), Text(box));
		// Cancel first: no OpenURL line may appear.
		TapBox("btnCancel");
		Assert.DoesNotContain(m_log, l => l.StartsWith("OpenURL"));

		// A second request, accepted this time, opens exactly one link and logs a Rating event
		// last.
		Game.SendNotification("17-02", null, ".^_^.");
		TapBox();
		Assert.Equal("OpenURL market://details?id=com.example.cathospital", Assert.Single(m_log, l => l.StartsWith("OpenURL")));
		Assert.Equal("Rating", ((EventsInfo)Seen("17-01").Last().Body).m_action);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AnAnalyticsEventIsCountedByLocalAnalytics() {
		string file = Path.Combine(Application.persistentDataPath, "LocalAnalytics.json");
		// Reads the file afresh on each call, so before and after are separate snapshots.
		Func<AnalyticData> read = () => JsonTool.Deserialize<AnalyticData>(File.ReadAllText(file));
		ProfileVO profile = Proxy<ProfileProxy>("proxy_profile").PROFILE_VO;
		AnalyticData before = read();
		int count, gems;
		// TryGetValue leaves 0 when the key is new, so the +1 and +12 checks hold for the very
		// first event too.
		before.m_eventCount.TryGetValue("UseGemTest", out count);
		before.m_currencyCount.TryGetValue("UseGemTest", out gems);

		// 12 is the currency amount: it adds to this event's currency count and to the total of
		// gems used.
		Game.SendNotification("17-01", new EventsInfo("UseGemTest", "shop", 12));      // EventStatisticCmd

		AnalyticData after = read();
		Assert.Equal(count + 1, after.m_eventCount["UseGemTest"]);
		Assert.Equal(gems + 12, after.m_currencyCount["UseGemTest"]);
		Assert.Equal(before.m_useGemCount + 12, after.m_useGemCount);
		Assert.Equal(before.m_logCount + 1, after.m_logCount);
		Assert.Equal(profile.m_clientId, after.m_deviceID);
		Assert.Equal(Application.version, after.m_version);
		// Today's date, in yyyy-MM-dd form, is among the active dates.
		Assert.Contains(DateTime.Now.ToString("yyyy-MM-dd"), after.m_activeDate);
		Assert.Empty(Errors);
	}

	[Fact]
	public void PuttingUpAPosterClosesThePopupsAndAsksForTheShowAdScreen() {
		SickVO sick = Proxy<SickProxy>("proxy_sick").GetSickById(Proxy<SickProxy>("proxy_sick").GetRandomSick());

		Game.SendNotification("09-15", sick);      // BeginPutADCmd, as PromotionProxy sends it

		// Before any time passes there are two 01-08, one 11-31 and one queued delayed action
		// (01-07), but no 11-70 yet.
		Assert.Equal(2, Seen("01-08").Count);
		Assert.Single(Seen("11-31"));
		Assert.IsType<DelayActionInfo>(Assert.Single(Seen("01-07")).Body);
		Assert.Empty(Seen("11-70"));

		Player.Run(0.5f);       // TimeManagerMediator runs each delayed action when its time is up
		// After half a second the delayed action has run: one more 01-08 and 01-07 each, and 11-70
		// carries the very same SickVO.
		Assert.Equal(3, Seen("01-08").Count);
		Assert.Equal(2, Seen("01-07").Count);
		Assert.Same(sick, Assert.Single(Seen("11-70")).Body);     // ShowAdMediator puts the poster up
		Assert.Empty(Errors);
	}

	[Fact]
	public void TappingTheBillboardOffersItsLinkAndOpensItOnOk() {
		Game.SendNotification("09-23", BillboardType.NaughtyKitties);     // ClickBillboardCmd, as HospitalMediator sends it
		MsgBoxInfo box = (MsgBoxInfo)Assert.Single(Seen("11-17")).Body;
		Assert.Equal(Localization.Get("lzl_bill2"), box.m_info);
		// Nothing is opened before the box is accepted.
		Assert.Empty(m_log.Where(l => l.StartsWith("OpenURL")));

		TapBox();
		Assert.Equal("OpenURL https://itunes.apple.com/cn/app/jue-zhan-miao-xing/id827358884?mt=8", Assert.Single(m_log, l => l.StartsWith("OpenURL")));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheBillboardsVideoAdWithNoFillGivesNoGemsAndAChannelWithoutSodaWorldShowsNothing() {
		ProfileProxy profile = Proxy<ProfileProxy>("proxy_profile");
		float gems = profile.PROFILE_VO.m_gem;
		Game.SendNotification("09-23", BillboardType.SodaWorld);      // GooglePlay: AllowSodaWorldAD is off
		// The SodaWorld tap puts up no box at all.
		Assert.Empty(Seen("11-17"));

		Game.SendNotification("09-23", BillboardType.MovieAD);
		Assert.Single(Seen("11-17"));
		// Accepting asks for the video. With no fill, the box that follows has the text_628 text
		// and the gems stay as they were.
		TapBox();
		Player.Run(1f);

		Assert.Equal(Localization.Get("text_628"), Text(Seen("11-17").Last()));
		Assert.Equal(gems, profile.PROFILE_VO.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheSavedDecorationIsAppliedToTheMap() {
		BuildVO build = Proxy<SaveDataProxy>("proxy_save_data").m_allSavedata.m_buildVO;
		TileMap map = Proxy<HospitalProxy>("proxy_hospital").TILE_MAP;
		ItemOnGrid spot = map.m_mapRegions.SelectMany(r => r.m_editableGarnishs).First();
		build.m_gate = "Gate2";
		build.m_lawn = "Lawn2";
		build.m_bgm = "Haywire";
		// The plant is placed on the grid coordinates of the first editable garnish spot, so the
		// check on spot below finds it there.
		build.AddItemLis(new List<GridItemVO> { new GridItemVO(spot.m_staticItemVO.m_x, spot.m_staticItemVO.m_y, "Plant1", null) });

		Game.SendNotification("09-26");     // BuildCmd, as HospitalMediator sends it once the map is built

		ItemOnGrid gate = map.m_mapRegions.Select(r => r.m_hospitalGate).First(g => g != null);
		Assert.StartsWith("Gate2", gate.m_staticItem.gameObject.name);
		// Collects the sprite name of every tile, skipping tiles without a sprite, to show that
		// lawn 2 sprites replaced every lawn 1 sprite.
		var tiles = UnityEngine.Object.FindObjectsOfType<Tile>().Select(t => t.GetComponentInChildren<SpriteRenderer>(true).sprite)
			.Where(sprite => sprite != null).Select(sprite => sprite.name).ToList();
		Assert.Contains("lawn_02_01", tiles);      // Lawn2's grass
		Assert.DoesNotContain(tiles, t => t.StartsWith("lawn_01_"));
		Assert.Equal("Plant1", spot.m_decoPrefabName);
		Assert.NotNull(spot.m_decoItem);
		// The music named in m_bgm is playing on one of AudioMgr's sources.
		Assert.Contains(AudioMgr.SharedInstance.GetComponents<AudioSource>(), a => a.isPlaying && a.clip != null && a.clip.name == "Haywire");
		Assert.Empty(Errors);
	}
}
