// IapItemVO.m_type: what an IAP item gives (IAPProxy.processPurchasedItem: 0 gems, 1 gift pack, 2 discount)
public static class IapItemRewardType
{
    /// <summary>
    /// Same number as IapItemVO.TYPE_GEM. Both describe IapItemVO.m_type, so the two must stay
    /// equal.
    /// </summary>
    public const int GEM = 0;
}
