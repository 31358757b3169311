/// <summary>
/// Data record for one leaderboard row: rank, contribution, reward list and a push flag.
/// </summary>
public class EastLeaderboardVO
{
    public int m_rank;
    public int m_contribution;
    public RewardVO[] m_reward;
    public bool m_push;
}
