/// <summary>
/// ObjectPool 的层名
/// </summary>
public static class ViewPath
{
	/// <summary>
	/// Used as a string key, so spelling and case must match the pool's layer.
	/// </summary>
	public const string GameUI = "GameUI";
}
