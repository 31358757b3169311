/*
 * Wraps Resources.Load behind a lazily created singleton that survives scene loads, and keeps
 * loaded assets in a dictionary keyed by path and type name, with a last-use time per key. A timer
 * drops entries unused for 90 seconds, while freeing assets that are no longer referenced is left
 * to Resources.UnloadUnusedAssets, run every 120 seconds and when the application pauses. The
 * static Load and LoadAsync are the entry points, and both go through Instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Profiling;
using Object = UnityEngine.Object;
/// <summary>
/// 资源缓存单例类，用于资源的使用和获取
/// 提供资源的缓存管理，伴随游戏的启动而设立，持续使用
/// 资源资源分为2种模式，一种是缓存，一种不进行缓存
/// 对于资源的获取需要3步实现
/// 1、资源的自我预加载，手动调用，保证资源存在与第二部的使用
/// 2、判断当前资源是否存在在缓存列表中
/// 3、若结果为真，则直接返回，否则将加载资源，并缓存在列表中
/// </summary>
public class ResourceCache : MonoBehaviour {
    private class AsyncData {
        public string m_path;
        public Action<UnityEngine.Object> m_callback;
        public AsyncData(string path, Action<Object> callback) {
            m_path = path;
            m_callback = callback;
        }
    }
    // 这个就是资源缓存单例了  
    static ResourceCache m_instance = null;
    // 缓存数量
    public int m_cachedObjectNumber = 0;

    // 缓存的数据队列
    Dictionary<string, UnityEngine.Object> m_cacheList = new Dictionary<string, Object>();
    // 使用的时间队列
    Dictionary<string, DateTime> m_timeList = new Dictionary<string, DateTime>();


    // 返回这个资源缓存的单例  
    public static ResourceCache Instance {
        get {
            if (m_instance == null) {
                var go = new GameObject("ResourceCache");
                m_instance =  go.AddComponent<ResourceCache>();
                DontDestroyOnLoad(go);
            }
            return m_instance;
        }
    }

    void Start() {
        // 清理
        InvokeRepeating("CheckClear", 10.0f, 10.0f);
        InvokeRepeating("UnloadUnusedAssets", 120.0f, 120.0f);
    }

    void CheckClear() {
        var now = DateTime.Now;
        // The keys are copied to a list because ReleaseCache removes entries from m_timeList
        // during the loop.
        var keys = new List<string>(m_timeList.Keys);

        bool hasRelease = false;
        foreach (string key in keys) {
            // Checks run every 10 seconds, so an entry last used 5 seconds after start is dropped
            // by the check at 100 seconds; at 90 seconds only 85 have passed.
            if ((now - m_timeList[key]).TotalSeconds >= 90) {
                hasRelease = true;
                ReleaseCache(key);
            }
        }

        if (hasRelease) {
            m_cachedObjectNumber = m_cacheList.Keys.Count;
        }
    }

    /// <summary>
    /// Only the references are dropped; the asset's memory is reclaimed later by UnloadUnusedAssets
    /// if nothing else holds it.
    /// </summary>
    void ReleaseCache(string key) {
        m_cacheList.Remove(key);
        m_timeList.Remove(key);
    }

    void OnApplicationPause(bool pauseStatus) {
        if(pauseStatus) {
            UnloadUnusedAssets();
        }
    }

    void UnloadUnusedAssets() {
        Resources.UnloadUnusedAssets();
    }

    // 销毁的时候，instance值复位
    void OnDestroy() {
        // Clearing the field lets the next Instance access build a new object.
        m_instance = null;
    }

    // 加载资源
    public T LoadResource<T>(string path, bool needCache=true) where T : UnityEngine.Object {
        // The type name is part of the key, so loading Prefabs/A as GameObject and as Texture2D
        // gives the keys Prefabs/A_GameObject and Prefabs/A_Texture2D, cached separately.
        string key = path + "_" + typeof(T).Name;
        // 先查找队列
        Object obj = null;
        if(m_cacheList.TryGetValue(key, out obj)) {
            // 更新使用时间
            m_timeList[key] = DateTime.Now;
            return obj as T;
        }

        // 没有则自动从Resource文件夹下加载
        obj = Resources.Load(path, typeof(T));
        // A failed load logs an error, returns null and caches nothing, so the next call tries
        // Resources.Load again.
        if (obj == null) {
            Debug.LogError("[ResourceCache]Can't load the resource: " + path);

            return null;
        }
        // 如果需要缓存，则缓存，否则直接返回 
        if (needCache) {
            m_cacheList[key] = obj;
            // 添加时间队列
            m_timeList[key] = DateTime.Now;
            m_cachedObjectNumber = m_cacheList.Keys.Count;
        }

        return obj as T;
    }

    public void LoadResourceAsync<T>(string path, bool needCache, Action<T> callback) where T : UnityEngine.Object {
        if (!needCache) {
            StartCoroutine(StartLoadResourceAsync<T>(new AsyncData(path, (result) => {
                if (callback != null) {
                    callback(result as T);
                }
            })));
        } else {
            string key = path + "_" + typeof(T).Name;
            // 先查找队列
            if (!m_cacheList.ContainsKey(key)) {
                // 加载
                StartCoroutine(StartLoadResourceAsync<T>(new AsyncData(path, (result) => {
                    if(result == null) {
                        if (callback != null) {
                            callback(null);
                        }
                    } else {
                        // 缓存
                        m_cacheList[key] = result;
                        m_cachedObjectNumber = m_cacheList.Keys.Count;
                        if (callback != null) {
                            callback(m_cacheList[key] as T);
                        }
                    }
                })));

               return;
            }

            // On a cache hit the callback runs at once, inside this call, rather than on a later
            // frame.
            if(callback != null) {
                callback(m_cacheList[key] as T);
            }
        }
    }

    IEnumerator StartLoadResourceAsync<T>(AsyncData data) where T : UnityEngine.Object {
        ResourceRequest rr = Resources.LoadAsync(data.m_path, typeof(T));
        while (!rr.isDone) {
            yield return rr;
        }
        if (data.m_callback != null) {
            data.m_callback(rr.asset as T);
        }
    }

    /// <summary>
    /// 快捷方法，获取资源
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="path"></param>
    /// <param name="needCache"></param>
    /// <returns></returns>
    public static T Load<T>(string path, bool needCache=true) where T : UnityEngine.Object {
        return Instance.LoadResource<T>(path, needCache);
    }


    public static void LoadAsync<T>(string path, bool needCache, Action<T> callback) where T : UnityEngine.Object {
        Instance.LoadResourceAsync<T>(path, needCache, (result) => {
            if(callback != null) {
                callback(result);
            }
        });
    }
}
