/*
 * Implements an in-game developer console. A command line in m_buffer is split into
 * whitespace-separated words, and the first word picks a handler from a name-to-method table built
 * in Awake. Each handler reads its own arguments with further getToken calls, then changes game
 * state through proxies and mediators fetched from GameFacade by string key, or sends numbered
 * notifications. The shared cursor m_index links all parsing: executeCommand resets it, so
 * handlers must read arguments in order and only during that call. A separate path, shortcutKey,
 * maps function keys onto some of the same handlers and then redraws the status board through
 * refreshInfos.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using OfflineNotifications;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Awake must run before any command or key is handled, since it builds the command table and
/// clears the buffer that getToken reads.
/// </summary>
public class DebugTools : MonoBehaviour
{
	public const int MODE_READY = 0; // 指令输入模式
	public const int MODE_INPUT = 1; // 屏蔽指令输入模式，调出小键盘正常输入
	/// <summary>
	/// Each Awake overwrites this, so with more than one component in a scene the last one to wake
	/// is the one Instance returns.
	/// </summary>
	protected static DebugTools m_instance;

	public UILabel m_txtInput;
	/// <summary>
	/// Filled by refreshInfos with the save switch state and the current language.
	/// </summary>
	public UILabel m_txtStateInfo;
	/// <summary>
	/// Panel shown or hidden by the info command; its text is the m_txtStateInfo label.
	/// </summary>
	public GameObject m_infoBoard;
	public UIInput m_hideInputer;

	// 当前输入模式
	protected int m_mode;
	// 指令缓冲区
	protected string m_buffer;
	// 当前元素指针
	protected int m_index;
	// 特殊指令的处理函数
	protected Dictionary<string, Action> m_commandDic;

	protected bool m_showInfo;

	public static DebugTools Instance { get { return m_instance; } }

	private void Awake()
	{
		m_instance = this;
		m_txtInput.text = string.Empty;
		m_mode = MODE_READY;
		m_buffer = string.Empty;

		// Keys are matched exactly against the first word, so command names are case-sensitive.
		// The collection initializer calls Add, so a repeated key here would throw when Awake
		// runs.
		m_commandDic = new Dictionary<string, Action>()
		{
			{ "info", infoDisplay },
			{ "sendmsg", sendMessage },
			{ "addrp", addResearchPoint },
			{ "addcoin", addCoin },
			{ "addgem", addGem },
			{ "unlockstory", unlockStoryNode },
			{ "save", saveSwitcher },
			{ "rotate", rotateScreen },
			{ "language", changeLanguage },
			{ "unlockroom", unlockRoom },
			{ "unlockregion", unlockRegion },
			{ "showbeggar", showBeggar },
			{ "showspy", showSpy },
			{ "stophire", stopRecruit },
			{ "unlockhire", unlockHireType },
			{ "addticket", addTicket },
			{ "clean", clean },
			{ "showdiscount", showDiscount },
			{ "addsati", addSati },
			{ "ui", uiShow },
			{ "reset", reset },
			{ "startmission", startMission },
			{ "reward", giveSomeReward },
			{ "wukong", wukong },
			{ "unlocktimeline", unlockTimeLine },
			{ "manygift", manyGift },
			{ "tile", changeTile },
			{ "grass", changeGrass },
			{ "gate", changeGate },
			{ "editmode", editMode },
			{ "iapgift", iapGift },
			{ "forcesaver", forceDownloadSaver },
			{ "unlockcloth", unlockCloth },
			{ "ticketstub", addTicketStub },
			{ "addgift", addGift },
			{ "addfruit", addFruit },
			{ "change", change },
			{ "cutpeach", cutpeach },
			{ "movecar", moevecar },
			{ "addpuzzle", addPuzzle },
			{ "addpuzzleall", addPuzzleAll },
			{ "addeastct", addContribution },
			{ "addreward", addReward },
			{ "yzltest", elsaniaTest },
			{ "watchbuild", watchBuild},
			{ "watchunlock", watchUnlickMsg},
			{ "watchharvest", watchHarvest},
			{ "watchconnect", watchConnect},
			{ "watchsickroom", watchSickroom},
			{ "billboard", billboardFilter},
			{ "addrandpoint", addRandPoint},
			{ "addhidecity", addHideCity},
			{ "addvolunteer", addVolunteer},
			{ "clearguide", clearGuide},
			{ "movieticket", movieticket},
			{ "clothticket", clothticket},
			{ "freshmanadd", freshmanadd},
			{ "account", accountInfo},
			{ "saveid", saveId},
			{ "profiletoken", profileToken},
			{ "allowsmslogin", allowSMSlogin},
			{ "thirdpartuid", thirdpartUID},

			{ "getchocolate", getChocolate},

			{ "loginextradata", loginextradata},

			{ "msdkswitchaccount", msdkSwitchAccount},
			{ "msdksessioninvalid", msdksessionInvalid},
		};

		m_showInfo = false;
	}

	/// <summary>
	/// Uses key-down state, so each key acts only in the frame it is first pressed. The else-if
	/// chain handles at most one function key per call, and refreshInfos runs on every call whether
	/// or not a key was pressed.
	/// </summary>
	protected void shortcutKey()
	{
		// F1 flips the same SAVE_DISABLE flag that the save command sets explicitly, and logs the
		// new state.
		if (Input.GetKeyDown(KeyCode.F1))
		{
			SaveDataProxy proxySave = GameFacade.Instance.RetrieveProxy("proxy_save_data") as SaveDataProxy;
			if (proxySave.SAVE_DISABLE)
			{
				proxySave.SAVE_DISABLE = false;
				Debug.Log("Save data: on");
			}
			else
			{
				proxySave.SAVE_DISABLE = true;
				Debug.Log("Save data: off");
			}
		}
		else if (Input.GetKeyDown(KeyCode.F2))
		{
			showSpy();
		}
		else if (Input.GetKeyDown(KeyCode.F3))
		{
			showBeggar();
		}
		else if (Input.GetKeyDown(KeyCode.F4))
		{
			stopRecruit();
		}
		else if (Input.GetKeyDown(KeyCode.F5))
		{
			showTrouble();
		}
		else if (Input.GetKeyDown(KeyCode.F7))
		{
			// F7 and F8 pass false and true to SetGameRunning; F6, F10 and F12 have no binding
			// here.
			GameFacade.Instance.SetGameRunning(false);
		}
		else if (Input.GetKeyDown(KeyCode.F8))
		{
			GameFacade.Instance.SetGameRunning(true);
		}
		else if (Input.GetKeyDown(KeyCode.F9))
		{
			GameFacade.Instance.SendNotification("11-120");
		}
		else if (Input.GetKeyDown(KeyCode.F11))
		{
			GameFacade.Instance.SendNotification("32-01");
		}

		refreshInfos();
	}

	/// <summary>
	/// Expects m_buffer to already hold the whole line. Resetting m_index first makes the word read
	/// here the command name, and every handler's getToken continues just past it. Example:
	/// "addcoin 500" gives "addcoin", then addCoin reads "500". An empty or all-space buffer gives
	/// an empty word, which matches no key and is only logged.
	/// </summary>
	protected void executeCommand()
	{
		m_index = 0;
		string command = getToken();
		if (m_commandDic.ContainsKey(command))
		{
			m_commandDic[command]();
		}
		else
		{
			Debug.Log("[DebugTools]: executeCommand, command not found: " + command);
		}
	}

	/// <summary>
	/// Skips leading whitespace, then collects characters up to the next whitespace or the end,
	/// leaving m_index on the delimiter. Once the buffer is used up every further call returns an
	/// empty string, which handlers treat as a missing argument. Example: "tile 3 Grass" yields
	/// "tile", "3", "Grass", then "".
	/// </summary>
	protected string getToken()
	{
		string token = string.Empty;
		while (m_index < m_buffer.Length && char.IsWhiteSpace(m_buffer[m_index]))
		{
			++m_index;
		}
		while (m_index < m_buffer.Length && !char.IsWhiteSpace(m_buffer[m_index]))
		{
			token += m_buffer[m_index];
			++m_index;
		}
		return token;
	}

	protected void loginextradata()
	{
	}

	/// <summary>
	/// Returns early while the facade or the save-data proxy is not yet available, so it can run
	/// during startup; otherwise it rewrites the status label.
	/// </summary>
	protected void refreshInfos()
	{
		if (GameFacade.Instance == null) return;
		if (!GameFacade.Instance.HasProxy("proxy_save_data")) return;

		bool saveDataDisable = (GameFacade.Instance.RetrieveProxy("proxy_save_data") as SaveDataProxy).SAVE_DISABLE;
		TimeManagerMediator ime = GameFacade.Instance.RetrieveMediator("mediator_time_manager") as TimeManagerMediator;
		BridgeProxy proxyBridge = GameFacade.Instance.RetrieveProxy("proxy_bridge") as BridgeProxy;
		// The label inverts the flag: it reads off when SAVE_DISABLE is true.
		m_txtStateInfo.text = string.Format("[Save data]:     {0}\n[Language]:      {1}", (saveDataDisable ? "off" : "on"), Localization.language);
	}

	protected void msdksessionInvalid()
	{
	}

	protected void msdkSwitchAccount()
	{
	}

	/// <summary>
	/// Accepts only the exact lowercase words on or off; any other argument, or none, leaves the
	/// board as it is. The text is refreshed before the board is shown.
	/// </summary>
	protected void infoDisplay()
	{
		string onOff = getToken();
		if (onOff == "on")
		{
			refreshInfos();
			m_infoBoard.SetActive(true);
		}
		else if (onOff == "off")
		{
			refreshInfos();
			m_infoBoard.SetActive(false);
		}
	}

	/// <summary>
	/// Forwards the first argument as a notification name with no body; later words are ignored.
	/// </summary>
	protected void sendMessage()
	{
		string name = getToken();
		if (!string.IsNullOrEmpty(name))
		{
			GameFacade.Instance.SendNotification(name);
		}
	}

	/// <summary>
	/// Sends five separate one-item notifications, targets "Test reward 0" through "Test reward 4",
	/// rather than one five-item array.
	/// </summary>
	protected void manyGift()
	{
		for (int i = 0; i < 5; ++i)
		{
			RewardVO reward = new RewardVO();
			reward.m_rewardType = RewardType.KIT_PACK;
			reward.m_target = "Test reward " + i;
			GameFacade.Instance.SendNotification("07-02", new RewardVO[] { reward }, "manyGift");
		}
	}

	/// <summary>
	/// int.Parse throws on a missing, non-numeric or out-of-range argument; the catch turns that
	/// into a log line so a typo does not escape the console. Negative values are passed on
	/// unchanged.
	/// </summary>
	protected void addResearchPoint()
	{
		try
		{
			string newRP = getToken();
			int amount = int.Parse(newRP);
			ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
			profileProxy.UpdateButter(amount);
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
	}

	/// <summary>
	/// Same parse-and-catch pattern as addResearchPoint, feeding UpdateCoin.
	/// </summary>
	protected void addCoin()
	{
		try
		{
			string newCoin = getToken();
			int amount = int.Parse(newCoin);
			ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
			profileProxy.UpdateCoin(amount);
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
	}

	/// <summary>
	/// Positive amounts go through AddGem tagged DEBUG. Zero and negatives fall to the else branch,
	/// which negates the value and spends it as a gem price: addgem -30 spends 30, addgem 0 builds
	/// a zero-gem price.
	/// </summary>
	protected void addGem()
	{
		try
		{
			string strGem = getToken();
			int amount = int.Parse(strGem);

			ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
			if (amount > 0)
			{
				profileProxy.AddGem(amount, "DEBUG");
			}

			else
			{
				profileProxy.SpendMoney(new Price((amount * -1), Price.PriceType.GEM));
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
	}

	protected void unlockTimeLine()
	{
		TimelineProxy proxyTimeline = GameFacade.Instance.RetrieveProxy("proxy_timeline") as TimelineProxy;
		proxyTimeline.UnlockTimeline();
	}

	/// <summary>
	/// Walks every story node in the static game data and unlocks only those not yet unlocked, so
	/// repeating the command leaves unlocked nodes alone.
	/// </summary>
	protected void unlockStoryNode()
	{
		TimelineProxy proxyTimeline = GameFacade.Instance.RetrieveProxy("proxy_timeline") as TimelineProxy;
		GameDataProxy gameData = GameFacade.Instance.RetrieveProxy("proxy_game_data") as GameDataProxy;
		foreach (StoryNodeVO vo in gameData.STORY_NODE_DATA)
		{
			if (!proxyTimeline.HasStoryUnlocked(vo.m_id))
			{
				proxyTimeline.UnlockStoryNode(vo.m_id);
			}
		}
	}

	/// <summary>
	/// Same on/off parsing as infoDisplay; any other word returns before refreshInfos, so the board
	/// is redrawn only when the flag was set.
	/// </summary>
	protected void saveSwitcher()
	{
		string onOff = getToken();
		if (onOff == "on")
		{
			(GameFacade.Instance.RetrieveProxy("proxy_save_data") as SaveDataProxy).SAVE_DISABLE = false;
		}
		else if (onOff == "off")
		{
			(GameFacade.Instance.RetrieveProxy("proxy_save_data") as SaveDataProxy).SAVE_DISABLE = true;
		}
		else
		{
			return;
		}
		
		refreshInfos();
	}

	/// <summary>
	/// Requests the opposite orientation through notification 01-09; if the stored value is neither
	/// PORTRAIT nor LANDSCAPE nothing is sent.
	/// </summary>
	protected void rotateScreen()
	{
		BridgeProxy proxyBridge = GameFacade.Instance.RetrieveProxy("proxy_bridge") as BridgeProxy;
		int type = GameFacade.Instance.SCREEN_ORIENTATION;
		if (type == (int)eScreenOrientation.PORTRAIT)
		{
			GameFacade.Instance.SendNotification("01-09", (int)eScreenOrientation.LANDSCAPE);
		}
		else if (type == (int)eScreenOrientation.LANDSCAPE)
		{
			GameFacade.Instance.SendNotification("01-09", (int)eScreenOrientation.PORTRAIT);
		}
		refreshInfos();
	}

	/// <summary>
	/// The argument is upper-cased before an exact list lookup in Localization.knownLanguages; a
	/// name not in that list changes nothing.
	/// </summary>
	protected void changeLanguage()
	{
		string language = getToken();
		language = language.ToUpper();
		List<string> lanList = new List<string>();
		lanList.AddRange(Localization.knownLanguages);

		if (lanList.Contains(language))
		{
			LocalizeMgr.SharedInstance.ChangeLanguage(language);
		}
		refreshInfos();
	}

	/// <summary>
	/// The id is "Sickroom" plus the raw argument, so unlockroom 3 looks up Sickroom3. Only a room
	/// that exists is changed, by setting its status record to DONE.
	/// </summary>
	protected void unlockRoom()
	{
		string roomNumber = getToken();
		string id = "Sickroom" + roomNumber;
		SickroomProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_sickroom") as SickroomProxy;
		SickroomVO room = proxy.GetSickroomById(id);
		if (room != null)
		{
			SickroomStatusVO status = proxy.GetSickroomStatusById(id);
			proxy.ChangeSickroomStatus(status.m_id, (int)SickroomStatusVO.ITEM_STATUS.DONE);
		}
		refreshInfos();
	}

	/// <summary>
	/// Takes a 1-based region number and passes the 0-based index: unlockregion 1 unlocks area 0.
	/// There is no catch here, so a missing or non-numeric argument throws out of executeCommand.
	/// </summary>
	protected void unlockRegion()
	{
		string index = getToken();
		MapRegionProxy mapRegionProxy = GameFacade.Instance.RetrieveProxy("proxy_map_region") as MapRegionProxy;
		mapRegionProxy.UnlockArea(int.Parse(index) - 1);
		GameFacade.Instance.SendNotification("10-04");
	}

	/// <summary>
	/// Adds each clothing group id and face id not already present, so the unlocked lists gain no
	/// duplicates, and calls BuildStaticData(true) only after both lists are updated.
	/// </summary>
	protected void unlockCloth()
	{
		DoctorProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
		for (int i = 0; i < proxy.ALL_CLOTHING_GROUP_LIST.Count; ++i)
		{
			ClothingGroupVO clothing = proxy.ALL_CLOTHING_GROUP_LIST[i];
			if (!proxy.UNLOCKED_CLOTHING_LIST.Contains(clothing.m_id))
			{
				proxy.UNLOCKED_CLOTHING_LIST.Add(clothing.m_id);
			}
		}
		for (int i = 0; i < proxy.ALL_FACE_LIST.Count; ++i)
		{
			FaceAvatarVO face = proxy.ALL_FACE_LIST[i];
			if (!proxy.UNLOCKED_FACE_LIST.Contains(face.m_id))
			{
				proxy.UNLOCKED_FACE_LIST.Add(face.m_id);
			}
		}

		proxy.BuildStaticData(true);
		refreshInfos();
	}

	/// <summary>
	/// Three targets: avatar empties the doctor avatar string, giftpack clears the fetched
	/// gift-pack list and sends 10-18, version deletes the min_version key from ObscuredPrefs. Any
	/// other word does nothing, though both proxies are still fetched.
	/// </summary>
	protected void clean()
	{
		string target = getToken();
		ProfileProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
		SaveDataProxy proxySave = GameFacade.Instance.RetrieveProxy("proxy_save_data") as SaveDataProxy;
		if(target == "avatar")
		{
			proxy.PROFILE_VO.m_avatarDoctor = string.Empty;
			refreshInfos();
		}
		else if(target == "giftpack")
		{
			proxySave.m_allSavedata.m_giftPackStatus.m_fetchedGiftPack.Clear();
			GameFacade.Instance.SendNotification("10-18");
		}else if(target == "version"){
			ObscuredPrefs.DeleteKey("min_version");
		}
		
	}

	/// <summary>
	/// Starts a new deal through the deal proxy, passing true.
	/// </summary>
	protected void showBeggar()
	{
		DealProxy dealProxy = GameFacade.Instance.RetrieveProxy("proxy_deal") as DealProxy;
		dealProxy.StartNewDeal(true);
	}

	/// <summary>
	/// Copies the profile's m_time into m_dogAppearTime, making the two equal.
	/// </summary>
	protected void showSpy()
	{
		ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
		profileProxy.PROFILE_VO.m_dogAppearTime = profileProxy.PROFILE_VO.m_time;
	}

	/// <summary>
	/// Reached only from F5, with no console command. Three steps in order: match the disappear
	/// time to the profile's m_time, set haveappear on the trouble proxy, then ask the hospital
	/// mediator to create a trouble.
	/// </summary>
	protected void showTrouble()
	{
		ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
		profileProxy.PROFILE_VO.m_troubleDisAppearTime = profileProxy.PROFILE_VO.m_time;

		TroubleProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_trouble") as TroubleProxy;
		proxy.haveappear = true;
		HospitalMediator med = GameFacade.Instance.RetrieveMediator("mediator_hospital") as HospitalMediator;
		med.createTrouble(true);

	}

	/// <summary>
	/// Zeroes the recruit start time in the recruit status record.
	/// </summary>
	protected void stopRecruit()
	{
		RecruitProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_recruit") as RecruitProxy;
		proxy.RECRUIT_STATUS.m_recruitStartTime = 0;
	}

	/// <summary>
	/// The id is "HireType" plus the argument, so unlockhire 2 asks for HireType2; no existence
	/// check is made here.
	/// </summary>
	protected void unlockHireType()
	{
		string hireTypeNumber = getToken();
		string id = "HireType" + hireTypeNumber;
		RecruitProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_recruit") as RecruitProxy;
		proxy.UnlockHireType(id);
	}

	/// <summary>
	/// The first word picks the counter, with aliases such as recruit, zhaopin and hire for one
	/// field; the second word must parse as an int or nothing is added. Negative amounts are added
	/// as given. Example: addticket sleep2 3 raises m_longSleepTicket by 3.
	/// </summary>
	protected void addTicket()
	{
		string s = getToken();
		int amount;
		ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
		if (s == "recruit" || s == "zhaopin" || s == "hire")
		{
			if (int.TryParse(getToken(), out amount))
			{
				profileProxy.PROFILE_VO.m_recruitTicket += amount;
				Debug.Log("Recruit ticket add " + amount);
			}
		}
		else if (s == "peter" || s == "beggar" || s == "ge")
		{
			if (int.TryParse(getToken(), out amount))
			{
				profileProxy.PROFILE_VO.m_beggarTicket += amount;
				Debug.Log("Recruit ticket add " + amount);
			}
		}
		else if (s == "sleep1" || s == "sleep")
		{
			if (int.TryParse(getToken(), out amount))
			{
				profileProxy.PROFILE_VO.m_shortSleepTicket += amount;
				Debug.Log("Recruit ticket add " + amount);
			}
		}
		else if (s == "sleep2")
		{
			if (int.TryParse(getToken(), out amount))
			{
				profileProxy.PROFILE_VO.m_longSleepTicket += amount;
				Debug.Log("Recruit ticket add " + amount);
			}
		}
		else if (s == "harvest1" || s == "harvest")
		{
			if (int.TryParse(getToken(), out amount))
			{
				profileProxy.PROFILE_VO.m_shortHarvestTicket += amount;
				Debug.Log("Recruit ticket add " + amount);
			}
		}
		else if (s == "harvest2")
		{
			if (int.TryParse(getToken(), out amount))
			{
				profileProxy.PROFILE_VO.m_longHarvestTicket += amount;
				Debug.Log("Recruit ticket add " + amount);
			}
		}
		else if (s == "doctor")
		{
			if (int.TryParse(getToken(), out amount))
			{
				profileProxy.PROFILE_VO.m_expandDoctorLimitTicket += amount;
				Debug.Log("Recruit ticket add " + amount);
			}
		}
	}

	protected void showDiscount()
	{
		SaveDataProxy proxySave = GameFacade.Instance.RetrieveProxy("proxy_save_data") as SaveDataProxy;
		DiscountProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_discount") as DiscountProxy;
		// The three fields below are written before InitDiscountInfo runs, so that call sees an
		// appear rate of 1, no special time and an appear time of 0.
		DiscountStatusVO status = proxySave.m_allSavedata.m_discountStatus;
		//Debug feature
		status.m_appearRate = 1;
		status.m_inSpecialTime = false;
		status.m_discountAppearTime = 0;

		proxy.InitDiscountInfo();
		GameFacade.Instance.SendNotification("10-19");
	}

	protected void addSati()
	{

	}

	/// <summary>
	/// Only show and hide are handled, each sent with a null body and the HudUI type.
	/// </summary>
	protected void uiShow()
	{
		string s = getToken();
		if (s == "show")
		{
			GameFacade.Instance.SendNotification("11-98", null, "HudUI");
		}
		else if (s == "hide")
		{
			GameFacade.Instance.SendNotification("11-99", null, "HudUI");
		}
	}

	/// <summary>
	/// Only reset time is handled: it stamps m_time with the seconds from GameDefines.STANDARD_TIME
	/// to the local clock, re-enables saving and saves at once, so the new time is written even if
	/// saving was off.
	/// </summary>
	protected void reset()
	{
		string s = getToken();
		if (s == "time")
		{
			ProfileProxy proxyProfile = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
			SaveDataProxy proxySave = GameFacade.Instance.RetrieveProxy("proxy_save_data") as SaveDataProxy;
			proxyProfile.PROFILE_VO.m_time = DateTime.Now.Subtract(GameDefines.STANDARD_TIME).TotalSeconds;
			proxySave.SAVE_DISABLE = false;
			proxySave.Save();
		}

	}

	/// <summary>
	/// The id is "TimeMissionBoard" plus the argument.
	/// </summary>
	protected void startMission()
	{
		string id = getToken();
		id = "TimeMissionBoard" + id;
		MissionProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_mission") as MissionProxy;
		proxy.StartUrgencyMission(id);
	}

	/// <summary>
	/// Grants a fixed set of three rewards in one notification: 111 books, 123 coins and 199
	/// diamonds.
	/// </summary>
	protected void giveSomeReward()
	{
		RewardVO[] reward = new RewardVO[3];
		reward[0] = new RewardVO();
		reward[0].m_rewardType = RewardType.BOOKS;
		reward[0].m_count = 111;
		reward[1] = new RewardVO();
		reward[1].m_rewardType = RewardType.COIN;
		reward[1].m_count = 123;
		reward[2] = new RewardVO();
		reward[2].m_rewardType = RewardType.DIAMOND;
		reward[2].m_count = 199;

		GameFacade.Instance.SendNotification("07-02", reward, "giveSomeReward");
	}

	protected void wukong()
	{
		WuKongProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_wukong") as WuKongProxy;
		proxy.RestartWuKong(true);
	}

	protected void change()
	{
		ChangEProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_change") as ChangEProxy;
		proxy.RestartChangE(true);
	}

	protected void cutpeach()
	{
		GameFacade.Instance.SendNotification("11-84");
	}

	protected void moevecar()
	{	
		GameFacade.Instance.SendNotification("33-02");
	}

	/// <summary>
	/// The index must parse as an int; only then is the next word read as the prefab name, which is
	/// empty if omitted.
	/// </summary>
	protected void changeTile()
	{
		string indexStr = getToken();
		int index;
		if (int.TryParse(indexStr, out index))
		{
			string prefabName = getToken();
			HospitalProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_hospital") as HospitalProxy;
			proxy.TILE_MAP.ChangeTile(index, prefabName);
		}
	}

	/// <summary>
	/// All three words are read before any check. The rotation must parse as a float, then both
	/// names must be non-empty; either failure leaves the map unchanged. float.TryParse follows the
	/// current culture, so the decimal separator depends on the device locale.
	/// </summary>
	protected void changeGrass()
	{
		string repairPrefabName = getToken();
		string matureGrassPrefab = getToken();
		float matureGrassRotY;
		if(float.TryParse(getToken(),out matureGrassRotY))
		{
			if(string.IsNullOrEmpty(repairPrefabName) || string.IsNullOrEmpty(matureGrassPrefab))
				return;
			HospitalProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_hospital") as HospitalProxy;
			proxy.TILE_MAP.ChangeGrass(repairPrefabName, matureGrassPrefab, matureGrassRotY);
		}
	}

	/// <summary>
	/// Passes the argument unchecked, empty when omitted.
	/// </summary>
	protected void changeGate()
	{
		string inType = getToken();
		HospitalProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_hospital") as HospitalProxy;
		proxy.TILE_MAP.ChangeGate(inType);
	}

	/// <summary>
	/// on needs a second word of 1, 2 or 5, mapped to the 1x1_item, 2x2_item or 5x5_item type of
	/// 02-13; other sizes send nothing. off sends 02-14.
	/// </summary>
	protected void editMode()
	{
		string onOff = getToken();
		if(onOff=="on")
		{
			string sizeText = getToken();
			int itemType;
			if(int.TryParse(sizeText,out itemType))
			{
				if(itemType==1)
				{
					GameFacade.Instance.SendNotification("02-13",null,"1x1_item");
				}else if(itemType==2)
				{
					GameFacade.Instance.SendNotification("02-13",null,"2x2_item");
				}
				else if(itemType==5)
				{
					GameFacade.Instance.SendNotification("02-13",null,"5x5_item");
				}
			}
		}else if(onOff=="off")
		{
			GameFacade.Instance.SendNotification("02-14");
		}
	}

	/// <summary>
	/// Grants one GIFT_PACK reward named by the argument; an empty name sends nothing.
	/// </summary>
	protected void iapGift()
	{
		string giftName = getToken();
		if (!string.IsNullOrEmpty(giftName))
		{
			RewardVO reward = new RewardVO();
			reward.m_rewardType = RewardType.GIFT_PACK;
			reward.m_count = 1;
			reward.m_target = giftName;
			GameFacade.Instance.SendNotification("07-02", new RewardVO[] { reward });
		}
	}

	/// <summary>
	/// Sets a static flag on DownloadSaverCmd; nothing here clears it.
	/// </summary>
	protected void forceDownloadSaver()
	{
		DownloadSaverCmd.m_forceDownloadSaver = true;
	}

	/// <summary>
	/// Parses the argument twice, once for the profile counter and once for the 10-24 body. A
	/// non-numeric value throws from the first parse before the counter is assigned.
	/// </summary>
	protected void addTicketStub()
	{
		string count = getToken();
		if (!string.IsNullOrEmpty(count))
		{
			ProfileProxy profileProxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
			profileProxy.PROFILE_VO.m_ticketStub += int.Parse(count);
			GameFacade.Instance.SendNotification("10-24", int.Parse(count));
		}
	}

	/// <summary>
	/// Defaults to 10 rounds with no argument and is floored at 1. Each round adds CollectibleGift1
	/// through CollectibleGift{CollectibleMax}, so the logged total is rounds times that maximum:
	/// addgift 2 with a maximum of 30 adds 60.
	/// </summary>
	protected void addGift()
	{
		string count = getToken();
		int iCount = string.IsNullOrEmpty(count) ? 10 : int.Parse(count);
		if (iCount < 1)
		{
			iCount = 1;
		}
		PatientGiftProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_patient_gift") as PatientGiftProxy;
		int total = proxy.CollectibleMax;
		int counter = 0;
		for (int i = 0; i < iCount; ++i)
		{
			for (int j = 1; j <= total; ++j)
			{
				proxy.AddGift("CollectibleGift" + j.ToString(), false);
				++counter;
			}
		}
		Debug.Log(string.Format("{0} gifts added.", counter));
	}

	/// <summary>
	/// Same default of 10 and floor of 1 as addGift; the count is added to each of twelve counters,
	/// three stats by three book sizes plus three fruits.
	/// </summary>
	protected void addFruit()
	{
		string s = getToken();
		int count = string.IsNullOrEmpty(s) ? 10 : int.Parse(s);
		if (count < 1)
		{
			count = 1;
		}
		var proxy = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
		proxy.PROFILE_VO.m_popularBookSmall += count;
		proxy.PROFILE_VO.m_popularBookMid += count;
		proxy.PROFILE_VO.m_popularBookBig += count;
		proxy.PROFILE_VO.m_intellectBookSmall += count;
		proxy.PROFILE_VO.m_intellectBookMid += count;
		proxy.PROFILE_VO.m_intellectBookBig += count;
		proxy.PROFILE_VO.m_strengthBookSmall += count;
		proxy.PROFILE_VO.m_strengthBookMid += count;
		proxy.PROFILE_VO.m_strengthBookBig += count;
		proxy.PROFILE_VO.m_popularFruit += count;
		proxy.PROFILE_VO.m_intellectFruit += count;
		proxy.PROFILE_VO.m_strengthFruit += count;
		Debug.Log("Fruit added.");
	}

	/// <summary>
	/// Both arguments are optional and default to -1. With no piece number, GeneratePuzzlePiece
	/// picks a piece and also replaces puzzleIndex through its out parameter before collecting. A
	/// given piece number is 1-based: addpuzzle 2 3 collects piece index 2 of puzzle 2.
	/// </summary>
	protected void addPuzzle()
	{
		string elem = getToken();
		int puzzleIndex = string.IsNullOrEmpty(elem) ? -1 : int.Parse(elem);
		string index = getToken();
		int pieceIndex = string.IsNullOrEmpty(index) ? -1 : int.Parse(index);
		var proxy = GameFacade.Instance.RetrieveProxy("proxy_eastworld_mission") as EastWorldMissionProxy;
		if (pieceIndex == -1)
		{
			pieceIndex = proxy.GeneratePuzzlePiece(puzzleIndex, out puzzleIndex);
			proxy.CollectNewPuzzlePiece(puzzleIndex, pieceIndex);
		}
		else
		{
			proxy.CollectNewPuzzlePiece(puzzleIndex, pieceIndex - 1);
		}
	}

	/// <summary>
	/// Loops once per piece of the puzzle. The bound is re-read from PuzzleList each pass, and
	/// puzzleIndex is overwritten by GeneratePuzzlePiece's out value, so the bound follows
	/// whichever puzzle that call returns.
	/// </summary>
	protected void addPuzzleAll()
	{
		string elem = getToken();
		int puzzleIndex = string.IsNullOrEmpty(elem) ? -1 : int.Parse(elem);
		var proxy = GameFacade.Instance.RetrieveProxy("proxy_eastworld_mission") as EastWorldMissionProxy;
		for (int i = 0; i < proxy.PuzzleList[puzzleIndex].m_numPiece; ++i)
		{
			int pieceIndex = 0;
			pieceIndex = proxy.GeneratePuzzlePiece(puzzleIndex, out puzzleIndex);
			proxy.CollectNewPuzzlePiece(puzzleIndex, pieceIndex);
		}
	}

	/// <summary>
	/// Defaults to 100 when no argument is given.
	/// </summary>
	protected void addContribution()
	{
		string s = getToken();
		int contribution = string.IsNullOrEmpty(s) ? 100 : int.Parse(s);
		EastWorldMissionProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_eastworld_mission") as EastWorldMissionProxy;
		proxy.Contribution += contribution;
	}

	/// <summary>
	/// Needs a type word; the random reward is logged by name and then granted.
	/// </summary>
	protected void addReward()
	{
		string type = getToken();
		if (string.IsNullOrEmpty(type))
			return;

		var proxy = GameFacade.Instance.RetrieveProxy("proxy_patient_gift") as PatientGiftProxy;
		RewardVO reward = proxy.GetFinalRandomReward(type);
		Debug.Log("addReward  " + reward.GetNameString());
		GameFacade.Instance.SendNotification("07-02", new RewardVO[] { reward });
	}

	protected void elsaniaTest()
	{
		PillProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_pill") as PillProxy;
		proxy.Clear();
		Debug.LogWarning("elsaniaTest");
	}

	/// <summary>
	/// Calls SetWatchBuildRoomNew for rooms 1 and 2 with false, then logs the resulting list.
	/// </summary>
	protected void watchBuild()
	{
		WatchProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_watch") as WatchProxy;
		proxy.SetWatchBuildRoomNew(1, false);
		proxy.SetWatchBuildRoomNew(2, false);
		Debug.Log(proxy.GetWatchNewBuildList());
	}

	protected void watchUnlickMsg()
	{
		WatchMediator watchMediator = GameFacade.Instance.RetrieveMediator("mediator_watch") as WatchMediator;
		watchMediator.DebugWatchUnlockRoom();
	}

	/// <summary>
	/// The body holds string values, not numbers, under the coin and can keys.
	/// </summary>
	protected void watchHarvest()
	{
		Dictionary<string, object> dict = new Dictionary<string, object>()
		{
			{"coin", "100"},
			{"can", "100"}
		};
		GameFacade.Instance.SendNotification("31-01", dict);
	}

	/// <summary>
	/// Sends a CONNECT message with the device id TEST.
	/// </summary>
	protected void watchConnect()
	{
		WatchMsgVO vo = new WatchMsgVO(WatchMsgVO.CONNECT);
		vo.m_deviceId ="TEST";
		GameFacade.Instance.SendNotification("31-02", vo);
	}

	protected void billboardFilter()
	{
		BillboardProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_billboard") as BillboardProxy;
	}

	/// <summary>
	/// Adds to the same Contribution value as addContribution, but with no default; parse failures
	/// are logged.
	/// </summary>
	protected void addRandPoint()
	{
		try
		{
			string amountText = getToken();
			int amount = int.Parse(amountText);
			EastWorldMissionProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_eastworld_mission") as EastWorldMissionProxy;
			proxy.Contribution += amount;
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
	}

	/// <summary>
	/// Passes the city id as read, empty if omitted; any exception is logged.
	/// </summary>
	protected void addHideCity()
	{
		try
		{
			string cityId = getToken();
			EastWorldMissionProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_eastworld_mission") as EastWorldMissionProxy;
			proxy.AddCityUnlock(cityId);
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
	}

	/// <summary>
	/// Adds one volunteer ticket of each of the three sizes.
	/// </summary>
	protected void addVolunteer()
	{
		ProfileProxy proxyProfile = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
		proxyProfile.PROFILE_VO.m_volunteerTicketSmall++;
		proxyProfile.PROFILE_VO.m_volunteerTicketMiddle++;
		proxyProfile.PROFILE_VO.m_volunteerTicketBig++;
	}

	protected void clearGuide()
	{
		GameFacade.Instance.SendNotification("33-18");
	}

	/// <summary>
	/// Sends 10-24 with 1 without changing m_ticketStub, unlike addTicketStub.
	/// </summary>
	protected void movieticket()
	{
		GameFacade.Instance.SendNotification("10-24", 1);
	}

	/// <summary>
	/// Adds a fixed 10 clothing tickets.
	/// </summary>
	protected void clothticket()
	{
		ProfileProxy proxyProfile = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
		proxyProfile.PROFILE_VO.m_clothingDoctorTicket += 10;
	}

	protected void freshmanadd()
	{
		EastWorldMissionProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_eastworld_mission") as EastWorldMissionProxy;
		proxy.addDoctor();
	}

	/// <summary>
	/// This and the next four commands only write a value to the Unity log.
	/// </summary>
	protected void accountInfo()
	{
		Debug.Log(PELTARO.SingletonMonoBehaviourClass<PELTARO.LoginManager>.instance.GetLoginData());
	}

	protected void saveId()
	{
		Debug.Log(AccountMgr.Inst.SaveAccountId);
	}

	protected void profileToken()
	{
		Debug.Log(AccountMgr.Inst.ProfileToken);
	}

	protected void allowSMSlogin()
	{
		RemoteConfigProxy rcProxy = GameFacade.Instance.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
		// Logs the AllowSMSLogin5 remote-config check, called with false as its second argument.
		Debug.Log(rcProxy.IsEnable("AllowSMSLogin5",false));
	}

	protected void thirdpartUID()
	{
		Debug.Log(PELTARO.SingletonMonoBehaviourClass<LoginMgr>.instance.GetThirdpartUserId());
	}

	/// <summary>
	/// Adds a fixed 5 to the profile's chocolate count.
	/// </summary>
	protected void getChocolate()
	{
		ProfileProxy proxyProfile = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
		proxyProfile.PROFILE_VO.m_popularChocolate += 5;
	}

	/// <summary>
	/// Calls SetWatchBuildRoom for room 1 before RefreshWatchRoomData, in that order.
	/// </summary>
	protected void watchSickroom()
	{
		WatchProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_watch") as WatchProxy;
		proxy.SetWatchBuildRoom(1, false);
		proxy.RefreshWatchRoomData();
	}
}
