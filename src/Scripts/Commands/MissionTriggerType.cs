/// <summary>
/// 任务触发类型（MissionTriggerVO.m_type，MissionBoardVO.m_missions 的值）
/// 其它类型在代码里直接写数字：1 建造病房，4 雇用医生，5 解雇医生，10 抓间谍狗，12 乞丐交易，13/14 收获金币/黄油，15 购买钻石，16/17 秘书睡眠/收获，18 病房收入
/// </summary>
public static class MissionTriggerType
{
    public const int LevelUpRoom = 2;       // 升级病房
    public const int StartRecruit = 3;      // 开始招聘
    public const int TrainingDoctor = 6;    // 训练医生
    public const int TimelineEvent = 11;    // 解锁故事节点
    public const int COIN = 13;             // 收获金币（掉落拾取也算）
    public const int BUTTER = 14;           // 收获黄油
    public const int SICK_JOKE = 19;        // 看一个新的冷笑话
    public const int FriendsInPark = 20;    // 扫描好友的医生
    public const int PlayStoryNode = 21;    // 扫描故事节点二维码
}
