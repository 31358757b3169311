/*
 * Reuses GameObjects and plain objects instead of creating and destroying them each time. Scene
 * objects are pooled per prefab path in stacks. The path is kept on each instance in a GoExtraInfo
 * component, and the object's layer name picks the UI or the scene pool. CreateGO pops an inactive
 * instance or instantiates a new one and tags it. DestroyGO deactivates the object, parents it
 * under a container and pushes it back. Objects that carry no tag, or sit on any other layer, are
 * really destroyed. A separate dictionary keyed by type name pools IPoolObject instances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;

public class ObjectPool : MonoBehaviour {
    protected static ObjectPool m_instance = null;
    public static ObjectPool SharedInstance {
        get {
            // On first access this loads the "ObjectPool" prefab from Resources and takes its
            // component. Awake on that new instance then finds m_instance already set to itself.
            if( m_instance == null ) {
                GameObject objectPool = ( GameObject ) Instantiate(Resources.Load("ObjectPool"));
                m_instance = objectPool.GetComponent<ObjectPool>();
            }
            return m_instance;
        }
    }

    public Transform m_uiContainer;
    public Transform m_sceneContainer;

    /// <summary>
    /// Keyed by the short type name, so two types with the same Name in different namespaces share
    /// one stack.
    /// </summary>
    protected Dictionary<string, Stack<IPoolObject>> m_normalObjectPool = new Dictionary<string, Stack<IPoolObject>>();
    protected Dictionary<string, Stack<GameObject>> m_uiGameObjectPool = new Dictionary<string, Stack<GameObject>>();
    protected Dictionary<string, Stack<GameObject>> m_sceneGameObjectPool = new Dictionary<string, Stack<GameObject>>();


    void Awake() {
        if( m_instance == null ) {
            m_instance = this;
            // Only the first live pool keeps itself, and any later copy destroys its own
            // GameObject.
            transform.hierarchyCapacity = 1000;
        } else if( m_instance != this ) {
            Destroy(gameObject); // 只允许存在一个对象池 
        }
    }

    /// <summary>
    /// 预先生成N个对象
    /// </summary>
    /// <param name="path"></param>
    /// <param name="layer"></param>
    /// <param name="count"></param>
    public void PreCreateGO(string path, string layer, int count)
    {
        GameObject go = null;
        UnityEngine.Object t = ResourceCache.Load<UnityEngine.Object>(path);
        int layerId = LayerMask.NameToLayer(layer);
        GoExtraInfo extra = null;
        for (int i = 0; i < count; ++i)
        {
            go = Instantiate(t) as GameObject;
            SetLayer(go, layerId);
            extra = go.AddComponent<GoExtraInfo>();
            extra.TYPE_NAME = path;
            DestroyGO(go);
        }
    }

    /// <summary>
    /// 从对象池生成 GameObject
    /// </summary>
    /// <param name="path">预设的路径</param>
    /// <param name="parent">生成GameObject的父节点</param>
    /// <returns></returns>
    public GameObject CreateGO(string path, string layer, Transform parent = null, bool isChangeLayer = true) {
        GameObject go = null;
        Dictionary<string, Stack<GameObject>> objectPool = null;
        if(layer == "GameUI")
        {
            objectPool = m_uiGameObjectPool;
        }
        else if(layer == "Hospital" || layer == "EastWorld")
        {
            objectPool = m_sceneGameObjectPool;
        }
        Stack<GameObject> pool = null;
        if (objectPool != null && objectPool.TryGetValue(path, out pool) && pool.Count > 0) {
            go = pool.Pop();
            go.SetActive(true);
            if (parent != null)
                go.transform.parent = parent;
            go.SendMessage("onPoolReset", SendMessageOptions.DontRequireReceiver);
            GoExtraInfo extra = go.GetComponent<GoExtraInfo>();
            if(extra!=null)
            {
                extra.onCreate(true);
            }
            return go;
        }
        UnityEngine.Object target = ResourceCache.Load<UnityEngine.Object>(path);
        if (parent != null)
        {
            go = (GameObject)Instantiate(target, parent);
        }
        else
        {
            go = (GameObject)Instantiate(target);
        }

        // Only new instances are relayered. isChangeLayer false leaves the prefab's own layer, and
        // DestroyGO later reads that layer to choose a pool.
        if(isChangeLayer)
        {
            int layerId = LayerMask.NameToLayer(layer);
            SetLayer(go, layerId);
        }
        // TYPE_NAME becomes the pool key on return, so it must match the path used to create the
        // object.
        GoExtraInfo goextra = go.AddComponent<GoExtraInfo>();
        goextra.TYPE_NAME = path;
        goextra.onCreate();
        return go;
    }

    /// <summary>
    /// Sets the layer on the whole hierarchy with an explicit stack instead of recursion. If the
    /// root already has the layer, the children are left as they are. The shared m_layerStack is
    /// cleared first, so calls must not overlap.
    /// </summary>
    protected void SetLayer(GameObject root, int layerID)
    {
        if (root.layer == layerID) return;
        m_layerStack.Clear();
        m_layerStack.Push(root.transform);
        while(m_layerStack.Count > 0)
        {
            Transform temp = m_layerStack.Pop();
            temp.gameObject.layer = layerID;

            for (int i = 0; i < temp.childCount; i++)
            {
                m_layerStack.Push(temp.GetChild(i));
            }
        }
    }

    protected Stack<Transform> m_layerStack = new Stack<Transform>();

    /// <summary>
    /// 从对象池生成 GameObject
    /// </summary>
    /// <param name="prefab">预设</param>
    /// <returns></returns>
    public GameObject CreateGO(GameObject prefab, string layer) {
        string path = prefab.name;
        GameObject go = null;
        Dictionary<string, Stack<GameObject>> objectPool = null;
        if (layer == "GameUI")
        {
            objectPool = m_uiGameObjectPool;
        }
        else if (layer == "Hospital")
        {
            objectPool = m_sceneGameObjectPool;
        }
        Stack<GameObject> pool = null;
        if (objectPool.TryGetValue(path, out pool) && pool.Count > 0) {
            go = pool.Pop();
            go.SetActive(true);
            go.transform.parent = null;
            go.SendMessage("onPoolReset", SendMessageOptions.DontRequireReceiver);
            GoExtraInfo extra = go.GetComponent<GoExtraInfo>();
            if (extra != null)
            {
                extra.onCreate(true);
            }
            return go;
        }

        go = GameObject.Instantiate(prefab);
        GoExtraInfo goextra = go.AddComponent<GoExtraInfo>();
        goextra.TYPE_NAME = path;
        goextra.onCreate();
        return go;
    }

    /// <summary>
    /// 销毁 GameObject，自动缓存到对象池，以待下次重用
    /// </summary>
    /// <param name="go">待销毁的物体</param>
    public bool DestroyGO(GameObject go, string _layer = "") {
        GoExtraInfo extra = go.GetComponent<GoExtraInfo>();
        if(extra == null)
        {
            Destroy(go);
            return false;
        }
        string key = extra.TYPE_NAME;
        Dictionary<string, Stack<GameObject>> objectPool = null;
        Transform container = null;
        // The pool is chosen from the object's current layer unless _layer overrides it, so an
        // object moved to another layer while in use may be returned to a different pool.
        string layerName = LayerMask.LayerToName(go.layer);
        if(_layer != string.Empty)
        {
            layerName = _layer;
        }

        if(layerName == "GameUI")
        {
            objectPool = m_uiGameObjectPool;
            container = m_uiContainer;
        }
        else if (layerName == "Hospital" || layerName == "EastWorld")
        {
            objectPool = m_sceneGameObjectPool;
            container = m_sceneContainer;
        }
        if (objectPool == null)
        {
            Destroy(go);
            return false;
        }

        Stack<GameObject> stack = null;
        if (!objectPool.TryGetValue(key, out stack)) {
            stack = new Stack<GameObject>();
            objectPool.Add(key, stack);
        }

        // "onPoolDestroy" and GoExtraInfo.onDestroy run while the object is still active, before
        // it is hidden and reparented.
        go.SendMessage("onPoolDestroy", SendMessageOptions.DontRequireReceiver);
        GoExtraInfo goExtra = go.GetComponent<GoExtraInfo>();
        if (goExtra != null)
        {
            goExtra.onDestroy();
        }
        go.SetActive(false);
        go.transform.parent = container;

        stack.Push(go);
        return true;
    }

    #region 一般的物体管理
    /// <summary>
    /// 创建一般的object
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public IPoolObject CreateObject(Type type)
    {
        IPoolObject result = null;
        string key = type.Name;
        Stack<IPoolObject> stack = null;
        if (m_normalObjectPool.TryGetValue(key, out stack) && stack.Count > 0)
        {
            result = stack.Pop();
            result.Reset();
            return result;
        }
        // Takes the first public constructor and invokes it with no arguments, so pooled types
        // need it to take no parameters. Reset runs on both new and reused objects.
        ConstructorInfo[] info = type.GetConstructors();
        result = info[0].Invoke(null) as IPoolObject;
        result.Reset();
        return result;
    }

    /// <summary>
    /// 销毁一般的object
    /// </summary>
    /// <param name="obj"></param>
    public void DestroyObject(IPoolObject obj)
    {
        string key = obj.GetType().Name;
        Stack<IPoolObject> stack = null;
        if (!m_normalObjectPool.TryGetValue(key, out stack))
        {
            stack = new Stack<IPoolObject>();
            m_normalObjectPool.Add(key, stack);
        }
        // The object is pushed as it is. Reset is deferred until CreateObject hands it out again.
        stack.Push(obj);
    }

    #endregion
    [ContextMenu("Print Pool Size")]
    public void PrintPoolSize()
    {
        foreach(var kv in m_sceneGameObjectPool)
        {
            Debug.Log(string.Format("Pool [{0}]'s size is {1}", kv.Key, kv.Value.Count));
        }
        foreach(var kv in m_uiGameObjectPool)
        {
            Debug.Log(string.Format("Pool [{0}]'s size is {1}", kv.Key, kv.Value.Count));
        }
        foreach(var kv in m_normalObjectPool)
        {
            Debug.Log(string.Format("Pool [{0}]'s size is {1}", kv.Key, kv.Value.Count));
        }
    }
}
