/*
 * Holds the list of sick definitions and their classifications, with dictionaries keyed by id for
 * lookup. SetSickData must be called before any getter. GetRandomSick draws from a cached list of
 * ids that leaves out those starting with "Watch".
 */
using UnityEngine;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class SickProxy : Proxy {

	protected List<ClassificationVO> m_sickClassify;
	protected List<SickVO> m_sicks;

	protected Dictionary<string, SickVO> m_sicksDic;
	protected Dictionary<string, ClassificationVO> m_sickClassifyDic;
	
	public List<string> m_avaliableSick;

	// ------------ System API ------------
	public SickProxy()
		: base("proxy_sick") {	}

	// --------- Public API ---------
	public void SetSickData(List<SickVO> sicks, List<ClassificationVO> classifyInfo) {
		// Both lists are kept by reference and indexed by m_id. Dictionary.Add throws
		// ArgumentException if two entries share an id.
		m_sicks = sicks;
		m_sickClassify = classifyInfo;
		
		m_sicksDic = new Dictionary<string, SickVO>();
		m_sickClassifyDic = new Dictionary<string, ClassificationVO>();
		
		for (int i = 0; i < m_sicks.Count; i++) {
			var sick = m_sicks[i];
			m_sicksDic.Add(sick.m_id, sick);
		}
		for (int i = 0; i < m_sickClassify.Count; i++) {
			m_sickClassifyDic.Add(m_sickClassify[i].m_id, m_sickClassify[i]);
		}
	}

	// --------- Public API ---------
	public List<ClassificationVO> SICK_CLASSIFY_LIST {
		get { return m_sickClassify; }
	}

	/// <summary>
	/// The id list is built only on the first call and is not rebuilt if SetSickData runs again.
	/// Unity's integer Random.Range excludes its upper bound, so with 4 ids the index is 0 to 3.
	/// </summary>
	public string GetRandomSick() {
		if (m_avaliableSick == null) {
			m_avaliableSick = new List<string>();
			for (int i = 0; i < m_sicks.Count; i++) {
				if (m_sicks[i].m_id.StartsWith("Watch"))
					continue;
				m_avaliableSick.Add(m_sicks[i].m_id);
			}
		}
		return m_avaliableSick[Random.Range(0, m_avaliableSick.Count)];
	}

	public SickVO GetSickById(string id) {
		// Throws KeyNotFoundException for an unknown id; call HasSick first when the id may be
		// missing.
		return m_sicksDic[id];
	}

	public bool HasSick(string id) {
		return m_sicksDic.ContainsKey(id);
	}

	public int SICK_COUNT {
		get { return m_sicks.Count; }
	}
}
