/// <summary>
/// Lists the fifteen states an enemy AI can be in, Idle through Evade.
/// </summary>
internal enum AIState
{
    Idle,
    Searching,
    Looking,
	Track,
    Attacking,
    Sidestepping,
    Stumbling,
    KnockedDown,
    Blocking,
    Dying,
    Dead,
	Climb,
	PathBlocker,
	Bait,
	Evade,
}
