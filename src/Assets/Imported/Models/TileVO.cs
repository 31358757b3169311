using System;
using System.Collections.Generic;

// One tile of the map: its region, its ground entity, an optional entity drawn upon it, and the walls on its edges.
[Serializable]
public class TileVO
{
	public int m_regionID;
	// index of the ground entity in TileMapVO.m_mapEntities
	public int m_btEntity;
	// index of the entity upon the ground, -1 for none
	public int m_upEntity;
	/// <summary>
	/// One entry per walled edge; TileWallVO.m_type says which edge it is.
	/// </summary>
	public List<TileWallVO> m_walls;
}
