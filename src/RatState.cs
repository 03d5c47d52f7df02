/*
 * Base for the boss rat states. It holds the animation clip names they play and provides empty
 * Enter, Update and Exit methods.
 */
using UnityEngine;

public class RatState : GenericState<BossRat>
{
    protected const string c_animWalk   = "Walk";
    protected const string c_animAttack = "Attack";
    protected const string c_animHit    = "Hit";
    protected const string c_animDeath  = "Death";
    protected const string c_animRoar   = "Roar";

    public void Enter(BossRat rat)
    {
    }

    public void Update(BossRat rat)
    {
    }

    public void Exit(BossRat rat)
    {
    }
}
