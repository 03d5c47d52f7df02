/*
 * Entry plays the death animation and sound and reports the death to the statistics. Each Update
 * after the clip has stopped notifies listeners and the wave manager, then deactivates the unit.
 * When connected, it also tells the other peers to deactivate it.
 */
using UnityEngine;

public class RussianStateDead : GenericState<Russian>
{
	public void Enter(Russian unit)
	{
		unit.PlayAnimation(unit.DeathAnim.name, AnimationType.CrossFade, 0F);
		unit.PlaySoundEffect(unit.SndDeath, SoundTypes.Death, false);
		GameStatistics.OnZombieCategoryDeath(unit.categoryName(), unit.damageTypes.pop());
	}

	public void Update(Russian unit)
	{
		if (unit.AnimList.IsPlaying(unit.DeathAnim.name))
		{
			return;
		}
		SendDeathMessage(unit);
		UnityHelper.SetActive(unit.gameObject, false);
		if (ConnectionController.IsConnected)
		{
			unit.networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
		}
	}

	public void Exit(Russian russian)
	{
		
	}

	private void SendDeathMessage(Russian russian)
	{
		russian.OnDeathNotifier.Call(russian);
		if(WaveManager.instance)
		{
			WaveManager.instance.IncKillEvents();
			WaveManager.instance.SendMessage("CompleteWave");
		}
	}
}
