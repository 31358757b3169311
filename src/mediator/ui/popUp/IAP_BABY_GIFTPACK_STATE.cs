/// <summary>
/// 礼包状态（GiftPackProxy.GetGiftPackStatus 的返回值）
/// </summary>
public enum IAP_BABY_GIFTPACK_STATE
{
    FINISH = 2,             // 条件已达成，可以领取
    FOR_COUNT_OVER = 3,     // 一次性礼包已领取
    DONE = 4,               // 月卡今天已领取
}
