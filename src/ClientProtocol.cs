/// <summary>
/// The game-server protocol: the app id the calls carry.
/// </summary>
public static class ClientProtocol
{
    public static void SetAppId(string appId)
    {
        ClientProtocolHelper.appId = appId;
    }
}
