/*
 * Looks up sprites by name from an array filled in the inspector or by SetImages. The name-keyed
 * dictionary is built on the first GetImage and is not rebuilt after that.
 */
using UnityEngine;
using System.Collections.Generic;

public class SubImageList : MonoBehaviour
{
	public Sprite[] Sprites;
    private bool m_init=false;
	private Dictionary<string, Sprite> m_objects = new Dictionary<string, Sprite>();

    public void SetImages(UnityEngine.Object[] objs) {
        List<Sprite> sp = new List<Sprite>();
        foreach(var obj in objs) {
            if(obj is Sprite) {
                var ss = obj as Sprite;
                sp.Add(ss);
            }
        }
        // Objects that are not sprites are dropped. Because m_init stays true, later calls do not
        // change GetImage results.
        Sprites = sp.ToArray();
    }

	public Sprite GetImage(string key)
	{
		if (!m_init) {
            Init();
		}
		
		Sprite _sprite = null;
		if (m_objects.TryGetValue (key, out _sprite))
        {
            return _sprite;
        }
		
		return null;
		
	}

    void Init() {
        // 按照Sprite来添充
        m_objects.Clear();
        foreach (var sprite in Sprites) {
            // When names repeat, the later sprite wins.
            m_objects[sprite.name] = sprite;
        }

        m_init = true;
    }
}
