// How a channel signs the player in (ChannelConfigVO.LoginType): None = no account sign-in;
// NeedNonSDKGuest = a guest account without a sign-in SDK.
public enum LoginType
{
    None,
    NeedNonSDKGuest
}
