/// <summary>
/// Keys for notification texts: daily bonus, special event, cash giveaway.
/// </summary>
public enum NotificationsLocalizedID
{
	Daily_Bonus,
	Special_Event,
    Cash_Giveaway,
}
