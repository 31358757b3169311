/// <summary>
/// Sickroom states, the numbers kept in SickroomStatusVO.m_status (SickroomCenter, OperateSickroomMediator compare them).
/// Several names stand for one state where callers name it differently.
/// </summary>
public static class SickroomStatus
{
    public const int SS_INVISIBLE = 0, Closed = 0, LOCK_STATUS = 0;                                     // locked
    public const int SS_BROKEN = 1, Closing = 1, NOSICKMAN_STATUS = 1;                                  // unlocked, not built yet
    public const int SS_INVALIDABLE = 2, Building = 2, BUILDING = 2, Expanding = 2, CONSTRUCTING_STATUS = 2; // being built
    public const int SS_FREE = 3, Treating = 3, Trained = 3, WORK_STATUS = 3;                           // working
    public const int SS_FAILED = 4, Deceased = 4, SLEEP_STATUS = 4;                                     // full, waiting for the harvest
    public const int SS_SUCCESS = 5, Upgrading = 5, BUILD = 5, UPGRADE_STATUS = 5;                      // being upgraded
    public const int SS_RESEARCH_LEVEL_1 = 6, WAITING_STATUS = 6;                                       // built, waiting for a tap
    public const int SS_RESEARCH_LEVEL_2 = 7, UPGRADE_END_STATUS = 7;                                   // upgraded, waiting for a tap
}
