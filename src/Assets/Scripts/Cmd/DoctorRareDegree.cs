/// <summary>
/// 医生稀有度（DoctorVO.m_rare，显示为 m_rare + 1 星；EPIC 的医生招来时自动锁定）
/// </summary>
public static class DoctorRareDegree
{
    public const int FRESHMAN = 0;
    public const int NORMAL = 1;
    public const int SUB_HERO = 2;
    public const int HERO = 3;      // SSR
    public const int EPIC = 4;      // SSSR
}
