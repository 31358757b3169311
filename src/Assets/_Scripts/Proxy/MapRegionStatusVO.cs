using System;

/// <summary>
/// 地图区域状态（存档数据）
/// </summary>
[Serializable]
public class MapRegionStatusVO {
	public int m_maxRegion;			// 已解锁的最大区域（花）
	public int m_maxSickInRegion;	// 该区域已扫描的病（叶）数
}
