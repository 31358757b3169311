using System.Collections.Generic;
using UnityEngine;

// A screen's list made from one item template (doctors, rooms, packs, ...): Load makes count items under this object,
// laid out m_gridSpacing apart, and hands each to the caller's SET_ITEM. Nothing is drawn, so every item is made at
// once and the list starts at its first item.
public class Loader : MonoBehaviour
{
	public delegate void SET_ITEM(GameObject go, int index);

	public delegate void RELEASE_ITEM(GameObject go);

	public GameObject m_itemPrefab;
	public Vector2 m_gridSpacing = new Vector2(0f, 100f);

	protected List<GameObject> m_items = new List<GameObject>();
	protected RELEASE_ITEM m_releaseItem;

	public List<GameObject> ITEM_LIST
	{
		get { return m_items; }
	}

	/// <summary>The index of the data shown by the first item.</summary>
	public int INDEX_FROM
	{
		get { return 0; }
	}

	/// <summary>Makes count items (reuseItem: keeps the items already made) and sets each; releaseItem hears of each
	/// item that goes. randomSettingEffect only staggers the items' appearance on a screen.</summary>
	public void Load(int count, SET_ITEM setItem, RELEASE_ITEM releaseItem = null, bool reuseItem = false, bool randomSettingEffect = false)
	{
		int keep = reuseItem ? Mathf.Min(count, m_items.Count) : 0;
		for (int i = m_items.Count - 1; i >= keep; i--)
		{
			if (m_releaseItem != null)
			{
				m_releaseItem(m_items[i]);
			}
			Destroy(m_items[i]);
			m_items.RemoveAt(i);
		}
		m_releaseItem = releaseItem;
		for (int i = 0; i < count; i++)
		{
			if (i >= m_items.Count)
			{
				GameObject item = Instantiate(m_itemPrefab, transform);
				item.name = m_itemPrefab.name + i;
				item.transform.localPosition = new Vector3(m_gridSpacing.x * i, -m_gridSpacing.y * i, 0f);
				item.SetActive(true);
				m_items.Add(item);
			}
			if (setItem != null)
			{
				setItem(m_items[i], i);
			}
		}
	}
}
