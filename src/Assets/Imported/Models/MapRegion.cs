/*
 * Holds one map region's contents and lets them be restyled as groups. AddTileOnGrid files each
 * tile by image name into m_tileInfos, with ground images under codes 1–5 and overlay images under
 * 6–13. AddItemOnGrid sorts items into editable garnishes or the hospital gate. ChangeTile and
 * ChangeGrass later swap images on the virtual tiles of a whole group, and DestroyVirtualObjects
 * tears down the camera objects registered through AddVirtualObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapRegion : MonoBehaviour
{
	public int m_regionId;
	
	public List<IStaticMapItem> m_staticItems;
	
	public Vector2 m_leftVertex;
	public Vector2 m_rightVertex;
	public Vector2 m_topVertex;
	public Vector2 m_bottomVertex;

	public GameObject m_tiles;
	public GameObject m_walls;
	public GameObject m_items;

	public Dictionary<int, List<TileOnGrid>> m_tileInfos;
	public List<ItemOnGrid> m_editableGarnishs;

	public ItemOnGrid m_hospitalGate;

	private List<VirtualCameraObject> m_virtualObjects = new List<VirtualCameraObject> ();
	
	/// <summary>
	/// Pre-creates one list for each code 1–13, so AddTileOnGrid only needs ContainsKey to accept a
	/// code.
	/// </summary>
	public MapRegion ()
	{
		m_hospitalGate = null;
		m_tileInfos = new Dictionary<int, List<TileOnGrid>> ();
		m_tileInfos.Add (1, new List<TileOnGrid> ());
		m_tileInfos.Add (2, new List<TileOnGrid> ());
		m_tileInfos.Add (3, new List<TileOnGrid> ());
		m_tileInfos.Add (4, new List<TileOnGrid> ());
		m_tileInfos.Add (5, new List<TileOnGrid> ());
		m_tileInfos.Add (6, new List<TileOnGrid> ());
		m_tileInfos.Add (7, new List<TileOnGrid> ());
		m_tileInfos.Add (8, new List<TileOnGrid> ());
		m_tileInfos.Add (9, new List<TileOnGrid> ());
		m_tileInfos.Add (10, new List<TileOnGrid> ());
		m_tileInfos.Add (11, new List<TileOnGrid> ());
		m_tileInfos.Add (12, new List<TileOnGrid> ());
		m_tileInfos.Add (13, new List<TileOnGrid> ());
		m_editableGarnishs = new List<ItemOnGrid> ();
	}

	public void AddTileOnGrid (TileOnGrid tog)
	{
		if (tog.m_baseTileEntity != null) {
			string img = tog.m_baseTileEntity.m_imageName;
			if (img == "CorridorTile") {
				tog.m_tileType = 1;
			} else if (img == "road_10") {
				tog.m_tileType = 2;
			} else if (img == "road_11") {
				tog.m_tileType = 3;
			} else if (img == "grass") {
				tog.m_tileType = 4;
			} else if (img == "grass_1") {
				tog.m_tileType = 5;
			}

			// An image that matches none of the names leaves m_tileType as it was, and the tile is
			// filed only if that value is a key 1–13; a tile with both entities ends up in two
			// lists.
			if (m_tileInfos.ContainsKey (tog.m_tileType)) {
				m_tileInfos [tog.m_tileType].Add (tog);
			}
		}

		if (tog.m_uponTileEntity != null) {
			string img = tog.m_uponTileEntity.m_imageName;
			if (img == "GrassB1") {
				tog.m_uponTileType = 6;
			} else if (img == "GrassB2") {
				tog.m_uponTileType = 7;
			} else if (img == "GrassB3") {
				tog.m_uponTileType = 8;
			} else if (img == "GrassB4") {
				tog.m_uponTileType = 9;
			} else if (img == "GrassB5") {
				tog.m_uponTileType = 10;
			} else if (img == "GrassB6") {
				tog.m_uponTileType = 11;
			} else if (img == "GrassB7") {
				tog.m_uponTileType = 12;
			} else if (img == "GrassB8") {
				tog.m_uponTileType = 13;
			}
			
			if (m_tileInfos.ContainsKey (tog.m_uponTileType)) {
				m_tileInfos [tog.m_uponTileType].Add (tog);
			}
		}
	}

	public void DestroyVirtualObjects ()
	{
		foreach (VirtualCameraObject v in m_virtualObjects) {
			v.Destroy ();
		}
		m_virtualObjects.Clear ();
	}

	public void ChangeTile (int type, string image)
	{
		// The dictionary indexer throws for a type outside 1–13; IsUponType decides whether the
		// overlay or the ground virtual tile is repainted.
		List<TileOnGrid> tiles = m_tileInfos [type];
		if (TileOnGrid.IsUponType (type)) {
			foreach (TileOnGrid tile in tiles) {
				tile.m_uponVirtualTile.SetImage (image);
			}
		} else {
			foreach (TileOnGrid tile in tiles) {
				tile.m_baseVirtualTile.SetImage (image);
			}
		}
	}

	public void ChangeGrass (string grassImage, string flowerImage, float flowerRate)
	{
		List<TileOnGrid> grassTiles = new List<TileOnGrid> ();
		grassTiles.AddRange (m_tileInfos [4]);
		if (m_tileInfos.ContainsKey (5))
			grassTiles.AddRange (m_tileInfos [5]);

		// Both grass codes are pooled and the flower share is drawn without replacement, so each
		// tile gets exactly one of the two images; with 10 tiles and rate 0.25, RoundToInt(2.5)
		// gives 2 flowers, since ties round to even.
		int flowerNum = Mathf.RoundToInt (grassTiles.Count * flowerRate);

		List<TileOnGrid> flowerTiles = new List<TileOnGrid> ();
		for (int i = 0; i < flowerNum; ++i) {
			int index = Random.Range (0, grassTiles.Count);
			flowerTiles.Add (grassTiles [index]);
			grassTiles.RemoveAt (index);
		}

		foreach (TileOnGrid grass in grassTiles) {
			grass.m_baseVirtualTile.SetImage (grassImage);
		}
		foreach (TileOnGrid flower in flowerTiles) {
			flower.m_baseVirtualTile.SetImage (flowerImage);
		}
	}

	public void AddItemOnGrid (ItemOnGrid iog)
	{
		// Types 24 and 31 are editable garnishes; otherwise a non-image entity using the DoorTitle
		// prefab becomes the gate, and a later one replaces an earlier one.
		if (iog.m_staticItemVO.m_type == 24) {
			m_editableGarnishs.Add (iog);
		} else if (iog.m_staticItemVO.m_type == 31) {
			m_editableGarnishs.Add (iog);
		} else if (iog.m_staticItemEntity != null &&
		    !iog.m_staticItemEntity.IsImage &&
		    iog.m_staticItemEntity.m_prefabName == "DoorTitle") {
			m_hospitalGate = iog;
		}
	}

	public void AddVirtualObject (VirtualCameraObject obj)
	{
		m_virtualObjects.Add (obj);
	}
}
