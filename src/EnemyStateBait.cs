/*
 * Moves the enemy toward targetObject's position as bait. When it arrives it stops, plays
 * BaitAnimation and keeps turning toward the destination. If the target is missing or inactive,
 * the enemy returns to Searching.
 */
using UnityEngine;

internal class EnemyStateBait : EnemyState
{
    public EnemyStateBait()
    {
    }

    public void Enter(CEnemy enemy)
    {
        if (!TestTarget(enemy))
        {
            return;
        }

        enemy.NavAgent.enabled = true;
        // The destination is set once on entry. If the bait moves later, the path is not updated.
        enemy.NavAgent.SetDestination(enemy.targetObject.transform.position);
        enemy.RestartWalk();
    }

    public void Update(CEnemy enemy)
    {
        if (!TestTarget(enemy))
        {
            return;
        }

        //don't drive to close to the bait, stop a bit before
        float tmpNavDist = enemy.NavAgent.remainingDistance;

        // Arrival uses a 0.1 margin past stopping distance.
        if (tmpNavDist <= enemy.NavAgent.stoppingDistance + 0.1f)
        {
            enemy.NavAgent.speed = 0.0f;
            if (!enemy.AnimList.IsPlaying(enemy.BaitAnimation.name))
            {
                enemy.PlayAnimation(enemy.BaitAnimation.name, AnimationType.CrossFade, 0);
            }
            enemy.TurnTo(enemy.NavAgent.destination);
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

    /// <summary>
    /// Both Enter and Update call this before anything else, so a removed or deactivated bait ends
    /// the state immediately.
    /// </summary>
    bool TestTarget(CEnemy enemy)
    {
        if (enemy.targetObject == null || !enemy.targetObject.activeSelf)
        {
            enemy.SetAIState(AIState.Searching);
            return false;
        }

        return true;
    }
}
