/*
 * Roar interlude: the rat halts, plays the roar animation and sound with walk queued after it, and
 * switches back to Attack on the first Update where the roar animation is no longer playing.
 */
using UnityEngine;

public class BossRatStateRoar : RatState, GenericState<BossRat>
{
    //----------------------------------------
    // IMPLEMENT STATE
    //----------------------------------------
    public void Enter(BossRat unit)
    {
        unit.m_navAgent.speed = 0;
        unit.PlayAnimation(c_animRoar);
        unit.m_walkAnim = unit.PlayAnimation(c_animWalk, AnimationType.CrossFadeQueued);
        unit.SetWalkAnimation( unit.m_stats.walkAnimSpeed );
        unit.PlaySoundEffect( unit.m_sounds.roar, SoundTypes.Attack );
    }

    public void Update(BossRat unit)
    {
        if( !unit.m_animList.IsPlaying(c_animRoar) )
        {
            unit.SetAIState(BossRatAIState.Attack);
        }
    }

    public void Exit(BossRat unit)
    {

    }
}
