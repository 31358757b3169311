/*
 * Fills a doctor detail panel from a DoctorVO by looking up named widgets on a BaseContainer and
 * setting their text, colors and visibility. SetDoctorInfos builds the full view. It reads
 * constellation and tendency names from the doctor proxy, shows whether the doctor sits in a
 * sickroom or is reported as out working by the mission proxy, and sets the lock buttons and an
 * origin line. SetHandbookDoctorInfos fills only the name, rarity, constellation, tendency and
 * stat widgets. Both methods call CheckDoctorProperty before reading the VO and use the same
 * rarity-to-display mapping, so a change to one rarity branch usually needs the same change in the
 * other method.
 */
using SampleClassLibrary;
using UnityEngine;

public class UICommonMethod
{
    /// <summary>
    /// GetWidget results are used without null checks, except for txtDoctorComeFrom, so every other
    /// named widget is expected on the panel.
    /// </summary>
    public static void SetDoctorInfos(BaseContainer panel, DoctorVO doctorVO)
    {
        // A null doctor blanks the text widgets, gives txtTalk a placeholder string and returns.
        // The stars, rare icon, name color, lock buttons and origin text keep whatever the
        // previous doctor set.
        if (doctorVO == null)
        {
            panel.GetWidget("Doctor").SetValue(doctorVO);
            panel.GetWidget("txtTalk").SetValue(Localization.Get("text_80"));
            panel.GetWidget("txtDoctorStatus").SetValue(string.Empty);
            panel.GetWidget("txtPopular").SetValue(string.Empty);
            panel.GetWidget("txtIntelligence").SetValue(string.Empty);
            panel.GetWidget("txtStrength").SetValue(string.Empty);
            panel.GetWidget("txtLevel").SetValue(string.Empty);
            panel.GetWidget("txtConstellation").SetValue(string.Empty);
            panel.GetWidget("txtName").SetValue(string.Empty);
            panel.GetWidget("txtTendency").SetValue(string.Empty);
            panel.GetWidget("txtDoctorStatus").SetValue(string.Empty);
            panel.GetWidget("txtHirePrice").SetValue(string.Empty);
            panel.GetWidget("txtRare").SetValue(string.Empty);
            return;
        }

        //检查心情和职业技能是否达到最大值
        doctorVO.CheckDoctorProperty();

        // Each proxy is fetched by key and cast with as, so a missing or differently typed proxy
        // is null here and the later calls on it throw.
        DoctorProxy px_doctor = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
        SickroomProxy px_sickroom = GameFacade.Instance.RetrieveProxy("proxy_sickroom") as SickroomProxy;
        EastWorldMissionProxy px_mission = GameFacade.Instance.RetrieveProxy("proxy_eastworld_mission") as EastWorldMissionProxy;

        panel.GetWidget("Doctor").SetValue(doctorVO);
        // m_introduce is turned into a key by StringCodeTool and resolved through StringTable, not
        // through Localization like the other texts.
        string introduceID = StringCodeTool.GetStringCode(doctorVO.m_introduce);
        panel.GetWidget("txtTalk").SetValue(StringTable.Get(introduceID));
        panel.GetWidget("txtName").SetValue(doctorVO.GetDisplayName());
        // The constellation and tendency records are dereferenced directly, so an id the doctor
        // proxy does not know makes these lines throw.
        panel.GetWidget("txtConstellation").SetValue("·" +
                                                     px_doctor.GetConstellationById(doctorVO.m_constellation)
															  .m_displayName);
        panel.GetWidget("txtTendency").SetValue("·" +
                                                px_doctor.GetTendencyById(doctorVO.m_tendency).m_displayName);
        // Rarity 0 to 4 picks the name color, the rarity label, the star count (rarity + 1, e.g.
        // rarity 2 enables star1 to star3) and the sprite icon_rare_doctor plus the rarity. Any
        // other value matches no branch and leaves these widgets unchanged.
        if (doctorVO.m_rare == 4)
        {
            panel.GetWidget("txtName").SetTextColor(NGUIText.ParseColor("F43AFF"));
            panel.GetWidget("txtRare").SetValue("·" + Localization.Get("leo_018"));
            panel.GetWidget("star1").SetEnable(true);
            panel.GetWidget("star2").SetEnable(true);
            panel.GetWidget("star3").SetEnable(true);
            panel.GetWidget("star4").SetEnable(true);
            panel.GetWidget("star5").SetEnable(true);
            panel.GetWidget<UISprite>("rareIcon").spriteName = "icon_rare_doctor4";
        }
        else if (doctorVO.m_rare == 3) //SSR
        {
            panel.GetWidget("txtName").SetTextColor(NGUIText.ParseColor("FF7900"));
            panel.GetWidget("txtRare").SetValue("·" + Localization.Get("leo_017"));
            panel.GetWidget("star1").SetEnable(true);
            panel.GetWidget("star2").SetEnable(true);
            panel.GetWidget("star3").SetEnable(true);
            panel.GetWidget("star4").SetEnable(true);
            panel.GetWidget("star5").SetEnable(false);
            panel.GetWidget<UISprite>("rareIcon").spriteName = "icon_rare_doctor3";
        }
        else if (doctorVO.m_rare == 2) //SR
        {
            panel.GetWidget("txtName").SetTextColor(NGUIText.ParseColor("FFD800"));
            panel.GetWidget("txtRare").SetValue("·" + Localization.Get("leo_016"));
            panel.GetWidget("star1").SetEnable(true);
            panel.GetWidget("star2").SetEnable(true);
            panel.GetWidget("star3").SetEnable(true);
            panel.GetWidget("star4").SetEnable(false);
            panel.GetWidget("star5").SetEnable(false);
            panel.GetWidget<UISprite>("rareIcon").spriteName = "icon_rare_doctor2";
        }
        else if (doctorVO.m_rare == 1) //R
        {
            panel.GetWidget("txtName").SetTextColor(NGUIText.ParseColor("10D900"));
            panel.GetWidget("txtRare").SetValue("·" + Localization.Get("leo_015"));
            panel.GetWidget("star1").SetEnable(true);
            panel.GetWidget("star2").SetEnable(true);
            panel.GetWidget("star3").SetEnable(false);
            panel.GetWidget("star4").SetEnable(false);
            panel.GetWidget("star5").SetEnable(false);
            panel.GetWidget<UISprite>("rareIcon").spriteName = "icon_rare_doctor1";
        }
        else if (doctorVO.m_rare == 0) //N
        {
            panel.GetWidget("txtName").SetTextColor(NGUIText.ParseColor("C1C1C1"));
            panel.GetWidget("txtRare").SetValue("·" + Localization.Get("leo_014"));
            panel.GetWidget("star1").SetEnable(true);
            panel.GetWidget("star2").SetEnable(false);
            panel.GetWidget("star3").SetEnable(false);
            panel.GetWidget("star4").SetEnable(false);
            panel.GetWidget("star5").SetEnable(false);
            panel.GetWidget<UISprite>("rareIcon").spriteName = "icon_rare_doctor0";
        }
        // This is set after the stars are toggled, so the grid lays out only the enabled stars on
        // its next update.
        panel.GetWidget<UIGrid>("stars").repositionNow = true;
        panel.GetWidget("txtPopular").SetValue(doctorVO.m_popular.ToString());
        panel.GetWidget("txtIntelligence").SetValue(doctorVO.m_intellect.ToString());
        panel.GetWidget("txtStrength").SetValue(doctorVO.m_strength.ToString());
        // A null or empty room id means the doctor is in no sickroom. The status then shows either
        // the mission text, wrapped in an NGUI color tag, or the idle text.
        string room_id = px_sickroom.GetSickroomWithDoctor(doctorVO.m_id);
        if (string.IsNullOrEmpty(room_id))
        {
            if (px_mission.isOutWorkInEast(doctorVO.m_id))
            {
                panel.GetWidget("txtDoctorStatus").SetValue("[FF413F]" + Localization.Get("ew_34"));
            }
            else
            {
                panel.GetWidget("txtDoctorStatus").SetValue(Localization.Get("text_85"));
            }
        }
        else
        {
            SickroomVO sickroomVO = px_sickroom.GetSickroomById(room_id);

            // The level comes from the integer that starts at index 8 of the room id, grouping
            // rooms in sixes: 1 to 6 give level 1 and 7 to 12 give level 2. For example, 13 gives
            // (13 - 1) / 6 + 1 = 3. An id shorter than 8 characters, or a suffix that is not an
            // integer, throws.
            int level = (int.Parse(room_id.Substring(8)) - 1)/6 + 1;
            panel.GetWidget("txtDoctorStatus").SetValue(string.Format(Localization.Get("text_86"), level, sickroomVO.m_displayName));
            // Begin targets alpha 1 over 0.15 seconds. Setting from to 0 afterwards makes the
            // status text fade in from fully transparent each time the panel is filled.
            TweenAlpha effect = TweenAlpha.Begin(panel.GetWidget<Transform>("txtDoctorStatus").gameObject, 0.15f, 1f);
            effect.from = 0;
        }

        panel.GetWidget("txtHirePrice").SetValue(doctorVO.m_hirePrice.ToString());
        // The AVATAR-origin doctor gets neither lock button. Every other doctor shows exactly one
        // of them: lock while m_isLock is false, unlock while it is true.
        if (doctorVO.m_comeFrom == (int)DoctorVO.COMEFROM.AVATAR) // 温伯格医生
        {
            panel.GetWidget("lockDoctor").SetEnable(false);
            panel.GetWidget("unlockDoctor").SetEnable(false);
        }
        else
        {
            panel.GetWidget("lockDoctor").SetEnable(!doctorVO.m_isLock);
            panel.GetWidget("unlockDoctor").SetEnable(doctorVO.m_isLock);
        }

        // The widget is fetched as a Transform so that panels without it skip the origin line. Its
        // GameObject is also the target of the fade-in below.
        Transform txtDoctorComeFrom = panel.GetWidget<Transform>("txtDoctorComeFrom");
        if (txtDoctorComeFrom != null)
        {
            switch (doctorVO.m_comeFrom)
            {
                // The hire-type name fills the leo_354 template. An unknown hire-type id falls
                // back to the same text as the default case.
                case (int) DoctorVO.COMEFROM.HIRETYPE:
					RecruitProxy px_recruit = GameFacade.Instance.RetrieveProxy("proxy_recruit") as RecruitProxy;
					HireTypeVO hireType = px_recruit.GetHireTypeVoById(doctorVO.m_comeFromID);
					if (hireType != null)
						panel.GetWidget("txtDoctorComeFrom").SetValue(string.Format(Localization.Get("leo_354"), hireType.m_displayName));
					else
						panel.GetWidget("txtDoctorComeFrom").SetValue(Localization.Get("leo_356"));
                    break;

                case (int) DoctorVO.COMEFROM.MONTHLYFINAL:
                    panel.GetWidget("txtDoctorComeFrom").SetValue(string.Format(Localization.Get("leo_354"), Localization.Get("text_532")));
                    break;

                case (int) DoctorVO.COMEFROM.TRAINING:
                    panel.GetWidget("txtDoctorComeFrom").SetValue(string.Format(Localization.Get("leo_354"), Localization.Get("master_002")));
                    break;

                case (int) DoctorVO.COMEFROM.PAIDORFREE:
                    panel.GetWidget("txtDoctorComeFrom").SetValue(string.Format(Localization.Get("leo_354"), Localization.Get("text_550")));
                    break;

                case (int) DoctorVO.COMEFROM.SYSTEM:
                    panel.GetWidget("txtDoctorComeFrom").SetValue(string.Format(Localization.Get("leo_354"), Localization.Get("leo_355")));
                    break;

				// For this origin, m_comeFromID is itself a localization key. Its text goes into
				// ew_154, and that result goes into the same leo_354 template the other cases use.
				case (int) DoctorVO.COMEFROM.INHUMANITY:
					string str = string.Format(Localization.Get("ew_154"), Localization.Get(doctorVO.m_comeFromID));
					panel.GetWidget("txtDoctorComeFrom").SetValue(string.Format(Localization.Get("leo_354"), str));
					break;

                // Any origin not listed above, AVATAR included, gets the generic text.
                default:
                    panel.GetWidget("txtDoctorComeFrom").SetValue(Localization.Get("leo_356"));
                    break;
            }

            TweenAlpha effect = TweenAlpha.Begin(txtDoctorComeFrom.gameObject, 0.15f, 1f);
            effect.from = 0;
        }
    }

    /// <summary>
    /// There is no null check here, so doctorVO must be non-null. Talk, status, hire price, lock
    /// and origin widgets are left untouched.
    /// </summary>
    public static void SetHandbookDoctorInfos(BaseContainer panel, DoctorVO doctorVO)
    {
        //检查心情和职业技能是否达到最大值
        doctorVO.CheckDoctorProperty();

        DoctorProxy px_doctor = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;

        panel.GetWidget("Doctor").SetValue(doctorVO);
        panel.GetWidget("txtName").SetValue(doctorVO.GetDisplayName());

        // This is the same rarity mapping as in SetDoctorInfos, with the same star counts and
        // sprites; keep the two in step.
        if (doctorVO.m_rare == 4)
        {
            panel.GetWidget("txtName").SetTextColor(NGUIText.ParseColor("F43AFF"));
            panel.GetWidget("txtRare").SetValue("·" + Localization.Get("leo_018"));
            panel.GetWidget("star1").SetEnable(true);
            panel.GetWidget("star2").SetEnable(true);
            panel.GetWidget("star3").SetEnable(true);
            panel.GetWidget("star4").SetEnable(true);
            panel.GetWidget("star5").SetEnable(true);
            panel.GetWidget<UISprite>("rareIcon").spriteName = "icon_rare_doctor4";
        }
        else if (doctorVO.m_rare == 3) //SSR
        {
            panel.GetWidget("txtName").SetTextColor(NGUIText.ParseColor("FF7900"));
            panel.GetWidget("txtRare").SetValue("·" + Localization.Get("leo_017"));
            panel.GetWidget("star1").SetEnable(true);
            panel.GetWidget("star2").SetEnable(true);
            panel.GetWidget("star3").SetEnable(true);
            panel.GetWidget("star4").SetEnable(true);
            panel.GetWidget("star5").SetEnable(false);
            panel.GetWidget<UISprite>("rareIcon").spriteName = "icon_rare_doctor3";
        }
        else if (doctorVO.m_rare == 2) //SR
        {
            panel.GetWidget("txtName").SetTextColor(NGUIText.ParseColor("FFD800"));
            panel.GetWidget("txtRare").SetValue("·" + Localization.Get("leo_016"));
            panel.GetWidget("star1").SetEnable(true);
            panel.GetWidget("star2").SetEnable(true);
            panel.GetWidget("star3").SetEnable(true);
            panel.GetWidget("star4").SetEnable(false);
            panel.GetWidget("star5").SetEnable(false);
            panel.GetWidget<UISprite>("rareIcon").spriteName = "icon_rare_doctor2";
        }
        else if (doctorVO.m_rare == 1) //R
        {
            panel.GetWidget("txtName").SetTextColor(NGUIText.ParseColor("10D900"));
            panel.GetWidget("txtRare").SetValue("·" + Localization.Get("leo_015"));
            panel.GetWidget("star1").SetEnable(true);
            panel.GetWidget("star2").SetEnable(true);
            panel.GetWidget("star3").SetEnable(false);
            panel.GetWidget("star4").SetEnable(false);
            panel.GetWidget("star5").SetEnable(false);
            panel.GetWidget<UISprite>("rareIcon").spriteName = "icon_rare_doctor1";
        }
        else if (doctorVO.m_rare == 0) //N
        {
            panel.GetWidget("txtName").SetTextColor(NGUIText.ParseColor("C1C1C1"));
            panel.GetWidget("txtRare").SetValue("·" + Localization.Get("leo_014"));
            panel.GetWidget("star1").SetEnable(true);
            panel.GetWidget("star2").SetEnable(false);
            panel.GetWidget("star3").SetEnable(false);
            panel.GetWidget("star4").SetEnable(false);
            panel.GetWidget("star5").SetEnable(false);
            panel.GetWidget<UISprite>("rareIcon").spriteName = "icon_rare_doctor0";
        }
        // Re-lays out the grid after the star toggles, as in SetDoctorInfos.
        panel.GetWidget<UIGrid>("stars").repositionNow = true;
        panel.GetWidget("txtConstellation").SetValue("·" +
                                                     px_doctor.GetConstellationById(doctorVO.m_constellation)
                                                              .m_displayName);
        panel.GetWidget("txtTendency").SetValue("·" +
                                                px_doctor.GetTendencyById(doctorVO.m_tendency).m_displayName);
        panel.GetWidget("txtPopular").SetValue(doctorVO.m_popular.ToString());
        panel.GetWidget("txtIntelligence").SetValue(doctorVO.m_intellect.ToString());
        panel.GetWidget("txtStrength").SetValue(doctorVO.m_strength.ToString());
    }
}
