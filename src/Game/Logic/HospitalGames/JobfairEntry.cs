/*
 * Shows or hides the hire hint object on a job fair entry.
 */
using UnityEngine;

public class JobfairEntry : MonoBehaviour {

    public GameObject m_hireHint;


    public void ShowHireHint(bool show)
    {
        m_hireHint.SetActive(show);
    }
}
