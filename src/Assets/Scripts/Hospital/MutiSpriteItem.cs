using UnityEngine;

// A moveable item drawn by several renderers (patients, doctors): SetZOrder moves them all to z, each keeping its
// prefab order relative to the others.
public class MutiSpriteItem : MoveableItem
{
    protected int m_savedOrder;
    protected Renderer[] m_renderers;
    protected int[] m_baseOrders;

    public override void SetZOrder(int z)
    {
        m_savedOrder = z;
        // Prefab orders are read only on the first call, so every call sets z plus the prefab
        // order instead of stacking: base 2 and z 100 give 102.
        if (m_renderers == null)
        {
            m_renderers = GetComponentsInChildren<Renderer>(true);
            m_baseOrders = new int[m_renderers.Length];
            for (int i = 0; i < m_renderers.Length; i++)
            {
                m_baseOrders[i] = m_renderers[i].sortingOrder;
            }
        }
        for (int i = 0; i < m_renderers.Length; i++)
        {
            m_renderers[i].sortingOrder = z + m_baseOrders[i];
        }
    }
}
