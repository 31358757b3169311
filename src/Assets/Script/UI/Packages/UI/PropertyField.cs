/*
 * Shows a doctor's three stats as count labels plus paired bars, one for the final value and one
 * for the current value. SetDoctorProperty animates both labels and bars with short tweens.
 * SetHandbookDoctorProperty sets them at once and hides the current-value bars. In that second
 * method, a doctor listed in the proxy's seen list gets "?" placeholders, while one in the
 * handbook list gets its final values.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropertyField : MonoBehaviour
{
    /// <summary>
    /// Shared tween length in seconds for every label and bar animation here.
    /// </summary>
    private const float kPropertyTweenDuration = 0.25f;
    private const float kPropertyBarWidth = 300f;
    /// <summary>
    /// Stat value that maps to a full 300-unit bar; widths scale as floor(300 * value / 327), so
    /// 200 gives 183 and values above 327 exceed 300.
    /// </summary>
    private const float kPropertyMaximum = 327f;

    public UILabel m_txtPopular;
    public UILabel m_txtStrength;
    public UILabel m_txtIntellect;

    public UISprite m_barPopularMiddle;
    public UISprite m_barPopularCurrent;

    public UISprite m_barStrengthMiddle;
    public UISprite m_barStrengthCurrent;

    public UISprite m_barIntelletMiddle;
    public UISprite m_barIntelletCurrent;

    public void SetDoctorProperty(DoctorVO doctor)
    {
        // Called before any stat is read, so the values compared and drawn below come after this
        // check.
        doctor.CheckDoctorProperty();
        // Once the current value reaches the final value, the label shows fixed localized text
        // over the final value instead of counting up.
        if (doctor.m_popular >= doctor.GetFinalPopular())
        {
            m_txtPopular.text = Localization.Get("leo_344") + "/" + doctor.GetFinalPopular().ToString();
        }
        else
        {
			// Counts the label up to the current value; the formater keeps the "/final" suffix on
			// every tweened frame.
			TweenNumberLabel.Begin(m_txtPopular.gameObject, kPropertyTweenDuration, doctor.m_popular).formater =
                "{0}/" + doctor.GetFinalPopular().ToString();
        }
        if (doctor.m_intellect >= doctor.GetFinalIntellect())
        {
            m_txtIntellect.text = Localization.Get("leo_344") + "/" + doctor.GetFinalIntellect().ToString();
        }
        else
        {
            TweenNumberLabel.Begin(m_txtIntellect.gameObject, kPropertyTweenDuration, doctor.m_intellect).formater =
                "{0}/" + doctor.GetFinalIntellect().ToString();
        }
        if (doctor.m_strength >= doctor.GetFinalStrength())
        {
            m_txtStrength.text = Localization.Get("leo_344") + "/" + doctor.GetFinalStrength().ToString();
        }
        else
        {
            TweenNumberLabel.Begin(m_txtStrength.gameObject, kPropertyTweenDuration, doctor.m_strength).formater =
                "{0}/" + doctor.GetFinalStrength().ToString();
        }

        // Middle bars take the final value and current bars the present value, so the gap between
        // them shows remaining growth.
        TweenWidth.Begin(this.m_barPopularMiddle, kPropertyTweenDuration,
            Mathf.FloorToInt(kPropertyBarWidth*doctor.GetFinalPopular()/kPropertyMaximum));
        TweenWidth.Begin(this.m_barPopularCurrent, kPropertyTweenDuration,
            Mathf.FloorToInt(kPropertyBarWidth * doctor.m_popular / kPropertyMaximum));

        TweenWidth.Begin(this.m_barIntelletMiddle, kPropertyTweenDuration,
            Mathf.FloorToInt(kPropertyBarWidth*doctor.GetFinalIntellect()/kPropertyMaximum));
        TweenWidth.Begin(this.m_barIntelletCurrent, kPropertyTweenDuration,
            Mathf.FloorToInt(kPropertyBarWidth*doctor.m_intellect/kPropertyMaximum));

        TweenWidth.Begin(m_barStrengthMiddle, kPropertyTweenDuration,
            Mathf.FloorToInt(kPropertyBarWidth*doctor.GetFinalStrength()/kPropertyMaximum));
        TweenWidth.Begin(m_barStrengthCurrent, kPropertyTweenDuration,
            Mathf.FloorToInt(kPropertyBarWidth*doctor.m_strength/kPropertyMaximum));
    }

    /// <summary>
    /// 预想图专属 属性不隐藏
    /// </summary>
    /// <param name="doctor"></param>
    public void SetHandbookDoctorProperty(DoctorVO doctor)
    {
        DoctorProxy dp = GameFacade.Instance.RetrieveProxy("proxy_doctor") as DoctorProxy;
        // The seen-list check comes first, so a doctor in both lists shows placeholders. A doctor
        // in neither list leaves the field unchanged.
        if (dp.DOCTOR_HAVE_SEE.Contains(doctor.m_uniqueID))
        {
            m_txtPopular.text = "?";
            m_txtIntellect.text = "?";
            m_txtStrength.text = "?";
            m_barPopularMiddle.gameObject.SetActive(false);
            m_barPopularCurrent.gameObject.SetActive(false);
            m_barIntelletMiddle.gameObject.SetActive(false);
            m_barIntelletCurrent.gameObject.SetActive(false);
            m_barStrengthMiddle.gameObject.SetActive(false);
            m_barStrengthCurrent.gameObject.SetActive(false);
        } else if (dp.HANDBOOK_DOCTORS.Contains(doctor.m_uniqueID))
        {
            m_txtPopular.text = doctor.GetFinalPopular().ToString();
            m_txtIntellect.text = doctor.GetFinalIntellect().ToString();
            m_txtStrength.text = doctor.GetFinalStrength().ToString();
            m_barPopularMiddle.gameObject.SetActive(true);
            // Widths are assigned directly with no tween, so the handbook view shows them at full
            // size at once.
            m_barPopularMiddle.width = Mathf.FloorToInt(kPropertyBarWidth*doctor.GetFinalPopular()/kPropertyMaximum);
            m_barPopularCurrent.gameObject.SetActive(false);
            m_barIntelletMiddle.gameObject.SetActive(true);
            m_barIntelletMiddle.width = Mathf.FloorToInt(kPropertyBarWidth*doctor.GetFinalIntellect()/kPropertyMaximum);
            m_barIntelletCurrent.gameObject.SetActive(false);
            m_barStrengthMiddle.gameObject.SetActive(true);
            m_barStrengthMiddle.width = Mathf.FloorToInt(kPropertyBarWidth*doctor.GetFinalStrength()/kPropertyMaximum);
            m_barStrengthCurrent.gameObject.SetActive(false);
        }
    }
}
