/// <summary>
/// 面板控件查找
/// </summary>
public static class WidgetUtils
{
    /// <summary>
    /// Only forwards to the panel's own GetWidget; a null panel throws NullReferenceException
    /// before any lookup is made.
    /// </summary>
    public static T GetWidget<T>(TabPanel panel, string name)
    {
        return panel.GetWidget<T>(name);
    }
}
