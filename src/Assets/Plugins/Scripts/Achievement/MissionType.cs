// Achievement types (AchievementSettingVO.m_missionType), the numbers AchievementProxy.ProcessAchievement counts:
// AchievementMediator sends 9 for a story node unlocked, 10 for a VIP found, 11 for a sickroom built, 12 for a 3-star sickroom.
public enum MissionType
{
    /// <summary>
    /// Values are matched as plain numbers against AchievementSettingVO.m_missionType, so
    /// renumbering a member changes which achievements it counts. 6–8, 14 and 15 are not assigned.
    /// </summary>
    OWNED_COIN = 1,
    OWNED_POINTS = 2,
    HIRE_NEW_DOCTOR = 3,
    LV3_DOCTOR_NUM = 4,
    LV4_DOCTORE_NUM = 5,
    UNLOCK_STORY_NODE = 9,
    SICKROOM_DIAMOND_USER = 10,
    SICKROOM_RESEARCH = 11,
    X_SICKROOM_3_STAR_NUM = 12,
    UNLOCK_3_EMPLOYEE = 13,
    // AchievementMediator: counted on 22-01 triggers, 09-18 (doctor develops), 23-02 (sickroom upgrade), a day's first play
    PATIENT_TREATMENTS_COUNT = 16,
    DOCTOR_REPRIMAND_COUNT = 17,
    SICKROOM_CLEANING_COUNT = 18,
    SICKROOM_CONSTRUCTION_COUNT = 19,
    CHALLENGE_SCORE = 20,
    CHALLENGE_NEW_DOCTOR_MONEY = 21,
    DOCTOR_SUPER_DEVELOP = 22,
    DOCTOR_HYPER_DEVELOP = 23,
    DOCTOR_DEVELOP_COUNT = 24,
    SICKROOM_UPGRADE = 25,
    CONTINUOUS_DAY = 26,
}
