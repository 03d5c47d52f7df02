/*
 * Entry state that enables collisions, plays Idle, and hands over to Attack on the very first
 * Update.
 */
using UnityEngine;

public class BossRatStateSpawn : RatState, GenericState<BossRat>
{
    public void Enter(BossRat unit)
    {
        unit.m_collisions.enabled = true;
        unit.PlayAnimation("Idle");
    }

    public void Update(BossRat unit)
    {
        unit.SetAIState(BossRatAIState.Attack);
    }

    public void Exit(BossRat unit)
    {
        
    }
}
