using System.Collections.Generic;
using UnityEngine;

// The sprites of avatar parts, emojis, items and story nodes, by name (Resources/Sprites/<name>), cached.
public class ImageList
{
	protected const string SPRITE_PATH = "Sprites/";

	protected static ImageList m_instance = null;
	public static ImageList Instance
	{
		get
		{
			if (m_instance == null)
				m_instance = new ImageList();
			return m_instance;
		}
	}

	protected Dictionary<string, Sprite> m_sprites = new Dictionary<string, Sprite>();

	// The named sprite, else the default one (empty default: null)
	public Sprite GetImage(string name, string defaultName = "")
	{
		Sprite sprite = load(name);
		if (sprite == null && !string.IsNullOrEmpty(defaultName))
			sprite = load(defaultName);
		return sprite;
	}

	protected Sprite load(string name)
	{
		if (string.IsNullOrEmpty(name))
			return null;
		Sprite sprite;
		if (!m_sprites.TryGetValue(name, out sprite) || sprite == null)
		{
			sprite = Resources.Load<Sprite>(SPRITE_PATH + name);
			if (sprite != null)
				m_sprites[name] = sprite;
		}
		return sprite;
	}
}
