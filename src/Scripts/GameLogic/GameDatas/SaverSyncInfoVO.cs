/*
 * Holds sync state for the saved profile: a tick counter, freeze and process-lock flags, the last
 * upload time and a force-fetch flag. The three account fields are marked Obsolete, with messages
 * saying newer account data lives in loginManager, yet the constructor still sets them to empty
 * strings. All flags start false and both counters start at 0.
 */
using System;
using UnityEngine;

public class SaverSyncInfoVO
{
    [Obsolete("旧版本账号逻辑数据，新账号数据存在loginManager")]
    public string m_accountId;
    [Obsolete("旧版本账号逻辑数据，新账号数据存在loginManager")]
    public string m_profileToken;
    [Obsolete("旧版本账号逻辑数据，新账号数据存在loginManager")]
    public string m_phoneAccountName;
    public int m_syncTick;
    public bool m_freeze;
    public long m_lastUploadTime;
    public bool m_forceGetProfile;
    public bool m_processLock;

    public SaverSyncInfoVO()
    {
        m_accountId = string.Empty;
        m_profileToken = string.Empty;
        m_phoneAccountName = string.Empty;
        m_syncTick = 0;
        m_freeze = false;
        m_lastUploadTime = 0;
        m_forceGetProfile = false;
        m_processLock = false;
    }
}
