using System;
using System.Collections.Generic;

// 东方世界: one mission on a city, saved in EastWorldStatusVO.m_missionStauts
[Serializable]
public class EastWorldMissionStatusVO
{
    public string m_cityId;
    public string m_cityIcon;
    public string m_missionId;
    public string m_missionType;        // "1" ability, "2" sickness, "3" constellation
    public string m_missionPara;
    public string m_missionLevel;       // "1".."3"
    public int m_doctorNum;
    public int m_cureTime;              // index of the cure time level 0..5
    public int m_status;                // 1 new, 2 car on the way, 3 curing, 4 done

    // doctors sent (ids, null for an empty seat) and the hired NPC doctor
    public List<string> m_doctorInfoStr = new List<string>();
    public DoctorVO m_npcDoctor;
    // doctors as old saves kept them, moved to m_doctorInfoStr by CompatibilityCheckCmd
    public List<DoctorVO> m_doctorInfo = new List<DoctorVO>();

    public string m_carName;
    public int m_carLevel;
    public int m_carTime;               // seconds on the road
    public double m_startTime;
    public double m_startCureTime;

    public bool m_bSpecialPtFound;
    public double m_specialPtStartTime;
    public bool m_bMissionSuccess;
}
