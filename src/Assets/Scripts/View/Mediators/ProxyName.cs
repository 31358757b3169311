// Names the proxies register under (see each proxy's constructor).
public static class ProxyName
{
    public const string AD_PROXY = "proxy_ad";
    public const string DISCOUNT_PROXY = "proxy_discount";
    /// <summary>
    /// DoctorVO.CheckDoctorClothing looks the doctor proxy up with this string as a literal rather
    /// than through the constant, so a value changed here alone would break that lookup.
    /// </summary>
    public const string DOCTOR_PROXY = "proxy_doctor";
    public const string EASTWORLD_MISSION_PROXY = "proxy_eastworld_mission";
    public const string GIFT_PACK_PROXY = "proxy_gift_pack";
    public const string HOSPITAL_PROXY = "proxy_hospital";
    public const string IAP_PROXY = "proxy_iap";
    public const string MAP_REGION_PROXY = "proxy_map_region";
    /// <summary>
    /// JobFairMediator.OnRegister also passes the profile, doctor, recruit and save-data names as
    /// literals, and those must keep matching these values.
    /// </summary>
    public const string PROFILE_PROXY = "proxy_profile";
    public const string RECRUIT_PROXY = "proxy_recruit";
    public const string REMOTE_CONFIG_PROXY = "proxy_remote_config";
    public const string SAVE_DATA_PROXY = "proxy_save_data";
    public const string SAVER_TRANSFER_PROXY = "proxy_saver_transfer";
    public const string SECRETARY_PROXY = "proxy_secretary";
    public const string SICK_PROXY = "proxy_sick";
    public const string SICKROOM_PROXY = "proxy_sickroom";
    public const string TIMELINE_PROXY = "proxy_timeline";
    public const string WUKONG_PROXY = "proxy_wukong";
}
