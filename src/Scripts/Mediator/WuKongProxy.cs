/*
 * Schedules the monkey king's appearances in saved game time and hands out its spots and rewards.
 * An appear time below 0 marks a save where it has never appeared, and Refresh then makes it
 * appear at once. RestartWuKong otherwise puts the next appearance 900 to 1799 seconds ahead and
 * frees the spot taken by GetRandomSpot. GetRandomRedpack picks a reward by the red packets'
 * weights.
 */
using System.Collections.Generic;
using PureMVC.Patterns;

/// <summary>
/// 新年美猴王: 不定时出现在医院空地, 点击后切桃子得红包
/// </summary>
public class WuKongProxy : Proxy
{
	protected ProfileVO m_profileVO;
	protected List<RedPacketVO> m_redpackData;
	protected List<WaittingArea> m_appearSpot;
	protected WaittingArea m_area;

	public WuKongProxy() : base("proxy_wukong")
	{
		m_appearSpot = new List<WaittingArea>();
	}

	public void SetData(List<RedPacketVO> data)
	{
		m_redpackData = data;
	}

	public void LoadSaveData(AllSaveData saveData)
	{
		m_profileVO = saveData.m_profileVO;
	}

	public void AddSpot(WaittingArea wa)
	{
		m_appearSpot.Add(wa);
	}

	// 从未出现过(新存档)时立刻出现
	public void Refresh()
	{
		if (m_profileVO.m_wukongAppearTime < 0)
			RestartWuKong(true);
	}

	public bool IsWuKongAppear()
	{
		// It counts as appeared once game time reaches the stored time, and stays so until
		// RestartWuKong moves that time.
		return m_profileVO.m_wukongAppearTime <= m_profileVO.m_time;
	}

	public void RestartWuKong(bool instant = false)
	{
		if (instant)
			m_profileVO.m_wukongAppearTime = m_profileVO.m_time;
		else
			m_profileVO.m_wukongAppearTime = m_profileVO.m_time + UnityEngine.Random.Range(900, 1800);

		if (m_area != null)
			m_area._inUse = false;
	}

	public void GetRandomSpot(out int x, out int y)
	{
		int index = GameUtils.GetRandomIdleWaittingArea(m_appearSpot);
		m_area = m_appearSpot[index];
		m_area._inUse = true;
		x = m_area._x;
		y = m_area._y;
	}

	public RewardVO GetRandomRedpack()
	{
		List<int> weight = new List<int>();
		foreach (RedPacketVO redpack in m_redpackData)
			weight.Add(redpack.m_weight);
		return m_redpackData[GameUtils.GetRandomIndexByWeights(weight)].m_reward;
	}
}
