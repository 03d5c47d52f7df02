/// <summary>
/// States for the boss rat AI; the last member, Count, equals 6, the number of states before it.
/// </summary>
public enum BossRatAIState {
	Spawn,
	Attack,
	Hit,
	Dead,
	Roar,
	PathBlocker,
	Count,
}
