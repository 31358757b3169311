using UnityEngine;

// A static item drawn by several renderers: SetZOrder moves them all to z, each keeping its prefab order
// relative to the others.
public class StaticMapItemGroup : StaticMapItem
{
    protected Renderer[] m_renderers;
    protected int[] m_baseOrders;
    protected int m_zOrder;

    public override void SetZOrder(int z)
    {
        m_zOrder = z;
        RefreshZOrder();
    }

    public void RefreshZOrder()
    {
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
            m_renderers[i].sortingOrder = m_zOrder + m_baseOrders[i];
        }
    }
}
