/*
 * Enemy state that keeps the enemy turning toward its target while the Block animation plays, and
 * switches to attacking as soon as Block stops.
 */
using UnityEngine;

class EnemyStateBlocking : EnemyState
{
    public void Enter(CEnemy enemy)
    {
        if (!enemy.AnimList.IsPlaying("Block"))
            enemy.PlayAnimation("Block", AnimationType.CrossFade, 0f);
    }

    public void Update(CEnemy enemy)
    {
        if (enemy.AnimList.IsPlaying("Block"))
        {
            enemy.TurnTo(enemy.Target);
        }
        else
        {
            enemy.SetAIState(AIState.Attacking);
        }
    }

    public void Exit(CEnemy enemy)
    {
    }
}
