/// <summary>
/// 病房界面用到的枚举
/// </summary>
public static class GameEnum
{
    // Price._unit
    public static class Unit
    {
        /// <summary>
        /// The unit value JobFairMediator compares price._unit against, and uses for coin hire
        /// prices.
        /// </summary>
        public const int Coin = 0;
    }

    // SickroomStatusVO.m_status 中已建好、在用的状态
    public enum SickroomStatus
    {
        /// <summary>
        /// These values follow SickroomStatusVO's constants.
        /// </summary>
        UsingRx = SickroomStatusVO.WORKING,
        UsingTreatment = SickroomStatusVO.HARVEST,
    }

    // MissionTriggerVO.m_type
    public enum MissonTrigger
    {
        CLEAN_SICKROOM = 7,
    }
}
