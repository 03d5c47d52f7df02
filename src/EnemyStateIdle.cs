/*
 * Keeps the enemy in the idle animation while checking each update for an attack. It may also play
 * a rare idle sound. Roaming enemies move on to the nearest path node and Searching, while mobile
 * enemies start Looking after a short random wait.
 */
using UnityEngine;

internal class EnemyStateIdle : EnemyState
{
    public EnemyStateIdle()
    {
    }

    public void Enter(CEnemy enemy)
    {
    }

    public void Update(CEnemy enemy)
    {
        UpdateAI(enemy);
        UpdateAnimation(enemy);
    }

    public void Exit(CEnemy enemy)
    {
    }

    private void UpdateAI(CEnemy enemy)
    {
        if (enemy.TryAttack(true))
        {
            return;
        }

        //Idle sound!
        if (Random.Range(0, 4095) == 0 && enemy.SndIdle)
        {
            enemy.PlaySound(enemy.SndIdle, true);
        }

        if (enemy.Order == eOrder.ROAM)
        {
            // A roaming enemy targets its closest path node and switches to Searching, where it
            // follows the path onward.
            int curNode = -1;
            CEnemy.PathFinder.GetClosestPathNode(enemy.transform.position, out curNode, enemy.Blind);
            Vector3 pos = new Vector3();
            CEnemy.PathFinder.GetPosFromNodeIndex(curNode, out pos);
            enemy.SetTarget(pos);
            enemy.SetAIState(AIState.Searching);
        }
        else if (!enemy.Stationary && enemy.FixedCounter > Random.Range(170, 255))
        {
            enemy.SetAIState(AIState.Looking);
        }
    }

    private void UpdateAnimation(CEnemy enemy)
    {
        if (!enemy.AnimList.IsPlaying("Idle"))
        {
            enemy.PlayAnimation("Idle", AnimationType.CrossFade, 0);
        }
    }
}
