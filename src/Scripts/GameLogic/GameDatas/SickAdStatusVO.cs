/*
 * Holds ad state: a first-share flag that starts true, a list of string ids, and the active
 * SickAdVO entries, both lists created empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SickAdStatusVO
{
    public bool m_firstShareAd;
    public List<string> m_firstSickAd;
    public List<SickAdVO> m_curSickAds;

    public SickAdStatusVO()
    {
        m_firstShareAd = true;
        m_firstSickAd = new List<string>();
        m_curSickAds = new List<SickAdVO>();
    }
}
