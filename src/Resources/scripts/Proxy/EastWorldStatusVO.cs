using System;
using System.Collections.Generic;

// 东方世界存档 (AllSaveData.m_eastWorldStatusVO)
[Serializable]
public class EastWorldStatusVO
{
    public List<EastWorldMissionStatusVO> m_missionStauts = new List<EastWorldMissionStatusVO>();
    public int m_storePointNums;
    public double m_refreshTime;
    public int m_freshmanMission;
    public int m_MissionNum;

    // roads built, roads being built, waiting time before the next one
    public List<string> m_roadStatus = new List<string>();
    public List<EastWorldBuildStatusVO> m_buildStatus = new List<EastWorldBuildStatusVO>();
    public EastWorldBuildStatusVO m_buildWaitCD;

    public List<EastWorldCityStatusVO> m_cityStatus = new List<EastWorldCityStatusVO>();
    public List<string> m_UnlockCity = new List<string>();
    public List<string> m_scanDoctor = new List<string>();
    public List<int> m_photoWallRecords = new List<int>();

    public string m_tutorailStep = "0";
    public DateTime m_TodayTime = new DateTime(1992, 3, 19);     // not logged yet (isNewDay)
    public double m_balloonGiftTime;
    public bool m_freeHighLevelCar;

    // Cthulhu: next appearance and how many were killed
    public double m_nextClusuTime;
    public int m_numClusu;

    // leaderboard
    public int m_contribution;
    public int m_lastRewardPoints = 999;        // best rank rewarded, none yet
    public float m_updateRankTime;
}
