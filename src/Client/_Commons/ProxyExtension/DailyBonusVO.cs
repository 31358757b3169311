using System;

/// <summary>
/// 每日签到奖励（存档数据）
/// </summary>
[Serializable]
public class DailyBonusVO
{
    // 7 天的奖励，每天一个 List<RewardVO> 的 JSON；远端配置 DailyBonus1..7 覆盖（ShopMediator）
    public string[] DailyBouns;

    public DailyBonusVO()
    {
        // 默认奖励: 第 1..7 天 (1 金币, 2 黄油, 3 钻石)
        DailyBouns = new string[] {
            "[{\"m_rewardType\":1,\"m_count\":100}]",
            "[{\"m_rewardType\":2,\"m_count\":5}]",
            "[{\"m_rewardType\":1,\"m_count\":200}]",
            "[{\"m_rewardType\":2,\"m_count\":10}]",
            "[{\"m_rewardType\":3,\"m_count\":1}]",
            "[{\"m_rewardType\":1,\"m_count\":500}]",
            "[{\"m_rewardType\":3,\"m_count\":5}]"
        };
    }
}
