/// <summary>
/// Ten states for the shanty boss AI, including grenade, smoke and reload moves.
/// </summary>
public enum ShantyBossAIState {
	Spawn,
	Attack,
	AttackMelee,
	Hit,
	Dead,
	PathBlocker,
	Grenade,
    Smoke,
    Reload,
    SmokeWalk,
}
