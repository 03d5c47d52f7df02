/// <summary>
/// Int-backed sound event kinds, Engage = 0 through Roar = 13.
/// </summary>
public enum SoundTypes : int
{
	Engage,
	Hit,
	Reload,
	Idle,
	Attack,
	Death,
	ProjectileLaunch,
	LarvaBelch,
	Charge,
	SmokeScreen,
	Fire,
	FireStart,
	FireEnd,
	Roar
}
