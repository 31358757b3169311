/*
 * Holds Inspector-assigned scene references with no behavior of its own. These are a hospital
 * transform, a baseY value, and lists of building, path, hidden-road, building-binding, AI-path,
 * Clusu and Shio transforms.
 */
using UnityEngine;
using System.Collections.Generic;

public class EastWorldObjMgr : MonoBehaviour
{
    public Transform m_hospital;
    public float baseY = -2000;

    /// <summary>
    /// 建筑物
    /// </summary>
    public List<Transform> m_Builds = new List<Transform>();
    /// <summary>
    /// 人物路径
    /// </summary>
    public List<Transform> m_Paths = new List<Transform>();
    /// <summary>
    /// 需要隐藏的路径
    /// </summary>
    public List<Transform> m_hideRoads = new List<Transform>();
    /// <summary>
    /// 建筑物绑定
    /// </summary>
    public List<Transform> m_buildBind = new List<Transform>();
    /// <summary>
    /// AI路径
    /// </summary>
    public List<Transform> m_AIPaths = new List<Transform>();
    public List<Transform> m_Clusus = new List<Transform>();
    public List<Transform> m_Shio = new List<Transform>();
}
