namespace PELTARO
{
    /// <summary>Result of checking an order: paid and not yet given (unprocessed), already given (processed), or error.</summary>
    public enum IAPVerifyEnum
    {
        unprocessed,
        processed,
        error,
    }
}
