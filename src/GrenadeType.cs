/// <summary>
/// SubType of a grenade item.
/// </summary>
public enum GrenadeType
{
	Frag,
	Motion,
	Flash,
	Trip,
	Vortex,
}
