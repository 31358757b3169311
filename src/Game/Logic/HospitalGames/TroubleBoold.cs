/*
 * Runs an HP bar for a tap-to-damage minigame. RandomHp chooses one of three HP tiers, fills the
 * bar and starts the AddHp coroutine, which regenerates HP every addHpTime seconds. SubHp deals a
 * random hit and returns true once HP reaches zero, which stops regeneration. RefreshHp is the
 * single place that updates the label and slider, snapping the slider on damage and tweening it on
 * regeneration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TroubleBoold : MonoBehaviour
{
    public UISlider m_slider;
    public UILabel m_lable;
    private int m_maxHP;
    private int addHp;
    private int m_currentHp;
    /// <summary>
    /// Chance per hit of dealing bigHurtNum damage instead of normalHurtNum.
    /// </summary>
    private float bigHurtProbability = 0.15f;
    private int bigHurtNum = 150;
    /// <summary>
    /// Used both as the regeneration interval and as the tween duration for the label and slider.
    /// </summary>
    private float addHpTime = 0.1f;
    private int normalHurtNum = 50;
    /// <summary>
    /// Last HP shown on the slider; RefreshHp compares against it to tell damage from regeneration.
    /// -1 means nothing shown yet.
    /// </summary>
    private int m_lastSetHp = -1;
    public int RandomHp(int lastblood = -999)
    {
        // The integer overload returns 0, 1 or 2, so each tier is equally likely.
        switch (UnityEngine.Random.Range(0, 3))
        {
            case 0:
                m_maxHP = 1000;
                addHp = 6;
                break;
            case 1:
                m_maxHP = 1500;
                addHp = 16;
                break;
            case 2:
                m_maxHP = 2000;
                addHp = 24;
                break;
        }

        // A lastblood equal to a tier's max HP overrides the random choice and restores that tier.
        // For example, 1500 gives 1500 HP with 16 regenerated per tick, which is 160 per second.
        // Any other value keeps the random tier.
        switch (lastblood)
        {
            case 1000:
                m_maxHP = 1000;
                addHp = 6;
                break;
            case 1500:
                m_maxHP = 1500;
                addHp = 16;
                break;
            case 2000:
                m_maxHP = 2000;
                addHp = 24;
                break;
            default:
                break;
        }

        m_currentHp = m_maxHP;
        m_lastSetHp = m_maxHP;
        RefreshHp();

        // The coroutine is started by name so that SubHp can stop it by the same name.
        StartCoroutine("AddHp");

        return m_maxHP;
    }

    public bool SubHp()
    {
        // Map gestures are disabled each time a hit lands.
        GestureMgr.Instance.SetMapGestureEnable(false);
        if (UnityEngine.Random.value <= bigHurtProbability)
        {
            m_currentHp -= bigHurtNum;
            GameFacade.Instance.SendNotification("06-26", null, "true");
        }
        else
        {
            m_currentHp -= normalHurtNum;
            GameFacade.Instance.SendNotification("06-26", null, "false");
        }
        // The integer Range call returns 1 to 4, so one of four Blow sounds is picked.
        AudioMgr.SharedInstance.PlaySound(ResourceCache.Load<AudioClip>("Sounds/Blow" + UnityEngine.Random.Range(1, 5), true), 0.5f, 1f);
        RefreshHp();

        // HP is clamped to 0 and regeneration stops, so the bar stays empty once the caller is
        // told the target is beaten.
        if (m_currentHp <= 0)
        {
            m_currentHp = 0;
            m_slider.value = 0f;
            RefreshHp();
            StopCoroutine("AddHp");
            return true;
        }

        return false;
    }

    private void RefreshHp()
    {
        if (m_lastSetHp == -1)
            m_lastSetHp = m_currentHp;

        TweenNumberLabel.Begin(m_lable.gameObject, addHpTime, m_currentHp).formater = "{0} / " + m_maxHP.ToString();
        // If HP is full or went down, the slider snaps to the new value. For example, with max
        // 1000, a hit from 1000 to 950 sets 0.95 at once. A rise from 950 to 956 is tweened
        // instead.
        if (m_currentHp == m_maxHP || m_currentHp < m_lastSetHp)
        {
            m_slider.value = (float)m_currentHp / (float)m_maxHP;
        }
        else
        {
            TweenProgress.Begin(m_slider.gameObject, addHpTime, (float)m_currentHp / (float)m_maxHP);
        }

        m_lastSetHp = m_currentHp;
    }

    private IEnumerator AddHp()
    {
        while (true)
        {
            yield return new WaitForSeconds(addHpTime);
            // At full HP this still runs, adds regen and clamps straight back to max. RefreshHp
            // then snaps the slider and the bar stays hidden.
            if (m_currentHp <= m_maxHP)
            {
                m_currentHp += addHp;
                if (m_currentHp > m_maxHP)
                {
                    m_currentHp = m_maxHP;
                }
                RefreshHp();
            }
            // The slider is hidden while HP is full and shown again after any damage.
            if (m_currentHp == m_maxHP)
            {
                m_slider.gameObject.SetActive(false);
            }
            else
            {
                m_slider.gameObject.SetActive(true);
            }
        }
    }
}
