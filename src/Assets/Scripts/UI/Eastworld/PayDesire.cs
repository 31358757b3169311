/// <summary>
/// How much a player's wish to pay grows (ProfileProxy.AddPayDesire).
/// </summary>
public static class PayDesire
{
    public const int SHOP_BUTTER_VIEWED = 1;
    public const int GEM_SPENT = 2;
}
