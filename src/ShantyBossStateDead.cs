/*
 * Death state: it stops navigation and collisions, plays the death animation and reports the
 * category death with the damage types gathered since the last pop, then waits for the animation
 * to end before telling the wave manager and deactivating the boss locally and on other clients.
 */
using UnityEngine;

public class ShantyBossStateDead : GenericState<ShantyBoss>
{
	public ShantyBossStateDead() {}

	public void Enter(ShantyBoss unit)
	{		
		unit.NavAgent.enabled = false;
		unit.Collisions.enabled = false;
		unit.PlayAnimation("Death",AnimationType.Play,0);
		
		unit.PlaySoundEffect(unit.SndDeath, SoundTypes.Death, false);
		
		GameStatistics.OnZombieCategoryDeath(unit.categoryName(), unit.damageTypes.pop());
	}
	
	public void Update(ShantyBoss unit)
	{	
		if(unit.AnimList.IsPlaying("Death")) {
			return;
		}
		
		SendDeathMessage(unit);
		
		UnityHelper.SetActive(unit.gameObject, false);
		if(ConnectionController.IsConnected)
			unit.networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
	}
		
	public void Exit(ShantyBoss unit)
	{
	}
	
	/**
	 * informs our wavemanager that we're dead...
	 * */
	private void SendDeathMessage(ShantyBoss unit)
	{
		if(WaveManager.instance) 
		{
			WaveManager.instance.IncKillEvents();
			WaveManager.instance.SendMessage("CompleteWave");
		}
	}
}
