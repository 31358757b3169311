/*
 * Plays the boss room, clothes, study book, hello patient, disease history and secretary screens
 * by tapping UI paths as a player does, then checks the proxies behind them. Most tests start from
 * TutorialDone and reach the boss room through its map item. CreateAvatar chains the office tab,
 * the name popup and the create button, so the steps after it assume the office is still open. The
 * expected texts and costs, such as "Cool Face", 200 gems to rename or 600 for a day off, are what
 * this game data yields.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The boss room (the avatar doctor: create, rename, reset; the secretary), the clothes and study book screens, hello
/// patient and the disease history, opened from the map, the game menu and the screens, and tapped as a player taps them.
/// </summary>
public class BossRoomScreenTests : GameTest
{
	/// <summary>
	/// The avatar's info panel, shown in the office once an avatar exists; its txtName becomes
	/// visible right after creation.
	/// </summary>
	const string INFO = "BossRoomUI/TabOffice/TotalInfoPanel/AvatarInfo/";

	ProfileVO Profile { get { return Proxy<ProfileProxy>("proxy_profile").PROFILE_VO; } }
	DoctorProxy Doctors { get { return Proxy<DoctorProxy>("proxy_doctor"); } }
	DoctorVO Avatar { get { return Doctors.GetDoctorById(Profile.m_avatarDoctor); } }

	/// <summary>
	/// Ui can return an object that is inactive, so Shown requires both found and active in the
	/// hierarchy. It is false for a missing object and for a hidden one alike.
	/// </summary>
	static bool Shown(string path) { GameObject go = Ui(path); return go != null && go.activeInHierarchy; }

	/// <summary>The text input popup is open: the player types this text and submits it.</summary>
	static void Type(string text) { Player.Step(); Ui("MobileInputUI/txtInput").GetComponent<UIInput>().Type(text); Player.Run(0.1f); }

	/// <summary>
	/// Tapped through UICamera on the map object itself, since the boss room is a scene item and
	/// not a UI path; 0.3 s lets its screen open.
	/// </summary>
	static void OpenBossRoom() { UICamera.Tap(GameObject.Find("HospitalScene/Map/MapRegion-0/_items/BossRoom")); Player.Run(0.3f); }

	/// <summary>A returning player taps the boss room on the map and its office tab.</summary>
	void OpenOffice() {
		TutorialDone();
		OpenBossRoom();
		Tap("BossRoomUI/Bg/ui/btnOffice");
	}

	/// <summary>The office: the player names the avatar doctor in the text input and creates it.</summary>
	void CreateAvatar(string name) {
		OpenOffice();
		// InputClick1 opens the text popup that Type fills. The create button then reads that
		// name.
		Tap("BossRoomUI/TabOffice/TotalInfoPanel/CreateAvatar/InputClick1");
		Type(name);
		Tap("BossRoomUI/TabOffice/TotalInfoPanel/CreateAvatar/btnCreateAvatar");
	}

	[Fact]
	public void TheOfficeCreatesTheAvatarDoctorUnderTheTypedName() {
		CreateAvatar("Boss");
		Assert.Equal("Boss", Avatar.m_lastName);
		Assert.True(Shown(INFO + "txtName"));
		// The label shows GetDisplayName, which is compared as a whole rather than against
		// m_lastName alone.
		Assert.Equal(Avatar.GetDisplayName(), Text(INFO + "txtName"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void AStoryNodeScannedInTheOfficeASecondTimeTodayIsRefusedAndTheOfficeComesBack() {
		CreateAvatar("Boss");
		Profile.m_maxDoctor++;                                                  // room for a friend's doctor
		Profile.m_lastScanStoryNodeTime = Profile.m_time;                        // a story node scanned today
		// The expiry is now in UTC, so the code itself is current. The refusal comes from the scan
		// already made today.
		string code = new SwapStoryNodeVO { m_storyNodeId = "StoryItem1", m_expireTime = System.DateTime.UtcNow }.ToText();
		// Encoded as a 256 by 256 QR image with low error correction and ISO-8859-1. ShowPicture
		// then puts it in front of the camera that the scan button reads.
		Texture2D qr = Antares.QRCode.QRCodeProcessor.Encode(code, 256, 256, Antares.QRCode.ErrorCorrectionLevel.L, "ISO-8859-1");
		ShowPicture(qr.GetPixels32(), qr.width, qr.height);
		Tap(INFO + "btnQRScan");
		// The wait mixes real sleep and game time. It polls up to 500 times, sleeping 20 ms and
		// running 0.5 s each round, until the message box text appears.
		for (int i = 0; i < 500 && Ui("MessageBoxUI/txtInfo") == null; i++) { System.Threading.Thread.Sleep(20); Player.Run(0.5f); }
		// While the refusal box is up the office's scan button is hidden. After the box is tapped
		// and a second passes, it is shown again.
		Assert.False(Shown(INFO + "btnQRScan"));
		TapBox();
		Player.Run(1f);
		Assert.True(Shown(INFO + "btnQRScan"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheMyDoctorTutorialPlayedAsItsBubblesLeadEndsInTheOfficeWhereTheAvatarDoctorIsCreated() {
		TutorialDone();
		Proxy<SickroomProxy>("proxy_sickroom").ChangeSickroomStatus("Sickroom1", SickroomStatusVO.WORKING);   // built in the first tutorial
		UICamera.Tap(GameObject.Find("HospitalScene/Map/MapRegion-0/_items/MissionBoard"));
		Player.Run(0.3f);
		Tap("MissionBoardUI/Panel/btnFetchMain");                               // the next mission asks for doctors: the tutorial starts
		Player.Run(1f);
		Tap("GiftMessageBoxUI/btnOk");
		// Each tap follows the next tutorial bubble, from the mission talk through the menu to the
		// office's name input.
		foreach (string step in new[] { "TutorialUI/clk_talk_10", "MissionBoardUI/Panel/btnClose", "HudUI/btnMenu",
			"GameMenu/menuGrid/btnBossOffice", "BossRoomUI/Bg/ui/btnOffice", "BossRoomUI/TabOffice/TotalInfoPanel/CreateAvatar/InputClick1" }) {
			Tap(step);
			Player.Run(0.3f);
		}
		Type("Boss");
		Tap("TutorialUI/clk_talk_11");                                          // the last bubble ends the tutorial
		// Index 4 reaches 100 once the last bubble is tapped, before the avatar exists, so the
		// tutorial does not wait for the create button.
		Assert.Equal(100, Profile.m_tutorialSetFinish[4]);
		Tap("BossRoomUI/TabOffice/TotalInfoPanel/CreateAvatar/btnCreateAvatar");
		Assert.Equal("Boss", Avatar.m_lastName);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheOfficeRenamesTheAvatarDoctorForGemsThroughTheTextInput() {
		CreateAvatar("Boss");
		Profile.m_gem = 250;                                                    // a rename costs 200 gems
		Tap(INFO + "btnRenameAvatar");
		// A message box comes before the name input; TapBox accepts it.
		TapBox();
		Type("Doc");
		Assert.Equal("Doc", Avatar.m_lastName);
		// 250 - 200 = 50 gems left.
		Assert.Equal(50f, Profile.m_gem);
		Assert.True(Shown(INFO + "txtName"));
		Assert.Equal(Avatar.GetDisplayName(), Text(INFO + "txtName"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheOfficeResetsTheAvatarDoctorWithATicketAfterTheConfirm() {
		CreateAvatar("Boss");
		Profile.m_resetDoctorTiekct = 1;
		// This class has no watching constructor, so 09-20 is watched here before the reset.
		Watch("09-20");
		Tap(INFO + "btnResetAvatar");
		Player.Step();
		// The confirm names the ticket count, 1, formatted into boss_doc_reset_confirm_ticket.
		Assert.Equal(string.Format(Localization.Get("boss_doc_reset_confirm_ticket"), 1), Text("MessageBoxUI/txtInfo"));
		TapBox();
		Player.Step();
		Assert.Equal(0, Profile.m_resetDoctorTiekct);
		Assert.Equal(Avatar.m_id, Seen("09-20").Single().Type);
		Assert.Equal("Boss", Avatar.m_lastName);
		Assert.True(Shown(INFO + "btnResetAvatar"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void AnEmptyNameIsRefusedOnCreateAndRenameAndARenameWithoutGems() {
		OpenOffice();
		// Create with nothing typed is refused: no avatar, and the create panel stays shown.
		Tap("BossRoomUI/TabOffice/TotalInfoPanel/CreateAvatar/btnCreateAvatar");
		Assert.Null(Avatar);
		Assert.True(Shown("BossRoomUI/TabOffice/TotalInfoPanel/CreateAvatar"));
		Tap("BossRoomUI/TabOffice/TotalInfoPanel/CreateAvatar/InputClick1");
		Type("Boss");
		Tap("BossRoomUI/TabOffice/TotalInfoPanel/CreateAvatar/btnCreateAvatar");
		Profile.m_gem = 500;
		Tap(INFO + "btnRenameAvatar");
		TapBox();
		// An empty new name gets leo_277 and leaves the name as Boss.
		Type("");
		Player.Step();
		Assert.Equal(Localization.Get("leo_277"), Text("MessageBoxUI/txtInfo"));
		TapBox();
		// 10 gems is short of the 200 a rename costs. The box after the confirm shows text_633
		// with that price, and neither gems nor name change.
		Profile.m_gem = 10;
		Tap(INFO + "btnRenameAvatar");
		TapBox();
		Player.Step();
		Assert.Equal(string.Format(Localization.Get("text_633"), new Price(200, 1)), Text("MessageBoxUI/txtInfo"));
		Assert.Equal("Boss", Avatar.m_lastName);
		Assert.Equal(10f, Profile.m_gem);
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheClothesScreenBuysANewFaceForTheAvatarDoctorAfterTheConfirm() {
		CreateAvatar("Boss");
		Tap(INFO + "btnChangeClose");
		Assert.True(Shown("ClothesUI"));
		Profile.m_gem = 30;
		Tap("ClothesUI/Panel/ClothInfo/btnClothBody");
		// The body is set first so that the save can also be checked for body_1.
		Tap("ClothesUI/Panel/ClothInfo/ScrollView/Item0");                    // the first clothes are free
		Assert.Equal("White Coat", Text("ClothesUI/Panel/ClothInfo/txtCurClothing"));
		Tap("ClothesUI/Panel/ClothInfo/btnClothFace");
		Tap("ClothesUI/Panel/ClothInfo/ScrollView/Item2");                    // the third face costs 20 gems
		Assert.Equal("Cool Face", Text("ClothesUI/Panel/ClothInfo/txtCurFace"));
		Assert.Equal("20", Text("ClothesUI/Panel/ClothInfo/txtFaceCost"));
		Tap("ClothesUI/Panel/ClothInfo/btnClothSave");
		// Saving raises two message boxes, and both are accepted before the gems are checked.
		TapBox();
		TapBox();
		Player.Step();
		// 30 - 20 = 10: only the face costs gems.
		Assert.Equal(10f, Profile.m_gem);
		// The bought face is both unlocked for later and set on the avatar.
		Assert.Contains("FaceAvatar3", Doctors.UNLOCKED_FACE_LIST);
		Assert.Equal("FaceAvatar3", Doctors.GetFaceByString(Avatar.m_face).m_id);
		Assert.Equal("body_1", Avatar.m_avatarBody);
		Assert.False(Shown("ClothesUI"));
		Assert.True(Shown(INFO + "txtName"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheStudyBookRaisesADoctorsPopularityWithAFruit() {
		TutorialDone();
		DoctorVO doctor = Doctors.GetDoctorById(Doctors.HIRED_DOCTORS[0]);
		// The added popularity starts at zero and one fruit is given, so the rise and the fruit
		// count come from this single use alone.
		doctor.m_popularAdd = 0;
		Profile.m_popularFruit = 1;
		Game.SendNotification("11-116", doctor);                                // the doctor detail's study book button
		Player.Step();
		Tap("StudyBookUI/Panel/ScrollView/Item0");                              // the only food the player has comes first
		Assert.Equal(Localization.Get("item_popular_fruit"), Text("StudyBookUI/Panel/FruitNode/FruitName"));
		Tap("StudyBookUI/Panel/FruitNode/btnUse");
		// Time runs long enough for the use to finish before the values are read.
		Player.Run(4f);
		Assert.Equal(0, Profile.m_popularFruit);
		// Each device seeds UnityEngine.Random with 1, yet the test accepts any rise from 1 to 5
		// rather than one value.
		Assert.InRange(doctor.m_popularAdd, 1, 5);
		// The label reads current popularity, then " / ", then the stationary value plus the added
		// value.
		Assert.Equal(doctor.m_popular + " / " + (doctor.m_popularSlationary + doctor.m_popularAdd), Text("StudyBookUI/Panel/txtPopularValue"));
		Assert.False(Shown("StudyBookUI/Panel/FruitNode"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void HelloPatientOfANewlyScannedRoomLeadsToBuildingIt() {
		TutorialDone();
		SickroomProxy rooms = Proxy<SickroomProxy>("proxy_sickroom");
		// Research points are set so that the scanner's scan can go ahead.
		Profile.m_researchPoint = 20;
		UICamera.Tap(GameObject.Find("HospitalScene/Map/MapRegion-0/_items/Scanner"));
		Player.Run(0.3f);
		Tap("ScanerUI/Panel/btnScan");
		Player.Run(1f);
		Tap("GiftMessageBoxUI/btnOk");                                          // "a new sickroom is unlocked"
		Player.Run(1f);
		// Single demands exactly one patient flagged m_isFirstPatient; that is the one greeted.
		UICamera.Tap(Object.FindObjectsOfType<Patient>().Single(p => p.m_isFirstPatient).gameObject);
		Player.Step();
		Assert.True(Shown("HelloPatientUI"));
		SickroomVO room = rooms.GetSickroomById("Sickroom1");
		// The talk comes from the disease named by the room's m_sickName, and the cost label from
		// m_buildingCoin.
		Assert.Equal((string)Proxy<SickProxy>("proxy_sick").GetSickById(room.m_sickName).m_initTalk, Text("HelloPatientUI/Panel/txtTalk"));
		Assert.Equal(room.m_buildingCoin.ToString(), Text("HelloPatientUI/Panel/btnBuild/txtCost"));
		double coins = Profile.m_coin;
		Tap("HelloPatientUI/Panel/btnBuild");
		// Building takes the coins at once and puts the room in CONSTRUCTING.
		Assert.Equal(SickroomStatusVO.CONSTRUCTING, rooms.GetSickroomStatusById("Sickroom1").m_status);
		Assert.Equal(coins - room.m_buildingCoin, Profile.m_coin);
		Assert.False(Shown("HelloPatientUI"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheDiseaseHistoryShowsEachDistrictsFoundDiseasesUnderTheirRoomNumbers() {
		TutorialDone();
		SickroomProxy rooms = Proxy<SickroomProxy>("proxy_sickroom");
		// Sickroom1 and Sickroom7 are unlocked so that each district has one found disease.
		rooms.ChangeSickroomStatus("Sickroom1", SickroomStatusVO.UNLOCK);
		rooms.ChangeSickroomStatus("Sickroom7", SickroomStatusVO.UNLOCK);
		Tap("HudUI/btnMenu");
		Tap("GameMenu/menuGrid/btnSickHistory");
		Assert.Equal("1. Common Ailments", Text("SickHistory/TabList/txtTitle"));
		// A card of an undiscovered disease opens nothing: the list stays.
		Tap("SickHistory/TabList/Card1");                                      // Hairball Cough: not found yet
		Assert.True(Shown("SickHistory/TabList"));
		Tap("SickHistory/TabList/Card0");
		Assert.Equal("1.Cat Flu", Text("SickHistory/TabDetail/txtDetailTitle"));
		// The first card has no earlier one, so btnPrior is disabled.
		Assert.False(Ui("SickHistory/TabDetail/btnPrior").GetComponent<UIButton>().isEnabled);
		Tap("SickHistory/TabDetail/btnBack");
		Tap("SickHistory/TabList/LandscapeButtons/btnSickClassL1");                 // the device lies on its side
		Assert.Equal("2. Odd Ailments", Text("SickHistory/TabList/txtTitle"));
		Tap("SickHistory/TabList/Card0");                                      // district 2's first room is Sickroom7
		// Card0 of district 2 is room 7, so its title carries the room number 7.
		Assert.Equal("7.Whisker Wilt", Text("SickHistory/TabDetail/txtDetailTitle"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void TheSecretaryNapsOnATicketAndRefusesADayOffWithoutGems() {
		TutorialDone();
		// One nap ticket, and 10 gems, far below the day off's price.
		Profile.m_shortSleepTicket = 1;
		Profile.m_gem = 10;
		Watch("01-12");
		OpenBossRoom();
		// The nap item shows the ticket count, here 1.
		Assert.Equal("1", Text("BossRoomUI/TabSecretariat/AffairItem0/txtRestTicket0"));
		Tap("BossRoomUI/TabSecretariat/AffairItem0");                          // an hour's nap
		Player.Run(1.5f);
		Assert.Equal(0, Profile.m_shortSleepTicket);
		Tap("MissionBarUI/Panel/btnClose");                                     // the nap ended a mission
		Assert.False(Shown("BossRoomUI"));
		OpenBossRoom();
		Tap("BossRoomUI/TabSecretariat/AffairItem2");                          // a day off for 600 gems: confirm first
		TapBox();
		// 01-12 carries the missing cost, "600", as Type; the gems stay at 10.
		Assert.Equal("600", Seen("01-12").Single().Type);                       // "not enough gems"
		Assert.Equal(10f, Profile.m_gem);
		Assert.Empty(Errors);
	}
}
