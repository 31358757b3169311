/// <summary>
/// 剧情时间线类型（StoryTimeLineVO.m_type）
/// </summary>
public static class StoryTimeLineType
{
    /// <summary>
    /// Any m_type other than GUIDE or REWARD is drawn with this default style in
    /// TimelineMediator.setItem.
    /// </summary>
    public const int SUFFER = 0;    // 受苦（默认）
    public const int GUIDE = 1;     // 引导
    public const int REWARD = 2;    // 奖励
}
