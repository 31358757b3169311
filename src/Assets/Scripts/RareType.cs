/// <summary>
/// 医生稀有度（DoctorVO.m_rare），数值同 DoctorRareDegree
/// </summary>
public enum RareType
{
    FRESHMAN = DoctorRareDegree.FRESHMAN,
    NORMAL = DoctorRareDegree.NORMAL,
    SUB_HERO = DoctorRareDegree.SUB_HERO,
    /// <summary>
    /// SUPER and HYPER reuse the HERO and EPIC numbers, 3 and 4.
    /// </summary>
    SUPER = DoctorRareDegree.HERO,
    HYPER = DoctorRareDegree.EPIC,
}
