/*
 * Keeps the game state for the eastern world map in a PureMVC proxy: outreach missions sent to
 * cities, city visit levels, road building, puzzle pieces, a simulated hospital leaderboard, a
 * photo wall of mission results and a timed boss event. Static tables arrive through SetData and
 * SetPuzzleData. LoadSaveData then binds the saved EastWorldStatusVO and pads its lists to match
 * those tables, so both must be called before it. Missions move through status 1 (created), 2 (car
 * travelling), 3 (curing) and 4 (finished): RefreshMissionPoint and randomMission create them,
 * UpdateMissionState advances them by time, and MissionComplete removes them. GetDoctorValue gives
 * the team's success value, which feeds the reward formula, the success roll and the patient
 * counts, while results go out as notifications.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TableReader;
using PureMVC.Patterns;

//东方世界
public class EastWorldMissionProxy : Proxy
{
    /// <summary>
    /// Gates the boss event in UpdateMissionState, which only fires it while this is true.
    /// </summary>
    public bool m_isInEastWorld;
    /// <summary>
    /// Mission table rows. The first character of m_ID is the mission type, "5" marks a freshman
    /// mission, and for freshman rows the second character gives the type the mission plays as.
    /// </summary>
    protected List<EastWorldMissionVO> m_eastWorldMissionList;
    /// <summary>
    /// City table rows, looked up both by m_ID and by m_IconName.
    /// </summary>
    protected List<CityInfoVO> m_cityInfoList;
    /// <summary>
    /// Taken from SickProxy in SetData; type-2 missions pick a sick id from one of its first
    /// maxRegion+1 entries.
    /// </summary>
    protected List<ClassificationVO> m_sickClassify;
    protected List<CarInfoVO> m_carInfoList;
    protected List<AiPathVO> m_aiPathList;
    /// <summary>
    /// Save root; m_profileVO.m_time is the game clock used for mission-point refresh and build
    /// start times.
    /// </summary>
    protected AllSaveData m_allSaveData;
    /// <summary>
    /// Saved east-world state; the mission list, counters and timers below all read and write it,
    /// so LoadSaveData must bind it before other calls.
    /// </summary>
    protected EastWorldStatusVO m_eastWorldStatusVO;

    //杀死克鲁苏获得的材料
    protected EastStatueDroppedVO m_eastStatusDropedVO;

    //医生数据
    protected DoctorProxy pxDoctor;

    /// <summary>
    /// Set when the boss event notification is sent and cleared only by OnClusuDead; while set,
    /// UpdateMissionState neither schedules nor fires the event. It is a field of the proxy, not of
    /// the saved status object.
    /// </summary>
    private bool bSpecialEventAppear;
    public new const string NAME = "proxy_eastworld_mission";
    public EastWorldMissionProxy() : base("proxy_eastworld_mission")
    {
    }

    public EastStatueDroppedVO MaterialDropped
    {
        get
        {
            return m_eastStatusDropedVO;
        }
    }

    ////////////////////// save data //////////////////////
    public void LoadSaveData(AllSaveData allSaveData)
    {
        // Binds the save objects and fills in anything an older save lacks. It reads m_puzzleList,
        // PhotoWallList (built from the mission-result table) and m_rankHospitalNameList, so
        // SetPuzzleData and SetData must have run first.
        m_allSaveData = allSaveData;
        m_eastWorldStatusVO = allSaveData.m_eastWorldStatusVO;

        //拼图状态
        m_getedPuzzle = allSaveData.m_puzzleGetedVO;

        //医生数据
        pxDoctor = Facade.RetrieveProxy("proxy_doctor") as DoctorProxy;

        //排行榜
        m_listLeaderboardRanks = allSaveData.m_eastLeaderboardRanks;

        //拼图数据初始化
        if (m_getedPuzzle.Count < m_puzzleList.Count)
        {
            // Each puzzle in the table gets a collected record; new records get three
            // reward-claimed flags, one for each gift checked by GetPuzzleGiftState.
            for (int i = m_getedPuzzle.Count; i < m_puzzleList.Count; ++i)
            {
                PuzzleGetedVO vo = new PuzzleGetedVO();
                vo.m_rewardGeted = new bool[3];
                m_getedPuzzle.Add(vo);
            }
        }

        //图鉴拍照
        if (m_eastWorldStatusVO.m_photoWallRecords == null)
        {
            m_eastWorldStatusVO.m_photoWallRecords = new List<int>();
        }

        // One counter per photo-wall entry, indexed like PhotoWallList; zero means never recorded.
        if (m_eastWorldStatusVO.m_photoWallRecords.Count < PhotoWallList.Count)
        {
            for (int i = m_eastWorldStatusVO.m_photoWallRecords.Count; i < PhotoWallList.Count; ++i)
            {
                m_eastWorldStatusVO.m_photoWallRecords.Add(0);
            }
        }

        if (allSaveData.m_eastLeaderboardRanks == null)
        {
            allSaveData.m_eastLeaderboardRanks = new List<int>();
        }
        // Pads the rank slots to 102 when there are none and rebuilds the pool of unused hospital
        // names.
        InitLeaderboardRanks();

        if (m_allSaveData.m_eastStatueDroppedVO == null)
        {
            m_allSaveData.m_eastStatueDroppedVO = new EastStatueDroppedVO();
        }
        // The dropped-material record is created on first load and held by the save object, so
        // changes made through MaterialDropped end up in the save.
        m_eastStatusDropedVO = m_allSaveData.m_eastStatueDroppedVO;
    }
    public EastWorldStatusVO EASTWORLDSAVE
    {
        get
        {
            return m_eastWorldStatusVO;
        }
    }
    //设置数据  ////////////////////////////////////////////////////////
    public void SetData(List<EastWorldMissionVO> _eastWorldMissionVO, List<CityInfoVO> _cityInfoVO, 
        List<string> _npcHospitalName, List<EastLeaderboardVO> _voLeaderboard, List<CarInfoVO> _carInfoVO,
        List<CureItemVO> _cureItemVO, List<EastMissionResultVO> _missionResult, List<AiPathVO> _aiPathVO,
        List<EastShopItemVO> _eastShopItem)
    {
        // Stores references to the table lists as given.
        m_eastWorldMissionList = _eastWorldMissionVO;
        m_cityInfoList = _cityInfoVO;
        m_rankHospitalNameList = _npcHospitalName;
        m_listEastLeaderboardVO = _voLeaderboard;
        m_carInfoList = _carInfoVO;
        m_listCureItem = _cureItemVO;
        m_listMissionResult = _missionResult;
        m_aiPathList = _aiPathVO;
        m_eastShopItemList = _eastShopItem;

        // SickProxy must already be registered and loaded, since its classification list is read
        // here.
        SickProxy sickProxy = Facade.RetrieveProxy("proxy_sick") as SickProxy;
        m_sickClassify = sickProxy.SICK_CLASSIFY_LIST;
    }

    //检查是否在东方世界里
    public bool isOpen()
    {
        // The east world counts as open once "Sickroom13" has any status other than UNLOCK or
        // DONT_UNLOCK.
        SickroomProxy sickroomProxy = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;

        int status = sickroomProxy.GetSickroomStatusById("Sickroom13").m_status;
        if (status == SickroomStatusVO.UNLOCK || status == SickroomStatusVO.DONT_UNLOCK)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public bool RefreshMissionPoint()
    {
        // Mission points accrue at two per whole game hour and are spent on new missions, up to a
        // target count set by the highest map region reached. The first call (refresh time still
        // zero) grants five points, starts the clock and uses a target of two missions with short
        // cure times.
        int refreshSpeed = 0;
        bool bFirst = false;
        if (m_eastWorldStatusVO.m_refreshTime == 0)
        {
            m_eastWorldStatusVO.m_storePointNums = 5;
            m_eastWorldStatusVO.m_refreshTime = m_allSaveData.m_profileVO.m_time;
            refreshSpeed = 2;
            bFirst = true;
        }
        else
        {
            int hour = GameDefines.SECONDS_PER_HOUR;
            // Whole hours only; refreshTime advances by those hours so leftover seconds count
            // toward the next hour. Example: 150 minutes since refresh gives num 2, four points,
            // and refreshTime moves 120 minutes.
            int num = (int)((m_allSaveData.m_profileVO.m_time - m_eastWorldStatusVO.m_refreshTime) / hour);

            m_eastWorldStatusVO.m_refreshTime += hour * num;

            if (num > 0)
            {
                m_eastWorldStatusVO.m_storePointNums += num * 2;
            }

            // maxRegion 0 or 1 leaves refreshSpeed at 0, so no new missions are wanted then.
            if (m_allSaveData.m_mapRegionStatus.m_maxRegion >= 2 && m_allSaveData.m_mapRegionStatus.m_maxRegion <= 3)    //3,4
            {
                refreshSpeed = 2;
            }
            else if (m_allSaveData.m_mapRegionStatus.m_maxRegion >= 4 && m_allSaveData.m_mapRegionStatus.m_maxRegion <= 5)    //5,6
            {
                refreshSpeed = 3;
            }
            else if (m_allSaveData.m_mapRegionStatus.m_maxRegion >= 6 && m_allSaveData.m_mapRegionStatus.m_maxRegion <= 7)    //7,8
            {
                refreshSpeed = 4;
            }
            else if (m_allSaveData.m_mapRegionStatus.m_maxRegion >= 8)   //9,10,11
            {
                refreshSpeed = 5;
            }
        }

        if (m_eastWorldStatusVO.m_missionStauts == null)
        {
            m_eastWorldStatusVO.m_missionStauts = new List<EastWorldMissionStatusVO>();
        }

        if (m_eastWorldStatusVO.m_storePointNums > 0)
        {
            if (m_eastWorldStatusVO.m_missionStauts == null)
            {
                m_eastWorldStatusVO.m_missionStauts = new List<EastWorldMissionStatusVO>();
            }
            // Missions still needed to reach the target; zero or negative when enough already
            // exist.
            int ranMissionNum = refreshSpeed - m_eastWorldStatusVO.m_missionStauts.Count;
            // Too few points: spend them all. Otherwise deduct what is needed and keep at most
            // three. Example: target 3, one open mission, 10 points: need 2, 8 remain, capped to
            // 3.
            if (m_eastWorldStatusVO.m_storePointNums <= ranMissionNum)
            {
                ranMissionNum = m_eastWorldStatusVO.m_storePointNums;
                m_eastWorldStatusVO.m_storePointNums -= ranMissionNum;
            }
            else
            {
                m_eastWorldStatusVO.m_storePointNums -= ranMissionNum;
                if (m_eastWorldStatusVO.m_storePointNums > 3)
                {
                    m_eastWorldStatusVO.m_storePointNums = 3;
                }
            }

            if (ranMissionNum > 0)
            {
                // Returns true on the first mission created, so one call adds at most one even
                // when more points were deducted; each randomMission call that finds no free city
                // refunds one point itself.
                for (int i = 0; i < ranMissionNum; i++)
                {
                    EastWorldMissionStatusVO missionstatus = randomMission(bFirst);
                    if (missionstatus != null)
                    {
                        m_eastWorldStatusVO.m_missionStauts.Add(missionstatus);
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void CreateMissionByCityId(string CityId)
    {
        // Asks randomMission to prefer the given city; the mission is added only when one could be
        // generated, and m_missionStauts must already exist.
        EastWorldMissionStatusVO missionstatus = randomMission(false, CityId);
        if (missionstatus != null)
        {
            m_eastWorldStatusVO.m_missionStauts.Add(missionstatus);
        }
    }
    //随机出一个任务
    protected EastWorldMissionStatusVO randomMission(bool isFirst, string theCityId = "")
    {
        // Builds a new mission in status 1. Candidate cities are visible ones with no current
        // mission; when none remain it returns null and gives back one mission point.
        EastWorldMissionStatusVO missionstatus = new EastWorldMissionStatusVO();

        //取出没有任务的所有城市
        //1、检查是否要隐藏
        List<CityInfoVO> cityList = new List<CityInfoVO>();
        foreach (CityInfoVO cityvo in m_cityInfoList)
        {
            if (IsShowCity(cityvo.m_IconName))
            {
                cityList.Add(cityvo);
            }
        }

        //2、剩下的城市去掉有任务的城市……
        List<CityInfoVO> delList = new List<CityInfoVO>();
        foreach (EastWorldMissionStatusVO vo in m_eastWorldStatusVO.m_missionStauts)
        {
            foreach (CityInfoVO cityvo in cityList)
            {
                if (cityvo.m_ID == vo.m_cityId)
                {
                    delList.Add(cityvo);
                }
            }
        }

        foreach (CityInfoVO cityvo in delList)
        {
            cityList.Remove(cityvo);
        }

        if (cityList.Count == 0)
        {
            m_eastWorldStatusVO.m_storePointNums += 1;
            return null;
        }

        //从剩下的城市里随机一个
        missionstatus.m_cityId = cityList[UnityEngine.Random.Range(0, cityList.Count)].m_ID;
        // A requested city replaces the random pick only if no mission already uses it; the
        // visibility filter is not applied to it.
        if (theCityId != string.Empty)
        {
            bool ok = true;

            foreach (EastWorldMissionStatusVO vo in m_eastWorldStatusVO.m_missionStauts)
            {
                if (vo.m_cityId == theCityId)
                {
                    ok = false;
                    break;
                }
            }

            if (ok)
            {
                missionstatus.m_cityId = theCityId;
            }
        }

        List<EastWorldMissionVO> freshmanMissions = GetFreshmanMission();
        string missiontype = string.Empty;
        EastWorldMissionVO chosenMission = null;
        // Freshman missions are handed out in table order, tracked by m_freshmanMission, and
        // refund the point they would have cost. Their type comes from the id's second character.
        if (freshmanMissions.Count > EASTWORLDSAVE.m_freshmanMission)
        {
            chosenMission = freshmanMissions[EASTWORLDSAVE.m_freshmanMission];
            missiontype = chosenMission.m_ID.Substring(1, 1);
            EASTWORLDSAVE.m_freshmanMission++;
            m_eastWorldStatusVO.m_storePointNums += 1;
        }
        else
        {
            // Weights 35/35/30 over indices 0..2 give types "1", "2" and "3".
            missiontype = (GameUtils.GetRandomIndexByWeights(new List<int>(new int[] { 35, 35, 30 })) + 1).ToString();

            //随机一个任务
            List<EastWorldMissionVO> filteredList = new List<EastWorldMissionVO>();
            foreach (EastWorldMissionVO vo in m_eastWorldMissionList)
            {
                // A row qualifies when its first id character matches the type and its unlock
                // region is reached. City-only rows need the chosen city; rows with a relock value
                // drop out once maxRegion+1 reaches it. Example: maxRegion 3 and m_Relock 4 give 4
                // > 4, false, so excluded.
                if (vo.m_ID.Substring(0, 1) == missiontype
                    && vo.m_Unlock <= m_allSaveData.m_mapRegionStatus.m_maxRegion + 1)
                {
                    if (vo.m_CityOnly != null)
                    {
                        if (vo.m_CityOnly == missionstatus.m_cityId)
                        {
                            filteredList.Add(vo);
                        }
                    }
                    else
                    {
                        if (vo.m_Relock > 0)
                        {
                            if (vo.m_Relock > m_allSaveData.m_mapRegionStatus.m_maxRegion + 1)
                            {
                                filteredList.Add(vo);
                            }
                        }
                        else
                        {
                            filteredList.Add(vo);
                        }
                    }
                }
            }
            // At least one row must pass the filter; with none, the random index is 0 and indexing
            // the empty list throws.
            chosenMission = filteredList[UnityEngine.Random.Range(0, filteredList.Count)];
        }
        missionstatus.m_missionType = missiontype;

        //传参数
        if (missionstatus.m_missionType == "1")
        {
            // Integer Random.Range excludes its upper bound, so the parameter is "1", "2" or "3",
            // choosing popular, intellect or strength in GetDoctorSuccessRateSingleByDoctorId.
            missionstatus.m_missionPara = UnityEngine.Random.Range(1, 4).ToString();
        }
        else if (missionstatus.m_missionType == "2")
        {
            // A sick id from one of the first maxRegion+1 classifications, taking one of that
            // entry's first six sicks.
            missionstatus.m_missionPara = m_sickClassify[UnityEngine.Random.Range(0, m_allSaveData.m_mapRegionStatus.m_maxRegion + 1)].m_sicks[UnityEngine.Random.Range(0, 6)];
        }
        if (missionstatus.m_missionType == "3")
        {
            // Type 3 stores constellation entry 2, the match worth the highest rate.
            missionstatus.m_missionPara = chosenMission.m_Constellation[2].ToString();
        }

        // Level weights 65/28/7 give "1", "2" and "3"; the level selects the ability entry and the
        // reward multiplier.
        missionstatus.m_missionLevel = (GameUtils.GetRandomIndexByWeights(new List<int>(new int[] { 65, 28, 7 })) + 1).ToString();
        missionstatus.m_missionId = chosenMission.m_ID;
        // Stores a weighted index, not a head count: other methods divide by m_doctorNum + 1 and
        // use it to index the reward arrays.
        missionstatus.m_doctorNum = GameUtils.GetRandomIndexByWeights(new List<int>(chosenMission.m_DoctorNum));
        if (isFirst)
        {
            // First missions get cure time index 0 or 1, the two shortest in GetTotalCureTime.
            missionstatus.m_cureTime =UnityEngine.Random.Range(0, 2);  
        }
        else
        {
            missionstatus.m_cureTime = GameUtils.GetRandomIndexByWeights(new List<int>(chosenMission.m_TimeRequire));
        }
        missionstatus.m_status = 1;

        if (missionstatus.m_doctorInfoStr == null)
        {
            missionstatus.m_doctorInfoStr = new List<string>();
        }
        missionstatus.m_doctorInfoStr.Clear();
        // Three empty doctor slots; null marks an unassigned slot throughout this proxy.
        for (int i = 0; i < 3; i++)
        {
            missionstatus.m_doctorInfoStr.Add(null);
        }

        missionstatus.m_npcDoctor = null;

        return missionstatus;
    }
    
    /// <summary>
    /// Collects rows whose id starts with "5" in table order; comparing this count with
    /// m_freshmanMission tells whether the freshman phase is still running.
    /// </summary>
    protected List<EastWorldMissionVO> GetFreshmanMission()
    {
        List<EastWorldMissionVO> list = new List<EastWorldMissionVO>();
        foreach (EastWorldMissionVO vo in m_eastWorldMissionList)
        {
            if (vo.m_ID.Substring(0, 1) == "5")
            {
                list.Add(vo);
            }
        }

        return list;
    }
    //根据城市名字返回城市信息
    public CityInfoVO GetCityByName( string  _name)
    {
        // Returns null when no city has that icon name.
        foreach (CityInfoVO vo in m_cityInfoList)
        {
            if (vo.m_IconName == _name)
            {
                return vo;
            }
        }
        return null;
    }

    public CityInfoVO GetCityById(string _id)
    {
        foreach (CityInfoVO vo in m_cityInfoList)
        {
            if (vo.m_ID == _id)
            {
                return vo;
            }
        }
        return null;
    }
    public EastWorldMissionStatusVO GetMissionStatusByCity(string _name)
    {
        // Compares through each mission's city id, so GetCityById must find the city of every
        // stored mission.
        foreach (EastWorldMissionStatusVO vo in m_eastWorldStatusVO.m_missionStauts)
        {
            if (GetCityById(vo.m_cityId).m_IconName == _name)
            {
                return vo;
            }
        }
        return null;
    }

    public EastWorldMissionVO GetMissionInfoById(string _id)
    {
        foreach (EastWorldMissionVO vo in m_eastWorldMissionList)
        {
            if (vo.m_ID == _id)
            {
                return vo;
            }
        }
        return null;
    }

    public bool IsShowCity(string _name)
    {
        // A city is shown when its sick area is within the reached regions plus one and its rank
        // number is at least the player's current rank. A requirement of "Puzzle" defers to the
        // unlocked-city list; any other non-empty requirement hides the city.
        CityInfoVO vo = GetCityByName(_name);

        if (vo.m_SickArea <= m_allSaveData.m_mapRegionStatus.m_maxRegion + 1 && vo.m_RankNum >= CurEastRank)
        {
            if(vo.m_UnlockRequire == null || vo.m_UnlockRequire == string.Empty)
            {
                return true;
            }
            else if (vo.m_UnlockRequire == "Puzzle")
            {
                return isCityUnlock(vo.m_ID);
            }
            else
            {
                return false;
            }
        }
        return false;
    }

    public bool IsMissionByCityName(string _name)
    {
        // Only missions still in status 1 count.
        foreach (EastWorldMissionStatusVO vo in m_eastWorldStatusVO.m_missionStauts)
        {
            if (GetCityById(vo.m_cityId).m_IconName == _name && vo.m_status == 1)
            {
                return true;
            }
        }
        return false;
    }

    //根据城市名字获取任务信息
    public EastWorldMissionStatusVO GetMissionByCityName(string _name)
    {
        foreach (EastWorldMissionStatusVO vo in m_eastWorldStatusVO.m_missionStauts)
        {
            if (GetCityById(vo.m_cityId).m_IconName == _name)
            {
                return vo;
            }
        }
        return null;
    }

    public string GetRandomCarByLevel(int level)
    {
        // Weighted pick by m_Rate among cars of the given level; the level needs at least one car
        // for the returned index to be valid.
        List<CarInfoVO> carInfoList = new List<CarInfoVO>();
        List<int> carInfoWeightList = new List<int>();
        foreach (CarInfoVO vo in m_carInfoList)
        {
            if (vo.m_CarLevel == level)
            {
                carInfoList.Add(vo);
                carInfoWeightList.Add(vo.m_Rate);
            }
        }
        int index = GameUtils.GetRandomIndexByWeights(carInfoWeightList);

        return carInfoList[index].m_ID;
    }

    public string GetRandomCar()
    {
        // Like GetRandomCarByLevel, but over every car and weighted by m_NpcRate.
        List<CarInfoVO> carInfoList = new List<CarInfoVO>();
        List<int> carInfoWeightList = new List<int>();
        foreach (CarInfoVO vo in m_carInfoList)
        {
            carInfoList.Add(vo);
            carInfoWeightList.Add(vo.m_NpcRate);
        }
        int index = GameUtils.GetRandomIndexByWeights(carInfoWeightList);

        return carInfoList[index].m_ID;
    }
    /////////////////////道路表///////////////////////////////////////
    public AiPathVO GetAipathByName(string _name)
    {
        foreach (AiPathVO vo in m_aiPathList)
        {
            if (vo.m_AiPath == _name)
            {
                return vo;
            }
        }
        return null;
    }
    public string GetRandomAiPath()
    {
        // Paths with no construction requirement, plus those whose required road appears in
        // roadStatus.
        List<AiPathVO> aipath = new List<AiPathVO>();
        foreach (AiPathVO vo in m_aiPathList)
        {
            if (vo.m_Construction == null || vo.m_Construction == string.Empty)
            {
                aipath.Add(vo);
            }
            else if (EASTWORLDSAVE.m_roadStatus.Contains(vo.m_Construction))
            {
                aipath.Add(vo);
            }
        }
        return aipath[UnityEngine.Random.Range(0, aipath.Count)].m_AiPath;
    }
    /////////////////////结算以及城市升级信息///////////////////////////////////////
    protected float GetMissionStatusFloat( EastWorldMissionStatusVO _status, bool bSuccess)
    {
        // Reward multiplier: mission level factor × city level factor × the city's reward
        // coefficient × cure-time factor × success factor. Example: level "2" (1.0), city level 4
        // (1.1), coefficient 1.0, cure time 3 (2.0) and success (1.0) give 2.2.
        float missionFactor = 0;
        if ( _status.m_missionLevel == "1")
        {
            missionFactor = 0.9f;
        }
        else if ( _status.m_missionLevel == "2")
        {
            missionFactor = 1;
        }
        else if (_status.m_missionLevel == "3")
        {
            missionFactor = 1.1f;
        }

        float cityFactor = 0;

        int cityStatusLevel = 0;
        // Also creates the city's visit record if it is missing, through GetCityStatusbyName.
        GetCityStatusLevelByName(GetCityById(_status.m_cityId).m_IconName, out cityStatusLevel, out _);
        if (cityStatusLevel == 1)
        {
            cityFactor = 0.7f;
        }
        else if (cityStatusLevel == 2)
        {
            cityFactor = 0.8f;
        }
        else if (cityStatusLevel == 3)
        {
            cityFactor = 1.0f;
        }
        else if (cityStatusLevel == 4)
        {
            cityFactor = 1.1f;
        }
        else if (cityStatusLevel == 5)
        {
            cityFactor = 1.25f;
        }
        else if (cityStatusLevel == 6)
        {
            cityFactor = 1.4f;
        }

        float addition = GetCityById(_status.m_cityId).m_RewardCoefficient;

        float timeLevel = 0f;
        if (_status.m_cureTime == 0)
        {
            timeLevel = 0.35f;
        }
        else if (_status.m_cureTime == 1)
        {
            timeLevel = 0.6f;
        }
        else if (_status.m_cureTime == 2)
        {
            timeLevel = 1.0f;
        }
        else if (_status.m_cureTime == 3)
        {
            timeLevel = 2f;
        }
        else if (_status.m_cureTime == 4)
        {
            timeLevel = 4f;
        }
        else if (_status.m_cureTime == 5)
        {
            timeLevel = 6f;
        }

        // On failure the reward scales with the team's success value, capped at half: all 40 gives
        // 0.4, all 80 gives 0.5.
        float successLevel = 0;
        if (bSuccess)
        {
            successLevel = 1.0f;
        }
        else
        {
            List<int> doctorlevel = new List<int>();
            int all = 0;
            GetDoctorValue(_status, out doctorlevel, out all);

            successLevel = (float)all/100.0f;
            if (successLevel > 0.5)
            {
                successLevel = 0.5f;
            }
        }

        return (missionFactor * cityFactor * addition * timeLevel * successLevel );

    }
    public int GetRewardNum(EastWorldMissionStatusVO _status, int rewardType, bool _isSuccess = true)
    {
        // rewardType 1 reads the coin reward and 2 the butter reward, both indexed by m_doctorNum,
        // and the product is truncated. Example: coin 100 and multiplier 2.2 give 220; any other
        // type gives 0.
        float reward = GetMissionStatusFloat( _status, _isSuccess);

        if(rewardType == 1)
        {
            return (int)(GetMissionInfoById( _status.m_missionId).m_CoinReward[_status.m_doctorNum] * reward);
        }
        else if (rewardType == 2)
        {
            return (int)(GetMissionInfoById(_status.m_missionId).m_ButterReward[_status.m_doctorNum] * reward);
        }

        return 0;
    }
    public void GetDoctorValue(EastWorldMissionStatusVO _status, out List<int> doctorlevel, out int all)
    {
        // Sums the team's success value. Each assigned slot's single rate goes through
        // GetDoctorSuccessRateGroup; an NPC helper adds 10, 20 or 30 for the three named NPC ids,
        // or its own ungrouped single rate otherwise. The total is capped at 100, and doctorlevel
        // has four entries of which only the slots present in m_doctorInfoStr are filled.
        doctorlevel = new List<int>();
        doctorlevel.Clear();
        for (int i = 0; i < 4; i++)
        {
            doctorlevel.Add(0);
        }

        all = 0;
        int ability = int.Parse(GetMissionInfoById(_status.m_missionId).m_Ability[int.Parse(_status.m_missionLevel) - 1].Split(new char[] { ':' })[1]);
        for (int i = 0; i < _status.m_doctorInfoStr.Count; i++)
        {
            doctorlevel[i] = GetDoctorSuccessRateSingleByDoctorId( _status, _status.m_doctorInfoStr[i]);
            if (_status.m_doctorInfoStr[i] != null)
            {
                all += GetDoctorSuccessRateGroup(_status, doctorlevel[i]);
            }
        }

        if (_status.m_npcDoctor != null)
        {
            if (_status.m_npcDoctor.m_id.Contains("NpcDoctor"))
            {
                if (_status.m_npcDoctor.m_id == "NpcDoctor1")
                {
                    all += 10;
                }
                else if (_status.m_npcDoctor.m_id == "NpcDoctor2")
                {
                    all += 20;
                }
                else if (_status.m_npcDoctor.m_id == "NpcDoctor3")
                {
                    all += 30;
                }
            }
            else
            {
                all += GetDoctorSuccessRateSingleByDoctorId(_status, string.Empty, _status.m_npcDoctor);
            }
        }

        if (all > 100)
        {
            all = 100;
        }
    }

    public int GetDoctorSuccessRateSingleByDoctorId(EastWorldMissionStatusVO _status, string _doctorid, DoctorVO tempDoctor = null)
    {
        int rate = -99;
        int ability = int.Parse(GetMissionInfoById(_status.m_missionId).m_Ability[int.Parse(_status.m_missionLevel) - 1].Split(new char[] { ':' })[1]);

        DoctorVO doctorvo = null;
        if (tempDoctor == null)
        {
            doctorvo = pxDoctor.GetDoctorById(_doctorid);
        }
        else
        {
            doctorvo = tempDoctor;
        }
        if (doctorvo != null)
        {
            if (_status.m_missionType == "1")
            {
                if (_status.m_missionPara == "1")
                {
                    rate = (int)((float)doctorvo.m_popular / (float)ability * 100);
                }
                else if (_status.m_missionPara == "2")
                {
                    rate = (int)((float)doctorvo.m_intellect / (float)ability * 100);
                }
                else if (_status.m_missionPara == "3")
                {
                    rate = (int)((float)doctorvo.m_strength / (float)ability * 100);
                }
            }
            else if (_status.m_missionType == "2")
            {
                 string keystr = _status.m_missionPara;
                // Tiers come from SickProxy: specialist, adept, familiar, else the base score of
                // 80; a doctor with no experience on this sick also scores 80.
                if( doctorvo.m_sickExp.ContainsKey(keystr))
                {
                    SickProxy sickProxy = Facade.RetrieveProxy("proxy_sick") as SickProxy;
                    if (doctorvo.m_sickExp[keystr] >= sickProxy.GetSickById(keystr).m_skillExpSpecialist)
                    {
                        rate = (int)((float)284/ (float)ability * 100);
                    }
                    else if (doctorvo.m_sickExp[keystr] >= sickProxy.GetSickById(keystr).m_skillExpAdept)
                    {
                        rate = (int)((float)220 / (float)ability * 100);
                    }
                    else if (doctorvo.m_sickExp[keystr] >= sickProxy.GetSickById(keystr).m_skillExpFamiliar)
                    {
                        rate = (int)((float)140 / (float)ability * 100);
                    }
                    else
                    {
                        rate = (int)((float)80 / (float)ability * 100);
                    }
                }
                else
                {
                    rate = (int)((float)80 / (float)ability * 100);
                }
            }
            else if (_status.m_missionType == "3")
            {
                // Constellation entries 2, 1 and 0 rank from best to worst match, each compared
                // with the "Constellation" prefix the doctor's value carries.
                if (doctorvo.m_constellation == "Constellation" + GetMissionInfoById(_status.m_missionId).m_Constellation[2])
                {
                    rate = (int)((float)284 / (float)ability * 100);
                }
                else if (doctorvo.m_constellation == "Constellation" + GetMissionInfoById(_status.m_missionId).m_Constellation[1])
                {
                    rate = (int)((float)220 / (float)ability * 100);
                }
                else if (doctorvo.m_constellation == "Constellation" + GetMissionInfoById(_status.m_missionId).m_Constellation[0])
                {
                    rate = (int)((float)140 / (float)ability * 100);
                }
                else
                {
                    rate = (int)((float)80 / (float)ability * 100);
                }
            }
        }
        return rate;
    }

    public int GetDoctorSuccessRateGroup(EastWorldMissionStatusVO _status, int _rate)
    {
        // Shares one doctor's rate across the team: it is divided by m_doctorNum + 1, then capped
        // at 100/(n+1) during the freshman phase or 90/(n+1) after it. Example: rate 120 with
        // m_doctorNum 1 gives 60, capped to 45 after the freshman phase. A nonnegative rate that
        // rounds to 0 becomes 1, and a negative rate gives 0.
        int rate = 0;

        if (_rate >= 0)
        {
            
            rate = (int)(_rate / (float)(_status.m_doctorNum + 1));
        }
        if( GetFreshmanMission().Count  > EASTWORLDSAVE.m_freshmanMission)
        {
            if (rate > (int)(100.0f / (_status.m_doctorNum + 1)))
            {
                rate = (int)(100.0f / (_status.m_doctorNum + 1));
            }
        }
        else if (rate > (int)(90.0f / (_status.m_doctorNum + 1)))
        {
            rate = (int)(90.0f / (_status.m_doctorNum + 1));
        }

        if (rate == 0 && _rate >= 0)
        {
            rate = 1;
        }
        return rate;
    }

    public bool GetMissionResultSuccess(EastWorldMissionStatusVO _status)
    {
        // Reads the result that RollMissionSuccess stored when the cure ended.
        return (_status.m_bMissionSuccess);
    }

    public bool GetMissionBigSuccess(EastWorldMissionStatusVO _status)
    {
        // A big success is a team value at the cap of 100; StartCure uses it to raise the
        // special-patient chance.
        List<int> doctorlevel;
        int all;
        GetDoctorValue(_status, out doctorlevel, out all);

        return all >= 100;
    }

    //任务结果
    protected bool RollMissionSuccess(EastWorldMissionStatusVO _status)
    {
        List<int> doctorlevel;
        int all;
        GetDoctorValue(_status, out doctorlevel, out all);
        
        // Integer range 0..100 inclusive, with success when roll ≤ all. A value of 100 always
        // succeeds, and 0 still succeeds on a roll of 0, once in 101.
        int roll = UnityEngine.Random.Range(0, 101);
        return (roll <= all);
    }
    /////////////////////更新每个任务的状态///////////////////////////////////////
    public void UpdateMissionState(double timeNow)
    {
        // Advances missions by comparing timeNow with their stored start times, then schedules and
        // fires the boss event.
        if(EASTWORLDSAVE == null)
        {
            return;
        }

        for (int i = 0; i < EASTWORLDSAVE.m_missionStauts.Count; i++)
        {
            EastWorldMissionStatusVO _vo = EASTWORLDSAVE.m_missionStauts[i];
            if (_vo.m_status == 2)
            {
                double cartime = _vo.m_carTime;
                double elapsed = timeNow - _vo.m_startTime;

                // The cure starts at the moment the car arrived, not at this poll, so a late poll
                // loses no cure time; the status-3 check below then runs in the same pass.
                if (elapsed > cartime)
                {
                    StartCure(_vo, _vo.m_startTime + _vo.m_carTime);
                }
            }
            if (_vo.m_status == 3)
            {
                float cureTime = GetTotalCureTime(_vo);
                double realCureOver = _vo.m_startCureTime + cureTime;
                if(timeNow > realCureOver)
                {
                    // The success roll happens once here and is stored before "33-08" is sent.
                    _vo.m_status = 4;
                    _vo.m_bMissionSuccess = RollMissionSuccess(_vo);
                    SendNotification("33-08", _vo);
                }

                // 小游戏相关：检查是否出现特殊病人
                if (_vo.m_bSpecialPtFound || _vo.m_specialPtStartTime < 0f)
                {
                    // Skips missions whose special patient already appeared or was never scheduled
                    // (StartCure stores −1 then).
                    continue;
                }
                {
                    // Once the scheduled time passes the patient is marked found, which prevents
                    // the notices from repeating on later polls.
                    if(timeNow > _vo.m_specialPtStartTime)
                    {
                        _vo.m_bSpecialPtFound = true;

                        SendNotification("33-07", _vo);
                        SendNotification("17-05", null, Localization.Get("ew_119"));
                    }
                    else
                    {

                    }
                }

            }
        }

        // Only one boss event at a time; OnClusuDead clears the flag and reschedules.
        if(bSpecialEventAppear)
        {
            return;
        }

        //时间到,出特殊病人
        if (m_eastWorldStatusVO.m_nextClusuTime <= 0)
        {
            // A zero or negative next time means nothing is scheduled yet, so one is set 6 to 10
            // hours ahead.
            m_eastWorldStatusVO.m_nextClusuTime = timeNow + GetNextClusuTime();
        }

        // Fires only while the player is in the east world. The notification alternates by kill
        // count: even sends "33-20", odd "33-22".
        if(m_isInEastWorld && timeNow >= m_eastWorldStatusVO.m_nextClusuTime)
        {
            bSpecialEventAppear = true;
            SendNotification(m_eastWorldStatusVO.m_numClusu % 2 == 0 ? "33-20" : "33-22");
        }

    }

    public void MissionComplete(EastWorldMissionStatusVO mission, bool bSuccess)
    {
        // Removes a finished mission. On success the city's visit count rises and contribution
        // grows by MISSION_CONTRIBUTION, which can send rank-up notices through the Contribution
        // setter. Every assigned doctor is set to working status 0.
        if(mission == null)
        {
            return;
        }

        if(bSuccess)
        {
            // Only increments a visit record that already exists.
            AddEnterTimeById(mission.m_cityId);

            // 任务完成 贡献度增加
            Contribution += MISSION_CONTRIBUTION;
        }

        EASTWORLDSAVE.m_MissionNum++;

        foreach(string _id in mission.m_doctorInfoStr)
        {
            if(_id != null)
            {
                pxDoctor.GetDoctorById(_id).m_workingStatues = 0;
            }
        }

        //删除任务
        if (EASTWORLDSAVE.m_missionStauts.Contains(mission))
        {
            EASTWORLDSAVE.m_missionStauts.Remove(mission);
        }
        mission = null;

        SendNotification("33-12");
    }

    public bool isOutWorkInEast( string _id)
    {
        // A doctor counts as out while sitting in any mission slot, whatever that mission's
        // status.
        if (EASTWORLDSAVE.m_missionStauts == null)
        {
            return false;
        }
        foreach (EastWorldMissionStatusVO vo in EASTWORLDSAVE.m_missionStauts)
        {
            foreach( string _doctorid in vo.m_doctorInfoStr)
            {
                if (_doctorid != null && _id == _doctorid)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool isFreeHighLevelCar()
    {
        return EASTWORLDSAVE.m_freeHighLevelCar;
    }

    public void setFreeHighLevelCar(bool use)
    {
        EASTWORLDSAVE.m_freeHighLevelCar = use;
    }

    public bool isNewMission()
    {
        if (EASTWORLDSAVE.m_missionStauts == null)
        {
            return false;
        }
        foreach (EastWorldMissionStatusVO vo in EASTWORLDSAVE.m_missionStauts)
        {
            if(vo.m_status == 1)
            {
                return true;
            }
        }
        return false;
    }

    public void GetMissionInfoNum(out int notstartMissionNum, out int completeMissionNum, out int specialMissionNum)
    {
        // specialMissionNum counts missions with a found special patient, separately from the
        // status counts.
        notstartMissionNum = 0;
        completeMissionNum = 0;
        specialMissionNum = 0;
        foreach (EastWorldMissionStatusVO vo in EASTWORLDSAVE.m_missionStauts)
        {
            if (vo.m_status == 1)
            {
                notstartMissionNum += 1;
            }
            if (vo.m_status == 4)
            {
                completeMissionNum += 1;
            }
            if (vo.m_bSpecialPtFound)
            {
                specialMissionNum += 1;
            }
        }
    }

    public void checkCanNotOutDoctor()
    {
        // Empties the doctor slots of missions not yet started; slot lists shorter than three are
        // left as they are.
        if (EASTWORLDSAVE.m_missionStauts != null)
        {
            foreach (EastWorldMissionStatusVO vo in EASTWORLDSAVE.m_missionStauts)
            {
                if (vo.m_status == 1)
                {
                    if (vo.m_doctorInfoStr == null)
                    {
                        continue;
                    }

                    if (vo.m_doctorInfoStr.Count < 3)
                    {
                        continue;
                    }

                    for (int i = 0; i < 3; i++)
                    {
                        vo.m_doctorInfoStr[i] = null;
                    }
                }
            }
        }
    }

    public bool isDoctorCanScan(string _id)
    {
        // The scan list is created on demand by each of these accessors, so saves without it still
        // work.
        if (EASTWORLDSAVE.m_scanDoctor == null)
        {
            EASTWORLDSAVE.m_scanDoctor = new List<string>();
        }

        return EASTWORLDSAVE.m_scanDoctor.Contains(_id);
    }

    public void AddDoctorCanScan(string _id)
    {
        if (EASTWORLDSAVE.m_scanDoctor == null)
        {
            EASTWORLDSAVE.m_scanDoctor = new List<string>();
        }

        if (EASTWORLDSAVE.m_scanDoctor.Contains(_id))
        {
            return;
        }
        EASTWORLDSAVE.m_scanDoctor.Add(_id);
    }

    public bool canScanDocotr()
    {
        if (EASTWORLDSAVE.m_scanDoctor == null)
        {
            EASTWORLDSAVE.m_scanDoctor = new List<string>();
        }

        // Returns false once three doctors are recorded; ClearScanDoctor empties the list.
        if (EASTWORLDSAVE.m_scanDoctor.Count >= 3)
        {
            return false;
        }
        return true;
    }

    public void ClearScanDoctor()
    {
        if (EASTWORLDSAVE.m_scanDoctor == null)
        {
            EASTWORLDSAVE.m_scanDoctor = new List<string>();
        }

        EASTWORLDSAVE.m_scanDoctor.Clear();
    }

    public bool isCityUnlock(string _id)
    {
        // IsShowCity consults this list for cities whose unlock requirement is "Puzzle".
        if (EASTWORLDSAVE.m_UnlockCity == null)
        {
            EASTWORLDSAVE.m_UnlockCity = new List<string>();
        }

        return EASTWORLDSAVE.m_UnlockCity.Contains(_id);
    }

    public void AddCityUnlock(string _id)
    {
        if (EASTWORLDSAVE.m_UnlockCity == null)
        {
            EASTWORLDSAVE.m_UnlockCity = new List<string>();
        }

        if (EASTWORLDSAVE.m_UnlockCity.Contains(_id))
        {
            return;
        }
        EASTWORLDSAVE.m_UnlockCity.Add(_id);      
    }

    //建造道路CD
    public bool isBuildCD()
    {
        // Only checks that a cooldown record exists; its start time is not compared here.
        if (m_eastWorldStatusVO.m_buildWaitCD == null)
        {
            return false;
        }

        return true;
    }

    public bool isBuildStatus(string _id)
    {
        if (m_eastWorldStatusVO.m_buildStatus == null)
        {
            return false;
        }
        foreach ( EastWorldBuildStatusVO vo in m_eastWorldStatusVO.m_buildStatus)
        {
            if (vo.m_cityID == _id)
            {
                return true;
            }
        }
        return false;
    }

    public void StartBuildStatus(string _id)
    {
        if(m_eastWorldStatusVO.m_buildStatus == null)
        {
            m_eastWorldStatusVO.m_buildStatus = new List<EastWorldBuildStatusVO>();
        }

        // Records the build start at the current game time.
        EastWorldBuildStatusVO vo = new EastWorldBuildStatusVO();
        vo.m_cityID = _id;
        vo.m_startTime = m_allSaveData.m_profileVO.m_time;
        m_eastWorldStatusVO.m_buildStatus.Add(vo);
    }

    public void StartBuildCD()
    {
        // Replaces any previous cooldown record; its city id is left unset.
        EastWorldBuildStatusVO vo = new EastWorldBuildStatusVO();
        vo.m_startTime = m_allSaveData.m_profileVO.m_time;
        m_eastWorldStatusVO.m_buildWaitCD = vo;
    }

    public EastWorldBuildStatusVO GetBuildStatusById(string _id)
    {
        if (m_eastWorldStatusVO.m_buildStatus == null)
        {
            return null;
        }

        foreach (EastWorldBuildStatusVO vo in m_eastWorldStatusVO.m_buildStatus)
        {
            if (vo.m_cityID == _id)
            {
                return vo;
            }
        }
        return null;
    }
    public EastWorldBuildStatusVO GetBuildCD()
    {
        return m_eastWorldStatusVO.m_buildWaitCD;
    }

    public string GetOtherBridgeById( string _id)
    {
        // Finds a city under construction that shares a not-yet-built road with the given city and
        // returns its id, or an empty string if none. When several match, the last one scanned
        // wins, and m_buildStatus must be non-null.
        string buildid = string.Empty;

        CityInfoVO vo = GetCityById(_id);
        foreach( EastWorldBuildStatusVO buildVo in EASTWORLDSAVE.m_buildStatus)
        {
            CityInfoVO buildinfo = GetCityById(buildVo.m_cityID);
            for (int i = 0; i < buildinfo.m_Construction.Length; i++)
            {
                if (!EASTWORLDSAVE.m_roadStatus.Contains(buildinfo.m_Construction[i]))
                {
                    foreach (string str in vo.m_Construction)
                    {
                        if (str == buildinfo.m_Construction[i])
                        {
                            buildid = buildinfo.m_ID;
                        }
                    }
                }
            }
        }

        return buildid;
    }
    /////////////////////城市升级信息///////////////////////////////////////
    public EastWorldCityStatusVO GetCityStatusbyName(string _name)
    {
        // Returns the city's visit record, creating one with zero visits on first access; the name
        // must belong to a city.
        if (m_eastWorldStatusVO.m_cityStatus == null)
        {
            m_eastWorldStatusVO.m_cityStatus = new List<EastWorldCityStatusVO>();
        }
        foreach (EastWorldCityStatusVO vo in m_eastWorldStatusVO.m_cityStatus)
        {
            if (vo.cityId == GetCityByName(_name).m_ID)
            {
                return vo;
            }
        }
        EastWorldCityStatusVO newVo = new EastWorldCityStatusVO();
        newVo.cityId = GetCityByName(_name).m_ID;
        newVo.enterTime = 0;
        m_eastWorldStatusVO.m_cityStatus.Add(newVo);
        return newVo;
    }

    public void GetCityStatusLevelByName(string _name, out int _level, out int _nextLevelEnters, int _fakeAdd = 0)
    {
        // Visit thresholds double per level: 0–1 visits → 1, 2–3 → 2, 4–7 → 3, 8–15 → 4, 16–31 →
        // 5, 32+ → 6 with next -1. _fakeAdd previews extra visits. Example: 5 visits give level 3,
        // next at 8.
        _level = 0;
        _nextLevelEnters = 0;

        EastWorldCityStatusVO cityvo = GetCityStatusbyName(_name);
        int enterCount = cityvo.enterTime + _fakeAdd;
        if (enterCount >= 0 && enterCount < 2)
        {
            _level = 1;
            _nextLevelEnters = 2;
        }
        else if (enterCount >= 2 && enterCount < 4)
        {
            _level = 2;
            _nextLevelEnters = 4;
        }
        else if (enterCount >= 4 && enterCount < 8)
        {
            _level = 3;
            _nextLevelEnters = 8;
        }
        else if (enterCount >= 8 && enterCount < 16)
        {
            _level = 4;
            _nextLevelEnters = 16;
        }
        else if (enterCount >= 16 && enterCount < 32)
        {
            _level = 5;
            _nextLevelEnters = 32;
        }
        else if (enterCount >= 32)
        {
            _level = 6;
            _nextLevelEnters = -1;
        }
    }

    public void AddEnterTimeById(string _id)
    {
        // Unlike GetCityStatusbyName, this creates no record when the city has none.
        foreach (EastWorldCityStatusVO vo in m_eastWorldStatusVO.m_cityStatus)
        {
            if (vo.cityId == _id)
            {
                vo.enterTime += 1;
                break;
            }
        }
    }

    public bool IsUpLevel(string _name)
    {
        // Compares the current level with the level after one more visit: 7 visits give level 3
        // and 8 give level 4, so true.
        int level;
        GetCityStatusLevelByName(_name, out level, out _, 0);

        int levelAfterNextVisit = 0;
        GetCityStatusLevelByName(_name, out levelAfterNextVisit, out _, 1);

        return levelAfterNextVisit > level;
    }

    ////////////////////// 拼图 //////////////////////
    protected List<PuzzleVO> m_puzzleList;
    /// <summary>
    /// One record per puzzle. Bits 0–15 of m_piecesState mark collected pieces, and bit 16 (65536)
    /// marks the puzzle as done.
    /// </summary>
    protected List<PuzzleGetedVO> m_getedPuzzle;

    public List<PuzzleVO> PuzzleList
    {
        get { return m_puzzleList; }
    }

    public List<PuzzleGetedVO> PuzzleGeted
    {
        get { return m_getedPuzzle; }
    }

    public List<int> GetOrderedPuzzleIndex()
    {
        // Returns puzzle indices sorted by descending GetPuzzleCompareValue.
        List<int> ord = new List<int>();

        for(int i = 0; i < m_puzzleList.Count; ++i)
        {
            ord.Add(i);
        }

        ord.Sort(puzzleCompareF);

        return ord;
    }

    // 排序方法，有礼物的最靠前，然后是可完成，有新碎片，已收集的碎片数排后
    public int GetPuzzleCompareValue(int index)
    {
        // Ordering score: pending gift 20000, all pieces 10000, new piece 5000, 100 per collected
        // piece, plus 100 − index so earlier puzzles win ties; done puzzles lose 30000 and sink.
        // Example: index 2 with a pending gift and 5 of 8 pieces scores 20598.
        int ret = 0;

        if (GetPuzzleHasGift(index))
        {
            ret += 20000;
        }

        if (GetPuzzleCollectAll(index))
        {
            ret += 10000;
        }

        if (GetPuzzleHasNewPiece(index))
        {
            ret += 5000;
        }

        ret += GetPuzzleCollectedCount(index) * 100;

        ret += 100 - index ;

        if (GetPuzzleDone(index))
        {
            ret -= 30000;
        }

        return ret;
    }

    public int puzzleCompareF(int index1, int index2)
    {
        int p1 = GetPuzzleCompareValue(index1);
        int p2 = GetPuzzleCompareValue(index2);

        // Negated so the higher score sorts first.
        return -(p1.CompareTo(p2));
    }

    // 随机得到一个碎片，index传-1表示不指定拼图
    // 如果已经集满了，返回-1
    public int GeneratePuzzlePiece(int index, out int newIndex)
    {
        // Index -1 asks for a random puzzle that still has random pieces. Returns -1 when none
        // exists or the puzzle has no unclaimed random piece; otherwise a 0-based piece bit.
        newIndex = index;

        if(index == -1)
        {
            newIndex = randomNewPiecePuzzle();
            index = newIndex;
        }

        if(index == -1)
        {
            return -1;
        }

        PuzzleVO vo = m_puzzleList[index];
        PuzzleGetedVO gvo = m_getedPuzzle[index];

        List<int> idxList = new List<int>();

        for(int i = 0; i < vo.m_numPiece; ++i)
        {
            // m_noRandomPieces holds 1-based piece numbers, hence i+1 against the 0-based bit.
            if(((gvo.m_piecesState & (1u << i)) == 0u) && (!isNoRandomPiece(index, i+1)))
            {
                idxList.Add(i);
            }
        }

        if(idxList.Count == 0)
        {
            return -1;
        }

        int iret = UnityEngine.Random.Range(0, idxList.Count);

        return idxList[iret];
    }

    protected int randomNewPiecePuzzle()
    {
        // A puzzle is available while its collected count is below its piece count minus its
        // non-random pieces. Example: 9 pieces, 1 non-random and 7 collected is still available.
        List<int> availables = new List<int>();

        for(int i = 0; i < m_puzzleList.Count; ++i)
        {
            if(GetPuzzleCollectedCount(i) < m_puzzleList[i].m_numPiece - getNoRandomPieceCount(i))
            {
                availables.Add(i);
            }
        }

        if(availables.Count == 0)
        {
            return -1;
        }

        int iNewPiece = UnityEngine.Random.Range(0, availables.Count);

        return availables[iNewPiece];
    }

    //产生一个随机碎片和拼图
    public bool GenerateRandomPuzzle(out int idxPuzzle, out int idxPiece)
    {
        // Returns false only when no puzzle is available; the puzzle index passes through
        // GeneratePuzzlePiece unchanged.
        idxPiece = 0;

        idxPuzzle = randomNewPiecePuzzle();
        if (idxPuzzle == -1)
        {
            return false;
        }

        idxPiece = GeneratePuzzlePiece(idxPuzzle, out idxPuzzle);
        return true;
    }

    public void CollectNewPuzzlePiece(int idxPuzzle, int idxPiece)
    {
        // Negative indices, which the generators return when nothing is available, are ignored.
        if(idxPuzzle < 0 || idxPiece < 0)
        {
            return;
        }

        PuzzleGetedVO vo = m_getedPuzzle[idxPuzzle];
        vo.m_piecesState = vo.m_piecesState | (1u << idxPiece);
        vo.m_hasNewPiece = true;

        SendNotification("10-14");
    }

    public void NewPieceChecked(int idxPuzzle)
    {
        m_getedPuzzle[idxPuzzle].m_hasNewPiece = false ;
        SendNotification("10-14");
    }

    /// <summary>
    /// Bit 16 lies outside the 16 piece bits, so marking a puzzle done leaves its collected count
    /// unchanged.
    /// </summary>
    public void SetPuzzleDone(int idxPuzzle)
    {
        // flag of whether done
        m_getedPuzzle[idxPuzzle].m_piecesState = m_getedPuzzle[idxPuzzle].m_piecesState | (65536u);
    }

    public void SetPuzzleData(List<PuzzleVO> puzzleList)
    {
        m_puzzleList = puzzleList;
    }

    public bool IsAnyPuzzleCollected()
    {
        for(int i = 0; i < m_getedPuzzle.Count; ++i)
        {
            // Any nonzero state counts, including a state where only the done bit is set.
            if(m_getedPuzzle[i].m_piecesState > 0)
            {
                return true;
            }
        }

        return false;
    }

    public bool GetPuzzleHasNewPiece(int idx)
    {
        if(idx >= m_allSaveData.m_puzzleGetedVO.Count)
        {
            return false;
        }

        return m_allSaveData.m_puzzleGetedVO[idx].m_hasNewPiece;
    }

    public bool GetPuzzleCollectAll(int idx)
    {
        if (idx >= m_allSaveData.m_puzzleGetedVO.Count)
        {
            return false;
        }

        return (GetPuzzleCollectedCount(idx) == m_puzzleList[idx].m_numPiece);
    }

    public int GetPuzzleCollectedCount(int idx)
    {
        if (idx >= m_allSaveData.m_puzzleGetedVO.Count)
        {
            return 0;
        }
        int num = 0;
        PuzzleGetedVO vo = m_allSaveData.m_puzzleGetedVO[idx];
        // Counts bits 0–15 only, leaving out the done flag at bit 16.
        for (int i = 0; i < 16; ++i)
        {
            if ((vo.m_piecesState & (1u << i)) > 0u)
            {
                num++;
            }
        }

        return num;
    }

    public bool GetPuzzleDone(int idx)
    {
        if (idx >= m_allSaveData.m_puzzleGetedVO.Count)
        {
            return false;
        }

        return (m_allSaveData.m_puzzleGetedVO[idx].m_piecesState & 65536u) != 0u;
    }

    public bool GetPuzzleHasGift(int idx = -1)
    {
        // -1 checks every puzzle for a claimable gift.
        if(idx == -1)
        {
            for(int i = 0; i < m_puzzleList.Count; ++i)
            {
                if(GetPuzzleHasGift(i))
                {
                    return true;
                }
            }

            return false;
        }

        if (idx >= m_allSaveData.m_puzzleGetedVO.Count)
        {
            return false;
        }

        if(GetPuzzleGiftState(idx, 1) == 1)
        {
            return true;
        }

        if (GetPuzzleGiftState(idx, 2) == 1)
        {
            return true;
        }

        if (GetPuzzleGiftState(idx, 3) == 1)
        {
            return true;
        }
        return false;
    }

    public int GetPuzzleGiftState(int puzzleIdx, int giftIdx)
    {
        // Gift states: 0 not yet earned, 1 earned and unclaimed, 2 claimed, 3 no second gift
        // (m_rewardPiece2 negative), -1 unknown gift index. Gift 3 also needs the done bit set by
        // SetPuzzleDone.
        PuzzleVO vo = m_puzzleList[puzzleIdx];
        PuzzleGetedVO gvo = m_allSaveData.m_puzzleGetedVO[puzzleIdx];
        int ncollected = GetPuzzleCollectedCount(puzzleIdx);

        switch(giftIdx)
        {
            case 1:
                {
                    if (ncollected < vo.m_rewardPiece1)
                    {
                        return 0;
                    }

                    return gvo.m_rewardGeted[0] ? 2 : 1;
                }
            case 2:
                {
                    if(vo.m_rewardPiece2 < 0)
                    {
                        return 3;       // 该拼图没有第二个奖励
                    }

                    if (ncollected < vo.m_rewardPiece2)
                    {
                        return 0;
                    }

                    return gvo.m_rewardGeted[1] ? 2 : 1;
                }
            case 3:
                {
                    if (ncollected < vo.m_numPiece)
                    {
                        return 0;
                    }

                    if(!GetPuzzleDone(puzzleIdx))
                    {
                        return 0;
                    }

                    return gvo.m_rewardGeted[2] ? 2 : 1;
                }
        }

        return -1;
    }

    protected bool isNoRandomPiece(int puzzleIdx, int idx)
    {
        PuzzleVO vo = m_puzzleList[puzzleIdx];

        if(vo.m_noRandomPieces == null || vo.m_noRandomPieces.Length == 0)
        {
            return false;
        }

        for(int i = 0; i < vo.m_noRandomPieces.Length; ++i)
        {
            if(vo.m_noRandomPieces[i] == idx)
            {
                return true;
            }
        }

        return false;
    }

    protected int getNoRandomPieceCount(int puzzleIdx)
    {
        PuzzleVO vo = m_puzzleList[puzzleIdx];

        if(vo.m_noRandomPieces == null)
        {
            return 0;
        }

        return vo.m_noRandomPieces.Length;
    }

    ////////////////////// 排行榜 //////////////////////
    protected List<int> m_listLeaderboardRanks = null;  // 当前排行榜排名
    /// <summary>
    /// One entry per rank slot plus two, written by UpdateRankList with each slot's latest
    /// movement; null until the first update.
    /// </summary>
    private int[] m_rankStates = null;                  // 最近一次排名变动，为负表示上升

    protected List<EastLeaderboardVO> m_listEastLeaderboardVO;
    protected List<string> m_rankHospitalNameList;      // 医院名列表
    /// <summary>
    /// Name indices not held by any slot; GenerateRanks draws from here and clearUnusedRank puts
    /// names back.
    /// </summary>
    protected List<int> m_rankNotUsed;                  // 尚未被使到的医院名

    /// <summary>
    /// Contribution gained per successful mission in MissionComplete.
    /// </summary>
    public const int MISSION_CONTRIBUTION = 2;

    /// <summary>
    /// Slot i holds the hospital name index for rank i+1; 0 means unassigned, and GetHospitalName
    /// fills such slots on demand.
    /// </summary>
    public List<int> RankList
    {
        get { return m_listLeaderboardRanks; }
    }

    public List<EastLeaderboardVO> Leaderboard
    {
        get { return m_listEastLeaderboardVO; }
    }

    public int CurEastRank
    {
        get
        {
            // A leaderboard entry with equal contribution gives its rank; the first entry with
            // more gives its rank plus one; otherwise 1. Example: entries (rank 100, 10) then
            // (rank 99, 20) with contribution 15 give 100.
            for(int i = 0; i < Leaderboard.Count; ++i)
            {
                if(Leaderboard[i].m_contribution == Contribution)
                {
                    return Leaderboard[i].m_rank;
                }

                if(Leaderboard[i].m_contribution > Contribution)
                {
                    return Leaderboard[i].m_rank + 1;
                }
            }

            return 1;
        }
    }

    public int Contribution
    {
        get 
        { 
            return m_allSaveData.m_eastWorldStatusVO.m_contribution; 
        }
        set
        { 
            // Rank numbers fall as the player climbs, so newRank < oldRank is a rise; only then
            // are the rank-up notice and, with a pending reward, the reward notices sent.
            int oldRank = CurEastRank;

            m_allSaveData.m_eastWorldStatusVO.m_contribution = value; 

            int newRank = CurEastRank;

            if(newRank < oldRank)
            {
                SendNotification("33-19");

                if(HasRankReward())
                {
                    SendNotification("10-13");

                    SendNotification("17-01", new EventsInfo("EastRank", newRank.ToString()));
                }
            }
        }
    }

    public int LastRewardRank
    {
        // Rank of the last reward claimed; ClearEastRankData sets it to 999 so every table rank
        // below that counts as unclaimed.
        get { return m_allSaveData.m_eastWorldStatusVO.m_lastRewardPoints; }
    }

    // 计算下次更新累计的现实时间，单位秒
    public float UpdateRankTime
    {
        get { return m_allSaveData.m_eastWorldStatusVO.m_updateRankTime; }
        set { m_allSaveData.m_eastWorldStatusVO.m_updateRankTime = value; }
    }

    protected void InitLeaderboardRanks()
    {
        // A missing or empty list becomes 102 unassigned slots.
        if(m_listLeaderboardRanks == null || m_listLeaderboardRanks.Count == 0)
        {
            m_listLeaderboardRanks = new List<int>();

            for(int i = 0; i < 102; ++i)
            {
                m_listLeaderboardRanks.Add(0);
            }
        }

        // Every name index starts unused; the loop then removes those already held and zeroes any
        // slot repeating an earlier slot's name.
        m_rankNotUsed = new List<int>();

        for(int i = 0; i < m_rankHospitalNameList.Count; ++i)
        {
            m_rankNotUsed.Add(i);
        }

        List<int> usedRanks = new List<int>();

        for(int i = 0; i < m_listLeaderboardRanks.Count; ++i)
        {
            int rank = m_listLeaderboardRanks[i];

            if(rank <= 0)
            {
                continue;
            }

            if(usedRanks.Contains(rank))
            {
                m_listLeaderboardRanks[i] = 0;
            }
            else
            {
                usedRanks.Add(rank);
                m_rankNotUsed.Remove(rank);
            }
        }
    }

    protected int GenerateRanks(int rank)
    {
        // Takes a random unused name for the 1-based rank and removes it from the pool, which must
        // not be empty.
        int ridx = UnityEngine.Random.Range(0, m_rankNotUsed.Count);

        int nameIdx = m_rankNotUsed[ridx];
        m_listLeaderboardRanks[rank-1] = nameIdx;

        m_rankNotUsed.RemoveAt(ridx);

        return nameIdx;
    }

    public string GetHospitalName(int rank)
    {
        // rank is 1-based; a slot still at 0 gets a name here.
        int nameIndex = RankList[rank-1];

        if(nameIndex == 0)
        {
            nameIndex = GenerateRanks(rank);
        }

        return Localization.Get(m_rankHospitalNameList[nameIndex]);
    }

    // 更新排行榜，模拟排行榜变动
    public void UpdateRankList()
    {
        // Runs only when a reward is pending or the timer has reached zero; the timer is then
        // reset to one hour of seconds.
        bool hasReward = HasRankReward();

        if( (!hasReward) && UpdateRankTime > 0)
        {
            return;
        }

        // 我方排行
        Contribution = Contribution;
        
        // 随机游戏方排行
        m_rankStates = new int[m_listLeaderboardRanks.Count + 2];

        // Each assigned slot may trade places with the slot below it, with chance 0.2 + i/Count,
        // so lower slots move more. Example: with 102 slots, i 51 swaps 70% of the time, and from
        // i 82 on every time.
        for(int i = 1; i < m_listLeaderboardRanks.Count; ++i)
        {
            if(m_listLeaderboardRanks[i-1] == 0)
            {
                continue;
            }

            float v = UnityEngine.Random.Range(0f, 1f);

            float threshold = 0.2f + (float)i / (float)(m_listLeaderboardRanks.Count);

            if(v < threshold)       // 随机更新一次排行榜
            {
                // swap
                int nt = m_listLeaderboardRanks[i];
                m_listLeaderboardRanks[i] = m_listLeaderboardRanks[i-1];
                m_listLeaderboardRanks[i-1] = nt;

                // The slot now holding the entry that moved down gets −1 and the slot above +1;
                // past slot 10 the change grows by another 1 (65%) or 2 (35%).
                m_rankStates[i]--;
                m_rankStates[i-1]++;

                if(i > 10)
                {
                    float f = UnityEngine.Random.Range(0f, 1f);

                    if(f < 0.65f)
                    {
                        m_rankStates[i]--;
                        m_rankStates[i - 1]++;
                    }
                    else
                    {
                        m_rankStates[i] -= 2;
                        m_rankStates[i - 1] += 2;
                    }
                }
            }
        }

        // Frees names held three or more places below the player so the pool refills. Example:
        // rank 40 clears from index 43 (rank 44) onward.
        clearUnusedRank();

        // 一小时更新一个排名
        UpdateRankTime = GameDefines.SECONDS_PER_HOUR;
    }

    protected void clearUnusedRank()
    {
        for (int i = CurEastRank + 3; i < m_listLeaderboardRanks.Count; ++i)
        {
            if (m_listLeaderboardRanks[i] > 0)
            {
                m_rankNotUsed.Add(m_listLeaderboardRanks[i]);
                m_listLeaderboardRanks[i] = 0;
            }
        }
    }

    public bool HasRankReward()
    {
        // Entries at or above LastRewardRank count as claimed, the scan stops at the first entry
        // ranked better than the player, and any pushed entry in between means a reward is
        // waiting.
        for(int i = 0; i < Leaderboard.Count; ++i)
        {
            if(Leaderboard[i].m_rank >= LastRewardRank)      // 奖励已经领过了
            {
                continue;
            }

            if(Leaderboard[i].m_rank < CurEastRank)         // 没领，但是没到排名
            {
                break;
            }

            if(Leaderboard[i].m_push)
            {
                return true;
            }
        }

        return false;
    }

    public void GetLeaderboardReward()
    {
        for (int i = 0; i < Leaderboard.Count; ++i)
        {
            if (Leaderboard[i].m_rank >= LastRewardRank)      // 奖励已经领过了
            {
                continue;
            }

            if (Leaderboard[i].m_rank < CurEastRank)         // 没领，但是没到排名
            {
                break;
            }

            // Each pushed entry reached is claimed in turn, moving LastRewardRank to its rank and
            // sending its reward with "07-02".
            if (Leaderboard[i].m_push)
            {
                m_allSaveData.m_eastWorldStatusVO.m_lastRewardPoints = Leaderboard[i].m_rank;

                SendNotification("07-02", Leaderboard[i].m_reward, "EastLeaderboard");

            }
        }
    }

    public int NextAwardInRank()
    {
        // Rank of the first pushed entry better than the player's current rank, or 0 when there is
        // none.
        for (int i = 0; i < Leaderboard.Count; ++i)
        {
            if (Leaderboard[i].m_rank >= CurEastRank)      // 已经领过，或者眼前可领
            {
                continue;
            }

            if (Leaderboard[i].m_push)
            {
                return Leaderboard[i].m_rank;
            }
        }

        return 0;
    }

    public RewardVO[] GetNextAwardInRank()
    {
        // Reward of the first pushed entry at or better than the current rank, or null.
        for(int i = 0; i < Leaderboard.Count; ++i)
        {
            if(Leaderboard[i].m_rank > CurEastRank)
            {
                continue;
            }

            if(Leaderboard[i].m_push)
            {
                return Leaderboard[i].m_reward;
            }
        }

        return null;
    }

    public int GetRankState(int iRank)
    {
        if (m_rankStates == null)
        {
            return 0;
        }

        // iRank is 1-based; before any update every rank reads 0.
        return m_rankStates[iRank - 1];
    }

    public void ClearEastRankData()
    {
        // Resets to 102 unassigned slots and zero contribution, the latter going through the
        // Contribution setter.
        m_listLeaderboardRanks.Clear();
        for (int i = 0; i < 102; i++)
        {
            m_listLeaderboardRanks.Add(0);
        }
        Contribution = 0;
        m_allSaveData.m_eastWorldStatusVO.m_lastRewardPoints = 999;
    }

    ////////////////////// 病患 //////////////////////
    protected List<CureItemVO> m_listCureItem;

    protected List<EastMissionResultVO> m_listMissionResult;
    protected List<EastMissionResultVO> m_listPhotoWall = null;

    protected List<EastShopItemVO> m_eastShopItemList;



    public List<CureItemVO> CureItemList
    {
        get { return m_listCureItem; }
    }

    public void SpecialPatientGameResult(EastWorldMissionStatusVO mission, bool bSuccess)
    {
        // Clears the special patient so UpdateMissionState schedules no further appearance for
        // this mission.
        mission.m_bSpecialPtFound = false;
        mission.m_specialPtStartTime = -1f;
    }

    public List<EastMissionResultVO> MissionResult
    {
        get { return m_listMissionResult; }
    }

    public List<EastMissionResultVO> PhotoWallList
    {
        get
        {
            // Built once on first access from results with m_onPhotoWall > 0; its order fixes each
            // photo-wall counter's index, so m_listMissionResult must be loaded first.
            if(m_listPhotoWall == null)
            {
                m_listPhotoWall = new List<EastMissionResultVO>();

                for(int i = 0; i < m_listMissionResult.Count; ++i)
                {
                    if(m_listMissionResult[i].m_onPhotoWall > 0)
                    {
                        m_listPhotoWall.Add(m_listMissionResult[i]);
                    }
                }
            }

            return m_listPhotoWall;
        }
    }

    public List<int> PhotoWallCount
    {
        get
        {
            return m_eastWorldStatusVO.m_photoWallRecords;
        }
    }

    public void AddPhotoWallCount(int index)
    {
        // Counter encoding: 0 never recorded, negative recorded but not checked, positive checked;
        // the size is the number of times recorded. Example: 0 → −1, checked → 1, recorded again →
        // 2.
        if(PhotoWallCount[index] <= 0)
        {
            PhotoWallCount[index]--;
        }
        else
        {
            PhotoWallCount[index]++;
        }
    }

    public void PhotoWallChecked(int index)
    {
        // Turns an unchecked count positive, keeping its size.
        if(m_eastWorldStatusVO.m_photoWallRecords[index] < 0)
        {
            m_eastWorldStatusVO.m_photoWallRecords[index] = -m_eastWorldStatusVO.m_photoWallRecords[index];
        }
    }

    public bool HasPhotoWallUnchecked()
    {
        for(int i = 0; i < PhotoWallCount.Count; ++i)
        {
            if(PhotoWallCount[i] < 0)
            {
                return true;
            }
        }

        return false;
    }

    public int GetPhotoWallCollectedCount()
    {
        int ret = 0;

        for (int i = 0; i < PhotoWallCount.Count; ++i)
        {
            // Any nonzero counter counts as collected, checked or not.
            if (PhotoWallCount[i] != 0)
            {
                ret ++;
            }
        }

        return ret;
    }

    //根据条件得到一个医疗结果
    public EastMissionResultVO GetRandomMissionResult(EastWorldMissionStatusVO mission, bool bMissionSuccess)
    {
        List<EastMissionResultVO> listEmr = new List<EastMissionResultVO>();
        List<int> listWeight = new List<int>();

        // Candidates are type-1 results that fit the outcome (m_resultSuccess 0 any, 1 success, 2
        // failure) and whose minimum mission level, city level, car level and doctor count are all
        // met; a zero minimum is ignored. Returns a weighted pick, or null when nothing fits.
        int missionLevel = int.Parse(mission.m_missionLevel);

        int cityLevel, temp;
        GetCityStatusLevelByName(GetCityById(mission.m_cityId).m_IconName, out cityLevel, out temp);

        int doctorNum = 0;
        for(int i = 0; i < mission.m_doctorInfoStr.Count; ++i)
        {
            if(mission.m_doctorInfoStr[i] != null)
            {
                ++doctorNum;
            }
        }

        for(int i = 0; i < m_listMissionResult.Count; ++i)
        {
            EastMissionResultVO vo = m_listMissionResult[i];

            if(vo.m_resultType != 1)
            {
                continue;
            }

            int resultSuccess = bMissionSuccess ? 1 : 2;    // 0:不限制,1成功,2失败

            if (vo.m_resultSuccess != 0 && vo.m_resultSuccess != resultSuccess)
            {
                continue;
            }

            if(vo.m_msMissionLevel > 0 && missionLevel < vo.m_msMissionLevel)
            {
                continue;
            }

            if(vo.m_msCityLevel > 0 && cityLevel < vo.m_msCityLevel)
            {
                continue;
            }

            if(vo.m_msCarLevel > 0 && mission.m_carLevel < vo.m_msCarLevel)
            {
                continue;
            }

            if(vo.m_msDoctorCount > 0 && doctorNum < vo.m_msDoctorCount)
            {
                continue;
            }

            listEmr.Add(vo);
            listWeight.Add(vo.m_weight);
        }

        if(listEmr.Count == 0)
        {
            return null;
        }

        int index = GameUtils.GetRandomIndexByWeights(listWeight);

        return listEmr[index];
    }

    public EastMissionResultVO GetMissionResultByID(int msResultID)
    {
        for(int i =0; i < m_listMissionResult.Count; ++i)
        {
            if(m_listMissionResult[i].m_id == msResultID)
            {
                return m_listMissionResult[i];
            }
        }

        return null;
    }

    // 是否需要弹出/播放instruction
    public bool IsResultNeedToShowed(EastMissionResultVO emrVO)
    {
        // A result is shown when it belongs on the photo wall and has never been recorded (counter
        // 0); a photo-wall result missing from PhotoWallList also returns true.
        if(emrVO == null)
        {
            return false;
        }

        if(emrVO.m_onPhotoWall == 0)
        {
            return false;
        }

        for(int i = 0; i < PhotoWallList.Count; ++i)
        {
            if(PhotoWallList[i].m_id == emrVO.m_id)
            {
                return PhotoWallCount[i] == 0;
            }
        }

        return true;
    }

    // 治疗时间
    public float GetTotalCureTime(EastWorldMissionStatusVO mission)
    { 
        // Cure duration in seconds: 900 × 1, 2, 4, 8, 16 or 24 by cure time index, cut to a fifth
        // for freshman missions. Example: index 2 gives 3600, or 720 for a freshman mission; an
        // unknown index gives 0.
        float factor = 1f;          // 新手任务治疗时间缩短
        if(mission.m_missionId.Substring(0,1) == "5")
        {
            factor = 0.2f;
        }

        float fbase = 900f;     // 基础治疗时间15分钟
        float timeLevel = 0;
        switch (mission.m_cureTime)
        {
            case 0:
                timeLevel = 1f;
                break;
            case 1:
                timeLevel = 2f;
                break;
            case 2:
                timeLevel = 4f;
                break;
            case 3:
                timeLevel = 8f;
                break;
            case 4:
                timeLevel = 16f;
                break;
            case 5:
                timeLevel = 24f;
                break;
        }

        return fbase * timeLevel * factor;
    }

    public void StartCure(EastWorldMissionStatusVO mission, double startTime)
    {
        // Status and start time are set before the lookup, so a mission missing from the table
        // still enters curing but gets no special-patient setup.
        mission.m_status = 3;
        mission.m_startCureTime = startTime;

        EastWorldMissionVO emVo = GetMissionInfoById(mission.m_missionId);
        if (emVo == null)
        {
            return;
        }

        //smallgame
        mission.m_bSpecialPtFound = false;

        // The special-patient chance is the mission's m_VipRate plus 0.2 on a big success; the
        // patient appears at a random point within the cure.
        float rand = UnityEngine.Random.Range(0f, 1f); 
        float ptRate = emVo.m_VipRate;
        if (GetMissionBigSuccess(mission))
        {
            ptRate += 0.2f;
        }
        if(rand < ptRate)
        {
            float curTime = GetTotalCureTime(mission);
            float appearTime = UnityEngine.Random.Range(0f, curTime);
            mission.m_specialPtStartTime = startTime + appearTime;
        }
        else
        {
            mission.m_specialPtStartTime = -1f;
        }
    }

    public void RecordMissionResult(EastMissionResultVO resultVO)
    {
        if(resultVO == null || resultVO.m_onPhotoWall == 0)
        {
            return;
        }

        // Bumps the counter at the result's PhotoWallList index through AddPhotoWallCount.
        for(int i = 0; i < PhotoWallList.Count; ++i)
        {
            if(PhotoWallList[i].m_id == resultVO.m_id)
            {
                AddPhotoWallCount(i);
            }
        }
    }

    public int GetMissionCurePatientTargetNum(EastWorldMissionStatusVO mission)
    {
        // Target patients are m_Pnum at the cure time index times the number of assigned doctors.
        // Example: 10 with two doctors gives 20.
        EastWorldMissionVO vo = GetMissionInfoById(mission.m_missionId);

        int ret = vo.m_Pnum[mission.m_cureTime];

        int ndoctor = 0;
        for(int i = 0; i < mission.m_doctorInfoStr.Count; ++i)
        {
            if(mission.m_doctorInfoStr[i] != null)
            {
                ndoctor++;
            }
        }

        ret *= ndoctor;

        return ret;
    }

    public int GetMissionCurePatientNum(EastWorldMissionStatusVO mission, bool bSuccess)
    {
        int ret = GetMissionCurePatientTargetNum(mission);

        // 成功奖励浮动1%~15%
        if(bSuccess)
        {
            // Success multiplies by 1.01–1.15 and floors, so 20 becomes 20 to 23.
            ret = Mathf.FloorToInt(ret * UnityEngine.Random.Range(1.01f, 1.15f));

            return ret;
        }

        // Failure scales by the team value as a percentage and by 0.9–1.0, rounded up: 20 with all
        // 50 gives 9 or 10.
        List<int> dlvs;
        int all;
        GetDoctorValue(mission, out dlvs, out all);

        // 100成功，0失败
        ret = Mathf.CeilToInt(ret * all * 0.01f * UnityEngine.Random.Range(0.90f, 1f));

        return ret;
    }

    public bool isNewDay()
    {
        // The sentinel date means no day was ever logged, so today is logged and the result is
        // false. Otherwise a later year, month or day of month than the stored one counts as a new
        // day.
        if(EASTWORLDSAVE.m_TodayTime == new System.DateTime(1992,3,19))
        {
            LogToday();
        }
        System.DateTime date = EASTWORLDSAVE.m_TodayTime;
        System.DateTime today = System.DateTime.Now.Date;
        if(today.Year > date.Year)
        {
            return true;
        }

        if (today.Month > date.Month)
        {
            return true;
        }

        if (today.Day > date.Day)
        {
            return true;
        }

        return false;
    }

    public void LogToday()
    {
        EASTWORLDSAVE.m_TodayTime = System.DateTime.Now.Date;
    }

    public int KilledClusu
    {
        get { return m_eastWorldStatusVO.m_numClusu; }
    }

    //目前CLUSU是6到10小时之内随机出现1次
    public double GetNextClusuTime()
    {
        // 6 to 10 hours, in seconds.
        return UnityEngine.Random.Range(6f, 10f) * 3600f;
    }

    public void OnClusuDead(double timeNow)
    {
        // The next boss time counts from the kill; the kill count drives the alternating
        // notification in UpdateMissionState.
        m_eastWorldStatusVO.m_nextClusuTime = timeNow + GetNextClusuTime();
        m_eastWorldStatusVO.m_numClusu++;
        bSpecialEventAppear = false;
    }

    public bool IsSpecialEventAppear(double timeNow)
    {
        return bSpecialEventAppear;
    }

    public List<EastShopItemVO> EastShopList
    {
        get { return m_eastShopItemList; }
    }

    public EastShopItemVO[] GetEastShopList(int itemCount)
    {
        // Draws itemCount distinct items without replacement from a copy of the list; itemCount
        // must not exceed the shop list size.
        List<EastShopItemVO> ret = new List<EastShopItemVO>();
        List<EastShopItemVO> temp = new List<EastShopItemVO>();
        temp.AddRange(EastShopList);

        for(int i = 0; i < itemCount; ++i)
        {
            int idx = UnityEngine.Random.Range(0, temp.Count);

            ret.Add(temp[idx]);

            temp.RemoveAt(idx);
        }

        return ret.ToArray();
    }

    public bool isCanShowBallonGift()
    {
        if (EASTWORLDSAVE.m_balloonGiftTime == 0)
        {
            EASTWORLDSAVE.m_balloonGiftTime = m_allSaveData.m_profileVO.m_time;
        }

        return false;
    }
    //判断增加医院实习生数量
    public void addDoctor()
    {
        // Sets the intern limit from the next reward rank: 65–97 → 3, 46–64 → 4, 1–45 → 5, none
        // pending (0) → 6, and 98 or above leaves 0.
        int num = 0;
        int nextaward = NextAwardInRank();
        if (nextaward < 98 && nextaward >= 65)
        {
            num = 3;
        }
        else if (nextaward < 65 && nextaward >= 46)
        {
            num = 4;
        }
        else if (nextaward < 46 && nextaward >= 1)
        {
            num = 5;
        }
        else if (nextaward < 1)
        {
            num = 6;
        }
        Debug.Log(num);
        ProfileProxy profileProxy = Facade.RetrieveProxy("proxy_profile") as ProfileProxy;
        profileProxy.UpdateDoctorLimitation(num); 
    }

    // 过新手期后，变换任务为正常任务
    public void changeFreshmanId()
    {
        // For each active freshman mission, finds the freshman row with the same id from the third
        // character on but a different second character. It switches to that row and re-rolls the
        // parameter for the new type as randomMission does.
        List<EastWorldMissionVO> freshmanMissions = GetFreshmanMission();

        if( EASTWORLDSAVE.m_missionStauts == null)
        {
            return;
        }

        foreach (EastWorldMissionStatusVO vo in EASTWORLDSAVE.m_missionStauts)
        {
            if(vo.m_missionId.Substring(0,1) == "5")
            {
                foreach(EastWorldMissionVO nVo in freshmanMissions)
                {
                    if(vo.m_missionId.Substring(2) == nVo.m_ID.Substring(2) && vo.m_missionId.Substring(1,1) != nVo.m_ID.Substring(1,1))
                    {
                        Debug.Log(vo.m_missionId + " " + nVo.m_ID);

                        vo.m_missionId = nVo.m_ID;

                        vo.m_missionType = nVo.m_ID.Substring(1, 1);
                        if (vo.m_missionType == "1")
                        {
                            vo.m_missionPara = UnityEngine.Random.Range(1, 4).ToString();
                        }
                        else if (vo.m_missionType == "2")
                        {
                            vo.m_missionPara = m_sickClassify[UnityEngine.Random.Range(0, m_allSaveData.m_mapRegionStatus.m_maxRegion + 1)].m_sicks[UnityEngine.Random.Range(0, 6)];
                        }
                        if (vo.m_missionType == "3")
                        {
                            vo.m_missionPara = nVo.m_Constellation[2].ToString();
                        }
                        break;
                    }
                }
            }
        }
    }
    public void Test()
    {
        // Sets every blueprint piece and material count in the drop record to 99.
        m_eastStatusDropedVO.m_numBlueprintPiece1 = 99;
        m_eastStatusDropedVO.m_numBlueprintPiece2 = 99;
        m_eastStatusDropedVO.m_numBlueprintPiece3 = 99;
        m_eastStatusDropedVO.m_numBlueprintPiece4 = 99;
        m_eastStatusDropedVO.m_numBlueprintPiece5 = 99;
        m_eastStatusDropedVO.m_numBlueprintPiece6 = 99;

        m_eastStatusDropedVO.m_numMaterialColorfulGlass = 99;
        m_eastStatusDropedVO.m_numMaterialFluid = 99;
        m_eastStatusDropedVO.m_numMaterialHair = 99;
        m_eastStatusDropedVO.m_numMaterialJade = 99;
        m_eastStatusDropedVO.m_numMaterialJewel = 99;
        m_eastStatusDropedVO.m_numMaterialMetal = 99;
        m_eastStatusDropedVO.m_numMaterialNanmu = 99;
        m_eastStatusDropedVO.m_numMaterialPaintBlack = 99;
        m_eastStatusDropedVO.m_numMaterialPaintBlue = 99;
        m_eastStatusDropedVO.m_numMaterialPaintRed = 99;
        m_eastStatusDropedVO.m_numMaterialPaintWhite = 99;
        m_eastStatusDropedVO.m_numMaterialPaintYellow = 99;
        m_eastStatusDropedVO.m_numMaterialRock = 99;
        m_eastStatusDropedVO.m_numMaterialSucker = 99;
        m_eastStatusDropedVO.m_numMaterialWood = 99;

    }
}
