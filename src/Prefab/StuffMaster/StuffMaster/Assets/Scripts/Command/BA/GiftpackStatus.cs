// 礼包状态（GiftPackProxy.GetGiftPackStatus）；另有 3 已领取，4 月卡今天已领，5 存根不够
public static class GiftpackStatus {
  /// <summary>
  /// Values 3 to 5 have no constants here; new statuses must avoid 1 to 5.
  /// </summary>
  public const int BUY = 1;       // IAP 礼包，未购买
  public const int FETCH = 2;     // 可以领取
}
