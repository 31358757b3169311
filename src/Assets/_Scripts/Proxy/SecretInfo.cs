/// <summary>
/// 助手信息
/// </summary>
public static class SecretInfo {
	// 助手的业务类型（SecretaryVO.m_affair，见 DoSecretaryAffairCmd）
	public static class AffairType {
		/// <summary>
		/// Compared with SecretaryVO.m_affair, and PrizeVO.TYPE_LUNCH aliases SLEEP, so keep these
		/// values.
		/// </summary>
		public const int SLEEP = 0;	// 睡眠：时间快进
		public const int AUTO_HARVEST = 1;	// 自动收获
	}
}
