/// <summary>
/// Seven states for the Crock enemy AI, including Charge and Grab.
/// </summary>
public enum CrockAIState {
	Spawn,
	Attack,
	Hit,
	Dead,
	Charge,
	Grab,
	PathBlocker,
}
