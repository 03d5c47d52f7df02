/*
 * Moves the enemy sideways in a random direction while it keeps turning to face its Target. It
 * plays the matching sidestep animation and returns to Attacking once FixedCounter passes 60.
 */
using UnityEngine;

internal class EnemyStateSidestepping : EnemyState
{
    private float sidestep;
    public EnemyStateSidestepping()
    {
    }

    public void Enter(CEnemy enemy)
    {
        // This sets +1 for right and -1 for left, chosen once per entry.
        sidestep = (Random.value > 0.5f ? 1 : -1);
    }

    public void Update(CEnemy enemy)
    {
        int boarSideStepLen = 60;
        if (enemy.FixedCounter > boarSideStepLen)
        {
            enemy.SetAIState(AIState.Attacking);
        }
        else if (sidestep > 0)
        {
            if (!enemy.AnimList.IsPlaying("Sidestep_Right"))
            {
                enemy.PlayAnimation("Sidestep_Right", AnimationType.CrossFade, 0);
            }
        }
        else
        {
            if (!enemy.AnimList.IsPlaying("Sidestep_Left"))
            {
                enemy.PlayAnimation("Sidestep_Left", AnimationType.CrossFade, 0);
            }
        }
        Vector3 wantedVelocity = enemy.transform.right * sidestep;

        // Subtracting desiredVelocity offsets the path direction, leaving the sideways step as the
        // main motion.
        enemy.NavAgent.velocity = wantedVelocity - enemy.NavAgent.desiredVelocity;
        enemy.TurnTo(enemy.Target);
    }

    public void Exit(CEnemy enemy)
    {
    }
}
