/// <summary>
/// 飞向 HUD 的道具类型（BridgeProxy.DROP_ITEM_TYPE）
/// </summary>
public enum FlyObjType
{
	/// <summary>
	/// These numbers are the itemType values that CollectedItems.CollectTo compares against.
	/// </summary>
	Coin = 0,
	Rp = 1,
	Story = 2,
	Gift = 3
}
