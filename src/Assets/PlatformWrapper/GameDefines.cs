/*
 * Holds the game's shared constants and a few small data holders. GameDefines is a bag of const
 * and static values: resource paths for settings tables and prefabs, direction codes, layer names,
 * timing and limit numbers, analytics category and event-name strings, pay-desire weights and
 * localization keys. Members written as properties (the gift pack path and the currency names) are
 * worked out again on every read, so they follow the current channel and language. The other
 * classes are plain records passed between systems: a waiting slot on the grid, a camera snapshot,
 * a delayed callback, a price with its currency unit, a coin and butter drop, and a floating-text
 * request. Price.ToString is the only member here with branching logic; it picks its format by
 * whether the current language is East Asian.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Only constants and static members, with no instance state; everything is reached as
/// GameDefines.NAME. Const values are copied into each caller at build time, so changing one needs
/// every user rebuilt, while the static fields and properties are read at run time.
/// </summary>
public class GameDefines
{
	// 地图配置
	public const int TILE_DEPTH_INTERVAL 				= 40;			//	地块深度
	public const int TOTAL_USER_AREA 					= 12;			//	地图区域总数（HUD 在第 11 区前显示研究进度）

	// 数据文件
	public const string HOSPITAL_MAP_FILE 				= "Map/HospitalMap";
	/// <summary>
	/// Each Settings entry names one data table; the constant is the only place that path is
	/// spelled, so renaming the asset means changing the string here, not the constant's name.
	/// </summary>
	public const string SICKROOM_DATA 					= "Settings/SickroomVO";
	public const string SICK_DATA 						= "Settings/SickVO";
	public const string SICK_CLASSIFY_DATA 				= "Settings/ClassificationVO";
	public const string FLOWER_DATA 					= "Settings/FlowerVO";
	public const string LEAF_DATA 						= "Settings/LeafVO";
	public const string CONSTELLATION_DATA 				= "Settings/ConstellationVO";
	public const string TENDENCY_DATA 					= "Settings/TendencyVO";
	public const string TRAINING_DATA 					= "Settings/TrainingVO";
	public const string FIRST_NAME_LIST 				= "Settings/firstName";
	public const string LAST_NAME_LIST 					= "Settings/lastName";
	public const string PATIENT_DATA 					= "Settings/PatientVO";
	public const string EVENT_DATA 						= "Settings/GameEventVO";
	public const string CAT_PATTERN_DATA 				= "Settings/CatPatternVO";
	public const string COLOR_GROUP_DATA 				= "Settings/ColorGroupVO";
	public const string CLOTHING_GROUP_DATA 			= "Settings/ClothingGroupVO";
	public const string FACE_AVATAR_DATA 				= "Settings/FaceAvatarVO";
	public const string STORY_NODE_DATA 				= "Settings/StoryNodeVO";
	public const string STORY_TIME_LINE_DATA 			= "Settings/StoryTimeLineVO";
	public const string SICK_LEADERBOARD_DATA 			= "Settings/SickLeaderboardVO";
	public const string SATISFACTION_LEADERBOARD_DATA 	= "Settings/SatisfactionLeaderboardVO";
	public const string HOSPITAL_NAME_LIST 				= "Settings/HospitalName";
	public const string PATIENT_COMPLAIN 				= "Settings/Complain";
	public const string BEGGAR_DATA 					= "Settings/BeggerItemVO";
	public const string HIRE_TYPE_DATA 					= "Settings/HireTypeVO";
	public const string TIME_COST_DATA 					= "Settings/TimeCostVO";
	public const string PUZZLE_DATA 					= "Settings/PuzzleVO";
	public const string CURE_ITEM_DATA 					= "Settings/CureItemVO";
	public const string EASTWORLD_MISSION_DATA 			= "Settings/EastWorldMissionVO";
	public const string CITY_INFO_DATA 					= "Settings/CityInfoVO";
	public const string EAST_LEADERBOARD_DATA 			= "Settings/EastLeaderboardVO";
	public const string CAR_INFO_DATA 					= "Settings/CarInfoVO";
	public const string EAST_MISSIONRESULT_DATA 		= "Settings/EastMissionResultVO";
	public const string DOCTOR_LOCKED_DATA 				= "Settings/DefaultDoctors_Locked";
	public const string AI_PATH_DATA 					= "Settings/AiPathVO";

	public const string STATUE_DATA 					= "Settings/StatueVO";
	public const string PEDESTAL_DATA 					= "Settings/PedestalVO";
	public const string PLANTS_DATA 					= "Settings/PlantsVO";
	public const string EAST_SHOP_DATA                  = "Settings/EastShopItemVO";
	public const string PILL_DATA 						= "Settings/PillVO";
	public const string PILL_PATIENT_DATA 				= "Settings/PillPatientVO";

	public const string PILL_DISEASE_DATA 				= "Settings/PillDiseaseVO";
	public const string SICK_JOKE_DATA 					= "Settings/SickJokeVO";

	public const string MAINLINE_MISSION_DATA 			= "Settings/MissionBoard-Main";
	public const string URGENCY_MISSION_DATA			= "Settings/MissionBoard-Limit";
	public const string ACHIEVEMENT_DATA				= "Settings/AchievementSettingVO";
    public const string REDPACK_DATA					= "Settings/RedPacketVO";
    public const string CORRIDOR_DATA					= "Settings/MapCorridor";
    public const string LAWN_DATA						= "Settings/MapLawn";
    public const string ROAD_DATA						= "Settings/MapRoad";
    public const string GATE_DATA						= "Settings/MapGate";
    public const string ITEM_DATA						= "Settings/MapItem";

    public const string DESIGNER_LOGO_DATA				= "Settings/DesignerVO";
	public const string DESIGNER_LOGO_DATA_CN			= "Settings/DesignerVO_cn";
    /// <summary>
    /// A property rather than a const, so it is read from GameChannelMgr each time and cannot be
    /// used where a compile-time constant is required, such as a switch case label.
    /// </summary>
    public static string GIFT_PACK_DATA
    {
        get
        {
            // Needs GameChannelMgr.SharedInstance to be ready before the first read; when
            // UseGlobalGiftpack is false the mobile table path is returned instead.
            if (GameChannelMgr.SharedInstance.UseGlobalGiftpack)
                return "Settings/GiftpackVO";
            return "Settings/GiftpackVO_mobile";
        }
    }
	public const string COLLECTIBLE_GIFT_DATA			= "Settings/CollectibleGiftVO";

	public const string DROPPED_GROUP_DATA 				= "Settings/DropGroup";
	public const string DROPPED_ITEM_DATA 				= "Settings/Items";
	public const string FORBID_WORDS_DATA				= "Settings/ForbidWords";
	public const string WATCH_SICK_DATA					= "Settings/WatchSickVO";

	// 图片资源
	public const string TILE_PREFIX = "Prefabs/Tile/";
	/// <summary>
	/// Prefix constants end in "/" so a prefab name can be appended directly; REGION_PREFIX instead
	/// ends in a file stem, so a region suffix is joined straight onto "MapRegion".
	/// </summary>
	public const string WALL_PREFIX = "Prefabs/Wall/";
	public const string STATIC_ITEM_PREFIX = "Prefabs/StaticItem/";
	public const string PATIENT_PREFIX = "Prefabs/Patient/";
	public const string REGION_PREFIX = "Prefabs/MapRegion/MapRegion"; // 地图区域
	public const string DROP_ITEM_PREFIX = "Prefabs/DropItem/";

	public const string EFFECT_PREFIX = "Prefabs/Effect/";
	public const string EFFECT_EMOJI = "Prefabs/Emoji/"; // 表情


	public const string DOCTOR_MOCKUP = "Prefabs/Doctor/Doctor";
	/// <summary>
	/// Like the other prefixes, this one ends in "/" and is meant to have a prefab name appended.
	/// </summary>
	public const string UI_PREFAB = "Prefabs/UI/UI/"; // UI动态创建prefab的路径

	// Effect的prefab名字
	public const string EFFECT_COLLECT_ITEM = "Prefabs/Effect/CollectedItems";
	/// <summary>
	/// Unlike the prefixes above, these effect constants are full prefab paths and are used as they
	/// stand.
	/// </summary>
	public const string EFFECT_FLYING_COIN = "Prefabs/Effect/flyingCoin";
	public const string EFFECT_FLYING_RP = "Prefabs/Effect/flyingRP";
	public const string EFFECT_FLYING_STORY_NODE = "Prefabs/Effect/flyingStoryNode";
	public const string EFFECT_FLYING_PATIENT_GIFT = "Prefabs/Effect/flyingPatientGift";
	public const string EFFECT_POP_FADE_TEXT = "Prefabs/Effect/PopFadeText";
	public const string EFFECT_PATIENT_HAPPY = "Prefabs/Effect/AddHappyEffect";
	public const string EFFECT_PATIENT_MISS = "Prefabs/Effect/AddMiss";
	public const string EFFECT_DOCTOR_CHANGE = "Prefabs/Effect/MapShow";
	public const string EFFECT_PATIENT_GOOD_MOOD = "Prefabs/Effect/CureGood";
	public const string EFFECT_PATIENT_BAD_MOOD = "Prefabs/Effect/CureBad";
	public const string EFFECT_PATIENT_BROKE_MOOD = "Prefabs/Effect/CureBroke";
	public const string EFFECT_PATIENT_GIFT_MOOD = "Prefabs/Effect/CureGift";

	public const string EFFECT_ADD_SATISFACTION = "Prefabs/Effect/AddSatisfaction";
	public const string EFFECT_REDUCE_COIN = "Prefabs/Effect/ReduceCoin";
	public const string EFFECT_SKILL_1 = "Prefabs/Effect/SkillEffect.1";
	public const string EFFECT_SKILL_2 = "Prefabs/Effect/SkillEffect.2";
	public const string EFFECT_SKILL_3 = "Prefabs/Effect/SkillEffect.3";
	public const string EFFECT_TAP_SCREEN = "Prefabs/Effect/TapScreen";
	public const string EFFECT_BEAT_TROUBLE = "Prefabs/Effect/MedicalTrouble-Hit";

	public const string STORY_NODE_PREFIX = "Prefabs/UI/StoryNode/";
	public const string DAILYBOUNS = "Prefabs/UI/DailyBouns/DailyBounsItem";
	public const string BILLBOARDPATH = "Images/billboard/";
	/// <summary>
	/// Full prefab path of a single UI item, not a folder prefix.
	/// </summary>
	public const string CIRCLE = "Prefabs/UI/PanelItem/Circle";

	// 常量表示
	public const string TRUE 	= "true";
	/// <summary>
	/// String forms of the booleans, kept as lowercase text; they are strings, so they compare as
	/// strings and not as bool values.
	/// </summary>
	public const string FALSE 	= "false";


	// 值表示方向
	public const int DIR_KEEP 		= 0;
	public const int DIR_UP 		= 8;
	public const int DIR_DOWN 		= 2;
	public const int DIR_LEFT 		= 4;
	public const int DIR_RIGHT 		= 6;
	public const int DIR_UP_LEFT 	= 7;
	public const int DIR_UP_RIGHT 	= 9;
	public const int DIR_DOWN_LEFT	= 1;
	public const int DIR_DOWN_RIGHT = 3;

	// Layer 的定义
	public const string LAYER_GAME_UI = "GameUI";
	/// <summary>
	/// Layer names must match the layer names set up in the project, since they are plain strings.
	/// </summary>
	public const string LAYER_HOSPITAL = "Hospital";
	public const string LAYER_EASTWORLD = "EastWorld";

	public const float RECEPTION_WAITTING_TIME = 2; // seconds

	public const float MOVE_TO_MAP_POS_TIME = 0.2f;

	/// <summary>
	/// Upper bound on how many candidates are offered at once.
	/// </summary>
	public const int MAX_CANDIDATE = 10;
	public const double REFRESH_DOCTOR_INTERVAL = 1800; // 每30分钟刷新一次

	public const float DROP_STORY_NODE_RATE = 0.3f; // 这个暂时不会用上
	public const int MAP_BORDER_REGION_ID = 99;
	/// <summary>
	/// Levels count up to this value; with TOTAL_USER_AREA at 12, MAP_BORDER_REGION_ID of 99 lies
	/// outside the ordinary region range and so cannot clash with a real region.
	/// </summary>
	public const int MAX_SICKROOM_LEVEL = 4;

	public const int MAX_SKILLED_SICK_COUNT = 3;

	/// <summary>
	/// A static field, not readonly, so any code can reassign this shared reference time, and later
	/// reads see the new value.
	/// </summary>
	public static System.DateTime STANDARD_TIME = new System.DateTime( 2015, 1, 1);


	public const float RECRUIT_LOADING_TIME = 4;
	/// <summary>
	/// 1800 seconds is 30 minutes, the same span as REFRESH_DOCTOR_INTERVAL.
	/// </summary>
	public const double RECRUIT_DURATION_TIME = 1800; // 这里改了，暂时是刷新一次
	public const int CLOSE_RECRUIT_COST = 10;
	/// <summary>
	/// These static fields hold localization keys of the same form as those passed to
	/// Localization.Get below, not display text; they are not readonly and can be reassigned at run
	/// time.
	/// </summary>
	public static string SKILL_SPECIALIST_NAME = "text_177";
	public static string SKILL_ADEPT_NAME = "text_176";
	public static string SKILL_FAMILIAR_NAME = "text_175";

	public const float SATISFACTION_COST = 5;
	/// <summary>
	/// Stored as a float although it only holds a whole number.
	/// </summary>
	public const float SAVE_DATA_VERSION = 71;
	/// <summary>
	/// These two hold key names to look up, not a version number or an address.
	/// </summary>
	public const string MIN_PLAYABLE_VERSION = "min_version";
	public const string UPDATE_APP_URL = "update_app_url";

	/// <summary>
	/// One fewer than TOTAL_USER_AREA (12); OPENED_REGION_KEY and OPENED_SICK_IN_REGION_KEY are key
	/// names, not values.
	/// </summary>
	public const int OPENED_REGION_NUMBER = 11;
	public const string OPENED_REGION_KEY = "max_region";
	public const string OPENED_SICK_IN_REGION_KEY = "max_sick_of_region";

	public const int MAX_REWARD_COUNT_FOR_MISSION = 4;                             //任务奖励最大数量

	/// <summary>
	/// All three doctor attributes share the same cap.
	/// </summary>
	public const float DOCTOR_POPULAR_MAX = 327;
	public const float DOCTOR_INTELLECT_MAX = 327;
	public const float DOCTOR_STRENGTH_MAX = 327;

	/// <summary>
	/// External page addresses kept as compile-time constants; changing one means rebuilding.
	/// </summary>
	public const string FACEBOOK_URL = "https://www.facebook.com/ExampleStudio";
	public const string TWITTER_URL = "http://www.twitter.com/Example_Studio";
	public const string WEIBO_URL = "http://weibo.com/examplestudio";
	public const string MIAO1_URL = "https://itunes.apple.com/cn/app/jue-zhan-miao-xing/id827358884?mt=8";
	public const string BRM_URL = "http://weibo.com/examplestudio";
	public const string SUDAWORLD_URL = "https://itunes.apple.com/app/apple-store/id1055274701?pt=1187300&ct=examplenative&mt=8";
	public const string HOMEBEHIND_URL = "http://www.studio.example/forum.php?mod=viewthread&tid=308&extra=page%3D1";
	public const string FAN_XIAO_STEAM_URL = "http://store.steampowered.com/app/555220/";
	public const string TAOBAO_URL = "https://shop.studio.example/";
    public const string SHIO_STRAM_URL = "http://store.steampowered.com/app/525360/";
    public const string EGGXEGG_APPSTORE_URL = "https://appsto.re/cn/DDD5hb.i";
	public const int CALL_BEGGAR_COST = 10;
	/// <summary>
	/// Float ceiling for a single gem grant, written with an f suffix to match float arithmetic.
	/// </summary>
	public const float BIGGEST_ADD_GEM_NUMBER = 12000f;
	public const float PATIENT_STOP_TIME = 2;

	/// <summary>
	/// The int expression 2 * 60 * 60 works out to 7200 and is stored as a float; SECONDS_PER_HOUR
	/// gives 3600 for the same unit.
	/// </summary>
	public const float AD_SPEEDUP_TIME = 2 * 60 * 60; // 广告减少2小时
	public const int SECONDS_PER_HOUR = 60 * 60;
	public const int MAX_DAY_OF_WEEK = 7;
	// talk typewriter: letters per second (East Asian, Western), fade-in of a letter, time a talk stays
	public const int TW_EAST_WORDS_PER_SECOND = 20, TW_WEST_WORDS_PER_SECOND = 60;
	/// <summary>
	/// Worked example: a 60-letter line appears in 1 second at the Western rate or 3 seconds at the
	/// East Asian rate, each letter fading in over 0.15 s, and the talk then stays for 1.5 s.
	/// </summary>
	public const float TW_WORDS_FADEIN_TIME = 0.15f, TW_TALK_HOLD_TIME = 1.5f;
	/// <summary>
	/// Analytics category strings; the string value, not the constant name, is what leaves the
	/// game, so editing a value changes the category it is reported under.
	/// </summary>
	public const string EVENT_CATEGORY_ACCOUNT = "Account";
	public const string EVENT_CATEGORY_BEGGAR_DEAL = "BeggarDeal";
	public const string EVENT_CATEGORY_CURRENCY = "Currency";
	public const string EVENT_CATEGORY_DISCOUNT = "Discount";
	public const string EVENT_CATEGORY_DOCTOR = "Doctor";
	public const string EVENT_CATEGORY_GIFTPACK = "GiftPack";
	public const string EVENT_CATEGORY_SHOP = "Shop";
	public const string EVENT_CATEGORY_SICKROOM = "Sickroom";
	public const string EVENT_CATEGORY_TICKET = "Ticket";
	public const string EVENT_CATEGORY_AD = "AD";
	public const string EVENT_CATEGORY_STORY = "Story";
	public const string EVENT_CATEGORY_CHEAT = "Cheat";
	public const string EVENT_CATEGORY_SETTING = "Setting";
	public const string EVENT_CATEGORY_SHARE = "Share";
	public const string EVENT_CATEGORY_MISSION = "Mission";
	public const string EVENT_CATEGORY_ACHIEVEMENT = "Achievement";
	public const string EVENT_CATEGORY_PATIENT_GIFT = "PatientGIft";
	public const string EVENT_CATEGORY_EASTWORLD = "EastWorld";
	public const string EVENT_CATEGORY_OTHER = "Other";
	//Event的名字
	public const string EVENT_NAME_AD_INSTANT_BUILD = "AD=>InstantBuild";
	public const string EVENT_NAME_AD_INSTANT_FINISH_WORK = "AD=>InstantFinishWork";
	public const string EVENT_NAME_AD_INSTANT_UPGRADE = "AD=>InstantUpgrade";
	public const string EVENT_NAME_AD_INSTANT_TRAINING = "AD=>InstantTraining";
	public const string EVENT_NAME_BUILD_SICKROOM = "BuildSickroom";
	public const string EVENT_NAME_BUTTER_2_COIN = "BUTTER=>COIN";
	public const string EVENT_NAME_BUTTER_2_GEM = "BUTTER=>GEM";
	public const string EVENT_NAME_CLICK_SHOP_ITEM = "ClickItem";
	public const string EVENT_NAME_COIN_2_BUTTER = "COIN=>BUTTER";
	public const string EVENT_NAME_COIN_2_GEM = "COIN=>GEM";
	public const string EVENT_NAME_CREATE_PLAYER_DOCTOR = "CreatePlayerDoctor";
	public const string EVENT_NAME_FETCH_DAILY_BONUS = "FetchDaliyBonus";
	public const string EVENT_NAME_FETCH_GIFT_PACK = "FetchGiftPack";
	public const string EVENT_NAME_FINISH_DOWNLOAD_SAVE = "FinishDownloadSave";
	public const string EVENT_NAME_FIRE_DOCTOR = "FireDoctor";
	public const string EVENT_NAME_GAME_PAUSE = "GamePause";
	public const string EVENT_NAME_GEM_2_BUTTER = "GEM=>BUTTER";
	public const string EVENT_NAME_GEM_2_COIN = "GEM=>COIN";
	public const string EVENT_NAME_HIRE_DOCTOR = "HireDoctor";
	public const string EVENT_NAME_LOGIN = "Login";
	public const string EVENT_NAME_REGIST = "Regist";
	public const string EVENT_NAME_RATING = "Rating";
	public const string EVENT_NAME_REDEEM = "Redeem";
	public const string EVENT_NAME_SCAN_FRIENDS_DOCTOR = "ScanFriendsDoctor";
	public const string EVENT_NAME_SCAN_STORY_NODE = "ScanStoryNode";
	public const string EVENT_NAME_SHOW_DISCOUNT = "ShowDiscount";
	public const string EVENT_NAME_SHOW_GIFT_PACK = "ShowGiftPack";
	public const string EVENT_NAME_SHOW_SHOP = "ShowShop";
	public const string EVENT_NAME_START_NEW_GAME = "StartNewGame";
	public const string EVENT_NAME_START_RECRUIT = "StartRecruit";
	public const string EVENT_NAME_TRAINING = "Training";
	public const string EVENT_NAME_UNLOCK_STORY_NODE = "UnlockStoryNode";
	public const string EVENT_NAME_UPGRADE_SICKROOM = "UpgradeSickroom";
	public const string EVENT_NAME_UPLOAD_SAVE = "UploadSave";
	public const string EVENT_NAME_USEGEM_AUTO_HARVEST = "UseGem=>AutoHarvest";
	public const string EVENT_NAME_USEGEM_BEGGAR_GET_BUTTER = "UseGem=>BeggarGetButter";
	public const string EVENT_NAME_USEGEM_BEGGAR_GET_COIN = "UseGem=>BeggarGetCoin";
	public const string EVENT_NAME_USEGEM_CALL_BEGGAR = "UseGem=>CallBeggar";
	public const string EVENT_NAME_USEGEM_END_RECRUIT = "UseGem=>EndRecruit";
	public const string EVENT_NAME_USEGEM_EXPAND_DOCTOR_LIMIT = "UseGem=>ExpandDoctorLimit";
	public const string EVENT_NAME_USEGEM_EXPAND_HIRE_LIMIT = "UseGem=>ExpandHireLimit";
	public const string EVENT_NAME_USEGEM_INSTANT_BUILD = "UseGem=>InstantBuild";
	public const string EVENT_NAME_USEGEM_INSTANT_FINISH_WORK = "UseGem=>InstantFinishWork";
	public const string EVENT_NAME_USEGEM_INSTANT_UPGRADE = "UseGem=>InstantUpgrade";
	public const string EVENT_NAME_USEGEM_INSTANT_TRANING = "UseGem=>InstantTraining";
	public const string EVENT_NAME_USEGEM_RECRUIT = "UseGem=>Recruit";
	public const string EVENT_NAME_USEGEM_SLEEP = "UseGem=>Sleep";
	public const string EVENT_NAME_USEGEM_TRAINING = "UseGem=>Training";
	public const string EVENT_NAME_USEGEM_UPGRADE_SICKROOM = "UseGem=>UpgradeSickroom";
	public const string EVENT_NAME_USEGEM_INSTANT_MISSION = "UseGem=>InstantShowMission";
	public const string EVENT_NAME_USEGEM_RENAME_PLAYER_DOCTOR = "UseGem=>RenameMyDoctor";
	public const string EVENT_NAME_USEGEM_RESET_PLAYER_DOCTOR = "UseGem=>ResetMyDoctor";
	public const string EVENT_NAME_USEGEM_BUY_DOCTOR_FACE = "UseGem=>BuyDoctorFace";
	public const string EVENT_NAME_USEGEM_BUY_CLOTHING = "UseGem=>BuyClothing";
	public const string EVENT_NAME_USEGEM_BUY_GARNISH = "UseGem=>BuyGarnish";
	public const string EVENT_NAME_USETICKET_AUTO_HARVEST = "UseTicket=>AutoHarvest";
	public const string EVENT_NAME_USETICKET_CALL_BEGGAR = "UseTicket=>CallBeggar";
	public const string EVENT_NAME_USETICKET_EXPAND_DOCTOR_LIMIT = "UseTicket=>ExpandDoctorLimit";
	public const string EVENT_NAME_USETICKET_RECRUIT = "UseTicket=>Recruit";
	public const string EVENT_NAME_USETICKET_SLEEP = "UseTicket=>Sleep";
	public const string EVENT_NAME_USETICKET_RENAME_PLAYER_DOCTOR = "UseTicket=>RenameMyDoctor";
	public const string EVENT_NAME_USETICKET_RESET_PLAYER_DOCTOR = "UseTicket=>ResetMyDoctor";
	public const string EVENT_NAME_ADD_GEM = "AddGem";
	public const string EVENT_NAME_TIME_CHEAT_LOCK = "TimeCheatLock";
	public const string EVENT_NAME_TIME_CHEAT_UNLOCK = "TimeCheatUnlock";
	public const string EVENT_NAME_CATCH_BIG_GEM_EVENT = "BigGemEvent";
	public const string EVENT_NAME_CHEAT_ADD_GEM = "CheatAddGem";
	public const string EVENT_NAME_START_DISCOUNT = "StartDiscount";
	public const string EVENT_NAME_END_DISCOUNT = "EndDiscount";
	public const string EVENT_NAME_OBSCURED_CHEAT_DETECTOR = "ObscuredCheat";
	public const string EVENT_NAME_SPEEDHACK_CHEAT_DETECTOR = "SpeedHackCheat";
    public const string EVENT_NAME_AUDIO_SETTING_MUSIC = "MusicSetting";
    public const string EVENT_NAME_AUDIO_SETTING_SOUND = "SoundSetting";
    public const string EVENT_NAME_MISSION_REWARD = "FetchMissionReward";
    public const string EVENT_NAME_MISSION_FINISH = "FinishMission";
    public const string EVENT_NAME_MISSION_START = "StartMission";
    public const string EVENT_NAME_SHARE_HANDBILL_START = "ShareHandbillBegin";
    public const string EVENT_NAME_SHARE_HANDBILL_SUCCESS = "ShareHandbillSuccess";
    public const string EVENT_NAME_SHARE_HANDBILL_PUNISH = "ShareHandbillPunish";
	public const string EVENT_NAME_ACHIEVEMENT_FINISH = "AchievementFinish";
	public const string EVENT_NAME_ACHIEVEMENT_FETCH_REWARD = "AchievementFetchReward";
    public const string EVENT_NAME_SHOW_BBS = "ShowBBS";
    public const string EVENT_NAME_PUSH_SETTING_CHANGE = "PushChange";
    public const string EVENT_NAME_SHARE_PHOTO_START = "SharePhotoStart";
    public const string EVENT_NAME_SHARE_PHOTO_SUCCESS = "SharePhotoSuccess";
	public const string EVENT_NAME_SHARE_DOCTOR_QR_SUCCESS = "ShareDoctorQRSuccess";
	public const string EVENT_NAME_SHARE_STORY_QR_SUCCESS = "ShareStoryQRSuccess";
	public const string EVENT_NAME_CHANGE_PLAYER_DOCTOR_AVATAR = "ChangeMyAvatar";
	public const string EVENT_NAME_SET_MAP_GARNISH = "SetMapGarnish";
	public const string EVENT_NAME_FINISH_TUTORIAL = "Tutorial";
	public const string EVENT_NAME_GAME_OPEN = "GameOpen";
	public const string EVENT_NAME_GAME_START_INIT = "GameStartInit";
	public const string EVENT_NAME_GAME_FINISH_INIT = "GameFinishInit";
	public const string EVENT_NAME_GAME_START = "GameStart";
	public const string EVENT_NAME_CHANGE_MUSIC = "ChangeMusic";
	public const string EVENT_NAME_START_MEDICAL_TROUBLE = "StartMedicalTrouble";
	public const string EVENT_NAME_MEDICAL_SUCCESSFUL = "MedicalTroubleSuccessful";
	public const string EVENT_NAME_MEDICAL_FAIL = "MedicalTroubleFail";
	public const string EVENT_NAME_GET_PATIENT_GIFT = "GetPatientGift";
	public const string EVENT_NAME_OPEN_PATIENT_GIFT = "OpenPatientGift";
	public const string EVENT_NAME_ENHANCE_DOCTOR_EXP = "EnhanceDoctorEXP";
	public const string EVENT_NAME_DOCTOR_LIMIT_UPGRADE = "DoctorLimitUpgrade";
	public const string  EVENT_NAME_AD_RESET_RECRUIT = "AD=>ResetRecruit";
	public const string  EVENT_NAME_AD_RESET_BEGGAR = "AD=>ResetBeggar";
	public const string  EVENT_NAME_AD_RESET_LOTTERY = "AD=>ResetLottery";
	public const string  EVENT_NAME_AD_DOUBLE_LOTTERY = "AD=>DoubleLottery";
	public const string  EVENT_NAME_DEVICE_ID_CHANGE = "id_wes_001";
	public const string  EVENT_NAME_VEDIO_AD_FINISH = "VedioAdsFinish";
	public const string  EVENT_NAME_FIRST_TIME_OPEN_GAME = "FirstTimeOpenGame";
	public const string  EVENT_NAME_FIRST_TIME_MOVIE_START = "FirstTimeMovieStart";
	public const string  EVENT_NAME_FIRST_TIME_MOVIE_END = "FirstTimeMovieEnd";
	public const string  EVENT_NAME_FIRST_TIME_LOAD_MAP_DONE = "FirstTimeLoadMapDone";
	public const string  EVENT_NAME_AD_EASTWORLD = "AD=>EastWorld";
	public const string  EVENT_NAME_EAST_MISSION_INFO = "EastMission";
	public const string  EVENT_NAME_SPECIAL_PATIENT_SHOW = "SpecialPatientShow";
	public const string  EVENT_NAME_SPECIAL_PATIENT_SUCCESS = "SpecialPatientSuccess";
	public const string  EVENT_NAME_EAST_MISSION_COMPLETE = "EastMissionComplete";
	public const string  EVENT_NAME_EAST_RANK = "EastRank";
	public const string  EVENT_NAME_EAST_BUILD = "EastBuild";
	public const string  EVENT_NAME_EAST_PUZZLE = "EastPuzzle";
	public const string  EVENT_NAME_VIDEO_AD_PLAY = "VideoAdStart";
	public const string  EVENT_NAME_VIDEO_AD_SUCCESS = "VideoAdSuccess";
	public const string  EVENT_NAME_SANDBOX_INFO = "SandBoxInfo";
	public const string  EVENT_NAME_VIDEO_AD_STATUS = "CheckVideoAdStatus";
	public const string  EVENT_NAME_VIDEO_AD_FROM = "ShowVideoBtnFrom";
	public const string  EVENT_NAME_GET_TIME_SUCCESS_TEST = "GetTimeSuccessTest";
	public const string  EVENT_NAME_GET_TIME_SPEED_TEST = "GetTimeSpeedTest";
	public const string  EVENT_NAME_VIDEO_AD_SUCCRATE = "VideoAdSuccRate";
	public const string  EVENT_NAME_VIDEO_AD_CONFIRMED_START = "VideoAdConfirmedStart";


	/// <summary>
	/// Signed weights: positive for shop, discount and giftpack showings and for shortages or gem
	/// use, zero for the first daily bonus tier, and large negatives for purchases. For example,
	/// one -10000 purchase balances 2000 discount showings at 5 each.
	/// </summary>
	public const int PAY_DESIRE_SHOW_SHOP 					= 2;
	public const int PAY_DESIRE_SHOW_DISCOUNT 				= 5;
	public const int PAY_DESIRE_SHOW_GIFTPACK 				= 3;
	public const int PAY_DESIRE_NOT_ENOUGH_MONEY 			= 1;
	public const int PAY_DESIRE_USE_GEM 					= 1;

	public const int PAY_DESIRE_DAILY_BONUS_123 			= 0;
	public const int PAY_DESIRE_DAILY_BONUS_45 				= 1;
	public const int PAY_DESIRE_DAILY_BONUS_67 				= 2;

	/// <summary>
	/// Buying a discount and buying an in-app item carry the same weight, so the two cannot be told
	/// apart by this value.
	/// </summary>
	public const int PAY_DESIRE_BUY_DISCOUNT 				= -10000;
	public const int PAY_DESIRE_BUY_IAP			 			= -10000;
	public const int PAY_DESIRE_MISS_DISCOUNT			 	= -50;


	/// <summary>
	/// Each read calls Localization.Get, so the text follows a language change made at run time and
	/// is never cached here.
	/// </summary>
	public static string COIN_NAME { get { return Localization.Get("leo_138"); } }
	public static string BUTTER_NAME { get { return Localization.Get("leo_139"); } }
	public static string GEM_NAME { get { return Localization.Get("leo_140"); } }
	public static string BUTTER_UNIT_NAME { get { return Localization.Get("leo_141"); } }
	public static string GEM_UNIT_NAME { get { return Localization.Get("leo_142"); } }

	/// <summary>
	/// Maps a sort option index (0 to 7) to its localization key; the keys are not in numeric order
	/// (index 2 maps to text_335). Reading an index outside 0 to 7 with the indexer throws
	/// KeyNotFoundException. The dictionary is a mutable static, so entries can be changed at run
	/// time.
	/// </summary>
	public static Dictionary<int, string> SORT_FUNC_NAME = new Dictionary<int, string>()
	{
		{ 0, "text_329" },
		{ 1, "text_330" },
		{ 2, "text_335" },
		{ 3, "text_331" },
		{ 4, "text_332" },
		{ 5, "text_333" },
		{ 6, "text_334" },
		{ 7, "leo_120" }
	};

	/// <summary>
	/// Service addresses used as compile-time constants; a change needs a rebuild.
	/// </summary>
	public const string TIME_SERVER 			= "https://haywirehospital.example/cloudcode/gettime";
	public const string IAP_VERIFIER_SERVER		= "https://iap.haywirehospital.example";

	public const float SAFETY_BELT_WEIGHT			= 1.375642f;
	/// <summary>
	/// 2 * 60 * 60 gives 7200 seconds, held as a double.
	/// </summary>
	public const double REMOTE_FETCH_INTERVAL		= 2 * 60 * 60;

	public const string CDN_SERVER = "http://cdn.haywirehospital.example/";

	// Redeem
	public const string REDEEM_ERROR_INVALID_TABLE 		= "error: invalid tableName";
	/// <summary>
	/// The redeem error texts all begin with "error: " followed by a short reason, and are matched
	/// as exact strings.
	/// </summary>
	public const string REDEEM_ERROR_INVALID_CODE 		= "error: invalid code";
	public const string REDEEM_ERROR_CODE_NOT_FOUND 	= "error: code not found";
	public const string REDEEM_ERROR_USED_IN_GROUP 		= "error: used code in same group";

	/// <summary>
	/// Hard cap on the total number of sickrooms.
	/// </summary>
	public const int MAX_SICKROOM_COUNT = 66;
    /// <summary>
    /// 60 * 60 * 24 is 86400 seconds.
    /// </summary>
    public const int MISSION_SKIP_COOLDOWN = 60 * 60 * 24;                             //任务跳过cd时间

	/// <summary>
	/// Counts of tiles, walls and static items made ahead of time; tiles far outnumber the other
	/// two.
	/// </summary>
	public const int PRECREATE_TILE_COUNT = 7000;
	public const int PRECREATE_WALL_COUNT = 800;
	public const int PRECREATE_STATIC_ITEM_COUNT = 300;

}

// 一小步一小步
public class WaittingArea
{
	/// <summary>
	/// A grid slot at (_x, _y) that one mover can occupy. _people is the assigned occupant,
	/// _waittingTime is how long to wait there, and _direction uses the DIR_ codes, where 0 means
	/// keep the current facing. _inUse and _people are separate fields: nothing here ties one to
	/// the other, so callers must keep them in step.
	/// </summary>
	public int _x;
	public int _y;
	public MoveableItem _people;
	public float _waittingTime;
	public int _direction;
	public float _offsetX;
	public float _offsetY;
	public bool _inUse;

	/// <summary>
	/// Starts empty: no occupant, facing code 0 (DIR_KEEP), zero offsets and not in use;
	/// waittingTime defaults to 0.
	/// </summary>
	public WaittingArea( int x, int y, float waittingTime = 0)
	{
		_x = x;
		_y = y;
		_waittingTime = waittingTime;
		_people = null;
		_direction = 0;
		_offsetX = 0;
		_offsetY = 0;
		_inUse = false;
	}

	/// <summary>
	/// True only when an occupant is assigned and stands exactly on the slot's cell; an empty slot
	/// reports false rather than throwing. For example, an occupant at (3,5) on a slot at (3,6) is
	/// not arrived.
	/// </summary>
	public bool IsArrived()
	{
		if ( _people != null && _people.X == _x && _people.Y == _y)
			return true;
		return false;
	}
}

/// <summary>
/// Snapshot of a camera's position and orthographic size, kept so a view can be restored later; the
/// Vector3 is a struct, so the stored position is a copy.
/// </summary>
public class CameraStatus
{
	public Vector3 _cameraPosition;
	public float _cameraOrthSize;
	public CameraStatus( Vector3 pos, float size)
	{
		_cameraPosition = pos;
		_cameraOrthSize = size;
	}
}

/// <summary>
/// Pairs a callback with a delay in the unit the caller uses. The constructor stores both as given,
/// including a null action.
/// </summary>
public class DelayActionInfo
{
	public System.Action _action;
	public float _dalayTime;

	public DelayActionInfo(System.Action act, float delayTime)
	{
		_action = act;
		_dalayTime = delayTime;
	}
}

/// <summary>
/// Serializable, so its public fields can be saved and shown by Unity's serializer.
/// </summary>
[Serializable]
public class Price
{
	/*
	 * _unit can be 0, 1, 2
	 * _unit
	 * 0) _price ~ Coin
	 * 1) _price ~ Gem
	 * 2) _price ~ Butter
	 */

	public float _value;
	/// <summary>
	/// Currency of _value: 0 is coin (PriceType.NONE shares the value 0), 1 is gem, 2 is butter;
	/// any other value formats as a bare number.
	/// </summary>
	public int _unit;
	public static class PriceType { public const int NONE = 0, GEM = 1, BUTTER = 2; }	// _unit；NONE 也是 IsMoneyInsufficient 的“够用”

	/// <summary>
	/// unit defaults to 0, so new Price(50) is a coin price.
	/// </summary>
	public Price(float value, int unit = 0)
	{
		_value = value;
		_unit = unit;
	}

	/// <summary>
	/// Formats the rounded value with the currency name in the current language. East Asian
	/// languages join number, unit word and currency name with no spaces; other languages put one
	/// space between number and name and use no unit word. Worked example: _value 12.6 with unit
	/// GEM rounds to 13, so the result is ToNumber(13, 0) followed by " " and GEM_NAME.
	/// </summary>
	public override string ToString ()
	{
		// Mathf.RoundToInt rounds halves to the even neighbour, so 2.5 becomes 2 and 3.5 becomes
		// 4.
		int v = Mathf.RoundToInt ( _value);
		// Checked on every call, so the format follows a language switch without rebuilding the
		// Price.
		bool isChs = LocalizeMgr.SharedInstance.IsEastAsiaLanguage;
		if (isChs) {
			switch (_unit) {
			case 0 : 
				{
					return ChineseNumberConvert.ToNumber(v, 0) + GameDefines.COIN_NAME;
				}
			case PriceType.GEM:
				{
					return ChineseNumberConvert.ToNumber(v, 0) + GameDefines.GEM_UNIT_NAME + GameDefines.GEM_NAME;
				}
			case PriceType.BUTTER:
				{
					return ChineseNumberConvert.ToNumber(v, 0) + GameDefines.BUTTER_UNIT_NAME + GameDefines.BUTTER_NAME;
				}
			// A unit outside 0 to 2 gives just the number, with no currency name.
			default:
				return ChineseNumberConvert.ToNumber(v, 0);
			}
		} else {
			// Coin is also case 0 here, so a NONE price is shown as coins.
			switch (_unit) {
			case 0 : 
				{
					return ChineseNumberConvert.ToNumber(v, 0) + " " + GameDefines.COIN_NAME;
				}
			case PriceType.GEM:
				{
					return ChineseNumberConvert.ToNumber(v, 0) + " " + GameDefines.GEM_NAME;
				}
			case PriceType.BUTTER:
				{
					return ChineseNumberConvert.ToNumber(v, 0) + " " + GameDefines.BUTTER_NAME;
				}
			default:
				return ChineseNumberConvert.ToNumber(v, 0);
			}
		}
	}

}

/// <summary>
/// Coin and butter amounts dropped at one grid cell; either amount may be zero.
/// </summary>
public class DropInfo
{
	public float _coin;
	public float _butter;
	public int _gridX;
	public int _gridY;

	public DropInfo( float coin, float butter, int gridX, int gridY)
	{
		_coin = coin;
		_butter = butter;
		_gridX = gridX;
		_gridY = gridY;
	}
}

/// <summary>
/// Request for a floating text at a screen position, in a given color, with a fade-out time.
/// </summary>
public class PopText
{
	public Vector3 _screenPos;
	public string _text;
	public Color _color;
	public float _fadeOutTime;

	/// <summary>
	/// fadeOutTime defaults to 0 when not given.
	/// </summary>
	public PopText( Vector3 screenPos, string text, Color color, float fadeOutTime = 0f)
	{
		_screenPos = screenPos;
		_text = text;
		_color = color;
		_fadeOutTime = fadeOutTime;
	}

}
