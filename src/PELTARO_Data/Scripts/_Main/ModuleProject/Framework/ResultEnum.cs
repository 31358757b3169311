namespace PELTARO
{
    /// <summary>Result an SDK reports to its manager's callbacks.</summary>
    public enum ResultEnum
    {
        Ok,
        Failed,
    }
}
