/// <summary>
/// Scope of a weapon. None means the weapon cannot aim through a scope; the others give the zoom.
/// </summary>
public enum WeaponScope
{
	None,
	NoZoom,
	X2,
	X3,
	X4,
}
