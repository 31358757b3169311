using System;

// A wall on one edge of a tile.
[Serializable]
public class TileWallVO
{
	// edge of the tile: 0 toward (x, y-1), 1 toward (x+1, y) (the two back edges), 2 toward (x, y+1), 3 toward (x-1, y)
	public int m_type;
	// index of the wall entity in TileMapVO.m_mapEntities
	public int m_entity;

	// walls along the y axis show the wall image as it is; the others show it flipped
	public bool IsMirror
	{
		// True for edges 1 and 3, the ones toward x+1 and x-1. Edges 0 and 2 give false.
		get { return m_type == 1 || m_type == 3; }
	}
}
