// The beggar's deals (ProfileVO.m_dealIds, one per BeggerItemVO.m_type).
public class ActivityVO
{
	public enum WATCH_DEAL_TYPE
	{
		VIP = 2,
	}
}
