/// <summary>
/// Gift packs the shop names (ids of Settings/GiftpackVO) and the GiftPackProxy.GetGiftPackStatus numbers.
/// </summary>
public static class GiftPackVO
{
    public const string ID_NOAD = "GiftpackVO4";
    public const string ID_STARSHIP_PACK1 = "GiftpackVO2";
    public const string ID_STARSHIP_PACK2 = "GiftpackVO3";
    public const string ID_STARSHIP_PACK3 = "GiftpackVO6";
    public const string ID_STARSHIP_PACK4 = "GiftpackVO8";
    public const string ID_STARSHIP_PACK5 = "GiftpackVO9";
    public const string PACK_OPEN_BOX = "GiftpackVO7";
    public const string PACK_END_OPEN_BOX = "GiftpackVO21";

    public const int STATUS_ON = 1;         // on sale
    public const int STATUS_CANTBUY = 3;    // fetched, not sold again
}
