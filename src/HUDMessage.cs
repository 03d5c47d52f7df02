/// <summary>
/// HUD message kinds; Count, equal to 2, is the number of kinds.
/// </summary>
public enum HUDMessage {
    Pickup,
    Notification,
    Count,
};
