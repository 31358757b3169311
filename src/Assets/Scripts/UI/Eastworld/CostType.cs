/// <summary>
/// What an East shop item costs (EastShopItemVO.m_costType): a reward type.
/// </summary>
public static class CostType
{
    public const int Coin = RewardType.COIN;
    public const int ResearchPoint = RewardType.BUTTER;
    public const int Gem = RewardType.REWARD_GEM;
}
