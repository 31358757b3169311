/*
 * Holds the saved hospital decoration and answers lookups against the catalogue lists that
 * HospitalProxy provides; the proxy is fetched from GameFacade on each access. Id lookups fall
 * back to the list's first entry, and placed items are keyed by their grid cell.
 * refreshRedPointNum recounts the red-point numbers from the available lists, m_buildLevel and the
 * ids already viewed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 医院装修（存档数据）：地砖、道路、草坪、大门、摆件与背景音乐
/// </summary>
[Serializable]
public class BuildVO
{
    public int m_buildLevel;
    public string m_corridor;
    public string m_road;
    public string m_lawn;
    public float lawnDensity;
    public string m_gate;
    public string m_bgm;
    public List<GridItemVO> m_item;

    public List<string> m_oldItemId;        //已看过的装修项（不再显示新标记）
    public List<string> m_itemNeedCan;      //用罐头解锁的装修项

    //各类新装修项的数量（红点）
    public int newcorridor;
    public int newroad;
    public int newlawn;
    public int newgate;
    public int newitem;
    public int newsn;

    public BuildVO()
    {
        lawnDensity = 0.2f;         //选草坪时的密度（BuildUncleMediator）
        m_bgm = "Haywire";          //没有音乐摆件时的音乐
        m_item = new List<GridItemVO>();
        m_oldItemId = new List<string>();
        m_itemNeedCan = new List<string>();
    }

    //没有设置过的装修项使用第一项
    public ReplaceableGarnishVO GetCorridorById(string id)
    {
        return getById(HOSPITAL_PROXY.AllCorridor, id);
    }

    public ReplaceableGarnishVO GetRoadById(string id)
    {
        return getById(HOSPITAL_PROXY.AllRoad, id);
    }

    public ReplaceableGarnishVO GetLawnById(string id)
    {
        return getById(HOSPITAL_PROXY.AllLawn, id);
    }

    public ItemGarnishVO GetGateById(string id)
    {
        List<ItemGarnishVO> list = HOSPITAL_PROXY.AllGate;
        foreach (ItemGarnishVO vo in list)
        {
            if (vo.m_id == id)
                return vo;
        }
        return list[0];
    }

    //摆放摆件：同一格子上的替换
    public void AddItemLis(List<GridItemVO> items)
    {
        foreach (GridItemVO item in items)
        {
            // One entry per cell: an item for a cell already in m_item replaces it, so within one
            // call the last item for a cell wins; e.g. adding two items at (3,4) keeps only the
            // second.
            int index = m_item.FindIndex(i => i.x == item.x && i.y == item.y);
            if (index >= 0)
                m_item[index] = item;
            else
                m_item.Add(item);
        }
    }

    //统计已解锁但还没看过的装修项
    public void refreshRedPointNum()
    {
        HospitalProxy hospitalProxy = HOSPITAL_PROXY;
        newcorridor = hospitalProxy.AvailableCorridor.Count(vo => isNew(vo.m_id, vo.m_unlockLevel));
        newroad = hospitalProxy.AvailableRoad.Count(vo => isNew(vo.m_id, vo.m_unlockLevel));
        newlawn = hospitalProxy.AvailableLawn.Count(vo => isNew(vo.m_id, vo.m_unlockLevel));
        newgate = hospitalProxy.AvailableGate.Count(vo => isNew(vo.m_id, vo.m_unlockLevel));
        newitem = hospitalProxy.AvailableMapItem.Count(vo => isNew(vo.m_id, vo.m_unlockLevel));
    }

    protected bool isNew(string id, int unlockLevel)
    {
        // Example: with m_buildLevel 3, an unviewed item unlocking at level 2 counts as new, and
        // one unlocking at level 4 does not.
        return unlockLevel <= m_buildLevel && !m_oldItemId.Contains(id);
    }

    /// <summary>
    /// Linear search by id; an id that is null or absent yields list[0], so each catalogue list
    /// must hold at least one entry.
    /// </summary>
    protected ReplaceableGarnishVO getById(List<ReplaceableGarnishVO> list, string id)
    {
        foreach (ReplaceableGarnishVO vo in list)
        {
            if (vo.m_id == id)
                return vo;
        }
        return list[0];
    }

    protected HospitalProxy HOSPITAL_PROXY
    {
        get { return GameFacade.Instance.RetrieveProxy("proxy_hospital") as HospitalProxy; }
    }
}
