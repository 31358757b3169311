/*
 * Tints all listed sprites one random color from Colors at Start, and again in the LateUpdate
 * after SetNeedRandom sets the flag.
 */
using UnityEngine;

public class FackDoctorColor : MonoBehaviour {
    public SpriteRenderer[] ColorSprites;
    public Color[] Colors;
    bool m_needDoRandom;
    
    void Start()
    {
        DoRandom();
    }

    void DoRandom()
    {
        // Integer Random.Range excludes the upper bound, so this stays in range.
        Color cr = Colors[Random.Range(0, Colors.Length)];
        foreach(var sprite in ColorSprites)
        {
            sprite.color = cr;
        }
    }

    public void SetNeedRandom()
    {
        m_needDoRandom = true;
    }

    void LateUpdate()
    {
        if(m_needDoRandom)
        {
            m_needDoRandom = false;
            DoRandom();
        }
    }
}
