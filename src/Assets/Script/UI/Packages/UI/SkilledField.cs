/*
 * Fills three labels with a doctor's skilled sicknesses, each with a colored level tag, using
 * SickProxy thresholds to pick the level. SetDoctorSkill and SetHandBookDoctorSkill2 fade labels
 * in or out with alpha tweens. SetHandBookDoctorSkill writes text without tweens. Both handbook
 * variants use DoctorProxy lists to mask skills as "??????" for doctors not yet in the handbook.
 * When a doctor has no skills, or nothing is shown in the first label, the first label shows a
 * localized placeholder.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkilledField : MonoBehaviour
{
    public UILabel m_textSkilledSick1;
    public UILabel m_textSkilledSick2;
    public UILabel m_textSkilledSick3;

    public void SetDoctorSkill(DoctorVO doctor)
    {
        if (this.gameObject.activeInHierarchy == false)
        {
            this.gameObject.SetActive(true);
        }
        SickProxy sp = GameFacade.Instance.RetrieveProxy("proxy_sick") as SickProxy;
        List<UILabel> labels = new List<UILabel>() { m_textSkilledSick1, m_textSkilledSick2, m_textSkilledSick3 };
        int skillCount = doctor.m_skilledSick.Count;
        if (skillCount == 0)
        {
            // The pink color tag is unclosed, so the placeholder stays pink to the end of the
            // label.
            string t = "[FFA6EC]" + Localization.Get("text_239");
            // A changed text fades in from transparent. Unchanged text is only tweened toward
            // opaque from its present alpha, so it does not flash on refresh.
            if (labels[0].text != t)
            {
                labels[0].text = t;
                TweenAlpha.Begin(labels[0].gameObject, 0.25f, 1).from = 0;
            }
            else
            {
                TweenAlpha.Begin(labels[0].gameObject, 0.25f, 1);
            }
            TweenAlpha.Begin(labels[1].gameObject, 0.25f, 0);
            TweenAlpha.Begin(labels[2].gameObject, 0.25f, 0);
        }
        else
        {
            List<string> curTs = new List<string>();
            // At most three skills are considered; any beyond the third are ignored.
            for (int i = 0; i < 3; i++)
            {
                if (i < skillCount)
                {
                    string needSickID = doctor.m_skilledSick[i];
                    if (!doctor.m_sickExp.ContainsKey(needSickID))
                    {
                        // Writes 0 into the doctor's own experience map for an unknown skill, so
                        // the doctor object is changed as a side effect.
                        doctor.m_sickExp[needSickID] = 0;
                    }
                    int sickExp = doctor.m_sickExp[needSickID];
                    SickVO needVO = sp.GetSickById(needSickID);
                    string skillLevelStr = string.Empty;
                    string colorStr = string.Empty;
                    //判断经验是否够高
                    if (sickExp >= needVO.m_skillExpSpecialist)
                    {
                        skillLevelStr = Localization.Get(GameDefines.SKILL_SPECIALIST_NAME);
                        colorStr = "[D8D200]";
                    }
                    else if (sickExp >= needVO.m_skillExpAdept)
                    {
                        skillLevelStr = Localization.Get(GameDefines.SKILL_ADEPT_NAME);
                        colorStr = "[FF9534]";
                    }
                    else if (sickExp >= needVO.m_skillExpFamiliar)
                    {
                        skillLevelStr = Localization.Get(GameDefines.SKILL_FAMILIAR_NAME);
                        colorStr = "[45FF8A]";
                    }
                    //拥有技能
                    if (skillLevelStr != string.Empty)
                    {
                        // Arguments are reordered in the format: the result is pink name, then the
                        // level color, then the level in square brackets, then a color pop.
                        string displayStr = string.Format("[FFA6EC]{0}{2}[{1}][-]", needVO.m_displayName, skillLevelStr, colorStr);
                        curTs.Add(displayStr);
                    }
                }
            }
            for (int i = 0; i < 3; i++)
            {
                if (i < curTs.Count)
                {
                    string t = curTs[i];
                    if (labels[i].text != t)
                    {
                        labels[i].text = t;
                        TweenAlpha.Begin(labels[i].gameObject, 0.25f, 1).from = 0;
                    }
                    else
                    {
                        TweenAlpha.Begin(labels[i].gameObject, 0.25f, 1);
                    }
                }
                else
                {
                    TweenAlpha.Begin(labels[i].gameObject, 0.25f, 0);
                }
            }
        }
    }

    /// <summary>
    /// 预想图专属
    /// </summary>
    /// <param name="doctor"></param>
    public void SetHandBookDoctorSkill(DoctorVO doctor)
    {
        this.gameObject.SetActive(true);
        SickProxy sp = GameFacade.Instance.RetrieveProxy("proxy_sick") as SickProxy;
        int skillCount = doctor.m_skilledSick.Count;
        List<UILabel> labels = new List<UILabel>() { m_textSkilledSick1, m_textSkilledSick2, m_textSkilledSick3 };
        for (int i = 0; i < 3; i++)
        {
            // All three labels are cleared first, so slots with no skill, or with a masked but
            // unseen skill, stay empty.
            labels[i].text = string.Empty;
        }
        for (int i = 0; i < 3; i++)
        {
            if (i < skillCount)
            {
                string needSickID = doctor.m_skilledSick[i];
                // The doctor's experience map must already hold every skilled sick ID; unlike
                // SetDoctorSkill, no default is inserted, and the indexer throws on a missing key.
                int sickExp = doctor.m_sickExp[needSickID];
                SickVO needVO = sp.GetSickById(needSickID);
                string skillLevelStr = string.Empty;
                string colorStr = string.Empty;
                if (sickExp >= needVO.m_skillExpSpecialist)
                {
                    skillLevelStr = Localization.Get(GameDefines.SKILL_SPECIALIST_NAME);
                    colorStr = "[D8D200]";
                }
                else if (sickExp >= needVO.m_skillExpAdept)
                {
                    skillLevelStr = Localization.Get(GameDefines.SKILL_ADEPT_NAME);
                    colorStr = "[FF9534]";
                }
                else
                {
                    skillLevelStr = Localization.Get(GameDefines.SKILL_FAMILIAR_NAME);
                    colorStr = "[45FF8A]";
                }
                DoctorProxy dp = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
                List<string> hands = dp.HANDBOOK_DOCTORS;
                // A doctor counts as new unless some non-null doctor fetched by a handbook ID has
                // the same unique ID.
                bool isNew = true;
                foreach (string s in hands)
                {
                    DoctorVO vo = dp.GetDoctorById(s);
                    if (vo == null)
                        continue;
                    if (vo.m_uniqueID == doctor.m_uniqueID)
                    {
                        isNew = false;
                        break;
                    }
                }
                if (isNew)
                {
                    //新卡牌 属性、技能都隐藏
                    if (dp.DOCTOR_HAVE_SEE.Contains(doctor.m_uniqueID))
                    {
                        labels[i].text = "[FFA6EC]??????[-]";
                    }
                }
                else
                {
                    labels[i].text = string.Format("[FFA6EC]{0}{2}[{1}][-]", needVO.m_displayName, skillLevelStr, colorStr);
                }
            }
        }
        // Runs after all slots, so the placeholder appears both when there are no skills and when
        // the first slot stayed empty.
        if (string.IsNullOrEmpty(labels[0].text))
        {
            labels[0].text = "[FFA6EC]" + Localization.Get("text_239");
        }
    }

    /// <summary>
    /// 预想图专属
    /// </summary>
    /// <param name="doctor"></param>
    public void SetHandBookDoctorSkill2(DoctorVO doctor, bool lightBack = false)
    {
        if (this.gameObject.activeInHierarchy == false)
        {
            this.gameObject.SetActive(true);
        }
        SickProxy sp = GameFacade.Instance.RetrieveProxy("proxy_sick") as SickProxy;
        List<UILabel> labels = new List<UILabel>() { m_textSkilledSick1, m_textSkilledSick2, m_textSkilledSick3 };
        int skillCount = doctor.m_skilledSick.Count;
        if (skillCount == 0)
        {
            string t = "[FFA6EC]" + Localization.Get("text_239");
            if (labels[0].text != t)
            {
                labels[0].text = t;
                TweenAlpha.Begin(labels[0].gameObject, 0.25f, 1).from = 0;
            }
            else
            {
                TweenAlpha.Begin(labels[0].gameObject, 0.25f, 1);
            }
            TweenAlpha.Begin(labels[1].gameObject, 0.25f, 0);
            TweenAlpha.Begin(labels[2].gameObject, 0.25f, 0);
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                if (i < skillCount)
                {
                    string needSickID = doctor.m_skilledSick[i];
                    int sickExp = doctor.m_sickExp[needSickID];
                    SickVO needVO = sp.GetSickById(needSickID);
                    string skillLevelStr = string.Empty;
                    string colorStr = string.Empty;
                    if (sickExp >= needVO.m_skillExpSpecialist)
                    {
                        skillLevelStr = Localization.Get(GameDefines.SKILL_SPECIALIST_NAME);
                        colorStr = "[D8D200]";
                    }
                    else if (sickExp >= needVO.m_skillExpAdept)
                    {
                        skillLevelStr = Localization.Get(GameDefines.SKILL_ADEPT_NAME);
                        colorStr = "[FF9534]";
                    }
                    else
                    {
                        skillLevelStr = Localization.Get(GameDefines.SKILL_FAMILIAR_NAME);
                        colorStr = "[45FF8A]";
                    }
                    // lightBack switches the name color from pink to a dark blue; the masked text
                    // keeps pink either way.
                    string str = string.Format("[{3}]{0}{2}[{1}][-]", needVO.m_displayName, skillLevelStr, colorStr, lightBack ? "233569" : "FFA6EC");
                    // The handbook lookup and fade-in run only when the built text differs from
                    // the label. The comparison uses the unmasked text even when "??????" ends up
                    // in the label.
                    if (labels[i].text != str)
                    {
                        DoctorProxy dp = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
                        List<string> hands = dp.HANDBOOK_DOCTORS;
                        bool isNew = true;
                        foreach (string s in hands)
                        {
                            DoctorVO vo = dp.GetDoctorById(s);
                            if (vo == null)
                                continue;
                            if (vo.m_uniqueID == doctor.m_uniqueID)
                            {
                                isNew = false;
                                break;
                            }
                        }
                        if (isNew)
                        {
                            //新卡牌 属性、技能都隐藏
                            if (dp.DOCTOR_HAVE_SEE.Contains(doctor.m_uniqueID))
                            {
                                    labels[i].text = "[FFA6EC]??????[-]";
                                
                            }
                            else
                                labels[i].text = str;
                        } else
                            labels[i].text = str;
                        TweenAlpha.Begin(labels[i].gameObject, 0.25f, 1).from = 0;
                    }
                    else
                    {
                        TweenAlpha.Begin(labels[i].gameObject, 0.25f, 1);
                    }

                }
                else
                {
                    // Slots past the skill count fade out but keep their old text.
                    TweenAlpha.Begin(labels[i].gameObject, 0.25f, 0);
                }
            }
        }
    }
}
