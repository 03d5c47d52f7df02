/// <summary>
/// Thirteen capacity-limited item kinds; Count, after them, equals 13.
/// </summary>
public enum MaxCapacity
{
	Bandage,
	DamageBoost,
	DoctorsBag,
	Grenade,
	MedKit,
	Mine,
	RevivalKit,
	SandBag,
	SlowTime,
	SpeedBoost,
	ThrowingWeapon,
	Turret,
	ZombieBait,

	Count,
}
