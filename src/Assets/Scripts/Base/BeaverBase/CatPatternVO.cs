/*
 * Serializable record of one coat pattern option: visibility flags for three layers, candidate
 * pattern names per layer, and an integer weight.
 */
using System;

[Serializable]
public class CatPatternVO
{
    public string m_id;
    public bool m_showLightLayer;
    public bool m_showDarkLayer;
    public bool m_showWhiteLayer;
    public string[] m_darkPatterns;
    public string[] m_whitePatterns;
    public string[] m_tailPatterns;
    public int m_weight;
}
