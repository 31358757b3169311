/// <summary>
/// Reward types (RewardVO.m_rewardType). The numbers follow RewardTextHelper.AtlasAndSprite and RewardVO.GetNameString;
/// several names stand for one type where callers name it differently.
/// </summary>
public static class RewardType
{
    public const int NONE = 0;
    public const int REWARD_COIN = 1, KULU = 1, COIN = 1, REWARDTYPE_MONEY = 1;
    public const int REWARD_BUTTER = 2, BUTTER = 2, BOOKS = 2, REWARDTYPE_BUTTER = 2;
    public const int REWARD_GEM = 3, E_DIAMOND = 3, DIAMOND = 3;
    public const int UNLOCK_SICKROOM = 5;                                   // target: sickroom id
    public const int UNLOCK_TRAIING = 6;                                    // target: training id
    public const int UNLOCK_DIALOG = 7, MEDAL = 7, KIT_PACK = 7;            // target: text shown
    public const int SLOT_INCREASE = 8, REWARDTYPE_DOCTORLIMT = 8;
    public const int UNLOCK_HIRE_TYPE = 9;                                  // target: hire type id

    // tickets
    public const int RECRUIT_TICKET = 10, SpringFestivalRedPocket = 10, REWARDTYPE_TICKET_ZHONGPINGQI = 10;
    public const int SHORT_SLEEP_TICKET = 11, VipReward = 11, REWARDTYPE_XIAOSHOUQI = 11;
    public const int LONG_SLEEP_TICKET = 12, FastWorkSkillBook = 12, REWARDTYPE_TICKET_DASHOUQI = 12;
    public const int SHORT_HARVEST_TICKET = 13, FastFoodDrinksSkillBook = 13, REWARDTYPE_TICKET_SHOUHU = 13;
    public const int LONG_HARVEST_TICKET = 14, DexandSkillBook = 14, REWARDTYPE_TICKET_YAOXIU = 14;
    public const int EXPAND_DOCTOR_LIMIT_TICKET = 15, WarmUpBook = 15, REWARDTYPE_TICKET_MEIRONG = 15;
    public const int BEGGAR_TICKET = 16, ChristmasReward = 16, REWARDTYPE_TICKET_QIGUAN = 16;

    public const int NO_AD = 17, REWARDTYPE_REMOVEAD = 17;
    public const int UNLOCK_CHAT = 18, REWARDTYPE_ADUP = 18;
    public const int SPECIAL_DOCTOR = 19, DOCTOR = 19, REWARDTYPE_DOCTOR = 19;   // target: doctor id
    public const int NEW_DEAL = 20;
    public const int UNLOCK_SPY = 21;
    public const int UNLOCK_TIMELINE = 22;
    public const int UNLOCK_URGENCY = 23;
    public const int UNLOCK_MAP_REGION = 24;
    public const int UPGRADE_SCANNER = 25, AotuDoctor = 25;
    public const int SPECIAL_DOCTOR_RANDOM = 26, Theme = 26;                // count: rarity
    public const int RESET_TICKET = 27, FakeGemReward = 27, REWARDTYPE_TICKET_CAISE = 27;
    public const int RENAME_TICKET = 28, KingKongActiveGift = 28, REWARDTYPE_TICKET_GUANMU = 28;
    public const int UNLOCK_PACK3_ITEM = 29, GIFT_PACK = 29;                // target: IAP product id
    public const int UNLOCK_CLOTHING = 30, Outfit = 30;                     // target: clothing group id
    public const int UNLOCK_FACE = 31, Face = 31;                           // target: face id
    public const int UNLOCK_CAN = 32, Garnish = 32;                         // target: garnish item id
    public const int SPECIAL_DOCTOR_FREE_10 = 33;
    public const int TICKET_STUB = 34;

    // books and fruits raising a doctor's popularity, intellect, strength
    public const int POPULAR_SCROLL_SMALL = 35, POPULAR_SCROLL_MID = 36, POPULAR_SCROLL_BIG = 37;
    public const int INTELLEGENT_SCROLL_SMALL = 38, INTELLEGENT_SCROLL_MID = 39, INTELLEGENT_SCROLL_BIG = 40;
    public const int STRENGTH_SCROLL_SMALL = 41, STRENGTH_SCROLL_MID = 42, STRENGTH_SCROLL_BIG = 43;
    public const int POPULAR_FRUIT = 44, INTELLECT_FRUIT = 45, STRENGTH_FRUIT = 46;

    public const int REWARD_CLOTHING_DOCTOR_TICKET = 47;
    public const int PATIENT_GIFT = 48;                                     // target: collectible gift id
    public const int UNLOCK_BEGGAR_NOTE = 49;
    public const int POPULAR_MOONCAKE = 50, INTELLECT_MOONCAKE = 51, STRENGTH_MOONCAKE = 52;

    // east world: puzzle pieces, city unlock, doctors, volunteer tickets
    public const int MATERIAL_REWARD_SMALL = 53;                            // count: puzzle (random piece)
    public const int MATERIAL_REWARD_MIDDLE = 54, LT_PUZZLE_PIECE = 54;     // count: puzzle, target: piece number
    public const int MATERIAL_REWARD_BIG = 55;                              // count: city id
    public const int SPECIAL_DOCTOR_RANDOM_PROP = 56;
    public const int VOLUNTEER_TICKET_SMALL = 57, VOLUNTEER_TICKET_MIDDLE = 58, VOLUNTEER_TICKET_BIG = 59;

    // statue blueprints and materials (EastStatueDroppedVO)
    public const int MATERIAL_DROP_BLUE_PRINT_PIECE_1 = 60, MATERIAL_DROP_BLUE_PRINT_PIECE_2 = 61, MATERIAL_DROP_BLUE_PRINT_PIECE_3 = 62;
    public const int MATERIAL_DROP_BLUE_PRINT_PIECE_4 = 63, MATERIAL_DROP_BLUE_PRINT_PIECE_5 = 64, MATERIAL_DROP_BLUE_PRINT_PIECE_6 = 65;
    public const int MATERIAL_DROP_MATERIAL_ROCK = 66, MATERIAL_DROP_MATERIAL_WOOD = 67, MATERIAL_DROP_MATERIAL_METAL = 68;
    public const int MATERIAL_DROP_MATERIAL_JADE = 69, MATERIAL_DROP_MATERIAL_NANMU = 70, MATERIAL_DROP_MATERIAL_JEWEL = 71;
    public const int MATERIAL_DROP_MATERIAL_SUCKER = 72, MATERIAL_DROP_MATERIAL_HAIR = 73, MATERIAL_DROP_MATERIAL_FLUID = 74;
    public const int MATERIAL_DROP_MATERIAL_COLORFUL_CLASS = 75;
    public const int MATERIAL_DROP_MATERIAL_PAINT_WHITE = 76, MATERIAL_DROP_MATERIAL_PAINT_BLACK = 77, MATERIAL_DROP_MATERIAL_PAINT_RED = 78;
    public const int MATERIAL_DROP_MATERIAL_PAINT_YELLOW = 79, MATERIAL_DROP_MATERIAL_PAINT_BLUE = 80;

    public const int POPULAR_CHRISTMAS = 81, INTELLECT_CHRISTMAS = 82, STRENGTH_CHRISTMAS = 83;
    public const int CHRISTMAS_SOCK = 84;
    public const int POPULAR_CHOCOLATE = 86, HANDBAG = 86;

    // not a reward type: the money unit of Price for coins (ShowAdMediator spends coins with it)
    public const int Coin = 0;
}
