using UnityEngine;

public class RandomUISprite : MonoBehaviour 
{
    public string[] m_SpriteNames;
    public UISprite m_sprite;

	// Use this for initialization
	void Start () 
    {
        DoRandom();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void DoRandom()
    {
        m_sprite.spriteName = m_SpriteNames[Random.Range(0, m_SpriteNames.Length)];
        m_sprite.MakePixelPerfect();
    }
}
