// A built tile of a map region: the ground and upon entities with their virtual tiles, and their kinds
// (MapRegion: 1..5 ground kinds, 6..13 upon kinds) that building changes swap images by.
public class TileOnGrid
{
	public TileVO m_tileVO;
	public MapEntityVO m_baseTileEntity;
	public MapEntityVO m_uponTileEntity;
	public VirtualCameraTile m_baseVirtualTile;
	public VirtualCameraTile m_uponVirtualTile;
	public int m_tileType;
	public int m_uponTileType;

	public TileOnGrid (TileVO tileVO)
	{
		m_tileVO = tileVO;
	}

	/// <summary>
	/// Only the lower bound is checked, so any value of 6 or more counts as an upon kind, 14 and
	/// above included.
	/// </summary>
	public static bool IsUponType (int type)
	{
		return type >= 6;
	}
}
