namespace PELTARO
{
    /// <summary>Kind of an IAP product (IAPProductInfo.type); the game sets none, so its products keep the default.</summary>
    public enum IAPProductType
    {
    }
}
