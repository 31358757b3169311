// ids of the messages exchanged with the watch (WatchMsgVO.m_id): answers to its connect request
public static class WatchMsgType
{
    /// <summary>
    /// Keep these two values distinct, because MsgConnect answers with one or the other.
    /// </summary>
    public const int REQ_INITA = 1;     // the watch is new: its save was just made
    public const int REQ_INITB = 2;     // the watch is known
}
