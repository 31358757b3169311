/*
 * Shows the first count objects in m_cats and hides the rest.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecruitLimitationBar : MonoBehaviour {

    public List<GameObject> m_cats;

    /// <summary>
    /// 设置VIP猫咪显示，显示前count个
    /// </summary>
    /// <param name="count"></param>
    public void SetLimitation(int count)
    {
        for (int i = 0; i < m_cats.Count; i++)
        {
            // A count of zero or less hides every entry; a count above the list size shows every
            // entry.
            if (i < count)
            {
                m_cats[i].SetActive(true);
            } else
            {
                m_cats[i].SetActive(false);
            }
        }
    }
}
