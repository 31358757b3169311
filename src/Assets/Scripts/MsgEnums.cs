/// <summary>
/// Holds message identifiers as string constants, each written as a two-digit group code, a hyphen
/// and an index within that group, such as "05-08". The class has no behavior: code that names a
/// constant gets its string, so sender and receiver agree on one value through the name. Regions
/// sort the values by game area, and the group code usually matches the number in the region's
/// label, so the prefix shows which area a value belongs to. Because every member is const, C#
/// compiles the string itself into each place that uses it. Every value must differ from every
/// other, or code that matches on the string could not tell two messages apart.
/// </summary>
public class MsgEnums
{
    #region 系统消息

    /// <summary>
    /// Group 01 holds game-wide lifecycle and system messages. Startup, data-init done and
    /// logic-init done take indices 01 to 03, in the order their names describe. The constants only
    /// name these stages and do not enforce that order.
    /// </summary>
    public const string MSG_GAME_STARTUP = "01-01";
    public const string MSG_INIT_GAME_DATA_DONE = "01-02";  
    public const string MSG_INIT_GAME_LOGIC_DONE = "01-03";  
    public const string MSG_ON_FRAME = "01-04";   
    public const string MSG_TIME_TICK = "01-05";
    public const string MSG_GAME_TIME_ELAPSED = "01-06"; //游戏时间流逝
    /// <summary>
    /// Both the time-elapsed and delayed-action messages sit in the system group rather than in a
    /// feature group. So a prefix test for "01-" matches them along with startup.
    /// </summary>
    public const string MSG_DELAY_ACTION = "01-07"; //延时执行消息

    public const string MSG_TURN_BACK = "01-08";
    public const string MSG_ORIENTATION_CHANGE = "01-09";
    public const string MSG_CHECK_COMPATIBILITY = "01-10";
    public const string MSG_APPLY_SAVE_DATA = "01-11"; //覆盖存档

    /// <summary>
    /// No constant in this class uses "01-13", so the group steps from 01-12 straight to 01-14. A
    /// new system message can take that value without colliding with anything here.
    /// </summary>
    public const string MSG_NO_ENOUGH_CAN = "01-12"; //货币不足

    public const string MSG_LOCK_GAME = "01-14"; //单机破解，锁定游戏

    public const string MSG_START_NEW_GAME = "01-15"; //开始新游戏 
    public const string MSG_RELOAD_GAME = "01-16"; //重新载入游戏
    public const string MSG_RESUME_GAME = "01-17"; //恢复游戏

    public const string MSG_CHANGE_LANGUAGE = "01-18";//change language.

    public const string MSG_CAPTURE_MAP_ITEM = "01-19";//病房附近的场景道具

    public const string MSG_CHECK_VERSION_DONE = "01-20";
    public const string MSG_UNLOCK_GAME_FREEZE = "01-21";

    /// <summary>
    /// The request and receive messages for network time use adjacent indices 22 and 23. Nothing in
    /// these constants ties the two together beyond their names.
    /// </summary>
    public const string MSG_GET_NETWORK_TIME = "01-22";
    public const string MSG_RECEIVE_NETWORK_TIME = "01-23";
    /// <summary>
    /// "01-24" is the highest index in group 01, so a value appended to this group would start at
    /// "01-25".
    /// </summary>
    public const string MSG_PUNISH = "01-24";

    #endregion

    #region 东城UI（"32"开头）

    /// <summary>
    /// The east-city screens in group 32 come in pairs: the ON message takes an odd index and its
    /// OFF takes the next even one. That holds from 32-01/32-02 for the main screen through
    /// 32-27/32-28 for the shop.
    /// </summary>
    public const string MSG_ON_EASTWORLD_MAIN_UI = "32-01"; //开启东城主界面UI
    public const string MSG_OFF_EASTWORLD_MAIN_UI = "32-02"; //关闭东城主界面UI

    public const string MSG_ON_EASTWORLD_MISSION_UI = "32-03"; //开启东城任务列表UI
    public const string MSG_OFF_EASTWORLD_MISSION_UI = "32-04"; //关闭东城任务列表UI

    public const string MSG_ON_EAST_LEADERBOARD_UI = "32-05"; //开启东城排行榜UI
    public const string MSG_OFF_EAST_LEADERBOARD_UI = "32-06"; //关闭东城排行榜UI

    public const string MSG_ON_EAST_MISSION_STATE_UI = "32-07"; //开启提交物品界面
    public const string MSG_OFF_EAST_MISSION_STATE_UI = "32-08"; //关闭提交物品界面

    public const string MSG_ON_GAME_SPECIAL_PATIENT_UI = "32-09";
    public const string MSG_OFF_GAME_SPECIAL_PATIENT_UI = "32-10";

    public const string MSG_ON_EAST_MISSION_COMPLETE_UI = "32-11"; //开启东城任务完成UI
    public const string MSG_OFF_EAST_MISSION_COMPLETE_UI = "32-12"; //关闭东城任务完成UI

    public const string MSG_ON_EAST_CITY_STATE_UI = "32-13"; //开启开启东城状态UI
    public const string MSG_OFF_EAST_CITY_STATE_UI = "32-14"; //关闭开启东城状态UI

    public const string MSG_ON_EAST_MISSION_GIFT_UI = "32-15"; //打开东城礼包界面
    public const string MSG_OFF_EAST_MISSION_GIFT_UI = "32-16"; //关闭东城礼包界面

    public const string MSG_ON_EASTWORLD_BUILD_UI = "32-17"; //电影院/图书馆更新界面开启
    public const string MSG_OFF_EASTWORLD_BUILD_UI = "32-18"; //电影院/图书馆更新界面关闭

    public const string MSG_ON_EASTWORLD_PICWALL_UI = "32-19"; //开启东城电影院
    public const string MSG_OFF_EASTWORLD_PICWALL_UI = "32-20"; //关闭东城电影院

    /// <summary>
    /// The puzzle pair uses "32-118" and "32-119", outside the 32-01 to 32-28 run, and its ON sits
    /// on an even index. As strings these never equal "32-11" (mission-complete ON) or "32-19"
    /// (picwall ON), so the three-digit indices do not clash with those two-digit ones.
    /// </summary>
    public const string MSG_ON_PUZZLE_UI = "32-118"; 
    public const string MSG_OFF_PUZZLE_UI = "32-119"; 

    public const string MSG_ON_EAST_TUTORIAL_UI = "32-21";
    public const string MSG_OFF_EAST_TUTORIAL_UI = "32-22";

    public const string MSG_ON_EAST_MISSION_RESULT_UI = "32-23"; //打开东城任务结果界面
    public const string MSG_OFF_EAST_MISSION_RESULT_UI = "32-24"; //关闭东城任务结果界面

    public const string MSG_ON_SHIO_UI = "32-25"; //打开希澳界面
    public const string MSG_OFF_SHIO_UI = "32-26"; //关闭希澳界面

    public const string MSG_ON_EAST_SHOP_UI = "32-27"; //打开东城商店
    public const string MSG_OFF_EAST_SHOP_UI = "32-28"; //关闭东城商店

    #endregion

    #region 东城系统消息（"33"开头）

    /// <summary>
    /// Group 33 carries east-city events and actions rather than screen toggles. Its indices run
    /// from 33-01 to 33-23, with "33-11" unused by any constant in this class.
    /// </summary>
    public const string MSG_RETURN_HOSPITAL = "33-01"; //返回病房
    public const string MSG_MOVE_CAR = "33-02"; //运货车移动
    public const string MSG_CREATE_CAR = "33-03"; //生成运货车

    /// <summary>
    /// This show/close pair lives in the event group 33, not the screen group 32. Its indices do
    /// not follow the odd-ON, even-OFF rule of group 32.
    /// </summary>
    public const string MSG_SHOW_CARINFO = "33-04"; //查看资料
    public const string MSG_CLOSE_CARINFO = "33-05"; //关闭资料

    public const string MSG_EASTMISSION_START_CURE = "33-06"; //东城任务小人开始治疗
    public const string MSG_EASTMISSION_SPPATIENT = "33-07"; //生成东城任务小人
    public const string MSG_EASTMISSION_FINISH_CURE = "33-08"; //东城任务结束治疗
    public const string MSG_EASTMISSION_GIFT_SHOWED = "33-09"; //东城任务礼包开启展示完毕
    public const string MSG_EASTMISSION_COMPLETE = "33-10"; //东城任务完成
    public const string MSG_EAST_REFRESH_MAP = "33-12"; //刷新东城地图

    public const string MSG_CLOSE_EAST_WINDOW= "33-13"; //收到任务完成提示窗口后关闭其他窗口
    public const string MSG_SOMETHING_IN  = "33-14"; //东城有小人进入
    public const string MSG_BACK_HOSPITAL_ICON = "33-15";//显示快捷回归按钮
    public const string MSG_SCAN_EAST_DOCTOR_DONE = "33-16";//公告牌扫描东城医生
    public const string MSG_CHECK_EAST_TUTORAIL = "33-17"; //检测东城引导
    public const string MSG_RESET_EAST_TUTORAIL = "33-18"; //重置了东城引导

    public const string MSG_REFRESH_EAST_RANK = "33-19"; //刷新东城排行榜信息

    /// <summary>
    /// The create and death messages for one character take consecutive indices 20 and 21. The
    /// appear and complete messages below follow the same pattern at 22 and 23.
    /// </summary>
    public const string MSG_CLUSU_CREATE = "33-20"; //可露希尔创建
    public const string MSG_CLUSU_DEAD = "33-21"; //可露希尔死亡

    public const string MSG_SHIO_CREATE = "33-22"; //希澳出现
    /// <summary>
    /// "33-23" is the highest index in group 33.
    /// </summary>
    public const string MSG_SHIO_COMPLETE = "33-23"; //完成希澳

    #endregion

    #region 病房管理消息（"02"开头）

    /// <summary>
    /// Group 02 covers map navigation around sickrooms and other buildings. Each MAPPING constant
    /// asks for the map entity of a different place and has its own index. "02-06" is not used by
    /// any constant here.
    /// </summary>
    public const string MSG_CLICK_SICKROOM = "02-01";//click sickroom.
    public const string MSG_MAPPING_SICKROOM = "02-02";//find the map entity for the sickroom
    public const string MSG_MAP_SCALE = "02-03";
    public const string MSG_FOCUS_ON_SICKROOM = "02-04";
    public const string MSG_EXIT_FOCUS = "02-05";
    public const string MSG_MAPPING_BOSS_ROOM = "02-07";//find the map entity for the boss's room
    public const string MSG_MAPPING_SCANNER = "02-08";//find the map entity for the scanner instrument.
    public const string MSG_MAPPING_JOB_FAIR = "02-09";//find the map entity for the job-fair
    public const string MSG_MOVE_TO_GRID = "02-10";
    public const string MSG_MAPPING_MISSION_BOARD = "02-11";//find the map entity for the mission board.
    public const string MSG_HIDE_DOCTOR_STAR_FLAG = "02-12";
    /// <summary>
    /// Entering and leaving map edit mode are separate values, 02-13 and 02-14. A listener that
    /// tracks edit mode has to handle both.
    /// </summary>
    public const string MSG_ENTER_MAP_EDIT_MODE = "02-13";
    public const string MSG_EXIT_MAP_EDIT_MODE = "02-14";
    public const string MSG_CLICK_EDITABLE_GRID = "02-15"; //在空地点击
    public const string MSG_SHOW_SICKROOM = "02-16"; //back from the scanner to the sickrooms


    #endregion

    #region 病房消息（"03"开头）
    // define msg for sickroom.
    public const string MSG_SICKROOM_NEED_PATIENT = "03-01";//调用科室的生成一个病患
    /// <summary>
    /// Group 03 contains only these two sickroom messages, 03-01 and 03-02.
    /// </summary>
    public const string MSG_PACK_OFF_PATIENT = "03-02";//病患离脱去付款.

    #endregion

    #region 医院管理消息（"04"开头）

    /// <summary>
    /// Group 04 holds hospital-wide messages. Build-time entry and exit are a pair at 04-03 and
    /// 04-04.
    /// </summary>
    public const string MSG_HOSPITAL_CREATE_DONE = "04-01";//医院初始化完成.
    public const string MSG_DO_SECRETARY_AFFAIR = "04-02";//处理秘书事宜.
    public const string MSG_BUILD_TIME = "04-03"; //建造中....
    public const string MSG_EXIT_BUILD_TIME = "04-04"; //退出建造.

    #endregion

    #region 病人管理消息（"05"开头）

    /// <summary>
    /// Group 05 mixes patient creation with the pill feature. Checking whether a first patient is
    /// needed (05-04) and creating it (05-05) are separate values.
    /// </summary>
    public const string MSG_CREATE_PATIENT = "05-01";//生成病人
    public const string MSG_CLICK_PATIENT = "05-02";//点击病人
    public const string MSG_FOUND_VIP_PATIENT = "05-03";//找到VIP病人了
    public const string MSG_CHECK_FIRST_PATIENT = "05-04";//检查是否需要创建第一个病人
    public const string MSG_CREATE_FIRST_PATIENT = "05-05";//创建第一个病人

    /// <summary>
    /// These pill screen toggles sit in group 05 instead of the screen group 11. So a prefix test
    /// for "11-" does not match them, even though they open and close screens.
    /// </summary>
    public const string MSG_ON_PILL_BOX_UI = "05-06"; //开启药丸界面
    public const string MSG_OFF_PILL_BOX_UI = "05-07"; //关闭药丸界面

    /// <summary>
    /// Each pill step has its own completion value. Research is 05-08 with done 05-09, instant
    /// research is 05-15 with done 05-16, and making is 05-10 with done 05-17. A listener waiting
    /// for a finished step therefore matches on a different string from the one that started it.
    /// </summary>
    public const string MSG_RESEARCH_PILL = "05-08"; //开始研究药丸
    public const string MSG_RESEARCH_PILL_DONE = "05-09"; //结束研究
    public const string MSG_MAKE_PILL = "05-10";//制作药丸
    public const string MSG_CREATE_PILL_PATIENT = "05-11";//创建需要药丸的病人
    public const string MSG_ON_PILL_PATIENT_UI = "05-12"; //开启服药界面
    public const string MSG_OFF_PILL_PATIENT_UI = "05-13"; //关闭服药界面
    public const string MSG_PILL_PATIENT_CURE = "05-14"; //药丸病人治疗

    public const string MSG_INSTANT_PILL_RESEARCH = "05-15"; //加速药丸研究
    public const string MSG_INSTANT_PILL_RESEARCH_DONE = "05-16"; //加速药丸研究完成
    public const string MSG_MAKE_PILL_DONE = "05-17"; //药丸合成完成


    #endregion

    #region 住院部门管理消息（"06"开头）

    /// <summary>
    /// Group 06 runs from 06-01 to 06-27. Indices 06 and 07 are not used by any constant here.
    /// </summary>
    public const string MSG_UNLOCK_NEW_SICKROOM = "06-01";//create new sickroom
    public const string MSG_BUILDING_SICKROOM = "06-02"; //building sickroom.
    public const string MSG_INSTANT_BUILDING = "06-03"; //即时建造病房
    public const string MSG_INSTANT_WORKING = "06-04"; //kill employee work time
    public const string MSG_HARVEST_INCOME = "06-05"; //收取金钱

    public const string MSG_UPGRADE_SICKROOM = "06-08";//升级病房
    public const string MSG_DOCTOR_DISPATCH_CHANGED = "06-09";//医生分配信息改变

    /// <summary>
    /// One value, "06-10", covers both coin and RP drops. Telling them apart depends on whatever
    /// accompanies the message, not on the string.
    /// </summary>
    public const string MSG_DROP_COIN_RP = "06-10"; //colliding coin or RP.
    public const string MSG_SPEED_UP_SICKROOM = "06-11";//速成病房
    public const string MSG_DROP_STORY_NODE = "06-12"; //掉落故事节点
    public const string MSG_SHOW_FIRST_PATIENT = "06-13"; //可以看到第一个病人了.

    public const string MSG_INSTANT_UPGRADE = "06-14"; //加速升级
    public const string MSG_SICKROOM_INFO_CHANGED = "06-15"; //大厅信息改变

    public const string MSG_ADJUST_SATISFACTION = "06-16";//调整病房满意度
    public const string MSG_CLOSE_SICKROOM_OPTION = "06-17";//关闭科室操作界面的消息

    public const string MSG_TAP_EFFECT = "06-18";//em effect.

    /// <summary>
    /// Auto-harvest uses three consecutive values: the request at 06-19, failure at 06-20 and
    /// success at 06-21. This allows the outcome to be reported as a separate message from the
    /// request.
    /// </summary>
    public const string MSG_AUTO_HARVEST = "06-19";
    public const string MSG_AUTO_HARVEST_FAIL = "06-20";
    public const string MSG_AUTO_HARVEST_SUCCESS= "06-21";

    public const string MSG_FINISH_PATIENT = "06-22";//点了补足按钮，病人跳完全过程
    public const string MSG_CHECK_TROUBLE = "06-23";//搜索科室内的麻烦病人
    public const string MSG_KILL_TROUBLE = "06-24";//解决掉麻烦！！
    public const string MSG_TROUBLE_STATUS = "06-25";//麻烦病人闹事了，控制处罚技能
    public const string MSG_BEAT_STATUS = "06-26";//打病人中……
    public const string MSG_DROP_PATIENT_GIFT = "06-27"; //病人掉落扭蛋币
    #endregion

    #region 工作管理消息（"07"开头）

    /// <summary>
    /// Group 07 holds only these two messages, 07-01 and 07-02.
    /// </summary>
    public const string MSG_SCAN_NEW_SICK = "07-01";
    public const string MSG_GET_REWARDS = "07-02";

    #endregion

    #region 故事模式（"08"开头）

    /// <summary>
    /// Group 08 has a single message, "08-01".
    /// </summary>
    public const string MSG_EVENT_ACTIVED = "08-01";//事件被激活.

    #endregion

    #region 医生管理消息（"09"开头）

    /// <summary>
    /// Doctor messages in group 09 start at index 02. No constant here uses "09-01".
    /// </summary>
    public const string MSG_TRAINING_DOCTOR = "09-02"; // 进行医生培训
    public const string MSG_FIRE_DOCTOR = "09-03"; // 解雇医生
    public const string MSG_HIRE_DOCTOR = "09-04";//雇佣医生.
    public const string MSG_DISPATCH_DOCTOR = "09-05";//派医生出去工作.
    public const string MSG_CREATE_DOCTOR_AVATAR = "09-06";//生成医生
    /// <summary>
    /// Completion values in this group do not sit directly after their start values. By name,
    /// EXPAND_MAX_DOCTOR is 09-07 but EXPAND_MAX_DOCTOR_DONE is 09-11, while EXPAND_HIRE_LIMIT_DONE
    /// is 09-10.
    /// </summary>
    public const string MSG_EXPAND_MAX_DOCTOR = "09-07";//扩张医生人数.
    public const string MSG_UNLOCK_NEW_TRAINING = "09-08"; // 解锁新的培训科目
    public const string MSG_EXPAND_RECRUIT_LIMIT = "09-09"; // 扩张医生雇用限制人数
    public const string MSG_EXPAND_HIRE_LIMIT_DONE = "09-10";//扩张医生可雇人数完成
    public const string MSG_EXPAND_MAX_DOCTOR_DONE = "09-11";// 扩张最大医生数量完成
    public const string MSG_CREATE_PLAYER_AVATAR = "09-12";//玩家公告牌显示玩家的头像.
    public const string MSG_DOCTORS_SORT_CHANGED = "09-13";//玩家自动排序，改换了医生位置顺序
    public const string MSG_GET_ALL_DOCTOR_INFO = "09-14";//获取所有艺术家的信息

    public const string MSG_BEGIN_PUT_AD = "09-15";//贴海报.

    /// <summary>
    /// Instant training (09-16) has its own done value (09-17), separate from the ordinary training
    /// message at 09-02.
    /// </summary>
    public const string MSG_INSTANT_TRAINING = "09-16";//立刻完成培训
    public const string MSG_INSTANT_TRAINING_DONE = "09-17";//立刻完成培训完毕

    public const string MSG_NEW_DOCTOR_ADDED = "09-18";//新的艺术家入职

    public const string MSG_RESET_AVATAR = "09-19";//撤下广告墙海报.
    public const string MSG_RESET_DOCTOR_DONE = "09-20";//撤下广告墙海报.
    /// <summary>
    /// Renaming uses a request and done pair at 09-21 and 09-22, matching the reset pair just above
    /// at 09-19 and 09-20.
    /// </summary>
    public const string MSG_RENAME_AVATAR_DOCTOR = "09-21";//改名
    public const string MSG_RENAME_AVATAR_DOCTOR_DONE = "09-22";//改名完毕

    public const string MSG_CLICK_BILLBOARD = "09-23";//点击公告牌
    public const string MSG_UPLOAD_AVATAR_APPEARANCE = "09-24"; //上次玩家形象到服务器
    public const string MSG_DOWNLOAD_PLAYERS_AVATAR = "09-25"; //获取其他玩家的形象
    public const string MSG_BUILD = "09-26"; //建造
    public const string MSG_SAVE_HANDBOOK_PROGRESS = "09-27"; //doctor handbook opened
    #endregion

    #region 前端视图消息（"10"开头）

    /// <summary>
    /// Group 10 carries view-refresh messages, one per kind of displayed data. "10-08" is not used
    /// by any constant in this class.
    /// </summary>
    public const string MSG_UPDATE_MONEY = "10-01";//update the cash
    public const string MSG_UPDATE_RESEARCH_POINT = "10-02";
    public const string MSG_UPDATE_SICKROOM_STATUS = "10-03";//update the sickroom status
    public const string MSG_UPDATE_MAP_REGION = "10-04";
    public const string MSG_UPDATE_DOCTOR = "10-05";//update the doctor's state.
    public const string MSG_UPDATE_DOCTOR_LIST = "10-06";//Update the dispatching options
    public const string MSG_UPDATE_MAX_DOCTOR_COUNT = "10-07";//update create doctor count.
    public const string MSG_UPDATE_TIME_LINE = "10-09";
    public const string MSG_UPDATE_IAP_INFO = "10-10";
    public const string MSG_UPDATE_DAILY_BONUS = "10-11";
    public const string MSG_UPDATE_SATISFACTION = "10-12";//update satisfaction.
    public const string MSG_UPDATE_LEADERBOARD_PUSH = "10-13";
    public const string MSG_UPDATE_NEW_FLAG = "10-14";
    public const string MSG_UPDATE_REMOTE_CONFIG = "10-15";
    public const string MSG_UPDATE_MASK_STATUS = "10-16";//update billboard for mask number. 不含义枚举，传参
    public const string MSG_UPDATE_BEGGAR_APPEAR_TIME = "10-17";
    public const string MSG_UPDATE_GIFT_PACK = "10-18";
    public const string MSG_UPDATE_DISCOUNT_INFO = "10-19";
    public const string MSG_UPDATE_BILLBOARD = "10-20"; //更新公告牌
    public const string MSG_UPDATE_URGENCY_MISSION = "10-21"; //更新紧急任务
    public const string MSG_UPDATE_SICK_AD = "10-22"; 
    //更新病房的星级
    public const string MSG_UPDATE_SICKROOM_STAR = "10-23";
    /// <summary>
    /// "10-25" is the highest index in group 10, and these last two values take 24 and 25.
    /// </summary>
    public const string MSG_UPDATE_TICKET_STUB = "10-24";
    public const string MSG_UPDATE_CHRISTMAS_SOCK = "10-25";
    #endregion

    #region 故事管理消息（"11"开头）

    

    #endregion

    #region 猫消息（"14"开头）

   
    /// <summary>
    /// Group 14 holds a single value, "14-03", and no constant here uses 14-01 or 14-02.
    /// </summary>
    public const string MSG_CATCH_SPY_DOG = "14-03"; 

    #endregion

    #region 付费管理消息（"15"开头）

    /// <summary>
    /// Purchase-related messages use group 15 with indices 01 to 03.
    /// </summary>
    public const string MSG_PURCHASE_ITEM = "15-01";//购买道具.
    public const string MSG_NO_RESTORE_ITEM = "15-02"; //没有道具能恢复.
    public const string MSG_UPDATE_PAY_DESIRE = "15-03"; //付费欲

    #endregion

    #region 回头客消息（"18"开头）

    /// <summary>
    /// Group 18 runs from 18-01 to 18-14 with "18-02" unused. The QR show and recognize messages
    /// alternate across 18-03 to 18-07.
    /// </summary>
    public const string MSG_DEAL_WITH_BEGGAR = "18-01";//处理回头客
    public const string MSG_SHOW_AVATAR_QR = "18-03";
    public const string MSG_RECOGNIZE_AVATAR_QR = "18-04";
    public const string MSG_SHOW_STORY_NODE_QR = "18-05";
    public const string MSG_RECOGNIZE_STORY_NODE_QR = "18-06";
    public const string MSG_RECOGNIZE_REDEEM_QR = "18-07";
    public const string MSG_PROMPT_BEGGAR = "18-08";
    public const string MSG_BEGGAR_UNLOCK = "18-09";
    public const string MSG_FETCH_GIFT_PACK = "18-10";
    public const string MSG_VEDIO_UPDATE="18-11";
    /// <summary>
    /// Unlike the separate recognize values above, this one value, "18-12", reports that
    /// recognition is done.
    /// </summary>
    public const string MSG_RECOGNIZE_QR_DONE="18-12";


    public const string MSG_PHOTO_OFF="18-13";
    public const string MSG_GET_CHRISTMAS_SOCK = "18-14"; //玩家领取

    #endregion

    #region "19"开头

    /// <summary>
    /// Group 19 holds only "19-01".
    /// </summary>
    public const string MSG_START_RECRUIT = "19-01";

    #endregion

    #region "20"开头

    /// <summary>
    /// Save transfer in group 20 uses request and done pairs. Upload is 20-01 with done 20-02,
    /// download is 20-03 with done 20-04, and applying a downloaded save is a separate 20-05.
    /// </summary>
    public const string MSG_UPLOAD_SAVER = "20-01";
    public const string MSG_UPLOAD_SAVER_DONE = "20-02";
    public const string MSG_DOWNLOAD_SAVER = "20-03";
    public const string MSG_DOWNLOAD_SAVER_DONE = "20-04";
    public const string MSG_APPLY_DOWNLOAD_SAVE = "20-05";

    #endregion

    #region 手势消息（"21"开头）

    /// <summary>
    /// Each gesture kind has its own value in group 21, from tap at 21-01 to swipe at 21-04.
    /// </summary>
    public const string MSG_GESTURE_TAP = "21-01";
    public const string MSG_GESTURE_PINCH = "21-02";
    public const string MSG_GESTURE_DRAG = "21-03";
    public const string MSG_GESTURE_SWIPE = "21-04";

    #endregion

    #region 任务消息（"22"开头）

    /// <summary>
    /// Mission messages in group 22 run from 22-01 to 22-09. Trigger, start, sub-mission done and
    /// mission done are separate values, so each stage can be matched on its own.
    /// </summary>
    public const string MSG_MISSION_TRIGGER = "22-01";
    public const string MSG_SUB_MISSION_DONE = "22-02";
    public const string MSG_MISSION_DONE = "22-03";
    public const string MSG_INSTANT_URGENCY_MISSION = "22-04";//立刻完成紧急任务
    public const string MSG_MISSION_START = "22-05";
    public const string MSG_OPEN_MISSION_BOARD = "22-06";//显示任务板
    public const string MSG_CHECK_MISSION = "22-07";//审核任务达成功能
    public const string MSG_INIT_MISSION = "22-08";//初始化任务需求
    public const string MSG_CLOSE_MISSION = "22-09";//关闭任务板UI

    #endregion

    #region 行动消息（“23”开头）
    /// <summary>
    /// Group 23 holds two action messages, 23-01 and 23-02.
    /// </summary>
    public const string MSG_SHARE_SICK = "23-01";
    public const string MSG_PASTE_AD = "23-02";//贴个广告
    #endregion

    #region 成就系统 (“24”开头)
    /// <summary>
    /// Gaining an achievement (24-01) and collecting its rewards (24-02) are distinct values.
    /// </summary>
    public const string MSG_GET_NEW_ACHIEVEMENT = "24-01";
    public const string MSG_GET_ACHIEVEMENT_REWARDS = "24-02";
    #endregion

    #region 社区功能 (“25”开头)
    /// <summary>
    /// Group 25 holds the two community messages.
    /// </summary>
    public const string MSG_OPEN_KTPLAY = "25-01";//打开遇见
    public const string MSG_NOTIFICATION_KTPLAY = "25-02";//遇见推送
    #endregion

    #region 二维码设置（"26"）
    /// <summary>
    /// Downloading and setting the code are separate values, 26-01 and 26-02.
    /// </summary>
    public const string MSG_DOWNLOAD_TWODCODE = "26-01";
    public const string MSG_SET_TWODCODE = "26-02";
    #endregion

    #region 定制符号（“27”）
    /// <summary>
    /// Group 27 pairs open and close of the designer at 27-01 and 27-02. The designer screen
    /// toggles also exist in group 11 at 11-108 and 11-109.
    /// </summary>
    public const string MSG_OPEN_DESIGNER = "27-01";
    public const string MSG_CLOSE_DESIGNER = "27-02";
    #endregion

    #region 账号系统（“30”开头）
    /// <summary>
    /// Account messages in group 30 start at index 02. No constant here uses "30-01".
    /// </summary>
    public const string MSG_UPDATE_ACCOUNT_INFO = "30-02"; //更新账号信息消息
    public const string MSG_BIND_ACCOUNT_DONE = "30-03";
    public const string MSG_UNBIND_ACCOUNT_DONE = "30-04";
    public const string MSG_SWITCH_ACCOUNT_DONE = "30-05";
    /// <summary>
    /// Save uploading is reported with four values: begin at 30-06, end at 30-07, success at 30-10
    /// and failure at 30-11. The end value is separate from both outcomes.
    /// </summary>
    public const string MSG_UPLOADING_SAVER_BEGIN = "30-06";
    public const string MSG_UPLOADING_SAVER_END = "30-07";

    public const string MSG_VERIFY_CODE_SEND_DONE = "30-08";
    public const string MSG_UPDATE_SUPPORTED_ZONE = "30-09";
    public const string MSG_UPLOADING_SAVER_SUCCESS = "30-10";
    public const string MSG_UPLOADING_SAVER_FAIL = "30-11";

    #endregion

    #region 病人亲友相关（“31”开头）
    /// <summary>
    /// Group 31 holds three watch-related messages at 31-01 to 31-03.
    /// </summary>
    public const string MSG_WATCH_HARVEST = "31-01";//开始看电视
    public const string MSG_WATCH_REQUEST = "31-02";//s一次看电视的进度条事件
    public const string MSG_WATCH_REQUEST_FINISH = "31-03";//进度条满了，重新掷骰
    #endregion

    #region UI开关消息（"11"开头）

    //场景消息
    public const string MSG_HIDE_UI = "11-99"; //隐藏屏幕上的UI层
    /// <summary>
    /// Hide and resume take 11-99 and 11-98, counting down from the top of the two-digit range. The
    /// screen pairs count up from 11-01. The pairs reached 11-96/11-97 and then moved to
    /// three-digit indices at 11-100, so the two sets never share a value.
    /// </summary>
    public const string MSG_RESUME_UI = "11-98"; //恢复屏幕上的UI层

    //诊疗中心
    public const string MSG_ON_SCANNER = "11-01"; //开启诊疗中心界面
    /// <summary>
    /// Up to 11-26, a screen's ON takes an odd index and its OFF takes the next even one. Here the
    /// scanner uses 11-01 and 11-02, and the hello-patient screen uses 11-25 and 11-26.
    /// OFF_HOSPITAL at 11-04 stands alone.
    /// </summary>
    public const string MSG_OFF_SCANNER = "11-02"; //关闭诊疗中心界面

    //内务中心
    public const string MSG_OFF_HOSPITAL = "11-04"; //关闭医院界面

    //科室操作界面
    public const string MSG_ON_SICKROOM_OPTION = "11-07"; //开启科室操作界面
    public const string MSG_OFF_SICKROOM_OPTION = "11-08"; //关闭科室操作界面

    //调度室
    public const string MSG_ON_DISPATCH_DOCTOR = "11-09"; //开启医生调度界面
    public const string MSG_OFF_DISPATCH_DOCTOR = "11-10"; //关闭医生调度界面

    //健保局
    public const string MSG_ON_JOB_FAIR = "11-11"; //开启招聘会界面
    public const string MSG_OFF_JOB_FAIR = "11-12"; //关闭招聘会界面

    //游戏说明
    public const string MSG_ON_GAME_EVENT = "11-13"; //开启游戏说明界面
    public const string MSG_OFF_GAME_EVENT = "11-14"; //关闭游戏说明界面

    //院长室
    public const string MSG_ON_BOSS_ROOM = "11-15"; //开启院长室的界面
    public const string MSG_OFF_BOSS_ROOM = "11-16"; //关闭院长室的界面

    //消息窗口
    public const string MSG_ON_MESSAGE_BOX = "11-17"; //消息窗口
    public const string MSG_OFF_MESSAGE_BOX = "11-18"; //消息窗口

    public const string MSG_ON_SETTINGS = "11-19"; //设置窗口
    public const string MSG_OFF_SETTINGS = "11-20"; //设置窗口

    public const string MSG_ON_TRAINING = "11-21"; //开启培训窗口
    public const string MSG_OFF_TRAINING = "11-22"; //关闭培训窗口

    public const string MSG_ON_TIMELINE = "11-23"; //开启事件列表窗口
    public const string MSG_OFF_TIMELINE = "11-24"; //关闭事件列表窗口

    public const string MSG_ON_HELLO_PATIENT = "11-25"; //开启打招呼界面
    public const string MSG_OFF_HELLO_PATIENT = "11-26"; //关闭打招呼界面

    /// <summary>
    /// This single value at 11-27 shifts the parity for the rest of the group. From 11-28 on, each
    /// ON takes an even index and its OFF the next odd one, for example game menu at 11-28 and
    /// 11-29, and shop at 11-34 and 11-35.
    /// </summary>
    public const string MSG_ON_OPERATE_SICKROOM = "11-27"; //打开改建科室界面

    public const string MSG_ON_GAME_MENU = "11-28";//打开游戏菜单界面
    public const string MSG_OFF_GAME_MENU = "11-29";//关闭游戏菜单界面


    public const string MSG_ON_SICK_HISTORY = "11-30";
    public const string MSG_OFF_SICK_HISTORY = "11-31";

    public const string MSG_ON_GIFT_MESSAGE_BOX = "11-32";//操作礼物界面
    public const string MSG_OFF_GIFT_MESSAGE_BOX = "11-33";//操作礼物界面

    //商店
    public const string MSG_ON_SHOP = "11-34"; //开启游商店界面
    public const string MSG_OFF_SHOP = "11-35"; //关闭商店界面

    //排行榜
    public const string MSG_ON_LEADERBOARD = "11-36"; //开启游排行榜界面
    public const string MSG_OFF_LEADERBOARD = "11-37"; //关闭游排行榜界面

    public const string MSG_ON_BEGGAR_DEAL = "11-38";
    public const string MSG_OFF_BEGGAR_DEAL = "11-39";

    //QR CODE
    public const string MSG_ON_QR_SHOW = "11-40";
    public const string MSG_OFF_QR_SHOW = "11-41";

    public const string MSG_ON_QR_SCAN = "11-42";
    public const string MSG_OFF_QR_SCAN = "11-43";

    public const string MSG_ON_CONNECTING_UI = "11-44";
    public const string MSG_OFF_CONNECTING_UI = "11-45";

    public const string MSG_ON_SICKROOM_LIST_UI = "11-46";
    public const string MSG_OFF_SICKROOM_LIST_UI = "11-47";

    public const string MSG_ON_SAVE_TRANSFER_UI = "11-48"; //开启存档传递界面
    public const string MSG_OFF_SAVE_TRANSFER_UI = "11-49"; //关闭存档传递界面

    public const string MSG_ON_LOCKED_GAME_UI = "11-50";
    public const string MSG_OFF_LOCKED_GAME_UI = "11-51";

    public const string MSG_ON_FIND_BEGGAR_UI = "11-52";
    public const string MSG_OFF_FIND_BEGGAR_UI = "11-53";

    public const string MSG_ON_GIFT_PACK_UI = "11-54";
    public const string MSG_OFF_GIFT_PACK_UI = "11-55";

    public const string MSG_ON_DOCTOR_DETAIL_UI = "11-56"; //医生信息
    public const string MSG_OFF_DOCTOR_DETAIL_UI = "11-57"; //医生信息

    public const string MSG_ON_DISCOUNT_UI = "11-58";
    public const string MSG_OFF_DISCOUNT_UI = "11-59";

    public const string MSG_ON_BILLBOARD_UI = "11-60"; //公告牌界面
    public const string MSG_OFF_BILLBOARD_UI = "11-61";

    public const string MSG_ON_DOCTOR_HANDBOOK_UI = "11-62"; //图鉴界面
    public const string MSG_OFF_DOCTOR_HANDBOOK_UI = "11-63";

    public const string MSG_ON_DOCTOR_HANDBOOK_DETAIL_UI = "11-64"; //图鉴界面
    public const string MSG_OFF_DOCTOR_HANDBOOK_DETAIL_UI = "11-65";

    public const string MSG_ON_MISSION_BOARD_UI = "11-66"; 
    public const string MSG_OFF_MISSION_BOARD_UI = "11-67"; 

    public const string MSG_ON_SHARE_AD_UI = "11-68"; 
    public const string MSG_OFF_SHARE_AD_UI = "11-69"; 

    public const string MSG_ON_SHOW_AD_UI = "11-70"; 
    public const string MSG_OFF_SHOW_AD_UI = "11-71"; 

    public const string MSG_ON_SHOW_ACHIEVEMENT_UI = "11-72"; 
    public const string MSG_OFF_SHOW_ACHIEVEMENT_UI = "11-73";

    public const string MSG_ON_STORY_NODE_DETAIL = "11-74"; //故事节点详细界面
    public const string MSG_OFF_STORY_NODE_DETAIL = "11-75"; //故事节点详细界面

    public const string MSG_ON_TODAY_STAR_UI = "11-76"; //今日之星
    public const string MSG_OFF_TODAY_STAR_UI = "11-77"; //今日之星

    public const string MSG_ON_SHARE_BAR_UI = "11-78";
    public const string MSG_OFF_SHARE_BAR_UI = "11-79";

    public const string MSG_ON_SCENE_SHOT_UI = "11-80";
    public const string MSG_OFF_SCENE_SHOT_UI = "11-81";

    public const string MSG_ON_FORCE_UPDATE_UI = "11-82";
    public const string MSG_OFF_FORCE_UPDATE_UI = "11-83";

    public const string MSG_ON_CUT_PEACH_UI = "11-84";
    public const string MSG_OFF_CUT_PEACH_UI = "11-85";

    public const string MSG_ON_MOBILE_INPUT_UI = "11-86";
    public const string MSG_OFF_MOBILE_INPUT_UI = "11-87";

    public const string MSG_ON_LOCK_GAME_INFO_UI = "11-88"; //单机破解，游戏锁定界面
    public const string MSG_OFF_LOCK_GAME_INFO_UI = "11-89"; //单机破解，游戏锁定界面

    public const string MSG_ON_HUGE_INFO_UI = "11-90";
    public const string MSG_OFF_HUGE_INFO_UI = "11-91";

    public const string MSG_ON_MONEY_WINDOW_UI = "11-92";
    public const string MSG_OFF_MONEY_WINDOWO_UI = "11-93";

    public const string MSG_ON_BUILD_UNCLE_UI = "11-94";
    public const string MSG_OFF_BUILD_UNCLE_UI = "11-95";

    public const string MSG_ON_BUILD_UNCLE_UI2 = "11-96";
    public const string MSG_OFF_BUILD_UNCLE_UI2 = "11-97";

    /// <summary>
    /// From here the index has three digits. As strings, "11-100" differs from "11-10", and an
    /// ordinal sort places it between "11-10" and "11-11", not after "11-99".
    /// </summary>
    public const string MSG_ON_MISSION_BAR_UI = "11-100";
    public const string MSG_OFF_MISSION_BAR_UI = "11-101";

    public const string MSG_ON_MISSION_BAR_UI2 = "11-102";
    public const string MSG_OFF_MISSION_BAR_UI2 = "11-103";

    public const string MSG_ON_MONEY_WINDOW_UI2 = "11-104";  //开启商店货币栏

    public const string MSG_OFF_MONEY_WINDOWO_UI2 = "11-105"; //关闭商店货币栏

    public const string MSG_ON_MAP_PLACEHOLDER_UI = "11-106"; //开启地图镇纸
    public const string MSG_OFF_MAP_PLACEHOLDER_UI = "11-107"; //关闭地图镇纸

    public const string MSG_ON_DESIGNER_UI = "11-108";//开启定制界面
    public const string MSG_OFF_DESIGNER_UI = "11-109";//关闭定制界面

    public const string MSG_ON_GIFT_BOX_UI = "11-110";
    public const string MSG_OFF_GIFT_BOX_UI = "11-111";

    public const string MSG_ON_LOTTERY_UI = "11-112";
    public const string MSG_OFF_LOTTERY_UI = "11-113";

    public const string MSG_ON_CLOTHES_UI = "11-114";
    public const string MSG_OFF_CLOTHES_UI = "11-115";

    public const string MSG_ON_STUDY_BOOK_UI = "11-116";
    public const string MSG_OFF_STUDY_BOOK_UI = "11-117";

    public const string MSG_ON_SMS_VERIFY_UI = "11-118";
    public const string MSG_OFF_SMS_VERIFY_UI = "11-119";

    public const string MSG_ON_FREEZE_GAME_UI = "11-120";
    public const string MSG_OFF_FREEZE_GAME_UI = "11-121";

    public const string MSG_ON_PURCHASE_CHOOSE_UI = "11-122";
    /// <summary>
    /// "11-123" is the highest index in group 11.
    /// </summary>
    public const string MSG_OFF_PURCHASE_CHOOSE_UI = "11-123";

    #endregion

    #region 动画相关（“12”开头）


    /// <summary>
    /// Animation requests in group 12 use indices 01 to 05, one per animation kind.
    /// </summary>
    public const string MSG_PLAY_FIXED_ANIMATION = "12-01"; // 病房建造动画
    public const string MSG_PLAY_COLLECT_ANIMATION = "12-02"; // 金币，点数收取动画
    public const string MSG_PLAY_POP_FADE_TEXT_ANIMATION = "12-03"; // 浮动字样动画
    public const string MSG_PLAY_POSITION_BOOM_ANIMATION = "12-04"; // 指定位置浮动字样动画
    public const string MSG_PLAY_SCENE_ANIMATION = "12-05"; // scan done

    #endregion

    #region 教程相关（“13”开头）

    /// <summary>
    /// Tutorial control in group 13 runs from 13-01 to 13-11 with "13-08" unused. Disabling and
    /// resuming screen input are a pair at 13-03 and 13-04.
    /// </summary>
    public const string MSG_START_TUTORIAL = "13-01"; // 开始引导
    public const string MSG_END_TUTORIAL = "13-02"; // 结束引导
    public const string MSG_DISABLE_SCREEN = "13-03";//禁用屏幕输入
    public const string MSG_RESUME_SCREEN = "13-04";//恢复屏幕输入
    public const string MSG_TRIGGER_TUTORIAL_GET_REWARD = "13-05";//引导治愈病人领取报酬
    public const string MSG_TRIGGER_TUTORIAL_SCAN_SICK = "13-06"; //引导如何让病人去科室
    public const string MSG_TRIGGER_TUTORIAL_CHOOSE_DOCTOR = "13-07";
    public const string MSG_TRIGGER_TUTORIAL_START_SICKROOM = "13-09";
    public const string MSG_TRIGGER_TUTORIAL_BEGGAR_DEAL_DONE = "13-10";//轻易改变软妹子的命运
    public const string MSG_TRIGGER_TUTORIAL_CLK_AVATAR_TAB = "13-11";//点击艺术家标签
    #endregion

    #region 角色对话相关（"16"开头)

    /// <summary>
    /// Eleven tutorial talk messages occupy 16-01 to 16-11. The index equals the number in the
    /// name, so TALK_7 is "16-07".
    /// </summary>
    public const string MSG_CLK_TUTORIAL_TALK_1 = "16-01";
    public const string MSG_CLK_TUTORIAL_TALK_2 = "16-02";
    public const string MSG_CLK_TUTORIAL_TALK_3 = "16-03";
    public const string MSG_CLK_TUTORIAL_TALK_4 = "16-04";
    public const string MSG_CLK_TUTORIAL_TALK_5 = "16-05";
    public const string MSG_CLK_TUTORIAL_TALK_6 = "16-06";
    public const string MSG_CLK_TUTORIAL_TALK_7 = "16-07";
    public const string MSG_CLK_TUTORIAL_TALK_8 = "16-08";
    public const string MSG_CLK_TUTORIAL_TALK_9 = "16-09";
    public const string MSG_CLK_TUTORIAL_TALK_10 = "16-10";
    public const string MSG_CLK_TUTORIAL_TALK_11 = "16-11";

    #endregion

    #region 统计系统（“17”开头）

    /// <summary>
    /// Group 17 holds statistics and rating at 17-01 and 17-02. The daily-bonus and broadcast
    /// regions below continue this prefix rather than opening a new group.
    /// </summary>
    public const string MSG_EVENT_STATISTIC = "17-01";
    public const string MSG_ASK_RATING = "17-02";//玩家进去询问评价,推荐给朋友等

    #endregion

    #region 每日礼物

    /// <summary>
    /// This value continues group 17 at index 03 after the statistics entries, so it does not
    /// collide with 17-01 or 17-02.
    /// </summary>
    public const string MSG_FETCH_DAILY_BONUS = "17-03";//领取每日瓜分奖励

    #endregion

    #region 公告

    /// <summary>
    /// The ordinary and important broadcasts are separate values at 17-04 and 17-05, the highest
    /// indices in group 17.
    /// </summary>
    public const string MSG_BROADCAST_MESSAGE = "17-04";

    public const string MSG_BROADCAST_IMPORTANT_MESSAGE = "17-05";

    #endregion
}
