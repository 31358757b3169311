/// <summary>
/// 秘书券的种类：ProfileVO.m_secretaryTicket 的下标（同 SecretaryVO.m_ticketIndex）
/// </summary>
public enum StorageHouseSecretaryType
{
	ShortRest,		// 短睡眠券
	LongRest,		// 长睡眠券
	ShortRestore,	// 短自动收获券
	LongRestore,	// 长自动收获券
}
