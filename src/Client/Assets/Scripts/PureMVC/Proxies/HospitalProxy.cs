/*
 * Stores shared map state for the hospital scene and the decoration catalogues behind it. Scene
 * setup fills the camera, tile map and waiting-area properties, and registers static map items by
 * type so they can be found by position or GameObject. SetReplaceDatas stores the full corridor,
 * road, lawn, gate and item lists. Each Available getter calls BuildStaticData(false), which
 * refilters those lists against remote-config switches only when the config's UPDATE_TIME differs
 * from the last one recorded. OnRegister must run before static items are added or random entries
 * and exits are asked for.
 */
using System;
using System.Collections.Generic;
using PureMVC.Interfaces;
using PureMVC.Patterns;
using PureMVC.Core;
using UnityEngine;
using Random = UnityEngine.Random;
using DataTable;
using DG.Tweening;

public class HospitalProxy : Proxy
{
    public Camera MAP_CAMERA { get; set; }
    public TileMap TILE_MAP { get; set; }
    public List<WaittingArea> ENTRIES { get; set; }
    public List<WaittingArea> EXITS { get; set; }
    public List<WaittingArea> PATH_EXIT { get; set; }
    public WaittingArea PATH_ENTER { get; set; }
    public List<WaittingArea> PATH_RECEPTION { get; set; }
    public int MAP_MODE { get; set; }
    public string CURRENT_SICKROOM { get; set; }




    /// <summary>
    /// One static item per type value; AddStaticItem throws on a second item of the same type,
    /// because Dictionary.Add rejects duplicate keys.
    /// </summary>
    protected Dictionary<int, IStaticMapItem> m_staticItem;

    /// <summary>
    /// All catalogue fields start as empty lists, so the getters and filters work before
    /// SetReplaceDatas is called.
    /// </summary>
    private List<ReplaceableGarnishVO> m_corridor = new List<ReplaceableGarnishVO>();
    private List<ReplaceableGarnishVO> m_availableCorridor = new List<ReplaceableGarnishVO>();

    private List<ReplaceableGarnishVO> m_road = new List<ReplaceableGarnishVO>();
    private List<ReplaceableGarnishVO> m_availableRoad = new List<ReplaceableGarnishVO>();

    private List<ReplaceableGarnishVO> m_lawn = new List<ReplaceableGarnishVO>();
    private List<ReplaceableGarnishVO> m_availableLawn = new List<ReplaceableGarnishVO>();

    private List<ItemGarnishVO> m_gate = new List<ItemGarnishVO>();
    private List<ItemGarnishVO> m_availableGate = new List<ItemGarnishVO>();

    private List<ItemGarnishVO> m_mapItem = new List<ItemGarnishVO>();
    private List<ItemGarnishVO> m_availableMapItem = new List<ItemGarnishVO>();

    /// <summary>
    /// UPDATE_TIME seen at the last rebuild; the first unforced BuildStaticData rebuilds unless
    /// UPDATE_TIME equals this starting value.
    /// </summary>
    private DateTime m_staticDataUpdateTime = new DateTime(1, 1, 2);

    public HospitalProxy() : base("proxy_hospital")
    {
    }


    public override void OnRegister()
    {
        ENTRIES = new List<WaittingArea>();
        EXITS = new List<WaittingArea>();
        PATH_EXIT = new List<WaittingArea>();
        PATH_RECEPTION = new List<WaittingArea>();
        MAP_MODE = 0;

        m_staticItem = new Dictionary<int, IStaticMapItem>();
    }


    /**************** 静态元素 ***************/

    public void AddStaticItem(IStaticMapItem smi)
    {
        // The key comes from the item's own static VO type, which the lookups below use.
        m_staticItem.Add(smi.STATIC_ITEM_VO.m_type, smi);
    }

    public WaittingArea GetStaticItemPosition(int type)
    {
        IStaticMapItem item = GetStaticMapItem(type);
        if (item == null)
        {
            // A missing type gives a WaittingArea at (0, 0, 0) instead of null, so callers cannot
            // tell it from a real item at the origin.
            return new WaittingArea(0, 0, 0);
        }
        return new WaittingArea(item.GRID_X, item.GRID_Y, 0);
    }

    public GameObject GetStaticItem(int type)
    {
        IStaticMapItem item = GetStaticMapItem(type);
        return item == null ? null : item.GO;
    }

    private IStaticMapItem GetStaticMapItem(int type)
    {
        IStaticMapItem item;
        if (m_staticItem.TryGetValue(type, out item))
        {
            return item;
        }
        return null;
    }

    public WaittingArea GetRandomEntry()
    {
        if (ENTRIES == null || ENTRIES.Count == 0)
            return null;
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Count-1
        // can be picked.
        return ENTRIES[Random.Range(0, ENTRIES.Count)];
    }

    public WaittingArea GetRandomExit()
    {
        if (EXITS == null || EXITS.Count == 0)
            return null;
        return EXITS[Random.Range(0, EXITS.Count)];
    }

    /// <summary>
    /// 将ScriptableObject中的数据存储起来
    /// </summary>
    public void SetReplaceDatas(List<ReplaceableGarnishVO> corridor, List<ReplaceableGarnishVO> road, List<ReplaceableGarnishVO> lawn,
        List<ItemGarnishVO> gate, List<ItemGarnishVO> item)
    {
        // Only the source lists are replaced here; if UPDATE_TIME already equals the recorded
        // time, the Available lists stay as they were until BuildStaticData(true) is called.
        this.m_corridor = corridor;
        this.m_road = road;
        this.m_lawn = lawn;
        this.m_gate = gate;
        this.m_mapItem = item;
    }

    public List<ItemGarnishVO> GetItemLis(int i)
    {
        List<ItemGarnishVO> list = new List<ItemGarnishVO>();
        // Filters the unfiltered item list by m_size, so the result includes items whose switch is
        // off.
        foreach (ItemGarnishVO vo in this.AllMapItem)
        {
            if (vo.m_size == i)
            {
                list.Add(vo);
            }
        }
        return list;
    }

    public List<ItemGarnishVO> GetAvailableItemLis(int i)
    {
        List<ItemGarnishVO> list = new List<ItemGarnishVO>();
        // Reading AvailableMapItem may rebuild the filtered lists first.
        foreach (ItemGarnishVO vo in this.AvailableMapItem)
        {
            if (vo.m_size == i)
            {
                list.Add(vo);
            }
        }
        return list;
    }

    public ItemGarnishVO GetItemGarnishByID(string id)
    {
        // Linear search of the full item list; returns the first match, or null if none matches.
        foreach (ItemGarnishVO vo in this.AllMapItem)
        {
            if (vo.m_id == id)
            {
                return vo;
            }
        }
        return null;
    }

    public List<ItemGarnishVO> GetAvailableItemLis(int i, bool bDeleteFirst)
    {
        List<ItemGarnishVO> list = new List<ItemGarnishVO>();
        foreach (ItemGarnishVO vo in this.AvailableMapItem)
        {
            if (vo.m_size == i)
            {
                list.Add(vo);
            }
        }

        //这东西目前有一个初始值，如果携带的话要删掉
        if (bDeleteFirst)
        {
            // Removes the first item of matching size; with no match the list is empty and
            // RemoveAt throws ArgumentOutOfRangeException.
            list.RemoveAt(0);
        }

        return list;
    }

    /// <summary>
    /// 根据remoteConfig更新数据
    /// </summary>
    public void BuildStaticData(bool force = false)
    {
        RemoteConfigProxy remoteConfigProxy = Facade.RetrieveProxy("proxy_remote_config") as RemoteConfigProxy;
        // A forced call skips the timestamp check and always refilters.
        if (!force)
        {
            // 静态数据没有更新的话就不需要处理了
            if(this.m_staticDataUpdateTime == remoteConfigProxy.UPDATE_TIME )
            {
                return;
            }
        }

        m_availableCorridor.Clear();
        foreach (ReplaceableGarnishVO vo in m_corridor)
        {
            // Entries with an empty switch name are always available; otherwise the named switch
            // must be on.
            if (!string.IsNullOrEmpty(vo.m_unlockSwitch))
            {
                if (!remoteConfigProxy.IsEnable(vo.m_unlockSwitch))
                {
                    continue;
                }
            }
            this.m_availableCorridor.Add(vo);
        }

        this.m_availableRoad.Clear();
        foreach (ReplaceableGarnishVO vo in this.m_road)
        {
            if (!string.IsNullOrEmpty(vo.m_unlockSwitch))
            {
                if (!remoteConfigProxy.IsEnable(vo.m_unlockSwitch))
                {
                    continue;
                }
            }

            this.m_availableRoad.Add(vo);
        }

        this.m_availableLawn.Clear();
        foreach (ReplaceableGarnishVO vo in this.m_lawn)
        {
            if (!string.IsNullOrEmpty(vo.m_unlockSwitch))
            {
                if (!remoteConfigProxy.IsEnable(vo.m_unlockSwitch))
                {
                    continue;
                }
            }

            this.m_availableLawn.Add(vo);
        }

        SaveDataProxy saveDataProxy = Facade.RetrieveProxy("proxy_save_data") as SaveDataProxy;
        // Ids in this saved list bypass the switch check for gates and map items, but not for
        // corridors, roads or lawns.
        List<string> itemNeedCanList = saveDataProxy.m_allSavedata.m_buildVO.m_itemNeedCan;

        this.m_availableGate.Clear();
        foreach (ItemGarnishVO vo in this.m_gate)
        {
            // For example, a gate whose id is listed stays available even if its switch is off.
            if (itemNeedCanList.Contains(vo.m_id)) //某些物品需要用can解锁 不受开关控制
            {
                //do nothing
            }
            else
            {
                if (!string.IsNullOrEmpty(vo.m_unlockSwitch))
                {
                    if (!remoteConfigProxy.IsEnable(vo.m_unlockSwitch))
                    {
                        continue;
                    }
                }
            }

            this.m_availableGate.Add(vo);
        }

        this.m_availableMapItem.Clear();
        foreach (ItemGarnishVO vo in this.m_mapItem)
        {
            if(itemNeedCanList.Contains(vo.m_id)) //某些物品需要用can解锁 不受开关控制
            {
                //do nothing
            }else
            {
                if (!string.IsNullOrEmpty(vo.m_unlockSwitch))
                {
                    if (!remoteConfigProxy.IsEnable(vo.m_unlockSwitch))
                    {
                        continue;
                    }
                }
            }

            this.m_availableMapItem.Add(vo);
        }

        // Recorded only after every list is rebuilt, so later unforced calls return at once until
        // the remote config time changes.
        m_staticDataUpdateTime = remoteConfigProxy.UPDATE_TIME;
    }

    public List<ReplaceableGarnishVO> AllCorridor {get{return m_corridor;}}
	public List<ReplaceableGarnishVO> AvailableCorridor
    {
        get
        {
            // Each Available getter goes through the same timestamp check, so reading them
            // repeatedly costs one comparison unless the config changed.
            BuildStaticData(false);
            return this.m_availableCorridor;
        }
    }

    public List<ReplaceableGarnishVO> AllRoad { get { return m_road; } }
    public List<ReplaceableGarnishVO> AvailableRoad
    {
        get
        {
            BuildStaticData(false);
            return this.m_availableRoad;
        }
    }

    public List<ReplaceableGarnishVO> AllLawn {get{return m_lawn;}}
	public List<ReplaceableGarnishVO> AvailableLawn
	{
		get
		{
			BuildStaticData(false);
			return this.m_availableLawn;
		}
	}

    public List<ItemGarnishVO> AllGate { get { return m_gate; } }
    public List<ItemGarnishVO> AvailableGate
	{
		get
		{
			BuildStaticData(false);
			return this.m_availableGate;
		}
	}

    public List<ItemGarnishVO> AllMapItem { get { return m_mapItem; } }
    public List<ItemGarnishVO> AvailableMapItem
    {
        get
        {
            BuildStaticData(false);
            return this.m_availableMapItem;
        }
    }
}
