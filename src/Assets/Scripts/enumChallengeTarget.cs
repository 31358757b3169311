/// <summary>
/// 成就统计的任务触发类型（MissionTriggerVO.m_type），游戏中还没有发送者的类型取新编号
/// </summary>
public enum enumChallengeTarget
{
    NEW_DOCTOR = 4,             // HireDoctorCmd: 雇用医生
    PATIENT_TREATMEN = 28,      // 治好病人
    DOCTOR_ORDER = 29,          // 训斥医生
    SICKROOM = 30,              // 打扫/建造病房
    HOSPITAL_AD = 31,           // 投放医院广告
}
