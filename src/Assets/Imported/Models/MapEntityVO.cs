using System;

// What a tile, wall or static item shows: a prefab, or (no prefab) an image with offset and scale.
[Serializable]
public class MapEntityVO
{
	public string m_prefabName;
	public string m_imageName;
	// image a wall shows
	public string m_realImageName;
	public float m_scale;
	public float m_offsetX;
	public float m_offsetY;

	/// <summary>
	/// With no prefab name, the entity is drawn from m_imageName using m_offsetX, m_offsetY and
	/// m_scale.
	/// </summary>
	public bool IsImage
	{
		get { return string.IsNullOrEmpty (m_prefabName); }
	}
}
