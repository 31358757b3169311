/*
 * Links a VirtualCameraObject to a pooled Tile. When shown, onShow takes a tile from the pool
 * keyed by an image-name hash, places it at m_position, and applies the name and z-order. onHide
 * and Destroy give the tile back to the pool. SetZOrder and SetImage store their values while no
 * tile is linked, so the next tile created picks them up.
 */
using UnityEngine;

/**************************************
 * 这个类定义了数据层面的适配，
 * 用来在ActiveController中迭代的情况下，通知到具体的图形层面显示与隐藏
 * *****************************/
public class VirtualCameraTile : VirtualCameraObject {
    // 实体相关信息
    public MapEntityVO m_entity;
    public Transform m_parent;
    public SimpleObjectPool m_pool;
    // 关联的图形显示实体
    Tile m_linkedTile = null;
    /// <summary>
    /// Until SetZOrder is called, any tile created gets int.MaxValue.
    /// </summary>
    int m_zOrder =  int.MaxValue;
    // 支持artpack的情况
    string m_image = string.Empty;

    public static string PERFAB_NAME = "Prefabs/Tile/" + "CommonTile";

    public void SetZOrder(int z) {
        if (m_zOrder == z) {
            return;
        }

        m_zOrder = z;
        // 实体层设置z
        if (m_linkedTile != null) {
            m_linkedTile.SetZOrder(m_zOrder);
        }
    }

    public void SetImage(string image) {
        if (m_image == image) {
            return;
        }

        m_image = image;
        // An empty image is stored but not pushed to a live tile, which keeps its current sprite.
        if (m_linkedTile!=null && !string.IsNullOrEmpty(m_image)) {
            m_linkedTile.SetImage(image);
        }
    }

    // onShow和onHide只会调用一次
    protected override void onShow() {
        if(m_destoryd) {
            return;
        }

        // Stops a second tile being created while one is already linked and shown.
        if(m_isShow && m_linkedTile != null) {
            return;
        }

        m_linkedTile = createMapTile(m_entity, m_position, m_parent, m_image);
        m_linkedTile.gameObject.name = m_name;
        m_linkedTile.SetZOrder(m_zOrder);
        if (!m_linkedTile.gameObject.activeSelf) {
            m_linkedTile.gameObject.SetActive(true);
        }
        m_isShow=true;
    }
    protected override void onHide() {
        if (m_destoryd) {
            return;
        }

        if (!m_isShow && m_linkedTile == null) {
            return;
        }
        m_pool.DestoryOne(m_linkedTile.gameObject, string.IsNullOrEmpty(m_image) ? -1 : m_image.GetHashCode());
        m_linkedTile = null;
        m_isShow = false;
    }

    public override void RefreshData() {
        base.RefreshData();
        // After the callback runs, m_isShow is read back from the tile's active flag. It is false
        // when no tile is linked.
        m_isShow = m_linkedTile == null ? false : m_linkedTile.gameObject.activeSelf;
    }

    public override void Destroy() {
        if (m_linkedTile != null) {
            // 回收实体
            m_pool.DestoryOne(m_linkedTile.gameObject, string.IsNullOrEmpty(m_image) ? -1 : m_image.GetHashCode());
            m_linkedTile = null;
            m_isShow = false;
        }
        base.Destroy();
    }

    protected Tile createMapTile(MapEntityVO mev, Vector3 coordOnMap, Transform transform, string curImage) {
        // An override image set through SetImage wins over the entity's m_imageName. That string's
        // hash is the key passed to the pool.
        string image = string.IsNullOrEmpty(curImage) ? mev.m_imageName : curImage;
        var key = image.GetHashCode();
        var go = m_pool.CreateOne(key);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = coordOnMap;
        var tile = go.GetComponent<Tile>();
        tile.SetImage(image);
        go.isStatic = true;
        return tile;
    }
}
