/*
 * Holds the first-name, last-name and forbidden-word lists, builds random names from them, and
 * masks forbidden text. SetNameData must run before any other method, since every other method
 * reads these lists directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class NameProxy : PureMVC.Patterns.Proxy
{
    public new const string NAME = "proxy_name";

    protected List<string> m_firstNames;
    protected List<string> m_lastNames;
    protected List<string> m_forbidList;

    public NameProxy() : base(NAME)
    {
    }

    public void SetNameData(List<string> firstNames, List<string> lastNames, List<string> forbidList)
    {
        m_firstNames = firstNames;
        m_lastNames = lastNames;
        m_forbidList = forbidList;
    }

    /// <summary>
    /// The result is a random last name followed by a random first name, with no separator.
    /// Random.Range with integer bounds excludes the upper bound, so the index stays within the
    /// list. An empty list throws on indexing.
    /// </summary>
    public string GetRandomName()
    {
        string str = m_lastNames[Random.Range(0, m_lastNames.Count)] + m_firstNames[Random.Range(0, m_firstNames.Count)];
        // Carriage returns and newlines inside entries are stripped, so line breaks never reach
        // the returned name.
        str = str.Replace("\n", string.Empty).Replace("\r", string.Empty);
        return str;
    }

    public string GetRandomFirstName()
    {
        string str = m_firstNames[Random.Range(0, m_firstNames.Count)];
        str = str.Replace("\n", string.Empty).Replace("\r", string.Empty);
        return str;
    }

    public string GetRandomLastName()
    {
        string str = m_lastNames[Random.Range(0, m_lastNames.Count)];
        str = str.Replace("\n", string.Empty).Replace("\r", string.Empty);
        return str;
    }

    /// <summary>
    /// Only the first forbidden entry found in list order is masked, but every occurrence of it is
    /// replaced. Each occurrence becomes asterisks of the same length, so "abc" with forbidden "b"
    /// becomes "a*c".
    /// </summary>
    public string FilterString(string str)
    {
        foreach (string forbidStr in m_forbidList)
        {
            if (str.Contains(forbidStr))
            {
                return str.Replace(forbidStr, string.Empty.PadLeft(forbidStr.Length, '*'));
            }
        }

        return str;
    }
}
