using System;

// An item placed on the map: its area (m_x, m_y, m_width, m_height), its type, what it shows and which sickroom owns it.
[Serializable]
public class StaticItemVO
{
	/// <summary>
	/// m_x and m_y are the grid corner. The area covers m_x to m_x + m_width - 1 and m_y to m_y +
	/// m_height - 1.
	/// </summary>
	public int m_x;
	public int m_y;
	public int m_width;
	public int m_height;
	/// <summary>
	/// TileMap.EnableEditMode shows type 31 items only for "statue_item".
	/// </summary>
	public int m_type;
	// index of the entity in TileMapVO.m_mapEntities, -1 for none
	public int m_entity;
	public string m_roomID;
	public bool m_visible;
	public bool m_enable;
	// patients and doctors can't walk on its area
	public bool m_block;
	// StaticItemStatus flags: in which sickroom states it shows
	public int m_status;
	// z offset and direction of who stands on it (a sickroom's doctor position)
	public int m_zOrder;
	public int m_dir;
}
