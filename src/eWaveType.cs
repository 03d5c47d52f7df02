/// <summary>
/// Kind of wave. Normal is the default for a wave that names no type; Boss waves count no kills,
/// and BossSpawns waves count kills but never end by them.
/// </summary>
public enum eWaveType
{
	Normal,
	Boss,
	BossSpawns,
}
