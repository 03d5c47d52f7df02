/// <summary>
/// Reward kinds: Cash, Gold, Credits and Mastery.
/// </summary>
public enum RewardType
{
    Cash,
    Gold,
    Credits,
    Mastery
}
