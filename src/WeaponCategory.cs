/// <summary>
/// Kinds of weapon. The value indexes the per-category ammunition and upgrade arrays, which hold
/// 11 entries, and an ammo pickup's SubType holds it as an int.
/// </summary>
public enum WeaponCategory
{
	Pistol,
	Revolver,
	Shotgun,
	SMG,
	Rifle,
	AssaultRifle,
	RocketLauncher,
	Grenade,
	ThrowingWeapon,
	Melee,
	Misc,
}
