/*
 * Stores items at 2D points in a tree of rectangles. A leaf keeps up to capacity items; when it is
 * full it splits into four equal quarters and hands its items down. Only leaves hold items.
 * Searches descend only into nodes whose bounds touch the search rect. Splitting stops once a leaf
 * is narrower than one unit, so many items at one spot cannot make the recursion go on without
 * end.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RobinTheilade
{
    // Items at 2D points; a node holding more than its capacity splits in four. Find returns the items in a rect.
    public class Quadtree<T>
    {
        private readonly Rect m_bounds;
        private readonly int m_capacity;
        private readonly List<KeyValuePair<Vector2, T>> m_items = new List<KeyValuePair<Vector2, T>>();
        private Quadtree<T>[] m_children = null;

        public Quadtree(Rect bounds, int capacity)
        {
            m_bounds = bounds;
            m_capacity = capacity;
        }

        // false: the point is outside the tree
        public bool Insert(Vector2 position, T item)
        {
            // Rect.Contains excludes the xMax and yMax edges, so a point on those borders of the
            // root is refused.
            if (!m_bounds.Contains(position))
                return false;
            if (m_children == null)
            {
                // With capacity 4, the fifth insert into a 16-wide leaf splits it. The four old
                // items move into the quarters, and the new item is then placed by the loop below.
                if (m_items.Count < m_capacity || m_bounds.width < 1f)
                {
                    m_items.Add(new KeyValuePair<Vector2, T>(position, item));
                    return true;
                }
                Split();
            }
            // Since Contains excludes max edges, a point on an inner border belongs to exactly one
            // quarter.
            foreach (Quadtree<T> child in m_children)
            {
                if (child.Insert(position, item))
                    return true;
            }
            return false;
        }

        public bool Remove(Vector2 position, T item)
        {
            if (!m_bounds.Contains(position))
                return false;
            if (m_children == null)
                return m_items.RemoveAll(kv => EqualityComparer<T>.Default.Equals(kv.Value, item)) > 0;
            foreach (Quadtree<T> child in m_children)
            {
                if (child.Remove(position, item))
                    return true;
            }
            return false;
        }

        public List<T> Find(Rect area)
        {
            List<T> result = new List<T>();
            Find(area, result);
            return result;
        }

        private void Find(Rect area, List<T> result)
        {
            // Bounds that only touch count as overlapping, so nodes sharing a border with area are
            // still searched.
            if (area.xMin > m_bounds.xMax || area.xMax < m_bounds.xMin || area.yMin > m_bounds.yMax || area.yMax < m_bounds.yMin)
                return;
            if (m_children != null)
            {
                foreach (Quadtree<T> child in m_children)
                    child.Find(area, result);
                return;
            }
            foreach (KeyValuePair<Vector2, T> kv in m_items)
            {
                // Points on area's xMax or yMax edge are not returned.
                if (area.Contains(kv.Key))
                    result.Add(kv.Value);
            }
        }

        private void Split()
        {
            float w = m_bounds.width / 2f;
            float h = m_bounds.height / 2f;
            float x = m_bounds.x;
            float y = m_bounds.y;
            m_children = new Quadtree<T>[] {
                new Quadtree<T>(new Rect(x, y, w, h), m_capacity),
                new Quadtree<T>(new Rect(x + w, y, w, h), m_capacity),
                new Quadtree<T>(new Rect(x, y + h, w, h), m_capacity),
                new Quadtree<T>(new Rect(x + w, y + h, w, h), m_capacity)
            };
            // Each old item goes to the first quarter that takes it. If more than capacity items
            // land in one quarter, that child splits again.
            foreach (KeyValuePair<Vector2, T> kv in m_items)
            {
                foreach (Quadtree<T> child in m_children)
                {
                    if (child.Insert(kv.Key, kv.Value))
                        break;
                }
            }
            // After a split only the children hold items, so this node's list must be emptied.
            m_items.Clear();
        }
    }
}
