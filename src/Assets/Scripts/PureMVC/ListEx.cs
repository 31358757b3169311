using System.Collections;
using System.Collections.Generic;

// A read-only view of a list (LoginMgr.avaiableLoginSDK as the settings screen walks it).
public class ListEx<T> : IEnumerable<T>
{
    private readonly List<T> m_list;

    public ListEx(List<T> list)
    {
        // A null list becomes an empty one, so enumeration never fails on null.
        m_list = list ?? new List<T>();
    }

    /// <summary>
    /// Wraps the list without copying, so later changes to it show through.
    /// </summary>
    public static implicit operator ListEx<T>(List<T> list)
    {
        return new ListEx<T>(list);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return m_list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
