/*
 * Drives the avatar doctor, QR swap, story-node QR and redeem-code features by sending
 * notifications straight to the facade instead of tapping screens, then checks the proxies and the
 * notifications that come back. The constructor registers every notification name the tests later
 * read through Seen. Profile, Doctors and Avatar look the proxies up again on each read, so they
 * show state after the latest notification. Two-device tests make a QR text first, then call
 * StartOtherDevice and scan it there. That way the scanning side holds a different device id and
 * its own doctor list.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using PureMVC.Interfaces;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's own avatar doctor (create, rename, reset, its appearance on the server), swapping avatar doctors
/// between two devices by QR text, story-node QR text and gift codes.
/// </summary>
public class AvatarTests : GameTest
{
	public AvatarTests() {
		// Registered once for the whole class, so each test can read any of these names with Seen
		// without its own Watch call.
		Watch("11-17", "01-12", "11-32", "11-40", "07-02", "09-20", "09-22", "09-24", "09-25", "18-12");
	}

	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	DoctorProxy Doctors { get { return Proxy<DoctorProxy>("proxy_doctor"); } }
	/// <summary>
	/// Goes through the profile's m_avatarDoctor id on every read, so it follows a reset or rename
	/// without holding a stale object.
	/// </summary>
	DoctorVO Avatar { get { return Doctors.GetDoctorById(Profile.m_avatarDoctor); } }

	/// <summary>
	/// Returns the doctor through Avatar after the notification, so the caller gets the object that
	/// m_avatarDoctor points to, not one built here.
	/// </summary>
	DoctorVO CreateAvatar(string name) {
		Game.SendNotification("09-12", null, name);     // the boss room's "create my doctor"
		return Avatar;
	}

	/// <summary>The QR text of this device's avatar doctor, as the boss room shows it (18-03 -> 11-40).</summary>
	string AvatarQR(DateTime netTime) {
		// Clearing first lets Single below find just this call's 11-40. A test that makes two QR
		// texts in a row would otherwise see both and fail.
		m_seen.Clear();
		// netTime is the notification body. A later test shows that it becomes
		// BridgeProxy.NET_TIME and, in universal time, the QR's expiry.
		Game.SendNotification("18-03", netTime);
		// The QR text travels in the notification's Type; the doctor it describes travels in its
		// Body.
		return Seen("11-40").Single().Type;
	}

	[Fact]
	public void CreatingTheAvatarDoctorHiresItUnderTheGivenNameOnANewPlace() {
		// Counts are taken before creation so the asserts check a rise of one, whatever the
		// tutorial left behind.
		int maxDoctor = Profile.m_maxDoctor;
		int hired = Doctors.HIRED_DOCTORS.Count;

		DoctorVO avatar = CreateAvatar("Boss");

		Assert.NotNull(avatar);
		Assert.Equal("Boss", avatar.m_lastName);
		Assert.Equal((int)DoctorVO.COMEFROM.AVATAR, avatar.m_comeFrom);
		Assert.Equal(hired + 1, Doctors.HIRED_DOCTORS.Count);
		// The avatar does not take an existing place: m_maxDoctor grows by one along with the
		// hired list.
		Assert.Equal(maxDoctor + 1, Profile.m_maxDoctor);
		Assert.Empty(Errors);
	}

	[Fact]
	public void RenamingTheAvatarDoctorCostsGems() {
		DoctorVO avatar = CreateAvatar("Boss");
		float cost = 200f;      // RenameDoctorCost: the remote config has none on this device
		// One gem over the cost makes the expected leftover exactly 1: 201 - 200 = 1.
		Profile.m_gem = cost + 1;

		Game.SendNotification("09-21", null, "Doc");

		Assert.Equal("Doc", avatar.m_lastName);
		Assert.Equal(1f, Profile.m_gem);
		// 09-22 carries the new name in its Type.
		Assert.Equal("Doc", Seen("09-22").Single().Type);
		Assert.Empty(Errors);
	}

	[Fact]
	public void RenamingTheAvatarDoctorToItsOwnOrNoNameIsRefused() {
		DoctorVO avatar = CreateAvatar("Boss");
		Profile.m_gem = 500;

		// Both renames are refused, one for the unchanged name and one for the empty one. Each
		// shows its own message box, hence two 11-17 and no 09-22.
		Game.SendNotification("09-21", null, "Boss");
		Game.SendNotification("09-21", null, "");

		Assert.Equal("Boss", avatar.m_lastName);
		Assert.Equal(500f, Profile.m_gem);
		Assert.Empty(Seen("09-22"));
		Assert.Equal(2, Seen("11-17").Count);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ResettingTheAvatarDoctorUsesATicketThenGemsAndKeepsItsName() {
		DoctorVO avatar = CreateAvatar("Boss");
		// One ticket and exactly 50 gems allow two resets. The first uses the ticket and leaves
		// the gems at 50; the second takes all 50, leaving 0.
		Profile.m_resetDoctorTiekct = 1;
		Profile.m_gem = 50;     // ResetDoctorCost: the remote config has none on this device

		Game.SendNotification("09-19");
		Assert.Equal(0, Profile.m_resetDoctorTiekct);
		Assert.Equal(50f, Profile.m_gem);
		Game.SendNotification("09-19");
		Assert.Equal(0f, Profile.m_gem);

		// Each reset sends 09-20 with the avatar's id as Type, so two resets give the id twice.
		Assert.Equal(new[] { avatar.m_id, avatar.m_id }, Seen("09-20").Select(n => n.Type));
		Assert.Equal("Boss", avatar.m_lastName);
		Assert.Equal((int)DoctorVO.COMEFROM.AVATAR, avatar.m_comeFrom);
		Assert.Empty(Errors);
	}

	[Fact]
	public void ResettingTheAvatarDoctorWithoutTicketOrGemsIsRefused() {
		DoctorVO avatar = CreateAvatar("Boss");
		// 49 is one gem short of the 50-gem cost. The compared fields are joined into one string,
		// so a single Assert.Equal catches a change in any of them.
		Profile.m_gem = 49;
		string looks = avatar.m_face + avatar.m_rare + avatar.m_popular + avatar.m_intellect + avatar.m_strength;

		Game.SendNotification("09-19");

		Assert.Equal("50", Seen("01-12").Single().Type);       // "not enough gems", with the cost
		Assert.Equal(49f, Profile.m_gem);
		Assert.Equal(looks, avatar.m_face + avatar.m_rare + avatar.m_popular + avatar.m_intellect + avatar.m_strength);
		Assert.Empty(Seen("09-20"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheAvatarAppearanceIsUploadedToTheServer() {
		DoctorVO avatar = CreateAvatar("Boss");
		Doctors.SyncSelfAvatarDoctor(true);     // the clothes screen after a change
		// 09-24 carries the avatar's name as its Body.
		Assert.Equal("Boss", Seen("09-24").Single().Body);
		// Time runs so the upload can finish; after it m_needUploadAvatar is cleared.
		Player.Run(2f);

		Assert.False(Profile.m_needUploadAvatar);
		// The local server data sits in classes.json under the data folder. Its DoctorAvatar class
		// must hold exactly one row, and that row's avatar field is itself a JSON string, parsed
		// again to reach m_avatarBody.
		JObject row = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(m_dataPath, "servers", "parse", "classes.json")))
			["DoctorAvatar"].Single();
		Assert.Equal(Profile.m_deviceID, (string)row["player_device_id"]);
		Assert.Equal("Boss", (string)row["name"]);
		Assert.Equal(avatar.m_avatarBody, JObject.Parse((string)row["avatar"])["m_avatarBody"]);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheAvatarQRTextCarriesTheDoctorTheDeviceAndTheDay() {
		DoctorVO avatar = CreateAvatar("Boss");
		DateTime netTime = DateTime.Now;

		string text = AvatarQR(netTime);

		// Same, not Equal: the body is the live avatar object itself.
		Assert.Same(avatar, Seen("11-40").Single().Body);
		SwapAvatarInfoVO info = SwapAvatarInfoVO.CreateFromText(text);
		Assert.Equal(Profile.m_deviceID, info.m_deviceId);
		// The expiry is the passed netTime in universal time, not the device clock.
		Assert.Equal(netTime.ToUniversalTime(), info.m_expireTime);
		Assert.Equal("Boss", info.m_doctor.m_lastName);
		Assert.Equal(avatar.m_rare, info.m_doctor.m_rare);
		Assert.Equal(avatar.m_intellect, info.m_doctor.m_intellect);
		Assert.Equal(netTime, Proxy<BridgeProxy>("proxy_bridge").NET_TIME);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AFriendsAvatarQRHiresItsDoctorWithTheAppearanceItUploaded() {
		DoctorVO avatar = CreateAvatar("Boss");
		string text = AvatarQR(DateTime.Now);
		string device = Profile.m_deviceID;
		// The colour changes after the QR text is made and is then uploaded. A friend whose doctor
		// ends up with FF0000 must have taken it from the server, not from the text.
		avatar.m_lightColor = "FF0000";         // changed in the clothes screen after the QR was made
		Doctors.SyncSelfAvatarDoctor(true);
		Player.Run(2f);
		// From here on the proxies belong to the second device; device keeps the first one's id so
		// the friend's doctor can be found by m_device.
		StartOtherDevice();
		int hired = Doctors.HIRED_DOCTORS.Count;
		m_seen.Clear();

		Game.SendNotification("18-04", DateTime.Now, text);
		Player.Run(2f);

		DoctorVO friend = Doctors.DOCTOR_LIST.Single(d => d.m_device == device);
		Assert.Equal((int)DoctorVO.COMEFROM.FRIEND, friend.m_comeFrom);
		Assert.Equal("Boss", friend.m_lastName);
		Assert.Equal(avatar.m_rare, friend.m_rare);
		Assert.Equal(hired + 1, Doctors.HIRED_DOCTORS.Count);
		Assert.Single(Seen("11-32"));
		Assert.Single(Seen("09-25"));
		Assert.Equal("FF0000", friend.m_lightColor);     // downloaded from the server
		Assert.Equal(friend.m_id, Seen("09-20").Single().Type);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AnAvatarQROfAnotherDayOfThisDeviceOrAlreadyScannedIsRefused() {
		CreateAvatar("Boss");
		// today and yesterday come from the first device, own from the second. All three are then
		// scanned on the second device.
		string today = AvatarQR(DateTime.Now);
		string yesterday = AvatarQR(DateTime.Now.AddDays(-1));
		StartOtherDevice();
		CreateAvatar("Friend");
		string own = AvatarQR(DateTime.Now);
		int doctors = Doctors.DOCTOR_LIST.Count;
		m_seen.Clear();

		Game.SendNotification("18-04", DateTime.Now, yesterday);
		Game.SendNotification("18-04", DateTime.Now, own);
		Game.SendNotification("18-04", DateTime.Now, today);
		// Of the first three scans only today's is accepted, since yesterday's has expired and own
		// is this device's own doctor.
		Assert.Single(Seen("11-32"));       // the one that is taken
		Game.SendNotification("18-04", DateTime.Now, today);

		// Only the one accepted scan adds a doctor; the repeat of today's adds none.
		Assert.Equal(doctors + 1, Doctors.DOCTOR_LIST.Count);
		// The message boxes follow scan order: yesterday's, the own device's, then the repeat of
		// today's. The accepted scan shows none.
		Assert.Equal(new[] { "text_346", "text_337", "text_326" }.Select(Localization.Get),
			Seen("11-17").Select(n => ((MsgBoxInfo)n.Body).m_info));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheStoryNodeQRTextNamesTheNode() {
		DateTime netTime = DateTime.Now;

		Game.SendNotification("18-05", netTime, "StoryItem1");      // the story-node detail's "share"

		INotification shown = Seen("11-40").Single();
		Assert.Equal("StoryItem1", shown.Body);
		// The node id is both the Body and what the QR text decodes back to.
		Assert.Equal("StoryItem1", SwapStoryNodeVO.CreateFromText(shown.Type).m_storyNodeId);
		Assert.Equal(netTime, Proxy<BridgeProxy>("proxy_bridge").NET_TIME);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AStoryNodeQRUnlocksTheNode() {
		TimelineProxy timeline = Proxy<TimelineProxy>("proxy_timeline");
		Game.SendNotification("18-05", DateTime.Now, "StoryItem2");
		// The text comes from the game's own share (18-05) and is scanned on the same device.
		string text = Seen("11-40").Single().Type;
		Assert.False(timeline.HasStoryUnlocked("StoryItem2"));

		Game.SendNotification("18-06", DateTime.Now, text);      // the timeline's QR scan

		Assert.True(timeline.HasStoryUnlocked("StoryItem2"));
		Assert.True(timeline.IsNewStoryNode("StoryItem2"));
		Assert.Single(Seen("11-32"));
		// 18-12 reports the scan's outcome as the string "true" or "false" in Type.
		Assert.Equal("true", Seen("18-12").Single().Type);
		Assert.Empty(Errors);
	}

	[Fact]
	public void AStoryNodeQRThatIsNotOneOrOfAnUnknownOrUnlockedNodeOrOfAnotherDayIsRefused() {
		TimelineProxy timeline = Proxy<TimelineProxy>("proxy_timeline");
		// StoryItem1 is unlocked beforehand so that one scan is of an already unlocked node. The
		// count is taken after it and must stay the same through all five refused scans.
		timeline.UnlockStoryNode("StoryItem1");
		int unlocked = timeline.UNLOCKED_STORY_NODE.Count;
		m_seen.Clear();

		Game.SendNotification("18-06", DateTime.Now, "not a QR text");
		// StoryItem99 is a node the game does not know.
		Game.SendNotification("18-06", DateTime.Now, new SwapStoryNodeVO { m_storyNodeId = "StoryItem99" }.ToText());
		Game.SendNotification("18-06", DateTime.Now, new SwapStoryNodeVO { m_storyNodeId = "StoryItem1" }.ToText());
		// Built by hand from the node id, an ampersand and yesterday's UTC ticks, then encrypted,
		// without going through SwapStoryNodeVO.
		Game.SendNotification("18-06", DateTime.Now,        // the text with an expiry day, made yesterday
			EncryptTool.Encryptor("StoryItem3&" + DateTime.UtcNow.AddDays(-1).Ticks));
		Game.SendNotification("18-05", DateTime.Now.AddDays(-1), "StoryItem3");   // the game's own QR of the node, made yesterday
		// Single works because m_seen was cleared and this is the only 18-05 sent since.
		Game.SendNotification("18-06", DateTime.Now, Seen("11-40").Single().Type);

		Assert.Equal(unlocked, timeline.UNLOCKED_STORY_NODE.Count);
		Assert.False(timeline.HasStoryUnlocked("StoryItem3"));
		// One message per refused scan, in send order. The non-QR text and the unknown node share
		// text_336, the unlocked node gives text_339, and both of yesterday's texts give text_646.
		Assert.Equal(new[] { "text_336", "text_336", "text_339", "text_646", "text_646" }.Select(Localization.Get),
			Seen("11-17").Select(n => ((MsgBoxInfo)n.Body).m_info));
		Assert.Equal(new[] { "false", "false", "false", "false", "false" }, Seen("18-12").Select(n => n.Type));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ARedeemCodeGivesItsRewards() {
		// Both codes give reward type 3, with counts 20 and 5; together they account for the
		// 25-gem rise checked below.
		Servers.AddRedeemCode("avatar-gems", "[{\"m_rewardType\":3,\"m_count\":20}]");
		Servers.AddRedeemCode("nnnavatar", "[{\"m_rewardType\":3,\"m_count\":5}]");     // a LeanCloud code
		float gem = Profile.m_gem;

		// The body marks how the code arrived: "true" when typed, null when scanned. Both paths
		// must give their rewards.
		Game.SendNotification("18-07", "true", "avatar-gems");      // typed in the settings
		Game.SendNotification("18-07", null, "nnnavatar");          // scanned
		// The redeem goes through the server, so time runs before the rewards are read.
		Player.Run(1f);

		Assert.Equal(gem + 25, Profile.m_gem);
		// 07-02 carries "Redeem" as Type, once for each code taken.
		Assert.Equal(new[] { "Redeem", "Redeem" }, Seen("07-02").Select(n => n.Type));
		Assert.Equal(new[] { "true", "true" }, Seen("18-12").Select(n => n.Type));
		Assert.Empty(Seen("11-17"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void ARedeemCodeWorksOnceAndAnUnknownOneNotAtAll() {
		Servers.AddRedeemCode("avatar-once", "[{\"m_rewardType\":3,\"m_count\":20}]");
		Game.SendNotification("18-07", "true", "avatar-once");
		Player.Run(1f);
		// The gem snapshot is taken after the first use, so only the later two attempts are
		// measured.
		float gem = Profile.m_gem;
		m_seen.Clear();

		Game.SendNotification("18-07", "true", "avatar-once");
		Player.Run(1f);
		Game.SendNotification("18-07", "true", "no-such-code");
		Player.Run(1f);

		Assert.Equal(gem, Profile.m_gem);
		Assert.Empty(Seen("07-02"));
		// hjb_004 answers the second use of a known code and hjb_003 the unknown code, in that
		// order.
		Assert.Equal(new[] { "hjb_004", "hjb_003" }.Select(Localization.Get), Seen("11-17").Select(n => ((MsgBoxInfo)n.Body).m_info));
		Assert.Equal(new[] { "false", "false" }, Seen("18-12").Select(n => n.Type));
		Assert.Empty(Errors);
	}
}
