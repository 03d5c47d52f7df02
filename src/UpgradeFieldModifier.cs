/// <summary>
/// Weapon stat that one step of a weapon upgrade replaces.
/// </summary>
public enum UpgradeFieldModifier
{
	Range,
	Recoil,
	CriticalChance,
	Accuracy,
	ReloadTime,
	Damage,
	AmmoSize,
	AmmoMax,
	CriticalDamage,
}
