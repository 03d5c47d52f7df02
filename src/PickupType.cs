/// <summary>
/// Pickup kinds: Ammo, or Other, which is 0 and the default.
/// </summary>
public enum PickupType
{
	Other,
	Ammo
}
