/// <summary>
/// Kinds of upgrade. The carry upgrades come first and take the value of the MaxCapacity kind
/// they raise: PlayerUpgrades adds capacity by MaxCapacity index and Dead.Player reads it back
/// with the int value of the carry upgrade, so both must name the same slot.
/// </summary>
public enum UpgradeType
{
	CarryBandage = (int)global::MaxCapacity.Bandage,
	CarryDamageBuffs = (int)global::MaxCapacity.DamageBoost,
	CarryKit = (int)global::MaxCapacity.DoctorsBag,
	CarryFragNades = (int)global::MaxCapacity.Grenade,
	CarryMedkit = (int)global::MaxCapacity.MedKit,
	CarryMotionNades = (int)global::MaxCapacity.Mine,
	CarryEnhancedRevive = (int)global::MaxCapacity.RevivalKit,
	CarryTripNades = (int)global::MaxCapacity.SandBag,
	CarryKungFuSlow = (int)global::MaxCapacity.SlowTime,
	CarrySpeedBuffs = (int)global::MaxCapacity.SpeedBoost,
	CarryFlashNades = (int)global::MaxCapacity.ThrowingWeapon,
	CarryVortexNades = (int)global::MaxCapacity.ZombieBait,

	ExperienceGain = (int)global::MaxCapacity.Count,
	MaxHealth,
	MoveSpeed,
	MaxAmmunition,
	WeaponCritChance,
	CritBoost,
	WeaponDamage,
	DamageBoost,
	DamageReduction,
	MaxCapacity,
	AmmoDropBoost,
	ItemDamage,
}
