using System;
using System.Collections.Generic;

// statues of the east world, one entry per statue of StatueProxy.m_StatueLis
[Serializable]
public class EastStatuesBuildVO
{
    /// <summary>
    /// Parallel lists indexed like StatueProxy.m_StatueLis; LoadSaveData pads all three together.
    /// </summary>
    public List<int> m_listStatueLevel = new List<int>();
    public List<bool> m_listStatueUnlocked = new List<bool>();
    public List<bool> m_listStatueBuilded = new List<bool>();
}
