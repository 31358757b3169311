using System.Collections.Generic;

// A walkable cell of the tile map: z orders of what stands on it, its walls and blocking, and the hooks told
// when a moveable item steps on or off it.
public class MapNode
{
	public TileVO m_tileVO;
	public int m_x;
	public int m_y;
	public bool m_block;
	/// <summary>
	/// TileMap sets these as base + 1, + 3, + 20 and + 39, so each node owns its own band of 40 z
	/// values.
	/// </summary>
	public int m_minZ;
	public int m_itemZ;
	public int m_moveItemZ;
	public int m_maxZ;

	protected List<TileWallVO> m_walls = new List<TileWallVO> ();
	protected List<IMapNodeHook> m_hooks = new List<IMapNodeHook> ();

	public MapNode (TileVO tileVO, int x, int y)
	{
		m_tileVO = tileVO;
		m_x = x;
		m_y = y;
	}

	public void AddWall (TileWallVO wall)
	{
		m_walls.Add (wall);
	}

	// is there a wall on this edge (TileWallVO.m_type)
	public bool HasWall (int type)
	{
		for (int i = 0; i < m_walls.Count; i++) {
			if (m_walls [i].m_type == type)
				return true;
		}
		return false;
	}

	public void AddHook (IMapNodeHook hook)
	{
		// A hook is added only once, so each hook hears an enter or leave once.
		if (!m_hooks.Contains (hook))
			m_hooks.Add (hook);
	}

	public void onEnter (MoveableItem mi)
	{
		// Hooks are told in the order they were added.
		for (int i = 0; i < m_hooks.Count; i++)
			m_hooks [i].onMoveableItemEnter (mi);
	}

	public void onLeave (MoveableItem mi)
	{
		for (int i = 0; i < m_hooks.Count; i++)
			m_hooks [i].onMoveableItemLeave (mi);
	}
}
