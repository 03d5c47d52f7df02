/*
 * Reload state: the boss stops and plays the reload animation; once it ends, the shared ammo count
 * in the Attack state is set to 20, ammo is dropped, and control returns to Attack.
 */
using UnityEngine;

public class ShantyBossStateReload : GenericState<ShantyBoss>
{
	public ShantyBossStateReload() {}
	
	public void Enter(ShantyBoss unit)
	{
		unit.NavAgent.speed = 0;
		unit.PlayAnimation(unit.ReloadAnimation.name, AnimationType.CrossFade, 0.25f);
		unit.walkAnim = unit.PlayAnimation("Walk", AnimationType.CrossFadeQueued, 0);
		unit.SetWalkAnimation(unit.WalkAnimSpeed);
		unit.PlaySoundEffect(unit.SndReload, SoundTypes.Reload, true);
	}
	
	public void Update(ShantyBoss unit)
	{
		if(unit.AnimList.IsPlaying(unit.ReloadAnimation.name))
			return;
		
		//reload weapon
		ShantyBossStateAttack.currentAmmo = 20;
		unit.DoDropAmmo();
		unit.SetAIState(ShantyBossAIState.Attack);
	}
	
	public void Exit(ShantyBoss unit) {}
}
