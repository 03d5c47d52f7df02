/*
 * Hit reaction. It halts the rat, cross-fades into the hit animation over 0.25 s with walk queued
 * behind it, and plays the hit sound. Control returns to Attack on the first Update where the hit
 * animation is no longer playing.
 */
using UnityEngine;

public class BossRatStateHit : RatState, GenericState<BossRat>
{
    //----------------------------------------
    // IMPLEMENT STATE
    //----------------------------------------
    public void Enter(BossRat unit)
    {
        unit.m_navAgent.speed = 0;
        unit.PlayAnimation(c_animHit, AnimationType.CrossFade, 0.25f);
        unit.m_walkAnim = unit.PlayAnimation(c_animWalk, AnimationType.CrossFadeQueued);
        unit.SetWalkAnimation( unit.m_stats.walkAnimSpeed );
        unit.PlaySoundEffect( unit.m_sounds.hit, SoundTypes.Hit );
    }

    public void Update(BossRat unit)
    {
	    if (unit.m_animList.IsPlaying(c_animHit))
	    {
		    return;
	    }

	    unit.SetAIState(BossRatAIState.Attack);
    }

    public void Exit(BossRat unit)
    {

    }
}
