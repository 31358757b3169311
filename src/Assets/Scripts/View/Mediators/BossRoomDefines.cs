/// <summary>
/// 远程配置的医生改名、重置花费（RemoteConfigProxy 参数名与默认钻石数）
/// </summary>
public static class RCHandler
{
    public const string RC_NAME_DOCTOR_RENAME_COST = "RenameDoctorCost";
    /// <summary>
    /// A float, though the cost is whole gems: a rename costs 200 gems when the remote config gives
    /// no value.
    /// </summary>
    public const float RC_DOCTOR_RENAME_COST_DEFAULT = 200;
    /// <summary>
    /// This key is defined in RemoteConfigKeyDefines, so changing that constant changes this lookup
    /// too.
    /// </summary>
    public const string RC_NAME_DOCTOR_RESET_COST = RemoteConfigKeyDefines.RESET_DOCTOR_COST;
    public const float RC_DOCTOR_RESET_COST_DEFAULT = 50;
}

/// <summary>
/// 秘书业务与花费的种类
/// </summary>
public static class PrizeVO
{
    public const int TYPE_GEM = Price.PriceType.GEM;                // Price._unit
    /// <summary>
    /// TYPE_LUNCH takes SecretInfo.AffairType.SLEEP, which is 0.
    /// </summary>
    public const int TYPE_LUNCH = SecretInfo.AffairType.SLEEP;    // SecretaryVO.m_affair：午睡
}

/// <summary>
/// 遇见（KTPlay）推送的标签
/// </summary>
public static class BaichuanDefine
{
    public const string BOSSROOM_TAG = "BossRoom";
}
