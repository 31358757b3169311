namespace PELTARO
{
    /// <summary>A paid order: its transaction id and the item paid for ("sku*count").</summary>
    public class IAPDeal
    {
        public string TransactionID;
        public string PayItem;
    }
}
