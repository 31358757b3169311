/// <summary>
/// 系统的"自动旋转屏幕"开关（Android 插件）。这台设备没有这个设置，按关闭处理。
/// </summary>
public static class AndroidRotationLockUtil
{
	public static bool AllowAutorotation()
	{
		return false;
	}
}
