/*
 * Save-data record of one doctor: identity, source, the three stats with their caps, skilled
 * sicknesses, looks and daily work figures. The constructor creates the two collections, and
 * CheckDoctorProperty recreates them when a loaded save leaves them null, then clamps the bonus
 * caps and the current stats in that order. CheckDoctorClothing gets the doctor proxy from the
 * game facade and replaces looks that proxy does not know. RefreshWorkingInfos moves today's
 * running totals into yesterday's figures at a day change.
 */
using System;
using System.Collections.Generic;
using HospitalMap;

/// <summary>
/// 医生（存档数据，XmlSerializer 序列化）
/// </summary>
[Serializable]
public class DoctorVO
{
    // 医生来源（m_comeFrom），见 DoctorProxy / UICommonMethod
    public enum COMEFROM
    {
        PAIDORFREE = 0,     // 招聘或赠送（m_comeFromID 为招聘类型）
        FRIEND = 2,         // 扫描来的好友的医生（m_device 为对方的设备）
        SYSTEM = 3,         // 系统赠送（同 InitGameLogicCmd 的初始医生）
        AVATAR = 4,         // 自己的医生（ProfileVO.m_avatarDoctor，不显示锁定按钮）
        HIRETYPE = 5,       // 系统招聘（m_comeFromID 为 RecruitProxy 的招聘 ID）
        MONTHLYFINAL = 6,   // 月末决赛
        TRAINING = 7,       // 大师训练
        INHUMANITY = 8,     // 东方世界（m_comeFromID 为地名的本地化键）
    }

    //基本信息
    public string m_id;
    public string m_uniqueID;
    public string m_name;               //旧版本的名字
    public string m_firstName;
    public string m_lastName;
    public string m_introduce;
    public string m_constellation;
    public string m_tendency;
    public int m_rare;
    public int m_hirePrice;
    public bool m_isLock;
    public bool m_newDoctor;
    public int m_comeFrom;
    public string m_comeFromID;
    public string m_device;             //扫描来的医生所属设备

    //属性：当前值，成长期，上限，额外上限，额外上限经验
    public int m_popular;
    public int m_popularMaturity;
    public int m_popularSlationary;
    public int m_popularAdd;
    public int m_popularExp;
    public int m_intellect;
    public int m_intellectMaturity;
    public int m_intellectSlationary;
    public int m_intellectAdd;
    public int m_intellectExp;
    public int m_strength;
    public int m_strengthMaturity;
    public int m_strengthSlationary;
    public int m_strengthAdd;
    public int m_strengthExp;

    //擅长的病
    public List<string> m_skilledSick;
    public SerializableDictionary<string, int> m_sickExp;

    //训练与工作状态
    public double m_lastTrainingTime;
    public int m_workingStatues;

    //形象
    public string m_face;
    public string m_ear;
    public bool m_showLightLayer;
    public bool m_showDarkLayer;
    public bool m_showWhiteLayer;
    public string m_darkPattern;
    public string m_whitePattern;
    public string m_tailPattern;
    public string m_lightColor;
    public string m_darkColor;
    public string m_whiteColor;
    public string m_tailBgColor;
    public string m_tailColor;
    public string m_avatarBody;
    public string m_avatarArm;
    public string m_avatarFoot;
    public string m_avatarHeadOrnaments;
    public string m_avatarBodyOrnaments;

    //昨日工作情报（每日之星）
    public double m_updateWorkingInfoTime;
    public float m_workingTime;
    public int m_finishPatient;
    public float m_incomeCoin;
    public float m_incomeButter;
    public int m_misdiagnose;

    //当天累计的工作情报
    public float m_accuWorkingTime;
    public int m_accuFinishPatient;
    public float m_accuIncomeCoin;
    public float m_accuIncomeButter;
    public int m_accuMisdiagnose;

    public DoctorVO()
    {
        m_skilledSick = new List<string>();
        m_sickExp = new SerializableDictionary<string, int>();
    }

    //属性倍率（1.1.345 版本属性整体提升 15%，同 TendencyVO.PopularMax）
    public float PropertyMultiple
    {
        // A fixed 1.15, not derived from any field of the record.
        get { return 1.15f; }
    }

    public string GetDisplayName()
    {
        // Last name first, with no separator; the older m_name field plays no part.
        return m_lastName + m_firstName;
    }

    //最终上限 = 上限 + 额外上限
    public int GetFinalPopular()
    {
        // Example: a cap of 100 plus a bonus of 15 gives 115, the highest value
        // CheckDoctorProperty lets m_popular keep.
        return m_popularSlationary + m_popularAdd;
    }

    public int GetFinalIntellect()
    {
        return m_intellectSlationary + m_intellectAdd;
    }

    public int GetFinalStrength()
    {
        return m_strengthSlationary + m_strengthAdd;
    }

    //修正属性：额外上限不超过上限的 15%（同 ProfileProxy），当前值不超过最终上限
    public void CheckDoctorProperty()
    {
        if (m_skilledSick == null)
            m_skilledSick = new List<string>();
        if (m_sickExp == null)
            m_sickExp = new SerializableDictionary<string, int>();

        // The bonus caps are clamped first, to between 0 and 15% of the base cap, truncated: a
        // base of 100 with a bonus of 20 gives (int)(100*0.15f) = 15, and a negative bonus becomes
        // 0.
        m_popularAdd = Math.Max(0, Math.Min(m_popularAdd, (int)(m_popularSlationary * 0.15f)));
        m_intellectAdd = Math.Max(0, Math.Min(m_intellectAdd, (int)(m_intellectSlationary * 0.15f)));
        m_strengthAdd = Math.Max(0, Math.Min(m_strengthAdd, (int)(m_strengthSlationary * 0.15f)));

        // This runs after the bonus clamp so that the final cap uses the corrected bonus: with the
        // numbers above, an m_popular of 130 becomes min(130, 115) = 115.
        m_popular = Math.Max(0, Math.Min(m_popular, GetFinalPopular()));
        m_intellect = Math.Max(0, Math.Min(m_intellect, GetFinalIntellect()));
        m_strength = Math.Max(0, Math.Min(m_strength, GetFinalStrength()));
    }

    //修正形象：不存在的服装组或脸换成第一个可用的
    public void CheckDoctorClothing()
    {
        // The cast gives null when nothing of type DoctorProxy is registered under this name, and
        // the next line would then throw.
        DoctorProxy doctorProxy = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
        if (!doctorProxy.IsClothingGroupExist(m_avatarBody, m_avatarArm, m_avatarFoot))
        {
            // The whole outfit, ornaments included, is replaced from the group the proxy picks for
            // the current body, arm and foot.
            ClothingGroupVO clothingGroup = doctorProxy.GetClothingGroupByID(doctorProxy.GetClothingGroupByAvatar(m_avatarBody, m_avatarArm, m_avatarFoot));
            m_avatarBody = clothingGroup.m_avatarBody;
            m_avatarArm = clothingGroup.m_avatarArm;
            m_avatarFoot = clothingGroup.m_avatarFoot;
            m_avatarHeadOrnaments = clothingGroup.m_avatarHeadOrnaments;
            m_avatarBodyOrnaments = clothingGroup.m_avatarBodyOrnaments;
        }
        if (doctorProxy.GetFaceByString(m_face) == null)
        {
            // This takes the first entry of the proxy's face list, so that list needs at least one
            // face.
            m_face = doctorProxy.AVAILABLE_FACE_LIST[0].m_avatar;
        }
    }

    //新的一天：累计的工作情报成为昨日情报
    public void RefreshWorkingInfos(double time)
    {
        // The copy has to come before the reset below; in the other order, zeros would be stored
        // as yesterday's figures.
        m_workingTime = m_accuWorkingTime;
        m_finishPatient = m_accuFinishPatient;
        m_incomeCoin = m_accuIncomeCoin;
        m_incomeButter = m_accuIncomeButter;
        m_misdiagnose = m_accuMisdiagnose;

        m_accuWorkingTime = 0;
        m_accuFinishPatient = 0;
        m_accuIncomeCoin = 0;
        m_accuIncomeButter = 0;
        m_accuMisdiagnose = 0;

        // Stores the caller's time as the moment of this roll-over.
        m_updateWorkingInfoTime = time;
    }
}
