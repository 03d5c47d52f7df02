/*
 * Death state for a Crock. Enter turns off navigation and collisions, starts the "Death" clip and
 * sound, and records the kill by category. Each Update waits for that clip to end. It then
 * notifies death listeners and the wave manager and deactivates the object, repeating the
 * deactivation on other peers when connected.
 */
using UnityEngine;

public class CrockStateDead : GenericState<Crock>
{
	public CrockStateDead()
	{
	}

	public void Enter(Crock unit)
	{
		unit.NavAgent.enabled = false;
		unit.Collisions.enabled = false;
		unit.PlayAnimation("Death", AnimationType.Play, 0.0f);
		unit.PlaySoundEffect(unit.SndDeath, SoundTypes.Death, false);
		GameStatistics.OnZombieCategoryDeath(unit.categoryName(), unit.damageTypes.pop());
	}

	public void Update(Crock unit)
	{
		if (unit.AnimList.IsPlaying("Death")) {
			return;
		}
		
		SendDeathMessage(unit);
		UnityHelper.SetActive(unit.gameObject, false);

		if (ConnectionController.IsConnected)
		{
			unit.networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
		}
	}

	public void Exit(Crock unit)
	{
	}
	
	private void SendDeathMessage(Crock unit)
	{
		unit.OnDeathNotifier.Call(unit);
		if (WaveManager.instance) {
			WaveManager.instance.IncKillEvents();
			WaveManager.instance.SendMessage("CompleteWave");
		}
	}
}
