/*
 * Links one map entity's data to a pooled StaticMapItem: onShow takes an object from m_pool under
 * the hash of the entity's image name and configures it, while onHide and Destroy push it back
 * into the pool. SetZOrder stores the value so onShow can apply it later, and forwards it at once
 * while an object is linked.
 */
using UnityEngine;

/**************************************
 * 这个类定义了数据层面的适配，
 * 用来在ActiveController中迭代的情况下，通知到具体的图形层面显示与隐藏
 * *****************************/
public class VirtualCameraStaticItem : VirtualCameraObject {
    // 实体相关信息
    public int m_index;
    public MapEntityVO m_entity;
    public StaticItemVO m_staticItemVO;
    public Transform m_parent;
    public SimpleObjectPool m_pool;

    // 关联的图形显示实体
    StaticMapItem m_linkedStaticMapItem = null;
    int m_zOrder = int.MaxValue;
    string m_imageName = string.Empty;

    public static string PERFAB_NAME = "Prefabs/StaticItem/" + "CommonVMapItem";

    public void SetZOrder(int z) {
        if (m_zOrder == z) {
            return;
        }

        m_zOrder = z;
        // 实体层设置z
        if (m_linkedStaticMapItem != null) {
            m_linkedStaticMapItem.SetZOrder(m_zOrder);
        }
    }

    protected override void onShow() {
        if (m_destoryd) {
            return;
        }

        if (m_isShow && m_linkedStaticMapItem != null) {
            return;
        }

        // The pool can hand back an instance built for another image or key, so createStaticItem
        // sets the image, offset and scale every time instead of relying on the object's previous
        // state.
        m_linkedStaticMapItem = createStaticItem(m_entity, m_staticItemVO, m_position, m_parent);
        m_linkedStaticMapItem.SetStaticItem(m_index, m_staticItemVO);
        m_linkedStaticMapItem.gameObject.name = m_name;
        m_linkedStaticMapItem.SetZOrder(m_zOrder);
        // createStaticItem set the active state from m_visible; this step activates the object
        // anyway once it is shown.
        if (!m_linkedStaticMapItem.gameObject.activeSelf) {
            m_linkedStaticMapItem.gameObject.SetActive(true);
        }
        m_isShow = true;
    }
    protected override void onHide() {
        if (m_destoryd) {
            return;
        }

        if (!m_isShow && m_linkedStaticMapItem == null) {
            return;
        }
        // Pushed back under the default key -1, not under the image hash used when it was taken.
        m_pool.DestoryOne(m_linkedStaticMapItem.gameObject);
        m_linkedStaticMapItem = null;
        m_isShow = false;
    }

    public override void RefreshData() {
        base.RefreshData();
        // m_isShow is rebuilt from the linked object's active state, so a linked but inactive
        // object counts as hidden.
        m_isShow = m_linkedStaticMapItem == null ? false : m_linkedStaticMapItem.gameObject.activeSelf;
    }

    public override void Destroy() {
        if (m_linkedStaticMapItem != null) {
            // 回收实体
            m_pool.DestoryOne(m_linkedStaticMapItem.gameObject, string.IsNullOrEmpty(m_imageName) ? -1 : m_imageName.GetHashCode());
            m_linkedStaticMapItem = null;
            m_isShow = false;
        }
        base.Destroy();
    }

    protected StaticMapItem createStaticItem(MapEntityVO mev, StaticItemVO itemVO, Vector3 coordOnMap, Transform transform) {
        string imageName = mev.m_imageName;
        var key = imageName.GetHashCode();
        var go = m_pool.CreateOne(key);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = new Vector3(coordOnMap.x, coordOnMap.y, -0.2f);
        var item = go.GetComponent<StaticMapItem>();
        item.SetImage(imageName);
        item.SetOffset(mev.m_offsetX, mev.m_offsetY);
        item.SetScale(mev.m_scale);
        go.SetActive(itemVO.m_visible);
        return item;
    }
}
