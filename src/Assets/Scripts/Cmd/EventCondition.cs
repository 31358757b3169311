/// <summary>
/// 游戏事件的条件
/// </summary>
public static class EventCondition
{
    // 条件类型（GameEventConditionVO.m_conditionType，EventProxy.TriggerEvent 的 type）；1 为解锁地图区域
    public static class ConditionCategory
    {
        public const int UnlockSickroom = 2;    // 病房建造完成，target 为病房 ID
        public const int ScanSick = 3;          // 扫描出新病症，target 为 LeafVO 的 ID
    }
}
