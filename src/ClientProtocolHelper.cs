/// <summary>
/// Settings of the game-server protocol (login, account and cloud-save calls).
/// </summary>
public static class ClientProtocolHelper
{
    /// <summary>The game server's address: the one setting every server call reads.</summary>
    public static string serverUrl = "https://gameserver.example";

    /// <summary>The app id sent with each call (ClientProtocol.SetAppId).</summary>
    public static string appId = string.Empty;
}
