/*
 * Keeps the pill mini-game's state: pill counts, discovered formulas, and the patients waiting for
 * treatment. LoadSaveData turns the string lists of the saved PillStatuesVO into dictionaries, and
 * save() writes the dictionaries back into those same lists after each change. SetPillData
 * supplies the pill, patient and disease tables that lookups scan by ID. CheckPillPatientGenerate
 * and GeneratePillPatient place patients on free waiting spots. The scene then registers each
 * patient's map item, and UsePill lowers a patient's severity until a notification is sent.
 */
using System.Collections.Generic;
using UnityEngine;

public class PillProxy : PureMVC.Patterns.Proxy  
{
    protected List<PillVO> m_pillList;
    protected List<PillPatientVO> m_pillPatientList;
    protected List<PillDiseaseVO> m_pillDiseaseList;        
    protected PillStatuesVO m_pillStatues;
    /// <summary>
    /// Holds pill ID to count, parsed from "id:count" entries; a key being present is what makes a
    /// pill count as unlocked.
    /// </summary>
    protected Dictionary<string, int> m_dicPillCount;
    /// <summary>
    /// Holds pill ID to formula string, where the formula is the ingredient IDs joined with '|'.
    /// </summary>
    protected Dictionary<string, string> m_dicFormula;
    /// <summary>
    /// Holds the live patients by ID; only their ID and severity are saved, so x and y hold spot
    /// positions assigned at runtime.
    /// </summary>
    protected Dictionary<string, PillPatientStatueVO> m_dicPillPatient;
    //病患等待區
    protected List<WaittingArea> m_patientSpot = new List<WaittingArea>();

    /// <summary>
    /// Links a patient ID to its map object; this is never saved, so it starts empty after loading,
    /// and CheckPillPatientGenerate uses the gap to re-place saved patients.
    /// </summary>
    protected Dictionary<string, StaticMapItem> m_dicPillPatientSMI = new Dictionary<string, StaticMapItem>();
    
    /// <summary>
    /// Hides the base constant so that lookups by PillProxy.NAME find this proxy's registered name.
    /// </summary>
    public new const string NAME = "proxy_pill";
    public PillProxy() : base("proxy_pill")  
    {            
    }
    /// <summary>
    /// Must run before any other member that touches the dictionaries or m_pillStatues. For
    /// example, an entry "a:5" becomes key "a" with count 5. A repeated key in the count or formula
    /// lists throws from Dictionary.Add, while a repeated patient ID is skipped and the first one
    /// kept.
    /// </summary>
    public void LoadSaveData(AllSaveData allSaveData)
    {
        m_pillStatues = allSaveData.m_pillStatuesVO;                        
        m_dicPillCount = new Dictionary<string, int>();
        foreach(string pillCountString in m_pillStatues.m_PillCountList)
        {
            string[] arry = pillCountString.Split(':');
            m_dicPillCount.Add(arry[0], int.Parse(arry[1]));
        }
        m_dicFormula = new Dictionary<string, string>();
        foreach(string formulaString in m_pillStatues.m_FormulaList)
        {
            string[] arry = formulaString.Split(':');
            m_dicFormula.Add(arry[0], arry[1]);
        }

        m_dicPillPatient = new Dictionary<string, PillPatientStatueVO>();
        foreach (string pillPatientString in m_pillStatues.m_PillPatients)
        {
            PillPatientStatueVO ppsVO = new PillPatientStatueVO(pillPatientString);
            if (!m_dicPillPatient.ContainsKey(ppsVO.patientID))
                m_dicPillPatient.Add(ppsVO.patientID, ppsVO);
        }

    }
    //將目前資料記憶到Datas
    protected void save()
    {
        // Rebuilds each saved list from scratch, so removed entries disappear and list order
        // follows dictionary enumeration.
        List<string> pillCountList = new List<string>();
        foreach (KeyValuePair<string, int> pair in m_dicPillCount)
        {
            string pillCount = string.Format("{0}:{1}", pair.Key, pair.Value);
            pillCountList.Add(pillCount);
        }
        m_pillStatues.m_PillCountList = pillCountList;

        List<string> formulaList = new List<string>();
        foreach (KeyValuePair<string, string> pair in m_dicFormula)
        {
            string formula = string.Format("{0}:{1}", pair.Key, pair.Value);
            formulaList.Add(formula);
        }
        m_pillStatues.m_FormulaList = formulaList;

        List<string> pillPatientList = new List<string>();
        foreach (KeyValuePair<string, PillPatientStatueVO> pair in m_dicPillPatient)
        {
            string pillPatientString = getPillPatientString(pair.Value);
            pillPatientList.Add(pillPatientString);
        }
        m_pillStatues.m_PillPatients = pillPatientList;
    }

    #region Pill Common
    /// <summary>
    /// 設定藥物丶病人及病症基本資料
    /// </summary>
    public void SetPillData(List<PillVO> _pill,List<PillPatientVO> _pillPatient ,List<PillDiseaseVO> _pillDisease)
    {
        m_pillList = _pill;
        m_pillPatientList = _pillPatient;
        m_pillDiseaseList = _pillDisease;
    }
    /// <summary>
    /// 取得藥物的list
    /// </summary>
    public List<PillVO> GetPillList()
    {
        return m_pillList;
    }
    /// <summary>
    /// 取得藥物的VO
    /// </summary>
    public PillVO GetPillVO(string pillID)
    {
        // Linear scan; returns null if m_pillList has no matching ID.
        foreach (PillVO vo in m_pillList)
            if (vo.m_id == pillID)
                return vo;

        return null;
    }
    /// <summary>
    /// 檢查該藥品ID是否已解鎖
    /// </summary>
    public bool IsPillUnlocked(string pillID)
    {
        // A pill added with a count of 0 still counts as unlocked, because only the key is
        // checked.
        return m_dicPillCount.ContainsKey(pillID);
    }
    /// <summary>
    /// 取得藥丸數量
    /// </summary>
    public int GetPillCount(string pillID)
    {
        if (!m_dicPillCount.ContainsKey(pillID))
            return 0;

        return m_dicPillCount[pillID];
    }
    /// <summary>
    /// 取得該藥丸配方
    /// </summary>
    public string[] GetPillFormula(string pillID)
    {
        if (!m_dicFormula.ContainsKey(pillID))
            return null;

        // Splits the stored "a|b|c|d" back into its ingredient IDs.
        return m_dicFormula[pillID].Split('|');
    }
    /// <summary>
    /// 組合成存檔用字串 
    /// </summary>
    public string GetFormulaSaveString(string[] formula)
    {
        // Only the first four entries are used: {"a","b","c","d","e"} gives "a|b|c|d", and an
        // array of three gives an empty string.
        if (formula == null || formula.Length < 4)
            return string.Empty;

        return string.Format("{0}|{1}|{2}|{3}", formula[0], formula[1], formula[2], formula[3]);
    }
    /// <summary>
    /// 取得上次研究配方時間
    /// </summary>
    public double GetResearchTime()
    {
        return m_pillStatues.m_lastPillTime;
    }
    /// <summary>
    /// 設定配方時間 
    /// </summary>
    public void SetResearchTime(double time)
    {
        m_pillStatues.m_lastPillTime = time;
    }        
    /// <summary>
    /// 檢查配方是否有存在記錄
    /// </summary>
    public bool IsFormulaRecord(string[] formula)
    {
        // Compares against stored values rather than keys, so this finds a formula whatever pill
        // it produced.
        string formulaString = GetFormulaSaveString(formula);
        foreach(KeyValuePair<string, string> pair in m_dicFormula)
        {
            if (pair.Value == formulaString)
                return true;
        }
        return false;
    }
    /// <summary>
    /// 根據配方取得最後的藥丸 
    /// </summary>
    public PillVO GetFinalPill(List<CollectibleGiftVO> giftList)
    {
        // Collects each gift's pill ID and weight in parallel lists, so index i refers to the same
        // gift in both.
        List<string> pillIDList = new List<string>();
        List<int> pillWeightList = new List<int>();
        for (int i = 0; i < giftList.Count; i++)
        {
            pillIDList.Add(giftList[i].m_pillID);
            pillWeightList.Add(giftList[i].m_pillWeight);
        }


        // A match against a recorded formula returns that pill with no random draw.
        string formulaString = GetFormulaSaveString(pillIDList.ToArray());
        foreach (KeyValuePair<string, string> pair in m_dicFormula)
        {
            if (pair.Value == formulaString)
                return GetPillVO(pair.Key);
        }

        //沒有配對到加入白色藥丸
        pillIDList.Add("pill1");
        // When no formula matches, "pill1" joins the draw with weight 25. For example, gift
        // weights 10 and 20 give it a 25/55 chance.
        pillWeightList.Add(25);

        //否則任意取一個藥丸產生(依照權重決定機率)
        int finalIndex = GameUtils.GetRandomIndexByWeights(pillWeightList);
        // The drawn index maps back through pillIDList, so a gift pill ID missing from m_pillList
        // yields null.
        return GetPillVO(pillIDList[finalIndex]);
    }
    /// <summary>
    /// 增加藥丸數量
    /// </summary>
    public void AddPillCount(PillVO pill,int count)
    {
        string pillID = pill.m_id;
        if (m_dicPillCount.ContainsKey(pillID))
        {
            // Rejects any change that would push a count below zero: holding 2 and adding -3
            // leaves 2 and skips the save.
            if (m_dicPillCount[pillID] + count < 0)
                return;
            m_dicPillCount[pillID] += count;
        }
        else
        {
            // A negative count for a pill not yet held is ignored rather than creating the entry.
            if (count < 0)
                return;
            m_dicPillCount.Add(pillID, count);
        }

        save();
    }
    /// <summary>
    /// 保存配方
    /// </summary>
    public void SavePillFormula(string pillID, string[] formula)
    {
        // Replaces any earlier formula for the same pill, so each pill keeps one formula.
        if (string.IsNullOrEmpty(pillID)||formula==null)
            return;

        string formulaString = GetFormulaSaveString(formula);
        if (m_dicFormula.ContainsKey(pillID))
            m_dicFormula[pillID] = formulaString;
        else
            m_dicFormula.Add(pillID, formulaString);
        save();
    }
    #endregion

    #region Pill Patient Common

    /// <summary>
    /// 添加空位
    /// </summary>
    public void AddSpot(WaittingArea wa)
    {
        // Spots are kept in the order they are added; the index returned by
        // GameUtils.GetRandomIdleWaittingArea refers to this list.
        m_patientSpot.Add(wa);
    }
    /// <summary>
    /// 透過病患ID取得病患資料
    /// </summary>
    public PillPatientVO GetPillPatientVOByPatientID(string patientID)
    {
        foreach (PillPatientVO ppVO in m_pillPatientList)
            if (ppVO.m_patientID[0] == patientID)
                return ppVO;

        return null;
    }        
    /// <summary>
    /// 根據病患取得病症類型
    /// </summary>
    public GameEnums GetPatientDiseaseType(PillPatientVO pillPatient)
    {
        PillDiseaseVO disease = GetPillDiseaseVO(pillPatient);
        // Returns null when the patient's disease ID matches no entry.
        if (disease == null)
            return null;

        return disease.m_type;
    }
    /// <summary>
    /// 根據病人取得特定的PillDiseaseVO
    /// </summary>
    public PillDiseaseVO GetPillDiseaseVO(PillPatientVO pillPatient)
    {
        foreach (PillDiseaseVO pdVO in m_pillDiseaseList)
            if (pdVO.m_id == pillPatient.m_pillDiseaseID[0])
                return pdVO;

        return null;
    }
    /// <summary>
    /// 根據病患ID取得病症類別及相對應的台詞
    /// </summary>
    public string GetRandomPillPatientTalk(string patientID)
    {
        if (string.IsNullOrEmpty(patientID))
            return string.Empty;

        PillPatientVO patientVO = GetPillPatientVOByPatientID(patientID);
        if (patientVO == null)
            return string.Empty;
        
        PillDiseaseVO diseaseVO = GetPillDiseaseVO(patientVO);
        if (diseaseVO == null)
            return string.Empty;

        // Unity's integer Random.Range excludes the upper bound, so the index falls in 0 to
        // Length-1.
        int randIndex = UnityEngine.Random.Range(0, diseaseVO.m_talks.Length);
        return (string)diseaseVO.m_talks[randIndex];        
    }

    public bool CheckPillPatientGenerate(double curTime)
    {
        // More saved patients than registered map items means some loaded patients have no spot
        // yet. Each call places one of them, sends "05-11" with its state, and returns false, so
        // no new patient is created on that call.
        if(m_dicPillPatient.Count > m_dicPillPatientSMI.Count)
        {
            foreach(string patientID in m_dicPillPatient.Keys)
            {
                if (!m_dicPillPatientSMI.ContainsKey(patientID))
                {
                    int index = GameUtils.GetRandomIdleWaittingArea(m_patientSpot);
                    WaittingArea wa = m_patientSpot[index];
                    wa._inUse = true;
                    m_dicPillPatient[patientID].x = wa._x;
                    m_dicPillPatient[patientID].y = wa._y;
                    SendNotification("05-11", m_dicPillPatient[patientID]);
                    return false;
                }
            }
        }

        // At most three patients can wait at once; below that, a new one is due once curTime
        // reaches the stored next time.
        if (m_dicPillPatient.Count >= 3)
            return false;

        return curTime >= m_pillStatues.m_nextPatientTime;
    }

    public PillPatientStatueVO GeneratePillPatient(double curTime)
    {
        PillPatientStatueVO ppsVO = new PillPatientStatueVO();
        List<int> weightList = new List<int>();
        List<PillPatientVO> candidateList = new List<PillPatientVO>();

        //先將已登錄的病患移除以免重複處理
        foreach (PillPatientVO ppVO in m_pillPatientList)
        {
            // Patients that already have a map item are excluded, so a candidate's index matches
            // its weight's index.
            if (m_dicPillPatientSMI.ContainsKey(ppVO.m_patientID[0]))
                continue;
            candidateList.Add(ppVO);
            weightList.Add(ppVO.m_weight);
        }

        // Claims a waiting spot before choosing a patient.
        int index = GameUtils.GetRandomIdleWaittingArea(m_patientSpot);
        WaittingArea wa = m_patientSpot[index];
        wa._inUse = true;
        ppsVO.x = wa._x;
        ppsVO.y = wa._y;

        // Up to ten weighted draws try to find a patient ID not already present; if all ten fail,
        // patientID stays empty and the method returns null.
        for (int i = 0; i < 10; i++)
        {
            
            int finalIndex = GameUtils.GetRandomIndexByWeights(weightList);
            if (finalIndex < 0 || finalIndex >= candidateList.Count)
                continue;
            PillPatientVO newPatient = candidateList[finalIndex];
            if (!m_dicPillPatient.ContainsKey(newPatient.m_patientID[0]))
            {
                ppsVO.patientID = newPatient.m_patientID[0];
                // Integer Random.Range excludes the maximum, so severity ranges from m_minSeverity
                // to m_maxSeverity - 1.
                ppsVO.severity = Random.Range(newPatient.m_minSeverity, newPatient.m_maxSeverity);
                break;
            }
        }

        if (string.IsNullOrEmpty(ppsVO.patientID))
            return null;

        string saveString = getPillPatientString(ppsVO);
        m_pillStatues.m_PillPatients.Add(saveString);
        
        // Adds 3600 to 17999 to curTime, since the integer range excludes 18000.
        m_pillStatues.m_nextPatientTime = curTime + Random.Range(3600, 18000);//一小時到五小時

        if (m_dicPillPatient.ContainsKey(ppsVO.patientID))
            return null;
        else
            m_dicPillPatient.Add(ppsVO.patientID, ppsVO);

        return ppsVO;
    }

    public PillPatientStatueVO GetPillPatientStatue(string patientID)
    {
        if (!m_dicPillPatient.ContainsKey(patientID))
            return null;

        return m_dicPillPatient[patientID];
    }
    /// <summary>
    /// The first registration for an ID wins; later calls for the same ID are ignored.
    /// </summary>
    public void RegistPillPatientSMI(string patientID, StaticMapItem smi)
    {
        if (m_dicPillPatientSMI.ContainsKey(patientID))
            return;

        m_dicPillPatientSMI.Add(patientID, smi);
    }
    /// <summary>
    /// 透過地圖物件取得該PatientID
    /// </summary>
    public string GetPatientIDBySMI(StaticMapItem smi)
    {
        // Reverse lookup by reference equality of the map item; returns an empty string when no
        // entry matches.
        foreach (KeyValuePair<string, StaticMapItem> pair in m_dicPillPatientSMI)
        {
            if (pair.Value == smi)
                return pair.Key;
        }

        return string.Empty;
    }
    /// <summary>
    /// 根據病人及藥物處理後獲得的計分
    /// </summary>
    public int UsePill(PillVO pill, string patientID)
    {
        // Returns 0 without changing anything if the pill is out of stock or the patient is not
        // live.
        int pillCount = GetPillCount(pill.m_id);
        if (pillCount <= 0)
            return 0;
        
        if (!m_dicPillPatient.ContainsKey(patientID))
            return 0;
        
        // One pill is consumed before the disease is looked up, so a disease value not covered by
        // the switch still uses a pill and scores 0.
        AddPillCount(pill, -1);        
        int severity = m_dicPillPatient[patientID].severity;        
        PillPatientVO ppVO = GetPillPatientVOByPatientID(patientID);
        GameEnums diseaseType = GetPatientDiseaseType(ppVO);        
        int effectiveVal = 0;
        switch (diseaseType.m_value)
        {
            case 0://無病
                effectiveVal = pill.m_noDisease;
                break;
            case 1://春採
                effectiveVal = pill.m_spring;                
                break;
            case 2://憂鬱
                effectiveVal = pill.m_depression;
                break;
            case 3://疑病
                effectiveVal = pill.m_hypocritical;
                break;
            case 4://亞健康
                effectiveVal = pill.m_subHealth;
                break;
        }

        // The pill's value for the disease type is subtracted. For example, severity 50 minus 20
        // leaves 30, while severity 15 minus 20 gives -5 and sends "05-14" with the patient ID.
        m_dicPillPatient[patientID].severity -= effectiveVal;
        if (m_dicPillPatient[patientID].severity <= 0)
            SendNotification("05-14", patientID);
        save();

        return effectiveVal;
    }
    /// <summary>
    /// 取得病患病症的輕重
    /// </summary>
    public float GetSeverity(string patientID)
    {                       
        // An unknown patient reports 1.
        if (!m_dicPillPatient.ContainsKey(patientID))
            return 1;
        int pSeverity = m_dicPillPatient[patientID].severity;
        PillPatientVO ppVO = GetPillPatientVOByPatientID(patientID);
        // Divides by the larger of current severity and the patient's minimum. Severity 30 with
        // minimum 20 gives 1 - 30/30 = 0; severity 10 with minimum 20 gives 1 - 10/20 = 0.5.
        float defaultSeverity = pSeverity > ppVO.m_minSeverity ? (float)pSeverity : (float)ppVO.m_minSeverity;
        return 1-(pSeverity / defaultSeverity);
    }
    /// <summary>
    /// 移除病患
    /// </summary>
    public void RemovePatient(string patientID)
    {
        // Drops the patient from both the live and map-item dictionaries before saving.
        m_dicPillPatient.Remove(patientID);        
        m_dicPillPatientSMI.Remove(patientID);
        save();
    }
    protected string getPillPatientString(PillPatientStatueVO ppsVO)
    {
        // Produces "id:severity", the format that the string constructor of PillPatientStatueVO
        // parses back.
        return string.Format("{0}:{1}", ppsVO.patientID, ppsVO.severity);
    }
    #endregion

    /// <summary>
    /// Empties both the saved lists and the in-memory dictionaries and zeroes both timers;
    /// m_patientSpot and the pill, patient and disease tables are left in place.
    /// </summary>
    public void Clear()
    {
        m_pillStatues.m_FormulaList.Clear();
        m_pillStatues.m_lastPillTime = 0;
        m_pillStatues.m_nextPatientTime = 0;
        m_pillStatues.m_PillCountList.Clear();
        m_pillStatues.m_PillPatients.Clear();
        m_dicPillCount.Clear();
        m_dicFormula.Clear();
        m_dicPillPatient.Clear();
        m_dicPillPatientSMI.Clear();
    }
}


/// <summary>
/// Holds one waiting patient's ID and remaining severity plus the spot coordinates of its map
/// object; x and y are not part of the saved string.
/// </summary>
public class PillPatientStatueVO
{
    public string patientID;
    public int severity;
    public int x;
    public int y;

    public PillPatientStatueVO()
    {

    }
    public PillPatientStatueVO(string pillPatientString)
    {
        // Parses "id:severity". Extra ':' parts are ignored, and a non-numeric severity throws
        // from int.Parse.
        string[] arry = pillPatientString.Split(':');
        patientID = arry[0];
        severity = int.Parse(arry[1]);
    }
}
