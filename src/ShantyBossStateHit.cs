/*
 * Hit reaction: the boss stops, plays the hit animation and returns to Attack once it ends.
 */
using UnityEngine;

public class ShantyBossStateHit : GenericState<ShantyBoss>
{
	private const float ThrowDecrease = 1;
	public ShantyBossStateHit() {}
	
	public void Enter(ShantyBoss unit)
	{
		unit.NavAgent.speed = 0;
		unit.PlayAnimation("Hit", AnimationType.CrossFade,0.25f);
		unit.walkAnim = unit.PlayAnimation("Walk", AnimationType.CrossFadeQueued,0);
		unit.SetWalkAnimation(unit.WalkAnimSpeed);	
		
		// Each hit lowers the Attack state's shared smoke delay and raises the player threat level
		// used by ShantyBossStateSmokeWalk.
		--ShantyBossStateAttack.currentSmokeDelay;
		++ShantyBossStateSmokeWalk.playerThreatLevel;	// harming player
	}
	
	public void Update(ShantyBoss unit)
	{
		if(unit.AnimList.IsPlaying("Hit"))
		{
			return;
		}
		unit.SetAIState(ShantyBossAIState.Attack);
	}
	
	public void Exit(ShantyBoss unit){}
}
