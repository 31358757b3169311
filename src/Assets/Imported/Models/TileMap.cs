/*
 * Builds and runs an isometric tile map from a TileMapVO. LoadMap creates the MapNode grid with
 * per-cell depth bands, marks cells covered by blocking static items and preprocesses pathfinding.
 * It then calls ExpandMap for the border region and for regions 0 to curRegion. ExpandMap builds
 * MapRegion objects through GameUtils.BuildRegion with the shared pools from InitPools, and on its
 * first non-border call it adds placeholders for the remaining regions, each replaced once its
 * region is built. The bounds of built regions feed the planes RestrictCameraPosition clamps
 * against, while later calls restyle regions, swap the gate and decorations, and track items,
 * notifying hooks.
 */
using UnityEngine;
using System.Collections.Generic;

public class TileMap : MonoBehaviour
{
	public float m_halfTileWidth;
	public float m_halfTileHeight;
	public MapNode[,] m_mapNodes;
	public List<MoveableItem> m_moveableItems;
	/// <summary>
	/// Built non-border regions in build order; the border region is kept apart in m_aroundRegion.
	/// </summary>
	public List<MapRegion> m_mapRegions;
	public MapRegion m_aroundRegion;
	public List<StaticMapItem> m_dynamicStaticItem;
	public TileMapVO m_tileMapVO;
	protected int m_mapWidth;
	protected int m_mapHeight;

	protected bool m_initPlaceholder;
	/// <summary>
	/// Placeholder GameObjects keyed by region id, for regions BuildRegion reported but that are
	/// not yet expanded.
	/// </summary>
	protected Dictionary<int, GameObject> m_placeholderRegion;
	
	protected Vector2 m_leftVertex;
	protected Vector2 m_rightVertex;
	protected Vector2 m_topVertex;
	protected Vector2 m_bottomVertex;
	
	/// <summary>
	/// The four edge planes of the map's diamond bounds, rebuilt by refreshBoundInfo; null until a
	/// non-border region has been built.
	/// </summary>
	protected List<Plane> m_restrictPlanes;
	
	protected List<IMapHook> m_mapHooks;
	protected HashSet<int> m_virtualItems;

	private Dictionary<string, SimpleObjectPool> m_pools;
	
	public void LoadMap (TileMapVO tileMapVO, int curRegion, HashSet<int> virtualItems)
	{
		ObjectActiveController.SharedInstance.ResetController ();

		// The lists and dictionaries created here are needed by the other methods, so LoadMap has
		// to run first.
		m_tileMapVO = tileMapVO;
		m_mapWidth = m_tileMapVO.m_width;
		m_mapHeight = m_tileMapVO.m_height;
		m_halfTileWidth = m_tileMapVO.m_tileWidth * 0.5f;
		m_halfTileHeight = m_tileMapVO.m_tileHeight * 0.5f;
		m_mapNodes = new MapNode[m_mapWidth, m_mapHeight];
		m_moveableItems = new List<MoveableItem> ();
		m_dynamicStaticItem = new List<StaticMapItem> ();
		m_mapRegions = new List<MapRegion> ();
		m_initPlaceholder = false;
		m_placeholderRegion = new Dictionary<int, GameObject> ();

		m_mapHooks = new List<IMapHook> ();
		m_virtualItems = virtualItems;

		int gridX, gridY, i;
		float x, y;
		TileVO tileVO = null;
		// Each cell gets a band of 40 z units, and max_z shifts every band below zero; with width
		// 10 and height 8, max_z is 720, cell (9,0) gets basez 1·40−720 = −680 and cell (0,7) gets
		// 17·40−720 = −40, with its top at −1.
		int max_z = (m_mapHeight + m_mapWidth - 1) * 40 + 40;

		for (gridX = 0; gridX < m_mapWidth; gridX++) {
			for (gridY = 0; gridY < m_mapHeight; gridY++) {
				tileVO = m_tileMapVO.GetTile (gridX, gridY);
				if (tileVO == null) {
					m_mapNodes [gridX, gridY] = null;
					continue;
				}
				GridToCoordinate (gridX, gridY, out x, out y); 
				int n_index = m_tileMapVO.GetIndex (gridX, gridY);
				MapNode node = new MapNode (tileVO, m_tileMapVO.GetTileX (n_index), m_tileMapVO.GetTileY (n_index));
				m_mapNodes [gridX, gridY] = node;
				int basez = (m_mapWidth - gridX + gridY) * 40 - max_z;
				// Within a band, ground, static items, moveable items and the band top sit at +1,
				// +3, +20 and +39.
				node.m_minZ = basez + 1;
				node.m_itemZ = basez + 3;
				node.m_moveItemZ = basez + 20;
				node.m_maxZ = basez + 40 - 1;

				if (tileVO.m_walls != null) {
					for (i = 0; i < tileVO.m_walls.Count; i++) {
						TileWallVO wallEntity = tileVO.m_walls [i];
						node.AddWall (wallEntity);
					}
				}
			}
		}
		
		for (int itemIndex = 0; itemIndex < m_tileMapVO.m_staticItems.Count; itemIndex++) {
			StaticItemVO staticVO = m_tileMapVO.m_staticItems [itemIndex];
			// A blocking item marks every cell of its width×height footprint from (m_x, m_y);
			// cells outside the grid or without a tile are skipped because GetNode returns null.
			if (staticVO.m_block) {
				for (int dx = 0; dx < staticVO.m_width; dx++) {
					for (int dy = 0; dy < staticVO.m_height; dy++) {
						MapNode node = GetNode (dx + staticVO.m_x, dy + staticVO.m_y);
						if (node != null) {
							node.m_block = true;
						}
					}
				}
			}
		}
		
		// Seeded with opposite extremes so that the first region refreshBoundInfo sees replaces
		// all four vertices.
		m_leftVertex = new Vector2 (float.MaxValue, 0);
		m_rightVertex = new Vector2 (float.MinValue, 0);
		m_topVertex = new Vector2 (0, float.MinValue);
		m_bottomVertex = new Vector2 (0, float.MaxValue);

		AStar.PreprocessMap (m_mapWidth, m_mapHeight, this);
		// The border region goes first; because its start id equals the border id, this call
		// builds no placeholders and leaves that to the next call.
		ExpandMap (GameDefines.MAP_BORDER_REGION_ID, GameDefines.MAP_BORDER_REGION_ID, false);
		ExpandMap (0, curRegion, false);
		ObjectActiveController.SharedInstance.Init ();
	}
	
	public void ExpandMap (int startRegionId, int endRegionId, bool batch)
	{
		// The pools must exist before BuildRegion, which receives them.
		InitPools ();
		int lastRegionId = 0;
		// The range is inclusive; lastRegionId keeps only the value BuildRegion returned for the
		// final region.
		for (int i = startRegionId; i <= endRegionId; i++) {
			GameObject mrGo = null;
			MapRegion mr = null;
			mrGo = new GameObject ();
			mr = mrGo.AddComponent (typeof(MapRegion)) as MapRegion;
			mrGo.layer = LayerMask.NameToLayer ("Hospital");
			mrGo.name = "MapRegion-" + i;
			mrGo.transform.parent = transform;
			mrGo.transform.localScale = Vector3.one;
			mrGo.transform.localPosition = Vector3.zero;

			lastRegionId = GameUtils.BuildRegion (m_tileMapVO, mr, i, m_virtualItems, m_pools);
			// Links each built static item back to its StaticItemVO by index into
			// m_tileMapVO.m_staticItems.
			for (int t = 0; t < mr.m_staticItems.Count; ++t) {
				mr.m_staticItems [t].STATIC_ITEM_VO = m_tileMapVO.m_staticItems [mr.m_staticItems [t].ITEM_VO_INDEX];
			}

			if (i == GameDefines.MAP_BORDER_REGION_ID) {
				m_aroundRegion = mr;
			} else {
				m_mapRegions.Add (mr);
				refreshBoundInfo (mr);
			}

			// Building a region that had a placeholder destroys the placeholder's virtual objects
			// and its GameObject, then drops its entry.
			if (m_placeholderRegion.ContainsKey (i)) {
				MapRegion placeholder = m_placeholderRegion [i].GetComponent<MapRegion> ();
				placeholder.DestroyVirtualObjects ();
				Destroy (m_placeholderRegion [i]);
				m_placeholderRegion.Remove (i);
			}
		}

		// Runs once, on the first non-border call, creating placeholders for ids after endRegionId
		// up to lastRegionId; for example, end 2 with lastRegionId 5 gives placeholders 3, 4 and
		// 5.
		if (!m_initPlaceholder && startRegionId != GameDefines.MAP_BORDER_REGION_ID) {
			for (int i = endRegionId + 1; i <= lastRegionId; ++i) {
				GameObject placeholder = GameUtils.BuildRegionPlaceholder (m_tileMapVO, i, m_pools);
				placeholder.transform.parent = transform;
				placeholder.transform.localScale = Vector3.one;
				placeholder.transform.localPosition = Vector3.zero;

				m_placeholderRegion.Add (i, placeholder);
			}
			m_initPlaceholder = true;
		}

		if (batch) {
			ApplyBatchMap ();
		}
	}

	public void ChangeTile (int type, string imageName)
	{
		foreach (MapRegion region in m_mapRegions) {
			region.ChangeTile (type, imageName);
		}

		// Placeholders are restyled too, so unbuilt regions match; m_aroundRegion is not included.
		foreach (GameObject g in m_placeholderRegion.Values) {
			MapRegion placeholder = g.GetComponent<MapRegion> ();
			placeholder.ChangeTile (type, imageName);
		}
	}

	public void ChangeGrass (string grassImage, string flowerImage, float flowerRate)
	{
		// Each region and placeholder draws its own random flower tiles.
		foreach (MapRegion region in m_mapRegions) {
			region.ChangeGrass (grassImage, flowerImage, flowerRate);
		}
		
		foreach (GameObject g in m_placeholderRegion.Values) {
			MapRegion placeholder = g.GetComponent<MapRegion>();
			placeholder.ChangeGrass (grassImage, flowerImage, flowerRate);
		}
	}

	public void ChangeGate (string prefabName)
	{
		// Only the first region with a gate is changed, because of the break below; the ItemOnGrid
		// stays in m_hospitalGate with m_staticItem pointing at the new object, so a later call
		// swaps it again.
		foreach (MapRegion region in m_mapRegions) {
			if (region.m_hospitalGate != null) {
				ItemOnGrid iog = region.m_hospitalGate;
				region.m_staticItems.Remove (iog.m_staticItem);
				ObjectPool.SharedInstance.DestroyGO(iog.m_staticItem.gameObject, string.Empty);

				GameObject go = ObjectPool.SharedInstance.CreateGO ("Prefabs/StaticItem/" + prefabName, "Hospital", null, true);
				go.transform.parent = transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = iog.m_coordOnMap;

				iog.m_staticItem = go.GetComponent<StaticMapItem> ();
				iog.m_staticItem.STATIC_ITEM_VO = iog.m_staticItemVO;
				go.SetActive (iog.m_staticItemVO.m_visible);

				// Objects with no Animator in their hierarchy are flagged static.
				if (go.GetComponentInChildren<Animator>()== null) {
					go.isStatic = true;
				}

				GameUtils.AddStaticItem (m_tileMapVO, region, go.GetComponent<StaticMapItem> ());
				break;
			}
		}
	}

	public void ChangeDecoration(ItemOnGrid iog, DecorationVO dv) {
		// The string "NULL" marks the absence of a decoration, both here and in the check below.
		if (iog.m_decoItem != null) {
			RemoveStaticItem(iog.m_decoItem);
			iog.m_decoItem = null;
			iog.m_decoPrefabName = "NULL";
		}

		if(dv != null && dv.m_prefabName != "NULL") {
			GameObject go = ObjectPool.SharedInstance.CreateGO ("Prefabs/StaticItem/" + dv.m_prefabName, "Hospital", null, true);
			// If the prefab cannot be created, the item is left without a decoration, since the
			// old one was already removed.
			if(go == null) {
				return;
			}
			StaticMapItem sm = go.GetComponent<StaticMapItem>();
			// A fresh StaticItemVO takes the decoration's size and the garnish's origin cell, then
			// AddStaticItem places and registers it.
			sm.STATIC_ITEM_VO = new StaticItemVO();
			sm.STATIC_ITEM_VO.m_width = dv.m_width;
			sm.STATIC_ITEM_VO.m_height = dv.m_height;
			sm.STATIC_ITEM_VO.m_x = iog.m_staticItemVO.m_x;
			sm.STATIC_ITEM_VO.m_y = iog.m_staticItemVO.m_y;
			
			AddStaticItem (sm);
			iog.m_decoItem = sm;
			iog.m_decoPrefabName = dv.m_prefabName;
		}
	}
	
	public bool SetDecoration (int x, int y, string prefabName)
	{
		// Returns false when no editable garnish has its origin exactly at (x, y); the other cells
		// of a footprint do not match.
		ItemOnGrid iog = GetItemOnGrid (x, y);
		if (iog != null) {
			// A null, empty or "NULL" name clears the decoration; any other name is sized to the
			// garnish's footprint.
			if (string.IsNullOrEmpty (prefabName) || prefabName == "NULL") {
				ChangeDecoration (iog, null);
			} else {
				DecorationVO dv = new DecorationVO ();
				dv.m_prefabName = prefabName;
				dv.m_width = iog.m_staticItemVO.m_width;
				dv.m_height = iog.m_staticItemVO.m_height;
				ChangeDecoration (iog, dv);
			}
			return true;
		} else
			return false;
	}

	public ItemOnGrid GetItemOnGrid (int x, int y)
	{
		ItemOnGrid iog = null;
		// Regions are searched in build order and the first match wins.
		foreach (MapRegion r in m_mapRegions) {
			foreach (ItemOnGrid i in r.m_editableGarnishs) {
				if (i.m_staticItemVO.m_x == x && i.m_staticItemVO.m_y == y) {
					iog = i;
					break;
				}
			}
			if (iog != null)
				break;
		}
		return iog;
	}
	
	public void ApplyBatchMap ()
	{
	}
	
	public void GridToCoordinate (int gridX, int gridY, out float x, out float y)
	{
		// Isometric projection; with half sizes 32 and 16, grid (2, 1) maps to x = 3·32 = 96 and y
		// = 1·16 = 16.
		x = (gridX + gridY) * m_halfTileWidth;
		y = (gridX - gridY) * m_halfTileHeight;
	}

	public void CoordinateToGrid (float x, float y, out int gridX, out int gridY)
	{
		// Inverts GridToCoordinate: (96/32 + 16/16)·0.5 = 2 gives gridX, then 96/32 − 2 = 1 gives
		// gridY; points between cells round to the nearest cell.
		gridX = Mathf.RoundToInt ((x / m_halfTileWidth + y / m_halfTileHeight) * 0.5f);
		gridY = Mathf.RoundToInt (x / m_halfTileWidth - gridX);
	}

	public MapNode GetNode (int gridX, int gridY)
	{	
		if (gridX < 0 || gridY < 0 || gridX >= m_mapWidth || gridY >= m_mapHeight)
			return null;
		return m_mapNodes [gridX, gridY];
	}

	public void AddMapHook (IMapHook hook)
	{
		m_mapHooks.Add (hook);
	}

	public bool AddMoveableItem (MoveableItem mi, WaittingArea area, int zOffset = 0)
	{		
		int gridX = area._x;
		int gridY = area._y;

		// Rejects an item already on the map, a cell out of range or without a tile, and a blocked
		// cell, which is also logged.
		if (m_moveableItems.Contains (mi))
			return false;
		if (gridX < 0 || gridY < 0 || gridX >= m_mapWidth || gridY >= m_mapHeight)
			return false;
		
		MapNode node = m_mapNodes [gridX, gridY];

		if (node == null) {
			return false;
		}
		if (node.m_block) {
			Debug.LogError ("Can't add moveable item, The grid is block. x=" + gridX + " y=" + gridY);
			return false;
		}
		
		float x, y;
		GridToCoordinate (gridX, gridY, out x, out y);
		mi.transform.parent = gameObject.transform;
		// Placed at z 0 before SetGridPosition receives the cell and zOffset; hooks are told only
		// after the item is in the list.
		mi.transform.localPosition = new Vector3 (x, y, 0);
		mi.transform.localScale = Vector3.one;
		mi.gameObject.SetActive (true);

		mi.SetSrc (area);
		mi.m_tileMap = this;

		mi.SetGridPosition (gridX, gridY, zOffset);
		m_moveableItems.Add (mi);

		foreach (IMapHook h in m_mapHooks) {
			h.onAddMoveableItem (mi);
		}

		return true;
	}
	
	public void RemoveMoveableItem (MoveableItem mi)
	{
		// Hooks are notified even when the item was not in the list.
		m_moveableItems.Remove (mi);
		foreach (IMapHook h in m_mapHooks) {
			h.onRemoveMoveableItem (mi);
		}
	}

	public void AddStaticItem (StaticMapItem smi)
	{
		float x, y;
		GridToCoordinate (smi.GRID_X, smi.GRID_Y, out x, out y);
		Vector3 pos = new Vector3 (x, y, 0);

		Transform t = smi.gameObject.transform;
		t.parent = gameObject.transform;
		t.localScale = Vector3.one;
		t.localPosition = pos;
		smi.gameObject.SetActive (true);

		// Registered with no region, and tracked in m_dynamicStaticItem so that RemoveStaticItem
		// can tell it apart.
		GameUtils.AddStaticItem (m_tileMapVO, null, smi);

		m_dynamicStaticItem.Add (smi);
		smi.onSMICreate ();
	}

	public void RemoveStaticItem (StaticMapItem smi)
	{
		// Only items added through AddStaticItem get onSMIDestroy, but the GameObject goes to
		// DestroyGO in every case.
		if (m_dynamicStaticItem.Contains (smi)) {
			m_dynamicStaticItem.Remove (smi);
			smi.onSMIDestroy ();
		}
		ObjectPool.SharedInstance.DestroyGO (smi.gameObject, string.Empty);
	}

	public void EnableEditMode (bool enable, string itemSize = null)
	{
		// With an item size, shows the BuildingTile1 and BuildingTile2 children of matching
		// garnishes: "statue_item" matches type 31 only, and the size names match other types by
		// width. Garnishes that don't match are left as they were, and an unknown size shows
		// nothing.
		if (enable && itemSize != "no_item") {
			foreach (MapRegion r in m_mapRegions) {
				foreach (ItemOnGrid i in r.m_editableGarnishs) {
					if (itemSize == "statue_item") {
						if (i.m_staticItemVO.m_type == 31) {
							i.m_staticItem.gameObject.SetActive(true);
							i.m_staticItem.transform.Find("BuildingTile1").gameObject.SetActive(true);
							i.m_staticItem.transform.Find("BuildingTile2").gameObject.SetActive(true);
						} 
					}else {					
						if (i.m_staticItemVO.m_type == 31) {
							continue;
						} else if (itemSize == "1x1_item") {
							if (i.m_staticItemVO.m_width == 1) {
								i.m_staticItem.gameObject.SetActive(true);
								i.m_staticItem.transform.Find("BuildingTile1").gameObject.SetActive(true);
								i.m_staticItem.transform.Find("BuildingTile2").gameObject.SetActive(true);
							}
						} else if (itemSize == "2x2_item") {
							if (i.m_staticItemVO.m_width == 2) {
								i.m_staticItem.gameObject.SetActive(true);
								i.m_staticItem.transform.Find("BuildingTile1").gameObject.SetActive(true);
								i.m_staticItem.transform.Find("BuildingTile2").gameObject.SetActive(true);
							}
						} else if (itemSize == "5x5_item") {
							if (i.m_staticItemVO.m_width == 5) {
								i.m_staticItem.gameObject.SetActive(true);
								i.m_staticItem.transform.Find("BuildingTile1").gameObject.SetActive(true);
								i.m_staticItem.transform.Find("BuildingTile2").gameObject.SetActive(true);
							}
						} 
					}
				}
			}
		} else {
			// Disabling, or passing "no_item", activates every garnish and hides both tile
			// children; each garnish object is expected to have both named children.
			foreach (MapRegion r in m_mapRegions) {
				foreach (ItemOnGrid i in r.m_editableGarnishs) {
					i.m_staticItem.gameObject.SetActive(true);
					i.m_staticItem.transform.Find("BuildingTile1").gameObject.SetActive(false);
					i.m_staticItem.transform.Find("BuildingTile2").gameObject.SetActive(false);
				}
			}
		}
	}

	public Vector2 RestrictCameraPosition (Vector2 pos)
	{
		Vector3 camPos = pos;
		// Each plane's normal faces inward, so GetSide is false outside, and the point moves back
		// by its signed distance along the normal onto the edge. With left (−100, 0) and top (0,
		// 100), the point (−150, 0) is 35.4 outside the first plane and moves to (−125, −25).
		for (int i = 0; i < m_restrictPlanes.Count; ++i) {
			Plane p = m_restrictPlanes [i];
			if (!p.GetSide (camPos)) {
				camPos -= p.GetDistanceToPoint (camPos) * p.normal;
			}
		}
		return camPos;
	}
	
	protected void refreshBoundInfo (MapRegion mr)
	{
		// The bounds only grow, and the four planes are rebuilt from the current vertices after
		// each region.
		if (mr.m_rightVertex.x > m_rightVertex.x) {
			m_rightVertex = mr.m_rightVertex;
		}
		if (mr.m_leftVertex.x < m_leftVertex.x) {
			m_leftVertex = mr.m_leftVertex;
		}
		if (mr.m_topVertex.y > m_topVertex.y) {
			m_topVertex = mr.m_topVertex;
		}
		if (mr.m_bottomVertex.y < m_bottomVertex.y) {
			m_bottomVertex = mr.m_bottomVertex;
		}
		
		m_restrictPlanes = new List<Plane> ();
		
		// Edges run left, top, right, bottom; turning each direction into (dir.y, −dir.x) gives a
		// normal facing the map's interior.
		Vector2 dir = (m_topVertex - m_leftVertex).normalized;
		Plane p = new Plane (new Vector2 (dir.y, -dir.x), m_leftVertex);
		m_restrictPlanes.Add (p);
		
		dir = (m_rightVertex - m_topVertex).normalized;
		p = new Plane (new Vector2 (dir.y, -dir.x), m_topVertex);
		m_restrictPlanes.Add (p);
		
		dir = (m_bottomVertex - m_rightVertex).normalized;
		p = new Plane (new Vector2 (dir.y, -dir.x), m_rightVertex);
		m_restrictPlanes.Add (p);
		
		dir = (m_leftVertex - m_bottomVertex).normalized;
		p = new Plane (new Vector2 (dir.y, -dir.x), m_bottomVertex);
		m_restrictPlanes.Add (p);
	}
	
	private void InitPools ()
	{
		// Runs once per map, creating three static containers under the map, each carrying a
		// SimpleObjectPool keyed by its prefab name and pre-filled through CreateSome.
		if (m_pools == null) {
			m_pools = new Dictionary<string, SimpleObjectPool> ();

			GameObject tiles = new GameObject ("_tiles");
			tiles.transform.parent = transform;
			tiles.layer = LayerMask.NameToLayer ("Hospital");
			Transform tilesTransform = tiles.transform;
			tilesTransform.localPosition = Vector3.zero;
			tilesTransform.localRotation = Quaternion.identity;
			tilesTransform.localScale = Vector3.one;
			tiles.isStatic = true;
			tilesTransform.hierarchyCapacity = 1000;

			GameObject walls = new GameObject ("_walls");
			walls.transform.parent = transform;
			walls.layer = LayerMask.NameToLayer ("Hospital");
			Transform wallsTransform = walls.transform;
			wallsTransform.localPosition = Vector3.zero;
			wallsTransform.localRotation = Quaternion.identity;
			wallsTransform.localScale = Vector3.one;
			walls.isStatic = true;
			wallsTransform.hierarchyCapacity = 1000;

			GameObject items = new GameObject ("_items");
			items.transform.parent = transform;
			items.layer = LayerMask.NameToLayer ("Hospital");
			Transform itemsTransform = items.transform;
			itemsTransform.localPosition = Vector3.zero;
			itemsTransform.localRotation = Quaternion.identity;
			itemsTransform.localScale = Vector3.one;
			items.isStatic = true;
			itemsTransform.hierarchyCapacity = 1000;

			m_pools [VirtualCameraTile.PERFAB_NAME] = tilesTransform.gameObject.AddComponent<SimpleObjectPool> ();
			m_pools [VirtualCameraTile.PERFAB_NAME].Init (tilesTransform, VirtualCameraTile.PERFAB_NAME, 500);
			m_pools [VirtualCameraTile.PERFAB_NAME].CreateSome (7000, -1);

			m_pools [VirtualCameraWall.PERFAB_NAME] = wallsTransform.gameObject.AddComponent<SimpleObjectPool> ();
			m_pools [VirtualCameraWall.PERFAB_NAME].Init (wallsTransform, VirtualCameraWall.PERFAB_NAME, 100);
			m_pools [VirtualCameraWall.PERFAB_NAME].CreateSome (800, -1);

			m_pools [VirtualCameraStaticItem.PERFAB_NAME] = itemsTransform.gameObject.AddComponent<SimpleObjectPool> ();
			m_pools [VirtualCameraStaticItem.PERFAB_NAME].Init (itemsTransform, VirtualCameraStaticItem.PERFAB_NAME, 50);
			m_pools [VirtualCameraStaticItem.PERFAB_NAME].CreateSome (300, -1);
		}
	}
}
