/*
 * Shows and hides one pooled map wall for a virtual camera object: onShow takes a Wall from m_pool
 * keyed by the hash of the entity's image name, places, scales and orders it, and onHide or
 * Destroy returns it under that key; m_entity, m_wall, m_parent and m_pool must be set first.
 */
using UnityEngine;

public class VirtualCameraWall : VirtualCameraObject
{
    public static string PERFAB_NAME = "Prefabs/Wall/" + "CommonWall";
    public MapEntityVO m_entity;
    public TileWallVO m_wall;
    public Transform m_parent;
    private Wall m_linkedWall;
    public SimpleObjectPool m_pool;
    /// <summary>
    /// Both bounds start at int.MaxValue, so a first call with ordinary values is not treated as
    /// unchanged.
    /// </summary>
    private int m_minZOrder = int.MaxValue;
    private int m_maxZOrder = int.MaxValue;

    private string m_image = string.Empty;

    public void SetZOrder(int minZ, int maxZ)
    {
        // Unchanged bounds are skipped; with no wall yet, the stored values are applied later in
        // onShow.
        if (minZ == m_minZOrder && maxZ == m_maxZOrder)
        {
            return;
        }
        m_minZOrder = minZ;
        m_maxZOrder = maxZ;
        if (m_linkedWall != null)
        {
            m_linkedWall.SetZOrder(m_wall.m_type, m_minZOrder, m_maxZOrder);
        }
    }

    protected override void onShow()
    {
        if (m_destoryd)
        {
            return;
        }

        // Already shown with a live wall, so a repeat show does not take a second object from the
        // pool.
        if (m_isShow && m_linkedWall != null)
        {
            return;
        }

        m_linkedWall = createMapWall(m_entity, m_wall, m_position, m_parent);
        m_linkedWall.SetZOrder(m_wall.m_type, m_minZOrder, m_maxZOrder);
        m_linkedWall.gameObject.name = this.m_name;
        if (!m_linkedWall.gameObject.activeSelf)
        {
            m_linkedWall.gameObject.SetActive(true);
        }
        m_isShow = true;
    }

    protected override void onHide()
    {
        if (m_destoryd)
        {
            return;
        }
        if (!m_isShow && m_linkedWall == null)
        {
            return;
        }
        // Same key as createMapWall (the m_image hash) so the object goes back to the bucket it
        // came from; -1 is used when the name is empty.
        m_pool.DestoryOne(m_linkedWall.gameObject, string.IsNullOrEmpty(m_image) ? -1 : m_image.GetHashCode());
        m_linkedWall = null;
        m_isShow = false;
        return;
    }

    override public void RefreshData()
    {
        base.RefreshData();
        // After the base refresh, m_isShow follows the wall's active state, so a wall deactivated
        // elsewhere counts as hidden.
        m_isShow = m_linkedWall == null ? false : m_linkedWall.gameObject.activeSelf;
    }

    override public void Destroy()
    {
        if (m_linkedWall != null)
        {

            m_pool.DestoryOne(m_linkedWall.gameObject, string.IsNullOrEmpty(m_image) ? -1 : m_image.GetHashCode());
            m_linkedWall = null;
            m_isShow = false;
        }
        base.Destroy();
    }

    protected Wall createMapWall(MapEntityVO mev, TileWallVO wallVO, Vector3 coordOnMap, Transform transform)
    {
        // m_image is kept so onHide and Destroy compute the same pool key; m_realImageName must be
        // non-null for GetHashCode.
        m_image = mev.m_realImageName;
        int key = m_image.GetHashCode();
        GameObject obj = m_pool.CreateOne(key);
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = coordOnMap;
        Wall wall = obj.GetComponent<Wall>();
        wall.SetImage(m_image);
        wall.SetOffset(mev.m_offsetX, mev.m_offsetY);
        // Mirrored walls keep positive x scale, others flip x; both multiply by mev.m_scale, so
        // scale 2 unmirrored gives (-2, 2, 2).
        if (wallVO.IsMirror)
        {
            wall.SetScale(Vector3.one * mev.m_scale);
        }
        else
        {
            wall.SetScale(new Vector3(-1, 1, 1) * mev.m_scale);
        }

        obj.isStatic = true;
        return wall;
    }
}
