/// <summary>
/// Sub-mission values (MissionBoardVO.m_missions[i].m_value): the trigger each one waits for.
/// </summary>
public static class MissionValue
{
    public const int SICK_JOKE = MissionTriggerType.SICK_JOKE;
}
