/*
 * Holds a patient-gift record in four string or int lists, each created empty by the constructor
 * so callers never meet null lists.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class PatientGiftVO
{
    public List<string> m_GiftId;
    public List<int> m_GiftNum;

    public List<string> m_newGiftId;


    public List<string> m_GiftNums;

    public PatientGiftVO()
    {
        m_GiftId = new List<string>();
        m_GiftNum = new List<int>();
        m_newGiftId = new List<string>();
        m_GiftNums = new List<string>();
    }
}
