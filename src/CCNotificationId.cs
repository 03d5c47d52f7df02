/*
 * Possible values for application icon badge number:
 * 0 - clear badge number and cancel all notifications
 * 1 - for default daily reward notification
 * 2 - for start weekend event notification
 * 3 - for come back reminder notification
 */
public enum CCNotificationId
{
    /// <summary>
    /// These values double as the app icon badge number. 0 is reserved for clearing the badge.
    /// </summary>
    DailyReward     = 1,
    Weekend         = 2,
    ComeBack        = 3,
}
