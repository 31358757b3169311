/*
 * Holds pill data as three string lists, with counts kept as strings, and two timestamps; the
 * constructor starts with empty lists and zero times.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PillStatuesVO
{

    public List<string> m_FormulaList;
    public List<string> m_PillCountList;

    public List<string> m_PillPatients;

    public double m_lastPillTime;
    public double m_nextPatientTime;



    public PillStatuesVO()
    {

        m_FormulaList = new List<string>();
        m_PillCountList = new List<string>();
        m_PillPatients = new List<string>();
        m_lastPillTime = 0;
        m_nextPatientTime = 0;


    }


}
