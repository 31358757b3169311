/// <summary>
/// 远程配置（RemoteConfigProxy）的参数名
/// </summary>
public static class RemoteConfigKeyDefines
{
    public const string RESET_DOCTOR_COST = "ResetDoctorCost";    // 重置自己的医生花费的钻石
}
