/*
 * Larva king death. On entry it disables collisions, plays the death animation and sound, and logs
 * the kill statistic. Once the animation stops, it notifies death listeners and the wave manager,
 * deactivates the object, and, when connected, tells other peers to deactivate theirs.
 */
using UnityEngine;

public class LarvaKingStateDead : GenericState<LarvaKing> {

	public LarvaKingStateDead()  {
	}

	public void Enter(LarvaKing unit) {
        unit.Collisions.enabled = false;

        unit.PlayAnimation("Death", AnimationType.CrossFade, 0);
        unit.PlaySoundEffect( unit.SndDeath, SoundTypes.Death , false);

        GameStatistics.OnZombieCategoryDeath( unit.categoryName(), unit.damageTypes.pop() );
	}

    public void Update(LarvaKing unit) {
	    if (unit.AnimList.IsPlaying("Death")) {
	        return;
	    }

        SendDeathMessage( unit );

	    UnityHelper.SetActive(unit.gameObject, false);
	    if (ConnectionController.IsConnected) {
	        unit.networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
	    }
    }

    private void SendDeathMessage(LarvaKing unit) {
        unit.OnDeathNotifier.Call( unit );
        if ( WaveManager.instance ) {
            WaveManager.instance.IncKillEvents();
            WaveManager.instance.SendMessage("CompleteWave");
        }
    }

	public void Exit(LarvaKing unit) {
	}
}
