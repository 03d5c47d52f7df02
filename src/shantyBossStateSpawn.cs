/*
 * Holds the boss idle with collisions on for one update, then switches to the attack state.
 */
using UnityEngine;

public class ShantyBossStateSpawn : GenericState<ShantyBoss>
{
    public void Enter(ShantyBoss unit)
    {
        unit.Collisions.enabled = true;
        unit.PlayAnimation("Idle", AnimationType.Play, 0f);
    }

    public void Update(ShantyBoss unit)
    {
        unit.SetAIState(ShantyBossAIState.Attack);
    }

    public void Exit(ShantyBoss unit)
    {
    }
}
