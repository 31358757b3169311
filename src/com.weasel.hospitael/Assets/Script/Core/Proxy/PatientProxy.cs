/*
 * Stores the patient list and builds a lookup keyed by m_id in SetPatients, which GetPatientById
 * then reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatientProxy : PureMVC.Patterns.Proxy
{
    public new const string NAME = "proxy_patient";

    protected List<PatientVO> m_patientList;
    protected Dictionary<string, PatientVO> m_patientDic;

    public PatientProxy() : base(NAME)
    {
    }

    public void SetPatients(List<PatientVO> patients)
    {
        m_patientList = patients;
        m_patientDic = new Dictionary<string, PatientVO>();

        for (int i = 0; i < m_patientList.Count; i++)
        {
            // Dictionary.Add throws on a duplicate or null m_id, so ids must be unique and
            // non-null.
            m_patientDic.Add(m_patientList[i].m_id, m_patientList[i]);
        }
    }

    public PatientVO GetPatientById(string id)
    {
        // The indexer throws KeyNotFoundException for an unknown id, and SetPatients must have run
        // first.
        return m_patientDic[id];
    }
}
