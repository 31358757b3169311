// mission types asked of MissionProxy.hasUnfinishedMissionOfType; numbered after the MissionTriggerVO types the commands send (1..27)
public static class MissionTaskStepType
{
    /// <summary>
    /// 28 follows the trigger types 1..27, keeping it distinct from them.
    /// </summary>
    public const int SpotlightMedicationTheft = 28;     // 骗药任务
}
