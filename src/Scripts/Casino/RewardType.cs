/// <summary>
/// Minimum is an alias of Low (1); None is 0 and Dangerous is 6.
/// </summary>
public enum RewardType
{
    None = 0,
    Low,
    Minimum = Low,
    Medium,
    High,
    Epic,
    Legendary,
    Dangerous
}
