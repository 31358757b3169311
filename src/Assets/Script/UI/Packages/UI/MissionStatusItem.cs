/*
 * Drives one mission row. SetMission shows the row and sets its name, and SetHide deactivates the
 * whole row. Separate calls tick the completion toggle and show or fill the progress label.
 */
using UnityEngine;

public class MissionStatusItem : MonoBehaviour 
{
    public UILabel m_txtMissionName;
    public UIToggle m_checkMissionComplete;
    public UILabel m_txtPercent;


    public void SetHide()
    {
        this.gameObject.SetActive(false);
    }

    public void SetMission(string name)
    {
        this.gameObject.SetActive(true);
        this.m_txtMissionName.text = name;
    }

    public void SetMissionFinishFlag(bool isFinish)
    {
        m_checkMissionComplete.Set(isFinish, true);
    }

    public void ShowMissionProgress(bool show)
    {
        // Toggles only the progress label; its text stays as SetProgressMission last set it.
        this.m_txtPercent.gameObject.SetActive(show);
    }

    public void SetProgressMission(int cur, int all)
    {
        // Each count is converted separately and joined with a slash, e.g. cur 3 and all 10 give
        // Convert(3) + "/" + Convert(10).
        m_txtPercent.text = ChineseNumberConvert.Convert(cur) + "/" + ChineseNumberConvert.Convert(all);
    }
}
