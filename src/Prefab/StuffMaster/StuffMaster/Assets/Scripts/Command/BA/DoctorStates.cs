// 医生工作状态（DoctorVO.m_workingStatues）
public static class DoctorStates {
  /// <summary>
  /// These ints are stored in DoctorVO inside the save; changing one changes what saved doctors
  /// mean.
  /// </summary>
  public const int Idle = 0;      // 空闲
  public const int OutWork = 1;   // 东方世界出诊
  public const int Office = 2;    // 在病房工作
}
