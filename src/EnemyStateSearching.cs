/*
 * Walks the enemy toward its current target and picks a new one on arrival. Guards head back to
 * their idle position and settle into Idle there. Roamers step to the next path-finder node. An
 * attack opportunity takes priority over both.
 */
using UnityEngine;

internal class EnemyStateSearching : EnemyState
{
    private Vector3 idlePosition;

    public EnemyStateSearching(CEnemy enemy)
    {
        // The position is captured when the state object is built, not on each Enter.
        idlePosition = enemy.transform.position;
    }

    public void Enter(CEnemy enemy)
    {
        enemy.NavAgent.enabled = true;
        enemy.RestartWalk();
    }

    public void Update(CEnemy enemy)
    {
        if (enemy.TryAttack(true))
        {
            return;
        }

        // Arrival allows 1.0 beyond stopping distance.
        if (enemy.NavAgent.remainingDistance < enemy.NavAgent.stoppingDistance + 1.0f)
        {
            if (enemy.Order == eOrder.GUARD)
            {
                // Only x and z are compared, so a height difference does not stop a guard from
                // returning to Idle.
                if (enemy.Target.x == enemy.IdlePos.x && enemy.Target.z == enemy.IdlePos.z)
                {
                    enemy.SetAIState(AIState.Idle);
                }
                else
                {
                    // Away from its post, a guard retargets idlePosition and keeps walking at walk
                    // speed.
                    enemy.SetTarget(idlePosition);
                }
                enemy.Run = false;
            }
            else if (enemy.Order == eOrder.ROAM)
            {
                int curNode = -1;
                int nextNode = -1;
                Vector3 pos = new Vector3();

                // The closest node is found from the current position, then the path finder's next
                // node from there becomes the target.
                CEnemy.PathFinder.GetClosestPathNode(enemy.transform.position, out curNode, enemy.Blind);
                CEnemy.PathFinder.GetNextPathNode(enemy.transform, curNode, out nextNode);
                CEnemy.PathFinder.GetPosFromNodeIndex(nextNode, out pos);
                enemy.SetTarget(pos);
            }
        }

        UpdateWalk(enemy);
    }

    void UpdateWalk(CEnemy enemy)
    {
        enemy.NavAgent.speed = enemy.Run ? enemy.RunSpeed : enemy.WalkSpeed;
        enemy.SetWalkAnimationSpeed(enemy.AnimationSpeedWalk);
        enemy.RefreshWalk();
    }

    public void Exit(CEnemy enemy)
    {
    }
}
