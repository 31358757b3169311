/*
 * Draws a sickroom's status on its map screen. For each status it chooses the timer text, progress
 * fill, background colour and whether a flashing overlay runs. For construction and upgrade, the
 * progress fraction from SickroomProxy drives a remaining-time estimate, which is shown in days,
 * hours, minutes or seconds. In working status with auto-harvest, the timer and bar are hidden and
 * a set of sprites is cycled through a repeating invoke. Every other status stops that cycling.
 */
using UnityEngine;

public class SickroomScreen : StaticMapItemGroup
{
    public UILabel m_txtTimer;
    public UISlider m_progressBar;
    public SpriteRenderer m_background;
    public SpriteRenderer m_flashScreen;
    /// <summary>
    /// The background colour used for each status; the two flash colours and durations are applied
    /// to the flash overlay and its UITweener.
    /// </summary>
    public Color m_constructColor;
    public Color m_sleepColor;
    public Color m_needDoctorColor;
    public Color m_workingColor;
    public Color m_upgradeColor;
    public Color m_sleepFlashColor;
    public Color m_needDoctorFlashColor;
    public float m_sleepFlashDuration;
    public float m_needDoctorFlashDuration;
    /// <summary>
    /// Frames shown one at a time while auto-harvest is active.
    /// </summary>
    public GameObject[] m_spriteHahaha;


    public override void SetSickroomStatus(SickroomStatusVO status, bool autoHarvest)
    {
        base.SetSickroomStatus(status, autoHarvest);

        SickroomProxy proxy = GameFacade.Instance.RetrieveProxy("proxy_sickroom") as SickroomProxy;
        // The construction or upgrade progress as a fraction from 0 to 1.
        float preProgress = proxy.GetSickroomProgress(status.m_id);

        // The bar is shown by default; only the auto-harvest working branch hides it.
        GameUtils.SetEnable(m_progressBar.gameObject, true);

        switch (status.m_status)
        {
            case SickroomStatus.CONSTRUCTING_STATUS:
                // This prevents a division by zero below; the result is a very large estimate of
                // 999 times m_processTime, which lands in the days display.
                if (preProgress==0)
                {
                    preProgress = 0.001f;
                }

                // Extrapolates the remaining time, treating m_processTime as the time taken to
                // reach preProgress: at a progress of 0.25 after 600, this gives 0.75 × 600 / 0.25
                // = 1800.
                float deltaTime = (1f - preProgress) * status.m_processTime / preProgress;
                int hour, min, sec;
                GameUtils.SecondToTimeFormat(deltaTime, out hour, out min, out sec);

                // The time is split into days and leftover hours. Above 3 days only days are
                // shown. With more than 1 hour or any whole day, total hours are shown. With more
                // than 1 minute, total minutes are shown; otherwise total seconds. For example, 90
                // minutes gives hour 1 and min 30, which falls to the minutes branch as 90.
                int day = hour / 24;
                hour -= day * 24;
                if (day > 3)
                {
                    m_txtTimer.text = GameUtils.GetTimeString(0, 0, 0, day);
                }
                else if (hour > 1 || day > 0)
                {
                    m_txtTimer.text = GameUtils.GetTimeString(0, 0, hour + day * 24, 0);
                }
                else if (min > 1)
                {
                    m_txtTimer.text = GameUtils.GetTimeString(0, min + hour * 60, 0, 0);
                }
                else
                {
                    m_txtTimer.text = GameUtils.GetTimeString(sec + min * 60, 0, 0, 0);
                }
                SetProgressBar(preProgress);
                m_background.color = m_constructColor;
                GameUtils.SetEnable(m_flashScreen.gameObject, false);
                break;

            case SickroomStatus.WAITING_STATUS:
                 m_txtTimer.text = Localization.Get("leo_342");
                SetProgressBar(1f);
                m_background.color = m_constructColor;
                GameUtils.SetEnable(m_flashScreen.gameObject, true);
                break;

            case SickroomStatus.SLEEP_STATUS:
                m_txtTimer.text = status.m_unharvestSickman.ToString();
                SetProgressBar(1f, true);
                m_background.color = m_sleepColor;
                GameUtils.SetEnable(m_flashScreen.gameObject, true);
                m_flashScreen.color = m_sleepFlashColor;
                // The sleep and need-doctor cases share one tweener, so each writes its own
                // duration whenever the current one differs.
                if (m_flashScreen.gameObject.GetComponent<UITweener>().duration != m_sleepFlashDuration)
                {
                    m_flashScreen.gameObject.GetComponent<UITweener>().duration = m_sleepFlashDuration;
                }
                break;

            // Both statuses show an empty bar with a count of "0".
            case SickroomStatus.NOSICKMAN_STATUS:
            case SickroomStatus.LOCK_STATUS:
                SetProgressBar(0f, true);
                m_txtTimer.text = "0";
                m_background.color = m_constructColor;
                GameUtils.SetEnable(m_flashScreen.gameObject, false);
                break;

            case SickroomStatus.WORK_STATUS:
                if (!autoHarvest)
                {
                    m_txtTimer.text = status.m_unharvestSickman.ToString();
                    // The fill is the current patient's processed time over its needed time.
                    SetProgressBar(status.m_patientProcessTime / status.m_patientNeedTime);
                    // An empty doctor name means no doctor is assigned, so the need-doctor colour
                    // and flash are used.
                    if (string.IsNullOrEmpty(status.m_doctor))
                    {
                        m_background.color = m_needDoctorColor;
                        GameUtils.SetEnable(m_flashScreen.gameObject, true);
                        m_flashScreen.color = m_needDoctorFlashColor;
                        if (m_flashScreen.gameObject.GetComponent<UITweener>().duration != m_needDoctorFlashDuration)
                        {
                            m_flashScreen.gameObject.GetComponent<UITweener>().duration = m_needDoctorFlashDuration;
                        }
                    }
                    else
                    {
                        m_background.color = m_workingColor;
                        GameUtils.SetEnable(m_flashScreen.gameObject, false);
                    }
                    SetAutoHarvest(false);
                }
                else
                {
                    m_txtTimer.text = string.Empty;
                    GameUtils.SetEnable(m_progressBar.gameObject, false);
                    m_background.color = m_workingColor;
                    GameUtils.SetEnable(m_flashScreen.gameObject, false);
                    SetAutoHarvest(true);
                }
                break;
            case SickroomStatus.UPGRADE_STATUS:
                // Remaining upgrade time is the full upgrade time times the unfinished fraction:
                // 3600 at a progress of 0.25 leaves 2700, which is shown as 45 minutes by the same
                // unit rules as construction.
                deltaTime = proxy.GetUpgradeTime(proxy.GetSickroomById(status.m_id), status) * (1f - preProgress);
                GameUtils.SecondToTimeFormat(deltaTime, out hour, out min, out sec);

                day = hour / 24;
                hour -= day * 24;
                if (day > 3)
                {
                    m_txtTimer.text = GameUtils.GetTimeString(0, 0, 0, day);
                }
                else if (hour > 1 || day > 0)
                {
                    m_txtTimer.text = GameUtils.GetTimeString(0, 0, hour + day * 24, 0);
                }
                else if (min > 1)
                {
                    m_txtTimer.text = GameUtils.GetTimeString(0, min + hour * 60, 0, 0);
                }
                else
                {
                    m_txtTimer.text = GameUtils.GetTimeString(sec + min * 60, 0, 0, 0);
                }
                SetProgressBar(preProgress);
                m_background.color = m_upgradeColor;
                GameUtils.SetEnable(m_flashScreen.gameObject, false);
                break;

            case SickroomStatus.UPGRADE_END_STATUS:
                m_txtTimer.text = Localization.Get("leo_342");
                SetProgressBar(1f);
                m_background.color = m_upgradeColor;
                GameUtils.SetEnable(m_flashScreen.gameObject, true);
                break;
            default:
                break;
        }

        // The working branch sets auto-harvest itself; every other status hides the frames and
        // stops the cycling.
        if (status.m_status!=SickroomStatus.WORK_STATUS)
        {
            SetAutoHarvest(false);
        }
    }

    private void SetProgressBar(float value, bool force = false)
    {
         m_progressBar.value = value;
    }

    /// <summary>
    /// Enabling starts the cycling only if it is not already running, so repeated status updates do
    /// not restart the sequence. Disabling hides all frames before cancelling.
    /// </summary>
    private void SetAutoHarvest(bool enable)
    {
        if (enable)
        {
            if (!IsInvoking("HahahaFlash"))
            {
                GameUtils.SetEnable(m_spriteHahaha[0], true);
                m_hahaIndex = 0;
                // Runs at once and then every 0.1 seconds.
                InvokeRepeating("HahahaFlash", 0, 0.1f);
            }
        }
        else
        {
            foreach (GameObject go in m_spriteHahaha)
            {
                GameUtils.SetEnable(go, false);
            }
            if (IsInvoking("HahahaFlash"))
            {
                CancelInvoke("HahahaFlash");
            }
        }
    }

    /// <summary>
    /// The index of the frame to show on the next tick.
    /// </summary>
    private int m_hahaIndex;
    private void HahahaFlash()
    {
        // Shows only the current frame, then advances and wraps; with three frames the order is 0,
        // 1, 2, 0 and so on.
        for (int i=0;i<m_spriteHahaha.Length; i++)
        {
            GameUtils.SetEnable(m_spriteHahaha[i], i == m_hahaIndex);
        }

        m_hahaIndex++;
        if (m_hahaIndex>=m_spriteHahaha.Length)
        {
            m_hahaIndex = 0;
        }
    }
}
