/*
 * Stores string key/value pairs in the save as a list of "key|value" entries. One dictionary holds
 * the values and another holds each key's position in that list. Every change keeps both
 * dictionaries in step with the list. LoadSaveData must run before the other calls.
 */
using System.Collections.Generic;
using PureMVC.Patterns;
using HospitalMap;
using UnityEngine;

public class TempDataProxy : Proxy
{
    protected AllSaveData m_allSaveData;        //所有存档数据
    protected List<string> m_tmpSavedData;
    protected Dictionary<string, string> m_dicSavedData;
    protected Dictionary<string, int> m_dicKeyIndex;

    public TempDataProxy() : base("proxy_temp_data") { }

    public void LoadSaveData(AllSaveData allSaveData)
    {
        m_allSaveData = allSaveData;
        m_tmpSavedData = allSaveData.m_tmpSavedData;
        m_dicSavedData = new Dictionary<string, string>();
        m_dicKeyIndex = new Dictionary<string, int>();

        for (int i = 0; i < m_tmpSavedData.Count; i++)
        {
            string[] keyValue = GetDicDataByString(m_tmpSavedData[i]);
            // Add throws on a key that appears twice in the save. Split keeps only the segment
            // after the first '|' as the value, so "a|b|c" loads as key a with value b.
            m_dicSavedData.Add(keyValue[0], keyValue[1]);
            m_dicKeyIndex.Add(keyValue[0], i);
        }
    }

    public void SetData() { }

    public void SaveTmpData(string key, string data)
    {
        if (m_dicSavedData.ContainsKey(key))
        {
            // Updating in place keeps the entry's position, so the index dictionary needs no
            // change.
            m_dicSavedData[key] = data;

            string newData = GetDataString(key, data);
            int index = m_dicKeyIndex[key];
            m_tmpSavedData[index] = newData;
        }
        else
        {
            m_dicSavedData.Add(key, data);
            // The new index is the count before the append, which is where the entry lands.
            m_dicKeyIndex.Add(key, m_tmpSavedData.Count);

            string newData = GetDataString(key, data);
            m_tmpSavedData.Add(newData);
        }
    }

    public string GetTmpData(string key)
    {
        if (m_dicSavedData.ContainsKey(key))
        {
            return m_dicSavedData[key];
        }
        // A missing key yields an empty string rather than null.
        return string.Empty;
    }

    public void RemoveTmpData(string key)
    {
        if (!m_dicSavedData.ContainsKey(key))
            return;
        m_dicSavedData.Remove(key);
        int index = m_dicKeyIndex[key];
        m_tmpSavedData.RemoveAt(index);
        m_dicKeyIndex.Remove(key);

        //重新排列index
        for (int i = 0; i < m_tmpSavedData.Count; i++)
        {
            string[] keyValue = GetDicDataByString(m_tmpSavedData[i]);
            m_dicKeyIndex[keyValue[0]] = i;
        }
    }

    protected string GetDataString(string key, string data)
    {
        return string.Format("{0}|{1}", key, data);
    }

    protected string[] GetDicDataByString(string dataString)
    {
        return dataString.Split('|');
    }

    public void Clear()
    {
        m_tmpSavedData.Clear();
        m_dicSavedData.Clear();
        m_dicKeyIndex.Clear();
    }

    public void Test()
    {
        for (int i = 0; i < m_tmpSavedData.Count; i++)
        {
            Debug.Log("TmpDataTest  " + m_tmpSavedData[i]);
        }
    }
}
