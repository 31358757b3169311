/*
 * Holds recruiting progress: unlocked recruit types and doctors, the current recruit id and its
 * start time, and the applicant list. The constructor leaves m_applicant null while every other
 * list starts empty, so readers must check it for null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class RecruitStatusVO
{
    public List<string> m_unlockedRecruitType;
    public string m_curRecruitId;
    public double m_recruitStartTime;
    public List<DoctorVO> m_applicant;
    public bool m_firstTimeHire;
    public bool m_useRecruitTicket;

    public List<string> m_unlockedDoctors;

    public RecruitStatusVO()
    {
        m_unlockedRecruitType = new List<string>();
        m_curRecruitId = string.Empty;
        m_recruitStartTime = 0;
        m_applicant = null;
        m_firstTimeHire = true;
        m_unlockedDoctors = new List<string>();

        // Defaults to true, like m_firstTimeHire.
        m_useRecruitTicket = true;
    }
}
