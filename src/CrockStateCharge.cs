/*
 * Runs the boss's charge: the agent speeds up to SpeedCharge, the charge clip and sound play, and
 * the boss chases the player with a 1-unit stopping distance. Within 90% of weapon range it grabs
 * if facing within 15 degrees and offline, and otherwise falls back to Attack. It also falls back
 * to Attack when the navmesh line to the player is blocked.
 */
using UnityEngine;
using System;

public class CrockStateCharge : GenericState<Crock>
{
    #region Fields

    private float grabRange;

    #endregion

    #region GenericStateMachine implementation

    public void Enter(Crock unit)
    {
        unit.NavAgent.speed = unit.SpeedCharge;

        unit.PlayAnimation(unit.ChargeAnim.name, AnimationType.CrossFade, 0.5f);

        unit.SetWalkAnimation(unit.ChargeAnimSpeed, true);

        unit.PlaySoundEffect(unit.SndCharge, SoundTypes.Charge, false);

        grabRange = unit.Weapon.Range * 0.9f;
        unit.NavAgent.stoppingDistance = 1f;
        unit.SetTarget(unit.player.transform.position);
    }

    public void Update(Crock unit)
    {
        float distance = Vector3.Distance(unit.player.transform.position, unit.transform.position);

        if (distance < grabRange)
        {
            if (BaseEnemy.IsFacingPoint(unit.transform, unit.player.transform.position, 15, distance))
            {
                // Grabbing happens only offline; in networked games the charge ends in Attack.
                if (!ConnectionController.IsConnected)
                {
                    unit.SetAIState(CrockAIState.Grab);
                }
                else 
                {
                    unit.SetAIState(CrockAIState.Attack);
                }
            }
            else
                unit.SetAIState(CrockAIState.Attack);
        }
        else
        {
            if (FreePlayerPath(unit)==true)
            {
                unit.NavAgent.enabled = true;
                unit.NavAgent.speed = unit.SpeedCharge;

                unit.SetWalkAnimation(unit.ChargeAnimSpeed, true);
                unit.SetTarget(unit.player.transform.position);
            }
            else
            {
                unit.SetAIState(CrockAIState.Attack);
            }
        }
    }

    private bool FreePlayerPath(Crock unit)
    {
        NavMeshHit hit;
        bool playerView = NavMesh.Raycast(unit.transform.position, unit.player.transform.position, out hit, 1);
        if (playerView)
        {
            return false;
        }
        return true;
    }

    public void Exit(Crock unit)
    {
        // Leaving the charge, by any path, records a statistics event with the parent category's
        // name.
        GameStatistics.OnBossCharge(unit.categoryType.name);
    }

    #endregion
}
