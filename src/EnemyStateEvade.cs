/*
 * Makes the enemy run directly away from its Target for EvadeTime updates, then hands over to
 * Track.
 */
using UnityEngine;

internal class EnemyStateEvade : EnemyState
{
    private int counter;
    public EnemyStateEvade()
    {
    }

    public void Enter(CEnemy enemy)
    {
        enemy.NavAgent.enabled = true;
        counter = 0;
        enemy.AttackStateCount = 0;
    }

    public void Update(CEnemy enemy)
    {
        if (counter < enemy.EvadeTime)
        {
            // This mirrors Target through the enemy's position. With the enemy at origin and
            // Target at (5,0,0), dir is (-5,0,0).
            Vector3 dir = enemy.transform.position - (enemy.Target - enemy.transform.position);
            enemy.TurnTo(dir);

            enemy.NavAgent.velocity = (dir - enemy.transform.position).normalized * enemy.RunSpeed;
        }
        else
        {
            enemy.SetAIState(AIState.Track);
        }
        ++counter;
    }

    public void Exit(CEnemy enemy)
    {
    }
}
