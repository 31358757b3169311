/*
 * Holds a path as an ordered list of pooled grid points. The PathInfo owns each Vector2i added to
 * it, and Reset hands all of them back to ObjectPool before clearing the list. A caller that keeps
 * a point past Reset would hold an object the pool may reuse.
 */
using System;
using System.Collections.Generic;

public class PathInfo : IPoolObject
{
    protected List<Vector2i> m_path;
    public PathInfo()
    {
        m_path = new List<Vector2i>();
    }

    public void Reset()
    {
        for (int i = 0; i < m_path.Count; i++)
        {
            ObjectPool.SharedInstance.DestroyObject(m_path[i]);
        }

        m_path.Clear();
    }

    public int Count
    {
        get
        {
            return m_path.Count;
        }
    }

    public void Add(Vector2i v2i)
    {
        m_path.Add(v2i);
    }

    /// <summary>
    /// Reverses the order in place; it does not copy the points.
    /// </summary>
    public void Reverse()
    {
        m_path.Reverse();
    }

    public Vector2i this[int index]
    {
        get
        {
            return m_path[index];
        }
    }
}
