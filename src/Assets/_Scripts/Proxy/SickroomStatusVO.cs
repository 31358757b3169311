/*
 * Saved state of one sickroom, kept in AllSaveData.m_sickroomStatus. m_status holds one of the
 * numbers 0 to 7 below, the same numbers SickroomStatus names. The other fields hold the room's
 * doctor, patient timers, unharvested earnings, satisfaction and facilities.
 */
using System;

/// <summary>
/// 病房状态（存档数据）
/// </summary>
[Serializable]
public class SickroomStatusVO {
	// 状态（m_status）
	public const int DONT_UNLOCK = 0;		// 未解锁
	public const int UNLOCK = 1;			// 已解锁，可建造
	public const int CONSTRUCTING = 2;		// 建造中
	public const int WORKING = 3;			// 工作中
	public const int HARVEST = 4;			// 可收获
	public const int UPGRADING = 5;			// 升级中
	public const int UNHARVEST = 6;			// 建造完成，待领取
	public const int UPGRADED = 7;			// 升级完成，待领取
	/// <summary>
	/// These aliases share values: ON is 3 and BUILD is 5, so comparing with either is the same as
	/// comparing with WORKING or UPGRADING.
	/// </summary>
	public const int ON = WORKING;
	public const int BUILD = UPGRADING;

	public enum ITEM_STATUS {
		DONE = UNLOCK,
	}

	public static class Status {
		public const int NORMAL = WORKING;
	}

	public string m_id;
	public int m_status;
	public int m_level;
	public int m_star;
	public float m_processTime;
	public double m_unlockTime;
	public bool m_newUnlock;

	// 医生与病人
	public string m_doctor = string.Empty;
	public float m_misdiagnosisRate;
	public float m_patientNeedTime;
	public float m_patientProcessTime;
	public bool m_checkFirstPatient;
	public bool m_foundVIP;
	public int m_sickmanFinish;

	// 收益
	public int m_unharvestSickman;
	public float m_unharvestCoin;
	public float m_unharvestButter;
	public float m_maintenanceCost;
	public float m_perPatientMaintenanceCost;

	// 满意度与设施
	public int m_satisfaction;
	public int m_minSatisfaction;
	public bool m_greenPlantsOn;
	public bool m_musicOn;
	public bool m_airconditionOn;

	/// <summary>
	/// The empty constructor lets XmlSerializer build the object when a save is read.
	/// </summary>
	public SickroomStatusVO() { }

	public SickroomStatusVO(string id) {
		m_id = id;
	}
}
