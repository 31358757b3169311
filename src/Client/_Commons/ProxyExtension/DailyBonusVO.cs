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
        DailyBouns = new string[7];
    }
}
