/*
 * Tracks the player's progress through an ordered list of regions, each listing sick ids in scan
 * order. Progress lives in two saved counters: m_maxRegion, the index of the furthest unlocked
 * region, and m_maxSickInRegion, how many sicks have been scanned there. SetMapRegion builds the
 * lookups and LoadSaveData binds the save objects, and both must run before any query. Scanning
 * raises the sick counter and unlocking a later region resets it to zero. The getters turn these
 * counters into the next sick, research progress and the population of the last scanned sick.
 */
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Patterns;

public class MapRegionProxy : Proxy {
	//-----------------------------------------------------------------------------------------------------

	protected List<FlowerVO> m_flowers;
	protected List<LeafVO> m_leaves;
	protected ProfileVO m_profileVO;
	protected MapRegionStatusVO m_mapRegionStatus;

	//-----------------------------------------------------------------------------------------------------
	protected Dictionary<string, LeafVO> m_leavesDic;
	/// <summary>
	/// Maps each sick id to the region that lists it; an id listed by two regions makes Add throw.
	/// </summary>
	protected Dictionary<string, FlowerVO> m_leafToRegionDic;

	//-----------------------------------------------------------------------------------------------------
	public new const string NAME = "proxy_map_region";
	public MapRegionProxy() : base("proxy_map_region") {
	}

	//-----------------------------------------------------------------------------------------------------
	public void SetMapRegion(List<FlowerVO> flowers, List<LeafVO> leaves) {
		m_flowers = flowers;
		m_leaves = leaves;
		m_leavesDic = new Dictionary<string, LeafVO>();
		m_leafToRegionDic = new Dictionary<string, FlowerVO>();
		for(int i=0; i<leaves.Count; ++i) {
			// Leaf ids must be unique, since Add throws on a duplicate key.
			m_leavesDic.Add(leaves[i].m_id, leaves[i]);
		}
		foreach(FlowerVO flower in flowers) {
			foreach(string l in flower.m_leafs) {
				m_leafToRegionDic.Add(l, flower);
			}
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public void LoadSaveData(AllSaveData saveData) {
		// A missing status is created and attached to saveData so counter changes land in the save
		// object.
		if(saveData.m_mapRegionStatus == null) {
			saveData.m_mapRegionStatus = new MapRegionStatusVO();
		}
		m_profileVO = saveData.m_profileVO;
		m_mapRegionStatus = saveData.m_mapRegionStatus;
	}

	//-----------------------------------------------------------------------------------------------------
	public LeafVO GetNextUnscanedSick() {
		// Returns the sick at the counter in the current region, or rolls over to the first sick
		// of the next region when this one is done. Example: a region with 4 sicks and counter 4
		// gives the next region's first sick. Returns null past the last region.
		int flowerIndex = m_mapRegionStatus.m_maxRegion;
		int leafIndex = m_mapRegionStatus.m_maxSickInRegion;
		FlowerVO fowerVO = GetFlowerByIndex(flowerIndex);
		if(leafIndex < fowerVO.m_leafs.Count) {
			return GetLeafById(fowerVO.m_leafs[leafIndex]);
		} else {
			flowerIndex++;
			leafIndex = 0;
			if(flowerIndex < m_flowers.Count) {
				return GetLeafById(GetFlowerByIndex(flowerIndex).m_leafs[leafIndex]);
			}
		}
		return null;
	}

	//-----------------------------------------------------------------------------------------------------
	public LeafVO GetNextScanableSick() {
		// Unlike GetNextUnscanedSick, this does not roll over; it returns null once the current
		// region is finished.
		FlowerVO flowerVO = GetFlowerByIndex(m_mapRegionStatus.m_maxRegion);
		if(m_mapRegionStatus.m_maxSickInRegion < flowerVO.m_leafs.Count) {
			string leafId = flowerVO.m_leafs[m_mapRegionStatus.m_maxSickInRegion];
			return GetLeafById(leafId);
		}
		return null;
	}

	//-----------------------------------------------------------------------------------------------------
	public bool IsNextScannableSickOpen() {
		RemoteConfigProxy rcp = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
		// Gating applies only when the current region index plus one equals the remote
		// "max_region" value. There, the next sick is open only while counter plus one does not
		// exceed "max_sick_of_region".
		if((CUR_MAX_REGION + 1) == rcp.GetNumParam1("max_region", 11)) {
			if((CUR_MAX_SICK_IN_REGION + 1) > rcp.GetNumParam1("max_sick_of_region", 1)) {
				return false;
			}
		}
		return true;
	}

	//-----------------------------------------------------------------------------------------------------
	public void ScanNewSick(string id) {
		m_mapRegionStatus.m_maxSickInRegion++;
	}

	//-----------------------------------------------------------------------------------------------------
	public void UnlockArea(int flowerIndex) {
		// Progress only moves forward; an equal or lower index is ignored, so the sick counter is
		// not reset.
		if(flowerIndex > m_mapRegionStatus.m_maxRegion) {
			m_mapRegionStatus.m_maxRegion = flowerIndex;
			m_mapRegionStatus.m_maxSickInRegion = 0;
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public int CUR_MAX_REGION {
		get {
			return m_mapRegionStatus.m_maxRegion;
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public int CUR_MAX_SICK_IN_REGION {
		get {
			return m_mapRegionStatus.m_maxSickInRegion;
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public LeafVO GetLeafById(string id) {
		return m_leavesDic[id];
	}

	//-----------------------------------------------------------------------------------------------------
	public FlowerVO GetFlowerByIndex(int index) {
		// An index past the end gives null rather than throwing.
		if(index < m_flowers.Count) {
			return m_flowers[index];
		}
		return null;
	}

	//-----------------------------------------------------------------------------------------------------
	public FlowerVO GetRegionBySickId(string id) {
		return m_leafToRegionDic[id];
	}

	//-----------------------------------------------------------------------------------------------------
	public LeafVO GetLeafByIndex(int flowerIndex, int leafIndex) {
		FlowerVO flowerVO = m_flowers[flowerIndex];
		return m_leavesDic[flowerVO.m_leafs[leafIndex]];
	}

	//-----------------------------------------------------------------------------------------------------
	public float RESEARCH_PROGRESS {
		get {
			LeafVO leaf = GetNextUnscanedSick();
			float researchPoint = m_profileVO.m_researchPoint;
			// With no next sick the cost is 1, so any total of at least 1 shows as complete.
			// Otherwise the ratio is capped at 1; example: 30 of 120 points gives 0.25.
			float researchPointNeed = (leaf == null ? 1 : leaf.m_rpCount);
			if(researchPoint >= researchPointNeed) {
				return 1.0f;
			}
			return researchPoint / researchPointNeed;
		}
	}

	//-----------------------------------------------------------------------------------------------------
	public long SCANED_POPULATION {
		get {
			long result = 0;
			// Has scaned sick
			if(m_mapRegionStatus.m_maxRegion != 0 || m_mapRegionStatus.m_maxSickInRegion != 0) {

				int flowerIndex = m_mapRegionStatus.m_maxRegion;
				// The last scanned sick sits one before the counter. A counter of 0 right after an
				// unlock steps back to the previous region's last sick.
				int leafIndex = m_mapRegionStatus.m_maxSickInRegion - 1;
				if(leafIndex < 0) {
					flowerIndex--;
					leafIndex = GetFlowerByIndex(flowerIndex).m_leafs.Count - 1;
				}

				result = GetLeafByIndex(flowerIndex, leafIndex).m_population;

			}
			return result;
		}
	}
}
