using UnityEngine;

// A built static item of a map region, with the decoration placed on it (editable garnish).
public class ItemOnGrid
{
	public StaticItemVO m_staticItemVO;
	public StaticMapItem m_staticItem;
	public MapEntityVO m_staticItemEntity;
	public MapRegion m_mapRegion;
	public Vector3 m_coordOnMap;
	public StaticMapItem m_decoItem;
	/// <summary>
	/// Set to "NULL" when TileMap.ChangeDecoration removes the decoration.
	/// </summary>
	public string m_decoPrefabName;
}
