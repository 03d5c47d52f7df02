/*
 * Makes the enemy scan left and right in place, then switch to Track. Seeing the player or being
 * able to attack ends the scan early.
 */
using UnityEngine;

internal class EnemyStateLooking : EnemyState
{
    private int counter;

    public EnemyStateLooking()
    {
    }

    public void Enter(CEnemy enemy)
    {
        counter = 0;
    }

    public void Update(CEnemy enemy)
    {
        if (enemy.TryAttack(false))
        {
            return;
        }

        if (enemy.CanSeePlayer(enemy.transform.forward, true))
        {
            enemy.SetAIState(AIState.Track);
            return;
        }

        if (!enemy.AnimList.IsPlaying("Idle"))
        {
            enemy.PlayAnimation("Idle", AnimationType.CrossFade, 0);
        }

        // At 3 degrees per update the enemy turns +90 over 30 updates, then -180 over 60, then +90
        // over 30. This brings it back to its starting facing after 120 updates.
        if (counter < 30)
        {
            enemy.transform.Rotate(0, 3, 0);
        }
        else if (counter < 90)
        {
            enemy.transform.Rotate(0, -3, 0);
        }
        else if (counter < 120)
        {
            enemy.transform.Rotate(0, 3, 0);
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
