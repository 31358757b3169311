/// <summary>
/// 任务
/// </summary>
public static class Mission
{
    // 任务触发类型（MissionTriggerVO.m_type）
    public enum Content
    {
        BUY_IAP_ITEM = 15,      // 购买钻石，同 ProfileProxy.PurchaseDone
    }
}
