using System;
using System.Collections.Generic;

// The hospital map as saved in Resources Map/HospitalMap (BinaryFormatter): a grid of tiles, the entities
// (images / prefabs) they and the static items refer to by index, and the static items.
[Serializable]
public class TileMapVO
{
	public int m_width;
	public int m_height;
	public int m_tileWidth;
	public int m_tileHeight;
	// m_width * m_height tiles, row by row (see GetIndex); null where the map has no tile
	public TileVO[] m_tiles;
	public List<MapEntityVO> m_mapEntities;
	public List<StaticItemVO> m_staticItems;

	/// <summary>
	/// Row by row: with m_width 10, (3, 2) is index 2 * 10 + 3 = 23. GetTileX and GetTileY undo it:
	/// 23 % 10 = 3 and 23 / 10 = 2.
	/// </summary>
	public int GetIndex (int x, int y)
	{
		return y * m_width + x;
	}

	public int GetTileX (int index)
	{
		return index % m_width;
	}

	public int GetTileY (int index)
	{
		return index / m_width;
	}

	public TileVO GetTile (int x, int y)
	{
		// Coordinates outside the map give null, the same as a missing tile, so callers need only
		// one null check.
		if (x < 0 || y < 0 || x >= m_width || y >= m_height)
			return null;
		return m_tiles [GetIndex (x, y)];
	}

	// null when the index is negative (no entity)
	public MapEntityVO GetMapEntity (int index)
	{
		// An index past the end of the list also gives null.
		if (index < 0 || index >= m_mapEntities.Count)
			return null;
		return m_mapEntities [index];
	}
}
