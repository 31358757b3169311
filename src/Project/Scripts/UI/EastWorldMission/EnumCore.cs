/// <summary>
/// Enumerations of the core: reward types by their data names.
/// </summary>
public static class EnumCore
{
    /// <summary>
    /// Constant names follow the reward names used in data; the values are the type ids.
    /// </summary>
    public static class RewardType
    {
        // experience a leaderboard reward may carry; no reward icon shows it
        public const int exp_point = 90;
    }
}
