/// <summary>
/// 招聘方式：19-01（StartRecruitCmd）通知的 Type
/// </summary>
public static class GameEvents
{
    public const string RECRUIT_USE_TICKET = "UseTicket";     // 用招聘券
    public const string RECRUIT_USE_MONEY = "UseMoney";       // 用金币或钻石（HireTypeVO.m_hireMoneyType）
    public const string RECRUIT_REGENERATE = "Regenerate";    // 重新生成候选人，高稀有度权重减半
}
