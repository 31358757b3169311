/*
 * Serializable record listing candidate light, dark and white colors and ear names, with an
 * integer weight.
 */
using System;

[Serializable]
public class ColorGroupVO
{
    public string m_id;
    public string[] m_lightColors;
    public string[] m_darkColors;
    public string[] m_whiteColors;
    public string[] m_ears;
    public int m_weight;
}
