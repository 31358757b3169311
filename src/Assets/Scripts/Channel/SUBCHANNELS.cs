// Sub-channels (stores inside a channel) that the code tells apart; compared by name with GameChannel.SubChannel.
public enum SUBCHANNELS
{
    XiaoMi,
    HuaWei,
    Tencent
}
