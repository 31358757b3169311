/// <summary>
/// StaticItemVO.m_status: flags of the sickroom states in which a map item shows;
/// SIS_HOSPITAL_ADD (a value, not a flag) shows in every state.
/// </summary>
public enum StaticItemStatus
{
    SIS_NORMAL = 1,
    SIS_BROKEN = 2,
    SIS_INVALIDABLE = 4,
    SIS_HOSPITAL_ADD = 8,
}
