/*
 * Keeps two in-game rankings against twelve generated rival names: one looked up by sick count and
 * one by the player's current satisfaction rank. It also tracks which tier rewards have been
 * claimed. SetSickLeaderboard loads the tier tables and builds the lookup dictionaries, and
 * LoadSaveData binds the saved leaderboard and rebuilds the claimed sets, so both must run before
 * any query or fetch. CreateVirtualPlayers also needs LoadSaveData first. Claims are written both
 * to in-memory sets and to the saved LeaderboardVO lists. Scores are sent to an external game
 * service through GameServiceMgr.
 */
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Patterns;

public class LeaderboardProxy : Proxy {
	//-----------------------------------------------------------------------------------------------------

	protected LeaderboardVO m_leaderboard;
	/// <summary>
	/// Tier rows in table order; the Has and Fetch methods scan this list rather than the
	/// dictionaries.
	/// </summary>
	protected List<SickLeaderboardVO> m_sickLeaderboardList;
	protected List<SatisfactionLeaderboardVO> m_satisfactionLeaderboardList;
	/// <summary>
	/// Keyed by each row's m_sickCount, so counts must be unique in the table; Dictionary.Add
	/// throws on a duplicate key.
	/// </summary>
	protected Dictionary<int, SickLeaderboardVO> m_sickLeaderboardDic;
	/// <summary>
	/// Keyed by each row's m_player, which serves as the rank value; m_curSatisfactionRank is
	/// looked up here, so it must always match some row.
	/// </summary>
	protected Dictionary<int, SatisfactionLeaderboardVO> m_satisfactionLeaderboardDic;
	/// <summary>
	/// In-memory copy of the saved claimed sick tiers, keyed by m_sickCount, used for fast Contains
	/// checks.
	/// </summary>
	protected HashSet<int> m_fetchedSickReward;
	protected HashSet<int> m_fetchedSatisfactionReward;

	//-----------------------------------------------------------------------------------------------------
	public LeaderboardProxy() : base("proxy_leaderboard") {
		
	}

	//-----------------------------------------------------------------------------------------------------
	public void SetSickLeaderboard(List<SickLeaderboardVO> sickList, List<SatisfactionLeaderboardVO> satisfactionList) {
		// The lists are kept by reference, while both dictionaries are rebuilt fresh on every
		// call.
		m_sickLeaderboardList = sickList;
		m_satisfactionLeaderboardList = satisfactionList;
		m_sickLeaderboardDic = new Dictionary<int, SickLeaderboardVO>();
		m_satisfactionLeaderboardDic = new Dictionary<int, SatisfactionLeaderboardVO>();
		foreach(SickLeaderboardVO slv in m_sickLeaderboardList) {
			m_sickLeaderboardDic.Add(slv.m_sickCount, slv);
		}
		foreach(SatisfactionLeaderboardVO slv in m_satisfactionLeaderboardList) {
			m_satisfactionLeaderboardDic.Add(slv.m_player, slv);
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public void LoadSaveData(AllSaveData saveData) {
		// A save without leaderboard data gets a new LeaderboardVO attached to saveData itself, so
		// later rank and claim changes land in that save object.
		if(saveData.m_leaderboard == null) {
			saveData.m_leaderboard = new LeaderboardVO();
		}
		m_leaderboard = saveData.m_leaderboard;
		// Both sets are rebuilt from the saved lists on each load; repeated ids in a saved list
		// collapse into one entry.
		m_fetchedSickReward = new HashSet<int>();
		foreach(int i in m_leaderboard.m_fetchedSickReward) {
			m_fetchedSickReward.Add(i);
		}
		m_fetchedSatisfactionReward = new HashSet<int>();
		foreach(int i in m_leaderboard.m_fetchedSatisfactionReward) {
			m_fetchedSatisfactionReward.Add(i);
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public void CreateVirtualPlayers() {
		// Names are generated only once; an existing list is kept, so rivals stay the same across
		// loads.
		if(m_leaderboard.m_npcList.Count > 0)
			return;

		GameDataProxy gds = Facade.RetrieveProxy("proxy_game_data") as GameDataProxy;
		List<string> names = new List<string>();
		names.AddRange(gds.NPC_HOSPITAL_NAME);
		// Draws 12 names without replacement, removing each pick so none repeats.
		// NPC_HOSPITAL_NAME needs at least 12 entries. Positions 0 to 11 line up with m_ai1 to
		// m_ai12 in the index helpers.
		for(int i=0; i<12; ++i) {
			int r = Random.Range(0, names.Count);
			string name = names[r];
			m_leaderboard.m_npcList.Add(name);
			names.Remove(name);
		}
	}

//	//******* SICK RANK ***************
	public int GetSickRank(int curSickCount) {
		// Needs a tier row whose m_sickCount equals curSickCount exactly; otherwise the dictionary
		// throws KeyNotFoundException.
		return m_sickLeaderboardDic[curSickCount].m_player;
	}

	//-----------------------------------------------------------------------------------------------------
	public int GetDisplaySatisfactionRank() {
		return m_satisfactionLeaderboardDic[m_leaderboard.m_curSatisfactionRank].m_displayRank;
	}

	//-----------------------------------------------------------------------------------------------------
	public List<string> GetTop9InSickRank(int curSickCount) {
		List<string> result = new List<string>();

		// For display ranks 1 to 9, finds which rival fills each slot. A slot held by the player,
		// or by no one, becomes an empty string.
		SickLeaderboardVO slv = m_sickLeaderboardDic[curSickCount];
		for(int i=1; i<=9; ++i) {
			int index = getIndexByRankInSick(slv, i);
			if(index < 0)
				result.Add(string.Empty);
			else
				result.Add(m_leaderboard.m_npcList[index]);
		}
		return result;
	}

	//-----------------------------------------------------------------------------------------------------
	public bool UpdateSatisfaction(int newHighSatisfaction) {
		SatisfactionLeaderboardVO slv = m_satisfactionLeaderboardDic[m_leaderboard.m_curSatisfactionRank];
		// Only a score above the current tier's maximum can change the rank.
		if(newHighSatisfaction > slv.m_maxValue) {
			// Takes the first row whose inclusive min/max range holds the score, and moves only if
			// that row's m_player is lower, meaning a better rank. Example: current rank 8 with
			// max 500 and a score of 650 in a rank-6 row sets the rank to 6, refreshes missions
			// and returns true.
			foreach(SatisfactionLeaderboardVO slv2 in m_satisfactionLeaderboardList) {
				if(newHighSatisfaction >= slv2.m_minValue && newHighSatisfaction <= slv2.m_maxValue) {
					if(slv2.m_player < m_leaderboard.m_curSatisfactionRank) {
						m_leaderboard.m_curSatisfactionRank = slv2.m_player;
						MissionProxy mp = Facade.RetrieveProxy("proxy_mission") as MissionProxy;
						mp.RefreshMissionStatus();
						return true;
					}
					break;
				}
			}
		}
		return false;
	}

	//-----------------------------------------------------------------------------------------------------
	public List<string> GetTop9InSatisfactionRank(int allSatis) {
		List<string> result = new List<string>();

		SatisfactionLeaderboardVO slv = m_satisfactionLeaderboardDic[m_leaderboard.m_curSatisfactionRank];
		for(int i=1; i<=9; ++i) {
			int index = getIndexByRankInSatisfaction(slv, i);
			if(index < 0)
				result.Add(string.Empty);
			else
				result.Add(m_leaderboard.m_npcList[index]);
		}
		return result;
	}

	//-----------------------------------------------------------------------------------------------------
	public bool HasSatisfactionReward() {
		bool result = false;
		foreach(SatisfactionLeaderboardVO slv in m_satisfactionLeaderboardList) {
			// A lower rank number is better, so rows with m_player at or above the current rank
			// are tiers already reached. Example: at rank 5, rows 5, 6 and 7 qualify if they carry
			// rewards and are unclaimed.
			if(slv.m_player >= m_leaderboard.m_curSatisfactionRank && slv.m_rewards != null && !m_fetchedSatisfactionReward.Contains(slv.m_player)) {
				result = true;
				break;
			}
		}
		return result;
	}

	//-----------------------------------------------------------------------------------------------------
	public int NextSatisfactionRank() {
		// Ignores the current rank. It collects the display rank of every rewarded, unclaimed row,
		// and sorting then taking the last element returns the largest; -1 when none remain.
		List<int> temp = new List<int>();
		foreach(SatisfactionLeaderboardVO slvo in m_satisfactionLeaderboardList) {
			if(slvo.m_rewards != null && !m_fetchedSatisfactionReward.Contains(slvo.m_player)) {
				temp.Add(slvo.m_displayRank);
			}
		}
		if(temp.Count == 0) {
			return -1;
		}
		temp.Sort();
		return temp[temp.Count - 1];
	}

	//-----------------------------------------------------------------------------------------------------
	public void FetchSatisfactionReward() {
		List<RewardVO> rewards = new List<RewardVO>();
		foreach(SatisfactionLeaderboardVO slv in m_satisfactionLeaderboardList) {
			// Claims every qualifying tier in one pass and sends one notification per tier with
			// that tier's rewards. Each tier is recorded in both the set and the saved list, so
			// HasSatisfactionReward then returns false.
			if(slv.m_player >= m_leaderboard.m_curSatisfactionRank && slv.m_rewards != null && !m_fetchedSatisfactionReward.Contains(slv.m_player)) {
				rewards.AddRange(slv.m_rewards);
				m_fetchedSatisfactionReward.Add(slv.m_player);
				m_leaderboard.m_fetchedSatisfactionReward.Add(slv.m_player);
				SendNotification("07-02", slv.m_rewards, "Leaderboard");
			}
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public bool HasSickRankReward(int curSickCount) {
		bool result = false;

		foreach(SickLeaderboardVO slv in m_sickLeaderboardList) {
			// A sick tier is reached when its threshold count is at most the current count.
			if(slv.m_sickCount <= curSickCount && slv.m_rewards != null && !m_fetchedSickReward.Contains(slv.m_sickCount)) {
				result = true;
				break;
			}
		}

		return result;
	}

	//-----------------------------------------------------------------------------------------------------
	public int NextAwardInSickRank() {
		List<int> temp = new List<int>();
		// Returns the largest m_player among rewarded, unclaimed sick rows, whether reached or
		// not; -1 when none remain.
		foreach(SickLeaderboardVO slvo in m_sickLeaderboardList) {
			if(slvo.m_rewards != null && !m_fetchedSickReward.Contains(slvo.m_sickCount)) {
				temp.Add(slvo.m_player);
			}
		}
		if(temp.Count == 0) {
			return -1;
		}
		temp.Sort();
		return temp[temp.Count - 1];
	}

	//-----------------------------------------------------------------------------------------------------
	public SickLeaderboardVO GetSickLeaderboardBySickCount(int sickCnt) {
		return m_sickLeaderboardDic[sickCnt];
	}

	//-----------------------------------------------------------------------------------------------------
	public SatisfactionLeaderboardVO GetSatisfactionLeaderboard() {
		return m_satisfactionLeaderboardDic[m_leaderboard.m_curSatisfactionRank];
	}

	//-----------------------------------------------------------------------------------------------------
	public void FetchSickReward(int curSickCount) {
		List<RewardVO> rewards = new List<RewardVO>();
		foreach(SickLeaderboardVO slv in m_sickLeaderboardList) {
			// Mirrors FetchSatisfactionReward: every reached, rewarded, unclaimed tier is claimed,
			// stored in both places, and announced separately.
			if(slv.m_sickCount <= curSickCount && slv.m_rewards != null && !m_fetchedSickReward.Contains(slv.m_sickCount)) {
				rewards.AddRange(slv.m_rewards);
				m_fetchedSickReward.Add(slv.m_sickCount);
				m_leaderboard.m_fetchedSickReward.Add(slv.m_sickCount);
				SendNotification("07-02", slv.m_rewards, "Leaderboard");
			}
		}
	}

//	//******* SICK ***************
	public int SICK_RANK_VAL_FOR_VIRTUAL {
		get {
			SickroomProxy srp = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
			// Number of unlocked sickrooms, read from the sickroom proxy each time.
			return srp.UNLOCKED_SICKROOMS.Count;
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public int SATISFACTION_RANK_VAL {
		get {
			SickroomProxy srp = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
			return srp.ALL_SATISFACTION;
		}
	}

	/** < 1, 2, 3 > 被治疗 < number of sickroom > < unlock level +1 - 1> */
	public int SICK_RANK_VAL {
		get {
			SickroomProxy srp = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;
			int val = 0;
			// Every sickroom with a nonzero status adds its level plus one. Example: open rooms at
			// levels 0 and 2 give 1 + 3 = 4.
			foreach(SickroomStatusVO ssvo in srp.SICKROOM_STATUS_LIST) {
				if(ssvo.m_status != 0) {
					val += ssvo.m_level + 1;
				}
			}
			return val;
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public void ReportSickRankToGC() {
		// Read once so the logged value and the submitted score are the same.
		int score = SICK_RANK_VAL;
		Debug.Log("[LeaderboardProxy]: ReportSickRankToGameCenter -> " + score);
		GameServiceMgr.Instance.SubmitScore("YOUR_SICK_RANK_LEADERBOARD_ID", score);
	}

	//-----------------------------------------------------------------------------------------------------
	public void ReprotSatisfactionRankToGC() {
		GameServiceMgr.Instance.SubmitScore("YOUR_SATISFACTION_RANK_LEADERBOARD_ID", SATISFACTION_RANK_VAL);
	}

	//-----------------------------------------------------------------------------------------------------
	public void DisplayLeaderBoardInGC() {

	}

	//-----------------------------------------------------------------------------------------------------
	public void DisplayLeaderBoardInGCById(string id) {
		// Only these two ids open a leaderboard; any other id does nothing.
		if(id == "sick_rank") {
			GameServiceMgr.Instance.ShowLeaderboard("YOUR_SICK_RANK_LEADERBOARD_ID");
		} else if(id == "satisfaction_rank") {
			GameServiceMgr.Instance.ShowLeaderboard("YOUR_SATISFACTION_RANK_LEADERBOARD_ID");
		}
	}

	//-----------------------------------------------------------------------------------------------------
	protected int getIndexByRankInSick(SickLeaderboardVO slv, int rank) {
		// Returns the zero-based position of the first rival field, checked from m_ai1 upward,
		// that equals rank. This index points into m_npcList. Example: m_ai3 == 1 returns 2.
		// Returns -1 when the player or no one holds the rank.
		if(slv.m_ai1 == rank) {
			return 0;
		} else if(slv.m_ai2 == rank) {
			return 1;
		} else if(slv.m_ai3 == rank) {
			return 2;
		} else if(slv.m_ai4 == rank) {
			return 3;
		} else if(slv.m_ai5 == rank) {
			return 4;
		} else if(slv.m_ai6 == rank) {
			return 5;
		} else if(slv.m_ai7 == rank) {
			return 6;
		} else if(slv.m_ai8 == rank) {
			return 7;
		} else if(slv.m_ai9 == rank) {
			return 8;
		} else if(slv.m_ai10 == rank) {
			return 9;
		} else if(slv.m_ai11 == rank) {
			return 10;
		} else if(slv.m_ai12 == rank) {
			return 11;
		} else if(slv.m_player == rank) {
			return -1;
		}
		return -1;
	}

	//-----------------------------------------------------------------------------------------------------
	protected int getIndexByRankInSatisfaction(SatisfactionLeaderboardVO slv, int rank) {
		// Same mapping as getIndexByRankInSick, applied to a satisfaction row.
		if(slv.m_ai1 == rank) {
			return 0;
		} else if(slv.m_ai2 == rank) {
			return 1;
		} else if(slv.m_ai3 == rank) {
			return 2;
		} else if(slv.m_ai4 == rank) {
			return 3;
		} else if(slv.m_ai5 == rank) {
			return 4;
		} else if(slv.m_ai6 == rank) {
			return 5;
		} else if(slv.m_ai7 == rank) {
			return 6;
		} else if(slv.m_ai8 == rank) {
			return 7;
		} else if(slv.m_ai9 == rank) {
			return 8;
		} else if(slv.m_ai10 == rank) {
			return 9;
		} else if(slv.m_ai11 == rank) {
			return 10;
		} else if(slv.m_ai12 == rank) {
			return 11;
		} else if(slv.m_player == rank) {
			return -1;
		}
		return -1;
	}
}
