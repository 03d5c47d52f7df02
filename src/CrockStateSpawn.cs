/*
 * Entry state: enables collisions and plays Idle on entry, then switches to Attack on its first
 * update.
 */
using UnityEngine;

public class CrockStateSpawn : GenericState<Crock>
{

    #region GenericStateMachine implementation

    public void Enter(Crock unit)
    {
        unit.Collisions.enabled = true;
        unit.PlayAnimation("Idle", AnimationType.Play);
    }

    public void Update(Crock unit)
    {
        unit.SetAIState(CrockAIState.Attack);
    }

    public void Exit(Crock unit)
    {
    }

    #endregion

}
