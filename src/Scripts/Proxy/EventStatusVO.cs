using System;
using System.Collections.Generic;

/// <summary>
/// 游戏事件状态（存档数据）
/// </summary>
[Serializable]
public class EventStatusVO
{
    public string m_id;
    public int m_status;                //0 未激活，1 进行中，2 已结束
    /// <summary>
    /// One entry per active condition, in the order of m_activeConditions.
    /// </summary>
    public List<int> m_finishCount;     //各激活条件的完成次数
    public int m_overdueFinishCount;
    public int m_choosedReward;
}
