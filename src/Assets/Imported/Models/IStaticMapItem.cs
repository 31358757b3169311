using UnityEngine;

// A static item of the map as the mediators see it: its data, area, object and click action.
public interface IStaticMapItem
{
	GameObject GO { get; }
	StaticItemVO STATIC_ITEM_VO { get; set; }
	/// <summary>
	/// Index in TileMapVO.m_staticItems. TileMap.ExpandMap uses it to set STATIC_ITEM_VO.
	/// </summary>
	int ITEM_VO_INDEX { get; }
	int GRID_X { get; }
	int GRID_Y { get; }
	int WIDTH { get; }
	int HEIGHT { get; }
	System.Action CLICK_CALLBACK { get; set; }

	void SetSickroomStatus (SickroomStatusVO status, bool autoHarvest);
}
