/// <summary>
/// Layer names ObjectPool.CreateGO puts its objects on.
/// </summary>
public static class Layer
{
    public const string GAME_UI = "GameUI";
}
