/// <summary>
/// Five states for the larva king AI, including Summon.
/// </summary>
public enum LarvaKingAIState {
	Spawn,
	Attack,
	Summon,
	Hit,
	Dead,
}
