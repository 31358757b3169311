/*
 * Keeps scene objects near the camera view active and turns far ones off. Static objects are held
 * in a quadtree plus an id map, and dynamic objects in an id map. Update watches the camera and
 * two countdowns, queues ShowStatic, HideStatic or Dynamic missions, and StartMission runs one per
 * frame. A show activates what the quadtree finds in the padded view rect, then arms a 0.25 s
 * timer whose hide turns off main-layer objects that have left the rect. ResetController must run
 * before Init, and Update does nothing until Init.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RobinTheilade;

public class ObjectActiveController : MonoBehaviour {
    /// <summary>
    /// Set by Awake, so the last instance to wake wins; it stays null until one has.
    /// </summary>
    private static ObjectActiveController m_instance = null;
    public static ObjectActiveController SharedInstance
    {
        get
        {
            return m_instance;
        }
    }

    public Transform m_leftTop;
    public Transform m_rightBottom;
    const string MAIN_LAYER_NAME = "Hospital";

    private Dictionary<int, VirtualCameraObject> m_staticObjects = new Dictionary<int, VirtualCameraObject>();   // 场景静态物体队列
    private Quadtree<VirtualCameraObject> m_staticQuadTree = null;  // 静态物体的四叉树
    private Dictionary<int, VirtualCameraObject> m_dynamicObjects = new Dictionary<int, VirtualCameraObject>(); // 场景动态物体队列
 
    private Camera m_mainCamera = null;  // 主镜头

    private Vector3 m_lastCamPos;   // 上次镜头位置
    private float m_lastCamSize;    // 上次镜头大小
    private int m_mainLayer = 0;    // 主层，一般情况仅会显示此层的物件
    private float m_hideStaticTime = 0f;    // 启动静态物体隐藏的计时器
    private bool m_isLandscape = false;    // 是否处在横屏状态

    private enum Mission
    {
        ShowStatic,
        HideStatic,
        Dynamic
    }

    private Queue<Mission> m_missions = new Queue<Mission>();   // 任务队列
    private bool m_needRefreshScreenRect = true;

    /// <summary>
    /// Padding added to the corner markers: the view rect grows 1000 units left and up, and 1100
    /// units right and down.
    /// </summary>
    private Vector3 m_offset1 = new Vector3(-1000, 1000);
    private Vector3 m_offset2 = new Vector3(1100, -1100);

    /// <summary>
    /// Countdown to the next dynamic pass; it is reset to 0.25 s each time it hits zero, so dynamic
    /// objects are rechecked about four times a second.
    /// </summary>
    private float m_refreshDynamicTime;

    /// <summary>
    /// Union of the rects shown since the last hide, stored as top-left (min x, max y) and
    /// bottom-right (max x, min y); HideStaticObject searches this area, then shrinks it back to
    /// the current rect.
    /// </summary>
    private Vector2 m_showingLT;
    private Vector2 m_showingRB;

    void Awake()
    {
        m_instance = this;
    }

    public void ResetController()
    {
        m_isLandscape = Screen.width > Screen.height;

        m_mainCamera = Camera.main;
        m_lastCamPos = m_mainCamera.transform.localPosition;
        // Adding 100 makes the stored size differ from the live one, so the first Update after
        // Init always queues ShowStatic.
        m_lastCamSize = m_mainCamera.orthographicSize + 100;

        m_mainLayer = LayerMask.NameToLayer(MAIN_LAYER_NAME);

        m_staticQuadTree = new Quadtree<VirtualCameraObject>(new Rect(-5000, -10000, 1000 * 100, 1000 * 100), 100);

        m_hideStaticTime = 0f;

        m_refreshDynamicTime = 0.25f;

        m_needRefreshScreenRect = true;
        // The flag was just set, so this recomputes and caches the view rect, and it seeds the
        // first union of shown areas.
        m_lastShowRect = GetCurrentScreenRect();
    }

    private bool m_hasInit = false;
	// Use this for initialization
	public void Init () {
        // After the immediate hide below, a second hide is queued three seconds later unless a
        // show resets this timer first.
        m_hideStaticTime = 3f;
        // Set before the hide call, because HideStaticObject returns early while this is false.
        m_hasInit = true;
        HideStaticObject(true);
    }

	// Update is called once per frame
	void Update () {
        if (!m_hasInit) return;
        if (m_mainCamera == null) return;
        bool isLandscape = Screen.width >= Screen.height;
        Vector3 camPos = m_mainCamera.transform.localPosition;
        // Movement is the sum of the x and y change: a shift of 150 across and 100 up (total 250)
        // triggers a refresh, while 200 across alone does not.
        if (isLandscape != m_isLandscape || 
            Mathf.Abs(m_lastCamPos.x - camPos.x) + Mathf.Abs(m_lastCamPos.y - camPos.y) >= 250 ||
            Mathf.Abs(m_lastCamSize - m_mainCamera.orthographicSize) >= 0.15f
            )//镜头有移动
        {
            // Makes GetCurrentScreenRect rebuild the rect from the corner markers on its next
            // call.
            m_needRefreshScreenRect = true;
            m_isLandscape = isLandscape;
            m_lastCamPos = camPos;
            m_lastCamSize = m_mainCamera.orthographicSize;
            m_missions.Enqueue(Mission.ShowStatic);
        }

        if (m_hideStaticTime > 0)
        {
            m_hideStaticTime -= Time.deltaTime;
            if (m_hideStaticTime <= 0)
            {
                m_hideStaticTime = 0;
                m_missions.Enqueue(Mission.HideStatic);
            }
        }

        if (m_refreshDynamicTime > 0)
        {
            m_refreshDynamicTime -= Time.deltaTime;
            if (m_refreshDynamicTime <= 0)
            {
                m_refreshDynamicTime = 0.25f;
                m_missions.Enqueue(Mission.Dynamic);
            }
        }

        StartMission();
	}

    void StartMission()
    {
        // At most one mission runs per frame; the rest wait in the queue for later frames.
        if (m_missions.Count > 0)
        {
            Mission m = m_missions.Dequeue();

            // Only identical missions directly behind the first are dropped: ShowStatic,
            // ShowStatic, Dynamic runs one show now and Dynamic next frame, but ShowStatic,
            // Dynamic, ShowStatic keeps both shows.
            while(m_missions.Count > 0 && m_missions.Peek() == m)
            {// 过滤重复任务
                m_missions.Dequeue();
            }

            switch(m)
            {
                case Mission.ShowStatic:
                    ShowStaticObject();
                    break;
                case Mission.HideStatic:
                    HideStaticObject();
                    break;
                case Mission.Dynamic:
                    RefreshAllDynamicObject();
                    break;
            }
        }
    }

    public void AddStaticObject(VirtualCameraObject obj, Vector2 position)
    {
        // The dictionary keeps one entry per ObjID and replaces any earlier one, while the
        // quadtree gets a new insert on every call.
        m_staticQuadTree.Insert(position, obj);
        int id = obj.ObjID;
        m_staticObjects[id] = obj;
    }

    public void RemoveStaticObject(VirtualCameraObject obj, Vector2 position)
    {
        int id = obj.ObjID;
            VirtualCameraObject v;
        // Does nothing for an unknown id; otherwise the stored instance, not the passed one, is
        // removed from the quadtree at the given position.
        if(m_staticObjects.TryGetValue(id, out v))
        {
            m_staticQuadTree.Remove(position, v);
            m_staticObjects.Remove(id);
        }
    }

    public void AddDynamicObject(VirtualCameraObject obj)
    {
        m_dynamicObjects[obj.ObjID] = obj;
    }
    
    public void RemoveDynamicObject(VirtualCameraObject obj)
    {
        if (m_dynamicObjects.ContainsKey(obj.ObjID))
        {
            m_dynamicObjects.Remove(obj.ObjID);
        }
    }

    public void ForceRefreshStatic()
    {
        // Runs at once, outside the queue, using the cached rect without marking it for a rebuild.
        ShowStaticObject();
    }

    private void ShowStaticObject()
    {
        Rect rect = GetCurrentScreenRect();

        var list = m_staticQuadTree.Find(rect);
        foreach (var v in list)
        {
            if (v == null) continue;
            if (v.GetLayer() != m_mainLayer)
            {
                v.SetActive();
                continue;
            }
            v.SetActive(); // 疾病检测放到显示内部了
        }

        // Widens the shown area by the previous show rect, so a later hide also reaches objects
        // that were turned on at the old camera spot.
        m_showingLT = new Vector2(Mathf.Min(m_showingLT.x, m_lastShowRect.xMin), Mathf.Max(m_showingLT.y, m_lastShowRect.yMax));
        m_showingRB = new Vector2(Mathf.Max(m_showingRB.x, m_lastShowRect.xMax), Mathf.Min(m_showingRB.y, m_lastShowRect.yMin));
        
        m_lastShowRect = rect;
        // Each show restarts this delay, so the hide runs 0.25 s after the last show.
        m_hideStaticTime = 0.25f;
    }

    private void HideStaticObject(bool forceAll = false)
    {
        if (!m_hasInit) return;

        Rect rect = GetCurrentScreenRect();
        int batch = 0;
        // forceAll walks every static object; the normal path only queries the area shown since
        // the last hide.
        if(forceAll)
        {
            foreach(var v in m_staticObjects.Values)
            {
                if (v == null) continue;
                v.RefreshData();
                if (v.GetLayer() != m_mainLayer) continue;
                
                if (!v.GetActive()) continue; // 静态物体需要判定一下当前是否显示，如果不显示则忽略
                if (rect.Contains(v.m_position)) continue;

                // Integer division staggers the delay in groups of 30: batches 0-29 get 0, 30-59
                // get 0.1, and batch 64 gets 0.2.
                v.SetDeactive(batch / 30 * 0.1f);
                batch++;
            }
        }
        else{
            // MinMaxRect takes xmin, ymin, xmax, ymax, so the bottom-right y is the minimum and
            // the top-left y the maximum.
            Rect rect2 = Rect.MinMaxRect(m_showingLT.x, m_showingRB.y, m_showingRB.x, m_showingLT.y);
            var list = m_staticQuadTree.Find(rect2);
            foreach (var v in list)
            {
                if (v == null) continue;
                v.RefreshData();
                if (v.GetLayer() != m_mainLayer) continue;

                if (!v.GetActive()) continue; // 静态物体需要判定一下当前是否显示，如果不显示则忽略
                if (rect.Contains(v.m_position)) continue;

                v.SetDeactive(batch / 30 * 0.1f);
                batch++;
            }
        }

        // The shown area shrinks back to the current view, because everything outside it was just
        // handled.
        m_showingLT = new Vector2(rect.xMin, rect.yMax);
        m_showingRB = new Vector2(rect.xMax, rect.yMin);
    }

    private void RefreshAllDynamicObject()
    {
        if (!m_hasInit) return;
        int showCount = 0;
        Rect rect = GetCurrentScreenRect();

        var list = new List<VirtualCameraObject>(m_dynamicObjects.Values);
        // Comparing b to a puts objects whose m_isShow is true first, so objects already showing
        // claim the show slots before new ones.
        list.Sort((VirtualCameraObject a, VirtualCameraObject b) => { return b.m_isShow.CompareTo(a.m_isShow); });
        foreach (var v in list)
        {
            if (v == null) continue;
            v.RefreshData();
            if (v.GetLayer() != m_mainLayer) // 只遍历主层， 保证切层后可以显示或隐藏
            {
                v.SetActive();
                continue;
            }
            
            if (!v.GetEnable()) continue; // 物体默认为启用状态，只有当UI被屏蔽时，才屏蔽动态物体的显示刷新
           
            if (rect.Contains(v.m_position))
            {
                // showCount starts at 0 and the test is <=, so up to 101 objects show by count;
                // forced objects always show and also add to the count.
                if (showCount <= 100 || v.GetNeedForceShow())
                {
                    v.SetActive();
                    showCount++;
                }
                else
                {
                    v.SetDeactive(0);
                }
            }
            else
            {
                // Objects outside the view rect are turned off with no delay.
                v.SetDeactive(0);
            }
        }
    }

    Rect m_lastScreenRect;
    Rect m_lastShowRect;

    /// <summary>
    /// Returns the cached rect and rebuilds it only after Update or ResetController sets the flag,
    /// using the corner markers plus this transform's local position and the padding: a left-top
    /// marker at (-500, 800) under a transform at the origin gives a corner at (-1500, 1800).
    /// </summary>
    private Rect GetCurrentScreenRect()
    {
        if(m_needRefreshScreenRect)
        {
            Vector2 leftTop = new Vector2(m_leftTop.localPosition.x + m_offset1.x + transform.localPosition.x, m_leftTop.localPosition.y + m_offset1.y + transform.localPosition.y);
            Vector2 rightBottom = new Vector2(m_rightBottom.localPosition.x + m_offset2.x + transform.localPosition.x, m_rightBottom.localPosition.y + m_offset2.y + transform.localPosition.y);
            
            m_needRefreshScreenRect = false;
            m_lastScreenRect = Rect.MinMaxRect(leftTop.x, rightBottom.y, rightBottom.x, leftTop.y);
        }

        return m_lastScreenRect;
    }
}
