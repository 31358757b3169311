/*
 * Save-data record of leaderboard progress; a new save starts at satisfaction rank 13, with empty
 * NPC and fetched-reward lists so that none of them is null.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 排行榜状态（存档数据）
/// </summary>
[Serializable]
public class LeaderboardVO {
	public int m_curSatisfactionRank;
	public List<string> m_npcList;
	public List<int> m_fetchedSickReward;
	public List<int> m_fetchedSatisfactionReward;

	public LeaderboardVO() {
		// 12 个虚拟医院加玩家，从最后一名开始（LeaderboardProxy.CreateVirtualPlayers）
		m_curSatisfactionRank = 13;
		m_npcList = new List<string>();
		m_fetchedSickReward = new List<int>();
		m_fetchedSatisfactionReward = new List<int>();
	}
}
