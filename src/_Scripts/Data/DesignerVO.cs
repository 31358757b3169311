/*
 * Declares the game's configuration, save and message value objects. Most classes are plain field
 * holders, while a few carry parsing or lookup logic. Every TryParse here treats a null or empty
 * string as success with a null result, so callers must null-check even when it returns true.
 * Three of them split on '-' and resolve the first piece through GameEnums.TryParse, keeping its
 * m_value. RewardVO finds icons through RewardTextHelper.AtlasAndSprite, indexed by reward type,
 * and builds localized name templates with a {0} slot that GetUsageString fills with m_count.
 * IapItemVO and DiscountVO keep counts in ObscuredInt fields, and DiscountVO asks a remote config
 * proxy for its served gem count.
 */
using System;
using UnityEngine;

/// <summary>
/// 作家信息
/// </summary>
public class DesignerVO
{
    public string m_id;
    /// <summary>
    /// Localized name; the same LabelString type is used for every display text in these records.
    /// </summary>
    public LabelString m_desinerName;
    public string m_icon;
    public LabelString m_desc;
}

/// <summary>
/// Purchasable decoration item record, carrying price, preview and prefab data, unlock level and
/// the designer it belongs to.
/// </summary>
public class ItemGarnishVO
{
    //基本信息
    public string m_id;
    public LabelString m_displayName;

    //价格信息
    public int m_coinCost;
    public int m_gemCost;

    //游戏中表现
    public string m_previewImg;
    public string m_prefabName;
    /// <summary>
    /// Footprint size as an integer; nothing here constrains its range.
    /// </summary>
    public int m_size;
    public int m_unlockLevel;
    public string m_music;

    //设计师科技模块
    public string m_designerID;
    public string m_unlockSwitch;
};

/// <summary>
/// Like ItemGarnishVO, but it carries an image set in place of a prefab, size and music.
/// </summary>
public class ReplaceableGarnishVO
{
    //基本信息
    public string m_id;
    public LabelString m_displayName;

    //价格信息
    public int m_coinCost;
    public int m_gemCost;

    //游戏中表现
    public string m_previewImg;
    /// <summary>
    /// Image names the item can switch between; the array is not length-checked here.
    /// </summary>
    public string[] m_imageSet;
    public int m_unlockLevel;

    //设计师科技模块
    public string m_designerID;
    public string m_unlockSwitch;
};

/// <summary>
/// Serializable so Unity can show and store it; m_sicks holds ids of the sicknesses grouped under
/// this classification.
/// </summary>
[System.Serializable]
public class ClassificationVO
{
    public string m_id;
    public LabelString m_displayName;
    public LabelString m_profileText;
    public string[] m_sicks;
}

/// <summary>
/// Decoration footprint in grid units together with the prefab that draws it.
/// </summary>
[System.Serializable]
public class DecorationVO
{
    public int m_width;
    public int m_height;
    public string m_prefabName;

    /// <summary>
    /// Empty footprint: zero width and height and no prefab, so a consumer sees an unset
    /// decoration.
    /// </summary>
    public DecorationVO()
    {
        m_width = 0;
        m_height = 0;
        m_prefabName = null;
    }
    /// <summary>
    /// Copies width, height and prefab name into the fields; only those three values are stored.
    /// </summary>
    public DecorationVO(int wid, int hei, string prefabName, bool isBlock)
    {
        m_width = wid;
        m_height = hei;
        m_prefabName = prefabName;
    }
};

/// <summary>
/// Patient appearance record: prefab, four animation clip names for idle and walk facing up or
/// down, default face, texts and VIP interface settings.
/// </summary>
[System.Serializable]
public class PatientVO
{
    public string m_id;
    public string m_prefabName;
    public string m_animIdleDown;
    public string m_animIdleUp;
    public string m_animWalkDown;
    public string m_animWalkUp;
    public int m_defaultFace;
    public LabelString m_displayName;

    public LabelString m_starInfo;
    public LabelString m_raceInfo;
    public LabelString m_describe;

    //VIP病人界面用的配置
    public float m_vipProbability;
    public string m_machineName;
    public string m_liteHead;
    public string m_liteHeadVIP;

    //礼物
    public string m_collectibleGiftID;
};

/// <summary>
///触屏问诊器提问问题
/// </summary>
[System.Serializable]
public class QuestionaireQuestVO
{
    /// <summary>
    /// One questionnaire question with three answer texts, each paired with an integer effect value
    /// in the matching m_choise*Affect field.
    /// </summary>
    public string m_id;
    public string m_question;
    public string m_choiseA;
    public string m_choiseB;
    public string m_choiseC;

    /// <summary>
    /// Effect value applied when answer A is picked; B and C follow the same pattern.
    /// </summary>
    public int m_choiseAAffect;
    public int m_choiseBAffect;
    public int m_choiseCAffect;
};

/// <summary>
///触屏问诊器诊断问题
/// </summary>
[System.Serializable]
public class QuestionaireSickVO
{
    /// <summary>
    /// Diagnosis entry: the question ids asked for it and the treatment texts recommended.
    /// </summary>
    public string m_id;
    public string m_name;
    public string[] m_questIDs;
    public string[] m_treatmentRecommendations;
};

/// <summary>
///病的信息
/// </summary>
[System.Serializable]
public class SickVO
{
    //基本信息
    public string m_id;
    public LabelString m_displayName;
    public LabelString m_describe;
    /// <summary>
    /// Id of the patient record that carries this sickness, matching PatientVO.m_id.
    /// </summary>
    public string m_patientID;
    public LabelString m_initTalk;

    //游戏计算用（个体差异）
    public int m_skillExpFamiliar;
    public int m_skillExpAdept;
    public int m_skillExpSpecialist;
    public float m_misdiagnosisRate;
    /// <summary>
    /// Range arrays for day and night; the two-element min/max shape is not enforced here.
    /// </summary>
    public float[] m_dayADRange;
    public float[] m_nightADRange;
    /// <summary>
    /// Amount taken off per second; applied by code outside this class.
    /// </summary>
    public float m_adReducePresecond;
}

/// <summary>
/// 病房任务数据结构
/// </summary>
[System.Serializable]
public class SickroomMissionVO
{
    /// <summary>
    /// Mission slot tags and mission kinds; m_missionType holds a kind value taken from the parsed
    /// GameEnums.
    /// </summary>
    public const int TYPE_A = 0, TYPE_B = 1, TYPE_C = 2;
    // the numbers ClickPatientCmd and OperateSickroomMediator.setMissionLabel read
    public const int SET_DOCTOR = 0, SET_GOOD_AT_DOCTOR = 1, REQUEST_VIP_DONATION = 2, UPGRADE_TO_SPOT_X = 3, CURE_X_SICKMEN = 4;
    public int m_missionType;
    /// <summary>
    /// Target number of the mission, taken from the text after the dash, or 0 when none is given.
    /// </summary>
    public int m_value;

    /// <summary>
    /// 任务字符串转化为Mission
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static bool TryParse(string s, out SickroomMissionVO result)
    {
        // Empty input counts as success with a null result, so a sickroom may have no mission in
        // that slot.
        if (string.IsNullOrEmpty(s))
        {
            result = null;
            return true;
        }
        result = new SickroomMissionVO();
        // Expected form is type or type-value; for example "X-3" gives a type piece "X" and
        // m_value 3.
        string[] temp = s.Split('-');
        string temp0 = temp[0];

        //任务目标值
        if (temp.Length >= 2)
        {
            // int.Parse throws a FormatException when the second piece is not a whole number, so
            // bad numbers fail loudly instead of returning false.
            result.m_value = int.Parse(temp[1]);
        }
        else
        {
            result.m_value = 0;
        }

        // The value is read before the type, so on false the result is still a filled object with
        // m_value set and m_missionType left at 0.
        GameEnums type;
        if (GameEnums.TryParse(temp0, out type))
        {
            // Stores only the integer m_value of the GameEnums, not the enum object.
            result.m_missionType = type.m_value;
            return true;
        }
        return false;
    }
}

/// <summary>
/// 房间解锁条件
/// </summary>
[System.Serializable]
public class SickroomUnlockVO
{
    /// <summary>
    /// Selects which id field is used: 1 means m_leafId is set, any other number fills m_eventId.
    /// </summary>
    public int m_unlockType;
    public string m_leafId;
    public string m_eventId;

    /// <summary>
    /// 任务字符串转化为Mission
    /// </summary>
    public static bool TryParse(string s, out SickroomUnlockVO result)
    {
        // Strings shorter than three characters, such as "1-", are treated like empty ones and
        // give true with a null result, meaning no unlock condition.
        if (string.IsNullOrEmpty(s) || s.Length < 3)
        {
            result = null;
            return true;
        }
        // Expected form is type-id; for example "1-L3" gives type 1 and leaf id "L3", while "2-E7"
        // gives type 2 and event id "E7".
        string[] fieldValues = s.Split('-');
        // int.Parse throws on a non-numeric type, so this method returns false on no path.
        int unlockType = int.Parse(fieldValues[0]);
        string leafId = fieldValues[1];
        SickroomUnlockVO myResult = new SickroomUnlockVO();
        myResult.m_unlockType = unlockType;
        // Only one of m_leafId and m_eventId is set for a given condition; the other stays null.
        if (unlockType == 1)
        {
            myResult.m_leafId = leafId;
        }
        else
        {
            myResult.m_eventId = leafId;
        }
        result = myResult;
        return true;
    }
}

/// <summary>
///病房信息
/// </summary>
[System.Serializable]
public class SickroomVO
{
    //住院信息
    public string m_id;
    /// <summary>
    /// Name of the sickness treated in this room.
    /// </summary>
    public string m_sickName;
    public LabelString m_displayName;

    //治疗信息
    public float m_workingTime;
    public float m_minTherapyTime;
    public float m_baseMaxTherapyTime;
    public float m_growMaxTherapyTime;

    //建造升级信息
    public int m_buildingCoin;
    public float m_buildingTime;
    public int m_repairCoin;
    public float m_repairTime;
    /// <summary>
    /// Four upgrade costs and four upgrade times, one pair per level step, kept as separate fields
    /// instead of arrays.
    /// </summary>
    public int m_upgradeCost1;
    public int m_upgradeCost2;
    public int m_upgradeCost3;
    public int m_upgradeCost4;
    public float m_upgradeTime1;
    public float m_upgradeTime2;
    public float m_upgradeTime3;
    public float m_upgradeTime4;

    //收益信息
    public float m_sickmanIncomeCoin;
    public float m_sickmanIncomeRP;
    public float m_damageProbability;

    /// <summary>
    /// Up to three missions, usually filled by SickroomMissionVO.TryParse; any of them may be null
    /// when the source text was empty.
    /// </summary>
    public SickroomMissionVO m_missionA;
    public SickroomMissionVO m_missionB;
    public SickroomMissionVO m_missionC;

    //满意值
    public int m_maxSatisfaction;

    public string m_iconSmall;
    //解锁方式
    public GameEnums m_unlockFunction;
}

/// <summary>
/// Pair of a count and its cost.
/// </summary>
public class TimeCostVO
{
    public int m_count;
    public int m_cost;
}

/// <summary>
/// 商店物品定义
/// 生产规则建议：
/// 金币基础转化率1：10，即，钻石买金币，价格获取1/10
/// 活动钻石转化率1：3，即，活力买钻石，价格获取1/3
/// </summary>
public class IapItemVO
{
    /// <summary>
    /// Product category tags stored in m_type.
    /// </summary>
    public const int TYPE_GEM = 0, TYPE_GIFTPACK = 1, TYPE_TIME_LIMITED = 2;
    public string m_sku = string.Empty;
    public int m_type;
    public string m_smsId = string.Empty;                //短信计费Id
    public double m_priceValue;
    public string m_currencyCode = "USD";      //美元
    public string m_currencySymbol = "$";           //美元符号
    /// <summary>
    /// 0 means no discount, 1 an important (gold) discount and 2 the largest (pink) discount.
    /// </summary>
    public int m_discountPram;                          //折扣商品参数 0为无折扣，1为重要折扣（金色），2为最大折扣（粉色）
    public string m_itemNameKey = string.Empty;          //物品NameKey，不是来自表格，而是来自 PurchasingManager
    public string m_itemDescKey = string.Empty;          //同上
    public string m_discountInfo = string.Empty;         //优惠信息
    public string m_discountID = string.Empty;           //优惠ID
    public string m_priceDisplay = string.Empty;           //显示价格

    /// <summary>
    /// Stored as an ObscuredInt from the CodeStage anti-cheat library, which keeps the value
    /// encoded in memory; the property converts to and from int implicitly.
    /// </summary>
    private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _paramInt;
    //商品参数 type=1:金币 type=2 钻石
    public int m_paramInt
    {
        get { return _paramInt; }
        set { _paramInt = value; }
    }

    /// <summary>
    /// Keeps the field initializers: USD, "$" and empty strings; m_priceDisplay stays empty until
    /// RefreshDesplayPrice is called.
    /// </summary>
    public IapItemVO() { }

    /// <summary>
    /// Sets the currency back to USD/"$" and the price to 0, then builds m_priceDisplay so a new
    /// item can be shown before a real store price arrives.
    /// </summary>
    public IapItemVO(string sku, int type, int paramInt = 0)
    {
        m_sku = sku;
        m_type = type;
        m_paramInt = paramInt;
        m_currencyCode = "USD";
        m_currencySymbol = "$";
        m_priceValue = 0;
        m_discountInfo = string.Empty;

        // Must run after m_priceValue and m_currencySymbol are set, since the display text is
        // built from both.
        RefreshDesplayPrice();
    }

    public void RefreshDesplayPrice()
    {
        // Arguments are swapped by the format indexes, so the symbol comes first: with "$" the
        // result is "$ " followed by the value as ChineseNumberConvert.ToNumber renders it with
        // argument 2. Call again after changing the price or symbol.
        m_priceDisplay = string.Format("{1} {0}", ChineseNumberConvert.ToNumber(m_priceValue, 2), m_currencySymbol);
    }
};

/// <summary>
/// 收集类礼物
/// </summary>
public class CollectibleGiftVO
{
    /// <summary>
    /// Collectible gift record linking a drop group, a drop chance and a rarity.
    /// </summary>
    public string m_id;                   // id
    public string m_icon;                 // icon
    public string m_droppedGroupId;       // 对应掉落组
    public float m_droppedPossibility;    // 掉落物品的概率
    public int m_dropRare;                // 稀有度

    //药丸
    public string m_pillID; //表示那个丢药丸的人给的礼物
    /// <summary>
    /// Weight of the pill gift; the in-file note caps it at 1000, which nothing here enforces.
    /// </summary>
    public int m_pillWeight; // 药丸权重，最大1000
};

/// <summary>
/// 掉落物品组
/// </summary>
public class DroppedGroupVO
{
    // 掉落物品组id
    public string m_id;

    // 固定掉落列表
    public DroppedItemSetVO[] m_fixedItems;

    // 掉落组1的掉落列表
    public DroppedItemSetVO[] m_group1Items;
    // 掉落组1的权重
    public int m_group1Weight;
    // 掉落组1的掉落数量
    public int m_group1DropCount;


    // 掉落组2的掉落列表
    public DroppedItemSetVO[] m_group2Items;
    // 掉落组2的权重
    public int m_group2Weight;
    // 掉落组2的掉落数量
    public int m_group2DropCount;

    // 掉落组3的掉落列表
    public DroppedItemSetVO[] m_group3Items;
    // 掉落组3的权重
    public int m_group3Weight;
    // 掉落组3的掉落数量
    public int m_group3DropCount;

    // 掉落组4的掉落列表
    public DroppedItemSetVO[] m_group4Items;
    // 掉落组4的权重
    public int m_group4Weight;
    // 掉落组4的掉落数量
    public int m_group4DropCount;

    // 掉落组5的掉落列表
    public DroppedItemSetVO[] m_group5Items;
    // 掉落组5的权重
    public int m_group5Weight;
    // 掉落组5的掉落数量
    public int m_group5DropCount;

    // 最大掉落数量
    public int m_maxDropCount;
};

/// <summary>
/// 掉落物品信息
/// </summary>
public class DroppedItemSetVO
{
    // id
    public string m_droppedItemId;
    // 掉落数量
    public int m_count;
    /// <summary>
    /// Parses "id:count"; for example "d01:3" gives id "d01" and count 3.
    /// </summary>
    public static bool TryParse(string s, out DroppedItemSetVO result)
    {
        // Empty input means no item and still counts as success.
        if (string.IsNullOrEmpty(s))
        {
            result = null;
            return true;
        }
        string[] temp = s.Split(':');
        // Anything but exactly one colon fails: "a:b:c" splits into three pieces and returns false
        // with a null result.
        if (temp == null || temp.Length != 2)
        {
            result = null;
            return false;
        }
        // The object is created before the count is parsed, so a bad count such as "d01:x" returns
        // false while result holds the id and a count of 0.
        result = new DroppedItemSetVO();
        result.m_droppedItemId = temp[0];
        int outTemp;
        if (int.TryParse(temp[1], out outTemp))
        {
            result.m_count = outTemp;
            return true;
        }
        return false;
    }
};

/// <summary>
/// 掉落物品
/// </summary>
public class DroppedItemVO
{
    // id
    public string m_id;
    // 显示名
    public LabelString m_desplayName;
    // 图标
    public string m_icon;
    // 奖励物品
    public RewardVO m_reward;
    // 掉落物品类型
    public GameEnums m_type;
    // 掉落物品参数
    public string m_pram;
};

//药丸
public class PillDiseaseVO
{
    /// <summary>
    /// Disease id that a pill can carry.
    /// </summary>
    public string m_id; //疾病ID
    public GameEnums m_type; //药丸类型
    public string m_icon; //图标
    /// <summary>
    /// Talk lines for the disease; the note says three clinical signs, which the array type does
    /// not enforce.
    /// </summary>
    public LabelString[] m_talks; //药丸对话，3个临床表现
}

//药丸，包函丢药丸的病人，对病人药丸疾病的权重，以及病人药丸疾病对话的权重
public class PillPatientVO
{
    public string m_id;                   //ID
    /// <summary>
    /// Patient ids allowed to carry the pill; m_weight is its share among them.
    /// </summary>
    public string[] m_patientID;          //症状携带者，生成的症状携带者应该在这些病人id范围内
    public int m_weight;                  //权重，在patient_id数组中的比例
    public string[] m_pillDiseaseID; //药品对应id
    /// <summary>
    /// Bounds for the total severity over all diseases produced.
    /// </summary>
    public int m_minSeverity;                      //总的严重性最小值是所有疾病的。
    public int m_maxSeverity;                     //总的严重性最大值
    public string m_dropGroupID;          //礼物ID
}

public class PillVO
{
    //基本信息
    public string m_id;
    public LabelString m_name;
    public LabelString m_desc;
    public string m_icon;    //一个药丸包装的图标

    //每一种都有为0时的权重
    public int m_noDisease; //无病多少概率
    public int m_spring;
    public int m_depression;
    public int m_hypocritical;
    public int m_subHealth;

    //此包药丸可触发多少个病
    public int m_minCount;
    public int m_maxCount;
};

/// <summary>
/// 成就配置
/// </summary>
public class AchievementSettingVO
{
    public string m_id;
    /// <summary>
    /// Name, description and platform id arrays, read alongside the progress values and rewards
    /// below.
    /// </summary>
    public LabelString[] m_displayNames;
    public LabelString[] m_describes;
    public string[] m_gamecenterID;
    public string[] m_googleplayID;

    // 进度说明
    public GameEnums m_missionType;
    /// <summary>
    /// Progress targets per level, used with m_missionType.
    /// </summary>
    public int[] m_missionValue;
    // 进度奖励
    public RewardVO[] m_rewards;
    public string m_icon;
};

/// <summary>
/// 满意度排行榜
/// </summary>
public class SatisfactionLeaderboardVO
{
    /// <summary>
    /// Band of values this row covers.
    /// </summary>
    public int m_minValue;
    public int m_maxValue;
    /// <summary>
    /// Value for the player and for twelve AI entries; m_displayRank is the rank shown.
    /// </summary>
    public int m_player;
    public int m_displayRank;
    public int m_ai1;
    public int m_ai2;
    public int m_ai3;
    public int m_ai4;
    public int m_ai5;
    public int m_ai6;
    public int m_ai7;
    public int m_ai8;
    public int m_ai9;
    public int m_ai10;
    public int m_ai11;
    public int m_ai12;
    public RewardVO[] m_rewards;
    /// <summary>
    /// Flag sent with the row; what it triggers is decided elsewhere.
    /// </summary>
    public bool m_push;
};

/// <summary>
/// 治愈数买排行榜
/// </summary>
public class SickLeaderboardVO
{
    /// <summary>
    /// Cure-count leaderboard row with the same player, twelve AI, reward and push layout as the
    /// satisfaction one minus the value band and rank.
    /// </summary>
    public int m_sickCount;
    public int m_player;
    public int m_ai1;
    public int m_ai2;
    public int m_ai3;
    public int m_ai4;
    public int m_ai5;
    public int m_ai6;
    public int m_ai7;
    public int m_ai8;
    public int m_ai9;
    public int m_ai10;
    public int m_ai11;
    public int m_ai12;
    public RewardVO[] m_rewards;
    public bool m_push;
};

public class FlowerVO
{
    public string m_id;
    public LabelString m_displayName;
    /// <summary>
    /// Ids of the LeafVO pages under this flower.
    /// </summary>
    public System.Collections.Generic.List<string> m_leafs; //包含页
    public long m_maxPopulation;
};

public class LeafVO
{
    public string m_id;
    public LabelString m_displayName;
    public string m_icon;
    /// <summary>
    /// RP count and unlock rewards of the page; m_population is a long like the flower's maximum.
    /// </summary>
    public int m_rpCount;
    public RewardVO[] m_unlockRewards;
    public long m_population;
};

/// <summary>
/// 任务配置
/// </summary>
public class MissionBoardVO
{
    // 配置部分
    public string m_id;
    public LabelString m_displayName;
    /// <summary>
    /// Mission types paired with m_missionParams by position; preconditions pair with their
    /// parameters the same way.
    /// </summary>
    public GameEnums[] m_missions;
    public int[] m_missionParams;
    public RewardVO[] m_rewards;
    /// <summary>
    /// Id of the mission that follows this one.
    /// </summary>
    public string m_nextMission;
    public int m_timeLimit;
    public GameEnums[] m_preConditions;
    public int[] m_preConditionParams;
};


/// <summary>
///礼包
/// </summary>
public class GiftpackVO
{
    public string m_id;
    public bool m_enable;                                 //是否可用
    public LabelString m_dispalyName;                     //显示名字
    /// <summary>
    /// Random mode of the pack, descending or custom, kept as a GameEnums value.
    /// </summary>
    public GameEnums m_type;                              //随机类型 降序随机/自定义随机
    public RewardVO[] m_rewards;                          //包括的奖励
    /// <summary>
    /// Store id of the in-app purchase this pack is sold through.
    /// </summary>
    public string m_idIAP;                                //对应的iap
    public int m_param;                                   //闪耀时间
    /// <summary>
    /// Food ids tied to this pack.
    /// </summary>
    public string[] m_foods;                              //指定食物
    public string m_remoteSwitch;                         //远端开关
    /// <summary>
    /// Page the pack is listed on; m_reusable allows buying it more than once.
    /// </summary>
    public int m_page;                                    //显示在第几页
    public bool m_reusable;                               //可重复购买
};

/// <summary>
/// 红包内容
/// </summary>
public class RedPacketVO
{
    // 类型
    public string m_id;
    // 道具
    public RewardVO m_reward;
    // 权重
    public int m_weight;
}

[System.Serializable]
public class RewardVO
{
    /// <summary>
    /// Shortcuts to RewardType values, so callers can use RewardVO.TYPE_GEM and similar names.
    /// </summary>
    public const int TYPE_GEM = RewardType.REWARD_GEM, TYPE_BUTTER = RewardType.BUTTER;
    public const int TYPE_CLOT = RewardType.UNLOCK_CLOTHING, TYPE_FACE = RewardType.UNLOCK_FACE, TYPE_ITEM = RewardType.Garnish;
    // daily bonus kinds that no reward of this game's data has
    public const int TYPE_RAND_BABY = 91, TYPE_RAND_GOOD_BABY = 92, TYPE_RAND_ULTIMATE_BABY = 93, TYPE_RAND_PREFERRED_BABY = 94;
    public const int TYPE_SPECIFIED_SUPER_BABY = 95, TYPE_GOD_BABY = 96, TYPE_REAGENT = 97, TYPE_ALL_REAGENT = 98;
    public const int TYPE_EQUIP_SUIT_PACKAGE = 99, TYPE_BABYCUBE = 100;
    /// <summary>
    /// Index into RewardTextHelper.AtlasAndSprite and the case key for the name and usage lookups.
    /// </summary>
    public int m_rewardType;
    public int m_count;
    /// <summary>
    /// Target text for types that name a thing instead of a count, such as unlocks or a patient
    /// gift.
    /// </summary>
    public LabelString m_target;               //目标NPC或者礼物

    /// <summary>
    /// 明确声明默认构造，用于序列化等场景。
    /// </summary>
    public RewardVO()
    { }

    /// <summary>
    /// The string target is turned into a LabelString through its explicit conversion, so names can
    /// be given as plain strings.
    /// </summary>
    public RewardVO(int type, int count, string target = null)
    {
        m_rewardType = type;
        m_count = count;
        m_target = (LabelString)target;
    }


    /// <summary>
    /// 为设计方面配置，整理的一套解析复杂信息获得Reward的方法,用在随机播片
    /// 任务系统也会配置Reward字段，但那部分是表格配置，不属于设计师配置系统，故在表格转化时直接对4列进行操作
    /// </summary>
    public static bool TryParse(string s, out RewardVO result)
    {
        // Empty input means no reward and counts as success with a null result.
        if (string.IsNullOrEmpty(s))
        {
            result = null;
            return true;
        }
        // Expected form is type or type-payload; the payload is a count or a target depending on
        // the type.
        string[] temp = s.Split('-');

        //根据type字符串取得Reward类型
        result = new RewardVO();
        var temp0 = temp[0];
        GameEnums type;
        if (GameEnums.TryParse(temp0, out type))
        {
            // Keeps only the integer value of the resolved GameEnums.
            result.m_rewardType = type.m_value;

            //普通类型字符串配置是[字符串,数量(默认1)]组成，如果数字小于1，都默认赋予1， 是类型的需要自己采值
            if (temp.Length >= 2)
            {
                // These unlock and gift types carry a name after the dash, so the second piece
                // goes to m_target and m_count stays 0.
                if (result.m_rewardType == RewardType.UNLOCK_SICKROOM ||
                    result.m_rewardType == RewardType.UNLOCK_DIALOG ||
                    result.m_rewardType == RewardType.UNLOCK_TRAIING ||
                    result.m_rewardType == RewardType.UNLOCK_HIRE_TYPE ||
                    result.m_rewardType == RewardType.SPECIAL_DOCTOR ||
                    result.m_rewardType == RewardType.UNLOCK_CLOTHING ||
                    result.m_rewardType == RewardType.UNLOCK_FACE ||
                    result.m_rewardType == RewardType.UNLOCK_CAN ||
                    result.m_rewardType == RewardType.UNLOCK_PACK3_ITEM ||
                    result.m_rewardType == RewardType.PATIENT_GIFT)
                {
                    // 字符型
                    result.m_target = (LabelString)temp[1];
                }
                else
                {
                    // Any other type takes a count, e.g. "X-5" gives m_count 5; int.Parse throws
                    // on a non-number instead of returning false.
                    result.m_count = int.Parse(temp[1]);
                }
            }
            return true;
        }
        // On false the result is a fresh RewardVO with type and count at 0, not null.
        return false;
    }

    /// <summary>
    /// 根据m_rewardType获得道具的类型参数
    /// </summary>
    public void GetIcon(out string sprite, out string atlas)
    {
        // Clears both outputs first so every path returns defined strings.
        atlas = string.Empty;
        sprite = string.Empty;
        // Types past the table end get the "UIAtlas" atlas and a readable "unknown reward type N"
        // sprite name instead of an index error.
        if (m_rewardType >= RewardTextHelper.AtlasAndSprite.Length)
        {
            atlas = "UIAtlas";
            sprite = "unknown reward type " + m_rewardType;
            return;
        }
        string srsStr = RewardTextHelper.AtlasAndSprite[m_rewardType];
        // Entries are "atlas:sprite"; for type 10 the entry "UIAtlas:ticket_zpq" gives atlas
        // "UIAtlas" and sprite "ticket_zpq".
        string[] sas = srsStr.Split(':');
        // Empty entries split into one piece, so a type such as 0 with "" ends here with the same
        // unknown fallback.
        if (sas.Length != 2)
        {
            atlas = "UIAtlas";
            sprite = "unknown reward type " + m_rewardType;
            return;
        }
        atlas = sas[0];
        sprite = sas[1];
    }

    //取得道具名
    public string GetNameString()
    {
        // Separator between a label and "+{0}"; East Asian languages drop it, so the English form
        // is "<label> +{0}" and the East Asian form "<label>+{0}".
        string space = " ";
        if (LocalizeMgr.SharedInstance.IsEastAsiaLanguage)
        {
            space = string.Empty;
        }
        // Returns a template, not final text: most branches leave a {0} slot that callers fill
        // with string.Format, as GetUsageString does.
        switch (m_rewardType)
        {
            case 1:         //金币
                // 增加万字适配，一个蹩脚的方法，不从根本上适配符号的问题，只能强制编辑翻译表达
                if (LocalizeMgr.SharedInstance.IsEastAsiaLanguage)
                {
                    // Coin template with no space before the coin name in East Asian languages.
                    return "{0}" + GameDefines.COIN_NAME;
                }
                else
                {
                    return "{0} " + GameDefines.COIN_NAME;
                }
            case 2:         //活力
                if (LocalizeMgr.SharedInstance.IsEastAsiaLanguage)
                {
                    // In East Asian languages a unit word comes between the number and the name.
                    return "{0}" + GameDefines.BUTTER_UNIT_NAME + GameDefines.BUTTER_NAME;
                }
                else
                {
                    return "{0} " + GameDefines.BUTTER_NAME;
                }
            case 3:         //钻石
                if (LocalizeMgr.SharedInstance.IsEastAsiaLanguage)
                {
                    return "{0}" + GameDefines.GEM_UNIT_NAME + GameDefines.GEM_NAME;
                }
                else
                {
                    return "{0} " + GameDefines.GEM_NAME;
                }
            // Ticket types return their localized name alone, with no {0} slot added here.
            case 10:        //张氏家庭券
                return Localization.Get("text_521");
            case 11:        //徐氏家庭券
                return Localization.Get("text_525");
            case 12:        //丁氏家庭券
                return Localization.Get("text_526");
            case 13:        //袁氏家庭券
                return Localization.Get("text_527");
            case 14:        //谁氏家庭券
                return Localization.Get("text_528");
            case 15:        //米氏家庭券
                return Localization.Get("text_530");
            case 16:        //沉氏家庭券
                return Localization.Get("text_533");
            // Type 47 shares the text of type 27.
            case 47:
            case 27:        //捐赠券
                return Localization.Get("text_634");
            case 28:        //黑心工人券
                return Localization.Get("text_635");

            // 果实礼包奖励
            case 34:
                // Stat item types build "<name>+{0}" so the amount follows the name.
                return Localization.Get("text_665") + space + "+{0}";
            case 35:
                return Localization.Get("item_popular_1") + space + "+{0}";
            case 36:
                return Localization.Get("item_popular_2") + space + "+{0}";
            case 37:
                return Localization.Get("item_popular_3") + space + "+{0}";
            case 38:
                return Localization.Get("item_intellect_1") + space + "+{0}";
            case 39:
                return Localization.Get("item_intellect_2") + space + "+{0}";
            case 40:
                return Localization.Get("item_intellect_3") + space + "+{0}";
            case 41:
                return Localization.Get("item_strength_1") + space + "+{0}";
            case 42:
                return Localization.Get("item_strength_2") + space + "+{0}";
            case 43:
                return Localization.Get("item_strength_3") + space + "+{0}";
            case 44:
                return Localization.Get("item_popular_fruit") + space + "+{0}";
            case 45:
                return Localization.Get("item_intellect_fruit") + space + "+{0}";
            case 46:
                return Localization.Get("item_strength_fruit") + space + "+{0}";
            case 50:
                return Localization.Get("item_popular_mooncake") + space + "+{0}";
            case 51:
                return Localization.Get("item_intellect_mooncake") + space + "+{0}";
            case 52:
                return Localization.Get("item_strength_mooncake") + space + "+{0}";

            case 54:
                return Localization.Get("rw_054");
            case 53:
                return Localization.Get("rw_053");
            case 55:
                return Localization.Get("rw_055");
            case 56:
                return Localization.Get("rw_056");

            // 夏日果实
            case 57:
                return Localization.Get("rw_057") + space + "+{0}";
            case 58:
                return Localization.Get("rw_058") + space + "+{0}";
            case 59:
                return Localization.Get("rw_059") + space + "+{0}";

            case 60:
                return Localization.Get("rw_060") + space + "+{0}";
            case 61:
                return Localization.Get("rw_061") + space + "+{0}";
            case 62:
                return Localization.Get("rw_062") + space + "+{0}";

            // The keys here do not follow the case numbers: 65 reads "rw_063" and 63 reads
            // "rw_065".
            case 65:
                return Localization.Get("rw_063") + space + "+{0}";
            case 64:
                return Localization.Get("rw_064") + space + "+{0}";
            case 63:
                return Localization.Get("rw_065") + space + "+{0}";
            case 66:
                return Localization.Get("rw_066") + space + "+{0}";
            case 67:
                return Localization.Get("rw_067") + space + "+{0}";
            case 68:
                return Localization.Get("rw_068") + space + "+{0}";
            case 69:
                return Localization.Get("rw_069") + space + "+{0}";
            case 70:
                return Localization.Get("rw_070") + space + "+{0}";
            case 71:
                return Localization.Get("rw_071") + space + "+{0}";
            case 72:
                return Localization.Get("rw_072") + space + "+{0}";
            case 73:
                return Localization.Get("rw_073") + space + "+{0}";
            case 74:
                return Localization.Get("rw_074") + space + "+{0}";
            case 75:
                return Localization.Get("rw_075") + space + "+{0}";
            case 76:
                return Localization.Get("rw_076") + space + "+{0}";
            case 77:
                return Localization.Get("rw_077") + space + "+{0}";
            case 78:
                return Localization.Get("rw_078") + space + "+{0}";
            case 79:
                return Localization.Get("rw_079") + space + "+{0}";
            case 80:
                return Localization.Get("rw_080") + space + "+{0}";
            case 81:
                return Localization.Get("item_popular_christmas") + space + "+{0}";
            case 82:
                return Localization.Get("item_intellect_christmas") + space + "+{0}";
            case 83:
                return Localization.Get("item_strength_christmas") + space + "+{0}";
            case 86:
                return Localization.Get("item_popular_chocolate") + space + "+{0}";

            // Unlisted types get a fixed English placeholder that still has a {0} slot.
            default:
                return "UnknowItem +{0}";
        }
    }

    //取得道具用途
    public string GetUsageString()
    {
        // Counted items get their name template filled with m_count, and stat items get one shared
        // usage text.
        switch (m_rewardType)
        {
            case 47:
            case 10:        //收入提高*15%
            case 11:        //收入提高*20%
            case 12:        //收入提高*25%
            case 13:        //收入提高*30%
            case 14:        //收入提高*35%
            case 15:        //收入提高*20%
            case 16:        //收入提高*20%
            case 1:
            case 2:
            case 3:
            case 27:
            case 28:
                // For the currency types this yields text such as "5 " plus the coin name in
                // English; for ticket types the result depends on the localized text.
                return String.Format(GetNameString(), m_count);
            // 果实礼包奖励
            case 35:
            case 36:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 44:
            case 45:
            case 46:
            case 50:
            case 51:
            case 52:
            case 81:
            case 82:
            case 83:
            case 86:
                // Every stat item shares the same usage text, whatever its amount.
                return Localization.Get("usage_001");

            default:
                // Types not listed, including 34 which has a name, get "UnknowItem".
                return "UnknowItem";
        }
    }
}

//对应在UI中设置的LocalizeText
public class RewardTextHelper
{
    /// <summary>
    /// 参数需严格对应m_rewardType项
    ///  ["atlas", "sprite"]	
    /// </summary>
    public static string[] AtlasAndSprite = new[] { "", "UIAtlas:icon_money", "UIAtlas:icon_butter", "UIAtlas:can",
                                    "", "UIAtlas:lock2", "", "", 
                                    "UIAtlas:icon_doctor_limit", "", "UIAtlas:ticket_zpq", "UIAtlas:ticket_xsq", 
                                    "UIAtlas:ticket_dsq", "UIAtlas:ticket_shq", "UIAtlas:ticket_xunshiq", "UIAtlas:ticket_meq", 
                                    "UIAtlas:ticket_qgq", "UIAtlas:icon_removeAD", "UIAtlas:icon_adUp", "EastWorldAtlas:doctor_sp", 
                                    "UIAtlas:make", "UIAtlas:lock2", "UIAtlas:lock2", "UIAtlas:lock2", 
                                    "UIAtlas:lock2", "UIAtlas:make", "", "UIAtlas:ticket_csq",
                                    "UIAtlas:ticket_gmq", "", "UIAtlas:ticket_fzq", "", 
                                    "", "", "UIAtlas:piaozi_small", "UIAtlas3:book_sw_1",
                                    "UIAtlas3:book_sw_2", "UIAtlas3:book_sw_3", "UIAtlas3:book_IQ_1", "UIAtlas3:book_IQ_2", 
                                    "UIAtlas3:book_IQ_3", "UIAtlas3:book_HP_1", "UIAtlas3:book_HP_2", "UIAtlas3:book_HP_3", 
                                    "UIAtlas3:声望果实","UIAtlas3:智力果实","UIAtlas3:体力果实", "UIAtlas3:ticket_fzq",
                                    "", "", "UIAtlas3:HairyCrabs","UIAtlas3:OsmanthusSpirits", 
                                    "UIAtlas3:MoonCake", "EastWorldAtlas:3", "EastWorldAtlas:3", "EastWorldAtlas:Community", 
                                    "EastWorldAtlas:doctor_unlock", "EastWorldAtlas:ticket_assist1", "EastWorldAtlas:ticket_assist2", "EastWorldAtlas:ticket_assist3", 
                                    "EastWorldAtlas:buleprint1", "EastWorldAtlas:buleprint2", "EastWorldAtlas:buleprint3", "EastWorldAtlas:buleprint4", 
									"EastWorldAtlas:buleprint5","EastWorldAtlas:buleprint6", "EastWorldAtlas:material_rock", "EastWorldAtlas:material_wood", 															
									"EastWorldAtlas:material_metal", "EastWorldAtlas:material_marble", "EastWorldAtlas:material_nanmu", "EastWorldAtlas:material_jewelry", 
									"EastWorldAtlas:material_tentacle", "EastWorldAtlas:material_hair", "EastWorldAtlas:material_mucus", "EastWorldAtlas:material_glass", 
									"EastWorldAtlas:material_paint1", "EastWorldAtlas:material_paint2", "EastWorldAtlas:material_paint3", "EastWorldAtlas:material_paint4", 
									"EastWorldAtlas:material_paint5", "UIAtlas3:snow", "UIAtlas3:mistletoe", "UIAtlas3:turkey",
									"", "EastWorldAtlas:Community","UIAtlas3:chocolate"};
}
/// <summary>
/// 段子
/// </summary>
public class SickJokeVO
{
    /// <summary>
    /// Joke text record.
    /// </summary>
    public string m_id;
    public LabelString m_joke;
};

//剧情对话内容
public class StoryNodeVO
{
    // 剧情对话配置
    public string m_id;
    public LabelString m_displayName;
    public GameEnums m_type;
    /// <summary>
    /// Conditions that decide when the node appears; m_weight is its weight among candidates.
    /// </summary>
    public StoryPreConditionVO[] m_preConditions;
    public int m_weight;
    public LabelString m_title;
    public LabelString m_text;
    /// <summary>
    /// 根据节点类型取得图标名，中文以外的语言使用英文图标
    /// </summary>
    public string GetIconName()
    {
        // Six types switch to an "-eng" icon when Localization.language is not "PRC"; diary,
        // letter, memory, newspaper, phone and photo share one icon in all languages.
        switch (m_type.m_value)
        {
            case 6:         //出生档案
                // For example type 6 gives "IconBirthFile" in the PRC language and
                // "IconBirthFile-eng" in any other.
                return (Localization.language == "PRC") ? "IconBirthFile" : "IconBirthFile-eng";
            case 7:         //死亡档案
                return (Localization.language == "PRC") ? "IconDeathFile" : "IconDeathFile-eng";
            case 8:         //日记
                return "IconDiary";
            case 0:         //档案
                return (Localization.language == "PRC") ? "IconFile" : "IconFile-eng";
            case 4:         //情书
                return (Localization.language == "PRC") ? "IconLoveLetter" : "IconLoveLetter-eng";
            case 3:         //信件
                return "IconLetter";
            case 1:         //婚姻档案
                return (Localization.language == "PRC") ? "IconMarriageFile" : "IconMarriageFile-eng";
            case 2:         //病历
                return (Localization.language == "PRC") ? "IconMedicalFile" : "IconMedicalFile-eng";
            case 11:        //回忆
                return "IconMemory";
            case 5:         //报纸
                return "IconNewspaper";
            case 9:         //电话
                return "IconPhone";
            case 10:        //照片
                return "IconPhoto";
            default:
                break;
        }
        // Unknown node types return an empty name.
        return string.Empty;
    }

    /// <summary>
    /// Same mapping as the PRC branch of GetIconName without the language switch, so prefabs do not
    /// change with language; unknown types return an empty string.
    /// </summary>
    public string GetPrefabName()
    {
        switch (m_type.m_value)
        {
            case 6:
                return "IconBirthFile";
            case 7:
                return "IconDeathFile";
            case 8:
                return "IconDiary";
            case 0:
                return "IconFile";
            case 4:
                return "IconLoveLetter";
            case 3:
                return "IconLetter";
            case 1:
                return "IconMarriageFile";
            case 2:
                return "IconMedicalFile";
            case 11:
                return "IconMemory";
            case 5:
                return "IconNewspaper";
            case 9:
                return "IconPhone";
            case 10:
                return "IconPhoto";
            default:
                break;
        }
        return string.Empty;
    }
};

public class StoryPreConditionVO
{
    /// <summary>
    /// GameEnums value of the condition; m_conditionNodeID names the node it refers to.
    /// </summary>
    public int m_preConditionType;
    public string m_conditionNodeID;
    /// <summary>
    /// 寻找节点条件字符串转化为VO
    /// </summary>
    /// <param name="s"> 【节点显示类型】-[条件节点ID] </param>
    /// <returns></returns>
    public static bool TryParse(string s, out StoryPreConditionVO result)
    {
        // Empty input means no condition and counts as success.
        if (string.IsNullOrEmpty(s))
        {
            result = null;
            return true;
        }
        result = new StoryPreConditionVO();
        // For example "X-N12" gives node id "N12"; without a dash the node id is string.Empty.
        string[] temp = s.Split('-');
        string temp0 = temp[0];
        if (temp.Length >= 2)
        {
            result.m_conditionNodeID = temp[1];
        }
        else
        {
            result.m_conditionNodeID = string.Empty;
        }

        // The node id is set first, so on false the result still holds it with a type of 0.
        GameEnums type;
        if (GameEnums.TryParse(temp0, out type))
        {
            result.m_preConditionType = type.m_value;
            return true;
        }
        return false;
    }
};

//剧情时间线
public class StoryTimeLineVO
{
    public string m_id;
    public LabelString m_displayName;
    /// <summary>
    /// Ids of the story nodes on this timeline.
    /// </summary>
    public string[] m_linkedNodes;

    #region 剧情时间后台配置
    // 剧情解锁钻石奖励
    public int m_gemReward = 0;
    // 沉浸任务类型
    public int m_type = 0;      //默认是0 受苦
    #endregion
}

/// <summary>
/// 手表糖尿病设备配置
/// </summary>
[System.Serializable]
public class WatchSickVO
{
    //基本信息
    public string m_id;
    /// <summary>
    /// One display name field per language instead of a LabelString.
    /// </summary>
    public string m_namePrc;
    public string m_nameRoc;
    public string m_nameEng;
    public string m_nameJp;
    public int m_buildCost;
    /// <summary>
    /// Upgrade costs and work times per level.
    /// </summary>
    public int[] m_upgradeCost;
    public int[] m_workTime;

    //产金币速度 金币/秒
    public float m_coinPerSecond;
    //掉糖果概率和掉落所需要的金币数量
    public float m_dropCanByCoinCount;
    public float m_canDropProbability;

    //掉苹果概率和掉落所需要的金币数量
    public float m_dropAppleByCoinCount;
    public float m_appleDropProbability;

    //设备动画
    public int m_animationID;
    //显示流水
    public int[] m_showIncome;
};

#region 成就
[System.Serializable]
public class AchievementVO
{
    public string m_id = string.Empty;

    /// <summary>
    /// Achievement type whose progress this entry records.
    /// </summary>
    public GameEnums m_missionType;

    // 当前水平
    public int level = 0;

    // 当前游戏模式下，同一成就类型下，最近获取的成就值
    public int countNum = 0;

    // 奖励情况
    public bool[] isRewarded = new bool[3];
};
#endregion

/// <summary>
/// 公告
/// </summary>
public class AfficheVO
{
    // 公告编号
    public int m_num = 0;
    // 公告内容
    public string m_text = string.Empty;
    // 图片地址
    public string m_imageUrl = null;
    // 奖励
    public RewardVO[] m_rewards = null;
    // 图片是否下载
    public Texture2D m_texture = null;
    // 发布时间
    public DateTime m_time = new DateTime();
    // 语言限制
    public string[] m_language = null;
    // 版本限制
    public string[] m_version = null;
};

/// <summary>
/// 商店折扣定义
/// 生产规则建议：
/// 金币基础转化率1：10，即，钻石买金币，价格获取1/10
/// 活动钻石转化率1：3，即，活力买钻石，价格获取1/3
/// </summary>
public class DiscountVO
{
    public string m_id;
    /// <summary>
    /// ObscuredInt from the CodeStage anti-cheat library; the constructor assigns an int through
    /// its implicit conversion.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_gemCount;
    public string m_iapSku;
    public int m_specialId;
    /// <summary>
    /// Cached remote config proxy, filled on first read of ServerGemCount.
    /// </summary>
    private RemoteConfigProxy m_pxRemote = null;

    public DiscountVO() { }

    public DiscountVO(string id, int gemCnt, string iapSku, int specialId = 0)
    {
        m_id = id;
        m_gemCount = gemCnt;
        m_iapSku = iapSku;
        m_specialId = specialId;
    }

    /// <summary>
    /// Looks up the remote number for this SKU, passing the local gem count with it.
    /// </summary>
    public int ServerGemCount
    {
        get
        {
            // The proxy is retrieved from GameFacade once and reused; if the retrieve or cast
            // gives null the next line throws a NullReferenceException.
            if (m_pxRemote == null)
                m_pxRemote = GameFacade.Instance.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;

            return m_pxRemote.GetNumParam1ToInt(m_iapSku, m_gemCount);
        }
    }
};

/// <summary>
/// 段子
/// </summary>
[System.Serializable]
public class ExSickJokeVO
{
    public string m_id;
    /// <summary>
    /// Joke text as a LocalizeText, unlike SickJokeVO which uses a LabelString.
    /// </summary>
    public LocalizeText m_joke;

    public ExSickJokeVO()
    {
    }

    /// <summary>
    /// Sets only the id; m_joke stays null until assigned.
    /// </summary>
    public ExSickJokeVO(string id)
    {
        this.m_id = id;
    }
};

/// <summary>
/// 手势信息
/// </summary>
public class GestureVO
{
    // 开始时间
    public float m_startTime;
    // 移动距离
    public Vector2 m_deltaMove;
};

/// <summary>
/// 根据行为参数
/// </summary>
public class MissionTriggerVO
{
    // 任务类型
    public int m_type;
    // 动作
    public string m_strParam;
    /// <summary>
    /// Each constructor sets the type and only the parameters it takes; the others keep null or 0.
    /// </summary>
    public int m_intParam;

    public MissionTriggerVO()
    {
    }

    public MissionTriggerVO(int type, string strParam)
    {
        m_type = type;
        m_strParam = strParam;
    }

    public MissionTriggerVO(int type, int intParam)
    {
        m_type = type;
        m_intParam = intParam;
    }

    public MissionTriggerVO(int type, int intParam, string strParam)
    {
        m_type = type;
        m_intParam = intParam;
        m_strParam = strParam;
    }
}

//助手信息
[System.Serializable]
public class SecretaryVO
{
    /// <summary>
    /// Helper record: task type, difficulty factor, monologue, cost and ticket slot.
    /// </summary>
    public int m_affair;                //助手的业务类型
    public float m_affairParam;         //助手的业务难度系数
    public LabelString m_desc;             //独白
    public Price m_price;               //花费
    public int m_ticketIndex;           //对应ticket的index
    public int m_animType;                  //助手工作的指向，向上，向下，向双方
    /// <summary>
    /// Gem cost from which a confirmation is asked first.
    /// </summary>
    public const float COST_TOOLTIP_SECRETARY = 100;   //钻石花费达到此值时先确认
    /// <summary>
    /// Wraps priceVal in a gem Price and turns desc into a LabelString; m_animType is not set here
    /// and stays 0.
    /// </summary>
    public SecretaryVO(int affair, float affairParam, float priceVal, string desc, int ticketIndex)
    {
        m_affair = affair;
        m_affairParam = affairParam;
        m_price = new Price(priceVal, Price.PriceType.GEM);
        m_desc = (LabelString)desc;
        m_ticketIndex = ticketIndex;

    }
};

/// <summary>
/// 交易记录
/// </summary>
public class TransactionVO
{
    // ios交易ID
    public string m_transactionId;
    // 道具id
    public string m_productId;
    // ios苹果收据
    public string m_receipt;

    /// <summary>
    /// Purchase record with the transaction id, product id and receipt; the receipt defaults to an
    /// empty string in the second constructor.
    /// </summary>
    public TransactionVO()
    {
    }

    public TransactionVO(string transactionId, string productId, string receipt = "")
    {
        m_transactionId = transactionId;
        m_productId = productId;
        m_receipt = receipt;
    }
}

/// <summary>
/// 账号绑定请求结果返回值
/// </summary>
public class BindingResultVO
{
    // 绑定请求是否成功
    // 在手机网络症状极差的情况下登录/绑定可能引发该错误返回值
    // 绑定本身大概率发送成功，在重登时，进行结果校验，进行冗余性操作，解决问题
    public bool m_success;
    // 绑定成功时的账号结果
    public string m_accountId;
    // 返回值为false时，对应的错误码（没有对应错误码时，结果返回空）
    public string m_errorCode;
    // 暂存错误数据
    public string m_detail;

    /// <summary>
    /// Default result is a success with empty account and error code; m_detail stays null.
    /// </summary>
    public BindingResultVO()
    {
        m_success = true;
        m_accountId = string.Empty;
        m_errorCode = string.Empty;
    }

    /// <summary>
    /// Error code empty and detail null; only the four-argument form sets m_detail.
    /// </summary>
    public BindingResultVO(bool success, string accountId)
    {
        m_success = success;
        m_accountId = accountId;
        m_errorCode = string.Empty;
    }

    public BindingResultVO(bool success, string accountId, string errorCode)
    {
        m_success = success;
        m_accountId = accountId;
        m_errorCode = errorCode;
    }

    public BindingResultVO(bool success, string accountId, string errorCode, string detail)
    {
        m_success = success;
        m_accountId = accountId;
        m_errorCode = errorCode;
        m_detail = detail;
    }
}

/// <summary>
/// 手表信息vo,通过该信息可以获得手表的各种信息
/// 同时应避免使用message1,message2,message3传递繁杂的信息，数据分类，合并，使信息使用方便，减少代码量
/// </summary>
public class WatchMsgVO
{
    /// <summary>
    /// Message id for a connect event; the parameterless constructor leaves m_id at 0, which equals
    /// CONNECT.
    /// </summary>
    public const int CONNECT = 0;
    public int m_id;
    public string m_data;
    public string m_time;
    public string m_deviceId;
    public WatchMsgVO()
    {

    }
    public WatchMsgVO(int id)
    {
        this.m_id = id;
    }
    /// <summary>
    /// Sets id and data only; time and device id stay null until assigned.
    /// </summary>
    public WatchMsgVO(int id, string data)
    {
        this.m_id = id;
        this.m_data = data;
    }
}
