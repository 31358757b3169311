/*
 * Keeps reusable instances of one prefab in stacks keyed by an int, with -1 as the default key,
 * and marks idle instances by moving their whole hierarchy to the Unused layer rather than
 * deactivating them. Init must run first: it sets the parent, the prefab path passed to
 * ResourceCache.Load and the growth step, and resolves the two layer ids once for every pool,
 * since they are static. CreateOne takes instances out, DestoryOne pushes them back, and
 * CreateCount and PoolCount only track totals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*********************************************************
 * desc: 这是一个简单对象池类，用来处理一般游戏对象
 *********************************************************/
public class SimpleObjectPool : MonoBehaviour {
	private Transform m_parent;
	private string m_prefabName;
	/// <summary>
	/// One stack per key; GetStack creates a stack on first use and none is ever removed, so
	/// GetAnyFreeStack may walk keys whose stacks are now empty.
	/// </summary>
	private Dictionary<int, Stack<GameObject>> m_pool = new Dictionary<int, Stack<GameObject>>();
	private int m_poolGrownSpeed=10;

    //Inspector
    public int CreateCount;
    public int PoolCount;

    /// <summary>
    /// Static scratch stack reused by every SetLayer call; it is cleared before and after each walk
    /// so the next call starts empty.
    /// </summary>
    static Stack<Transform> m_layerStack = new Stack<Transform>();
    static int m_unusedLayer =-1;
    static int m_gameLayer = -1;
    public void Init(Transform parent, string prefabName, int grownSpeed) {
		this.m_parent = parent;
		this.m_prefabName = prefabName;
		m_poolGrownSpeed = grownSpeed;
        if (m_gameLayer == -1) {
            m_gameLayer = LayerMask.NameToLayer("Hospital");
        }
        if (m_unusedLayer == -1) {
            m_unusedLayer = LayerMask.NameToLayer("Unused");
        }
    }

    private Stack<GameObject> GetStack(int key) {
        Stack<GameObject> stack = null;
        if (m_pool.TryGetValue(key, out stack)) {
            return stack;
        }
        stack = new Stack<GameObject>();
        m_pool[key] = stack;
        return stack;
    }

    private Stack<GameObject> GetAnyFreeStack() {
        foreach (var key in m_pool.Keys) {
            var stack = GetStack(key);
            if (stack.Count > 0) {
                return stack;
            }
        }

        return null;
    }

    /// <summary>
    /// Each new copy is parented to m_parent, put on the Unused layer and pushed under key; a
    /// preSize of zero or less creates nothing.
    /// </summary>
    public void CreateSome(int preSize, int key=-1) {
        GameObject prefab = ResourceCache.Load<GameObject>(m_prefabName);
        for (int i = 0; i < preSize; i++) {
            GameObject tmp = GameObject.Instantiate(prefab, m_parent);
            SetLayer(tmp, m_unusedLayer);
            var stack = GetStack(key);
            stack.Push(tmp);
            // inspector data
            CreateCount++;
            PoolCount++;
        }
    }

    /// <summary>
    /// Search order is the requested key, then key -1, then the first non-empty stack of any key,
    /// then a new batch of m_poolGrownSpeed instances under -1. For example, CreateOne(7) with
    /// stack 7 empty and stack -1 holding two returns one of those two; a key of -1 skips the first
    /// step.
    /// </summary>
    public GameObject CreateOne(int key=-1) {
        Stack<GameObject> stack;
        if (key != -1) {
            stack = GetStack(key);
            if (stack.Count > 0) {
                GameObject tmpGo = stack.Pop();
                PoolCount--;
                SetLayer(tmpGo, m_gameLayer);
                return tmpGo;
            }
        }

        // 在默认key下面找一个
        stack = GetStack(-1);
        if (stack.Count > 0) {
            GameObject tmpGo = stack.Pop();
            PoolCount--;
            SetLayer(tmpGo, m_gameLayer);
            return tmpGo;
        }

        // 其他key
        stack = GetAnyFreeStack();
        if (stack != null && stack.Count > 0) {
            GameObject tmpGo = stack.Pop();
            PoolCount--;
            SetLayer(tmpGo, m_gameLayer);
            return tmpGo;
        }

        // 剩余池子里面没有空闲的了
        // 增大容量，然后重新创建
        CreateSome(m_poolGrownSpeed);

        // 再找一次
        stack = GetStack(-1);
        if (stack.Count > 0) {
            GameObject tmpGo = stack.Pop();
            PoolCount--;
            SetLayer(tmpGo, m_gameLayer);
            return tmpGo;
        }

        // Reached only when the growth batch added nothing, as with a growth step of 0; this
        // instance skips the pool counters and the layer change.
        var prefab = ResourceCache.Load<GameObject>(m_prefabName);
        return GameObject.Instantiate(prefab, m_parent);
    }

    // 销毁一个，重回池子
    public void DestoryOne(GameObject gameObject, int key = -1) {
        SetLayer(gameObject, m_unusedLayer);
        Stack<GameObject> stack = GetStack(key);
        stack.Push(gameObject);
        // inspector data
        PoolCount++;
    }

    private static void SetLayer(GameObject root, int layerID) {
        // Only the root is compared, so if it already has the layer its children are left
        // unchanged.
        if (root.layer == layerID)
            return;

        m_layerStack.Clear();
        m_layerStack.Push(root.transform);

        while (m_layerStack.Count > 0) {
            Transform tmp = m_layerStack.Pop();
            tmp.gameObject.layer = layerID;
            for (int i = 0; i < tmp.childCount; i++) {
                m_layerStack.Push(tmp.GetChild(i));
            }
        }
        m_layerStack.Clear();
    }
}
