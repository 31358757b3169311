/*
 * Watch pairing save with only public fields; it is stored inside AllSaveData, so renaming a field
 * loses values already saved.
 */
using System;

/// <summary>
/// 手表配对存档
/// </summary>
[Serializable]
public class WatchSaveVO
{
    public string m_watchId;
    public int m_unlockRoom;
    public int m_saveApple;
    public int m_roomCount;
    public bool[] m_roomBuild;
    public int[] m_newBuildList;
    public string m_roomSave;
}
