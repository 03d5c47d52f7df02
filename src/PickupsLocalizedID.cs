/// <summary>
/// Keys for pickup messages, one per ammo kind, plus YouGot.
/// </summary>
public enum PickupsLocalizedID
{
	FoundAmmo,
	FoundPistolAmmo,
	FoundRevolverAmmo,
	FoundShotgunAmmo,
	FoundSMGAmmo,
	FoundRifleAmmo,
	FoundAssaultRifleAmmo,
	FoundRocket,
	FoundGrenade,
	FoundThrowingAmmo,
	YouGot,	
}
