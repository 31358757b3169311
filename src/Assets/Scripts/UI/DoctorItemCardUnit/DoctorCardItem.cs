/*
 * Fills one card in a doctor list. SetAsNone shows an empty slot. SetDoctor shows the name,
 * rarity, stat bars, tired overlay, avatar, friend mark and work status. SetSkillExp, SetTraining
 * and SetCurDoctor then layer on extra state. Call SetCurDoctor after SetDoctor, because both
 * write the background colour and the later call wins. The doctor proxy is fetched on first use
 * and cached.
 */
using UnityEngine;

public class DoctorCardItem : MonoBehaviour
{
    public string m_doctorId;

    public GameObject m_noneBg;

    public GameObject m_doctorBg;

    public GameObject m_tireBg;

    public GameObject m_markCurDoctor;

    public UILabel m_txtName;

    public UILabel m_txtTitle;

    public DoctorUI m_doctorAvatar;

    public GameObject m_markFree;

    public GameObject m_markWorking;

    public GameObject m_skill;

    public UILabel m_txtSkillExp;

    public UILabel m_txtTrainingColddown;

    public UISprite m_barPopularFront;

    public UISprite m_barIntellectFront;

    public UISprite m_barStrengthFront;

    public UISprite m_barPopularBack;

    public UISprite m_barIntellectBack;

    public UISprite m_barStrengthBack;

    public GameObject m_newFlag;

    //背景
    public UISprite m_background;

    //卡片颜色(闲置)
    public Color m_idleColor;

    //卡片颜色(工作)
    public Color m_workingColor;

    //卡片颜色(出诊)
    public Color m_visitingColor;

    //卡片颜色(当前医生)
    public Color m_currentColor;

    //稀有度
    public UISprite m_rareIcon;

    //好友图标
    public GameObject m_friendNode;

    //细节面板
    public GameObject m_detailObj;

    //已经选择了唯一医生
    public GameObject m_choseDoctorObj;

    //工作信息(文字)
    public UILabel m_workTxt;

    //工作推荐(图片spr)
    public UISprite m_workIcon;

    /// <summary>
    /// Set by SetDoctor; SetAsNone leaves it holding the last doctor.
    /// </summary>
    public DoctorVO DOCTOR_VO
    {
        get;
        set;
    }

    public int ITEM_INDEX
    {
        get;
        set;
    }

    private DoctorProxy m_pxDoctor;

    /// <summary>
    /// Looks up the proxy once and caches it; the lookup runs again only while the cached value is
    /// null.
    /// </summary>
    private DoctorProxy DOCTOR_PROXY
    {
        get
        {
            if (m_pxDoctor == null)
            {
                m_pxDoctor = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
            }
            return m_pxDoctor;
        }
    }

    /// <summary>
    /// Clears only the id and the main marks; the doctor fields drawn earlier stay under the hidden
    /// doctor background.
    /// </summary>
    public void SetAsNone()
    {
        m_doctorId = null;
        m_noneBg.SetActive(true);
        m_doctorBg.SetActive(false);
        m_markCurDoctor.SetActive(false);
        m_newFlag.SetActive(false);
    }

    public void SetDoctor(DoctorVO doctor)
    {

        doctor.CheckDoctorProperty();
        DOCTOR_VO = doctor;

        m_doctorId = doctor.m_id;
        m_noneBg.SetActive(false);
        m_doctorBg.SetActive(true);
        m_markCurDoctor.SetActive(false);
        m_txtName.text = doctor.GetDisplayName();

        // A rarity outside these five changes neither the name colour nor the icon, so both keep
        // the values from the card's previous use.
        if (doctor.m_rare == DoctorRareDegree.EPIC)
        {
            m_txtName.color = NGUIText.ParseColor("F43AFF");
            m_rareIcon.spriteName = "icon_rare_doctor4";
        }
        else if (doctor.m_rare == DoctorRareDegree.HERO)
        {
            m_txtName.color = NGUIText.ParseColor("FF7900");
            m_rareIcon.spriteName = "icon_rare_doctor3";
        }
        else if (doctor.m_rare == DoctorRareDegree.SUB_HERO)
        {
            m_txtName.color = NGUIText.ParseColor("FFD800");
            m_rareIcon.spriteName = "icon_rare_doctor2";
        }
        else if (doctor.m_rare == DoctorRareDegree.NORMAL)
        {
            m_txtName.color = NGUIText.ParseColor("10D900");
            m_rareIcon.spriteName = "icon_rare_doctor1";
        }
        else if (doctor.m_rare == DoctorRareDegree.FRESHMAN)
        {
            m_txtName.color = NGUIText.ParseColor("C1C1C1");
            m_rareIcon.spriteName = "icon_rare_doctor0";
        }

        // Resizes the rarity icon to its new sprite's native size.
        m_rareIcon.MakePixelPerfect();

        // Each stat pair draws the final value on the back bar and the base value on the front
        // bar, both as a fraction of that stat's maximum.
        m_barPopularBack.fillAmount = doctor.GetFinalPopular() / GameDefines.DOCTOR_POPULAR_MAX;
        m_barPopularFront.fillAmount = doctor.m_popular / GameDefines.DOCTOR_POPULAR_MAX;
        m_barIntellectBack.fillAmount = doctor.GetFinalIntellect() / GameDefines.DOCTOR_INTELLECT_MAX;
        m_barIntellectFront.fillAmount = doctor.m_intellect / GameDefines.DOCTOR_INTELLECT_MAX;
        m_barStrengthBack.fillAmount = doctor.GetFinalStrength() / GameDefines.DOCTOR_STRENGTH_MAX;
        m_barStrengthFront.fillAmount = doctor.m_strength / GameDefines.DOCTOR_STRENGTH_MAX;

        ProfileProxy pxProfile = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
        double now = pxProfile.PROFILE_VO.m_time;
        double last = doctor.m_lastTrainingTime;
        double elapsed = now - last;
        // The tired overlay stays up while less time than the cooldown has passed since the last
        // training; with now 1000, last 700 and cooldown 600, elapsed is 300 and the overlay
        // shows.
        m_tireBg.SetActive(elapsed < DOCTOR_PROXY.GetTrainingCooldown(doctor.m_id));

        m_doctorAvatar.SetAvatar(doctor);
        m_newFlag.SetActive(doctor.m_newDoctor);
        // Shows the friend icon only when m_comeFrom equals 2.
        m_friendNode.SetActive(doctor.m_comeFrom == 2);

        // Status 0 is idle, 1 is out on a visit and 2 is working. Cases 1 and 2 load their own
        // atlas and give the icon and text one shared tint. Case 0 leaves the work text and icon
        // as they were, and any other value changes none of these widgets.
        switch (doctor.m_workingStatues)
        {
            case 0:
                m_markFree.SetActive(true);
                m_markWorking.SetActive(false);
                m_background.color = m_idleColor;
                break;
            case 1:
                m_markFree.SetActive(false);
                m_markWorking.SetActive(true);
                m_background.color = m_visitingColor;
                m_workTxt.text = Localization.Get("ew_34");
                UIAtlas uiatlas = ResourceCache.Load<UIAtlas>("Atlas/EastWorldAtlas");
                m_workIcon.atlas = uiatlas;
                m_workIcon.spriteName = "出诊";
                m_workIcon.color = NGUIText.ParseColor("FC7216");
                m_workTxt.color = m_workIcon.color;
                break;
            case 2:
                m_markFree.SetActive(false);
                m_markWorking.SetActive(true);
                m_background.color = m_workingColor;
                m_workTxt.text = Localization.Get("text_349");
                UIAtlas uiatlas1 = ResourceCache.Load<UIAtlas>("Atlas/UIAtlas");
                m_workIcon.atlas = uiatlas1;
                m_workIcon.spriteName = "working";
                m_workIcon.color = new Color(0.224f, 0.808f, 0.196f);
                m_workTxt.color = m_workIcon.color;
                break;
        }
    }

    /// <summary>
    /// Hidden unless show is true, sick is set and hasAnySkill is true; hasAnySkill defaults to
    /// false, so callers must pass it to see anything. Tiers are tested from the highest threshold
    /// down and the first match wins: with familiar 100, adept 300, specialist 600 and exp 350, the
    /// adept label shows.
    /// </summary>
    public void SetSkillExp(bool show, int exp, SickVO sick, bool hasAnySkill = false)
    {
        if (!show || sick == null || !hasAnySkill)
        {
            m_skill.SetActive(false);
            m_txtSkillExp.text = string.Empty;
            return;
        }
        m_skill.SetActive(true);
        if (exp >= sick.m_skillExpSpecialist)
        {
            m_txtSkillExp.text = string.Format(
                "[ADFCF3]{0}: [D8D200]{1}[-]",
                sick.m_displayName,
                Localization.Get(GameDefines.SKILL_SPECIALIST_NAME));
        }
        else if (exp >= sick.m_skillExpAdept)
        {
            m_txtSkillExp.text = string.Format(
                "[ADFCF3]{0}: [FF9534]{1}[-]",
                sick.m_displayName,
                Localization.Get(GameDefines.SKILL_ADEPT_NAME));
        }
        else if (exp >= sick.m_skillExpFamiliar)
        {
            m_txtSkillExp.text = string.Format(
                "[ADFCF3]{0}: [45FF8A]{1}[-]",
                sick.m_displayName,
                Localization.Get(GameDefines.SKILL_FAMILIAR_NAME));
        }
        else
        {
            m_txtSkillExp.text = "[31ADA5]" + Localization.Get("leo_121");
        }
    }

    /// <summary>
    /// Shows caller-built text as-is and skips the tier logic.
    /// </summary>
    public void SetSkillExp(string str)
    {
        m_skill.SetActive(true);
        m_txtSkillExp.text = str;
    }

    /// <summary>
    /// Repeats SetDoctor's cooldown test and adds the remaining time. The countdown label is
    /// written only while the cooldown runs, so it keeps old text once the overlay hides.
    /// </summary>
    public void SetTraining(
        bool show,
        DoctorVO doctor)
    {
        if (!show)
        {
            m_tireBg.SetActive(false);
            return;
        }

        ProfileProxy pxProfile = GameFacade.Instance.RetrieveProxy("proxy_profile") as ProfileProxy;
        double now = pxProfile.PROFILE_VO.m_time;
        double last = doctor.m_lastTrainingTime;
        double elapsed = now - last;
        float cold = DOCTOR_PROXY.GetTrainingCooldown(doctor.m_id);
        m_tireBg.SetActive(elapsed < cold);

        if (elapsed < cold)
        {
            int tmpHour, tmpMinute;
            // The remaining seconds, for example 7200 - 1800 = 5400, go through
            // GameUtils.SecondToTimeFormat to give the hour and minute values passed to
            // GetTimeString.
            GameUtils.SecondToTimeFormat((float)(cold - elapsed), out tmpHour, out tmpMinute);
            string tmpTimeShow = GameUtils.GetTimeString(0f, tmpMinute, tmpHour, 0);
            m_txtTrainingColddown.text = Localization.Get("leo_270") + tmpTimeShow;
        }
    }

    /// <summary>
    /// Passing false only hides the mark. The status background is not restored; that takes another
    /// SetDoctor call.
    /// </summary>
    public void SetCurDoctor(bool isCurrent)
    {
        m_markCurDoctor.SetActive(isCurrent);
        if (isCurrent)
        {
            m_background.color = m_currentColor;
        }
    }
}
