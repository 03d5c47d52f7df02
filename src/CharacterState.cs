/// <summary>
/// Life cycle of a player character. The order matters: Dead.Player compares states with < and >,
/// so everything before Playing is not yet in play (not shown to others), and everything after
/// Playing counts as down.
/// </summary>
public enum CharacterState
{
	Loading,
	DummyModel,
	Playing,
	HandlingDeath,
	AwaitingDeath,
}
