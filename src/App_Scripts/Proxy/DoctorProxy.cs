/*
 * Holds the doctor static tables and the player's saved doctor state, and answers lookups, random
 * picks, sorting and bookkeeping on them. SetDoctorDatas must run first, because it supplies the
 * tables that LoadSaveData and BuildStaticData read. LoadSaveData then takes the save object's
 * lists by reference, so later edits made here are written into that same save object. A
 * dictionary and two hash sets mirror the hired-doctor list and the training lists for fast
 * lookup; addDoctor, RemoveDoctor and UnlockTraining keep them in step. Other proxies are fetched
 * from the facade by name, and changes are announced through SendNotification.
 */
using System.Collections.Generic;
using DataTools;
using PureMVC.Patterns;
using UnityEngine;
using System;

public class DoctorProxy : Proxy
{
    //初始化静态数据 只读 
    protected List<ConstellationVO> m_constellations;
    protected List<TendencyVO>         m_tendencives;
    protected List<TrainingVO>         m_trainings;
    protected List<CatPatternVO>       m_catPatterns;
    protected List<ClothingGroupVO>    m_clothingGroups;
    protected List<FaceAvatarVO>       m_faceAvatars;

    //可用数据表 限定版本信息
    protected List<ClothingGroupVO> m_availableClothingGroups;
    /// <summary>
    /// This list and the clothing list above are filtered subsets of the full tables, rebuilt by
    /// BuildStaticData from purchases and remote config switches; code reads them through the
    /// AVAILABLE_* properties so that the rebuild check runs first.
    /// </summary>
    protected List<FaceAvatarVO>    m_availableFaceAvatars;

    //点卯使初始化静态数据 只读
    protected List<DesignerVO> m_designers;
    protected List<ColorGroupVO>    m_colorGroups;

    //新人限制用数据
    protected List<Price> m_unlockHireLimitPrice;


    /// <summary>
    /// Holds every doctor, hired or not, as assigned from outside through
    /// ALL_HIRED_UNHIRED_DOCTORS. AddHandbookDoctor checks new doctors against this list.
    /// </summary>
    protected List<DoctorVO> m_allDoctorList;
    /// <summary>
    /// This list and the next are filtered once from m_allDoctorList, on first access. Assigning a
    /// new full list later does not refresh them.
    /// </summary>
    protected List<DoctorVO> m_allDoctor4List;
    protected List<DoctorVO> m_allDoctor5List;

    /// <summary>
    /// Player profile taken from the save; its m_time is the clock used by every timing check in
    /// this class.
    /// </summary>
    protected ProfileVO m_profileVO;

    //存储数据
    protected List<DoctorVO> m_doctorList;
    /// <summary>
    /// These string lists are the save object's own lists and are persisted as they are. The hash
    /// sets further down only mirror them for lookup.
    /// </summary>
    protected List<string>   m_unlockedTraining;
    protected List<string>   m_newTraining;

    /// <summary>
    /// Cached ids of hired doctors; HIRED_DOCTORS rebuilds it when its size drifts, and SortDoctors
    /// reorders it in place.
    /// </summary>
    protected List<string> m_sortedDoctor;
    protected List<string> m_doctorHaveSee;

    //医师手册用数据
    protected List<string> m_handbookDoctors;
    protected List<string> m_handbookNewDoctors;
    protected List<string> m_handbookDisDoctors;

    protected List<string>   m_boughtFace;
    protected List<string>   m_boughtClothing;

    //辅助快速查询
    protected Dictionary<string, DoctorVO>         m_doctorDic;
    /// <summary>
    /// Static lookups keyed by m_id and filled by SetDoctorDatas; their indexer-based getters throw
    /// KeyNotFoundException for an unknown id.
    /// </summary>
    protected Dictionary<string, TendencyVO>       m_tendenciviesDic;
    protected Dictionary<string, ConstellationVO>  m_constellationsDic;
    protected Dictionary<string, TrainingVO>       m_trainingDic;
    /// <summary>
    /// Mirror m_unlockedTraining and m_newTraining for constant-time Contains; both are rebuilt in
    /// LoadSaveData and must be changed together with their lists.
    /// </summary>
    protected HashSet<string>                      m_unlockedTrainingSet;
    protected HashSet<string>                      m_newTrainingSet;
    /// <summary>
    /// Remote config UPDATE_TIME of the last BuildStaticData pass. The first pass builds the lists
    /// unless the remote time happens to equal this initial value.
    /// </summary>
    private DateTime m_staticDataUpdateTime = new DateTime(1,1,2);

    public new const string NAME = "proxy_doctor";
    public DoctorProxy() : base("proxy_doctor")
    { }

    /// <summary>
    /// Called when the proxy is registered; it only builds the hire-limit price table, so all other
    /// state stays null until SetDoctorDatas and LoadSaveData run.
    /// </summary>
    public override void OnRegister()
    {
        // Ten entries read by GetHireLimitPrice: the first two cost nothing, then gem prices of 1
        // followed by 10 doubling up to 640 (index 2 is 1, index 3 is 10, index 9 is 640).
        m_unlockHireLimitPrice = new List<Price>();
        m_unlockHireLimitPrice.Add(new Price(0f, 0));
        m_unlockHireLimitPrice.Add(new Price(0f, 0));
        m_unlockHireLimitPrice.Add(new Price(1f, Price.PriceType.GEM));
        m_unlockHireLimitPrice.Add(new Price(10f, Price.PriceType.GEM));
        m_unlockHireLimitPrice.Add(new Price(20f, Price.PriceType.GEM));
        m_unlockHireLimitPrice.Add(new Price(40f, Price.PriceType.GEM));
        m_unlockHireLimitPrice.Add(new Price(80f, Price.PriceType.GEM));
        m_unlockHireLimitPrice.Add(new Price(160f, Price.PriceType.GEM));
        m_unlockHireLimitPrice.Add(new Price(320f, Price.PriceType.GEM));
        m_unlockHireLimitPrice.Add(new Price(640f, Price.PriceType.GEM));
    }


    /// <summary>
    /// Stores the static tables by reference and indexes constellations, tendencies and trainings
    /// by m_id. It must be called before LoadSaveData, which seeds free items from the face and
    /// clothing tables.
    /// </summary>
    public void SetDoctorDatas(List<ConstellationVO>constellations, 
        List<TendencyVO> tendencives, 
        List<TrainingVO> trainings, 
        List<CatPatternVO> catPatterns, 
        List<ColorGroupVO> colorGroups,
        List<ClothingGroupVO> clothingGroups,
        List<FaceAvatarVO> faceAvatars,
        List<DesignerVO> designers)
    {
        m_constellations = constellations;
        m_tendencives    = tendencives;
        m_trainings      = trainings;
        m_catPatterns    = catPatterns;

        m_colorGroups    = colorGroups;
        m_clothingGroups = clothingGroups;
        m_faceAvatars    = faceAvatars;
        m_designers      = designers;

        // The dictionaries are recreated, so a repeated call replaces the old indexes. A duplicate
        // m_id within one table makes Dictionary.Add throw ArgumentException.
        m_constellationsDic = new Dictionary<string, ConstellationVO>();
        m_tendenciviesDic = new Dictionary<string, TendencyVO>();
        m_trainingDic = new Dictionary<string, TrainingVO>();

        for(int i=0;i<m_constellations.Count;i++)
        {
            m_constellationsDic.Add(m_constellations[i].m_id, m_constellations[i]);
        }
        for (int i = 0; i < m_tendencives.Count; i++)
        {
            m_tendenciviesDic.Add(m_tendencives[i].m_id, m_tendencives[i]);
        }
        for (int i = 0; i < m_trainings.Count; i++)
        {
            m_trainingDic.Add(m_trainings[i].m_id, m_trainings[i]);
        }
    }

    /// <summary>
    /// Binds the player's save to this proxy. It replaces null lists, binds fields to the save's
    /// lists, and rebuilds the doctor dictionary and the training sets. Then it seeds the handbook
    /// and free purchases and prunes the new-handbook list. It reads m_faceAvatars and
    /// m_clothingGroups, so SetDoctorDatas must have run.
    /// </summary>
    public void LoadSaveData(AllSaveData saveData)
    {
        //初始化玩家序列
        if (saveData.m_doctors == null)
        {
            // Every null list is replaced by an empty one first, so the rest of the method and
            // every later caller can use Count, Add and Contains without null checks.
            saveData.m_doctors = new List<DoctorVO>();
        }

        //初始化已雇佣的序列
        if (saveData.m_storedDoctors == null)
        {
            saveData.m_storedDoctors = new List<string>();
        }

        if (saveData.m_workdingDoctors == null)
        {
            saveData.m_workdingDoctors = new List<string>();
        }

        //初始化解锁训练序列
        if (saveData.m_unlockedTraining == null)
        {
            saveData.m_unlockedTraining = new List<string>();
        }
        if (saveData.m_newTraining == null)
        {
            saveData.m_newTraining = new List<string>();
        }

        if (saveData.m_doctorHaveSee == null)
        {
            saveData.m_doctorHaveSee = new List<string>();
        }

        if (saveData.m_handbookDoctors == null)
        {
            saveData.m_handbookDoctors = new List<string>();
        }
        if (saveData.m_handbookNewDoctors == null)
        {
            saveData.m_handbookNewDoctors = new List<string>();
        }
        if (saveData.m_handbookDisDoctors == null)
        {
            saveData.m_handbookDisDoctors = new List<string>();
        }
        if (saveData.m_faceihave == null)
        {
            saveData.m_faceihave = new List<string>();
        }
        if (saveData.m_bodyihave == null)
        {
            saveData.m_bodyihave = new List<string>();
        }
        //添加旧版本数据兼容代码
        saveData.m_storedDoctors.Clear();
        // Together with the line above, both hire lists are emptied on every load, whatever the
        // save held.
        saveData.m_workdingDoctors.Clear();

        //初始化玩家个人数据
        m_profileVO       = saveData.m_profileVO;
        // These assignments alias the save's lists, not copies, so adding or removing doctors here
        // changes saveData.m_doctors directly.
        m_doctorList      = saveData.m_doctors;

        m_unlockedTraining= saveData.m_unlockedTraining;
        m_newTraining     = saveData.m_newTraining;
        m_doctorHaveSee   = saveData.m_doctorHaveSee;
        m_handbookDoctors = saveData.m_handbookDoctors;
        
        // The lookups are built fresh on each load, so nothing from a previous save survives in
        // them.
        m_doctorDic = new Dictionary<string, DoctorVO>();
        m_newTrainingSet = new HashSet<string>();
        m_unlockedTrainingSet = new HashSet<string>();

        //初始化玩家查找
        for (int i = 0; i < m_doctorList.Count; i++)
        {
            // Each doctor is registered under its m_id; a repeated id would make Dictionary.Add
            // throw, so the later doctor is given a fresh id instead.
            string id = m_doctorList[i].m_id;

            //添加旧版本兼容代码
            if (m_doctorDic.ContainsKey(id))
            {
                Debug.LogWarning("The doctor's id has already exist: " + id);
                // The new id is also written back into the doctor, so the list and the dictionary
                // agree. It is produced by getNewDoctorId and is not checked against existing
                // keys.
                id = getNewDoctorId();
                m_doctorList[i].m_id = id;
            }

            m_doctorDic.Add(id, m_doctorList[i]);
        }
        
        // An empty handbook is seeded with the ids of all hired doctors. HIRED_DOCTORS reads
        // m_doctorDic, so this step must follow the loop above, and m_handbookDoctors is the same
        // list as saveData.m_handbookDoctors.
        if (m_handbookDoctors.Count <= 0)
        {
            for (int i = 0; i < HIRED_DOCTORS.Count; i++)
            {
                saveData.m_handbookDoctors.Add(HIRED_DOCTORS[i]);
            }
        }

        // 形象背饰购买信息
        m_boughtFace = saveData.m_faceihave;
        // An empty purchase list is seeded with every face priced 0, so free faces count as
        // bought; a list that already has entries is left as saved.
        if (m_boughtFace.Count <= 0)
        {
            foreach (FaceAvatarVO faceAvatarVo in m_faceAvatars)
            {
                if (faceAvatarVo.m_price == 0)
                {
                    m_boughtFace.Add(faceAvatarVo.m_id);
                }
            }
        }
        
        // 衣服
        m_boughtClothing = saveData.m_bodyihave;
        // Same seeding for clothing: with no saved purchases, each clothing group whose price is 0
        // is recorded as bought.
        if (m_boughtClothing.Count <= 0)
        {
            foreach (ClothingGroupVO clothingGroupVo in m_clothingGroups)
            {
                if (clothingGroupVo.m_price == 0)
                {
                    m_boughtClothing.Add(clothingGroupVo.m_id);
                }
            }
        }

                

        m_handbookNewDoctors = saveData.m_handbookNewDoctors;
        m_handbookDisDoctors = saveData.m_handbookDisDoctors;

        //旧存档修正
        for (int i = 0; i < m_doctorList.Count; i++)
        {
            // Each saved doctor is passed to CheckDoctorProperty before any query runs on it.
            m_doctorList[i].CheckDoctorProperty();
        }


        // The sets are filled from the lists just bound, so a later Contains gives the same answer
        // as a search of the persisted list.
        foreach (string trian in m_unlockedTraining)
        {
            m_unlockedTrainingSet.Add(trian);
        }

        foreach (string trian in m_newTraining)
        {
            m_newTrainingSet.Add(trian);
        }

        // Matching entries are first collected and then removed, because removing from
        // m_handbookNewDoctors while looping over it by index would skip the next element. Entries
        // that resolve to a hired doctor below HERO rarity are dropped; entries that resolve to no
        // hired doctor are kept.
        List<string> doctorList = new List<string>();
        for (int i = 0; i < m_handbookNewDoctors.Count; i++)
        {
            if (GetDoctorById(m_handbookNewDoctors[i]) != null && GetDoctorById(m_handbookNewDoctors[i]).m_rare<DoctorRareDegree.HERO)
            {
                doctorList.Add(m_handbookNewDoctors[i]);
            }
        }
        for (int i = 0; i < doctorList.Count; i++)
        {
            m_handbookNewDoctors.Remove(doctorList[i]);
        }
        doctorList.Clear();

        // Resetting the last upload time lets the first SyncSelfAvatarDoctor after a load pass its
        // throttle once m_time is at least 60.
        m_lastUploadDoctorTime = 0;
    }

    //更新所有医生的情报 提升判定条件
    public void RefreshDoctorStatisticInfos()
    {
        // A doctor's working info is refreshed only when the profile time falls today and that
        // doctor was not already updated today, so repeated calls on the same day do nothing more.
        foreach (DoctorVO vo in m_doctorList)
        {
            if (GameUtils.IsToday(m_profileVO.m_time) && !GameUtils.IsToday(vo.m_updateWorkingInfoTime))
            {
                vo.RefreshWorkingInfos(m_profileVO.m_time);
            }
        }

        // The star flag is set when the bridge proxy reports the first play of the day but not the
        // first play overall; this method never clears it.
        BridgeProxy bridgeProxy = Facade.RetrieveProxy("proxy_bridge") as BridgeProxy;
        if(bridgeProxy.IS_TODAY_FIRST_PLAY && !bridgeProxy.IS_FIRST_PLAY)
        {
            m_profileVO.m_showDoctorStarFlag = true;
        }
    }

    /// <summary>
    /// Removes from a doctor's skilled list every sick name that SickProxy no longer knows.
    /// </summary>
    public void CheckAndFixDoctorInfo(DoctorVO doctorVO)
    {
        SickProxy sickProxy = Facade.RetrieveProxy("proxy_sick") as SickProxy;
        // Names are gathered first and removed in a second loop, because removing from
        // m_skilledSick inside its own foreach would throw InvalidOperationException.
        List<string> removeList = new List<string>();
        foreach (string sickName in doctorVO.m_skilledSick)
        {
            if (!sickProxy.HasSick(sickName))
            {
                removeList.Add(sickName);
            }
        }

        foreach (string removeSickName in removeList)
        {
            doctorVO.m_skilledSick.Remove(removeSickName);
        }
    }
    //获取一个随机的星座
    public ConstellationVO GetRandomConstellation()
    {
        // Uniform pick: Random.Range with int arguments excludes the upper bound, so the index
        // runs from 0 to Count-1. An empty table throws.
        return m_constellations[UnityEngine.Random.Range(0, m_constellations.Count)];
    }
    //根据星座ID 返回星座内容
    public TendencyVO GetTendencyById(string id)
    {
        return m_tendenciviesDic[id];
    }
    public ConstellationVO GetConstellationById(string id)
    {
        return m_constellationsDic[id];
    }

    //随机获取一个猫花纹
    public CatPatternVO GetRandomCatPattern()
    {
        // The weights list runs parallel to m_catPatterns, so the index chosen by
        // GameUtils.GetRandomIndexByWeights maps straight back to a pattern. For weights 1, 3 the
        // second pattern is picked about three times as often as the first.
        List<int> weights = new List<int>();
        for (int i = 0; i < m_catPatterns.Count; i++)
        {
            weights.Add(m_catPatterns[i].m_weight);
        }
        int r = GameUtils.GetRandomIndexByWeights(weights);
        return m_catPatterns[r];
    }

    //获取一个颜色组合
    public ColorGroupVO GetRandomColorGroup()
    {
        // Same parallel-weights scheme over the color groups.
        List<int> weights = new List<int>();
        for (int i = 0; i < m_colorGroups.Count; i++)
        {
            weights.Add(m_colorGroups[i].m_weight);
        }
        int r = GameUtils.GetRandomIndexByWeights(weights);
        return m_colorGroups[r];
    }
    //获取一个衣服
    public ClothingGroupVO GetRandomClothingGroup()
    {
        // Weighted pick drawn only from the available clothing groups; each read of
        // AVAILABLE_CLOTHING_GROUP_LIST runs the BuildStaticData check first.
        List<int> weights = new List<int>();
        for (int i = 0; i < AVAILABLE_CLOTHING_GROUP_LIST.Count; i++)
        {
            weights.Add(AVAILABLE_CLOTHING_GROUP_LIST[i].m_weight);
        }
        int r = GameUtils.GetRandomIndexByWeights(weights);

        return AVAILABLE_CLOTHING_GROUP_LIST[r];
    }

    //获取一个随机衣服
    public ClothingGroupVO GetRandomClothingGroupWithoutWeight()
    {
        // Uniform pick among available clothing, ignoring m_weight; an empty available list
        // throws.
        return AVAILABLE_CLOTHING_GROUP_LIST[UnityEngine.Random.Range(0, AVAILABLE_CLOTHING_GROUP_LIST.Count)];
    }

    public FaceAvatarVO GetRandomFaceWithoutWeight()
    {
        // Uniform pick among available faces, ignoring weights.
        return AVAILABLE_FACE_LIST[UnityEngine.Random.Range(0, AVAILABLE_FACE_LIST.Count)];
    }
    
    /// <summary>
    /// 可用的形象列表
    /// </summary>
    public List<FaceAvatarVO> AVAILABLE_FACE_LIST
    {
        get
        {
            // The rebuild check runs on every read but costs only a comparison unless the remote
            // config time has changed. A purchase alone does not refresh the list;
            // BuildStaticData(true) does.
            BuildStaticData();
            return m_availableFaceAvatars;
        }
    }
    
    /// <summary>
    /// 所有的形象列表
    /// </summary>
    public List<FaceAvatarVO> ALL_FACE_LIST
    {
        get
        {
            // Returns the full face table with no filtering and no rebuild check.
            return m_faceAvatars;
        }
    }
    
    /// <summary>
    /// 可用的衣服列表
    /// </summary>
    public List<ClothingGroupVO> AVAILABLE_CLOTHING_GROUP_LIST
    {
        get
        {
            BuildStaticData();
            return m_availableClothingGroups;
        }
    }
    
    /// <summary>
    /// 所有的衣服列表
    /// </summary>
    public List<ClothingGroupVO> ALL_CLOTHING_GROUP_LIST
    {
        get
        {
            // Returns the full clothing table, including groups hidden from the available list.
            return m_clothingGroups;
        }
    }
    
    /// <summary>
    /// 解锁的衣服列表
    /// </summary>
    public List<string> UNLOCKED_CLOTHING_LIST
    {
        get
        {
            // Same list object as the save's m_bodyihave, so adding to it records a purchase in
            // the save.
            return m_boughtClothing;            
        }
    }
    
    /// <summary>
    /// 解锁的形象列表
    /// </summary>
    public List<string> UNLOCKED_FACE_LIST
    {
        get
        {
            // Same list object as the save's m_faceihave.
            return m_boughtFace;            
        }
    }

    /// <summary>
    /// Finds the clothing group whose body, arm and foot all match. If none matches, it falls back
    /// to the first available group rather than returning null, which throws only when nothing is
    /// available.
    /// </summary>
    public string GetClothingGroupByAvatar(string body, string arm, string foot)
    {
         foreach(ClothingGroupVO clothingGroupVO in ALL_CLOTHING_GROUP_LIST)
        {
            if(clothingGroupVO.m_avatarBody == body && clothingGroupVO.m_avatarArm == arm && clothingGroupVO.m_avatarFoot == foot)
            {
                return clothingGroupVO.m_id;
            }
        }
        return AVAILABLE_CLOTHING_GROUP_LIST[0].m_id;
    }

    /// <summary>
    /// Same three-part match as above, but it reports whether a group exists instead of falling
    /// back.
    /// </summary>
    public bool IsClothingGroupExist(string body, string arm, string foot)
    {
        foreach(ClothingGroupVO clothingGroupVO in ALL_CLOTHING_GROUP_LIST)
        {
            if(clothingGroupVO.m_avatarBody == body && clothingGroupVO.m_avatarArm == arm && clothingGroupVO.m_avatarFoot == foot)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear search by id over the full table; returns null when no group has that id.
    /// </summary>
    public ClothingGroupVO GetClothingGroupByID(string clothingGroupId)
    {
        foreach(ClothingGroupVO clothingGroupVO in ALL_CLOTHING_GROUP_LIST)
        {
            if(clothingGroupVO.m_id == clothingGroupId)
            {
                return clothingGroupVO;
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on the avatar string, not the id; the first match wins and null means no match.
    /// </summary>
    public FaceAvatarVO GetFaceByString(string s)
    {
        foreach(FaceAvatarVO faceAvatarVO in ALL_FACE_LIST)
        {
            if(faceAvatarVO.m_avatar == s)
            {
                return faceAvatarVO;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search by id over all faces; returns null when not found.
    /// </summary>
    public FaceAvatarVO GetFaceByID(string id)
    {
        foreach(FaceAvatarVO faceAvatarVO in ALL_FACE_LIST)
        {
            if(faceAvatarVO.m_id == id)
            {
                return faceAvatarVO;
            }
        }
        return null;
    }

    /// <summary>
    /// Linear search over the designer table; null when absent.
    /// </summary>
    public DesignerVO GetDesignerByID(string id)
    {
        foreach(DesignerVO designerVO in m_designers)
        {
            if(designerVO.m_id == id)
            {
                return designerVO;
            }
        }
        return null;
    }

    /// <summary>
    /// Indexes the ten-entry table from OnRegister; an index outside 0 to 9 throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public Price GetHireLimitPrice(int index)
    {
        return m_unlockHireLimitPrice[index];
    }

    //是否能够扫描朋友的医生
    public int CheckIfCanScanFriendsDoctor()
    {
        // Returns 0 when scanning is allowed, otherwise the first blocking reason in check order:
        // 1 for enough outside doctors, 2 for already scanned today, 3 for the doctor limit being
        // reached.
        SickroomProxy sickroomProxy = Facade.RetrieveProxy("proxy_sickroom") as SickroomProxy;

        // 判断自己是否有外部医生
        int outSideDoctorCount = 0;
        // Outside doctors are those whose m_comeFrom is 2.
        foreach(DoctorVO d in m_doctorList)
        {
            if(d.m_comeFrom == 2)
            {
                outSideDoctorCount ++;
            }
        }
        // The required count is the unlocked sickroom count divided by 4, rounded up, with a
        // minimum of 3. For example, 14 rooms gives ceil(3.5) = 4, and 8 rooms gives 2, which is
        // raised to 3.
        int needDoctorCount = Mathf.CeilToInt(sickroomProxy.UNLOCKED_SICKROOMS.Count / 4.0f);
        if(needDoctorCount < 3)
        {
            needDoctorCount = 3;
        }
        if(outSideDoctorCount >= needDoctorCount)
        {
            return 1; // 外部医生数量达到病房数量 / 4，最少为3
        }
        // Comes after the outside-doctor check, so code 1 wins even when a scan was already made
        // today.
        if(GameUtils.IsToday(m_profileVO.m_lastScanAvatarTime))
        {
            return 2; // 一天一次机会
        }
        // Compares the current hired-id count against the profile's m_maxDoctor limit.
        if(HIRED_DOCTORS.Count >= m_profileVO.m_maxDoctor)
        {
            return 3; // 医生人满为患
        }
        return 0;
    }

    /// <summary>
    /// Hires a doctor in the idle state, records rare ones in the handbook, optionally notifies,
    /// and always refreshes mission status.
    /// </summary>
    public void AddIdleDoctor(DoctorVO doctorVO, string doctorId = null, bool hasNotify = true, bool isRandomDoctor = false)
    {
        doctorVO.m_workingStatues = DoctorStates.Idle;

        // addDoctor assigns a new id when doctorId is null or empty. If the resulting id is
        // already registered, the doctor is not added, but the steps below still run.
        addDoctor(doctorVO, doctorId);
        
        if(!isRandomDoctor)
        {
	        // Only doctors at HERO rarity or above, and not created as random doctors, go into the
	        // handbook.
	        if (doctorVO.m_rare >= DoctorRareDegree.HERO)
		        AddHandbookDoctor(doctorVO);
        }

        if(hasNotify)
        {
            SendNotification("09-18", doctorVO);
        }
        
        MissionProxy missionProxy = Facade.RetrieveProxy("proxy_mission") as MissionProxy;
        
        // Missions are re-evaluated on every hire, even when no notification is sent.
        missionProxy.RefreshMissionStatus();
    }

    public void ResetDoctor(string doctorId)
    {
        // Rerolls a hired doctor in place through GameUtils.CreateRandomDoctor while keeping both
        // names. An unknown id gives null here and throws on the next line.
        DoctorVO resetDoctor = GetDoctorById(doctorId);

        string firstName = resetDoctor.m_firstName;
        string lastName = resetDoctor.m_lastName;
        
        GameUtils.CreateRandomDoctor(resetDoctor, GameUtils.GetRandomValue(new int[]{4, 3, 3}), string.Empty, string.Empty);

        // The names are restored after generation, so only the other attributes change.
        resetDoctor.m_firstName = firstName;
        resetDoctor.m_lastName = lastName;

        SendNotification("09-20", null, doctorId);
    }

    /// <summary>
    /// Uploads the player's avatar doctor's appearance as JSON, at most once per 60 units of
    /// profile time.
    /// </summary>
    public void SyncSelfAvatarDoctor(bool forceSync = false)
    {
        if (forceSync)
        {
            m_profileVO.m_needUploadAvatar = true;
        }
        // forceSync only raises the upload flag; it does not bypass this throttle, so a forced
        // call within 60 of the last upload does nothing now.
        if(m_profileVO.m_time - m_lastUploadDoctorTime < 60)
        {
            return;
        }
        if(m_profileVO.m_needUploadAvatar && !string.IsNullOrEmpty(m_profileVO.m_avatarDoctor))
        {
            DoctorVO dv = GetDoctorById(m_profileVO.m_avatarDoctor);
            // 序列化上传数据
            UploadAvatarVO uav = GetDoctorAppearance(dv);
            // The appearance object is serialized with JsonTool and sent together with the
            // doctor's display name in the notification.
            string uploadProfileStr = JsonTool.Serialize(uav);
            SendNotification("09-24", dv.GetDisplayName(), uploadProfileStr);
            // Only a real upload moves the throttle window; calls that return early leave it
            // unchanged.
            m_lastUploadDoctorTime = m_profileVO.m_time;
        }
    }

    public void SyncFriendsAvatarDoctors(string doctorId = null, bool force = false)
    {
        // Without force, a request is sent at most once per 900 units of profile time since the
        // last one. The doctorId argument is not used.
        if (!force && m_profileVO.m_time - m_profileVO.m_lastSyncPlayersAvatarTime < 900)
        {
            return;
        }
        
        SendNotification("09-25");
        
        // The timestamp is updated even on forced calls, which restarts the 900 window.
        m_profileVO.m_lastSyncPlayersAvatarTime = m_profileVO.m_time;
    }

    public UploadAvatarVO GetDoctorAppearance(DoctorVO dv)
    {
        UploadAvatarVO uav = new UploadAvatarVO();
        // CheckDoctorClothing runs before the fields are copied, so the snapshot reflects any
        // changes it makes to the doctor.
        dv.CheckDoctorClothing();
        uav.m_face = dv.m_face;
        uav.m_showLightLayer = dv.m_showLightLayer;
        uav.m_showDarkLayer = dv.m_showDarkLayer;
        uav.m_showWhiteLayer = dv.m_showWhiteLayer;
        uav.m_darkPattern = dv.m_darkPattern;
        uav.m_whitePattern = dv.m_whitePattern;
        uav.m_tailPattern = dv.m_tailPattern; 
        uav.m_lightColor = dv.m_lightColor;
        uav.m_darkColor = dv.m_darkColor;
        uav.m_whiteColor = dv.m_whiteColor;
        uav.m_tailBgColor = dv.m_tailBgColor;
        uav.m_tailColor = dv.m_tailColor;
        uav.m_avatarBody = dv.m_avatarBody;
        uav.m_avatarArm = dv.m_avatarArm;
        uav.m_avatarFoot = dv.m_avatarFoot;
        uav.m_avatarHeadOrnaments = dv.m_avatarHeadOrnaments;
        uav.m_avatarBodyOrnaments = dv.m_avatarBodyOrnaments;
        return uav;
    }

    /// <summary>
    /// Copies an appearance onto a doctor. Body, arm and foot are not copied directly but taken
    /// from a defined clothing group, so the doctor always wears a set that exists in the table.
    /// </summary>
    public void ApplyAppearanceToDoctor(UploadAvatarVO uav, DoctorVO dv)
    {
        dv.m_face = uav.m_face;
        dv.m_showLightLayer = uav.m_showLightLayer;
        dv.m_showDarkLayer = uav.m_showDarkLayer;
        dv.m_showWhiteLayer = uav.m_showWhiteLayer;
        dv.m_darkPattern = uav.m_darkPattern;
        dv.m_whitePattern = uav.m_whitePattern;
        dv.m_tailPattern = uav.m_tailPattern; 
        dv.m_lightColor = uav.m_lightColor;
        dv.m_darkColor = uav.m_darkColor;
        dv.m_whiteColor = uav.m_whiteColor;
        dv.m_tailBgColor = uav.m_tailBgColor;
        dv.m_tailColor = uav.m_tailColor;
        // If the incoming parts match no group, the first available group is used instead. Its id
        // is then found again in the full table, since available groups are drawn from it.
        string clothingGroup = GetClothingGroupByAvatar(uav.m_avatarBody, uav.m_avatarArm, uav.m_avatarFoot);
        ClothingGroupVO clothingGroupVO = GetClothingGroupByID(clothingGroup);
        dv.m_avatarBody = clothingGroupVO.m_avatarBody;
        dv.m_avatarArm = clothingGroupVO.m_avatarArm;
        dv.m_avatarFoot = clothingGroupVO.m_avatarFoot;
        dv.m_avatarHeadOrnaments = uav.m_avatarHeadOrnaments;
        dv.m_avatarBodyOrnaments = uav.m_avatarBodyOrnaments;
        // CheckDoctorClothing runs last, after every appearance field has been set.
        dv.CheckDoctorClothing();
    }

    //根据ID返回医生
    public DoctorVO GetDoctorById(string id)
    {
        // A null id is checked first because Dictionary.TryGetValue throws on a null key; an
        // unknown id also gives null.
        if (id == null) return null;
        DoctorVO dv = null;
        if (m_doctorDic.TryGetValue(id, out dv))
            return dv;
        else
            return null;
    }

    public bool HasHiredDoctor(string id)
    {
        // Looks up the hired dictionary only; a null id throws ArgumentNullException.
        return m_doctorDic.ContainsKey(id);
    }

    //根据ID返回训练内容
    public TrainingVO GetTrainById(string id)
    {
        // Indexer lookup, so an unknown training id throws KeyNotFoundException.
        return m_trainingDic[id];
    }

    //返回所有已雇佣和未雇佣的医生
    public List<DoctorVO> ALL_HIRED_UNHIRED_DOCTORS
    {
        // Never returns null: a missing list is replaced by an empty one.
        get
        {
            if(m_allDoctorList == null)
            {
                m_allDoctorList = new List<DoctorVO>();
            }
            return m_allDoctorList;
        }
        set
        {
            if(m_allDoctorList == null)
            {
                m_allDoctorList = new List<DoctorVO>();
            }
            // The assigned value replaces the list outright, so the empty list created just above
            // is discarded when the setter runs.
            m_allDoctorList = value;
        }
    }

    public List<DoctorVO> ALL_HIRED_UNHIRED_ORANGE_DOCTORS
    {
        get
        {
            // Built once from m_allDoctorList on first access; it reads m_allDoctorList directly,
            // so that list must be assigned first.
            if (m_allDoctor4List == null)
            {
                m_allDoctor4List = new List<DoctorVO>();
                foreach (DoctorVO vo in m_allDoctorList)
                {
                    if (vo.m_rare == DoctorRareDegree.HERO)
                    {
                        m_allDoctor4List.Add(vo);
                    }
                }
            }
            return m_allDoctor4List;
        }
    }
    
    public List<DoctorVO> ALL_HIRED_UNHIRED_PURPLE_DOCTORS
    {
        get
        {
            // Same one-time filter for EPIC rarity.
            if (m_allDoctor5List == null)
            {
                m_allDoctor5List = new List<DoctorVO>();
                foreach (DoctorVO vo in m_allDoctorList)
                {
                    if (vo.m_rare == DoctorRareDegree.EPIC)
                    {
                        m_allDoctor5List.Add(vo);
                    }
                }
            }
            return m_allDoctor5List;
        }
    }

    public int ORANGE_DOCTORS_COUNT
    {
        get
        {
            // Counted fresh on every read over the hired doctors only.
            int orangeDoctorNum = 0;
            foreach (DoctorVO doctor in m_doctorList)
            {
                if (doctor.m_rare == DoctorRareDegree.HERO)
                {
                    orangeDoctorNum++;
                }
            }
            return orangeDoctorNum;
        }
    }
    
    public int PURPLE_DOCTORS_COUNT
    {
        get
        {
            int purpleDoctorNum = 0;
            foreach (DoctorVO doctor in m_doctorList)
            {
                if (doctor.m_rare == DoctorRareDegree.EPIC)
                {
                    purpleDoctorNum++;
                }
            }
            return purpleDoctorNum;
        }
    }

    //排序后返回已雇佣的医生
    public List<string> HIRED_DOCTORS
    {
        get
        {
            // The cached list is refilled from the dictionary keys only when it is missing or its
            // size differs from the hired count. With equal counts, the order left by SortDoctors
            // is kept.
            if (m_sortedDoctor == null || m_sortedDoctor.Count != m_doctorList.Count)
            {
                if (m_sortedDoctor == null)
                {
                    m_sortedDoctor = new List<string>() ;
                }
                else
                {
                    m_sortedDoctor.Clear();
                }
                m_sortedDoctor.AddRange(m_doctorDic.Keys);
            }
            return m_sortedDoctor;
        }
    }

    // 记录图鉴中新增的医生
    public void AddHandbookDoctor(DoctorVO _doctor)
    {
        // The getter never returns null, so this check effectively guards only against an empty
        // master list.
        if(ALL_HIRED_UNHIRED_DOCTORS == null || ALL_HIRED_UNHIRED_DOCTORS.Count == 0)
        {
            Debug.Log("The list \"ALL_DOCTORS\" is null or empty");
            return;
        }
            
        bool isExist = false;
        // Only doctors whose m_uniqueID appears in the master list are recorded; anything else is
        // ignored without a message.
        foreach (DoctorVO vo in ALL_HIRED_UNHIRED_DOCTORS)
        {
            if (vo.m_uniqueID == _doctor.m_uniqueID)
            {
                isExist = true;
                break;
            }
        }
        if (!isExist) return;

        // 同一医生可能会出现多次记录的问题
        if (!m_handbookDoctors.Contains(_doctor.m_id))
        {
            m_handbookDoctors.Add(_doctor.m_id);
        }
        // 新增医生列表记录uniqueID
        if (!m_handbookNewDoctors.Contains(_doctor.m_uniqueID))
        {
            m_handbookNewDoctors.Add(_doctor.m_uniqueID);
        }
    }

    //返回图鉴里解锁的医生
    public List<string> HANDBOOK_DOCTORS
    {
        get { return m_handbookDoctors; }
    }
    
    public List<string> HANDBOOK_NEWDOCTORS
    {
        get { return m_handbookNewDoctors; }
    }
    public List<string> HANDBOOK_DISDOCTORS
    {
        get { return m_handbookDisDoctors; }
    }
    protected int handbooknum;
    /// <summary>
    /// Plain stored number; nothing in this class reads or changes it.
    /// </summary>
    public int HANDBOOKNUM
    {
        get { return handbooknum; }
        set { handbooknum = value; }
    }

    //对雇佣医生列表进行排序
    public void SortDoctors(int sortType, string sickID, double needTime = -1)
    {
        // Rebuilds the id list from the dictionary before every sort, so it always matches the
        // hired set. It then orders the list with ComparerDoctors.
        if (m_sortedDoctor == null)
        {
            m_sortedDoctor = new List<string>();
        }
        m_sortedDoctor.Clear();
        m_sortedDoctor.AddRange(m_doctorDic.Keys);

        // List.Sort is not stable, which is why ComparerDoctors always ends with a name comparison
        // to fix the order of otherwise equal doctors.
        m_sortedDoctor.Sort((left, right) => ComparerDoctors(sortType, sickID, needTime, left, right));
    }

    /// <summary>
    /// A chain comparator: sortType picks which comparisons run and in what order, and the first
    /// nonzero result decides. sickID enables the skill or constellation steps, needTime other than
    /// -1 enables the tired step, and a sortType outside 0 to 12 compares by name only.
    /// </summary>
    private int ComparerDoctors(int sortType, string sickID, double needTime, string left, string right)
    {
        DoctorVO leftDr = GetDoctorById(left);
        DoctorVO rightDr = GetDoctorById(right);
        int g = 0;
        switch (sortType)
        {
            case 0:
                // Sort type 0: rarity first, then skill for the given sick, then training
                // availability, then total ability.
                g = ComparerDoctorByRare(leftDr, rightDr);
                if (g != 0) return g;
                if (!string.IsNullOrEmpty(sickID))
                {
                    g = ComparerDoctorBySkill(sickID, leftDr, rightDr);
                    if (g != 0) return g;
                }
                if (needTime != -1)
                {
                    g = ComparerDoctorByTired(needTime, leftDr, rightDr);
                    if (g != 0) return g;
                }
                g = ComparerDoctorByAbility(leftDr, rightDr);
                if (g != 0) return g;
                break;
            case 1:
                g = ComparerDoctorByAbility(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByRare(leftDr, rightDr);
                if (g != 0) return g;
                if (!string.IsNullOrEmpty(sickID))
                {
                    g = ComparerDoctorBySkill(sickID, leftDr, rightDr);
                    if (g != 0) return g;
                }
                if (needTime != -1)
                {
                    g = ComparerDoctorByTired(needTime, leftDr, rightDr);
                    if (g != 0) return g;
                }
                break;

            case 2:
            case 3:
                // Types 2 and 3 share this order; idle status is compared here only when a sick id
                // is given.
                if (!string.IsNullOrEmpty(sickID))
                {
                    g = ComparerDoctorBySkill(sickID, leftDr, rightDr);
                    if (g != 0) return g;
                    g = ComparerDoctorByIdel(leftDr, rightDr);
                    if (g != 0) return g;
                }
                if (needTime != -1)
                {
                    g = ComparerDoctorByTired(needTime, leftDr, rightDr);
                    if (g != 0) return g;
                }
                g = ComparerDoctorByRare(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByAbility(leftDr, rightDr);
                if (g != 0) return g;
                break;
            
            case 4:
                g =  ComparerDoctorByPopular(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByRare(leftDr, rightDr);
                if (g != 0) return g;
                if (!string.IsNullOrEmpty(sickID))
                {
                    g = ComparerDoctorBySkill(sickID, leftDr, rightDr);
                    if (g != 0) return g;
                }
                if (needTime != -1)
                {
                    g = ComparerDoctorByTired(needTime, leftDr, rightDr);
                    if (g != 0) return g;
                }
                g = ComparerDoctorByAbility(leftDr, rightDr);
                if (g != 0) return g;
                break;

            case 5:
                g = ComparerDoctorByIntellect(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByRare(leftDr, rightDr);
                if (g != 0) return g;
                if (!string.IsNullOrEmpty(sickID))
                {
                    g = ComparerDoctorBySkill(sickID, leftDr, rightDr);
                    if (g != 0) return g;
                }
                if (needTime != -1)
                {
                    g = ComparerDoctorByTired(needTime, leftDr, rightDr);
                    if (g != 0) return g;
                }
                g = ComparerDoctorByAbility(leftDr, rightDr);
                if (g != 0) return g;
                break;

            case 6:
                g = ComparerDoctorByStrength(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByRare(leftDr, rightDr);
                if (g != 0) return g;
                if (!string.IsNullOrEmpty(sickID))
                {
                    g = ComparerDoctorBySkill(sickID, leftDr, rightDr);
                    if (g != 0) return g;
                }
                if (needTime != -1)
                {
                    g = ComparerDoctorByTired(needTime, leftDr, rightDr);
                    if (g != 0) return g;
                }
                g = ComparerDoctorByAbility(leftDr, rightDr);
                if (g != 0) return g;
                break;

            case 7:
                g = ComparerDoctorByIdel(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByRare(leftDr, rightDr);
                if (g != 0) return g;
                if (!string.IsNullOrEmpty(sickID))
                {
                    g = ComparerDoctorBySkill(sickID, leftDr, rightDr);
                    if (g != 0) return g;
                }
                if (needTime != -1)
                {
                    g = ComparerDoctorByTired(needTime, leftDr, rightDr);
                    if (g != 0) return g;
                }
                g = ComparerDoctorByAbility(leftDr, rightDr);
                if (g != 0) return g;
                break;

            case 8:
                g = ComparerDoctorByIdel(leftDr, rightDr);
                if (g != 0) return g;
                if (!string.IsNullOrEmpty(sickID))
                {
                    // The mission for sickID supplies three constellation numbers. Matching is
                    // tried on index 2, then 1, then 0, so a doctor matching the third entry beats
                    // one matching only the first.
                    EastWorldMissionProxy missionProxy = Facade.RetrieveProxy("proxy_eastworld_mission") as EastWorldMissionProxy;
                    // The mission's entry is prefixed with "Constellation" to form an id
                    // comparable with a doctor's m_constellation.
                    g = ComparerDoctorByConstellation("Constellation" + missionProxy.GetMissionInfoById(sickID).m_Constellation[2], leftDr, rightDr);
                    if (g != 0) return g;
                    g = ComparerDoctorByConstellation("Constellation" + missionProxy.GetMissionInfoById(sickID).m_Constellation[1], leftDr, rightDr);
                    if (g != 0) return g;
                    g = ComparerDoctorByConstellation("Constellation" + missionProxy.GetMissionInfoById(sickID).m_Constellation[0], leftDr, rightDr);
                    if (g != 0) return g;
                }
                if (needTime != -1)
                {
                    g = ComparerDoctorByTired(needTime, leftDr, rightDr);
                    if (g != 0) return g;
                }
                // Without a mission match, doctors are grouped by ascending constellation number.
                g = ComparerDoctorByConstellation(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByRare(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByAbility(leftDr, rightDr);
                if (g != 0) return g;
                break;
                
            case 9:
                g = ComparerDoctorByIdel(leftDr, rightDr);
                if (g != 0) return g;
                if (!string.IsNullOrEmpty(sickID))
                {
                    g = ComparerDoctorBySkill(sickID, leftDr, rightDr);
                    if (g != 0) return g;
                }
                if (needTime != -1)
                {
                    g = ComparerDoctorByTired(needTime, leftDr, rightDr);
                    if (g != 0) return g;
                }
                g = ComparerDoctorByRare(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByAbility(leftDr, rightDr);
                if (g != 0) return g;
                break;
                
            case 10:
                g = ComparerDoctorByIdel(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByPopular(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByRare(leftDr, rightDr);
                if (g != 0) return g;
                if (!string.IsNullOrEmpty(sickID))
                {
                    g = ComparerDoctorBySkill(sickID, leftDr, rightDr);
                    if (g != 0) return g;
                }
                if (needTime != -1)
                {
                    g = ComparerDoctorByTired(needTime, leftDr, rightDr);
                    if (g != 0) return g;
                }
                g = ComparerDoctorByAbility(leftDr, rightDr);
                if (g != 0) return g;
                break;
                
            case 11:
                g = ComparerDoctorByIdel(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByIntellect(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByRare(leftDr, rightDr);
                if (g != 0) return g;
                if (!string.IsNullOrEmpty(sickID))
                {
                    g = ComparerDoctorBySkill(sickID, leftDr, rightDr);
                    if (g != 0) return g;
                }
                if (needTime != -1)
                {
                    g = ComparerDoctorByTired(needTime, leftDr, rightDr);
                    if (g != 0) return g;
                }
                g = ComparerDoctorByAbility(leftDr, rightDr);
                if (g != 0) return g;
                break;
            
            case 12:
                g = ComparerDoctorByIdel(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByStrength(leftDr, rightDr);
                if (g != 0) return g;
                g = ComparerDoctorByRare(leftDr, rightDr);
                if (g != 0) return g;
                if (!string.IsNullOrEmpty(sickID))
                {
                    g = ComparerDoctorBySkill(sickID, leftDr, rightDr);
                    if (g != 0) return g;
                }
                if (needTime != -1)
                {
                    g = ComparerDoctorByTired(needTime, leftDr, rightDr);
                    if (g != 0) return g;
                }
                g = ComparerDoctorByAbility(leftDr, rightDr);
                if (g != 0) return g;
                break;
        }
        // Name is the final tie-breaker for every sort type, reached when all earlier comparisons
        // return 0.
        return ComparerDoctorByName(leftDr, rightDr);
    }

    private int ComparerDoctorByRare(DoctorVO left, DoctorVO right)
    {
        // Subtracting from 5 turns a descending order into an ascending compare: rarity 4 against
        // 2 gives 1 against 3, so the rarer doctor comes first.
        return (5 - left.m_rare).CompareTo(5 - right.m_rare);
    }

    private int ComparerDoctorByAbility(DoctorVO left, DoctorVO right)
    {
        // Total ability is the sum of popular, intellect and strength. With 300 against 250, 1200
        // against 1250 compares as -1, so the higher total sorts first.
        int l = left.m_popular + left.m_intellect + left.m_strength;
        int r = right.m_popular + right.m_intellect + right.m_strength;
        return (1500 - l).CompareTo(1500 - r);
    }

    private int ComparerDoctorByPopular(DoctorVO left, DoctorVO right)
    {
        // Higher popular sorts first, using the same reversed subtraction as the other stat
        // comparers.
        return (500 - left.m_popular).CompareTo(500 - right.m_popular);
    }

    private int ComparerDoctorByIntellect(DoctorVO left, DoctorVO right)
    {
        return (500 - left.m_intellect).CompareTo(500 - right.m_intellect);
    }

    private int ComparerDoctorByStrength(DoctorVO left, DoctorVO right)
    {
        return (500 - left.m_strength).CompareTo(500 - right.m_strength);
    }

    private int ComparerDoctorBySkill(string sickId, DoctorVO left, DoctorVO right)
    {
        // A doctor skilled in the sick sorts before one who is not. If both are skilled, the
        // higher m_sickExp for that sick wins. If neither is, any skill at all beats none.
        bool leftHasSkill = left.m_skilledSick.Contains(sickId);
        bool rightHasSkill = right.m_skilledSick.Contains(sickId);
        if (leftHasSkill && rightHasSkill)
        {
            // Both doctors are known to list the sick here, and the indexer assumes each also has
            // an m_sickExp entry for it; a missing entry throws.
            int leftExp = left.m_sickExp[sickId];
            int rightExp = right.m_sickExp[sickId];
            if (leftExp > rightExp) return -1;
            if (leftExp < rightExp) return 1;
            return 0;
        }
        else if (leftHasSkill && !rightHasSkill)
        {
            return -1;
        }
        else if (!leftHasSkill && rightHasSkill)
        {
            return 1;
        }
        else
        {
            if (left.m_skilledSick.Count > 0 && right.m_skilledSick.Count == 0)
                return -1;
            if (left.m_skilledSick.Count == 0 && right.m_skilledSick.Count > 0)
                return 1;
            return 0;
        }
    }

    /// <summary>
    /// A doctor counts as finished when all three stats have reached their final values, or when
    /// the time since their last training is still under their cooldown. Finished doctors sort
    /// after the others.
    /// </summary>
    private int ComparerDoctorByTired(double time, DoctorVO left, DoctorVO right)
    {
        bool leftFinished = true;
        bool rightFinished = true;

        if (left.m_popular >= left.GetFinalPopular() && left.m_intellect >= left.GetFinalIntellect() && left.m_strength >= left.GetFinalStrength())
            leftFinished = true;
        else
            leftFinished = (time - left.m_lastTrainingTime) < GetTrainingCooldown(left.m_id);

        if (right.m_popular >= right.GetFinalPopular() && right.m_intellect >= right.GetFinalIntellect() && right.m_strength >= right.GetFinalStrength())
            rightFinished = true;
        else
            rightFinished = (time - right.m_lastTrainingTime) < GetTrainingCooldown(right.m_id);

        if (leftFinished && !rightFinished) return 1;
        if (!leftFinished && rightFinished) return -1;
        return 0;
    }

    private int ComparerDoctorByIdel(DoctorVO left, DoctorVO right)
    {
        // Compares working states by their underlying order, so a lower state value comes first.
        return left.m_workingStatues.CompareTo(right.m_workingStatues);
    }

    private int ComparerDoctorByName(DoctorVO left, DoctorVO right)
    {
        // string.CompareTo is culture-sensitive, so name order follows the current culture.
        return left.GetDisplayName().CompareTo(right.GetDisplayName());
    }

    private int ComparerDoctorByConstellation(string constellationId, DoctorVO left, DoctorVO right)
    {
        // The doctor whose constellation equals the given id comes first; if both or neither
        // match, this step returns 0.
        bool leftEquals = constellationId == left.m_constellation;
        bool rightEquals = constellationId == right.m_constellation;
        if (leftEquals && !rightEquals)
            return -1;
        if (!leftEquals && rightEquals)
            return 1;
        return 0;
    }

    private int ComparerDoctorByConstellation(DoctorVO left, DoctorVO right)
    {
        // Skips the first 13 characters, the length of "Constellation", and parses the rest as a
        // number. Comparing numbers orders 3 before 11, where comparing strings would not. Any
        // other format makes int.Parse throw.
        int lc = int.Parse(left.m_constellation.Substring(13));
        int rc = int.Parse(right.m_constellation.Substring(13));

        if (lc > rc) return 1;
        if (lc < rc) return -1;
        return 0;
    }
    //返回玩家队列
    public List<DoctorVO> DOCTOR_LIST
    {
        get { return m_doctorList; }
    }

    //返回所有的训练详细内容
    public List<TrainingVO> TRAINING_LIST
    {
        get { return m_trainings; }
    }

    public List<string> DOCTOR_HAVE_SEE
    {
        get { return m_doctorHaveSee; }
    }

    //检查并返回是否有新医生
    public bool HasNewDoctor()
    {
        // Stops at the first doctor with the new flag; an empty list gives false.
        foreach (DoctorVO vo in m_doctorList)
        {
            if (vo.m_newDoctor)
            {
                return true;
            }
        }
        return false;
    }

    //清除所有新医生标识
    public void CleanNewDoctorFlag()
    {
        // Clears the flag on every hired doctor, then sends one notification for the whole batch.
        foreach (DoctorVO vo in m_doctorList)
        {
            vo.m_newDoctor = false;
        }
        SendNotification("10-14");
    }

    //清除所有新的医生训练
    public void CleanNewTrainFlag()
    {
        // The list and its set are cleared together so IsNewTraining stays consistent with the
        // saved list.
        m_newTraining.Clear();
        m_newTrainingSet.Clear();
    }

    //某项训练是否是新的
    public bool IsNewTraining(string train)
    {
        return m_newTrainingSet.Contains(train);
    }

    public bool IsTrainingUnlock(string trainingId)
    {
        TrainingVO vo = GetTrainById(trainingId);
        // Trainings marked m_initial count as unlocked without being in the unlocked set; an
        // unknown id throws inside GetTrainById.
        if (vo.m_initial) return true;
        return m_unlockedTrainingSet.Contains(trainingId);
    }

    public bool IsTrainingFinished(string doctorId)
    {
        // Indexer lookup, so an id that is not hired throws KeyNotFoundException.
        DoctorVO dv = m_doctorDic[doctorId];

        // CheckDoctorProperty runs before the comparisons below, so they see its result.
        dv.CheckDoctorProperty();

        // Finished means every stat has reached its final value; any single stat below target
        // returns false.
        if (dv.m_popular < dv.GetFinalPopular()) return false;
        if (dv.m_intellect < dv.GetFinalIntellect()) return false;
        if (dv.m_strength < dv.GetFinalStrength()) return false;
        return true;
    }

    //解锁某项训练
    public bool UnlockTraining(string trainId)
    {
        // Returns false for an already unlocked or an initial training, so each training is
        // announced at most once. An unknown id throws at the dictionary indexer.
        if (m_unlockedTrainingSet.Contains(trainId))
        {
            return false;
        }
        if (m_trainingDic[trainId].m_initial)
        {
            return false;
        }
        // List and set are updated in pairs: the lists are saved, and the sets answer lookups.
        m_unlockedTraining.Add(trainId);
        m_unlockedTrainingSet.Add(trainId);
        m_newTraining.Add(trainId);
        m_newTrainingSet.Add(trainId);
        SendNotification("09-08", null, trainId);
        return true;
    }

    //删除某个医生
    public void RemoveDoctor(string doctorId)
    {
        // The dictionary entry goes first. The list loop then removes the first doctor with that
        // id, and an unknown id changes nothing.
        if (m_doctorDic.ContainsKey(doctorId))
            m_doctorDic.Remove(doctorId);

        foreach (DoctorVO dr in m_doctorList)
        {
            if (dr.m_id == doctorId)
            {
                m_doctorList.Remove(dr);
                // The break is required: continuing the foreach after List.Remove would throw
                // InvalidOperationException.
                break;
            }
        }
    }

    protected string getNewDoctorId()
    {
        // A GUID string without hyphens has 32 hex characters, and the first 16 are kept as the
        // id.
        string str = System.Guid.NewGuid().ToString();
        str = str.Replace("-", string.Empty);
        str = str.Substring(0, 16);
        return str;
    }
    
    /// <summary>
    /// Profile time of the last avatar upload; reset to 0 on each LoadSaveData.
    /// </summary>
    protected double m_lastUploadDoctorTime;
    //增加医生
    protected string addDoctor(DoctorVO doctorVO, string doctorId)
    {
        // A null or empty doctorId means a fresh id is generated; otherwise the given one is used
        // as is.
        if (string.IsNullOrEmpty(doctorId))
        {
            doctorVO.m_id = getNewDoctorId();
        }
        else
        {
            doctorVO.m_id = doctorId;
        }
        // The doctor's m_id is overwritten even when that id is already registered. In that case
        // the object is neither listed nor indexed, and the existing id is returned.
        if (m_doctorDic.ContainsKey(doctorVO.m_id))
        {
            return doctorVO.m_id;
        }
        // List and dictionary are added together so that GetDoctorById and DOCTOR_LIST stay in
        // step.
        m_doctorList.Add(doctorVO);
        m_doctorDic.Add(doctorVO.m_id, doctorVO);
        return doctorVO.m_id;
    }

    /// <summary>
    /// Cooldown grows with rarity: 0 gives 600, 1 gives 1800, 2 gives 3600, 3 gives 10800, and 4 or
    /// any other value gives 28800. An unknown doctor also gets 28800. The values are in the units
    /// of profile time.
    /// </summary>
    public float GetTrainingCooldown(string doctorId)
    {
        DoctorVO dv = GetDoctorById(doctorId);
        if (dv == null) return 28800;
        float cool = 0;
        switch(dv.m_rare)
        {
            case 0:
                cool = 600;
                break;

            case 1:
                cool = 1800;
                break;

            case 2:
                cool = 3600;
                break;

            case 3:
                cool = 10800;
                break;

            case 4:
                cool = 28800;
                break;
            default:
                cool = 28800;
                break;
        }
        return cool;
    }

    public float GetRestTrainingCooldownTime(string doctorId)
    {
        DoctorVO dv = GetDoctorById(doctorId);
        // Elapsed time since the doctor's last training, taken from the profile clock. An unknown
        // doctor id gives null here, and the access throws.
        float cost = (float)(m_profileVO.m_time - dv.m_lastTrainingTime);

        float cool = GetTrainingCooldown(doctorId);

        // The result can be negative once the cooldown has passed. At rarity 1 (1800), 500 elapsed
        // leaves 1300, while 2000 elapsed gives -200.
        return cool - cost;
    }
    
    /// <summary>
    /// Rebuilds the available clothing and face lists only when force is set or the remote config
    /// UPDATE_TIME differs from the last build. It reads the bought lists, so LoadSaveData must
    /// have run before the first real build.
    /// </summary>
    public void BuildStaticData(bool force = false)
    {
        RemoteConfigProxy remoteConfigProxy = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;

        // Any change to remote config time triggers a full rebuild; otherwise the previous lists
        // are returned unchanged.
        if (!force
            && m_staticDataUpdateTime == remoteConfigProxy.UPDATE_TIME)
        {
            return;
        }
        
        // New lists are created rather than cleared, so callers holding the old list keep their
        // old contents.
        m_availableClothingGroups = new List<ClothingGroupVO>();
        foreach (ClothingGroupVO vo in m_clothingGroups)
        {
            // 需要购买的形象，购买后解锁
            if (vo.m_price > 0 &&
                !m_boughtClothing.Contains(vo.m_id) &&
                !string.IsNullOrEmpty(vo.m_unlockSwitch) &&
                !remoteConfigProxy.IsEnable(vo.m_unlockSwitch, false))
            {
                // A paid group is hidden only when it is unbought, has a switch, and that switch
                // is off. For example, price 5, unbought, with its switch off is skipped, but the
                // same group once bought is listed.
                continue;
            }
            
            // 免费的形象，由开关控制是否可用
            if (vo.m_price == 0 && 
                !string.IsNullOrEmpty(vo.m_unlockSwitch) &&
                !remoteConfigProxy.IsEnable(vo.m_unlockSwitch, false))
            {
                // A free group is hidden when its switch is off; groups with no switch name are
                // always listed.
                continue;
            }
            
            m_availableClothingGroups.Add(vo);
        }
        
        m_availableFaceAvatars = new List<FaceAvatarVO>();
        foreach (FaceAvatarVO vo in m_faceAvatars)
        {
            // 需要购买的形象，购买后解锁
            if (vo.m_price > 0 &&
                !m_boughtFace.Contains(vo.m_id) &&
                !string.IsNullOrEmpty(vo.m_unlockSwitch) &&
                !remoteConfigProxy.IsEnable(vo.m_unlockSwitch, false))
            {
                // Same purchase and switch rule as for clothing, applied to paid faces.
                continue;
            }
            
            // 免费的形象，由开关控制是否可用
            if (vo.m_price == 0 && 
                !string.IsNullOrEmpty(vo.m_unlockSwitch) &&
                !remoteConfigProxy.IsEnable(vo.m_unlockSwitch, false))
            {
                // Same switch rule for free faces.
                continue;
            }
            
            m_availableFaceAvatars.Add(vo);
        }

        // Stored last, so the lists are marked current only after both have been built.
        m_staticDataUpdateTime = remoteConfigProxy.UPDATE_TIME;
    }

}
