using System.Collections.Generic;
using UnityEngine;

// A grid of sub-panels built from prefabs (the settings screen's rows): Load instantiates each prefab under this
// object in order (named "<prefab>(Clone)" as Unity names them: the settings screen looks "SubBgInfo(Clone)" up),
// Reset lays them out again.
public class ItemGrid : MonoBehaviour
{
	public void Load(List<string> prefabs)
	{
		for (int i = transform.childCount - 1; i >= 0; i--)
		{
			Destroy(transform.GetChild(i).gameObject);
			transform.GetChild(i).SetParent(null);
		}
		foreach (string path in prefabs)
		{
			GameObject item = Instantiate(ResourceCache.Load<GameObject>(path, true));
			item.transform.SetParent(transform, false);
		}
	}

	public void Reset()
	{
		UIGrid grid = GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
	}
}
