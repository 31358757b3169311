using System;

/// <summary>
/// 子任务进度 (MissionStatusVO 中按子任务下标保存)
/// </summary>
[Serializable]
public class SubMissionStatusVO
{
	public int m_progress;

	public void Reset()
	{
		m_progress = 0;
	}
}
