/// <summary>
/// 价格单位（Price._unit）
/// </summary>
public static class CoinVO {
	/// <summary>
	/// Stored in Price._unit. GetLevelUpCost switches to Coin01 for the last upgrade.
	/// </summary>
	public const int Coin00 = 0;	// 金币
	public const int Coin01 = 1;	// 钻石
}
