/// <summary>
/// Game services (Google Play Games / Game Center): sign-in, leaderboards, achievements. No game service is on this
/// device, so the player is never signed in: nothing is shown, scores and achievements are not sent.
/// </summary>
public class GameServiceMgr
{
	private static GameServiceMgr m_instance;

	public static GameServiceMgr Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new GameServiceMgr();
			}
			return m_instance;
		}
	}

	public void Login()
	{
	}

	public void ShowGameServiceUI()
	{
	}

	public void ShowLeaderboard(string leaderboardId)
	{
	}

	public void ShowAchievement()
	{
	}

	public void SubmitScore(string leaderboardId, long score)
	{
	}

	public void UnlockAchievement(string achievementId)
	{
	}
}
