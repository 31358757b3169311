using UnityEngine;

// A static item that only marks a place on the map (entries, path points...): it has no object.
public class VirtualStaticItem : IStaticMapItem
{
	protected int m_index;
	protected StaticItemVO m_staticItemVO;

	public VirtualStaticItem (int index, StaticItemVO vo)
	{
		m_index = index;
		m_staticItemVO = vo;
	}

	/// <summary>
	/// Always null, so callers must check GO before touching the object.
	/// </summary>
	public GameObject GO { get { return null; } }
	public StaticItemVO STATIC_ITEM_VO { get { return m_staticItemVO; } set { m_staticItemVO = value; } }
	public int ITEM_VO_INDEX { get { return m_index; } }
	/// <summary>
	/// Position and size are read from the VO on each call, so assigning STATIC_ITEM_VO moves and
	/// resizes the item.
	/// </summary>
	public int GRID_X { get { return m_staticItemVO.m_x; } }
	public int GRID_Y { get { return m_staticItemVO.m_y; } }
	public int WIDTH { get { return m_staticItemVO.m_width; } }
	public int HEIGHT { get { return m_staticItemVO.m_height; } }
	// nothing to click on
	public System.Action CLICK_CALLBACK { get; set; }

	// nothing to show
	public void SetSickroomStatus (SickroomStatusVO status, bool autoHarvest)
	{
	}
}
