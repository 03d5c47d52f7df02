/*
 * Walks or runs the enemy toward TrackPos. It aligns with the player whenever the player is seen,
 * and attacks when possible. It falls back to Searching on arrival or after 3600 updates.
 */
using UnityEngine;

internal class EnemyStateTrack : EnemyState
{
    #region IState<CEnemy> Implementation

    public void Enter(CEnemy enemy)
    {
        enemy.NavAgent.enabled = true;
        enemy.NavAgent.SetDestination(enemy.TrackPos);
        enemy.RestartWalk();
    }

    public void Update(CEnemy enemy)
    {
        if (enemy.TryAttack(false))
        {
            return;
        }

        if (enemy.CanSeePlayer(enemy.transform.forward, true))
        {
            enemy.AlignEnemy(enemy.playerObject.transform.position, false);
        }

        // After 3600 updates in Track the chase is given up, even if the destination was not
        // reached.
        if (enemy.FixedCounter > 3600)
        {
            enemy.SetAIState(AIState.Searching);
        }
        else if (enemy.NavAgent.remainingDistance <= enemy.NavAgent.stoppingDistance + 0.1f)
        {
            enemy.NavAgent.speed = 0.0f;
            enemy.SetAIState(AIState.Searching);
        }
        else
        {
            enemy.NavAgent.speed = enemy.Run ? enemy.RunSpeed : enemy.WalkSpeed;
        }
        enemy.SetWalkAnimationSpeed(enemy.AnimationSpeedWalk);
    }

    public void Exit(CEnemy enemy)
    {
    }

    #endregion
}
