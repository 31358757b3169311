/*
 * Holds the data for a scene object whose visibility ObjectActiveController decides. Init gives
 * the object an ID from a static counter and registers it as static, with its position, or as
 * dynamic. Destroy removes it through the same branch, so m_isStatic and m_position should not
 * change in between. SetActive and SetDeactive fire the show and hide callbacks first, then the
 * onShow and onHide hooks that subclasses override.
 */
using UnityEngine;

public class VirtualCameraObject {
    // 动态的还是静态的，默认场景事件都是静态的内容
    // 但是也可以对动态内容做处理
    public bool m_isStatic=true;
    // 是否是启用的
    public bool m_isEnable=true;
    // 名称和坐标
    public string m_name;
    public Vector3 m_position;
    public int m_layer;

    private static int m_idIndex = 0;
    // 物体的唯一ID
    private int m_id = 0;
    // 是否显示，默认不显示
    public bool m_isShow = false;
    // 是否需要强制显示,这个一直处于显示状态=显示状态
    public bool m_needForceShow = false;

    // 是否已被删除
    protected bool m_destoryd = false;

    // 需刷新数据的回调
    public System.Action NeedRefreshData;
    // 需要显示的回调
    public System.Action NeedShow;
    // 需要隐藏的回调
    public System.Action<float> NeedHide;

    public int ObjID {
        get {
            return m_id;
        }
    }

    // 初始化工作
    public virtual void Init() {
        // 设定id
        m_id = m_idIndex;
        // One static counter serves all instances and is never reset, so calling Init again gives
        // the object a new ID.
        m_idIndex++;
        m_isShow = false;
        m_isEnable = true;
        m_destoryd = false;


        // 如果是静态的可以通过存在的坐标来确认显示
        if (m_isStatic) {
            ObjectActiveController.SharedInstance.AddStaticObject(this, m_position);
        } else {
            // 动态有策略上的差别
            ObjectActiveController.SharedInstance.AddDynamicObject(this);
        }
    }

    public virtual void Destroy() {
        m_destoryd = true;
        // 删除位置维护列表
        if (m_isStatic) {
            ObjectActiveController.SharedInstance.RemoveStaticObject(this, m_position);
        } else {
            ObjectActiveController.SharedInstance.RemoveDynamicObject(this);
        }
    }

    // 第一次显示可以做的事情
    virtual protected void onShow() {
    }
    // 第一次隐藏可以做的事情
    virtual protected void onHide() {
    }
    // 获取层级
    public virtual int GetLayer() {
        return m_layer;
    }

    // 获取当前的活动状态
    public virtual bool GetActive() {
        // In this class m_isShow is only reset, in Init. Setting it true is left to subclasses or
        // outside code.
        return m_isShow;
    }

    // 设置当前物体显示
    public virtual void SetActive() {
        // 需要显示回调
        if (NeedShow != null) {
            // The callback runs before the hook, so onShow sees any state the callback has
            // changed.
            NeedShow();
        }
        onShow();
    }

    // 设置当前物体隐藏
    public virtual void SetDeactive(float delay) {
        // 需要隐藏回调
        if (NeedHide != null) {
            NeedHide(delay);
        }
        onHide();
    }

    // 获取启用状态
    public virtual bool GetEnable() {
        return m_isEnable;
    }

    // 获取是否强制显示的状态
    public virtual bool GetNeedForceShow() {
        return m_needForceShow;
    }

    // 刷新数据
    public virtual void RefreshData() {
        if (NeedRefreshData != null) {
            NeedRefreshData();
        }
    }
}
